/*
 * Asset with a product's id, price, fluid and spice flags, icon and stats.
 */
using UnityEngine;

[CreateAssetMenu()]
public class ProductGroup : ScriptableObjectExtended<ProductGroup> {
    public int id;
    public float cost;
    public bool fluid;
    public bool spice;
    public Sprite icon;
    public ProductStats stats;
}
