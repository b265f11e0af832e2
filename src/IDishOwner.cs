using UnityEngine;

/// <summary>
/// A movable that can carry a dish component of an order (plates and containers).
/// </summary>
public interface IDishOwner
{
    DishComponent DishComponent { get; set; }

    GameObject gameObject { get; }

    void OnAssign(DishComponent dc);
}
