/*
 * Holds an integer Index on a GameObject for other scripts to read.
 */
using UnityEngine;

public class IndexedGameObject : MonoBehaviour
{

    public int Index;
}
