using UnityEngine;

public class MopTarget : MonoBehaviour
{
    /// <summary>
    /// No logic here; the object serves only as a position for the mop to follow.
    /// </summary>
    public float CalculatedQuaternion;

    // Update is called once per frame
    void Update()
    {
    }
}
