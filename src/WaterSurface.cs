/*
 * Drives a container's liquid surface: it shows or hides the surface, keeps it level, and moves
 * its height between a rest offset and a maximum taken from the middle leak point. Heights and
 * quantities convert linearly through maxFluidHeight and the container's FluidsMaxVolume. Leak
 * points report leak distances between frames, and LateUpdate applies only the largest one, either
 * spilling outside or moving fluid into another container's surface. Boil drives steam, sparks and
 * boiling from temperature and heat, and UpdateLiquidVisuals tweens shader properties. Init must
 * run before the height and leak methods, since it sets the owner, rest offset, maximum height and
 * material.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

public class WaterSurface : MonoBehaviour
{
	/// <summary>
	/// Duration in seconds of each material property tween.
	/// </summary>
	public const float BlendPropertiesTime = 0.25f;
	
    public Renderer surfaceRenderer;
    public Renderer wallsRenderer;

    public event Action<bool> OnActive;
    public LiquidVisualsData LiquidVisualsData { get; private set; }

    /// <summary>
    /// Local Y of the surface at rest; hiding the surface or emptying a single-unit container
    /// resets it here.
    /// </summary>
    private float _startHeightOffset;
    /// <summary>
    /// Height span between the rest offset and the middle leak point, matching a full
    /// FluidsMaxVolume.
    /// </summary>
    private float maxFluidHeight;

    private Material surfaceMaterial;

    public ParticleSystem BoilingParticles;
    public ParticleSystem SteamParticles;
    public ParticleSystem SparkParticles;

    public Transform centerPoint;
    public Camera clipCamera;
    public Collider waterSurfaceCollider;
    private RenderTexture renderTexture;
    
    [SerializeField] private GameObject middleLeakPoint;

    public List<WaterSurfaceLeakPoint> leakPoints;

    [HideInInspector] public Container ownerContainer;

    public List<WaterHeatTrigger> waterHeatTriggers;

    public float   AngleMult = 0.45f;

    private float _steamRateOverTimeRef;
    private WaterSurfaceLeakController leakController;
    private float lastOffsetDueToRotation;

    /// <summary>
    /// Largest distance reported since the last LateUpdate, outside and into another container;
    /// zero means nothing pending.
    /// </summary>
    private float maxLeak, maxLeakInside;
    private Container maxLeakInsideContainer;

    /// <summary>
    /// Target height above rest while a pour is easing in.
    /// </summary>
    private float desiredWaterLevel;

    private bool waterIsBeingPoured;

    /// <summary>
    /// Flavour keys that count as greasy in Boil and enable sparks.
    /// </summary>
    private readonly int[] GreasyFluidID = new []{2};

    public bool Active
    {
        get => surfaceRenderer.enabled;
        // Enabling a surface also switches off the container's own heat trigger, and hiding it
        // switches that trigger back on, so only one heat source is active at a time.
        set
        {
            surfaceRenderer.enabled = value;
            if (clipCamera != null)
            {
                clipCamera.enabled = value;
            }

            waterSurfaceCollider.enabled = value;

            // Hiding snaps the surface back to rest and level, then lets the container recompute
            // its mass.
            if (!value)
            {
                transform.localPosition = new Vector3(0, _startHeightOffset, 0);
                this.transform.localRotation= Quaternion.identity;
                this.ownerContainer.PhysicsController.UpdateMass();
            }

            waterHeatTriggers.ForEach(p => p.gameObject.SetActive(value));
            gameObject.SetActive(value);
            if (ownerContainer != null &&ownerContainer.OwnHeatTrigger!= null)
            {
                ownerContainer.ChangeOwnHeatTriggerActiveState(!value);
            }

            OnActive?.Invoke(value);
        }
    }

    private Material WallsMaterial => wallsRenderer != null ? wallsRenderer.sharedMaterial : null;

    public void Init(Container c)
    {
        ownerContainer = c;
        // The rest offset must be read before Active = false below, because hiding writes that
        // offset back to the position; ownerContainer and the collider must also be set first,
        // since the setter uses them.
        _startHeightOffset = transform.localPosition.y;
        waterSurfaceCollider = GetComponent<Collider>();
        waterHeatTriggers = new List<WaterHeatTrigger>(c.GetComponentsInChildren<WaterHeatTrigger>());
        
        // Reading renderer.material gives this renderer its own material instance, so the mask and
        // tweens change only this surface.
        surfaceMaterial = surfaceRenderer.material;
        surfaceRenderer.material = surfaceMaterial;
        if (SteamParticles != null)
        {
            var em = SteamParticles.emission;
            _steamRateOverTimeRef = em.rateOverTimeMultiplier;
        }

        Active = false;
        waterHeatTriggers.ForEach(p => p.gameObject.SetActive(Active));
        if (clipCamera != null)
        {
            // The clip camera renders into a 1024 square texture used by the surface shader as its
            // _Mask.
            renderTexture = new RenderTexture(1024, 1024, 16);
            clipCamera.targetTexture = renderTexture;
            surfaceMaterial.SetTexture("_Mask", renderTexture);
        }

        foreach (var lp in leakPoints)
        {
            if (lp != null)
            {
                lp.OwnerSurface = this;
                lp.OwnerContainer = ownerContainer;
            }
        }

        leakController = ownerContainer.GetComponentInChildren<WaterSurfaceLeakController>();

        gameObject.layer = LayerMask.NameToLayer("WaterSurface");

        if (middleLeakPoint != null && ownerContainer != null)
        {
            float YoffsetMax = GetMiddleLeakPointOffset();
            // Example: a leak point 0.5 above the container with a rest offset of 0.1 gives a
            // maxFluidHeight of 0.4.
            float fluidMaxOffset = Mathf.Abs(YoffsetMax - _startHeightOffset);

            this.maxFluidHeight = fluidMaxOffset;
        }
    }

    private float GetMiddleLeakPointOffset()
    {
        // The leak point's world Y, minus the world Y of the ancestor the walk stops at: the owner
        // container, or the last transform before the hierarchy root.
        float YOffsetMax = middleLeakPoint.transform.position.y;
        Transform parent = middleLeakPoint.transform.parent;
        while (parent != ownerContainer.transform)
        {
            parent = parent.parent;
            if (parent.parent == null)
            {
                break;
            }
        }

        YOffsetMax -= parent.transform.position.y;
        return YOffsetMax;
    }

    private void OnDestroy()
    {
        // The camera is detached before the render texture it targets is destroyed.
        if (clipCamera)
        {
            clipCamera.targetTexture = null;
            Destroy(renderTexture);
        }
    }

    private float GetFluidHeightDiff(float q)
    {
        // Linear quantity-to-height map, e.g. with a max volume of 2 and maxFluidHeight 0.4, a
        // quantity of 1 is 0.2 high.
        float o = q / ownerContainer.FluidsMaxVolume * this.maxFluidHeight;
        return o;
    }

    /** <param name="heightDelta">Positive value</param> */
    private float GetFluidLeakQuantity(float heightDelta)
    {
        heightDelta = Mathf.Abs(heightDelta);
        // Inverse of GetFluidHeightDiff: with a max volume of 2 and maxFluidHeight 0.4, a drop of
        // 0.1 is 0.5; a NaN result fails the check and returns 0.
        float f = ownerContainer.FluidsMaxVolume * (heightDelta / this.maxFluidHeight);
        return f > 0 ? f : 0;
    }


    private void LateUpdate()
    {
        // Without leak points, neither movement nor leaks are processed.
        if (!this.leakPoints.Any())
        {
            return;
        }

        #region Movement related To container (Waterlevel movement, rotation and stuff)

        if (Active)
        {
            // The world rotation is reset every frame so the surface stays horizontal as the
            // container tilts.
            transform.rotation = Quaternion.identity; // keep it reseted bby ;)
            if (ownerContainer != null && ownerContainer.BottomCollider != null)
            {
                bool changeHeight = false;
                // Adding back last frame's tilt drop recovers the untilted fill height, which is
                // clamped to at least 0.
                var currentOffset = transform.position.y - (ownerContainer.transform.position.y + _startHeightOffset) +
                                    lastOffsetDueToRotation;
                currentOffset = Mathf.Clamp(currentOffset, 0, currentOffset);
                // A rotated bottom collider has its bounds min further below its centre, so
                // tilting lowers the surface by that gap times AngleMult.
                var tiltDiff = (ownerContainer.BottomCollider.transform.position.y -
                                ownerContainer.BottomCollider.bounds.min.y) * AngleMult;

                float diff = 0;

                
                
                if (waterIsBeingPoured)
                {
                    float desiredDiff = desiredWaterLevel - currentOffset;
                    float speed = 2f;

                    // The pour eases in, covering twice the remaining distance per second, e.g.
                    // 0.1 remaining at 0.02 s is 0.004 this frame; the cap stops an overshoot on
                    // long frames.
                    diff = desiredDiff * Time.deltaTime * speed;
                    diff = diff > desiredDiff ? desiredDiff : diff;
                    
                    waterHeatTriggers.ForEach(p => p.UpdateWaterHeatTriggerHeight());

                    // Within 0.001 of the target the pour ends and the heat triggers are refreshed
                    // after the final move.
                    if (Mathf.Abs(desiredDiff) < 0.001f)
                    {
                        waterIsBeingPoured = false;
                        changeHeight = true;
                    }
                }

                transform.position = new Vector3(transform.position.x,
                    ownerContainer.transform.position.y + _startHeightOffset + currentOffset + diff - tiltDiff,
                    transform.position.z);

                if (changeHeight)
                {
                    changeHeight = false;
                    waterHeatTriggers.ForEach(p => p.UpdateWaterHeatTriggerHeight());
                }

                lastOffsetDueToRotation = tiltDiff;
            }
        }

        #endregion

        #region Physical leak

        if (this.maxLeak > 0)
        {
            // In a single-unit container, any leak drains the whole current quantity.
            if (ownerContainer.FluidsMaxVolume == 1)
            {
                this.maxLeak = this.GetFluidHeightDiff(ownerContainer.FluidsQuantity);
            }

            ChangeHeight(-this.maxLeak);
            // The leaked quantity is taken from the same height change, so the level and the
            // quantity stay in step.
            ownerContainer.OnFluidLeak(GetFluidLeakQuantity(this.maxLeak), leakController);
            maxLeak = 0;
        }

        #endregion

        #region Physical leak inside container

        if (this.maxLeakInside > 0)
        {
            float quantityLeak = GetFluidLeakQuantity(this.maxLeakInside);
            float maxInside = this.maxLeakInsideContainer.FluidsMaxVolume;
            float quantIn = quantityLeak;
            float sum = this.maxLeakInsideContainer.FluidsQuantity;

            // The transfer is capped so the receiving container is not filled past its own
            // max volume.
            if (sum + quantityLeak > maxInside)
            {
                // Example: a receiver with max 1 already holding 0.8 takes only 0.2 of a 0.5 leak.
                quantIn = maxInside - sum;
                quantIn = Mathf.Min(quantityLeak, quantIn);
            }

            var hDiff = GetFluidHeightDiff(quantIn);

            if (hDiff > 0)
            {
                ChangeHeight(-hDiff);
                if (transform.localPosition.y > _startHeightOffset)
                {
                    if (!this.Active)
                    {
                        Active = true;
                    }
                }

                // The owner's leak result, its product breakdown, goes to the receiving surface
                // together with the capped quantity.
                this.maxLeakInsideContainer.water.OnLeakOtherInsideFromSource(
                    this.ownerContainer.OnFluidLeak(quantIn, leakController), quantIn, this.ownerContainer);
            }

            maxLeakInside = 0;
        }

        #endregion
    }

    public void OnLeakFromSource(float distance)
    {
        // Keeping only the maximum means several leak points in one frame cause one leak of the
        // largest distance, not a sum.
        if (distance > maxLeak)
        {
            maxLeak = distance;
        }
    }

    public void OnLeakOtherOutsideFromSource(float distance, Container otherContainer)
    {
        // The largest distance also chooses the target container; a tie keeps the earlier one.
        if (distance > maxLeakInside)
        {
            maxLeakInside = distance;
            maxLeakInsideContainer = otherContainer;
        }
    }

    public void OnLeakOtherInsideFromSource(Dictionary<ProductPartStats, float> leakInfo, float quantity,
        Container otherContainer)
    {
        if (leakInfo != null)
        {
            // The receiving container gets the products tagged as fluid if any part is, at the
            // source container's temperature.
            this.ownerContainer.OnVirtualProductsHit(leakInfo, quantity, leakInfo.Keys.Any(k => k.fluid), otherContainer.FluidsTemperature);
        }
    }

    public void Boil(Container container)
    {
        float currentTemperature = container.FluidsTemperature;

        // Counts fluid parts holding a greasy flavour.
        var virtualGasTaken =
            container.virtualProductPartStats
                .Where(value => value.fluid).Count(value =>
                    value.takenFlavours.Any(x => GreasyFluidID.Any(y => x.Key == y)));

        // Single throws unless exactly one part is fluid; emptyFluidPart is true when that fluid
        // has flavours beyond the greasy count.
        var fluids = container.virtualProductPartStats.Single(value => value.fluid).takenFlavours.Count;
        var emptyFluidPart = fluids > 0 && fluids - virtualGasTaken > 0;

        if (container.Heat > 0)
        {
            // With heat on, steam starts above 40, sparks above 85 with grease, and boiling with
            // its sound above 95.
            if (emptyFluidPart && currentTemperature > 40f)
            {
                SetSteam(ref SteamParticles, currentTemperature, 40f);
            }

            if (virtualGasTaken > 0 && currentTemperature > 85f && SparkParticles != null &&
                !SparkParticles.isPlaying)
            {
                SparkParticles.Play();
            }

            if (fluids > 0 && currentTemperature > 95f && emptyFluidPart && BoilingParticles != null &&
                !BoilingParticles.isPlaying)
            {
                BoilingParticles.Play();
                MasterAudio.PlaySound3DAtTransform("Water_Boil", transform);
            }
        }
        else
        {
            if(emptyFluidPart)
            {

				// Without heat, steam keeps tracking temperature while sparks, boiling and every
				// sound on this transform stop.
				this.SetSteam(ref this.SteamParticles, currentTemperature, 40f);
            }

            if (SparkParticles)
            {
                SparkParticles.Stop();
            }

            if (BoilingParticles)
            {
                BoilingParticles.Stop();
                MasterAudio.StopAllSoundsOfTransform(transform);
            }
        }
    }

    private void SetSteam(ref ParticleSystem steam, float temperature, float treshold)
    {
        if (steam != null)
        {
            var em = steam.emission;
            // The rate grows linearly from the threshold, e.g. 60 degrees over 40 with a reference
            // of 10 gives 5, and 80 degrees gives the full reference.
            em.rateOverTimeMultiplier = (temperature - treshold) * _steamRateOverTimeRef / treshold;
            if (!steam.isPlaying)
            {
                steam.Play();
            }
        }
    }

    public float GetHeight()
    {
        return this.transform.localPosition.y;
    }

    public void ChangeHeight(float value, bool quantity = false)
    {
        if (quantity)
        {
            // When quantity is true, value is a fluid amount and is converted to a height first.
            value = GetFluidHeightDiff(value);
        }

        if (value > 0)
        {
            if (waterIsBeingPoured)
            {
                // Rises are not applied at once: they add to the pour target, which LateUpdate
                // eases toward; a new pour starts from the height of the current quantity.
                desiredWaterLevel += value;
            }
            else
            {
                desiredWaterLevel =  GetFluidHeightDiff(ownerContainer.FluidsQuantity) + value;
                waterIsBeingPoured = true;
            }
        }
        else if(!float.IsNaN(value))
        {
            // Drops and zero apply at once, and NaN is ignored; a single-unit container snaps
            // straight back to rest and cancels any pour.
            if (ownerContainer.FluidsMaxVolume == 1)
            {
                desiredWaterLevel = 0;
                waterIsBeingPoured = false;
                transform.localPosition = new Vector3(transform.localPosition.x, _startHeightOffset,
                    transform.localPosition.z);
                waterHeatTriggers.ForEach(p => p.UpdateWaterHeatTriggerHeight());
            }
            else
            {
                if (desiredWaterLevel > 0)
                {
                    // A pending pour target is lowered by the same amount, but never below 0.
                    desiredWaterLevel = Mathf.Clamp(desiredWaterLevel + value, 0, desiredWaterLevel);
                }

                transform.localPosition = new Vector3(transform.localPosition.x,
           transform.localPosition.y + value,
           transform.localPosition.z);
		  
				this.waterHeatTriggers.ForEach (p => p.UpdateWaterHeatTriggerHeight ());

			}

			

		}

    }

    public void UpdateLiquidVisuals(LiquidVisualsData visualsData)
    {
        ChangeLiquidMaterialProperties(surfaceMaterial, visualsData);
        UpdateLiquidWallsVisuals(visualsData);
    }

    private void UpdateLiquidWallsVisuals(LiquidVisualsData visualsData)
    {
        if (WallsMaterial == null)
        {
            return;
        }

        // The walls use the shared material, so the change reaches every renderer using it, and
        // they get only the colour, depth and shore values.
        ChangeLiquidMaterialProperties(WallsMaterial, visualsData, false);
    }

    private void ChangeLiquidMaterialProperties(Material material, LiquidVisualsData visualsData,
        bool optionalProperties = true)
    {
        var currentColor = visualsData.Color;
        var data = visualsData.Data;
        // The data is stored on each call, including the walls call, which passes the same data.
        LiquidVisualsData = visualsData;


        // Each property is tweened with DOTween over BlendPropertiesTime instead of being set at
        // once.
        material.DOColor(currentColor, "_MainColor", BlendPropertiesTime);
        material.DOFloat(data.DepthTransparency, "_DepthTransparency", BlendPropertiesTime);
        material.DOFloat(data.ShoreFade, "_ShoreFade", BlendPropertiesTime);
        material.DOFloat(data.ShoreTransparency, "_ShoreTransparency", BlendPropertiesTime);

        if (optionalProperties)
        {
            material.DOFloat(data.SmallWavesTiling, "_SmallWavesTiling", BlendPropertiesTime);
            material.DOFloat(data.LargeWavesTiling, "_LargeWavesTiling", BlendPropertiesTime);
            material.DOFloat(data.OffsetSmallBigSmall, "_OffsetSmallBigSmall", BlendPropertiesTime);
            material.DOFloat(data.OffsetSmallBigSmallBig, "_OffsetSmallBigSmallBig", BlendPropertiesTime);
            material.DOFloat(data.SmallWavesSpeed, "_SmallWavesSpeed", BlendPropertiesTime);
            material.DOFloat(data.LargeWavesSpeed, "_LargeWavesSpeed", BlendPropertiesTime);
            material.DOFloat(data.Refraction, "_Refraction", BlendPropertiesTime);
        }
    }

    [ContextMenu("Setup leak points")]
    private void SetupLeakPoints()
    {
        var LeaksOnTop = transform.root.GetComponentsInChildren<WaterSurfaceLeakPoint>();
        // Leak points are rebuilt from the whole hierarchy and linked in a ring: slot 0 is the
        // next point and slot 1 the previous one, wrapping at both ends.
        leakPoints.Clear();
        leakPoints.AddRange(LeaksOnTop);
        for (int i = 0; i < leakPoints.Count; i++)
        {
            var lpTemp = leakPoints[i];
            lpTemp.NeighnourLeakPoints = new WaterSurfaceLeakPoint[2];
            if (i == 0)
            {
                lpTemp.NeighnourLeakPoints[0] = leakPoints[i + 1];
                lpTemp.NeighnourLeakPoints[1] = leakPoints[leakPoints.Count - 1];
            }
            else if (i == leakPoints.Count - 1)
            {
                lpTemp.NeighnourLeakPoints[0] = leakPoints[0];
                lpTemp.NeighnourLeakPoints[1] = leakPoints[i - 1];
            }
            else
            {
                lpTemp.NeighnourLeakPoints[0] = leakPoints[i + 1];
                lpTemp.NeighnourLeakPoints[1] = leakPoints[i - 1];
            }
        }
    }
}
