/*
 * Passes when the box-of-stuff manager's selected button is the button whose LabelID matches
 * buttonID; both are located once, in Start.
 */
using System.Linq;
using UnityEngine;

public class CSTFCBoxOfStuffButtonSelected : MonoBehaviour, ICookSchoolTaskFinishCondition
{
  public string buttonID;

  private GUIBoxOfStuffButton target;
  private GUIBoxOfStuff manager;

  private void Start()
  {
    manager = FindObjectOfType<GUIBoxOfStuff>();
    target = FindObjectsOfType<GUIBoxOfStuffButton>().Where(x=>x.LabelID == buttonID).First();
  }
  
  public bool Check()
  {
    return target != null && manager.CurrentSelectedButton == target;
  }
}
