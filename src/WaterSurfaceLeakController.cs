/*
 * Places a leak effect between the leak points of the parent container's water surface and drives
 * a VirtualProductTransporter that carries the leaked products. Each LateUpdate picks the lowest
 * leak point and its lowest neighbour. It moves this object to where the segment between them
 * crosses a vertical plane through the container's centre. LeakFluid starts particles on the first
 * call; later calls refresh the quantity and restart a 0.25 s timer that removes the particles.
 * The transporter's QuantityEnd event also starts that removal.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LanleTix;

public class WaterSurfaceLeakController : MonoBehaviour {
    private Container container;
    private VirtualProductTransporter transporter;
    private QualityVFXController qualityVFXController;
    private ParticleSystem leakParticleSystem;

    private WaterSurfaceLeakPoint srcLeakPoint;
    private WaterSurfaceLeakPoint destLeakPoint;
    private List<WaterSurfaceLeakPoint> leakPoints;
    private Coroutine stopLeakParticlesAfterTimeCoroutine;

    private void Awake() {
        // Needs a Container in a parent; leakPoints is the container's own list, so points added
        // to it later are seen here.
        container = GetComponentInParent<Container>();
        leakPoints = container.water.leakPoints;

        // The transporter is created at runtime and told to ignore this container, so the leak
        // does not pour back into its source.
        transporter = gameObject.AddComponent<VirtualProductTransporter>();
        if (transporter != null) {
            transporter.recursiveParticles = true;
            transporter.dontWorkWithThis = container;
        }

        // Subscribes to QuantityEnd so the particles are removed once the transporter runs out of
        // quantity.
        transporter.QuantityEnd += OnQuantityEnd;
    }

    private void LateUpdate() {
        // With no leak points the object stays where it was last placed.
        if (!leakPoints.Any()) {
            return;
        }

        //find source leak point as lowest point
        var yPos = float.MaxValue;
        // The strict comparison keeps the first point found when two share the lowest height.
        foreach (var leakPoint in leakPoints) {
            if (leakPoint.transform.position.y < yPos) {
                yPos = leakPoint.transform.position.y;
                srcLeakPoint = leakPoint;
            }
        }

        //find lowest neighbour leak point
        destLeakPoint = srcLeakPoint.NeighnourLeakPoints
            .OrderBy(value => value.transform.position.y)
            .FirstOrDefault();

        //calculate middle position using ray-plane intersection
        var planePoint = container.transform.position;
        // The plane passes through the container position and contains both world up and the
        // container's up axis.
        var planeNormal = container.transform.up;
        var rayVec = destLeakPoint.transform.position - srcLeakPoint.transform.position;
        // When the container stands upright the cross product is zero, so d is 0, e falls back to
        // 1 and t is 0, which places the effect exactly on the source point.
        var normalVec = Vector3.Cross(Vector3.up, planeNormal);

        var d = -(normalVec.x * planePoint.x + normalVec.y * planePoint.y +
                  normalVec.z * planePoint.z);
        // e is the dot of the plane normal and the segment, which is zero when the segment runs
        // parallel to the plane.
        var e = normalVec.x * rayVec.x + normalVec.y * rayVec.y + normalVec.z * rayVec.z;
        e = Mathf.Approximately(e, 0) ? 1 : e;
        // t solves n·(src + t·ray) + d = 0, so t = 0 at the source point and t = 1 at the
        // neighbour.
        var t = -(normalVec.x * srcLeakPoint.transform.position.x +
                  normalVec.y * srcLeakPoint.transform.position.y +
                  normalVec.z * srcLeakPoint.transform.position.z + d) / e;

        // Clamping keeps the effect on the segment; a crossing at t = 1.5 puts it on the neighbour
        // point.
        var middlePosition = srcLeakPoint.transform.position + Mathf.Clamp01(t) * rayVec;
        transform.position = middlePosition;

        if (leakParticleSystem) {
            leakParticleSystem.transform.position = middlePosition;
            // Quaternion.Lerp clamps t itself, so the unclamped t still gives a rotation between
            // the two points.
            leakParticleSystem.transform.rotation = Quaternion.Lerp(srcLeakPoint.transform.rotation,
                destLeakPoint.transform.rotation, t);
        }
    }

    public void LeakFluid(Dictionary<ProductPartStats, float> leakInfo, float quantity) {
        // An empty product set leaks nothing and leaves particles and the timer unchanged.
        if (!leakInfo.Any()) {
            return;
        }

        transporter.currentProducts = leakInfo;
        // The pour VFX is fetched from QualityManager once and reused on later calls.
        if (qualityVFXController == null) {
            qualityVFXController = Singleton<QualityManager>.Me.GetVFX(VFXType.PourWater);
        }

        var waterColor = container.water.LiquidVisualsData.Color;

        // On the first leak the particle system is created at this object's transform and coloured
        // with the water's colour.
        if (!transporter.Active) {
            leakParticleSystem = transporter.SetParticle(qualityVFXController, transform, quantity, quantity,
                container.FluidsTemperature, container);
            var qualityVFXController1 = leakParticleSystem.GetComponent<QualityVFXController>();
            qualityVFXController1.SetupParticleSystemColor(waterColor);

            qualityVFXController1.SetupPaintingParticle(waterColor,
                IsLeakedOnlyWater(leakInfo) ? BrushType.SmoothPaint : BrushType.Paint);

            if (leakParticleSystem != null) {
                leakParticleSystem.EnableEmission(true, true);
            }
        }
        else {
            // While already leaking, each call restarts the timer, so particles stop 0.25 s after
            // the most recent call.
            transporter.RefreshQuantity(quantity);

            if (stopLeakParticlesAfterTimeCoroutine != null) {
                StopCoroutine(stopLeakParticlesAfterTimeCoroutine);
                stopLeakParticlesAfterTimeCoroutine = null;
            }

            stopLeakParticlesAfterTimeCoroutine = StartCoroutine(StopLeakParticlesAfterTime());
        }
    }

    private IEnumerator StopLeakParticlesAfterTime() {
        yield return new WaitForSeconds(0.25f);

        // The guard avoids removing particles that have already been removed.
        if (transporter.currentVisualParticle != null) {
            transporter.RemoveParticles(false);
        }
    }

    private void OnQuantityEnd() {
        // This coroutine is not stored in stopLeakParticlesAfterTimeCoroutine, so LeakFluid cannot
        // cancel it.
        StartCoroutine(StopLeakParticlesAfterTime());
    }

    private bool IsLeakedOnlyWater(Dictionary<ProductPartStats, float> info) {
        // Returns true only for a single product whose id is the mixture ID and whose one flavour
        // has key 1.
        var mixtureID = Constants.Me.fluidInfos.MixtureID;

        return info.Count == 1 && info.Any(stats => {
                   return stats.Key.productID == mixtureID && stats.Key.takenFlavours.Count == 1 &&
                          stats.Key.takenFlavours.Any(x => x.Key == 1);
               });
    }

    private void OnDrawGizmos() {
        // Draws a short editor ray along this object's up axis.
        Gizmos.DrawRay(transform.position, transform.up * 0.2f);
    }
}
