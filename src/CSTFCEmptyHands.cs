/*
 * Passes when the player is holding no movable object.
 */
using CS.Quests;
using UnityEngine;

public class CSTFCEmptyHands : CSQuestCondition
{
  public override bool Check()
  {
    return Player.Me.ActiveMovable == null;
  }
}
