/*
 * Editor helper whose context-menu Get action caches the Renderer and records its current shared
 * material as original.
 */
using UnityEngine;
[RequireComponent(typeof(Renderer))]
public class ChangeMaterialBeforeBake : MonoBehaviour {
    public Material original;
    public Material toChange;
    public Renderer rend;

    [ContextMenu("Get")]
    public void Get()
    {
        rend = GetComponent<Renderer>();
        original = rend.sharedMaterial;
    }
}
