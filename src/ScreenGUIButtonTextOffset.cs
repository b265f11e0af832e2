/*
 * Shifts a button's label by `offset` while the button is pressed, and puts it back at the local
 * position captured in Start when released.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenGUIButtonTextOffset : MonoBehaviour
{

    public Text TextObject;

    Vector3 startPos;

    public Vector3 offset;

    // Use this for initialization
    void Start()
    {

        startPos = TextObject.rectTransform.localPosition;
    }

    public void OnPointerDown()
    {

        TextObject.rectTransform.localPosition = startPos + offset;
    }

    public void OnPointerUp()
    {

        TextObject.rectTransform.localPosition = startPos;
    }
}
