/*
 * Sets the attached Image's alpha hit-test threshold so nearly transparent pixels ignore clicks.
 */
using UnityEngine;

public class AlphaButton : MonoBehaviour
{
    [SerializeField] private float AlphaThreshold = 0.1f;

    void Start ()
    {
        GetComponent<UnityEngine.UI.Image>().alphaHitTestMinimumThreshold = AlphaThreshold;
    }
}
