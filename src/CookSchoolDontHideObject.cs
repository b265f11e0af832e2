/*
 * Detaches this object to the scene root on Start, so its former parent's deactivation no longer
 * hides it.
 */
using UnityEngine;
public class CookSchoolDontHideObject : MonoBehaviour
{
    void Start()
    {
        transform.SetParent(null);
    }
}
