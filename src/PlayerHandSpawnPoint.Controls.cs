using UnityEngine;

public partial class PlayerHandSpawnPoint
{
    private const float rotateSpeed = 5f;
    private const float translateSpeed = 0.01f;
    private const float transformSmoothTime = 0.05f;

    /// <summary>
    /// Hand controls for the held item. Holding the right button turns it with the mouse; holding
    /// Shift and the left button moves it up and down (and sideways) within the shiftMoveClamp
    /// ranges. While either is held the mouse belongs to the item, so the player neither moves nor
    /// clicks. Gives the local offset and the rotation relative to the view, whether the offset
    /// changed this step, and which way it went (reverse: down, forward: up).
    /// </summary>
    private void MovaHand(out Vector3 position, out Quaternion rotation, out bool moved, out bool reverseMove, out bool forwardMove)
    {
        bool rotating = JoyfulInput.GetButton(JoyfulInput.RightClick);
        bool lifting = !rotating && KitchenInput.Me.Shift && JoyfulInput.GetButton(JoyfulInput.LeftClick);
        SetTransformEnabled(rotating || lifting);

        Vector2 delta = Vector2.zero;
        if (transformEnabled)
        {
            delta = new Vector2(JoyfulInput.GetAxis(JoyfulInput.MouseX), JoyfulInput.GetAxis(JoyfulInput.MouseY));
        }

        if (rotating)
        {
            mousePosRotate += delta;
        }
        else if (lifting)
        {
            mousePosTranslate += new Vector3(delta.x, delta.y, 0f) * translateSpeed;
            mousePosTranslate = new Vector3(
                Mathf.Clamp(mousePosTranslate.x, shiftMoveClampX.x, shiftMoveClampX.y),
                Mathf.Clamp(mousePosTranslate.y, shiftMoveClampY.x, shiftMoveClampY.y),
                Mathf.Clamp(mousePosTranslate.z, shiftMoveClampZ.x, shiftMoveClampZ.y));
        }

        // The rotation follows the whole accumulated input, so a saved mousePosRotate restores the
        // same pose.
        rotXTarget = mousePosRotate.y * rotateSpeed;
        rotZTarget = -mousePosRotate.x * rotateSpeed;
        rotX = Mathf.SmoothDampAngle(rotX, rotXTarget, ref rotVelX, transformSmoothTime);
        rotZ = Mathf.SmoothDampAngle(rotZ, rotZTarget, ref rotVelZ, transformSmoothTime);

        Vector3 lastTransVec = transVec;
        transVecTarget = mousePosTranslate;
        transVec = Vector3.SmoothDamp(transVec, transVecTarget, ref velTrans, transformSmoothTime);

        position = transVec;
        rotation = Quaternion.Euler(rotX, 0f, rotZ);
        moved = transVec != lastTransVec;
        reverseMove = transVec.y < lastTransVec.y;
        forwardMove = transVec.y > lastTransVec.y;
    }

    /// <summary>
    /// Taking the mouse stops the player's movement and clicks; giving it back restores them.
    /// </summary>
    private void SetTransformEnabled(bool enabled)
    {
        if (enabled == transformEnabled)
        {
            return;
        }

        transformEnabled = enabled;
        KitchenInput.Me.PlayerMovementEnabled = !enabled;
        if (enabled)
        {
            KitchenInput.Me.DisableClick();
        }
        else
        {
            KitchenInput.Me.EnableClick();
        }
    }
}
