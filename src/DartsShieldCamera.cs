/*
 * Camera that turns to face its Target every frame. Assigning a non-null Target also makes that
 * object the DepthOfField focus.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CinematicEffects;
using DarkTonic.MasterAudio;

public class DartsShieldCamera : MonoBehaviour
{
    public GameObject target;

    public GameObject Target
    {
        get { return target; }
        set { target = value;
            if (value != null)
            {
                GetComponent<DepthOfField>().focusTransform = target.transform;
            }
        }
    }

    void Update()
    {
        if (Target != null)
        {
            transform.LookAt(Target.transform);
        }
    }
}
