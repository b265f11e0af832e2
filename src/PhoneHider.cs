/*
 * While repair mode is active, slides the phone model from this object's position toward HidePoint
 * when more than one collider is inside the trigger, and back when not.
 */
using UnityEngine;
using LanleTix;

public class PhoneHider : MonoBehaviour
{

    public int Counter = 0;
    public GameObject PhoneModel;
    public Transform HandPoint;
    public Transform HidePoint;

    [Range(1, 5)]
    public float HideSpeedMultipler = 3f;

    float moveTimer;
    bool SomethingInTrigger
    {
        get
        {
            // A single overlapping collider does not count; at least two are needed.
            return Counter > 1 ? true : false;
        }
    }



    void Update()
    {
        if (!Singleton<RepairMode>.Me.IsActive)
            return;

        if (SomethingInTrigger)
        {
            moveTimer += (Time.deltaTime * HideSpeedMultipler);
        }
        else
        {
            moveTimer -= (Time.deltaTime * HideSpeedMultipler);
        }

        // moveTimer goes from 0 to 1 in 1/HideSpeedMultipler seconds, a third of a second at the
        // default 3.
        moveTimer = Mathf.Clamp(moveTimer, 0f, 1f);

        PhoneModel.transform.position = Vector3.Lerp(gameObject.transform.position, HidePoint.position, PresentationUtils.SinPow01WithMargins(moveTimer, 0.6f, 0f, 0.2f));

    }

    void OnTriggerEnter(Collider other)
    {
        Counter++;
    }

    void OnTriggerExit(Collider other)
    {
        Counter--;
    }
}
