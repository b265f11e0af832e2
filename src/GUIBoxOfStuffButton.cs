using System;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;
using LanleTix;

/// <summary>
/// Represents an object in the GUIBoxOfStuff container.
/// </summary>
public class GUIBoxOfStuffButton : IndexedGameObject
{
    Action<GUIBoxOfStuffButton> clickAction;
    Predicate<GUIBoxOfStuffButton> checkAction;

    public Button button;

    [SerializeField] private AutoLocalizedText label;

    [SerializeField] private Image individualIcon;
    [SerializeField] private Image typeIcon;
    [SerializeField] private Image backgroundImage;
    [SerializeField] private Sprite standardBg;
    [SerializeField] private Sprite highlightedBg;
    [SerializeField] private GUIPriceLabel price;
    [SerializeField] private GameObject contentParent;
    public Transform top;
    public Transform bottom;

    public GameObject tutorialHighlight;

    /// <summary>
    /// The label ID of the button.
    /// </summary>
    public string LabelID { get { return label.StringID; } }

    /// <summary>
    /// Actual object linked to this container.
    /// </summary>
    public object Content { get; private set; }

    /// <summary>
    /// A preview sprite
    /// </summary>
    public Sprite PreviewSprite { get; private set; }

    /// <summary>
    /// Displayed name, used for sorting
    /// </summary>
    public string DisplayedName { get { return label.text; } }
    /// <summary>
    /// Displayed price, used for sorting
    /// </summary>
    public float DisplayedPrice { get { return price.DisplayedPrice; } }
    /// <summary>
    /// Is this container affordable.
    /// </summary>
    public bool CanAfford { get { return price.CanAfford; } }

    /// <summary>
    /// Called to setup this container and populate it with the needed fields.
    /// </summary>
    /// <param name="stringID"></param>
    /// <param name="clickAction"></param>
    /// <param name="checkAction"></param>
    /// <param name="content"></param>
    public void SetData(string stringID, Action<GUIBoxOfStuffButton> clickAction, Predicate<GUIBoxOfStuffButton> checkAction, object content)
    {
        label.StringID = stringID;
        Content = content;
        this.clickAction = clickAction;
        this.checkAction = checkAction;

        // set price
        price.ShowPrice(content);

        // we need to handle different times of content
        SetIcons(content);

        // we may need to set a preview sprite
        if(content is Container)
        {
            PreviewSprite = (content as Container).bigPicture;
        }
        else
        {
            PreviewSprite = null;
        }
    }

    /// <summary>
    /// Assigns a value to individualIcon and by extension enables or disables it
    /// </summary>
    private void SetIcons(object content)
    {
        // When GetIcon fails, the previous sprite is left in place. A reused row can therefore
        // keep a stale icon, which is shown if non-null.
        if (PresentationUtils.GetIcon(content, out Sprite product, out Sprite state))
        {
            individualIcon.sprite = product;
            individualIcon.enabled = individualIcon.sprite != null;
        }

        individualIcon.enabled = individualIcon.sprite != null;
        typeIcon.enabled = false;
              
    }

    /// <summary>
    /// Called when the GUI element is clicked. Will trigger any further logic depending on the content.
    /// </summary>
    public void Click()
    {
        // A null checker lets every click through. With a checker, the click action runs only when
        // it returns true.
        if (checkAction == null || (checkAction != null && checkAction(this)))
        {
            if (clickAction != null)
            {
                clickAction(this);
            }
        }
    }

    /// <summary>
    /// Called to toggle the highlight on or off.
    /// </summary>
    /// <param name="highlighted"></param>
    public void SetHighlighted(bool highlighted)
    {
        backgroundImage.sprite = highlighted ? highlightedBg : standardBg;
    }

    /// <summary>
    /// This enables or disables the inner game object to remove performance hit whilst it's offscreen.
    /// </summary>
    /// <param name="visible"></param>
    public void SetVisible(bool visible)
    {
        // Toggled only on change, so nothing is reactivated when the state hasn't changed.
        if (contentParent.activeSelf != visible)
        {
            contentParent.SetActive(visible);
        }
    }

    public void Highlight(bool on)
    {
        tutorialHighlight.SetActive(on);
    }
}
