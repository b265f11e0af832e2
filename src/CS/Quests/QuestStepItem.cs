/*
 * A step heading in the quest panel that owns a list of quest items and reveals them one at a
 * time. Adding an item starts, at most once at a time, a coroutine that shows hidden items at
 * fixed realtime intervals and asks the panel to reset its scroll after each one. The step's own
 * visibility and done state fade its CanvasGroup through DOTween.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using LanleTix;

namespace CS.Quests {
  public class QuestStepItem : MonoBehaviour {
    [SerializeField] private QuestStep stepBase;
    [SerializeField] private TMPPack tmpDescription;
    [SerializeField] private RectTransform questItemsParent;
    [SerializeField] private CanvasGroup fader;
    [SerializeField] private float fadeDuration;

    public QuestStep StepBase { get => stepBase; private set => stepBase = value; }
    public RectTransform Content => questItemsParent;
    public RectTransform QuestItemsParent => questItemsParent;
    /// <summary>
    /// Dims to half alpha only when the step is visible and becomes done; setting false changes the
    /// flag without any fade.
    /// </summary>
    public bool Done { get => done; set {
      done = value;
      if (Visible && done) {
        fader.DOFade(0.5f, fadeDuration * 0.5f);
      }
    } }
    public bool Visible { get; protected set; }

    private List<QuestItem> questItems = new List<QuestItem>();
    private float timeInterval = 0.3f;
    private bool done;
    private float timeToStartShowingNextItem;
    private bool isAppearing;

    public string DescriptionID;

    public void Init(string descriptionId, QuestStep step = null) {
      DescriptionID = descriptionId;
      StepBase = step;

      // The lang argument is ignored by ReloadDescription, which always uses DescriptionID.
      CoroutineManager.Me.StartWaitForNextFrame(() => ReloadDescription(""));
    }

    public void Show() {
      Visible = true;
      fader.DOFade(done ? 0.5f : 1f, done ? fadeDuration * 0.5f : fadeDuration);
    }
    public void Hide() {
      Visible = false;
      fader.DOFade(0f, done ? fadeDuration * 0.5f : fadeDuration);
    }

    public void AddQuestItem(QuestItem item) {
      questItems.Add(item);

      // Only one reveal coroutine runs at a time; items added while it runs are picked up because
      // its loop checks the list again each frame.
      if (!isAppearing) {
        CoroutineManager.Me.StartCoroutine(ShowQuests());
      }
    }

    /// <summary>
    /// Waits 0.3 s of real time, then shows the first hidden item whenever the interval has passed.
    /// Three items therefore appear about 0.3 s apart, and each reveal requests a scroll reset on
    /// the panel.
    /// </summary>
    private IEnumerator ShowQuests() {
      isAppearing = true;

      yield return new WaitForSecondsRealtime(timeInterval);
      while (questItems.Any(x => !x.Visible)) {
        if (Time.unscaledTime < timeToStartShowingNextItem) {
          yield return null;
        } else {
          questItems.First(x => !x.Visible).Show();
          timeToStartShowingNextItem = Time.unscaledTime + timeInterval;
          QuestsPanel.Me.resetScroll = true;
        }
      }
      isAppearing = false;
    }

    public void ReloadDescription(string lang) {
      tmpDescription.SetTextID(DescriptionID);
    }


    private void Awake() {
    }
    private void OnDestroy() {

    }
  }
}
