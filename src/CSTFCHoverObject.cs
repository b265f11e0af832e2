using UnityEngine;
 using System;
 using CS.Quests;
 
 /// <summary>
 /// Object hover condition
 /// </summary>
 public class CSTFCHoverObject : CSTFCHoverHeldBase
 {
     /// <summary>
     /// Type of object that should be hovered
     /// </summary>
     public ObjectType objectType;
 
     /// <summary>
     /// Auto checking by Cook School Setup Lesson
     /// </summary>
     /// <returns></returns>
     public override bool Check()
     {
         // Nothing hovered returns false, because the cast inside CheckIfItsOfId yields null.
         return CheckIfItsOfId(Hovered, objectType);
     }
 }
