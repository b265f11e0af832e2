/*
 * When its module starts, gives the module's lights to the quality manager and then calls the
 * manager's shadow-quality update.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModuleQualityManager : MonoBehaviour
{
    public List<Light> ModuleLights = new List<Light>();

    void Start()
    {
		LanleTix.Singleton<QualityManager>.Me.UpdateLightReferences(ModuleLights);
        LanleTix.Singleton<QualityManager>.Me.UpdateOtherShadowsQuality();
	}
}
