/*
 * Slow-motion replay of a knife hit. It halves the time scale, activates a camera that tracks the
 * knife, moves the knife back toward the player, and lets it fly in again while spinning. It then
 * restores the knife's hit pose and the time scale. Any key press cuts the replay short with the
 * same restore.
 */
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class DartsShieldSlowMontion : MonoBehaviour
{
    public float rotateMultipler = 4;
    public float rotateOffset = -360;
    public GameObject Player;
    public GameObject SlowMoCamera;
    private Vector3 lastHitPosition;
    private Quaternion lastHitRotation;
    private GameObject lastThrowedKnife;

    /// <summary>
    /// True from the start of a replay until EndOfSlowMotion.
    /// </summary>
    public static bool isInSlowMotion;

    float orginalScale;
    public void StartSlowMontion(GameObject k)
    {
        StartCoroutine(StartSlowMontionIE(k));
    }

    IEnumerator StartSlowMontionIE(GameObject k)
    {
        isInSlowMotion = true;
        lastThrowedKnife = k;

        // Saved so EndOfSlowMotion can restore it; if the game is paused by then, the manager's
        // pause time scale is applied instead.
        orginalScale = Time.timeScale;

        Time.timeScale = 0.5f;
        SlowMoCamera.GetComponent<DartsShieldCamera>().Target = k;

        SlowMoCamera.SetActive(true);

        Vector3 dir = Player.transform.position - transform.position;
        dir = dir.normalized;

        lastHitPosition = k.transform.position;
        lastHitRotation = k.transform.rotation;

        // Moves the knife one unit along the board-to-player direction; the loop then moves it
        // back at half a unit per second.
        k.transform.position = k.transform.position + dir;
        Vector3 startRotation = transform.rotation.eulerAngles;

        float distance = 0;
        float flytime = 0;

        // Ends when distance passes dir.x - 0.5 or after 2 seconds of scaled time. If dir.x is at
        // most 0.5, the loop is skipped.
        while (distance < dir.x - 0.5f && flytime < 2)
        {
            distance += dir.x * Time.deltaTime / 7;
            flytime += Time.deltaTime;

            k.transform.position = k.transform.position - dir * Time.deltaTime / 2;
            k.transform.rotation = Quaternion.Euler(startRotation + new Vector3(rotateOffset + (-0.224f + distance)*rotateMultipler, 0, 180));
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(0.5f);

        lastThrowedKnife.transform.position = lastHitPosition;
        lastThrowedKnife.transform.rotation = lastHitRotation;

        StopAllCoroutines();
        EndOfSlowMotion();
    }

    void EndOfSlowMotion()
    {
        if (GameManager.Paused)
            LanleTix.Singleton<GameManager>.Me.PauseTimeScale();
        else
            Time.timeScale = orginalScale;
        SlowMoCamera.SetActive(false);
        isInSlowMotion = false;
    }

    private void Update()
    {
        if (Input.anyKeyDown && isInSlowMotion)
        {
            lastThrowedKnife.transform.position = lastHitPosition;
            lastThrowedKnife.transform.rotation = lastHitRotation;

            StopAllCoroutines();
            EndOfSlowMotion();
        }

    }
}
