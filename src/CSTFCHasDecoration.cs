/*
 * Passes once the decoration with decId has been bought.
 */
using UnityEngine;

public class CSTFCHasDecoration : MonoBehaviour, ICookSchoolTaskFinishCondition 
{
  public int decId;
  
  public bool Check()
  {
    return DecorationManager.Me.IsDecorationBought(decId);
  }
}
