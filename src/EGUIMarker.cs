/*
 * Keeps a world-space UI marker over a target, spinning, facing the camera and scaled by distance.
 * Its button and menu are usable only near the main camera. ShowOver attaches the marker and
 * closes the menu, and Update then reapplies pose, scale and interactability every frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class EGUIMarker : MonoBehaviour
{
    public const float DistanceOfInteractability = 3;

    protected Transform parent;
    protected Vector3 offset;

    public bool followParent;
    public bool rotate = true;
    public bool lookAtCamera = true;

    public float rotationAnglesPerSecond = 90;

    protected float minScale = 0.1f;
    protected float maxScale = 1f;

    [SerializeField]
    protected Transform rotatingPart;

    [SerializeField]
    protected Button button;

    [SerializeField]
    protected GameObject menu;

    public bool Interactable
    {
        get
        {
            return (transform.position - Camera.main.transform.position).magnitude < DistanceOfInteractability;
        }
    }

    public void ShowOver(Transform t, Vector3 offset)
    {
        parent = t;
        this.offset = offset;
        transform.position = parent.position + offset;
        if (menu)
        {
            menu.SetActive(false);
        }
    }

    /// <summary>
    /// With followParent set, ShowOver must already have run, since parent is read here.
    /// </summary>
    protected virtual void Update()
    {
        if (followParent)
        {
            transform.position = parent.position + offset;
        }
        float distance = (transform.position - Camera.main.transform.position).magnitude;

        if(rotate)
        {
            Vector3 rotating = rotatingPart.localRotation.eulerAngles;
            rotating.y += rotationAnglesPerSecond * Time.deltaTime;
            rotatingPart.localRotation = Quaternion.Euler(rotating);
        }

        if (lookAtCamera)
        {
            transform.LookAt(Camera.main.transform);
            // LookAt aims the forward axis at the camera, and the extra 180 degree turn makes the
            // marker's front face it instead.
            transform.rotation *= Quaternion.Euler(0, 180, 0);
        }
        // At distance 4 the scale is 2 * 0.4 = 0.8, while distance 9 gives 1.2, which is clamped
        // to 1.
        float scale = Mathf.Clamp(Mathf.Sqrt(distance) * 0.4f, minScale, maxScale);
        transform.localScale = new Vector3(scale, scale, scale);

        bool interactable = distance < DistanceOfInteractability;
        if (button)
        {
            button.interactable = interactable;
        }
        if (menu)
        {
            // This line can only close the menu, never open it; once distance closes it, it stays
            // closed until Click toggles it.
            menu.SetActive(menu.activeSelf && interactable);
        }
    }

    public virtual void Remove()
    {
        if (this != null && gameObject != null)
        {
            DestroyImmediate(gameObject);
        }
    }

    /// <summary>
    /// Converts seconds to string in format mm:ss
    /// </summary>
    /// <param name="passedTime">Seconds to convert</param>
    /// <returns>String with preformatted time</returns>
    public static string SecondsToTimeString(float passedTime)
    {
        // Only the minutes component is printed, so hours drop out: 3725 seconds gives "2:05".
        // Negative input shows as its absolute value.
        TimeSpan timeSpan = TimeSpan.FromSeconds(Mathf.Abs(passedTime));
        return string.Format("{0}:{1}", timeSpan.Minutes, timeSpan.Seconds.ToString("D2"));
    }

    public virtual void Click()
    {
        if (menu)
        {
            menu.SetActive(!menu.activeSelf);
        }
    }
}
