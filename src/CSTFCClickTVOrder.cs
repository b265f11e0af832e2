/*
 * Passes while any TV is showing recipe info.
 */
using UnityEngine;

public class CSTFCClickTVOrder : MonoBehaviour, ICookSchoolTaskFinishCondition
{
  public bool Check()
  {
    return TVUI.ShowingRecipeInfoInAnyTV;
  }
}
