using UnityEngine;
 using CS.Quests;
 
 /// <summary>
 /// True if cursor is hovering any tv
 /// </summary>
 public class CSTFCHoverTV : MonoBehaviour, ICookSchoolTaskFinishCondition
 {
     /// <summary>
     /// Auto checking by Cook School Setup Lesson
     /// </summary>
     /// <returns></returns>
     public bool Check()
     {
         // Reads a static flag, so any TV in the scene counts, not one tied to this object.
         return TVUI.CursorIsOverAnyTV;
     }
 }
