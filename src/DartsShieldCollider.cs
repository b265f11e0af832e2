/*
 * Board zone whose reported points are its base points times its multiplier.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;


public class DartsShieldCollider : MonoBehaviour
{
    [SerializeField]
    private int points;
    public int multiplier = 1;

    public int Points {
        get {
            return points*multiplier;
        }
    }
}
