/*
 * Sets undoMove on each collision-stay callback to whether the touching object is on the Default
 * or IngredientArea layer.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerHandCollision : MonoBehaviour
{
    public bool undoMove = false;
    private List<int> layers = new List<int>();

    void Awake()
    {
        layers.Add(LayerMask.NameToLayer("Default"));
        layers.Add(LayerMask.NameToLayer("IngredientArea"));
    }

    void OnCollisionStay(Collision collision)
    {
        undoMove = layers.Contains(collision.gameObject.layer);
    }
}
