/*
 * Plays a short clock animation by spinning a minutes hand and a seconds hand, then hides itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TVUIPerkTimeAnimation : MonoBehaviour
{
    [SerializeField] GameObject minutes;
    [SerializeField] GameObject seconds;

    public Coroutine anim = null;
    public float angleInTime = 720;
    public float animationTime = 2;

    public void StopAnimation()
    {
        if (anim != null)
        {
            StopCoroutine(anim);
            anim = null;
            gameObject.SetActive(false);
        }
    }

    public void StartAnimation()
    {
        gameObject.SetActive(true);
        if (anim != null) StopCoroutine(anim);
        anim = StartCoroutine(Animate());
    }

    /// <summary>
    /// Each frame turns the minutes hand by angleInTime times deltaTime over animationTime, for
    /// example 720 * 0.02 / 2 = 7.2 degrees, and the seconds hand by half that: about two turns and
    /// one turn over 2 seconds.
    /// </summary>
    IEnumerator Animate()
    {
        float time = 0;

        while (time < animationTime)
        {
            float angle = angleInTime * (Time.deltaTime / animationTime);
            minutes.transform.Rotate(Vector3.forward, angle);
            seconds.transform.Rotate(Vector3.forward, angle / 2);
            time += Time.deltaTime;
            yield return null;
        }

        StopAnimation();
        
    }
}
