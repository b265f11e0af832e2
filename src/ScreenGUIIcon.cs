/*
 * Binds a button, an image and a text into one icon. It shortens long labels and forwards clicks
 * to an `Action` that can be swapped at runtime.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenGUIIcon : MonoBehaviour
{
    [SerializeField] private Button _button;
    [SerializeField] private Image _image;
    [SerializeField] private Text _text;

    public UnityEngine.Events.UnityAction Action;

    #region Properties

    public string Label
    {
        get { return _text.text; }
        set {
            // Example: a 25-character name is shown as its first 20 characters plus "...", which
            // is 23 characters.
            if (value.Length > 20) {
                _text.text = value.Substring(0, 20) + "...";
            }
            else {
                _text.text = value;
            }
        }
    }

    public Sprite Sprite
    {
        get { return _image.sprite; }
        set { _image.sprite = value; }
    }

    public Button Button
    {
        get { return _button; }
    }
    #endregion Properties

    // Use this for initialization
    void Start()
    {
        // The listener reads `Action` at click time, so it can be assigned or replaced after
        // Start. A null Action makes the click do nothing.
        Button.onClick.AddListener(() =>
        {
            if (Action != null)
            {
                Action();
            }
        });
    }

    // Update is called once per frame
    void Update()
    {
    }
}
