/*
 * Fades a saving indicator in or out through a CanvasGroup, inside coroutines that a caller
 * chains. Each routine fades, waits, runs an optional callback, then runs nextRoutine nested
 * inside it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class GUISavingInfo : MonoBehaviour {
    private static GUISavingInfo me;
    public static GUISavingInfo Me {
        get {
            if(!me) {
                // Awake sets the instance; this lookup covers access before that.
                me = FindObjectOfType<GUISavingInfo>();
            }
            return me;
        }
    }

    [SerializeField]
    private CanvasGroup fader;
    [SerializeField]
    private float fadeDuration = 0.5f;

    void Awake() {
        me = this;
    }


	
	public IEnumerator ShowRoutine(IEnumerator nextRoutine, System.Action onEnd = null) {
        fader.DOFade(1, fadeDuration);
        // The extra 0.1 seconds lets the fade-in finish before onEnd runs.
        yield return new WaitForSeconds(fadeDuration + 0.1f);
        if(onEnd != null) {
            onEnd();
        }
        // Yielding an IEnumerator in a Unity coroutine runs it to its end before this routine
        // ends.
        yield return nextRoutine;
    }

    public IEnumerator HideRoutine(IEnumerator nextRoutine, System.Action onEnd = null) {
        fader.DOFade(0, fadeDuration);
        yield return new WaitForSeconds(fadeDuration);
        if (onEnd != null) {
            onEnd();
        }
        yield return nextRoutine;
    }
}
