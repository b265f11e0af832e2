/*
 * Pulses an Image's alpha. The alpha is set to sin² of the elapsed phase, which goes from 0 to 1
 * and back once every cycleTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIPulsatingAnimation : MonoBehaviour {
    public float cycleTime = 1.0f;
    private float timePassed;
    public Image target;

    void Start() {
        if (target == null) {
            target = GetComponent<Image>();
        }
    }

    // Update is called once per frame
    void Update () {
		if(target) {
            timePassed += Time.deltaTime;
            Color color = target.color;
            color.a = Mathf.Sin(timePassed * Mathf.PI / cycleTime);
            // Squaring keeps alpha in 0..1; for example cycleTime 1 at 0.5 s gives 1, and at 0 or
            // 1 s gives 0.
            color.a *= color.a;
            target.color = color;

            if(timePassed > cycleTime * 100.0f) {
                // Removing whole cycles keeps the phase the same and stops the timer from growing
                // without limit.
                timePassed -= cycleTime * 100.0f;
            }
        }
	}
}
