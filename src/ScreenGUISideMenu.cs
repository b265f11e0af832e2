/*
 * Side menu of the screen GUI. RefreshView shows the Steam avatar and name, the level, experience
 * and fame bars, and either the classic or the sandbox button set, then optionally reopens a
 * window. The sandbox layout applies only when sandbox is on and cook school is not active. Start
 * wires each button to Select, which highlights the clicked button and remembers it, so later
 * default views reopen the last chosen window instead of the mode's default.
 */
using System.Linq;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using LanleTix;


public class ScreenGUISideMenu : MonoBehaviour
{
    [SerializeField] private ScreenGUISideButton classicDefaultBtn;
    [SerializeField] private ScreenGUISideButton sandboxDefaultBtn;
    /// <summary>
    /// Last selected button, set by Select and reused by SetDefaultView.
    /// </summary>
    private ScreenGUISideButton lastBtn;

    [Header("User data")] [SerializeField] private Image playerAvatar;

    [SerializeField] private Text playerName;

    [Header("Player level")] [SerializeField]
    private AutoLocalizedText playerLevel;

    [SerializeField] private RectTransform expArea;
    [SerializeField] private RectTransform expBar;
    [SerializeField] private RectTransform left;
    [SerializeField] private RectTransform right;
    [SerializeField] private Image fameEmpty;
    [SerializeField] private Image fameFilled;

    [Header("Classic elements")] [SerializeField]
    private List<ScreenGUISideButton> classicButtons;

    [Header("Sandbox elements")] [SerializeField]
    private List<ScreenGUISideButton> sandboxButtons;

    private List<ScreenGUISideButton> allButtons;

    public void RefreshView(bool withDefaultView = true)
    {
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);

        SetSteamAvatar();
        SetSteamName();

        TogglePlayerLevel();
        TogglePlayerExpBar();
        TogglePlayerFameBar();

        ShowAppButtons();

        if (withDefaultView)
        {
            SetDefaultView();
        }
    }

    public void HideView()
    {
        gameObject.SetActive(false);
    }

    private void SetDefaultView()
    {
        // Clicking, rather than only highlighting, re-runs Select and ShowWindow, so the window
        // actually reopens.
        if (lastBtn != null)
        {
            lastBtn.Click();
            return;
        }

        if (SandboxManager.Me.IsSandBox && !CookSchoolManager.Active)
        {
            sandboxDefaultBtn.Click();
        }
        else
        {
            classicDefaultBtn.Click();
        }
    }

    private void Start()
    {
        // Init replaces each button's callback, so Select runs before the button shows its window.
        foreach (var btn in AllButtons)
        {
            btn.Init(Select);
        }
    }

    private void SetSteamAvatar()
    {
        Texture2D avatar = null;
        // Steam is queried only when the platform layer is Steam's; otherwise the avatar image is
        // hidden.
        if (TelteVel.GamingPlatformManager.GetPlatformType() == GamingPlatformType.Steam)
        {
            avatar = LoadAvatarFromSteam(SteamUser.GetSteamID());
        }
        playerAvatar.enabled = avatar != null;
        playerAvatar.sprite = avatar == null ? null : avatar.ToSprite();
    }

    /// <summary>
    /// Returns null while Steam has no image ready (-1, and a download starts) or when no avatar is
    /// set (0). Otherwise it copies Steam's RGBA pixels into a 184×184 texture.
    /// </summary>
    public static Texture2D LoadAvatarFromSteam(CSteamID playerID)
    {
        int imageId = SteamFriends.GetLargeFriendAvatar(playerID);

        if (imageId == -1)
        {
            Debug.Log("Could not find avatar, steam is going to download it now.");
            return null;
        }

        if (imageId == 0)
            return null;

        const int maxSize = 270848;
        byte[] avatarData = new byte[maxSize];

        // On failure an error is logged and null is returned, so the caller hides the image.
        if (SteamUtils.GetImageRGBA(imageId, avatarData, maxSize))
        {
            Texture2D texture = new Texture2D(184, 184, TextureFormat.RGBA32, false, false);
            texture.LoadRawTextureData(avatarData);
            // Builds mipmaps and drops the CPU-side copy, so the texture can't be read back
            // afterwards.
            texture.Apply(true, true);

            return texture;
        }
        else
        {
            Debug.LogError("Error while loading player's avatar: could not load avatar's data.");
            return null;
        }
    }

    private void SetSteamName()
    {
        // On other platforms the name text is left as it was.
        if (TelteVel.GamingPlatformManager.GetPlatformType() == GamingPlatformType.Steam)
        {
            playerName.text = LoadUserNameFromSteam();
        }
    }

    private static string LoadUserNameFromSteam()
    {
        return SteamFriends.GetPersonaName();
    }

    private void TogglePlayerLevel()
    {
        // Level text is hidden in sandbox outside cook school. The activeSelf checks avoid
        // redundant SetActive calls.
        if (SandboxManager.Me.IsSandBox && !CookSchoolManager.Active)
        {
            if (playerLevel.gameObject.activeSelf)
            {
                playerLevel.gameObject.SetActive(false);
            }
        }
        else
        {
            if (!playerLevel.gameObject.activeSelf)
            {
                playerLevel.gameObject.SetActive(true);
            }

            SetPlayerLevel();
        }
    }

    private void SetPlayerLevel()
    {
        playerLevel.text = Localization.Get("ui_level") + " " + PlayerStats.Me.expLevel;
    }

    private void TogglePlayerExpBar()
    {
        if (SandboxManager.Me.IsSandBox && !CookSchoolManager.Active)
        {
            if (expArea.gameObject.activeSelf)
                expArea.gameObject.SetActive(false);
        }
        else
        {
            if (!expArea.gameObject.activeSelf)
            {
                expArea.gameObject.SetActive(true);
            }

            SetPlayerExpBar();
        }
    }

    private void SetPlayerExpBar()
    {
        int playerExp = PlayerStats.Me.experience;

        // The bounds are the XP of the current level, clamped to one below the last threshold
        // level, and of the next level, clamped to the last. For example, bounds of 100 and 300
        // with 250 XP place the bar three quarters of the way from left to right.
        int currentLevelMin = Constants.Me.GetExperienceForLevel(Mathf.Clamp(PlayerStats.Me.expLevel, 0,
            Constants.Me.ExperienceLevelsThreshold.Last().Level - 1));

        int currentLevelMax = Constants.Me.GetExperienceForLevel(Mathf.Clamp(PlayerStats.Me.expLevel + 1, 0,
            Constants.Me.ExperienceLevelsThreshold.Last().Level));

        // InverseLerp clamps to 0..1, so XP beyond the upper bound pins the bar at the right end.
        expBar.transform.localPosition = Vector3.Lerp(left.transform.localPosition, right.transform.localPosition,
            Mathf.InverseLerp(currentLevelMin, currentLevelMax, playerExp));
    }

    private void TogglePlayerFameBar()
    {
        if (SandboxManager.Me.IsSandBox && !CookSchoolManager.Active)
        {
            if (fameEmpty.gameObject.activeSelf)
            {
                fameEmpty.gameObject.SetActive(false);
            }
        }
        else
        {
            if (!fameEmpty.gameObject.activeSelf)
            {
                fameEmpty.gameObject.SetActive(true);
            }

            SetPlayerFameBar();
        }
    }

    private void SetPlayerFameBar()
    {
        // Fame level times 0.2, so level 3 fills 0.6 and level 5 fills completely.
        fameFilled.fillAmount = PlayerStats.Me.fameLevel * 0.2f;
    }

    /// <summary>
    /// Built on first access and cached. Union drops buttons listed in both sets, and later edits
    /// to either list are not picked up.
    /// </summary>
    public List<ScreenGUISideButton> AllButtons =>
        allButtons ?? (allButtons = classicButtons.Union(sandboxButtons).ToList());

    public void Select(ScreenGUISideButton btn)
    {
        foreach (var _btn in AllButtons)
        {
            // Highlights only the chosen button and remembers it for SetDefaultView.
            _btn.SetSelected(_btn == btn);
        }
        lastBtn = btn;
    }

    private void ShowAppButtons()
    {
        // Each branch hides one set before showing the other, so a button in both lists ends up
        // visible.
        if (SandboxManager.Me.IsSandBox && !CookSchoolManager.Active)
        {
            ShowSandboxButtons();
        }
        else
        {
            ShowClassicButtons();
        }
    }

    private void ShowClassicButtons()
    {
        foreach (var btn in sandboxButtons)
        {
            btn.gameObject.SetActive(false);
        }

        foreach (var btn in classicButtons)
        {
            btn.gameObject.SetActive(true);
        }
    }

    private void ShowSandboxButtons()
    {
        foreach (var btn in classicButtons)
        {
            btn.gameObject.SetActive(false);
        }

        foreach (var btn in sandboxButtons)
        {
            btn.gameObject.SetActive(true);
        }
    }
}
