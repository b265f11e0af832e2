/*
 * Sets the referenced button's interactable state to on.
 */
using UnityEngine;
using UnityEngine.UI;

public class CSTSSetButtonActive : MonoBehaviour, ICookSchoolTaskSetupElement
{
    public Button button;

    public bool on;

    public void Apply()
    {
        button.interactable = on;
    }
}
