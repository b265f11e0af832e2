/*
 * Default challenge score provider; Score is 0 unless a subclass overrides it.
 */
using UnityEngine;

public class CookSchoolChallengeBase : MonoBehaviour
{
    public virtual float Score { get { return 0; } }
}
