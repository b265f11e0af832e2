/*
 * Passes once no TV is showing recipe info any more.
 */
using UnityEngine;

public class CSTFCClickBackTVOrder : MonoBehaviour, ICookSchoolTaskFinishCondition
{
  public bool Check()
  {
    return !TVUI.ShowingRecipeInfoInAnyTV;
  }
}
