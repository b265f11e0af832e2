using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GUIPerkItem : MonoBehaviour, ISelectHandler
{
    /// <summary>
    /// Spritewitcher allowing for changing sprite of the skill on clicks and selection
    /// </summary>
    [SerializeField] private SelectedDeselectedSpriteSwitcher spriteSwitcher;

    /// <summary>
    /// Skill icon
    /// </summary>
    [SerializeField] private Image icon;

    /// <summary>
    /// Skill name
    /// </summary>
    [SerializeField] private TMPPack name;

    /// <summary>
    /// Description of the skill
    /// </summary>
    [SerializeField] private TMPPack description;

    /// <summary>
    /// Object defining that perk is reccomended for newbies
    /// </summary>
    [SerializeField] private GameObject goRecommendedMark;

    /// <summary>
    /// Transform responsible for displaying on the top of drag and drop gudget
    /// </summary>
    [SerializeField] private RectTransform rtTop;
    /// <summary>
    /// Transform responsible for displaying on the bottom of drag and drop gudget
    /// </summary>
    [SerializeField] private RectTransform rtBottom;

    /// <summary>
    /// Action calle onClick
    /// </summary>
    private Action<GUIPerkItem> onClick;
    /// <summary>
    /// Button of this skill item
    /// </summary>
    private Button myButton;

    public RectTransform RTTop
    {
        get
        {
            return rtTop;
        }
    }
    public RectTransform RTBottom
    {
        get
        {
            return rtBottom;
        }
    }

    /// <summary>
    /// My Button - caching reference on the button
    /// </summary>
    public Button MyButton
    {
        get
        {
            if (myButton == null)
            {
                myButton = GetComponent<Button>();
            }

            return myButton;
        }
    }

    /// <summary>
    /// Perk tied with the panel
    /// </summary>
    public BasicPerk Perk { get; private set; }

    /// <summary>
    /// Sets data to the skill item
    /// </summary>
    /// <param name="perk">Skill data</param>
    public void SetData(BasicPerk perk)
    {
        Perk = perk;

        icon.sprite = perk.Icon;
        // The name and description are set through their localization IDs.
        name.SetTextID(perk.LocalizationKey);
        // GetDescription returns the description's text ID, which is resolved by TMPPack.
        description.SetTextID(perk.GetDescription());

        // The recommended mark is optional, and a missing reference is skipped.
        if (goRecommendedMark != null)
        {
            goRecommendedMark.SetActive(perk.RecommendedForNewbies);
        }
        
    }

    /// <summary>
    /// Sets data to the skill item
    /// </summary>
    /// <param name="sprite">Icon of the skill</param>
    /// <param name="locKey">Localization key of the skill name</param>
    /// <param name="descKey">Localization key of the skill description</param>
    public void SetData(Sprite sprite, string locKey, string descKey)
    {
        // This overload does not set Perk, so RefreshLocalization would throw on an item filled
        // this way.
        icon.sprite = sprite;
        name.SetTextID(locKey);
        description.SetTextID(descKey);
    }

    /// <summary>
    /// Sets the click action for this skill item
    /// </summary>
    /// <param name="action">Action on the objects</param>
    public void SetClickAction(Action<GUIPerkItem> action)
    {
        onClick = action;
    }

    /// <summary>
    /// Selectes or deselects the item
    /// </summary>
    /// <param name="selected">True when item should be selected</param>
    public void SetSelected(bool selected)
    {
        spriteSwitcher.SetSelected(selected);
    }

    /// <summary>
    /// Call the action on click
    /// </summary>
    public void Click()
    {
        if (onClick != null)
        {
            // Passes the item itself, so one handler can serve many items.
            onClick(this);
        }
    }

    /// <summary>
    /// Sets interactability to the skill item
    /// </summary>
    /// <param name="enabled">True if should be interactive</param>
    public void SetInteractable(bool enabled)
    {
        // Goes through the MyButton property so the Button is fetched lazily; the object must
        // carry a Button.
        MyButton.interactable = enabled;
    }

    /// <summary>
    /// On select event - calls click in this way
    /// </summary>
    /// <param name="eventData"></param>
    public void OnSelect(BaseEventData eventData)
    {
        // Selecting the item, for example by keyboard or gamepad navigation, acts the same as
        // clicking it.
        Click();
    }

    /// <summary>
    /// Refreshes localization for the perk
    /// </summary>
    public void RefreshLocalization()
    {
        // Perk must have been set by the SetData(BasicPerk) overload before this is called.
        name.SetTextID(Perk.LocalizationKey);
        description.SetTextID(Perk.GetDescription());
    }
}
