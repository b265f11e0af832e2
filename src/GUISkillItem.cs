using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GUISkillItem : MonoBehaviour, ISelectHandler
{
    /// <summary>
    /// Background sprites come in three states: bought, buyable, and locked by fame.
    /// </summary>
    [Header("Background")]
    /// <summary>
    /// Spritewitcher allowing for changing sprite of the skill on clicks and selection
    /// </summary>
    [SerializeField] private SelectedDeselectedSpriteSwitcher spriteSwitcher;
    /// <summary>
    /// Image of the item
    /// </summary>
    [SerializeField] private Image bgImage;
    /// <summary>
    /// Button sprite list for skill item that is bought
    /// </summary>
    [SerializeField] ButtonSpriteSet sBought;
    /// <summary>
    /// Button sprite list for skill item that isn't bought but is available to buy
    /// </summary>
    [SerializeField] ButtonSpriteSet sNotBought;
    /// <summary>
    /// Button sprite list for skill item that is not bought nor availabel to buy
    /// </summary>
    [SerializeField] ButtonSpriteSet sNotAvailable;

    [Header("Upgrade levels")]
    /// <summary>
    /// GameObject which will tell which levels of skill upgrades are purhased
    /// </summary>
    [SerializeField] GameObject goUpgradeLevels;
    /// <summary>
    /// List of spriteSwicthers for upgrade levels
    /// </summary>
    [SerializeField] List<SelectedDeselectedSpriteSwitcher> upgradeLevels;
    /// <summary>
    /// GameObject with skill cost to purchase skill
    /// </summary>
    [SerializeField] GameObject goSkillCost;
    /// <summary>
    /// GameObject with fame that player needs to have in order to buy skill
    /// </summary>
    [SerializeField] GameObject goUnlockFame;

    [Header("Text")]
    /// <summary>
    /// Skill name
    /// </summary>
    [SerializeField] private TMPPack name;
    /// <summary>
    /// Skill description
    /// </summary>
    [SerializeField] private TMPPack description;
    /// <summary>
    /// Price of skill - yellow gold
    /// </summary>
    [SerializeField] TMPPack tmpSkillCostGold;
    /// <summary>
    /// Price of skill - red gold
    /// </summary>
    [SerializeField] TMPPack tmpSkillCostRed;
    /// <summary>
    /// Fame needed to unlock individual skill upgrade
    /// </summary>
    [SerializeField] TMPPack tmpUnlockFame;

    /// <summary>
    /// Transform responsible for displaying on the top of drag and drop gudget
    /// </summary>
    [SerializeField] private RectTransform rtTop;
    /// <summary>
    /// Transform responsible for displaying on the bottom of drag and drop gudget
    /// </summary>
    [SerializeField] private RectTransform rtBottom;

    private Button myButton;
    private Action<GUISkillItem> onClick;
    /// <summary>
    /// Passed to GetDescription so the description text can change by context.
    /// </summary>
    bool inScreenGUI;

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
    public BasicSkill Skill { get; private set; }

    /// <summary>
    /// Sets data to the skill item
    /// </summary>
    /// <param name="skill">Skill data</param>
    /// <param name="inScreenGUI">True if this is GUI screen skill item, False if sth else</param>
    public void SetData(BasicSkill skill, bool inScreenGUI = false)
    {
        this.Skill = skill;
        this.inScreenGUI = inScreenGUI;

        // Localization runs before the visual refresh; both need Skill to be set first.
        RefreshLocalization();
        RefreshSkillItem();
    }

    /// <summary>
    /// Refreshes skill item
    /// </summary>
    public void RefreshSkillItem()
    {
        //Background refresh
        SetBackground(Skill.UpgradeLevel, PlayerStats.Me.fameLevel >= Skill.MinimalFameLevel);

        //Upgrade levels refresh
        SetUpgradeLevels(Skill.UpgradeLevel, PlayerStats.Me.fameLevel >= Skill.MinimalFameLevel);

        //Skill cost refresh
        SetCostInfo(Skill.UpgradeLevel, PlayerStats.Me.fameLevel >= Skill.MinimalFameLevel);
    }

    /// <summary>
    /// Refreshes localization for the skill
    /// </summary>
    public void RefreshLocalization()
    {
        name.SetTextID(Skill.LocalizationKey);
        description.SetTextID(Skill.GetDescription(inScreenGUI));
    }

    /// <summary>
    /// Sets state of the background
    /// </summary>
    /// <param name="skillLevel">Level of actual skill</param>
    private void SetBackground(int skillLevel, bool hasEnoughFame)
    {
        // Owning any level wins over the fame check, so a bought skill never looks locked.
        if (skillLevel > 0)
        {
            SetBackgroundSprites(sBought);
        } 
        else if (hasEnoughFame)
        {
            SetBackgroundSprites(sNotBought);
        }
        else
        {
            SetBackgroundSprites(sNotAvailable);
        }
    }

    /// <summary>
    /// Sets background sprites from given set
    /// </summary>
    /// <param name="set">Sprite set to use</param>
    private void SetBackgroundSprites(ButtonSpriteSet set)
    {
        // The image shows the deselected sprite right away; the switcher uses the new pair from
        // its next selection change.
        bgImage.sprite = set.Deselected;
        spriteSwitcher.selectedSprite = set.Selected;
        spriteSwitcher.deselectedSprite = set.Deselected;
    }

    /// <summary>
    /// Sets state of the upgrades levels
    /// </summary>
    /// <param name="skillLevel">Level of the actual Skill</param>
    private void SetUpgradeLevels(int skillLevel, bool hasEnoughFame)
    {
        if (hasEnoughFame)
        {
            goUpgradeLevels.SetActive(true);
            for (int i = 0; i < upgradeLevels.Count; i++)
            {
                // Marks are filled from the left. Example: level 2 selects marks 0 and 1.
                upgradeLevels[i].SetSelected(skillLevel > i);
            } 
        }
        else
        {
            goUpgradeLevels.SetActive(false);
        }
        
    }

    /// <summary>
    /// Method used to choose which information to dsplay on the skill item, basing on player having or not having enough fame to unlock skill
    /// </summary>
    /// <param name="skillLevel">Level of the skill</param>
    /// <param name="hasEnoughFame">True if player has enough fame</param>
    private void SetCostInfo(int skillLevel, bool hasEnoughFame)
    {
        if (hasEnoughFame)
        {
            goUnlockFame.SetActive(false);

            // MaxUpgradeLvL is treated as the maximum and hides the cost; the number of upgrade marks is
            // not checked here.
            if (Skill.UpgradeLevel == SkillSystem.MaxUpgradeLvL)
            {
                goSkillCost.SetActive(false);
            }
            else
            {
                goSkillCost.SetActive(true);
                // The cost is shown in the gold style when affordable and the red style when not,
                // and only one of the two is active.
                if (LanleTix.Singleton<SkillSystem>.Me.SkillPoints >= Skill.SkillPointsForNextLevel)
                {
                    tmpSkillCostGold.gameObject.SetActive(true);
                    tmpSkillCostRed.gameObject.SetActive(false);

                    // The text is built already localized and passed as an ID; this relies on
                    // TMPPack showing unknown IDs as they are.
                    tmpSkillCostGold.SetTextID(Skill.SkillPointsForNextLevel + Localization.Get("ui_sp"));
                }
                else
                {
                    tmpSkillCostGold.gameObject.SetActive(false);
                    tmpSkillCostRed.gameObject.SetActive(true);

                    tmpSkillCostRed.SetTextID(Skill.SkillPointsForNextLevel + Localization.Get("ui_sp"));
                }
            }
        }
        else
        {
            goSkillCost.SetActive(false);
            goUnlockFame.SetActive(true);

            // Example: a minimal fame level of 5 gives "5" followed by the fame icon, which is put
            // in place of "[X]" in the unlock text.
            string message = Skill.MinimalFameLevel + " " + TMPCreator.Me.textIconFame;
            message = Localization.Get("ui_unlock_at").Replace("[X]", message);

            tmpUnlockFame.SetTextID(message);
        }
    }


    /// <summary>
    /// Sets the click action for this skill item
    /// </summary>
    /// <param name="action">Action on the objects</param>
    public void SetClickAction(Action<GUISkillItem> action)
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
            onClick(this);
        }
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
}
