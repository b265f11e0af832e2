/*
 * Holds a star count and a critics flag, set per object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenGUIScoreBarButtonParams : MonoBehaviour
{
    public int stars;
    public bool critics;
}
