/*
 * Blender container that spins its fluid and blades while mixing and animates the glass material.
 * Attached parts flagged to turn into fluid add their volume in ml to targetVolume, which is kept
 * within the free fluid capacity. StartMix adds a kinematic Rigidbody to the blades and tweens
 * their speed up; EndMix tweens the speed down and destroys that Rigidbody. While mixEnabled is
 * set, Update scrolls the glass texture and rotates the water. FixedUpdate turns the blades by
 * mixerBladesRotate degrees on each physics step. The nested StainsSystem renders random stain
 * objects into a render texture through an off-screen camera.
 */
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using LanleTix;

public class MixContainer : Container, IProductPartMixer
{
    public Renderer blenderGlassRenderer;
    Material blenderGlassMaterial;

    public AnimationCurve rotateCurve;
    public float rotateMult;

    float blenderGlassMaterialOffsetX;
    float mixStartTime = 0;

    public bool mixEnabledSomethingInside = false;
    public bool mixEnabled;

    public float surfaceRotateMult;

    public Transform mixerBlades;
    Rigidbody mixerBladesRigidbody;
    public float mixerBladesSpeed;
    public float mixerBladesTweenTime;
    float mixerBladesRotate = 0;

    public GameObject mixerCap;

    [SerializeField] private ParticleSystem _mixParticles;

    /// <summary>
    /// Reports targetVolume only while at least one part is inside. With no parts it returns 0,
    /// whatever value is stored.
    /// </summary>
    private float TargetVolume
    {
        get
        {
            if (parts.Count > 0)
                return targetVolume;
            else
                return 0;
        }
    }

    public bool MixActive { get { return mixEnabledSomethingInside; } }

    /// <summary>
    /// Always 0, so this container reports no heat.
    /// </summary>
    public override float Heat
    {
        get
        {
            return 0;
        }
    }

    /// <summary>
    /// Each blender gets its own copy of the glass material, so the offsets and floats set later do
    /// not change other renderers that share the asset. It also subscribes to water activity so it
    /// can clear stains when the water goes inactive.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        template = false;

        blenderGlassMaterial = Instantiate(blenderGlassRenderer.sharedMaterial);
        blenderGlassRenderer.material = blenderGlassMaterial;

        water.OnActive += Water_OnActive;
    }

    /// <summary>
    /// When the water deactivates, the second stain texture is cleared at once and _Blend and
    /// _FullHeight fade to 0. The first stain texture is removed only after the height tween
    /// finishes, so it stays visible during the fade.
    /// </summary>
    private void Water_OnActive(bool obj)
    {
        if(!obj)
        {
            blenderGlassMaterial.SetTexture("_StainsAlbedo2", null);
            blenderGlassMaterial.DOFloat(0, "_Blend", 0.8f);
            blenderGlassMaterial.DOFloat(0, "_FullHeight", 0.5f)
                .OnComplete(() => blenderGlassMaterial.SetTexture("_StainsAlbedo", null));

            water.surfaceRenderer.sharedMaterial.SetTexture("_StainsAlbedo", null);
        }
    }

    float targetVolume;
    float targetVolumeCurrent;
    Color targetColor;
    /// <summary>
    /// Only parts flagged cutDestroyAndChangeToFluid add to the volume, converted with GToMl. The
    /// total is then clamped to the remaining capacity. Example: max 500 and 300 already filled
    /// leave 200 free; a target of 150 plus a 100 part gives 250, which is clamped to 200.
    /// </summary>
    protected override bool PartAttached(ProductPart pp)
    {
        if (pp.cutDestroyAndChangeToFluid)
        {
            targetVolume += pp.GToMl;
            targetVolume = Mathf.Clamp(targetVolume, 0, fluidsMaxVolume - FluidsQuantity);
        }

        bool ret = base.PartAttached(pp);
        return ret;
    }

    /// <summary>
    /// Reverse of PartAttached. The clamp keeps the volume from going below 0 when a part is
    /// detached.
    /// </summary>
    protected override bool PartDetached(ProductPart pp)
    {
        if (pp.cutDestroyAndChangeToFluid)
        {
            targetVolume -= pp.GToMl;
            targetVolume = Mathf.Clamp(targetVolume, 0, fluidsMaxVolume - FluidsQuantity);
        }

        return base.PartDetached(pp);
    }

    /// <summary>
    /// mixStartTime is reset only when the water is not active, so mixing over existing fluid
    /// continues the curve time instead of restarting it. mixEnabledSomethingInside is set only
    /// when parts are present, but the blades spin either way.
    /// </summary>
    public void StartMix()
    {
        MixContainerSpawnPoint sp = MainSpawnPoint as MixContainerSpawnPoint;

        if (sp != null)
            sp.IsMixerOn = true;

        if (parts.Count > 0)
        {
            if (!water.Active)
                mixStartTime = 0;
            mixEnabledSomethingInside = true;
        }

        mixEnabled = true;

        if (_mixParticles != null)
        {
            _mixParticles.gameObject.SetActive(true);
            _mixParticles.Play();
        }

        // Tweens the blade speed from its current value, so restarting during a slowdown ramps up
        // from wherever the speed is now.
        DOTween.To(x => mixerBladesRotate = x, mixerBladesRotate, mixerBladesSpeed, mixerBladesTweenTime);
        // The kinematic Rigidbody is what FixedUpdate turns through MoveRotation.
        mixerBladesRigidbody = mixerBlades.gameObject.AddComponent<Rigidbody>();
        mixerBladesRigidbody.isKinematic = true;
        mixerCap.SetActive(true);
    }

    public void EndMix()
    {
        MixContainerSpawnPoint sp = MainSpawnPoint as MixContainerSpawnPoint;

        if (sp != null)
            sp.IsMixerOn = false;

        // If something was being mixed, the glass texture slides half a wrap further over 2
        // seconds.
        if (mixEnabledSomethingInside)
        {
            float next = blenderGlassMaterialOffsetX + 0.5f;

            DOTween.To(x =>
            {
                blenderGlassMaterialOffsetX = x;
            }, blenderGlassMaterialOffsetX, next, 2);

        }

        mixEnabled = false;

        if (_mixParticles != null)
        {
            _mixParticles.gameObject.SetActive(false);
            _mixParticles.Stop();
        }

        mixEnabledSomethingInside = false;
       


        // Ramps the blade speed down to 0 and destroys the Rigidbody added in StartMix.
        DOTween.To(x => mixerBladesRotate = x, mixerBladesRotate, 0, mixerBladesTweenTime);
        Destroy(mixerBladesRigidbody);

        mixerCap.SetActive(false);
    }

    /// <summary>
    /// Settings and state for making stains. An orthographic camera looks at stain objects and, on
    /// demand, renders only the culled layers into a 1024x1024 texture.
    /// </summary>
    [Serializable]
    public class StainsSystem
    {
        public Rect stainsRect;
        public List<GameObject> stainsTemplates;
        public LayerMask stainsCameraCulling;
        internal RenderTexture stainsAlbedo;
        internal Camera stainsCamera;
        public AnimationCurve spawnRateMin;
        public AnimationCurve spawnRateMax;
        public AnimationCurve spawnHeightMin;
        public AnimationCurve spawnHeightMax;
        public float spawnRateTimeScale;

        float startTime;
        Color stainColor;
        int layer;

        public float cameraHeight;

        /// <summary>
        /// The camera sits at cameraHeight with orthographic size 0.5, so it views a 1x1 area. It
        /// is disabled, so it draws only when AddStain calls Render. A Depth clear leaves earlier
        /// colour in the texture, so stains accumulate. Repeat wrap lets the texture tile.
        /// </summary>
        internal void InitStainSystem(string layer)
        {
            stainsAlbedo = new RenderTexture(1024, 1024, 16);
            stainsAlbedo.wrapMode = TextureWrapMode.Repeat;

            stainsCamera = new GameObject().AddComponent<Camera>();
            stainsCamera.transform.position = new Vector3(0, cameraHeight, -1);
            stainsCamera.transform.rotation = Quaternion.Euler(0, 0, 0);
            stainsCamera.orthographic = true;
            stainsCamera.orthographicSize = 0.5f;
            stainsCamera.cullingMask = stainsCameraCulling;
            stainsCamera.clearFlags = CameraClearFlags.Depth;
            stainsCamera.backgroundColor = Color.black;
            stainsCamera.targetTexture = stainsAlbedo;
            stainsCamera.enabled = false;

            this.layer = LayerMask.NameToLayer(layer);
        }

        internal void UpdateStainColor(Color stainColor)
        {
            this.stainColor = stainColor;
        }

        /// <summary>
        /// Loops until it is stopped from outside. The wait between stains is drawn from the two
        /// rate curves, evaluated at the scaled time elapsed since startTime. Example: if the
        /// curves give 0.2 and 0.6 at that time, the wait is a random value from 0.2 s to 0.6 s.
        /// </summary>
        internal IEnumerator AddStainsCoroutine(float startTime)
        {
            this.startTime = startTime;
            for (;;)
            {
                AddStain();
                float spMin = spawnRateMin.Evaluate((Time.time - startTime) * spawnRateTimeScale);
                float spMax = spawnRateMax.Evaluate((Time.time - startTime) * spawnRateTimeScale);
                yield return new WaitForSeconds(UnityEngine.Random.Range(spMin, spMax));
            }
        }

        /// <summary>
        /// Replaces the texture with a new blank one and destroys the stain objects parented under
        /// the camera. It does nothing before InitStainSystem has created the camera.
        /// </summary>
        internal void Clean()
        {
            if (stainsCamera != null)
            {
                DestroyImmediate(stainsAlbedo);
                stainsAlbedo = new RenderTexture(1024, 1024, 16);
                stainsCamera.targetTexture = stainsAlbedo;
                stainsCamera.transform.DestroyChildrenImmidiate();
            }
        }

        /// <summary>
        /// Picks a random template and places it inside the camera's 1x1 view. The value from the
        /// height curves is shifted by cameraHeight - 0.5, so 0 maps to the bottom edge of the view
        /// and 1 to the top. Copies are placed one unit to each side, so a stain crossing an edge
        /// also shows on the opposite edge when the texture repeats.
        /// </summary>
        private void AddStain()
        {
            int templateId = UnityEngine.Random.Range(0, stainsTemplates.Count);
            GameObject stain = Instantiate(stainsTemplates[templateId]);

            float spMin = spawnHeightMin.Evaluate((Time.time - startTime) * spawnRateTimeScale);
            float spMax = spawnHeightMax.Evaluate((Time.time - startTime) * spawnRateTimeScale);

            float stainY = UnityEngine.Random.Range(spMin, spMax) - 0.5f + cameraHeight;
            stain.transform.position = new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), stainY, UnityEngine.Random.Range(-0.5f, 0.5f));
            stain.transform.rotation = Quaternion.Euler(0, 180, UnityEngine.Random.Range(0, 360));
            stain.transform.localScale *= UnityEngine.Random.Range(0.5f, 1);

            GameObject stainLeft = Instantiate(stain);
            stainLeft.transform.position = stain.transform.position - new Vector3(-1, 0, 0);
            GameObject stainRight = Instantiate(stain);
            stainRight.transform.position = stain.transform.position - new Vector3(1, 0, 0);

            // Parenting every stain to the camera lets Clean remove them all, with the side copies
            // as children of the main stain.
            stain.transform.SetParent(stainsCamera.transform, true);
            stainLeft.transform.SetParent(stain.transform, true);
            stainRight.transform.SetParent(stain.transform, true);

            // Puts the stain and its copies on the layer resolved by name in InitStainSystem.
            stain.SetLayerRecursive(layer);

            Color color = new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value);
            stain.GetComponent<Renderer>().material.color = stainColor;
            stainLeft.GetComponent<Renderer>().material.color = stainColor;
            stainRight.GetComponent<Renderer>().material.color = stainColor;

            // Renders once, which adds this stain into the accumulated texture.
            stainsCamera.Render();
        }
    }

    public Transform waterWalls;

    /// <summary>
    /// While mixing, each frame's rotation step is rotateCurve(mixStartTime) * deltaTime *
    /// rotateMult. The step scrolls the glass texture and rotates the water and its walls by the
    /// same amount scaled by surfaceRotateMult.
    /// </summary>
    public override void Update()
    {
        base.Update();

        if (mixEnabled) {
            mixStartTime += Time.deltaTime;

            float offset = rotateCurve.Evaluate(mixStartTime) * Time.deltaTime * rotateMult;

            blenderGlassMaterialOffsetX += offset;

            water.transform.Rotate(Vector3.up, offset * surfaceRotateMult);
            waterWalls.Rotate(Vector3.up, offset * surfaceRotateMult);
        }

        if (blenderGlassMaterial != null)
        {
            // Lerp clamps its factor, so _Blend ramps from 0 to 1 over the first 0.1 s of mix
            // time. Example: mixStartTime 0.05 gives 0.5.
            if (water.Active)
                blenderGlassMaterial.SetFloat("_Blend", Mathf.Lerp(0, 1, mixStartTime * 10));

            // The modulo keeps the offset below 1 for positive values, matching one wrap of the
            // texture.
            blenderGlassMaterial.SetTextureOffset("_FullMap", new Vector2(blenderGlassMaterialOffsetX % 1, 0));
        }
    }

    /// <summary>
    /// Adds mixerBladesRotate degrees around Y on each physics step, but only while the Rigidbody
    /// from StartMix exists.
    /// </summary>
    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (mixerBladesRigidbody != null)
        {
            Vector3 cur = mixerBladesRigidbody.rotation.eulerAngles;
            cur.y += mixerBladesRotate;

            mixerBladesRigidbody.MoveRotation(Quaternion.Euler(cur));

        }
    }
}
