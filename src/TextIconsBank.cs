/*
 * Builds TextMeshPro rich-text tags that place an icon from a sprite atlas, wrapped in a size tag.
 * Tool, container and product icons are looked up by numeric id in fixed atlases. Button icons
 * come from the atlas of the current input library, with the icon name taken from inputIcons by id
 * and library. A per-atlas scale is applied. Example: a tool icon with id 5 gives
 * <size=130%><sprite="ToolsAtlas" name="5"></size>.
 */
using UnityEngine;

public class TextIconsBank : LanleTix.Singleton<TextIconsBank>
{
    public const string toolsSpriteAsset = "ToolsAtlas";
    public const string containersSpriteAsset = "ContainersAtlas";
    public const string productsSpriteAsset = "ProductsSpriteAtlas";
    public const string buttonsSpriteAssetName = "ButtonsAtlas";
    public InputIconCollectionDictionary inputIcons;

    static string sizePattern = "<size={0}%>{1}</size>";
    static string spritePattern = @"<sprite=""{0}"" name=""{1}"">";

    /// <summary>
    /// The size argument is accepted, but the scale written into the tag comes from GetCorrectSize.
    /// </summary>
    public string GetToolSprite(int id, float size = 1)
    {
        return GetSpriteFromAsset(toolsSpriteAsset, id.ToString(), size);
    }

    public string GetContainerSprite(int id, float size = 1)
    {
        return GetSpriteFromAsset(containersSpriteAsset, id.ToString(), size);
    }

    public string GetProductSprite(int id, float size = 1)
    {
        return GetSpriteFromAsset(productsSpriteAsset, id.ToString(), size);
    }

    public string GetButtonSprite(string id, float size = 1)
    {
        return GetSpriteFromAsset(inputSpriteAssets[JoyfulInput.Library], inputIcons[id][JoyfulInput.Library], size);
    }

    public static string GetSpriteFromAsset(string spriteAssetName, string id, float size = 1)
    {
        string iconSprite;
        // Button icons are redirected to the current input library's atlas. The scale lookup below
        // then uses that atlas name, such as "KeyMouseAtlas", instead of buttonsSpriteAssetName.
        if (spriteAssetName == buttonsSpriteAssetName)
        {
            spriteAssetName = inputSpriteAssets[JoyfulInput.Library];

            iconSprite = GetSprite(spriteAssetName, LanleTix.Singleton<TextIconsBank>.Me.inputIcons[id][JoyfulInput.Library]);
        }
        else
        {
            iconSprite = GetSprite(spriteAssetName, id);
        }

        string iconSprite2 = FormatSize(GetCorrectSize(spriteAssetName, id), iconSprite);
        return iconSprite2;
    }

    public static string FormatSize(float sizeMultiplier, string text)
    {
        // The multiplier becomes a percent, so 1.3 gives size=130%.
        return string.Format(sizePattern, (sizeMultiplier * 100).ToString(), text);
    }

    public static string GetSprite(string spriteAssetName, string iconName)
    {
        return string.Format(spritePattern, spriteAssetName, iconName);
    }

    static float GetCorrectSize(string spriteAssetName, string id)
    {
        switch (spriteAssetName)
        {
            case toolsSpriteAsset:
                return 1.3f;
            case containersSpriteAsset:
                return 1.3f;
            case productsSpriteAsset:
                return 1.3f;
            case buttonsSpriteAssetName:
                return 1.1f;
            // Keyboard-and-mouse icons whose id contains any mouse name are scaled to 1.2. All
            // other keyboard icons stay at 1.
            case "KeyMouseAtlas":
                if (ContainsName(id, mouseIconNames))
                {
                    return 1.2f;
                }
                return 1f;
            default:
                return 1f;
        }
    }

    static readonly string[] mouseIconNames = new string[]
{
        "Primary",
        "Seconday",
        "Middle",
        "Move",
        "PickRange",
        "Scroll",
        "Sort"
};

    /// <summary>
    /// Substring test: an id such as "MouseScrollUp" matches "Scroll". An id that matches no name
    /// returns false.
    /// </summary>
    static bool ContainsName(string id, string[] names)
    {
        for (int i = 0; i < names.Length; i++)
        {
            if (id.Contains(names[i]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Atlas name for each input library. A library missing from this table would make the button
    /// lookups above fail.
    /// </summary>
    public static readonly InputLibraryStringDictionary inputSpriteAssets = new InputLibraryStringDictionary
    {
        {
            InputLibrary.KEYBOARD,
            "KeyMouseAtlas"
        },
        {
            InputLibrary.PS4,
            "PS4Atlas"
        },
        {
            InputLibrary.X360,
            "X360Atlas"
        },
        {
            InputLibrary.XONE,
            "XOneAtlas"
        }
    };
}
