/*
 * Passes when the window's FullyVisible flag equals the configured active value, so setting active
 * to false waits for the window to be hidden.
 */
using UnityEngine;

public class CSQCWindowVisible : CS.Quests.CSQuestCondition
{
  [SerializeField]
  private GUIGenericWindow windowToCheck;
  [SerializeField]
  private bool active;

  public override void Apply()
  {
    base.Apply();
  }

  public override bool Check()
  {
    return windowToCheck.FullyVisible == active;
  }
}
