/*
 * Collects the FrierHeaters found in the scene at Start and passes as soon as any one of them
 * reports being filled.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CSTFCFrierFilledWithOil : MonoBehaviour, ICookSchoolTaskFinishCondition
{
  private List<FrierHeater> heaters;
  private void Start()
  {
    heaters = FindObjectsOfType<FrierHeater>().ToList();
  }
  
  public bool Check()
  {
    foreach (var heater in heaters)
    {
      if (heater.IsFilled)
      {
        return true;
      }
    }

    return false;
  }
}
