/*
 * Bobs a child model up and down and spins it around Y, also in edit mode. It runs on unscaled
 * time, so it keeps moving while the game is paused.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CookSchoolAreaMarker : MonoBehaviour
{
    [Header("Movement params")]
    [SerializeField] Transform model;
    [SerializeField] bool moveY = true;
    [SerializeField] float minY = 0.2f;
    [SerializeField] float maxY = 0.6f;
    [SerializeField] float speedY = 2f;
    [SerializeField] bool rotateY = true;
    [SerializeField] float rotateSpeedY = 2f;

    void Start()
    {
        if (!model)
        {
            model = transform.GetChild(0);
        }
    }
    void Update()
    {
        if (moveY)
        {
            // Center (min+max)/2 plus half the range times sine, so 0.2 and 0.6 give 0.4 ± 0.2; X
            // and Z stay 0.
            model.localPosition = new Vector3(0, ((maxY - minY) * 0.5f * Mathf.Sin(Time.unscaledTime * speedY) + minY) + (maxY - minY) * 0.5f);
        }
        if (rotateY)
        {
            model.localEulerAngles += new Vector3(0, Time.unscaledDeltaTime * rotateSpeedY * Mathf.Rad2Deg);
        }
    }
}
