/*
 * Base for one decoration scoring rule. Subclasses override InternalScore and Score clamps it to
 * 0–5. A critical condition counts as failed when its clamped score is 0, so a raw -2 fails too.
 */
using System;
using UnityEngine;
[Serializable]
public class DecorationCondition : MonoBehaviour
{
    [SerializeField]
    private float weight;

    public float Weight
    {
        get
        { 
                return weight;
        }
    }
    [SerializeField]
    private bool criticalCondition;
    
    public bool CriticalFail()
    {
        if(Score() <=0 && criticalCondition)
        {
            return true;
        }
        return false;
    }
    
    public float Score()
    {
        return Mathf.Clamp(InternalScore(), 0f, 5f);
    }
    
    protected virtual float InternalScore()
    {
        return 0f;
    }
}
