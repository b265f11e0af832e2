/*
 * Moves the player to playerPosition's position and rotation, then passes that same transform to
 * MouseLook.Init as both of its arguments.
 */
using UnityEngine;

public class CSTSPlayerPosition : MonoBehaviour, ICookSchoolTaskSetupElement
{
    public Transform playerPosition;
    
    public void Apply()
    {
        Debug.Log("<size=24>Move player</size>");
        
        Player.Me.transform.position = playerPosition.position;
        Player.Me.transform.rotation = playerPosition.rotation;
        Player.Me.m_MouseLook.Init(playerPosition, playerPosition);
    }
}
