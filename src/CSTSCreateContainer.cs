/*
 * Spawns a container with id idToCreate at the spawn transform's position with no rotation, then
 * calls OnCreate on it with null.
 */
using UnityEngine;

public class CSTSCreateContainer : MonoBehaviour, ICookSchoolTaskSetupElement
{
    public int idToCreate;
    
    public Transform spawn;
    
    public void Apply()
    {
        var cont = LanleTix.Singleton<StandsManager>.Me.CreateContainer(idToCreate, spawn.position, Quaternion.identity,false, false);
        cont.OnCreate(null);
    }
}
