/*
 * Tracks the containers whose id is in acceptedContainers, found at Start and added as more are
 * bought through either buy event. Passes when the Check(Container) overload is true for at least
 * one of them; subclasses supply that overload, and here it returns false. Destroyed containers
 * fail the null test and are skipped.
 */
using System.Collections.Generic;
using System.Linq;
using CS.Quests;
using UnityEngine;

/// <summary>
/// base class for containers - made for "it is full of...", "it has no..." scenarios
/// </summary>
public class CSTFCContainerStateBase : CSQuestCondition
{
  public int[] acceptedContainers;

  private List<Container> selectedContainers = new List<Container>();
  
  
  protected void Start()
  {
    GUIBoxOfStuff.OnBuy += UpdateContainers;
    Stack.OnBuy += UpdateContainers;
    selectedContainers = FindObjectsOfType<Container>().Where(x => acceptedContainers.Contains(x.id)).ToList();
  }


  public virtual bool Check(Container c)
  {
    return false;
  }

  public override void Apply()
  {
    base.Apply();
  }

  public override bool Check()
  {
    bool result = false;
    foreach (var c in selectedContainers)
    {
      if (c != null)
      {
        result |= Check(c);
      }
    }
    return result;
  }
  
  private void OnDestroy()
  {
    GUIBoxOfStuff.OnBuy -= UpdateContainers;
    Stack.OnBuy -= UpdateContainers;
  }

  private void UpdateContainers(Clickable c)
  {
    if (c is Container container && acceptedContainers.Contains(container.id))
      selectedContainers.Add(container);
  }
  
}
