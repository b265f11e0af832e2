/*
 * At Start, finds the decoration-choice button whose decoration ID matches decorationID; passes
 * while that button is highlighted, and a missing button counts as not met.
 */
using System.Linq;
using UnityEngine;

public class CSTFCDecorationButtonSelected : MonoBehaviour, ICookSchoolTaskFinishCondition
{
  public int decorationID;

  private ScreenGUIButtonOfDecorationChoice button;

  private void Start()
  {
    button = FindObjectsOfType<ScreenGUIButtonOfDecorationChoice>().Where(x=>x.Decoration.ID == decorationID).First();
  }
  
  public bool Check()
  {
    if (button == null)
    {
      return false;
    }
    return button.IsHighlighted;
  }
}
