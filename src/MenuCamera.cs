/*
 * Cycles a menu camera through animator layers 1 to 4. Each frame it estimates the time left in
 * the current layer's clip; once that drops under 0.7 seconds it advances to the next layer,
 * wrapping from 4 back to 1, and a coroutine crossfades the two layer weights.
 */
using UnityEngine;
using System.Collections;

public class MenuCamera : MonoBehaviour
{
    [SerializeField]
    private Animator animator;

    bool duringTransition = false;

    float transitionTime = 0.7f;
    int animIndex = 1;

    int statesCount = 4;

    void Update()
    {
        AnimatorStateInfo action = animator.GetCurrentAnimatorStateInfo(animIndex);
        AnimatorClipInfo[] action_clips = animator.GetCurrentAnimatorClipInfo(animIndex);

        if (!duringTransition)
        {
            // The modulo keeps only the progress within the current loop. For example, a 2 s clip
            // at normalizedTime 1.75 leaves 2 × 0.25 = 0.5 s, which is below 0.7 and triggers a
            // switch.
            float timeToEnd = action_clips[0].clip.length * (1 - action.normalizedTime % 1);

            Debug.Log($"{action_clips[0].clip.name} -> {timeToEnd}");

            if (timeToEnd < transitionTime)
            {
                int previousAnimIndex = animIndex;
                animIndex++;
                if (animIndex > statesCount)
                {
                    animIndex = 1;
                }

                // The flag blocks further switches until the coroutine finishes.
                duringTransition = true;
                StartCoroutine(LayerCrossfade(previousAnimIndex, animIndex));
            }
        } 
    }

    IEnumerator LayerCrossfade(int previousLayer, int newLayer)
    {
        Debug.Log("START");
        float timePassed = 0.0f;
        AnimatorClipInfo[] myAnimatorClip = animator.GetCurrentAnimatorClipInfo(newLayer);
        // The new layer's clip restarts from time 0 before its weight rises.
        animator.Play(myAnimatorClip[0].clip.name, newLayer, 0);
        while (timePassed < transitionTime)
        {
            timePassed += Time.deltaTime;

            float progress = timePassed / transitionTime;

            progress = Mathf.Clamp(progress, 0.0f, 1.0f);
            progress = QuarticEasingInOut(progress, 0, 1, 1);

            animator.SetLayerWeight(previousLayer, 1 - progress);
            animator.SetLayerWeight(newLayer, progress);

            Debug.Log($"TRANSITION {progress}");

            yield return null;
        }

        duringTransition = false;
    }

     public string[] states;

    float QuarticEasingInOut(float time, float startValue, float endValue, float duration)
    {
        float change = endValue - startValue;
        time = time / (duration / 2);
        // Eases in over the first half and out over the second. With the arguments used here,
        // progress 0.25 maps to 0.0625 and 0.5 maps to 0.5.
        if (time < 1.0f) return change / 2 * time * time * time + startValue;
        time -= 2;
        return change / 2 * (time * time * time + 2) + startValue;
    }
}
