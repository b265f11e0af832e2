/*
 * Drives the quest panel. It creates step headings with separators between them and instantiates
 * each kind of quest item under the current step. It also animates the panel between a maximized
 * and a minimized state by fading and scaling or by sliding. Update fades the panel in or out
 * following Visible, and moves it towards the target for Active. The same method handles scroll
 * input, resets the scroll position and toggles the panel on D-pad or key input. Other code
 * reaches the panel through the static Me.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


using LanleTix;

namespace CS.Quests {
  public class QuestsPanel : MonoBehaviour {
    /// <summary>
    /// Fade minimizes by lowering alpha and scale; Move slides the panel between visiblePosition
    /// and hiddenPosition.
    /// </summary>
    private enum AnimationType {
      Fade, Move
    }
    [Header("Animation")]
    [SerializeField] AnimationType animationType = AnimationType.Move;
    [SerializeField] CanvasGroup panelFader;
    [SerializeField] CanvasGroup questsFader;
    [SerializeField] CanvasGroup headerFader;
    [SerializeField] float fadeSpeed;
    /// <summary>
    /// Rate for HideRoutine and ShowRoutine: one full fade takes 1/resetSpeed seconds, so a value
    /// of 2 gives half a second.
    /// </summary>
    [SerializeField] float resetSpeed;
    [SerializeField] RectTransform panel;
    [SerializeField] RectTransform content;
    [SerializeField] ScrollRect scrollRect;
    [SerializeField] Scrollbar scroll;

    [SerializeField] private QuestStepItem questStepPrefab;
    private QuestStepItem currentQuestStep;

    [SerializeField] private QuestItem standardPrefab;
    [SerializeField] private QuestItem buyItemsPrefab;
    [SerializeField] private QuestItem repairStandsPrefab;
    [SerializeField] private QuestItem pickItemPrefab;
    [SerializeField] private QuestItem goToPrefab;
    [SerializeField] private QuestItem moveToPrefab;
    [SerializeField] private QuestItem emptyHandsPrefab;
    [SerializeField] private QuestItem seasonPrefab;
    [SerializeField] private QuestItem pourPrefab;
    [SerializeField] private QuestItem productContainerPrefab;


    [SerializeField] private AutoLocalizedText header;

    [SerializeField] private GameObject separatorPrefab;
    [SerializeField] private GameObject scrollTutLabel;

    [SerializeField] float animationDuration;
    [SerializeField] Vector2 minScale;
    [SerializeField] Vector2 maxScale;
    [SerializeField] float minAlpha;
    [SerializeField] float maxAlpha;
    [SerializeField] Vector3 visiblePosition;
    [SerializeField] Vector3 hiddenPosition;

    private bool active;
    private float previousDPadValue;
    private enum WindowSizeState {
      None, Minimized, Maximized
    }
    private WindowSizeState lastSizeState;

    /// <summary>
    /// Consumed by Update, which snaps the scroll to normalizedPosition zero and skips manual
    /// scrolling for that frame.
    /// </summary>
    public bool resetScroll;
    Coroutine animation;
    Coroutine disactivation;

    private List<QuestStepItem> questSteps = new List<QuestStepItem>();
    private List<GameObject> separators = new List<GameObject>();

    private static QuestsPanel me;
    public static QuestsPanel Me {
      get {
        if (me == null) me = FindObjectOfType<QuestsPanel>();
        return me;
      }
      set => me = value;
    }

    /// <summary>
    /// Setting me here lets Me return this instance without searching the scene.
    /// </summary>
    public QuestsPanel() {
      me = this;
    }

    /// <summary>
    /// The getter has a side effect: when no step exists it creates a "temporary" step, so it never
    /// returns from an empty list. The last step in the list is always the current one.
    /// </summary>
    public QuestStepItem CurrentQuestStep {
      get {
        if (questSteps.Count == 0) StartNewQuestStep("temporary");
        return questSteps[questSteps.Count - 1];
      }
    }
    public static bool Visible { get; private set; }
    /// <summary>
    /// Every assignment restarts the transition animation. In Fade mode, every step except the
    /// current one and all separators are toggled, so a minimized panel shows only the current
    /// step. In Move mode, objects are re-enabled on activation and left as they are on minimizing,
    /// since the panel slides away.
    /// </summary>
    public bool Active {
      get => active;
      private set {
        active = value;
        ShowActive(active);
        switch (animationType) {
          case AnimationType.Fade:
            foreach (var quest in questSteps) {
              if (quest != CurrentQuestStep) {
                quest.gameObject.SetActive(active);
              }
            }
            foreach (var question in separators) {
              question.gameObject.SetActive(active);
            }
            break;
          case AnimationType.Move:
            if (active) {
              foreach (var quest in questSteps) {
                quest.gameObject.SetActive(true);
              }
              foreach (var separator in separators) {
                separator.SetActive(true);
              }
            }
            break;
        }
      }
    }


    /// <summary>
    /// Stops a pending deactivation, so a panel reopened during its fade-out is not switched off
    /// afterwards.
    /// </summary>
    public void Show() {
      if (disactivation != null) CoroutineManager.Me.StopCoroutine(disactivation);
      gameObject.SetActive(true);
      Visible = true;
      Active = true;
    }
    /// <summary>
    /// Sets alpha at once without touching Active or the GameObject's active state.
    /// </summary>
    public void ForceShow() {
      Visible = true;
      panelFader.alpha = 1f;
      resetScroll = true;
    }
    /// <summary>
    /// Update lowers alpha while Visible is false, and DisactivateRoutine turns the object off once
    /// alpha reaches zero.
    /// </summary>
    public void Hide() {
      Visible = false;
      disactivation = CoroutineManager.Me.StartCoroutine(DisactivateRoutine());
    }
    IEnumerator DisactivateRoutine() {
      while (panelFader.alpha > 0f) yield return null;
      gameObject.SetActive(false);
      disactivation = null;
    }
    /// <summary>
    /// Alpha drops to zero at once, but the GameObject stays active.
    /// </summary>
    public void ForceHide() {
      Visible = false;
      panelFader.alpha = 0f;
    }
    public void Maximize() {
      if (Visible) Active = true;
    }
    /// <summary>
    /// Pairs with MinimizeToLastState. The panel is reopened only if it was maximized when that
    /// call ran, and the remembered state is then cleared.
    /// </summary>
    public void MaximizeToLastState() {
      if (Visible && !Active) {
        if (lastSizeState == WindowSizeState.Maximized) {
          Active = true;
        }
				lastSizeState = WindowSizeState.None;
        resetScroll = true;
      }
    }
    public void Minimize() {
      if (Visible) Active = false;
    }
    /// <summary>
    /// Records whether the panel was maximized before minimizing it, so a later restore can return
    /// to that state.
    /// </summary>
    public void MinimizeToLastState() {
      if (Visible) {
        if (Active) {
          Active = false;
          lastSizeState = WindowSizeState.Maximized;
        } else {
          lastSizeState = WindowSizeState.Minimized;
        }
      }
    }
    private void ShowActive(bool active) {
      if (animation != null) {
        CoroutineManager.Me.StopCoroutine(animation);
      }
      animation = CoroutineManager.Me.StartCoroutine(ShowActive(active, animationDuration));
    }
    /// <summary>
    /// Waits one frame, then interpolates over time seconds of unscaled time. The clamp makes the
    /// last step land exactly on the target, and a time of zero skips the loop entirely. Update
    /// also moves the panel towards the same targets each frame.
    /// </summary>
    private IEnumerator ShowActive(bool active, float time) {
      resetScroll = true;

      yield return null;
      var targetAlpha = active ? maxAlpha : minAlpha;
      var startAlpha = panelFader.alpha;
      var targetScale = (Vector3)(active ? maxScale : minScale);
      var startScale = panel.localScale;
      var targetPosition = active ? visiblePosition : hiddenPosition;
      var startPosition = panel.anchoredPosition;

      float timePassed = 0f;
      while (timePassed < time) {
        timePassed += Time.unscaledDeltaTime;
        timePassed = Mathf.Clamp(timePassed, 0f, time);

        switch (animationType) {
          case AnimationType.Fade:
            panelFader.alpha = Mathf.Lerp(startAlpha, targetAlpha, timePassed / time);
            panel.localScale = Vector3.Lerp(startScale, targetScale, timePassed / time);
            break;
          case AnimationType.Move:
            panel.anchoredPosition = Vector3.Lerp(startPosition, targetPosition, timePassed / time);
            break;
        }

        yield return null;
      }
      animation = null;
    }

    /// <summary>
    /// Marks the first step whose StepBase equals step as done; no match does nothing. A null step
    /// matches steps created without one, such as the "temporary" step.
    /// </summary>
    public void EndStep(QuestStep step) {
      if (questSteps.Count > 0) {
				var stepItem = questSteps.FirstOrDefault(x => x.StepBase == step);
				if (stepItem != null) {
					stepItem.Done = true;
				}
      }
    }

    /// <summary>
    /// Destroys all steps and separators and sets the header text. The next read of
    /// CurrentQuestStep then creates a fresh "temporary" step.
    /// </summary>
    public void ResetPanel(string headerID) {
      for (int i = 0; i < questSteps.Count; i++) {
        Destroy(questSteps[i].gameObject);
      }
      questSteps.Clear();

      for (int i = 0; i < separators.Count; i++) {
        Destroy(separators[i].gameObject);
      }
      separators.Clear();

      header.StringID = headerID;
      header.Reload(string.Empty);
    }

    /// <summary>
    /// Fades the quest list and header together from 1 towards 0 at resetSpeed, invokes onEnd, then
    /// runs nextRoutine as a nested coroutine.
    /// </summary>
    public IEnumerator HideRoutine(IEnumerator nextRoutine, System.Action onEnd = null) {
      var fade = 1f;
      while(fade > 0f) {
        yield return null;
        fade -= Time.unscaledDeltaTime * resetSpeed;
        questsFader.alpha = headerFader.alpha = fade;
      }
      onEnd?.Invoke();
      yield return nextRoutine;
    }
    /// <summary>
    /// Mirror of HideRoutine. When nextRoutine is null, the final yield only waits one frame.
    /// </summary>
    public IEnumerator ShowRoutine(IEnumerator nextRoutine = null, System.Action onEnd = null) {
      var fade = 0f;
      while (fade < 1f) {
        yield return null;
        fade += Time.unscaledDeltaTime * resetSpeed;
        questsFader.alpha = headerFader.alpha = fade;
      }
      onEnd?.Invoke();
      yield return nextRoutine;
    }

    /// <summary>
    /// A separator goes only between steps. When minimized, the previous step, which is still
    /// CurrentQuestStep because the new one is not yet added, is hidden so only the new step shows.
    /// </summary>
    public void StartNewQuestStep(string descriptionId, QuestStep step = null) {
      if (questSteps.Count > 0) {
        var separator = Instantiate(separatorPrefab, content);
        separators.Add(separator);
        separator.SetActive(Active);

        if (CurrentQuestStep != null && !Active) {
          CurrentQuestStep.gameObject.SetActive(false);
        }
      }

      var newQuest = Instantiate(questStepPrefab, content);
      newQuest.Init(descriptionId, step);
      newQuest.Show();
      questSteps.Add(newQuest);
    }
    private void ReportQuest(QuestItem qi) {
      CurrentQuestStep.AddQuestItem(qi);
      resetScroll = true;
    }
    /// <summary>
    /// Routes the item to the step whose non-null StepBase matches; a null or unmatched step sends
    /// it to the current step. The scroll resets only when the receiving step is the current one.
    /// </summary>
    private void ReportQuest(QuestStep step, QuestItem qi) {
      var existingStep = questSteps.FirstOrDefault(x => x.StepBase == step && x.StepBase != null);
      if (existingStep != null) {
        existingStep.AddQuestItem(qi);
				if (existingStep == CurrentQuestStep) {
					resetScroll = true;
				}
      } else {
        ReportQuest(qi);
      }
    }


    /// <summary>
    /// Each Report method instantiates its prefab under the current step's Content, even when the
    /// item is then listed under another existing step. The prefab must carry the cast component
    /// type, or the cast throws. Reading CurrentQuestStep can also create the "temporary" step.
    /// </summary>
    public QuestItem ReportQuestGoTo(QuestStep step, CSQCGoTo condition) {
      var newQuest = (QIGoTo)Instantiate(goToPrefab, CurrentQuestStep.Content);
      newQuest.Init(condition);
      ReportQuest(step, newQuest);
      return newQuest;
    }
    public QuestItem ReportQuestMoveTo(QuestStep step, CSQCObjectInArea condition) {
      var newQuest = (QIMoveItemToArea)Instantiate(moveToPrefab, CurrentQuestStep.Content);
      newQuest.Init(condition);
      ReportQuest(step, newQuest);
      return newQuest;
    }
    public QuestItem ReportQuestBuyItems(QuestStep step, QIBuyTarget target, List<int> withIds, int quantity) {
      var newQuest = (QIBuyItems)Instantiate(buyItemsPrefab, CurrentQuestStep.Content);
      newQuest.Init(target, withIds, quantity);
      ReportQuest(step, newQuest);
      return newQuest;
    }
    public QuestItem ReportQuestRepairStands(QuestStep step, int withId) {
      var newQuest = (QIRepairStands)Instantiate(repairStandsPrefab, CurrentQuestStep.Content);
      newQuest.Init(withId);
      ReportQuest(step, newQuest);
      return newQuest;
    }
    public QuestItem ReportQuestPickItem(QuestStep step, ObjectType type, List<int> withIds) {
      var newQuest = (QIPickItem)Instantiate(pickItemPrefab, CurrentQuestStep.Content);
      newQuest.Init(type, withIds);
      ReportQuest(step, newQuest);
      return newQuest;
    }
    public QuestItem ReportQuestEmptyHands(QuestStep step, string questId) {
      var newQuest = (QIEmptyHands)Instantiate(emptyHandsPrefab, CurrentQuestStep.Content);
      newQuest.Init(questId);
      ReportQuest(step, newQuest);
      return newQuest;
    }
    public QuestItem ReportQuestSeasonWithSpices(QuestStep step, string product, string spice, float mass) {
      var newQuest = (QISeasonWithSpices)Instantiate(seasonPrefab, CurrentQuestStep.Content);
      newQuest.Init(product, spice, mass);
      ReportQuest(step, newQuest);
      return newQuest;
    }
    public QuestItem ReportQuestPourFluid(QuestStep step, string container, string fluid, float mass) {
      var newQuest = (QIPouring)Instantiate(pourPrefab, CurrentQuestStep.Content);
      newQuest.Init(container, fluid, mass);
      ReportQuest(step, newQuest);
      return newQuest;
    }
    public QuestItem ReportQuestProductInContainer(QuestStep step, int containerId, int productId, float productMass) {
      var newQuest = (QIProductInContainer)Instantiate(productContainerPrefab, CurrentQuestStep.Content);
      newQuest.Init(containerId, productId, productMass);
      ReportQuest(step, newQuest);
      return newQuest;
    }
    /// <summary>
    /// targetIds are passed on as the placeholder fillers for QIStandard.
    /// </summary>
    public QuestItem ReportStandardQuest(QuestStep step, string[] ids, params string[] targetIds) {
      var newQuest = (QIStandard)Instantiate(standardPrefab, CurrentQuestStep.Content);
      newQuest.Init(ids, targetIds);

      ReportQuest(step, newQuest);
      return newQuest;
    }

    /// <summary>
    /// Scroll input is ignored while another screen, a generic window or a TV cursor has focus.
    /// </summary>
    private void ControlScroll() {
      if (ScreenGUI.Me.IsActive || GUIGenericWindow.AnyWindowActive || TVUI.CursorIsOverAnyTV) return;
      FakeCanvasPointer.ControlVerticalScroll(scroll);
    }
    /// <summary>
    /// Fires on a rising edge: true only in the frame the D-pad axis goes from exactly 0 to
    /// positive, or when Trash is pressed. For example, 0 to 0.8 returns true, 0.8 to 1 returns
    /// false, and dropping back to 0 then 0.5 returns true again.
    /// </summary>
    private bool IsInputPressed() {
      var value = JoyfulInput.GetAxis("DPadX", InputLibraryType.JOYSTICK);
      var keyTrashPressed = JoyfulInput.GetButtonDown("Trash", InputLibraryType.KEYBOARD);
      if (previousDPadValue == 0f && value > 0f || keyTrashPressed) {
        previousDPadValue = value;
        return true;
      }
      previousDPadValue = value;
      return false;
    }

    private void Update() {
      if (!gameObject.activeSelf) return;

      // Scaled unscaled delta, used both as the alpha step and as a Lerp factor. With fadeSpeed 2,
      // alpha climbs from 0 to 1 in about half a second.
      var deltaTime = Time.unscaledDeltaTime * fadeSpeed;

      if (!Visible) {
        panelFader.alpha -= deltaTime;
      } else {
        if (Active) {
          panelFader.alpha += deltaTime;

          switch (animationType) {
            case AnimationType.Fade:
              panel.localScale = Vector3.Lerp(panel.localScale, maxScale, deltaTime);
              break;
            case AnimationType.Move:
              // Move mode lerps three times faster than Fade mode scales.
              panel.anchoredPosition = Vector3.Lerp(panel.anchoredPosition, visiblePosition, deltaTime * 3f);
              break;
          }

          if (!resetScroll) {
            ControlScroll();
          }
        } else {
          // When minimized in Move mode, alpha is left unchanged and only the position moves.
          switch (animationType) {
            case AnimationType.Fade:
              panelFader.alpha = Mathf.Lerp(panelFader.alpha, minAlpha, deltaTime);
              panel.localScale = Vector3.Lerp(panel.localScale, minScale, deltaTime);
              break;
            case AnimationType.Move:
              panel.anchoredPosition = Vector3.Lerp(panel.anchoredPosition, hiddenPosition, deltaTime * 3f);
              break;
          }
        }
        // Zero normalizedPosition is the bottom-left of the ScrollRect content.
        if (resetScroll) {
          scrollRect.normalizedPosition = Vector2.zero;
          resetScroll = false;
        }

        if (IsInputPressed()) {
          // The toggle is ignored while a transition animation is still running.
          if (animation == null) Active = !Active;
        }
      }

      // Runs even when the panel is not visible, so the tutorial label always follows the
      // scrollbar's active state.
      scrollTutLabel.SetActive(scroll.gameObject.activeSelf);
    }
  }
}
