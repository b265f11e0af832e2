/*
 * Queues intercom messages and shows them one at a time as a sliding frame with a speaker portrait
 * and a text panel. Callers add messages, then each unpaused frame Update advances IntercomTime
 * and HandleCommunicateQueue decides whether to swap, hide or show. It always takes the
 * highest-priority queued message. Every animation is a coroutine timed on IntercomTime, so
 * pausing freezes them all. The duringHiding flag blocks overlapping hides and new shows, and a
 * finished hide re-runs the queue handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using LanleTix;


public class Intercom : MonoBehaviour
{
	public enum Speaker : byte
	{
		Waiter,
		Cook,
		Manager
	}

	public enum Attitude : byte
	{
		Neutral,
		Negative,
		Positive
	}

	public bool ShowsAnything { get; set; }
	/// <summary>
	/// Setting true drops the displayed message at once; while locked nothing new is shown, so a
	/// visible frame slides away.
	/// </summary>
	public bool Locked
	{
		get
		{
			return _locked;
		}

		set
		{
			_locked = value;

			if (_locked)
				JumpToNextOrHide();
		}
	}

	public IntercomStylesheet stylesheet;
	public Image portraitPic;
	public Image portraitBackground;
	public Image portraitBorder;

	public static float TextSpeed = 1;

	IntercomCommunicate currentCommunicate;
	List<IntercomCommunicate> queue = new List<IntercomCommunicate>();

	public float IntercomTime;
	/// <summary>
	/// IntercomTime at which the current message has been shown long enough; -1 before the first
	/// one.
	/// </summary>
	float currentCommunicateEnd = -1;

	/// <summary>
	/// Set from the first step of HideCompletelyWithSlide until it ends; HandleCommunicateQueue
	/// starts no show or hide meanwhile.
	/// </summary>
	bool duringHiding;

	public float shownY = -108;
	public float hiddenY = 108;
	public float hiddenCommunicateX = -700;
	public float hiddenPortraitY = -130;
	public float shownPortraitY = -9;
	public float hidingTime = 0.3f;
	public float showingTime = 0.2f;

	[SerializeField]
	IntercomTextPanel textPanelTemplate;
	[SerializeField]
	Transform textPanelsParent;

	IntercomTextPanel panelOnTop;

	[SerializeField]
	List<IntercomTextPanel> allMessages = new List<IntercomTextPanel>();

	bool _locked;

	public void ShowCommunicate(IntercomCommunicate comm)
	{
		ShowCommunicates(new List<IntercomCommunicate>() { comm });
	}

	public void ShowCommunicates(List<IntercomCommunicate> comms)
	{
		foreach (var comm in comms)
		{
			queue.Add(comm);
		}
	}

	public bool ShowsAnythingOrHasSomethingToShow
	{
		get
		{
			return ShowsAnything || HasSomethingToShow;
		}
	}

	public bool HasSomethingToShow
	{
		get
		{
			return queue.Count > 0;
		}
	}
	public void HideAndClearQueue()
	{
		ClearQueue();
		JumpToNextOrHide();
	}
	public void ClearQueue()
	{
		queue.Clear();
	}


	/// <summary>
	/// sbyte.MinValue when the queue is empty.
	/// </summary>
	public sbyte HighestPriorityInCurrentQueue
	{
		get
		{
			sbyte result = sbyte.MinValue;

			foreach (var item in queue)
			{
				if (item.priority > result)
					result = item.priority;
			}

			return result;
		}
	}

	public sbyte HighestPriorityInCurrentQueueOrDisplayed
	{
		get
		{
            if (currentCommunicate != null)
                return Math.Max(currentCommunicate.priority, HighestPriorityInCurrentQueue);
            else
                return HighestPriorityInCurrentQueue;
		}
	}

	/// <summary>
	/// With no current message, HandleCommunicateQueue shows the best queued one with a full slide
	/// if unlocked, otherwise hides whatever is visible.
	/// </summary>
	public void JumpToNextOrHide()
	{
		currentCommunicate = null;
		HandleCommunicateQueue();
	}

	/// <summary>
	/// Picks the first entry with the strictly highest priority, so ties go to the earlier one:
	/// priorities [1, 3, 3] give index 1. An empty queue leaves bestItem at 0, which fails the
	/// Count check and yields -1.
	/// </summary>
	int IndexOfNextProperCommunicate()
	{
		sbyte bestPriority = sbyte.MinValue;
		int bestItem = 0;

		for (var i = 0; i < queue.Count; i++)
		{
			var item = queue[i];

			if (item.priority > bestPriority)
			{
				bestPriority = item.priority;
				bestItem = i;
			}
		}

		if (bestItem < queue.Count)
			return bestItem;
		return -1;
	}

	IntercomCommunicate PeekNextProperCommunicate()
	{
		var index = IndexOfNextProperCommunicate();
		if (index >= 0)
			return queue[index];
		else
			return null;
	}

	/// <summary>
	/// Entries queued before the chosen one are discarded too: priorities [1, 3, 2] return the 3
	/// and leave [2].
	/// </summary>
	IntercomCommunicate DequeueProperCommunicate()
	{
		var index = IndexOfNextProperCommunicate();
		if (index >= 0)
		{
			if (index > 0)
				queue.RemoveRange(0, index);

			var res = queue[0];
			queue.RemoveAt(0);
			return res;
		}
		else
			return null;
	}

	/// <summary>
	/// Runs every unpaused frame and after each hide, and only starts coroutines, so each decision
	/// is re-checked next frame. A same-speaker successor replaces the displayed message in place;
	/// another speaker, or none, makes the frame slide away near the end time, or at once for
	/// higher priority.
	/// </summary>
	void HandleCommunicateQueue()
	{
		if (currentCommunicate != null)
		{
			var nextProperCommunicate = PeekNextProperCommunicate();

			// The next message is non-null whenever the queue is non-empty, so the Count check
			// guards the dereference.
			var isSpeakerTheSame = queue.Count > 0 && nextProperCommunicate.speaker == currentCommunicate.speaker;
			var isPriorityHigher = nextProperCommunicate != null && nextProperCommunicate.priority > currentCommunicate.priority;

			if (isSpeakerTheSame)
			{
				// Binds as (!Locked && expired) || isPriorityHigher, so a higher priority cuts in
				// even while locked; a running hide shows it when it ends.
				if (!duringHiding && (!Locked && currentCommunicateEnd <= IntercomTime || isPriorityHigher))
					StartCoroutine(ShowNextCommunicateSoft(DequeueProperCommunicate()));
			}
			else if (currentCommunicateEnd - IntercomTime < hidingTime)
			{
				// Timed so the slide ends near currentCommunicateEnd: with end 5.0, hidingTime 0.3
				// and IntercomTime 4.75 it lasts 0.25 s; once the end has passed, the clamp still
				// gives 0.05 s.
				if (!isSpeakerTheSame && !duringHiding)
				{
					StartCoroutine(HideCompletelyWithSlide(Mathf.Clamp(currentCommunicateEnd - IntercomTime, 0.05f, hidingTime)));
				}
			}
			else if (isPriorityHigher && !duringHiding)
			{
				// A higher-priority message from another speaker cuts the current one short; the
				// hide's closing call to HandleCommunicateQueue then shows it.
				StartCoroutine(HideCompletelyWithSlide(hidingTime));
			}
		}
		else if (!Locked && queue.Count > 0 && !duringHiding)
		{
			var commToShow = DequeueProperCommunicate();

			StartCoroutine(ShowNextCommunicateWithFullTopSlide(commToShow));
		}
		else if (!duringHiding && ShowsAnything)
		{
			StartCoroutine(HideCompletelyWithSlide(hidingTime));
		}
	}

	void Update()
	{
		if (GameManager.Paused)
			return;

		IntercomTime += Time.unscaledDeltaTime;

		HandleCommunicateQueue();

		HandleBrokenIntercomMessages();
	}

	void ShowBasicData(IntercomCommunicate communicate, string displayedText)
	{
		currentCommunicate = communicate;

		// Text time is TextDurationBase plus length times OneLetterRelativeDurationTime over
		// TextSpeed: 20 characters at defaults give 0.8 + 1.6 = 2.4 s. additionalTime over
		// TextSpeed is added, then the total is clamped to 0..TextMaximumRelativeDuration /
		// TextSpeed.
		float commTime = GetDurationForStatement(displayedText) + communicate.additionalTime / TextSpeed;

		if (commTime < 0)
			commTime = 0;

		if (commTime > TextMaximumRelativeDuration / TextSpeed)
			commTime = TextMaximumRelativeDuration / TextSpeed;

		currentCommunicateEnd = IntercomTime + commTime;
		portraitBackground.sprite = stylesheet.GetBackground(communicate.attitude);
		portraitPic.sprite = stylesheet.GetSpeaker(communicate.speaker).Get(communicate.attitude);
	}

	public float OneLetterRelativeDurationTime = 0.08f;
	public float TextDurationBase = 0.8f;
	public float TextMaximumRelativeDuration = 10;

	public float GetDurationForStatement(string content)
	{
		return TextDurationBase + content.Length * OneLetterRelativeDurationTime / TextSpeed;
	}

	/// <summary>
	/// Slides the whole frame from hiddenY to shownY over showingTime while the portrait rises over
	/// 1.8 times as long. Only then does the sound play and the text panel enter.
	/// </summary>
	IEnumerator ShowNextCommunicateWithFullTopSlide(IntercomCommunicate communicate)
	{
		var textToDisplay = communicate.CalculateText();
		ShowBasicData(communicate, textToDisplay);

		ShowsAnything = true;

		RectTransform rekt = this.gameObject.transform as RectTransform;
		float t = 0;
		float time = showingTime;
		float startTime = IntercomTime;

		StartCoroutine(SlidePortrait(hiddenPortraitY, shownPortraitY, showingTime * 1.8f));

		while ((t = (IntercomTime - startTime) / time) < 1)
		{
			var progress = PresentationUtils.SinPow01WithMargins(t, 0.6f, 0, 0.2f);

			rekt.anchoredPosition = new Vector2(0, Mathf.Lerp(hiddenY, shownY, progress));
			yield return 0;
		}

		DarkTonic.MasterAudio.MasterAudio.PlaySound("IntercomNewMessage");
		rekt.anchoredPosition = new Vector2(0, shownY);
		StartCoroutine(SlideInNewTextPanel(textToDisplay, 0.3f));
    }

	/// <summary>
	/// The frame stays in place: the old panel fades over 0.1 s while the new one slides in over
	/// 0.4 s.
	/// </summary>
	IEnumerator ShowNextCommunicateSoft(IntercomCommunicate communicate)
	{
		var textToDisplay = communicate.CalculateText();
		ShowBasicData(communicate, textToDisplay);
		ShowsAnything = true;

		if (panelOnTop)
			StartCoroutine(HideOldTextPanelSoft(panelOnTop, 0.1f));

		StartCoroutine(SlideInNewTextPanel(textToDisplay, 0.4f));
		DarkTonic.MasterAudio.MasterAudio.PlaySound("IntercomNewMessage");
		yield break;
	}

	/// <summary>
	/// StartCoroutine runs this up to its first yield before returning, so duringHiding is already
	/// true when the caller carries on.
	/// </summary>
	IEnumerator HideCompletelyWithSlide(float time)
	{
		if (duringHiding)
			yield break;

		// Keeps the progress divisor above zero.
		if (time < 0.01f)
			time = 0.01f;

		duringHiding = true;

		RectTransform rekt = this.transform as RectTransform;
		float startTime = IntercomTime;
		float t = 0;

		StartCoroutine(SlidePortrait(shownPortraitY, hiddenPortraitY, time * 0.6f));

		while (duringHiding && (t = (IntercomTime - startTime) / time) < 1)
		{
			var progress = PresentationUtils.SinPow01WithMargins(t, 0.6f, 0, 0.2f);

			rekt.anchoredPosition = new Vector2(0, Mathf.Lerp(shownY, hiddenY, progress));
			yield return 0;
		}

		if (panelOnTop != null)
			Destroy(panelOnTop.gameObject);
		if (duringHiding)
			rekt.anchoredPosition = new Vector2(0, hiddenY);
		currentCommunicate = null;
		duringHiding = false;
		ShowsAnything = false;

		// Lets a message queued during the hide appear without waiting for the next frame.
		HandleCommunicateQueue();
	}

	IEnumerator HideOldTextPanelSoft(IntercomTextPanel panel, float time)
	{
		float t = 0;
		// Backdating the start by 0.01 s makes the first step set alpha below 1 (0.9 for a 0.1 s
		// fade). HandleBrokenIntercomMessages then leaves the panel alone once it is no longer on
		// top.
		float startTime = IntercomTime - 0.01f;

		while ((t = (IntercomTime - startTime) / time) < 1)
		{
			panel.canvasGroup.alpha = 1 - t;
			yield return 0;
		}

		panel.canvasGroup.alpha = 0;
		Destroy(panel.gameObject);
	}

	IEnumerator SlideInNewTextPanel(string textToDisplay, float time = 0.3f)
	{
		var go = Instantiate(textPanelTemplate, textPanelsParent);

		RectTransform rekt = go.transform as RectTransform;

		go.SetText(textToDisplay);
		allMessages.Add(go);
		panelOnTop = go;
		rekt.anchoredPosition = new Vector2(hiddenCommunicateX, rekt.anchoredPosition.y);


		go.gameObject.SetActive(true);

		float t = 0;
		float startTime = IntercomTime;
		// Stops if the panel is destroyed mid-slide, for example by a hide or by cleanup.
		while (rekt != null && (t = (IntercomTime - startTime) / time) < 1)
		{
			var progress = PresentationUtils.SinPow01WithMargins(t, 0.6f, 0, 0.2f);

			rekt.anchoredPosition = new Vector2(Mathf.Lerp(hiddenCommunicateX, 90, progress), rekt.anchoredPosition.y);
			yield return 0;
		}

		if (rekt != null)
			rekt.anchoredPosition = new Vector2(90, rekt.anchoredPosition.y);
	}

	IEnumerator SlidePortrait(float start, float end, float time)
	{
		RectTransform rekt = portraitPic.transform as RectTransform;
		float startTime = IntercomTime;
		float t = 0;
		while ((t = (IntercomTime - startTime) / time) < 1)
		{
			var progress = PresentationUtils.SinPow01WithMargins(t, 0.6f, 0, 0.2f);

			rekt.anchoredPosition = new Vector2(0, Mathf.Lerp(start, end, progress));
			yield return 0;
		}
		rekt.anchoredPosition = new Vector2(0, end);
	}

	/// <summary>
	/// Drops null entries and destroys any panel still at full alpha that is not panelOnTop. The
	/// index advances only when an entry is kept, since RemoveAt shifts the rest down.
	/// </summary>
	void HandleBrokenIntercomMessages()
	{
		// wywalam wszystkie intercomy, które nie powinny znajdować się na liście.
		for (int i = 0; i < allMessages.Count; )
		{
			if (allMessages[i] != null)
			{
				if (allMessages[i].canvasGroup.alpha == 1 && allMessages[i] != panelOnTop)
				{
					Destroy(allMessages[i].gameObject);
					allMessages.RemoveAt(i);
				}
				else
				{
					i++;
				}
			}
			else
				allMessages.RemoveAt(i);
		}
	}
}
