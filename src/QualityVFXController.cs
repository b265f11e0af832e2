/*
 * Wraps a quality-tagged particle effect and chooses which particle system to play. It can also
 * recolor its colored child system or set up the brush on its painting system.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class QualityVFXController : MonoBehaviour
{
    public QualityVFX VFXQualityLevel;
    public VFXType VFXType;

    [Header("Custom - one single not full config")]
    public ParticleSystem VFXParticle;

    [Header("Full with Colors")]
    public ParticleSystem VFXColoredParticle;

    [Header("Full, painting")]
    public ParticleSystem VFXPaintingParticles;

    public ParticleSystem GetParticleSystem()
    {
        // Only a Custom controller with VFXParticle set returns that system; all others return the
        // ParticleSystem that RequireComponent keeps on this object.
        if (VFXQualityLevel == QualityVFX.Custom && VFXParticle != null)
        {
            return VFXParticle;
        }
        else
        {
            return GetComponent<ParticleSystem>();
        }
    }

    public void SetupParticleSystemColor(Color color)
    {
        if(VFXColoredParticle == null)
            throw new NullReferenceException("VFXColoredParticle in " + gameObject.name + " is null");
        
        var renderer = VFXColoredParticle.GetComponent<Renderer>();

        // Alpha is forced to 1 and 0, so red at alpha 0.5 becomes opaque red for the two main
        // colors and fully transparent red for scattering. Writing sharedMaterial changes every
        // renderer that shares that material.
        Color mainColor = new Color(color.r, color.g, color.b, 1);
        Color secondColor = new Color(color.r, color.g, color.b, 0);

        renderer.sharedMaterial.SetColor("_Color", mainColor);
        renderer.sharedMaterial.SetColor("_SpecColor", mainColor);
        renderer.sharedMaterial.SetColor("_DiffuseScatteringColor", secondColor);
    }
    public void SetupPaintingParticle(Color color,BrushType type)
    {
        if(VFXPaintingParticles == null)
            throw new NullReferenceException("VFXPaintingParticles in " + gameObject.name + " is null");

        var brush = VFXPaintingParticles.GetComponent<Brush>();
        brush.SetupBrushColor(color,type);
    } 
}
