/*
 * Sets TimeManager's currentDayTime directly to the chosen dayTime.
 */
using UnityEngine;

public class CSTSSkipToDaytime : MonoBehaviour, ICookSchoolTaskSetupElement
{
    [SerializeField] private DayTimeType dayTime;
    
    public void Apply()
    {
        var manager = TimeManager.Me;

        manager.currentDayTime = dayTime;
    }
}
