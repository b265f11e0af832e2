/*
 * Handles every window pane's collision in one place: panes report hits here, and the impact force
 * decides whether to add a crack decal (a projector), break the hit pane, or break several of the
 * nearest panes. One cooldown applies across all panes together. The quality level lives in a
 * static field so a new controller reapplies it in Awake. Saving records projectors and each
 * pane's hits and broken state by the id that Setup assigns; AfterLoad rebuilds them through Me.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using LanleTix;

public class WindowController : Singleton<WindowController> {
    /// <summary>
    /// Static so the value outlives this instance and is reapplied by the next controller's Awake.
    /// </summary>
    private static int SelectedQuality;
    /// <summary>
    /// Me reads this field and falls back to FindObjectOfType when it is null.
    /// </summary>
    private static WindowController me;
    public WindowGlass[] glasses = new WindowGlass[0];

    private List<Projector> spawnedProjectors = new List<Projector>();
    [SerializeField] Projector templateOfProjector;
    [SerializeField] private List<Material> breakMaterials = new List<Material>();

    /// <summary>
    /// One timestamp shared by all panes, so a hit on any pane starts the cooldown for every pane.
    /// </summary>
    private float timeOfLastHit;
    private bool canTakeHits = true;
    public float minimumTimeBetweenHits = 0.2f;

    public static WindowController Me {
        get {
            if (me == null)
                me = FindObjectOfType<WindowController>();

            return me;
        }
    }

    private void Awake() {
        me = this;
        SetQuality(SelectedQuality);
    }

    private void OnDestroy() {
        if (me == this) {
            me = null;
        }
    }

    public void ReportHit(WindowGlass glass, Collision collision, Rigidbody other) {
        var positionOfHit = collision.transform.position;

        // A unit vector along the pane's normal, because inFrontObject sits one unit along the
        // pane's local -Z axis.
        var direction = (glass.inFrontObject.position - glass.transform.position).normalized;
        // Only the velocity across the pane counts: 2 m/s straight into the pane from a 3 kg body
        // gives a force of 6.
        var force = Mathf.Abs(Vector3.Dot(collision.relativeVelocity, direction)) * other.mass;

        // Hits inside the cooldown or at 0.2 or less are ignored completely and are not counted.
        if (Time.time >= this.timeOfLastHit + minimumTimeBetweenHits && force > 0.20f) {
            glass.TimesHit++;

            // Only the first three counted hits on a pane leave a decal.
            if (glass.TimesHit <= 3)
                SpawnProjector(glass, positionOfHit, force);

            Debug.Log(force);
            if (force > 10) {
                // The nearest panes break, and their count is floor(force^0.7) kept between 2 and
                // 7; for example, force 12 gives 5.69, which breaks 5 panes, and force 20 breaks
                // 7.
                foreach (var x in glasses.OrderBy(x => Vector3.Distance(x.transform.position, positionOfHit))
                    .Take(Mathf.Clamp(Mathf.FloorToInt(Mathf.Pow(force, 0.7f)), 2, 7))) {
                    if (x.Broken == false)
                        x.Break(collision.relativeVelocity);
                }
            }
            else if (force > 5 || glass.TimesHit > 3) {
                glass.Break(collision.relativeVelocity);
            }
            else {
                MasterAudio.PlaySound3DAtTransformAndForget("WindowCollision", transform);
            }

            timeOfLastHit = Time.time;

            // Controller rumble scales with the force: a force of 8 gives an impulse of 2.
            KitchenInput.Me.ForceFeedbackImpulse(force / 4, 0.3f);
        }
    }

    private void SpawnProjector(WindowGlass glass, Vector3 impactPoint, float force) {
        // The decal's field of view is 8 × clamp(force × 2.8, 0.3, 3.5): a force of 0.5 gives
        // 11.2, and any force from 1.25 up gives 28.
        this.spawnedProjectors.Add(this.SpawnProjector(impactPoint + (glass.inFrontObject.position - glass.transform.position) * 2,
            8 * Mathf.Clamp(force * 2.8f, 0.3f, 3.5f), Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 180))));
        this.canTakeHits = false;

        StartCoroutine(canTakeHitsAfterTime());
    }

    private IEnumerator canTakeHitsAfterTime() {
        // Waits for the end of this frame and then the next physics step before resetting the
        // flag.
        yield return new WaitForEndOfFrame();
        yield return new WaitForFixedUpdate();
        if (canTakeHits == false)
            canTakeHits = true;
    }

    private Projector SpawnProjector(Vector3 position, float fov, Quaternion localRotation) {
        var projector = Instantiate(this.templateOfProjector).GetComponent<Projector>();
        // Parented without keeping world position, and then moved to the requested world position.
        projector.transform.SetParent(this.transform, false);
        projector.transform.position = position;
        projector.fieldOfView = fov;
        projector.transform.localRotation = localRotation;
        // Picks one of the break materials at random for the decal.
        projector.material = breakMaterials.RandomElement();
        return projector;
    }

    private void TurnOffAllRenderers() {
        foreach (var glass in glasses) {
            glass.SetActiveRenderer(false);
        }
    }

    private void TurnOnAllRenderersIfNotBroken() {
        foreach (var glass in glasses) {
            if (glass.Broken == false) {
                glass.SetActiveRenderer(true);
            }
        }
    }

    /// <summary>
    /// Only 0 (all renderers off) and 1 (unbroken panes on) are valid; any other value is logged
    /// but is still stored.
    /// </summary>
    public void SetQuality(int quality) {
        SelectedQuality = quality;
        switch (quality) {
            case 0:
                TurnOffAllRenderers();
                break;
            case 1:
                TurnOnAllRenderersIfNotBroken();
                break;
            default:
                Debug.LogError("Wrong glass quality value in SetQuality");
                break;
        }
    }

    #region Everything Save Utility

    /// <summary>
    /// Records every decal and every pane, so brokenGlasses holds intact panes as well as broken
    /// ones.
    /// </summary>
    public WindowControllerSave SaveYourself() {
        var save = new WindowControllerSave();

        save.projectors = new List<WindowControllerSave.ProjectorSave>();

        foreach (var spawnedProjector in spawnedProjectors) {
            var p = new WindowControllerSave.ProjectorSave();

            p.position = spawnedProjector.transform.position;
            p.localRotation = spawnedProjector.transform.localRotation;
            p.fov = spawnedProjector.fieldOfView;

            save.projectors.Add(p);
        }

        save.brokenGlasses = new List<WindowControllerSave.GlassSave>();
        foreach (var glass in glasses) {
            var g = new WindowControllerSave.GlassSave();

            g.broken = glass.Broken;
            g.id = glass.id;
            g.hits = glass.TimesHit;

            save.brokenGlasses.Add(g);
        }

        return save;
    }

    /// <summary>
    /// Numbers every WindowGlass in the loaded scenes in the order FindObjectsOfType returns them;
    /// saved ids only match if these numbers stay the same. The local array hides the glasses field
    /// and leaves it unchanged.
    /// </summary>
    [UnityEngine.ContextMenu("Setup")]
    public void Setup() {
        var glasses = FindObjectsOfType<WindowGlass>();
        for (int i = 0; i < glasses.Length; i++) {
            glasses[i].id = i;
        }
    }

    public class WindowControllerSave : ISaveable {
        public List<ProjectorSave> projectors;

        public List<GlassSave> brokenGlasses;

        public class ProjectorSave {
            public Vector3 position;
            public Quaternion localRotation;
            public float fov;
        }

        public class GlassSave {
            public int id;
            public int hits;
            public bool broken;
        }

        /// <summary>
        /// Rebuilds the decals, then finds each saved pane by id; a pane with an unknown id is
        /// logged and skipped.
        /// </summary>
        public void AfterLoad() {
            foreach (var projector in this.projectors) {
                WindowController.Me.SpawnProjector(projector.position, projector.fov, projector.localRotation);
            }

            foreach (var glassSave in brokenGlasses) {
                var glass = WindowController.Me.glasses.FirstOrDefault(x => x.id == glassSave.id);

                if (glass != null) {
                    if (glassSave.broken) {
                        // SetAsBreak only hides the pane, so loading plays no sound and spawns no
                        // shards.
                        glass.SetAsBreak();
                    }

                    glass.TimesHit = glassSave.hits;
                }
                else {
                    Debug.LogError("LOAD: Missing Glass " + glassSave.id);
                }
            }
        }

        public void BeforeSave() {
        }

        public bool BinaryData(out int id, out byte[] data) {
            // This type stores no binary data, so it reports false with an id of int.MinValue.
            id = int.MinValue;
            data = null;
            return false;
        }

        public void DeserializeBinary(Dictionary<int, byte[]> data) {
        }
    }

    #endregion
}
