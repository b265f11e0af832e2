/*
 * Holds perk tuning values in a ScriptableObject asset. Me loads the "perksConsts" asset from
 * Resources on first access, passes it through GetInstance and caches the result.
 */
using UnityEngine;

[CreateAssetMenu]
public class PerksConstants : ScriptableObjectExtended<PerksConstants>
{
    public float QuickStepsMultipler;
    public float LongRangeMultipler;
    public int QuestCount = 2;
    public int MinStars = 7;
    
    public float SlowMotionMultipler = 0.3f;

    private static PerksConstants me;

    public static PerksConstants Me
    {
        get
        {
            if (me == null)
            {
                me = GetInstance(Resources.Load<PerksConstants>("perksConsts"));
            }
            return me;
        }
    }
}
