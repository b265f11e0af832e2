/*
 * Passes, and completes its quest entry, when every object in the first list is active itself and
 * every object in the second list is inactive; activeSelf ignores the parents' state.
 */
using CS.Quests;
using UnityEngine;

public class CSTFCGameObjectsActive : CSQuestCondition
{
  [SerializeField]
  private GameObject[] objectsToBeActive;
  [SerializeField]
  private GameObject[] objectsToBeInactive;
  [SerializeField]
  private string[] textIds;
  [SerializeField]
  private string targetId;

  public override void Apply()
  {
    base.Apply();
    // A quest entry is reported only when text ids are set; with none, createdQuests stays empty
    // and FinishQuests has nothing to mark.
    if (textIds.Length > 0)
    {
      createdQuests.Add(QuestsPanel.Me.ReportStandardQuest(TargetStep, textIds, new []{targetId}));
    }    
  }

  public override bool Check()
  {
    foreach (GameObject o in objectsToBeActive)
    {
      if (!o.activeSelf)
      {
        return false;
      }
    }

    foreach (GameObject o in objectsToBeInactive)
    {
      if (o.activeSelf)
      {
        return false;
      }
    }

    FinishQuests();
    return true;
  }
}
