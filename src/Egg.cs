/*
 * Turns an egg product part into other products when it breaks. FixedUpdate records movement per
 * physics step and advances the cooking state from average thermal goodness. Update cracks the egg
 * on AltClick while it is held, and explodes it when microwave heat dominates above 5. A hand
 * crack, or a thrown hit faster than SpeedNeededToCrack, spawns a fried or peeled egg (or a splash
 * stain for a raw throw), then two shell halves, and destroys the egg.
 */
using UnityEngine;
using LanleTix;

public class Egg : ProductPart
{
	public enum EggState
	{
		Raw,
		PartlyCoagulated,
		Coagulated
	}

	public enum EggType
	{
		Splashed,
		Fried,
		Peeled,
		Normal
	}

	[Header("Egg")]
	public EggState CurrentState;

	public BrushData BrushSplashedEggProtein;

	public BrushData BrushSplashedEggVitelline;

	/// <summary>
	/// Average goodness above 9 means Coagulated and above 2 means PartlyCoagulated, e.g. 5 gives
	/// PartlyCoagulated; UpdateCurrentState never sets Raw back.
	/// </summary>
	private const float PartlyCoagulatedThreshold = 2f;

	private const float CoagulatedThreshold = 9f;

	private const float MicrowaveExplodeThreshold = 5f;

	/// <summary>
	/// Product ids handed to ProductsManager or to temporary spawn points.
	/// </summary>
	private const int FriedEggID = 160;

	private const int EggID = 161;

	private const int BoiledEggID = 162;

	private const int TopShellID = 163;

	private const int BotShellID = 164;

	/// <summary>
	/// Displacement over the last FixedUpdate step, not a per-second speed.
	/// </summary>
	private float _eggVelocity;

	private Vector3 _moveDirection;

	private Vector3 _lastPoint = Vector3.zero;

	private const float WaitingTimeForSpawnProtein = 0.1f;

	private const float DistanceMultiplerFromPointOfImpact = 2f;

	public float DrawStainPositionPivot = 0.15f;

	public float SpeedNeededToCrack = 4f;

	public override void Update()
	{
		base.Update();
		if (ShouldCrack())
		{
			Crack();
		}
		if (ShouldExplode())
		{
			Explode();
		}
	}

	private void FixedUpdate()
	{
		UpdateMoveProperties();
		UpdateCurrentState();
	}

	/// <summary>
	/// False while stats is null; otherwise microwave must be the dominating goodness and the
	/// average must exceed 5, e.g. an average of 6 from microwave explodes the egg.
	/// </summary>
	private bool ShouldExplode()
	{
		if (stats == null)
		{
			return false;
		}
		return stats.thermalGoodness.DominatingThermalGoodness.Key == GoodnesType.ThermalMicrowave && stats.thermalGoodness.AverageThermalGoodness > 5f;
	}

	private bool ShouldCrack()
	{
		if (JoyfulInput.GetButtonDown("AltClick", InputLibraryType.BOTH) && Player.Me.ActiveMovable == this)
		{
			return true;
		}
		return false;
	}

	private void UpdateCurrentState()
	{
		if (!(stats == null))
		{
			if (stats.thermalGoodness.AverageThermalGoodness > 9f)
			{
				CurrentState = EggState.Coagulated;
			}
			else if (stats.thermalGoodness.AverageThermalGoodness > 2f)
			{
				CurrentState = EggState.PartlyCoagulated;
			}
		}
	}

	/// <summary>
	/// The egg is released from the hand first. Any state other than Coagulated, Raw included,
	/// yields a fried egg at the hand spawn point, and Coagulated yields a boiled egg.
	/// </summary>
	private void Crack()
	{
		Singleton<ActionsManager>.Me.Throw(Player.Me.ActiveMovable, addForce: false);
		EggState currentState = CurrentState;
		if (currentState != EggState.Coagulated)
		{
			SpawnEgg(EggType.Fried, Player.Me.HandSpawnPoint);
		}
		else
		{
			SpawnEgg(EggType.Peeled, Player.Me.HandSpawnPoint);
		}
		DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("Egg", base.transform, 1f, null, 0f, "SFX_EggBreak");
		SpawnEggshells();
		Object.Destroy(base.gameObject);
	}

	private void Explode()
	{
		Singleton<PaintManager>.Me.CreateStainParticles(base.transform.position, Vector3.up, BrushSplashedEggProtein, ParticlesType.Fluid);
		Singleton<PaintManager>.Me.CreateStainParticles(base.transform.position, Vector3.down, BrushSplashedEggProtein, ParticlesType.Fluid);
		DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("Egg", base.transform, 1f, null, 0f, "SFX_EggSplosion");
		Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// With a spawn point, the product is created directly; without one, this falls back to a
	/// temporary spawn object. Splashed and Normal create nothing here.
	/// </summary>
	private void SpawnEgg(EggType eggType, SpawnPoint sp = null)
	{
		if (sp == null)
		{
			SpawnEgg(eggType);
			return;
		}
		switch (eggType)
		{
		case EggType.Fried:
		{
			Product product2 = Singleton<ProductsManager>.Me.CreateProduct(FriedEggID, sp, base.transform.position);
			break;
		}
		case EggType.Peeled:
		{
			Product product = Singleton<ProductsManager>.Me.CreateProduct(BoiledEggID, sp, base.transform.position);
			break;
		}
		}
	}

	/// <summary>
	/// Builds a temporary spawner at the egg's position. If idToCreate stays 0 (Splashed or
	/// Normal), the spawner is destroyed at once; otherwise it is destroyed after 1 second.
	/// </summary>
	private void SpawnEgg(EggType eggType)
	{
		GameObject obj = new GameObject();
		SpawnPointThatSpawnsProductPart spawnPointThatSpawnsProductPart = obj.AddComponent<SpawnPointThatSpawnsProductPart>();
		obj.transform.position = base.transform.position;
		switch (eggType)
		{
		case EggType.Fried:
			spawnPointThatSpawnsProductPart.idToCreate = FriedEggID;
			break;
		case EggType.Peeled:
			spawnPointThatSpawnsProductPart.idToCreate = BoiledEggID;
			break;
		}
		if (spawnPointThatSpawnsProductPart.idToCreate == 0)
		{
			Object.Destroy(obj);
		}
		else
		{
			Object.Destroy(obj, 1f);
		}
	}

	/// <summary>
	/// Only Splashed uses the contact point; other types fall back to the spawner path and log a
	/// warning.
	/// </summary>
	private void SpawnEgg(EggType eggType, ContactPoint contact)
	{
		if (eggType == EggType.Splashed)
		{
			DrawSplashedEgg(contact);
		}
		else
		{
			SpawnEgg(eggType);
			Debug.LogWarning("Using ContactPoint to spawn not splashed egg is unnecessary");
		}
	}

	private void SpawnEggshells()
	{
		SpawnSingleShell(topShell: true);
		SpawnSingleShell(topShell: false);
	}

	/// <summary>
	/// Spawns the top shell (163) or bottom shell (164) at the egg's position.
	/// </summary>
	private void SpawnSingleShell(bool topShell)
	{
		GameObject obj = new GameObject();
		SpawnPointThatSpawnsProductPart obj2 = obj.AddComponent<SpawnPointThatSpawnsProductPart>();
		obj.transform.position = base.transform.position;
		obj2.idToCreate = (topShell ? TopShellID : BotShellID);
	}

	/// <summary>
	/// A relative speed above SpeedNeededToCrack (4 by default) breaks the egg: PartlyCoagulated
	/// gives fried, Coagulated gives peeled, and Raw gives a splash at the first contact plus a
	/// sound. The egg is then released from the hand, shells are spawned, and the egg is destroyed.
	/// </summary>
	public override void OnThrowCollision(Collision collision)
	{
		base.OnThrowCollision(collision);
		if (collision.relativeVelocity.magnitude > SpeedNeededToCrack)
		{
			switch (CurrentState)
			{
			case EggState.PartlyCoagulated:
				SpawnEgg(EggType.Fried);
				break;
			case EggState.Coagulated:
				SpawnEgg(EggType.Peeled);
				break;
			case EggState.Raw:
				SpawnEgg(EggType.Splashed, collision.contacts[0]);
				DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("Egg", base.transform, 1f, null, 0f, "SFX_EggWall");
				break;
			}
			HandBreakingProtection();
			SpawnEggshells();
			Object.Destroy(base.gameObject);
		}
	}

	private void HandBreakingProtection()
	{
		if (Player.Me.ActiveMovable == this)
		{
			Singleton<ActionsManager>.Me.Throw(Player.Me.ActiveMovable, addForce: false);
		}
	}

	/// <summary>
	/// A zero _lastPoint counts as no previous sample, so the first step leaves the direction and
	/// speed unchanged.
	/// </summary>
	private void UpdateMoveProperties()
	{
		if (!_lastPoint.Equals(Vector3.zero))
		{
			_moveDirection = base.transform.position - _lastPoint;
			_eggVelocity = _moveDirection.magnitude;
		}
		_lastPoint = base.transform.position;
	}

	private void DrawSplashedEgg(ContactPoint contact)
	{
		DrawProtein(contact);
		Singleton<CoroutineManager>.Me.StartWaitForSeconds(delegate
		{
			DrawVitelline();
		}, 0.1f);
	}

	private void DrawProtein(ContactPoint contact)
	{
		DrawStainOnContactPoint(contact, BrushSplashedEggProtein);
	}

	/// <summary>
	/// Runs 0.1 seconds after the protein. The ray starts two steps behind the last point and runs
	/// along the move direction for at most 2 units, e.g. a step of (0,0,0.1) from (0,1,1) starts
	/// at (0,1,0.8).
	/// </summary>
	private void DrawVitelline()
	{
		Physics.Raycast(_lastPoint - _moveDirection * 2f, _moveDirection * 2f * 2f, out var hitInfo, 2f, (int)Singleton<PaintManager>.Me.PaintLayers);
		Singleton<PaintManager>.Me.Paint(hitInfo, BrushSplashedEggVitelline, _lastPoint - _moveDirection * 2f, _moveDirection * 2f * 2f);
	}

	private void DrawStainOnContactPoint(ContactPoint contact, BrushData brushData)
	{
		Singleton<PaintManager>.Me.CreateStainParticles(GetStainSpawnPosition(contact.point, contact.normal), -contact.normal, brushData, ParticlesType.Fluid);
	}

	/// <summary>
	/// Lifts the point along the normal by DrawStainPositionPivot, e.g. (1,0,0) with an up normal
	/// and 0.15 gives (1,0.15,0); particles are then emitted along the inverted normal, back toward
	/// the surface.
	/// </summary>
	private Vector3 GetStainSpawnPosition(Vector3 collisionPosition, Vector3 colisionNormal)
	{
		return collisionPosition + colisionNormal * DrawStainPositionPivot;
	}
}
