/*
 * Reports a close-notebook quest entry, then completes it and passes the first time Check finds
 * the screen GUI inactive.
 */
using CS.Quests;
using UnityEngine;

public class CSTFCCloseNotebook : CSQuestCondition
{
  public override void Apply()
  {
    base.Apply();
    createdQuests.Add(QuestsPanel.Me.ReportStandardQuest(TargetStep, new [] {"quest_close_notebook"}, new [] {string.Empty}));
  }

  public override bool Check()
  {
    if (!ScreenGUI.Me.IsActive)
    {
      FinishQuests();
      return true;
    }

    return false;
  }
}
