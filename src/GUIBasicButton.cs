/*
 * Exposes a button, its image and its label, and grows the layout element's minimum height with
 * the button's width every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIBasicButton : MonoBehaviour
{
    [SerializeField]
    private Button _button;
    public Button Button
    {
        get { return _button; }
    }
    [SerializeField]
    private Image _image;

    public Image Image
    {
        get { return _image; }
    }
    [SerializeField]
    private Text text;

    public virtual string Label
    {
        get { return text.text; }
        set { text.text = value; }
    }
    
    [SerializeField] protected LayoutElement layoutElement;
    RectTransform buttonRekt;
    float heightBase = 200;

    void Start()
    {
        heightBase = layoutElement.minHeight;
        buttonRekt = Button.GetComponent<RectTransform>();
    }

    void Update()
    {
        // Example: a starting minHeight of 200 and a sizeDelta.x of 300 give 200 + 150 = 350.
        layoutElement.minHeight = heightBase + buttonRekt.sizeDelta.x * 0.5f;
    }
}
