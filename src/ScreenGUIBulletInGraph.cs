/*
 * Places a graph point marker under a parent at a world position, stores its value and shows it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenGUIBulletInGraph : MonoBehaviour
{
    private float value;

    public void ShowAt(Transform parent, Vector3 globalPosition, float value = Mathf.NegativeInfinity)
    {
        transform.SetParent(parent, false);
        transform.position = globalPosition;
        this.value = value;
        gameObject.SetActive(true);
    }

}
