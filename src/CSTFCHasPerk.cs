/*
 * Condition whose Apply only resolves the target step through the base class and whose Check
 * returns false.
 */
using CS.Quests;
using UnityEngine;

public class CSTFCHasPerk : CSQuestCondition
{
  public int perkID;
  public int level;
  private BasicPerk perk;

  public override void Apply()
  {
    base.Apply();
  }

  public override bool Check()
  {
    return false;
  }

}
