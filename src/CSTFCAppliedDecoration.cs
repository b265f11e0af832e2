/*
 * At Start, finds the first kitchen decoration module of the chosen type; passes when that
 * module's current level has the wanted ID.
 */
using System.Linq;
using UnityEngine;

public class CSTFCAppliedDecoration : MonoBehaviour, ICookSchoolTaskFinishCondition
{
  public KitchenSceneDecoration.DecorationType decorationModuleType;
  public int decorationToApplyID;

  private KitchenSceneDecoration targetDecorationModule;
  
  private void Start()
  {
    targetDecorationModule = KitchenSceneSetter.Me.KitchenDecoration.FirstOrDefault(x=>x.type == decorationModuleType);
  }
  
  public bool Check()
  {
    return targetDecorationModule.CurrentLevel.ID == decorationToApplyID;
  }
}
