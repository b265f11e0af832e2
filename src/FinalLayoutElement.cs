/*
 * A layout point that caches its renderer's main texture on Awake and exposes its GameObject name
 * parsed as an integer.
 */
using UnityEngine;

public class FinalLayoutElement : MonoBehaviour
{
    private int _castedID = -1;
    public Texture2D texture;
    public int CastedID
    {
        get
        {
            // A name that fails to parse leaves 0. Since 0 is not below zero, it is cached and
            // never re-parsed.
            if(_castedID < 0)
                int.TryParse(name, out _castedID);
            return _castedID;
        }
    }

    public int ComponentIdItRepresents;

    public FinalLayoutAdditionalData properties;

    private void Awake()
    {
        texture = (Texture2D)GetComponent<Renderer>().sharedMaterial.mainTexture;
    }
}
