/*
 * Estimates how strongly the main camera looks into a light-emitting surface, for a fake bloom or
 * glare effect. Each instance joins a static list in Awake and leaves it in OnDestroy.
 * MaxIllumination evaluates Illumination on each live instance and returns the highest value.
 * Illumination is 0 when the surface is behind the camera; otherwise it combines a viewing-angle
 * term with a distance falloff, clamped to 0–1 and scaled.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LightSurfacePseudoHDR : MonoBehaviour
{
    /// <summary>
    /// Static, so it spans scenes; an instance leaves only when it is destroyed.
    /// </summary>
    private static List<LightSurfacePseudoHDR> created = new List<LightSurfacePseudoHDR>();

    public Transform normalStart;
    public Transform side;
    public float differenceFactor = 0.8f;
    public float size = 1f;
    public float intensityMultiplier = 1f;
    public float aspectRatio = 1.6f;

    /// <summary>
    /// Values below 0.05, and an empty list, report 0.
    /// </summary>
    public static float MaxIllumination
    {
        get
        {
            if (created.Count > 0 )
            {
                var max = created.Max(x => x.Illumination);
                if(max < 0.05f)
                {
                    return 0f;
                }
                return max;
            }
            return 0f;
        }
    }

    public Vector3 Normal => normalStart.forward;

    private void Awake()
    {
        created.Add(this);
    }

    public float Illumination
    {
        get
        {
            // Every call reads Camera.main, so a main camera must exist.
            var normalToObject = normalStart.position - Camera.main.transform.position;
            var cameraForward = Camera.main.transform.forward;

            if (Vector3.Dot(normalToObject, cameraForward) < 0)
            {
                return 0f;
            }

            var sideToObject = side.position - Camera.main.transform.position;
            // Vertical components are stretched before normalizing. With 1.6, a vertical offset
            // weighs 1.6 times as much as the same horizontal one.
            var multiplierY = aspectRatio;
            normalToObject.y *= multiplierY;
            sideToObject.y *= multiplierY;
            cameraForward.y *= multiplierY;


            normalToObject.Normalize();
            sideToObject.Normalize();
            cameraForward.Normalize();

            // Measured from this object's transform, not from normalStart. Example: distance 2,
            // size 1 gives 2^1.8≈3.48, which is above 2, so 2+1.48*3≈6.45.
            var formulaDistance = Mathf.Clamp(Mathf.Pow((transform.position - Camera.main.transform.position).magnitude, 1.8f), 0f, 100f) / size / size;

            if (formulaDistance > 2f)
            {
                formulaDistance = 2f + (formulaDistance - 2f) * 3f;
            }

            // For unit vectors the cross product's length is the sine of their angle, so 1 minus
            // it is 1 when the two are parallel and falls as they spread.
            var magnitude = 1f - Vector3.Cross(normalToObject, sideToObject).magnitude;
            var magnitude2 = 1f - Vector3.Cross(normalToObject, cameraForward).magnitude;

            magnitude2 -= magnitude * differenceFactor;

            if (magnitude2 < 0f)
            {
                return 0;
            }

            // Example: magnitude2 0.5 at formulaDistance 6.45 gives 0.5*10/6.45≈0.78. At distance
            // 1 it gives 5, which clamps to 1.
            var magnitudeMultipler = magnitude2 * 10f / formulaDistance;

            return Mathf.Clamp01(magnitudeMultipler) * intensityMultiplier;
        }
    }

    private void OnDestroy()
    {
        created.Remove(this);
    }
}
