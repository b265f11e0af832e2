/*
 * Passes only after one unscaled second has passed since the component was enabled and the
 * intercom has nothing shown or waiting; before OnEnable, the float.MaxValue start keeps it false.
 */
using UnityEngine;

public class CSTFCEmptyIntercom : MonoBehaviour, ICookSchoolTaskFinishCondition
{
  private float enabledTime = float.MaxValue;
  
  private void OnEnable()
  {
    enabledTime = Time.unscaledTime;
  }
  
  public bool Check()
  {
    return Time.unscaledTime >= enabledTime + 1 && !GUIKitchen.Me.intercom.ShowsAnythingOrHasSomethingToShow;
  }
}
