/*
 * Drives one or more Animators as a single unit, playing named states built from an animation type
 * and a number. A state is used only if that name is listed in the matching AnimationsHolder.
 * Awake jumps to a start animation. Update switches between idle and walk whenever
 * Player.Me.IsMoving changes, and on a random timer sometimes swaps idle0 for idle1. Cross-fading
 * first tears down any pending pick/drop helper object, and WaitForAnimationEnd lets coroutines
 * wait until a state is nearly finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LanleTix;

[System.Serializable]
public class AnimationsHolder
{
	public List<string> anims = new List<string>();

	public AnimationsHolder(List<string> val)
	{
		anims = val;
	}
}

public class MovableAnimationController : MonoBehaviour
{
	public static string[,] animationNames;

	public Animator[] animators;

	/// <summary>
	/// Indexed by (int)MovableAnimationType, so element order must follow the enum's values; each
	/// entry lists the state names allowed for that type.
	/// </summary>
	public AnimationsHolder[] animations;

	public float idleMinTime;

	public float idleMaxTime;

	private float idleTimer;

	private float elapsedTime;

	public bool playInsteadCrossFade;

	public bool useCrossCustomTime;

	public const float CROSS_FADE_DEFAULT_TIME = 0.1f;

	public float crossFadeCustomTime = 0.1f;

	public int startAnimationNum;

	public Transform defaultNewPoint;

	private Coroutine defaultPickDropCoroutine;

	private MovableAnimationController createdDefaultAnimationController;

	public bool startAnimationEnabled = true;

	public MovableAnimationType startAnimation = MovableAnimationType.DROP;

	private bool IsIdle
	{
		get
		{
			if (animators == null)
			{
				return false;
			}
			foreach (Animator animator in animators)
			{
				if (animator.GetCurrentAnimatorStateInfo(0).IsName("idle0") || animator.GetCurrentAnimatorStateInfo(0).IsName("idle1"))
				{
					return true;
				}
			}
			return false;
		}
	}

	private bool IsWalk
	{
		get
		{
			if (animators == null)
			{
				return false;
			}
			foreach (Animator animator in animators)
			{
				if (animator.GetCurrentAnimatorStateInfo(0).IsName("walk0"))
				{
					return true;
				}
			}
			return false;
		}
	}

	private void Awake()
	{
		if (startAnimationEnabled)
		{
			// A normalized time of 1 starts the state at its end, so the object appears already in
			// its final pose, for example after a drop.
			Play(startAnimation, startAnimationNum, 1f);
		}
	}

	private void Start()
	{
		idleTimer = Random.Range(idleMinTime, idleMaxTime);
	}

	private void OnEnable()
	{
		// Makes the first Update after enabling pass the timer check at once, which draws a fresh
		// idle interval and resets the count.
		elapsedTime = 1000f;
	}

	private void Update()
	{
		elapsedTime += Time.deltaTime;
		if (elapsedTime >= idleTimer)
		{
			idleTimer = Random.Range(idleMinTime, idleMaxTime);
			elapsedTime = 0f;
			// After each random interval, for example between idleMinTime 2 and idleMaxTime 5
			// seconds, a parented object in idle 0 has a 50% chance to cross-fade to idle 1, if
			// that variant is listed.
			if (base.transform.parent != null && IsPlaying(MovableAnimationType.IDLE, 0) && Random.value < 0.5f && Contains(MovableAnimationType.IDLE, 1))
			{
				CrossFade(MovableAnimationType.IDLE, 1);
			}
		}
		if (IsIdle && Player.Me.IsMoving)
		{
			CrossFade(MovableAnimationType.WALK, 0);
		}
		if (IsWalk && !Player.Me.IsMoving)
		{
			CrossFade(MovableAnimationType.IDLE, 0);
		}
	}

	public void CrossFadeDefault(MovableAnimationType type, int number)
	{
	}

	private IEnumerator ClearDefaultCoroutine(MovableAnimationType type, int number)
	{
		yield return StartCoroutine(createdDefaultAnimationController.WaitForAnimationEnd(type, number));
		ClearDefaultPickDrop();
	}

	private void ClearDefaultPickDrop()
	{
		if (defaultPickDropCoroutine != null)
		{
			// This stops every coroutine on this component, not only the pick/drop one. The
			// children are copied into a list first, because reparenting while indexing would
			// shift the remaining children down and skip some.
			StopAllCoroutines();
			List<Transform> list = new List<Transform>();
			for (int i = 0; i < createdDefaultAnimationController.defaultNewPoint.childCount; i++)
			{
				list.Add(createdDefaultAnimationController.defaultNewPoint.GetChild(i));
			}
			foreach (Transform item in list)
			{
				// worldPositionStays is false, so each child keeps its local position, rotation
				// and scale under this transform.
				item.SetParent(base.transform, false);
			}
			Object.Destroy(createdDefaultAnimationController.gameObject);
			defaultPickDropCoroutine = null;
		}
	}

	public bool IsPlaying(MovableAnimationType type, int number)
	{
		// This guard recurs in the type-based methods: a null, empty or too-short animations array
		// turns the call into a no-op that returns false, 0 or nothing.
		if (animations == null || animations.Length == 0 || animations.Length <= (int)type)
		{
			return false;
		}
		string animName = GetAnimationName(type) + Utils.IntStrings[number];
		if (animations[(int)type].anims.Contains(animName))
		{
			foreach (Animator animator in animators)
			{
				if (animator.GetCurrentAnimatorStateInfo(0).IsName(animName))
				{
					return true;
				}
			}
		}
		return false;
	}

	public float GetLength(MovableAnimationType type, int number)
	{
		if (animations == null || animations.Length == 0 || animations.Length <= (int)type)
		{
			return 0f;
		}
		string animName = GetAnimationName(type) + Utils.IntStrings[number];
		if (animations[(int)type].anims.Contains(animName))
		{
			return GetLength(animName);
		}
		return 0f;
	}

	private AnimationClip FindClip(RuntimeAnimatorController controller, string name)
	{
		AnimationClip[] animationClips = controller.animationClips;
		foreach (AnimationClip animationClip in animationClips)
		{
			if (animationClip.name == name)
			{
				return animationClip;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the longest clip of that name across all animators. If no animator has the clip, it
	/// returns float.MinValue rather than 0. The speed divisor is fixed at 1, so it leaves lengths
	/// unchanged.
	/// </summary>
	public float GetLength(string animName)
	{
		float maxLength = float.MinValue;
		foreach (Animator animator in animators)
		{
			float speed = 1f;
			if (animator != null)
			{
				AnimationClip animationClip = FindClip(animator.runtimeAnimatorController, animName);
				if (animationClip != null && animationClip.length / speed > maxLength)
				{
					maxLength = animationClip.length / speed;
				}
			}
		}
		return maxLength;
	}

	public bool Contains(MovableAnimationType type, int number)
	{
		if (animations == null || animations.Length == 0 || animations.Length <= (int)type)
		{
			return false;
		}
		string animName = GetAnimationName(type) + Utils.IntStrings[number];
		return animations[(int)type].anims.Contains(animName);
	}

	public void Play(MovableAnimationType type, int number)
	{
		if (animations == null || animations.Length == 0 || animations.Length <= (int)type)
		{
			return;
		}
		string animName = GetAnimationName(type) + Utils.IntStrings[number];
		if (animations[(int)type].anims.Contains(animName))
		{
			foreach (Animator animator in animators)
			{
				animator.Play(animName);
			}
		}
	}

	public void Play(MovableAnimationType type, int number, float time)
	{
		if (animations == null || animations.Length == 0 || animations.Length <= (int)type)
		{
			return;
		}
		string animName = GetAnimationName(type) + Utils.IntStrings[number];
		if (animations[(int)type].anims.Contains(animName))
		{
			foreach (Animator animator in animators)
			{
				animator.Play(animName, 0, time);
			}
		}
	}

	public void Pause()
	{
		foreach (Animator animator in animators)
		{
			animator.speed = 0f;
		}
	}

	public void Resume()
	{
		foreach (Animator animator in animators)
		{
			animator.speed = 1f;
		}
	}

	public void CrossFade(MovableAnimationType type, int number = 0)
	{
		if (animations == null || animations.Length == 0 || animations.Length <= (int)type)
		{
			return;
		}
		// Any cross-fade request, even one for an unlisted name, first ends a pending pick/drop.
		ClearDefaultPickDrop();
		string animName = GetAnimationName(type) + Utils.IntStrings[number];
		if (animations[(int)type].anims.Contains(animName))
		{
			CrossFade(animName);
		}
	}

	private void CrossFade(string animName)
	{
		foreach (Animator animator in animators)
		{
			// An animator that is already in a transition switches at once instead of starting a
			// new blend. The literal 0.1 equals CROSS_FADE_DEFAULT_TIME.
			if (animator.IsInTransition(0) || playInsteadCrossFade)
			{
				animator.Play(animName);
			}
			else
			{
				animator.CrossFade(animName, (!useCrossCustomTime) ? 0.1f : crossFadeCustomTime);
			}
		}
	}

	/// <summary>
	/// Dispatches on T and unboxes value, so value must be boxed as exactly T: a boxed int passed
	/// with T float throws InvalidCastException. Any other T does nothing.
	/// </summary>
	public void SetParameter<T>(string name, object value)
	{
		if (typeof(T) == typeof(bool))
		{
			foreach (Animator animator in animators)
			{
				animator.SetBool(name, (bool)value);
			}
			return;
		}
		if (typeof(T) == typeof(int))
		{
			foreach (Animator animator in animators)
			{
				animator.SetInteger(name, (int)value);
			}
			return;
		}
		if (typeof(T) == typeof(float))
		{
			foreach (Animator animator in animators)
			{
				animator.SetFloat(name, (float)value);
			}
			return;
		}
	}

	public IEnumerator WaitForAnimationEnd(MovableAnimationType type, int number)
	{
		// Skips one frame before reading Animator state.
		yield return null;
		if (!Contains(type, number))
		{
			yield break;
		}
		string animName = GetAnimationName(type) + Utils.IntStrings[number];
		while (true)
		{
			bool isName = false;
			bool timeIsOver = false;
			foreach (Animator animator in animators)
			{
				bool isCurrent = animator.GetCurrentAnimatorStateInfo(0).IsName(animName);
				bool isNext = animator.GetNextAnimatorStateInfo(0).IsName(animName);
				if (isCurrent || isNext)
				{
					isName = true;
					if ((isCurrent && animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.9f) || (isNext && animator.GetNextAnimatorStateInfo(0).normalizedTime > 0.9f))
					{
						timeIsOver = true;
					}
				}
			}
			// Ends early if no animator has the state as its current or next state, for example
			// after something else has replaced it.
			if (!isName)
			{
				yield break;
			}
			// Finishes once any animator passes 90% of the state, so a 2-second clip releases the
			// caller after about 1.8 seconds.
			if (timeIsOver)
			{
				break;
			}
			yield return null;
		}
	}

	public static MovableAnimationType GetAnimationType(string type)
	{
		// Every input, including "idle0", maps to IDLE.
		switch (type)
		{
		default:
			return MovableAnimationType.IDLE;
		case "idle0":
			return MovableAnimationType.IDLE;
		}
	}

	public static string GetAnimationName(MovableAnimationType type)
	{
		string typeName = string.Empty;
		switch (type)
		{
		case MovableAnimationType.IDLE:
			typeName = "idle";
			break;
		case MovableAnimationType.ACTION:
			typeName = "action";
			break;
		case MovableAnimationType.RUN:
			typeName = "run";
			break;
		case MovableAnimationType.SLEEP:
			typeName = "sleep";
			break;
		case MovableAnimationType.WALK:
			typeName = "walk";
			break;
		case MovableAnimationType.PICK:
			typeName = "pick";
			break;
		case MovableAnimationType.DROP:
			typeName = "drop";
			break;
		}
		return typeName;
	}
}
