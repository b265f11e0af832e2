/*
 * Writes a level number into its text field.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUILockedItem : MonoBehaviour
{
    [SerializeField] private Text txtLevelValue;

    public void SetLevel(int level)
    {
        txtLevelValue.text = level.ToString();
    }
}
