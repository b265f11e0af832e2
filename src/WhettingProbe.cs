/*
 * Data holder that pairs a probe with a trigger by id, plus a done flag.
 */
using UnityEngine;

public class WhettingProbe : MonoBehaviour
{
    public int id;
    public bool done = false;

}
