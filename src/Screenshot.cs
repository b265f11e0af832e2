/*
 * Singleton component whose per-frame update does nothing.
 */
using UnityEngine;

public class Screenshot : LanleTix.Singleton<Screenshot>
{
    void Update()
    {
    }
}
