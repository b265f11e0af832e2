/*
 * Per-component scoring extras: paired additional ingredient indices and counts, plus a score
 * weight.
 */
using System.Collections.Generic;
using UnityEngine;

public class FinalLayoutAdditionalData : MonoBehaviour
{
    public int targetComponent;
    public List<int> AdditionalIngredients;
    public List<float> CountsOfAdditionalIngredients;

    public float weight = 1f;
}
