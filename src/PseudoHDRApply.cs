/*
 * Lowers bloom and pulls post exposure toward 0.7 on the target post-processing profile as
 * LightSurfacePseudoHDR.MaxIllumination rises, scaling from the profile values read at Start.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

public class PseudoHDRApply : MonoBehaviour
    {
        public PostProcessingBehaviour target;
        private float startIntensity, startGrading, lastIllumi;
        
        void Start()
        {
            startIntensity = target.profile.bloom.settings.bloom.intensity;
            startGrading = target.profile.colorGrading.settings.basic.postExposure;
        }

        void Update()
        {
            var currIllumi = LightSurfacePseudoHDR.MaxIllumination;
            // The profile is only touched when the value changes, and since lastIllumi starts at
            // 0, an illumination of 0 on the first frame writes nothing.
            if (currIllumi != lastIllumi)
            {
                lastIllumi = currIllumi;
                var bloomAux = target.profile.bloom.settings;
                // For example, a start intensity of 2 and illumination of 0.25 give bloom 1.5,
                // while illumination 1 gives bloom 0 and exposure exactly 0.7.
                bloomAux.bloom.intensity = startIntensity * (1 - currIllumi);
                var gradAux = target.profile.colorGrading.settings;
                gradAux.basic.postExposure = 0.7f + ((startGrading  - 0.7f) * (1 - currIllumi));

                target.profile.bloom.settings = bloomAux;
                target.profile.colorGrading.settings = gradAux;
            }
        }

    }
