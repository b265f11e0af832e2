/*
 * Averages the DecorationCondition components on this GameObject, weighted by Weight. It returns 0
 * if any critical condition fails or if the weights sum to zero.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DecorationJudgement : MonoBehaviour
{
    public float TotalScore()
    {
        List<DecorationCondition> conditions = gameObject.GetComponents<DecorationCondition>().ToList();
        if (conditions.Any(delegate(DecorationCondition c)
        {
            return c.CriticalFail();
        }))
        {
            return 0f;
        }
        float score = 0f;
        float weight = 0f;
        conditions.ForEach(delegate(DecorationCondition c)
        {
            score += c.Score() * c.Weight;
            weight += c.Weight;
        });
        if (weight == 0f)
        {
            return 0f;
        }
        // Scores 4 at weight 1 and 2 at weight 3 give (4 + 6) / 4 = 2.5.
        return score / weight;
    }
}
