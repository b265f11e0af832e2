/*
 * Clickable board panel: a left click switches the game mode and a right click starts a game on
 * the board singleton.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;


public class DartsShieldPanel : Clickable
{
    public override void OnLeftClick()
    {
        base.OnLeftClick();
        DartsShield.Me.ChangeGame();
    }
    
    public override void OnRightClick()
    {
        base.OnRightClick();
        DartsShield.Me.StartGame();
    }
}
