/*
 * Base behaviour for one line in the quest list. A progress counter marks the item done when it
 * reaches TargetQuantity. ReloadDescription writes the text and runs again on every language
 * change. A CanvasGroup fades the line in and out, and dims it to half alpha once it is done.
 * Subclasses set their data, then call Init. Awake subscribes to language changes and OnDestroy
 * unsubscribes.
 */
using System.Collections;
using UnityEngine;
using LanleTix;
using RecipeDescriptions;

namespace CS.Quests {
  public class QuestItem : MonoBehaviour {
    [SerializeField] private TMPPack tmpDescription;
    /// <summary>
    /// Done only goes from false to true: setting false, or setting true again, returns early. On
    /// first completion it shows the check box and, if the item is visible, restarts the fade so it
    /// settles at half alpha.
    /// </summary>
    public bool Done {
      get => done; private set {
        if (!value || done) return;
        done = value;
        questDoneCheckBox.SetActive(done);
        if (Visible) {
          if (faderRoutine != null) {
            CoroutineManager.Me.StopCoroutine(faderRoutine);
          }
          faderRoutine = CoroutineManager.Me.StartCoroutine(Fade(false));
        }
      }
    }
    [SerializeField] private GameObject questDoneCheckBox;
    [SerializeField] [ReadOnly] private bool done;

    public bool Visible { get; protected set; }

    [SerializeField] private CanvasGroup fader;
    [SerializeField] private float fadeDuration = 1f;
    private Coroutine faderRoutine;

    [SerializeField] [ReadOnly] protected int TargetQuantity = 1;
    /// <summary>
    /// Reaching or passing TargetQuantity sets Done. With a target of 3, three calls to
    /// UpdateQuest(1) complete the item on the third.
    /// </summary>
    public int Counter {
      get => counter;
      protected set {
        counter = value;
        if (counter >= TargetQuantity) {
          Done = true;
        }
      }
    }
    [SerializeField] [ReadOnly] private int counter;

    protected virtual void RegisterObject() {
      Localization.OnLanguageChange += ReloadDescription;
    }

    protected virtual void UnregisterObject() {
      Localization.OnLanguageChange -= ReloadDescription;
    }

    /// <summary>
    /// Rebuilds the text right after counting, so the completion tag appears in the same frame.
    /// </summary>
    protected virtual void UpdateQuest(int value = 1) {
      Counter += value;
      ReloadDescription(Localization.language);
    }
    public void FinishQuest() {
      Counter = TargetQuantity;
      ReloadDescription(Localization.language);
    }

    protected virtual void ReloadDescription(string description) {
      tmpDescription.SetTextID(description);
    }
    /// <summary>
    /// Gives a grey " (value/target)" while value is below target and " (localized quest_complete)"
    /// otherwise. For example, (2, 5) gives " (2/5)", and the defaults (1, 1) always give the
    /// complete text.
    /// </summary>
    protected string CompleteState(int value = 1, int target = 1) {
      return (" (" + (value < target ? value + "/" + target : Localization.Get("quest_complete")) + ")").FormatColor(RecipeDescription.Colors[TextColor.Grey]);
    }

    protected void Init() {
      CoroutineManager.Me.StartWaitForNextFrame(() => ReloadDescription(Localization.language));
    }

    public void Show() {
      Visible = true;
      if (faderRoutine != null) {
        CoroutineManager.Me.StopCoroutine(faderRoutine);
      }
      faderRoutine = CoroutineManager.Me.StartCoroutine(Fade(false));
    }
    public void Hide() {
      Visible = false;
      if (faderRoutine != null) {
        CoroutineManager.Me.StopCoroutine(faderRoutine);
      }
      faderRoutine = CoroutineManager.Me.StartCoroutine(Fade(true));
    }
    /// <summary>
    /// inOut true fades to 0; false fades to 1, or to 0.5 once done, and done items use half the
    /// duration. Alpha follows the remaining fraction of unscaled time, so a paused timeScale does
    /// not stop it. Example: with a duration of 1 at the halfway point, alpha is the midpoint of
    /// the start and target values.
    /// </summary>
    IEnumerator Fade(bool inOut) {
      var duration = done ? fadeDuration * 0.5f : fadeDuration;
      var timeToEnd = Time.unscaledTime + duration;
      var startAlpha = fader.alpha;
      var targetAlpha = inOut ? 0f : done ? 0.5f : 1f;
      while (Time.unscaledTime < timeToEnd) {
        yield return null;
        fader.alpha = Mathf.Lerp(targetAlpha, startAlpha, Mathf.Clamp01((timeToEnd - Time.unscaledTime) / duration));
      }
      // Clearing the handle keeps the next Show or Hide from stopping a coroutine that has already
      // ended.
      faderRoutine = null;
    }

    protected void Awake() {
      RegisterObject();
    }
    protected void Start() {

    }
    protected void Update() {

    }

    protected void OnDestroy() {
      UnregisterObject();
    }
  }
}
