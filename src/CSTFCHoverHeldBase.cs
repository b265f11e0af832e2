using UnityEngine;
 using System;
 using System.Linq;
 using CS.Quests;
 
 /// <summary>
 /// Base for hover or held condition
 /// </summary>
 public class CSTFCHoverHeldBase : MonoBehaviour, ICookSchoolTaskFinishCondition
 {
     /// <summary>
     /// Ids of objects that will count for true
     /// </summary>
     public int[] idsToTrue;
 
     /// <summary>
     /// Currently hovered object
     /// </summary>
     public Clickable Hovered
     {
         get
         {
             return KitchenInput.Me.CurrentHovered;
         }
     }
 
     /// <summary>
     /// Object that player has in hands
     /// </summary>
     public IMovable Held
     {
         get
         {
             return Player.Me.ActiveMovable;
         }
     }
 
     /// <summary>
     /// Auto checking by Cook School Setup Lesson
     /// </summary>
     /// <returns></returns>
     public virtual bool Check()
     {
         return false;
     }
 
     /// <summary>
     /// Returns true if obj is inside idsToTrue
     /// </summary>
     /// <param name="obj"></param>
     /// <returns></returns>
     protected bool CheckIfItsOfId(IClickable obj, ObjectType type)
     {
         // Each case matches only the concrete class for its ObjectType; an object of another
         // type, or null, falls through to false.
         switch (type)
         {
             case ObjectType.Product:
                 Product product = obj as Product;
                 // A product without a group is treated as not matching, even when its ID is
                 // listed.
                 if (product != null && product.group != null)
                 {
                     // An empty idsToTrue accepts any object of the given type, so leaving the
                     // array empty makes this a type-only check.
                     return (idsToTrue.Length == 0 || idsToTrue.Contains(product.ID));
                 }
                 break;
             case ObjectType.ProductPart:
                 ProductPart productPart = obj as ProductPart;
                 // A product part without stats never matches.
                 if (productPart != null && productPart.stats != null)
                 {
                     return (idsToTrue.Length == 0 || idsToTrue.Contains(productPart.ID));
                 }
                 break;
             case ObjectType.Container:
                 Container container = obj as Container;
                 if (container != null)
                 {
                     return (idsToTrue.Length == 0 || idsToTrue.Contains(container.id));
                 }
                 break;
             case ObjectType.MovableTool:
                 MovableTool tool = obj as MovableTool;
                 if (tool != null)
                 {
                     return (idsToTrue.Length == 0 || idsToTrue.Contains(tool.id));
                 }
                 break;
             case ObjectType.BoxOfStuff:
                 BoxOfStuff box = obj as BoxOfStuff;
                 if (box != null)
                 {
                     return (idsToTrue.Length == 0 || idsToTrue.Contains(box.id));
                 }
                 break;
         }
         
         return false;
     }
 }
