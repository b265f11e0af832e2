using UnityEngine;
 using System;
 using CS.Quests;
 
 /// <summary>
 /// True if current context strategy has the given context type
 /// </summary>
 public class CSTFCInContext : MonoBehaviour, ICookSchoolTaskFinishCondition
 {
     /// <summary>
     /// Type of context object
     /// </summary>
     public ContextObjectsTypes context;
 
     /// <summary>
     /// Context to check
     /// </summary>
     public ContextToCheck toCheck = ContextToCheck.Destination;
 
     /// <summary>
     /// Type of context
     /// </summary>
     public enum ContextToCheck
     {
         Source,
         Destination,
     }
 
     /// <summary>
     /// Auto checking by Cook School Setup Lesson
     /// </summary>
     /// <returns></returns>
     public bool Check()
     {
         StrategyData current = ContextStrategyController.Me.CurrentStrategy;
         if (current != null && current.Context != null)
         {
 			ContextObjectsTypes contextType = ContextObjectsTypes.Blank;
 			bool answer = false;
 			
 			// Source is used for every value except Destination.
 			if (toCheck == ContextToCheck.Destination)
			{
 				answer = current.Context.GetDestDataType(out contextType);
 			}
			else
			{
				answer = current.Context.GetSrcDataType(out contextType);
			}
			
 			// The compared type is only trusted when the getter reports success; otherwise the
 			// check falls through to false.
 			if (answer)
 			{
 				Debug.Log("Context type: " + contextType);
 				return (context == contextType);
 			}
         }
         // Also logged when a context exists but its type could not be read.
         Debug.Log("Context type: null");
 		return false;
     }
 }
