/*
 * Cuts and churns ingredient parts inside a mixer's trigger while the mixer is active.
 * OnTriggerStay collects each touching ProductPart once and pushes its rigidbody upward. Each
 * frame Update may cut one random collected part, with chance randomRate, then clears the list, so
 * only parts touched since the last frame count.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LanleTix;

public class MixerBlades : MonoBehaviour {
    public GameObject mixerObject;
    IProductPartMixer mixer;
    public float force;
    [Range(0, 1)]
    public float randomRate = 0.1f;
    public bool useBladesPosition;
    public bool useBladesNormal;
    public Transform customBladesPosition;

    List<ProductPart> toCut = new List<ProductPart>();

    /// <summary>
    /// Looked up lazily from mixerObject and cached once found.
    /// </summary>
    IProductPartMixer Mixer {
        get {
            if (mixer == null) {
                mixer = mixerObject.GetComponent<IProductPartMixer>();
            }
            return mixer;
        }
    }

    public bool CutsStuff { get; private set; }

    private void Update() {
        // True if any part was collected since the previous frame's clear.
        CutsStuff = toCut.Count > 0;

        // With randomRate 0.1, a cut happens on about one frame in ten.
        if (Random.value < randomRate) {
            if (toCut.Count > 0) {
                var toCutRandom = toCut.Where(p => p != null).RandomElement();
                if (toCutRandom != null && toCutRandom.cutDestroyAndChangeToFluid) {
                    var pos = toCutRandom.transform.position;
                    // By default the cut is at the part with a random direction. The flags use the
                    // blade position and forward instead, preferring customBladesPosition when
                    // set.
                    if (useBladesPosition) {
                        pos = customBladesPosition != null ? customBladesPosition.position : transform.position;
                    }
                    var up = Random.insideUnitSphere;
                    if (useBladesNormal) {
                        up = customBladesPosition != null ? customBladesPosition.forward : transform.forward;
                    }
                    toCutRandom.MixCut(pos, up);
                }
            }
        }
        toCut.Clear();
    }

    private void OnTriggerStay(Collider collider) {
        if (Mixer != null && collider.gameObject.layer == LayerMask.NameToLayer("Ingredient") && Mixer.MixActive) {
            var physMovable = MovableBackup.TryGetComponent<MovablePhysics>(collider.gameObject);
            if (physMovable != null && physMovable.Movable is ProductPart && !toCut.Contains(physMovable.Movable as ProductPart)) {
                toCut.Add(physMovable.Movable as ProductPart);
            }

            if (collider.attachedRigidbody != null) {
                // Scaling by mass gives every body the same upward acceleration.
                collider.attachedRigidbody.AddForce(Vector3.up * force * collider.attachedRigidbody.mass);
            }
        }
    }
}
