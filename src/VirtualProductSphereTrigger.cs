/*
 * A trigger sphere that decides where a poured virtual sphere's product goes: into a container it
 * enters through that container's ContainsTrigger, or into a product part it touches. Once it hits
 * a container, a 0.4 second fallback delivers into that container unless something else has ended
 * the sphere first. Setting sphereHitATrigger ends the sphere. The next FixedUpdate destroys it,
 * and OnDestroy reports this to the owning sphere.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VirtualProductSphereTrigger : MonoBehaviour {
	private VirtualProductSphere owner = null;
	public VirtualProductSphere Owner {
		get {
			return owner;
		} set {
			owner = value;
		}
	}

	public float quantity = 0.0f;
	public Dictionary<ProductPartStats, float> virtualProducts = new Dictionary<ProductPartStats, float>();

	public Container containerHit = null;
	public Container notThis = null;
	public bool sphereHitOutside = false;
 	public bool containerWasAlreadyHit = false;
	public bool sphereHitATrigger = false;

	private bool deferredCancel = false;
	private Coroutine addingCorutine = null;

	public void IgnoreCollisionWithOwner(Collider c) {
		Physics.IgnoreCollision(c, GetComponent<Collider>());
	}

	private void OnTriggerEnter(Collider c) {
		// A sphere that has already ended, or whose owner was removed by the transporter, reacts
		// to nothing.
		if (sphereHitOutside || sphereHitATrigger || owner.removed) {
			return;
		}
		if (containerHit != null) {
			ProductPart productPart = MovableBackup.TryGetComponent<ProductPart>(c.gameObject);
			if (productPart != null) {
				// Inside a fluid-filled container, a part of that container takes the product only
				// when the sphere is above the water surface. Below the surface, the container
				// itself receives it.
				if (productPart.Owner == containerHit && containerHit.IsAnyFluid && containerHit.water != null) {
					if (transform.position.y > containerHit.water.waterSurfaceCollider.bounds.max.y) {
						AddSphereContainsToProduct(productPart);
					} else {
						AddSphereContainsToContainer(containerHit);
					}
				} else if (productPart.Owner == containerHit) {
					AddSphereContainsToProduct(productPart);
				} else {
					AddSphereContainsToContainer(containerHit);
				}
			}
			ContainsTrigger containsTrigger = c.gameObject.GetComponent<ContainsTrigger>();

			if (containsTrigger != null) {
				if (containsTrigger.Container != null) {
					// Entering the container's own ContainsTrigger again does not restart the
					// container check.
					if (containsTrigger.Container == containerHit) {
						return;
					}
				}
			}
			sphereHitContainer(containerHit);
		}
		else if (c.gameObject.activeSelf && c != this && sphereHitATrigger == false && sphereHitOutside == false) {
			// Only the first ContainsTrigger is taken, and never that of notThis, which excludes
			// the container the product is being poured from.
			if (c.isTrigger == true && containerWasAlreadyHit == false && containerHit == null) {
				ContainsTrigger containsTrigger = c.gameObject.GetComponent<ContainsTrigger>();
				if (containsTrigger != null) {
					if (containsTrigger.Container != null) {
						if (containsTrigger.Container != notThis) {
							DeferredSphereHit(containsTrigger.Container);
						}
					}
				}
			} else {
				ProductPart productPart = MovableBackup.TryGetComponent<ProductPart>(c.gameObject);
				if (productPart != null) {
					AddSphereContainsToProduct(productPart);
				} else {
					// Any other collider on the default layer ends the sphere without delivering
					// anything.
					if (c.gameObject.layer == (uint)LayerNames.DEFAULT) {
						sphereHitATrigger = true;
					}
				}
			}
		}
		else {
			if (c.gameObject.layer == (uint)LayerNames.DEFAULT) {
				sphereHitATrigger = true;
				return;
			}
		}
	}

	private void FixedUpdate() {
		if (sphereHitATrigger) {
			// Destruction waits until the physics step, so several trigger callbacks in one step
			// all see the same flag.
			Destroy(gameObject);
		}
	}

	private void AddSphereContainsToContainer(Container ct) {
		if (!sphereHitATrigger) {
			// Setting the flag before the callback means a container receives a sphere only once.
			sphereHitATrigger = true;
			ct.OnVirtualProductSphereHit(this);
		}
		addingCorutine = null;
	}

	private void AddSphereContainsToProduct(ProductPart pp) {
		if (!sphereHitATrigger) {
			// Delivering into a product part does not end the sphere. RemoveContains ends it once
			// the sphere has nothing left.
			pp.OnVirtualProductSphereHit(this);
		}
		addingCorutine = null;
	}

	public void DeferredSphereHit (Container ct) {
		sphereHitContainer(ct);
	}

	private IEnumerator FinishContains() {
		yield return new WaitForSeconds(0.4f);
		if (!sphereHitATrigger && containerHit) {
			AddSphereContainsToContainer(containerHit);
		}
	}

	private void sphereHitContainer (Container ct) {
		if (gameObject && !deferredCancel) {
			// Each call starts another 0.4 second fallback that delivers into containerHit.
			addingCorutine = StartCoroutine(FinishContains());
			if (containerHit == null) {
				containerHit = ct;
			}
			containerWasAlreadyHit = true;
			if (sphereHitOutside == false) {
				Vector3 dir = -transform.up;
				// The sign of the dot product between the container's right axis and the sphere's
				// downward axis selects the case. Zero or above allows immediate delivery. Below
				// -0.1 marks the sphere as outside and ends it. Between those values, delivery
				// happens only if the sphere is below the container's pivot.
				float dot = Vector3.Dot(ct.transform.right, dir);
				if (dot >= 0.0f) {
					// An empty container with no fluid receives the sphere at once. A container
					// with active water receives it only below the water surface.
					if (!ct.IsAnyFluid && ct.parts.Count == 0) {
						AddSphereContainsToContainer(containerHit);
					} else if (ct.water != null && ct.water.Active && ct.IsAnyFluid) {
						if (transform.position.y < ct.water.waterSurfaceCollider.bounds.max.y) {
							AddSphereContainsToContainer(containerHit);
						}
					} else if (transform.position.y < containerHit.transform.position.y) {
						AddSphereContainsToContainer(containerHit);
					}
				} else if (dot < -0.1) {
					sphereHitOutside = true;
					sphereHitATrigger = true;
				} else if (transform.position.y < containerHit.transform.position.y) {
						AddSphereContainsToContainer(containerHit);
				}
			}
		}
	}

	public void RemoveContains(ProductPartStats pps) {
		virtualProducts.Remove(pps);
		// When the last product is removed, the sphere ends.
		if (virtualProducts.Count == 0) {
			sphereHitATrigger = true;
		}
	}

	private void OnDestroy() {
		owner.DestroyChildSphereTrigger(this);
	}
}
