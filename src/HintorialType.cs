/// <summary>
/// Contextual hints; the name is the PlayerPrefs key suffix that marks one shown.
/// </summary>
public enum HintorialType
{
    Start,
    FirstPick,
    FirstPickTool,
    FirstPickProduct,
    Tagging,
    FirstCash,
    FirstFame,
    FirstFameLevel,
    RecipeStart,
    Notification,
    NotificationFamilyOrder,
    NotificationBroken,
    NotificationSocial,
    NotificationOrderCancelled,
    Trash
}
