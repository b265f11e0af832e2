/*
 * Swaps the music only while GameManager.DuringGame is true: EnableMenuMusic hands over to the
 * main-menu source, and ReturnToGameMusic stops the manager's coroutines, mutes menu music at once
 * and unmutes the radio.
 */
using UnityEngine;

public class PauseMusicActiver : MonoBehaviour
{
    private bool _isAppQuiting;

    public void EnableMenuMusic()
    {
        if (GameManager.DuringGame)
        {
            MusicMenager.Me.ChangeMusicSource(MusicMenager.MusicMode.MainMenu, false, false);
        }
    }

    public void ReturnToGameMusic()
    {
        if (GameManager.DuringGame)
        {
            // This is skipped once OnApplicationQuit has set the flag, so quitting does not
            // trigger music calls.
            if (!_isAppQuiting)
            {
                MusicMenager.Me.StopAllCoroutines();
                MusicMenager.Me.InstantMute(MusicMenager.MusicMode.MainMenu);
                MusicMenager.Me.InstantUnmute(MusicMenager.MusicMode.Radio);
            }
        }
    }

    private void OnApplicationQuit()
    {
        _isAppQuiting = true;
    }
}
