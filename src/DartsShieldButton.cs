/*
 * Clickable button on the knife board. Each left click plays a click sound and then either starts
 * a game or switches the mode on the board singleton, depending on ActualButtonType.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;


public class DartsShieldButton : Clickable
{
    [Header("Darts Shield Button")]
    public ButtonTypes ActualButtonType;

    public enum ButtonTypes
    {
        Start_Game,
        Change_Game
    }

    public override void OnLeftClick()
    {
        base.OnLeftClick();
        MasterAudio.PlaySound3DAtTransformAndForget("DartsButtonClick", null);

        switch(ActualButtonType)
        {
            case ButtonTypes.Start_Game:
                DartsShield.Me.StartGame();
                break;
            case ButtonTypes.Change_Game:
                DartsShield.Me.ChangeGame();
                break;
        }
    }
}
