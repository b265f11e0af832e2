/*
 * Removes a wave source after a delay: its intensity drops to zero, one frame passes, then the
 * source leaves the list and the object is destroyed.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(WaveSource))]
public class DisableWaveSource : MonoBehaviour
{
    public float disableAfterTime;

    private WaveSource ws;
    public WaveSourceList wsList;
    void Start()
    {
        ws = GetComponent<WaveSource>();
        StartCoroutine(Disable());
    }


    IEnumerator Disable()
    {
        yield return new WaitForSeconds(disableAfterTime);
        ws.inputIntensity = 0;
        yield return null;
        wsList.RemoveStep(ws);
        Destroy(gameObject);
    }
}
