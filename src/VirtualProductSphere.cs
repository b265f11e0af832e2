/*
 * Represents a falling, widening blob of virtual product whose quantity, flavours and excluded
 * container are split across its child trigger objects. Awake gives it an ID and binds the active
 * child triggers, so the property setters that push values down only reach triggers after Awake.
 * The owning transporter counts the sphere's quantity at the end of the frame it is enabled, and
 * counts the sphere again when it is destroyed. When its last trigger is removed, the sphere
 * reports the hit to the transporter and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DarkTonic.MasterAudio;

public class VirtualProductSphere : MonoBehaviour
{
	public float maxScale = 4f;
	public float startScale;
	private float growSpeed;
	public float temperature;
	
	/// <summary>
	/// Shared by all spheres and pre-incremented in Awake, so the first ID is 1.
	/// </summary>
	private static long lastID = 0;
	
	private VirtualProductTransporter myTransporter;
	private float quantity;
	private List<VirtualProductSphereTrigger> triggers = new List<VirtualProductSphereTrigger>();
	private Dictionary<ProductPartStats, float> virtualProducts = new Dictionary<ProductPartStats, float>();
	public bool free;
	public bool removed;
	public float sphereFallMultiplier = 0.6f;
	private Container notThis;

	public VirtualProductTransporter ownerTransporter
	{
		get
		{
			return this.myTransporter;
		}
		set
		{
			// Each trigger ignores every collider of the transporter's infinite product, so the
			// blob does not collide with its own source.
			this.myTransporter = value;
			if (ownerTransporter != null && ownerTransporter.infiniteProduct != null)
			{
				foreach (var co in ownerTransporter.infiniteProduct.PhysicsController.colliders)
				{
					foreach (var t in triggers)
					{
						t.IgnoreCollisionWithOwner(co);
					}
				}
			}
		}
	}

	public Dictionary<ProductPartStats, float> VirtualProducts
	{
		get
		{
			return this.virtualProducts;
		}
		set
		{
			this.virtualProducts = value;

			// Each key is cloned and its taken flavour amounts are divided among the triggers,
			// e.g. 0.9 over 3 triggers becomes 0.3; the clone then replaces the key with the same
			// productID and keeps its amount.
			var nP = new List<ProductPartStats>();
			var dict = new Dictionary<ProductPartStats, float>(value);
			var keys = dict.Keys;

			foreach (var pps in keys)
			{
				var takenFlavourKeys = pps.takenFlavours.Keys;
				nP.Add(pps.Clone());
				foreach (var flk in takenFlavourKeys)
				{
					nP.Last().takenFlavours[flk] /= triggers.Count;
				}
			}
			
			foreach (var pps in nP)
			{
				var og = virtualProducts.Keys.First(p => p.productID == pps.productID);
				var old = virtualProducts[og];
				virtualProducts.Remove(og);
				virtualProducts.Add(pps, old);
			}

			foreach (var t in triggers)
			{
				t.virtualProducts = virtualProducts.ToDictionary(entry => entry.Key.Clone(), entry => entry.Value);
			}
		}
	}

	public float Quantity
	{
		get
		{
			return this.quantity;
		}
		set
		{
			this.quantity = value;
			foreach (var mod in triggers)
			{
				// Quantity is split evenly, e.g. 6 over 3 triggers gives each trigger 2.
				mod.quantity = Quantity / triggers.Count;
			}
		}
	}

	void Start()
	{
		startScale = transform.localScale.x;
		// The growSpeed part alone would close the scale gap in one second of fixed steps, e.g. (4
		// - 1) * 0.02 = 0.06 per step.
		growSpeed = (maxScale - startScale) * Time.fixedDeltaTime;
	}
	
	public Container NotThis
	{
		get
		{
			return this.notThis;
		}
		set
		{
			this.notThis = value;
			// A null value is not pushed down, so the triggers keep their previous container.
			if (value != null)
			{
				foreach (var t in triggers)
				{
					t.notThis = value;
				}
			}
		}
	}

	public long individualID { get; private set; }

	void Awake()
	{
		this.individualID = ++lastID;
		triggers = gameObject.GetComponentsInChildren<VirtualProductSphereTrigger>(false).ToList();
		foreach (var vpst in triggers)
		{
			vpst.Owner = this;
		}
	}
	
	public bool ContainsFluid
	{
		get => virtualProducts.Keys.Any(k => k.fluid);
	}

	public void OnEnable()
	{
		// Waiting for the end of the frame lets the creator set ownerTransporter and quantity
		// after instantiation, before they are counted.
		StartCoroutine(CountCreatedSpheresAtFrameEnd());
	}
	
	[ContextMenu("FreeSphere")]
	public void StartFreeFall(float gravitymult = 1f, float destroyTime = 3f)
	{
		free = true;
		StartCoroutine(FreeFall(gravitymult));
		Destroy(gameObject, destroyTime);
	}

	public void ContinueFall(float gravityVelocity)
	{
		// The velocity is floored at 0.1 so the sphere keeps moving; with 1 and a multiplier of
		// 0.6, x is 0.6 and the X and Z scale grow by growSpeed + 0.6 each step while below
		// maxScale.
		if (gravityVelocity < .1f)
		{
			gravityVelocity = .1f;
		}
		
		var x = gravityVelocity * sphereFallMultiplier;

		transform.position += Time.fixedDeltaTime * Physics.gravity * x;
	
		
		var scaleX = growSpeed + x * 1;
		if (transform.localScale.x + scaleX < maxScale)
		{
			transform.localScale += new Vector3(scaleX, 0, scaleX);
		}
	}
	
	public IEnumerator FreeFall(float grav)
	{
		while (this.isActiveAndEnabled)
		{
			ContinueFall(grav);
			yield return new WaitForFixedUpdate();
		}
	}

	IEnumerator CountCreatedSpheresAtFrameEnd()
	{
		yield return new WaitForEndOfFrame();
		ownerTransporter.spheresCreated +=  quantity;
	}
	
	void OnDestroy()
	{
		ownerTransporter.spheresDestroyed++;
	}
	
	public void DestroyChildSphereTrigger(VirtualProductSphereTrigger vpst)
	{
		this.triggers.Remove(vpst);
		if (this.triggers.Count == 0)
		{
			this.ownerTransporter.SphereHit(this);
			Destroy(this.gameObject);
		}
	}
}
