using UnityEngine;
 using System;
 using CS.Quests;
 
 /// <summary>
 /// Deprecated info slider value condition
 /// </summary>
 public class CSTFCInfoSliderValue : MonoBehaviour, ICookSchoolTaskFinishCondition
 {
     /// <summary>
     /// Target value that we want to get
     /// </summary>
     public float targetValue = 1f;
 
     public bool Check()
     {
         // Throws on every call, so a lesson that polls this condition fails at its first check.
         throw new Exception("Deprecated. Do not use this script.");
     }
 }
