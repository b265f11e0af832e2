/*
 * Base component with an empty, overridable OnSubmit hook for submit events.
 */
using UnityEngine;

public class InputEventReceiver : MonoBehaviour
{
    public virtual void OnSubmit(GameObject o)
    {
    }
}
