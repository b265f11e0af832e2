/*
 * Sends a destroyed object's renderer back to the kitchen scene setter. A FanDestruction sender is
 * swapped for its main-renderer object, and the global ID is mapped through BreakableIDandID to
 * the setter's ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class AfterDestroySetterToKitchenSetterScene : MonoBehaviour
{
    public static Dictionary<int, int> BreakableIDandID = new Dictionary<int, int>();	//mapping global ids to manager ids

    public static void EnterToSetter(int MyID, GameObject sender)
    {
        if(sender.GetComponent<FanDestruction>() != null)
        {
            sender = sender.GetComponent<FanDestruction>().ObjectWithMainRenderer;
        }
        // Any exception is caught and only logged, including one from an ID missing in
        // BreakableIDandID.
        try{
            KitchenSceneSetter.Me.SetRender(sender, AfterDestroySetterToKitchenSetterScene.BreakableIDandID[MyID]);
        }
        catch{
            Debug.Log("Unkown GameObjct to set");
        }
    }
}
