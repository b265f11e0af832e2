/*
 * Models a bottle or carton whose pour rate follows how far it is tipped while its cap is off.
 * Each unpaused frame Update first runs the base product update. While adding is under way, it
 * maps the tilt angle to the quantity per pour sphere and drives the pouring sound. The cap's
 * active state is the open/closed flag shared by AddingReady, the open/close methods and
 * CapCoroutine, and paths that leave the cap active call EndAdd. A thrown bottle that breaks ends
 * adding, stains the surface it hit if it still holds something, then hands off to
 * PhysicsController.Break.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;

public class InfiniteFluidProduct : InfiniteProduct
{
	public GameObject capGameObject;

	public GameObject labelGameObject;

	public GameObject bottleGameObject;

	public MovableAnimationController capAnimationController;

	public string collisionSound;

	public string openSound;

	private Coroutine openCloseCoroutine;

	public bool isCarton;

	public float SHOWangle;

	public override bool AddingReady
	{
		get
		{
			// Adding is allowed when there is no cap object at all or the cap is hidden, which is
			// how an open bottle is represented.
			return !(this.capGameObject != null) || !this.capGameObject.activeSelf;
		}
	}

	public override float GetMass()
	{
		// Mass is the raw stored quantity; PresentationUtils formats this number as millilitres
		// for non-spice fluid products.
		return this.stats.quantity;
	}

	private void Start()
	{
		this.seasoningSoundIsBlocked = true;
	}

	public override void Update()
	{
		if (GameManager.Paused)
		{
			return;
		}
		base.Update();
		if (this.AddingStart)
		{
			this.ChangeTransmissionRate();
		}
		// Alt-click toggles the cap only while the player holds this bottle.
		if (JoyfulInput.GetButtonDown("AltClick", InputLibraryType.BOTH) && KitchenInput.IsInPlayerHand(this))
		{
			this.OpenCloseBottle();
		}
		if (this.aimObject != null && Player.Me.ActiveMovable == this)
		{
			this.UpdateAimBot();
		}
	}

	private void ChangeTransmissionRate()
	{

		if (this.virtualProductTransporter == null)
		{
			return;
		}
		// Angle between the bottle's up axis and world down: 180 is upright, 90 is on its side, 0
		// is fully inverted.
		float angle = Vector3.Angle(base.transform.up, Vector3.down);
		this.SHOWangle = angle;
		// The pouring sound plays while the neck is more than 6 degrees below horizontal and
		// quantity remains; otherwise every sound on this transform is stopped.
		if (angle < 84f && this.stats.quantity > 0f)
		{
			MasterAudio.PlaySound3DAtTransformAndForget("BottlePuring", base.transform, 1f, null, 0f, null);
		}
		else
		{
			MasterAudio.StopAllSoundsOfTransform(base.transform);
		}
		// Near horizontal the rate is kept low: with min 1 and max 30 at 80 degrees, Lerp(30, 1,
		// 0.889) is about 4.22, halved to 2.11 and clamped to [1, 10]. Mathf.Lerp clamps t, so
		// from 90 degrees on this yields min/2, raised to min by the clamp.
		if (angle > 76f)
		{
			this.virtualProductTransporter.ChangeQuantityPerSphere(Mathf.Clamp(Mathf.Lerp(this.maxQuantityPerSphere, this.minQuantityPerSphere, angle / 90f) / 2f, this.minQuantityPerSphere, this.maxQuantityPerSphere / 3f));
			MasterAudio.ChangeVariationPitch("BottlePuring", true, "SFX_Bottle_Pouring", 0.7f);
		}
		else
		{
			// Steeper tilt raises the rate quadratically, reaching max at 50 degrees (t = 40²/40²
			// = 1) and staying there beyond because Lerp clamps t; with min 1 and max 30 at 70
			// degrees, t = 0.25 gives 8.25 and a pitch of about 0.741.
			float quantityPerSphere = Mathf.Lerp(this.minQuantityPerSphere, this.maxQuantityPerSphere, Mathf.Pow(90f - angle, 2f) / Mathf.Pow(40f, 2f));
			MasterAudio.ChangeVariationPitch("BottlePuring", true, "SFX_Bottle_Pouring", 0.7f + quantityPerSphere / 200f);
			this.virtualProductTransporter.ChangeQuantityPerSphere(Mathf.Clamp(quantityPerSphere, this.minQuantityPerSphere, this.maxQuantityPerSphere));
		}
	}

	public void OpenCloseBottle()
	{
		if (this.capGameObject != null)
		{
			if (this.capAnimationController != null)
			{
				// StartCoroutine runs CapCoroutine up to its first yield before returning, so the
				// check below sees the cap as active when closing and also while an opening
				// animation is still playing.
				this.openCloseCoroutine = base.StartCoroutine(this.CapCoroutine(0));
			}
			else
			{
				this.capGameObject.SetActive(!this.capGameObject.activeSelf);
			}
			if (this.capGameObject.activeSelf)
			{
				this.EndAdd();
			}
		}
	}

	public void ForceClose()
	{
		if (this.capGameObject != null)
		{
			if (this.openCloseCoroutine != null)
			{
				// A stopped cap animation never reaches its own SetActive or layer revert, so the
				// new call decides the cap's final state.
				base.StopCoroutine(this.openCloseCoroutine);
			}
			if (this.capAnimationController != null)
			{
				this.capAnimationController.StopAllCoroutines();
				// State 1 forces the closing branch of CapCoroutine whatever the cap currently
				// shows.
				this.openCloseCoroutine = base.StartCoroutine(this.CapCoroutine(1));
			}
			else
			{
				this.capGameObject.SetActive(true);
			}
			if (this.capGameObject.activeSelf)
			{
				this.EndAdd();
			}
		}
	}

	public void ForceOpen()
	{
		// Acts only on a closed bottle; state 0 then resolves to opening inside CapCoroutine
		// because the cap is active.
		if (this.capGameObject != null && this.capGameObject.activeSelf)
		{
			if (this.openCloseCoroutine != null)
			{
				base.StopCoroutine(this.openCloseCoroutine);
			}
			if (this.capAnimationController != null)
			{
				this.capAnimationController.StopAllCoroutines();
				this.openCloseCoroutine = base.StartCoroutine(this.CapCoroutine(0));
			}
			else
			{
				this.capGameObject.SetActive(!this.capGameObject.activeSelf);
			}
			if (this.capGameObject.activeSelf)
			{
				this.EndAdd();
			}
		}
	}

	/// <summary>
	/// State 0 toggles from the cap's visibility and state 1 forces closing. The cap sits on the
	/// InMove layer during the animation; it is shown before a closing animation and hidden only
	/// after an opening one ends, so it stays visible while animating.
	/// </summary>
	public IEnumerator CapCoroutine(int state = 0)
	{
		MovableBackup mb = this.capGameObject.GetComponent<MovableBackup>();
		mb.SetLayer(LayerMask.NameToLayer("InMove"), null, true);
		if (state == 0)
		{
			state = ((!this.capGameObject.activeSelf) ? 1 : 0);
		}
		if (state == 0)
		{
			MasterAudio.PlaySound3DAtTransform("Bottle_Open_Cap", base.transform, 1f, null, 0f, null, false, false);
		}
		else
		{
			MasterAudio.PlaySound3DAtTransform("Bottle_Close1", base.transform, 1f, null, 0.25f, null, false, false);
		}
		if (state == 1)
		{
			this.capGameObject.SetActive(true);
		}
		this.capAnimationController.CrossFade(MovableAnimationType.ACTION, state);
		yield return base.StartCoroutine(this.capAnimationController.WaitForAnimationEnd(MovableAnimationType.ACTION, state));
		if (state == 0)
		{
			this.capGameObject.SetActive(false);
		}
		mb.RevertLayer();
		yield break;
	}

	public override void OnThrowCollision(Collision collision)
	{
		// Breaking needs the physics controller to allow it and the bottle to be still; the
		// UnbreakableBottles perk cancels the break before any effect.
		if (PhysicsController.CanBreak && !base.IsMoving)
		{
			if (SkillSystem.GetPerk<UnbreakableBottles>().IsUnlock)
			{
				return;
			}
			this.EndAdd();
			if (this._vFXController == null)
			{
				this._vFXController = LanleTix.Singleton<QualityManager>.Me.GetVFX(this.VFXParticleType);
			}
			Brush componentInChildren = this._vFXController.GetParticleSystem().GetComponentInChildren<Brush>();
			// Only the first contact point is used; the stain starts 0.15 units off the surface
			// along the normal and is aimed back into it.
			ContactPoint contactPoint = collision.contacts[0];
			if (this.Quantity > 0)
			{
				LanleTix.Singleton<PaintManager>.Me.CreateStainParticles(contactPoint.point + contactPoint.normal * 0.15f, contactPoint.normal * -1f, componentInChildren.Data, ParticlesType.Fluid);
			}
			PhysicsController.Break(this.collisionSound, 3f);
		}
	}
}
