/*
 * Locks camera rotation and walking, then tweens the player's yaw and the camera's pitch over
 * focusTime so the camera faces cameraTarget.
 */
using DG.Tweening;
using UnityEngine;

public class CSTSLockAndRotateCamera : MonoBehaviour, ICookSchoolTaskSetupElement
{
    public Transform cameraTarget;

    public float focusTime;
    
    public void Apply()
    {
        Player.Me.LockAbilityForSchool(PlayerActionAbility.RotateCamera);
        Player.Me.LockAbilityForSchool(PlayerActionAbility.Walk);
        
        // A temporary transform at the camera, aimed at the target, supplies the local angles,
        // which are read before it is destroyed.
        var rotatingTarget = new GameObject().transform;
        rotatingTarget.SetParent(Player.Me.transform.parent);
        rotatingTarget.position = Camera.main.transform.position;
        rotatingTarget.LookAt(cameraTarget.position);
        Player.Me.transform.DOLocalRotate(new Vector3(0, rotatingTarget.localEulerAngles.y), focusTime);
        // On completion, the final angles go to MouseLook.RotatePlayer so its state matches the
        // tweened view.
        Camera.main.transform.DOLocalRotate(new Vector3(rotatingTarget.localEulerAngles.x, 0), focusTime).OnComplete( () => Player.Me.m_MouseLook.RotatePlayer(Camera.main.transform.localEulerAngles.x, Player.Me.transform.localEulerAngles.y));
        Destroy(rotatingTarget.gameObject);

    }
}
