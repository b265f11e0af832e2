/*
 * Pressing T toggles a light state, and every frame reapplies it: each renderer's emission colour
 * is set on its material and reported to the global illumination system, and each listed light
 * object is switched on or off to match.
 */
using System.Collections.Generic;
using UnityEngine;

public class SetSunLight : MonoBehaviour
{
    public List<Renderer> lightsElement;
    public Transform stars;
    public List<GameObject> lights;

    public Color colorEm = new Color(0.93f, 0.88f, 0.85f, 0f);

    bool lighton = true;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.T))
        {
            lighton = !lighton;
        }
        if (lighton)
        {
            foreach (var item in lightsElement)
            {
                // colorEm is scaled by LinearToGammaSpace(4); since the colour's alpha is zero,
                // only the RGB emission carries the intensity.
                var value = colorEm * Mathf.LinearToGammaSpace(4);
                item.material.SetColor("_EmissionColor", value);
                DynamicGI.SetEmissive(item, value);
            }

            foreach (var item in lights)
            {
                item.SetActive(true);
            }
        }
        else
        {
            foreach (var item in lightsElement)
            {
                // LinearToGammaSpace(0) is 0, so this emission is black.
                var value = Color.white * Mathf.LinearToGammaSpace(0);
                item.material.SetColor("_EmissionColor", value);
                DynamicGI.SetEmissive(item, value);
            }

            foreach (var item in lights)
            {
                item.SetActive(false);
            }
        }
    }

}
