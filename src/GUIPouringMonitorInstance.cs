/*
 * Shows a floating label for one poured source, with the running quantity, a pour direction text
 * and the icon of the main product. The label follows the source on screen. AddAmmount adds to the
 * total and records the report time. Update hides the label after 1.2 seconds without reports and
 * fades it in or out based on whether the source is in view and near. A coroutine on the owning
 * monitor destroys the label when reports stop or the source is gone, and removes it from the
 * monitor's dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class returns pouring info to player through GUI
/// </summary>
public class GUIPouringMonitorInstance : MonoBehaviour {
    #region Data

    /// <summary>
    /// Monitor that owns this instance
    /// </summary>
    public GUIPouringMonitor parent;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CS0649", Justification = "Assigned using unity inspector")]
    [SerializeField]
    Text actionText;
    /// <summary>
    /// This displays quantity number
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CS0649", Justification = "Assigned using unity inspector")]
    [SerializeField]
    Text quantityText;

    [SerializeField]
    Image icon;
    [SerializeField]
    GameObject iconPanel;

    [SerializeField]
    private float fadeSpeed = 1.0f;
    [SerializeField]
    private CanvasGroup fader;

    float count = 0;
    float lastReportTime = 0;

    public GameObject trackedMovableGameObject;

    float maxTimeBetweenReports = 1.2f; 
    float maxTimeToDestruction = 1.0f;
    #endregion
    private void Start() {
        if(parent == null) {
            parent = transform.parent.GetComponent<GUIPouringMonitor>();
        }
        // The coroutine runs on the parent, because a coroutine stops when its own object is
        // deactivated, and Update deactivates this object.
        parent.StartCoroutine(MonitorTheInstanceAndDestroyIt());
        mainCamera = Camera.main;

    }

    private bool InSight(Transform t) {
        var dot = Vector3.Dot(mainCamera.transform.forward, (t.transform.position - mainCamera.transform.position).normalized);
        // A dot product above 0.6 means the object is within about 53 degrees of the camera's
        // forward direction.
        return dot > 0.6f;
    }

    private bool InRange(Transform t) {
        return Vector3.Distance(mainCamera.transform.position, t.position) < 4.0f;
    }

    public void AddAmmount(float ammount, bool fluid, bool outOfContainer = true, Dictionary<ProductPartStats, float> products = null) {
        UpdatePosition();
        gameObject.SetActive(true);
        // Time is only recorded while a tracked object is set.
        if (trackedMovableGameObject) {
            lastReportTime = Time.time;
        }

        // count only grows; each report adds to the total shown.
        count += ammount;
        quantityText.text = PresentationUtils.GetProductCountString(count, fluid);

        if (outOfContainer) {
            actionText.text = Localization.Get("pouring_outOf");
        }
        else {
            actionText.text = Localization.Get("pouring_into");
        }

        if (products != null) {
            // The product with the largest amount sets the icon, and only if no icon is set yet.
            var ordered = products.ToList().OrderByDescending(x => x.Value);
            if (ordered.Count() > 0) {
                var p = ordered.First().Key;
                Sprite productIcon, secondaryIcon;
                PresentationUtils.GetIcon(p, out productIcon, out secondaryIcon);
                if (icon.sprite == null) {
                    icon.sprite = productIcon;
                }
            }
        }
        iconPanel.SetActive(icon.sprite != null);
    }

    void Update() {
        if (Time.time - lastReportTime > maxTimeBetweenReports) {
            gameObject.SetActive(false);
        } else {
            UpdatePosition();
        }

        // Alpha rises or falls by fadeSpeed per second, so with 1.0 a full fade takes one second.
        if (InSight(trackedMovableGameObject.transform) && InRange(trackedMovableGameObject.transform))
            fader.alpha += fadeSpeed * Time.deltaTime;
        else
            fader.alpha -= fadeSpeed * Time.deltaTime;
    }

    IEnumerator MonitorTheInstanceAndDestroyIt() {
        while (true) {
            // The check runs every 0.1 seconds, so removal happens up to 0.1 seconds after the 1.0
            // second limit.
            if (Time.time - lastReportTime > maxTimeToDestruction || trackedMovableGameObject == null) {
                Destroy(gameObject);

                if (parent) {
                    parent.instances.Remove(trackedMovableGameObject);
                    trackedMovableGameObject = null;

                    Destroy(gameObject);
                    count = 0;
                    yield break;
                }
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    private Camera mainCamera;

    public void UpdatePosition() {
        if (trackedMovableGameObject != null && mainCamera != null) {
            if(InSight(trackedMovableGameObject.transform)) {
                var pos = (Vector2)Camera.main.WorldToScreenPoint(trackedMovableGameObject.transform.position);
                transform.position = new Vector2(Mathf.Clamp(pos.x, 150, Screen.width - 150), Mathf.Clamp(pos.y, 150, Screen.height - 150));
                transform.position = pos;
            } else {
                // When the source is behind or beside the camera, the label is parked off screen.
                transform.position = new Vector2(-300, -300);
            }
        }
    }
}
