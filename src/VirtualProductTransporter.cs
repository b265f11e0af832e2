/*
 * Pours product as a stream of VirtualProductSphere objects. SetParticle starts the visual
 * particle and the quantity, then starts two coroutines. One spawns a sphere every
 * transportEmmisionRate seconds while quantity remains or the pour is infinite. The other advances
 * every live sphere on each physics step. Each sphere carries a copy of currentProducts, the
 * temperature and its share of the quantity, and the loss is reported through events and the
 * pouring GUI. StopCreate and RemoveParticles stop both loops and hand the remaining spheres over
 * to free fall.
 */
using UnityEngine;
using LanleTix;
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;

public class VirtualProductTransporter : MonoBehaviour {
	public bool createSpheres = false;
	public ParticleSystem currentVisualParticle = null;
	[HideInInspector]
	public InfiniteProduct infiniteProduct = null;

	private Coroutine updateCorutine = null;
	private Coroutine createCorutine = null;

	public event Action<float> QuantityLoss;
	public event Action QuantityEnd;

	private float Quantity { get; set; }
	private float quantityPerSphere = 0.0f;

    private float Temperature;

	public bool Active {
		get {
			// Being active also requires a visual particle, so a transporter without one never
			// runs its physics loop.
			return currentVisualParticle != null && active;
		}
	}

	[HideInInspector]
	public Vector3 particleStartPosition;

	public float transportEmmisionRate = 0.1f;
	public Container dontWorkWithThis;
    public Func<bool> DoPourPredicate;

    private bool active = false;

	public bool recursiveParticles = false;
	private bool infinite = false;
	/// <summary>
	/// Pours from a sink are not reported to the pouring GUI.
	/// </summary>
	private bool isSink = false;

	public Dictionary<ProductPartStats, float> currentProducts = new Dictionary<ProductPartStats, float>();

	public float spheresCreated = 0;
	public float spheresRemovedAtContainer = 0;

    internal class SphereAndRigidbody
    {
        internal VirtualProductSphere sphere;
        internal Rigidbody rigidbody;
    }

    private List<SphereAndRigidbody> spheres = new List<SphereAndRigidbody>();
	private ulong currentFixedUpdateId = 0;
	public ulong spheresDestroyed = 0;

	public void SetTemperature(float t)
	{
		Temperature = t;
	}

    public void ChangeQuantityPerSphere(float newQuantity) {
        quantityPerSphere = newQuantity;
    }

	private void Start() {
		infiniteProduct = GetComponent<InfiniteProduct>();
		if (infiniteProduct != null) {
			currentProducts.Clear();
			// With an InfiniteProduct, the product list is replaced by a single entry cloned from
			// its stats, with weight 1.0.
			currentProducts.Add(infiniteProduct.stats.CloneToPartStats(infiniteProduct, infiniteProduct.stats.quantity), 1.0f);
		}
		isSink = GetComponentInParent<SinkWater>() != null;
	}

    public void RefreshQuantity(float quantityToAdd){
        Quantity += quantityToAdd;
        // The per-sphere share becomes the whole new total, so one sphere carries everything. For
        // example, 0 plus 3 gives a next sphere of quantity 3.
        quantityPerSphere = Quantity;
        updateCorutine = StartCoroutine(Co_FixedUpdate());
        createSpheres = true;
        createCorutine = StartCoroutine(CreateSpheresCoroutine());
    }

	public ParticleSystem SetParticle(
        QualityVFXController vfxController, 
        Transform startPoint, 
        float quantity, 
        float quantityPerSphere,
        float temperature,
		Container notThis = null
    ) {
		particleStartPosition = startPoint.position;
        Temperature = temperature;

		if (vfxController != null && currentVisualParticle == null) {
			currentVisualParticle = Singleton<QualityManager>.Me.CreateAndPlayParticle(vfxController, startPoint);
		}
		if (currentVisualParticle != null) {
			currentVisualParticle.EnableEmission(true, recursiveParticles);
            currentVisualParticle.Play();
        }

		Quantity = quantity;
		this.quantityPerSphere = quantityPerSphere;

        dontWorkWithThis = notThis;

		// A negative quantity marks an endless pour whose total is never reduced.
		infinite = quantity < 0.0f;

        active = true; 
		createSpheres = true;

		createCorutine = StartCoroutine(CreateSpheresCoroutine());

        updateCorutine = StartCoroutine(Co_FixedUpdate());

        return currentVisualParticle;
    }

	public void StopCreate () {
		createSpheres = false;
		RemoveParticles();
	}

	private float GetParticleGravityMultiplier() {
		float result = 1.0f;

        if (currentVisualParticle != null) {
            // The multiplier is the particle's gravity multiplier scaled by its simulation speed
            // unless that speed is zero. For example, 0.5 and 2 give 1.0. With no particle, it is
            // 1.0.
            result = currentVisualParticle.main.gravityModifierMultiplier;
            if (currentVisualParticle.main.simulationSpeed != 0.0f) {
                result *= currentVisualParticle.main.simulationSpeed;
            }
        }

		return result;
	}

	private IEnumerator Co_FixedUpdate() {
		// Each start takes a new id, so only the most recently started loop keeps running and
		// older ones exit.
		ulong thisId = ++currentFixedUpdateId;
		yield return new WaitForFixedUpdate();
		while (Active && thisId == currentFixedUpdateId) {
			for (int i = 0; i < spheres.Count; i++) {
				float oldPosition = spheres[i].rigidbody.position.y;
				spheres[i].sphere.ContinueFall(GetParticleGravityMultiplier());
				// A sphere that was below world height zero before this step is destroyed through
				// SphereHit.
				if (oldPosition < 0.0f) {
					SphereHit(spheres[i].sphere);
				}
			}
			yield return new WaitForFixedUpdate();
		}
		updateCorutine = null;
	}

	private IEnumerator CreateSpheresCoroutine() {
		// The loop stops once creation is switched off or a finite quantity runs out.
		while (createSpheres && (infinite || Quantity > 0.0f)) {
			CreateSphere();
			yield return new WaitForSeconds(transportEmmisionRate);
		}
		createCorutine = null;
	}

	private IEnumerator StopParticles(bool enable = false, float time = 3.0f) {
		yield return new WaitForSeconds(time);
		if (currentVisualParticle != null && currentVisualParticle.gameObject.activeSelf) {
	        currentVisualParticle.EnableEmission(enable, recursiveParticles);
		}
	}

	public void RemoveParticles(bool setNullParent = false) {
		active = false;
	    // Stopping all coroutines ends both the spawn loop and the physics loop. Emission is then
	    // switched off 0.1 seconds later, but only while the object is active in the hierarchy.
	    StopAllCoroutines();
		if (gameObject.activeInHierarchy) {
			StartCoroutine(StopParticles(false, 0.1f));
		}
		// The remaining spheres fall freely and are destroyed after 3 seconds. The list is then
		// cleared, so this transporter no longer moves them.
		foreach (SphereAndRigidbody spar in new List<SphereAndRigidbody>(spheres)) {
			FreeSphere(spar.sphere, 3.0f);
		}
	    spheres.Clear();
	}

	private void FreeSphere(VirtualProductSphere sphere, float destroyTime = 3.0f) {
		sphere.StartFreeFall(GetParticleGravityMultiplier(), destroyTime);
	}

	public void SphereHit(VirtualProductSphere sphere) {
		// The removed flag makes the sphere's trigger ignore further contacts. Only spheres still
		// in the list are destroyed here.
		sphere.removed = true;
		if (spheres.RemoveAll(delegate(SphereAndRigidbody s) {
			return s.sphere == sphere;
		}) > 0) {
			Destroy(sphere.gameObject);
		}
	}

	public void CreateSphere()
    {
		if (infinite || Quantity > 0.0f) {
			// With no predicate, every call pours.
			if (DoPourPredicate == null || DoPourPredicate())
				{
				VirtualProductSphere sphere;

				if (infiniteProduct != null) {
					sphere = Instantiate(Singleton<StandsManager>.Me.virtualProductSphereTemplate, infiniteProduct.partSpawnPoint.position, Quaternion.identity).GetComponent<VirtualProductSphere>();
				}else {
					sphere = Instantiate(Singleton<StandsManager>.Me.virtualProductSphereTemplate, particleStartPosition, Quaternion.identity).GetComponent<VirtualProductSphere>();
				}

				// Each sphere gets its own dictionary, so later changes to currentProducts do not
				// reach spheres that were already made.
				sphere.VirtualProducts = new Dictionary<ProductPartStats, float>(currentProducts);
				sphere.ownerTransporter = this;
				sphere.temperature = Temperature;
				float addedValue;
				if (infinite) {
					addedValue = quantityPerSphere;
				}
				else {
					// The last sphere takes only what is left. For example, 2.5 with a share of 1
					// gives 1, 1 and then 0.5, after which QuantityEnd fires.
					addedValue = Quantity - quantityPerSphere >= 0 ? quantityPerSphere : Quantity;
				}
				sphere.NotThis = dontWorkWithThis;
				sphere.Quantity = addedValue;

				if (infinite)
				{
					// An infinite pour is reported to the pouring GUI with this game object and is
					// never deducted.
					if (GUIKitchen.Me.pouring)
						GUIKitchen.Me.pouring.ReportDeltaInfinite(addedValue, gameObject, true, new Dictionary<ProductPartStats, float>(currentProducts));
				}
				else
				{
					Quantity -= addedValue;
					ReportDelta(addedValue);
					if (QuantityLoss != null)
					{
						QuantityLoss(addedValue);
					}
					if (Quantity <= 0 && QuantityEnd != null)
					{
						QuantityEnd();
					}
				}

				spheres.Add(new SphereAndRigidbody {sphere = sphere, rigidbody = sphere.GetComponent<Rigidbody>()});
				if (Singleton<PhysicManager>.Me.GravityState == GravityState.NoGravity) {
				    // Without gravity, a new sphere is released to free fall at once and destroyed
				    // after 0.5 seconds.
				    FreeSphere(sphere, 0.5f);
				}
			}
		}
	}

	public void ReportDelta(float value) {
		IMovable movable = GetComponentInParent<IMovable>();
		if (movable != null) {
			// The delta is reported only in context control mode or when the parent movable is the
			// player's active one.
			if (Singleton<ContextStrategyController>.Me.IsContextControllMode || movable == Player.Me.ActiveMovable) {
                if (GUIKitchen.Me.pouring && GUIKitchen.Me.pouring && !isSink) {
                    GUIKitchen.Me.pouring.ReportDelta(value, movable, true, new Dictionary<ProductPartStats, float>(currentProducts));
                }
			}
		}
	}

	private void OnDestroy() {
        if (currentVisualParticle != null) {
            // The particle is detached and destroyed 1.5 seconds later, so it can outlive this
            // transporter briefly.
            currentVisualParticle.transform.SetParent(null);
		    Destroy(currentVisualParticle.gameObject, 1.5f);
        }
    	RemoveParticles(false);
	}
}
