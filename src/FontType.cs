/// <summary>
/// Font faces a localized text can ask the fonts manager for.
/// </summary>
public enum FontType
{
    None,
    Sans,
    SansBold,
    SansItalic,
    SansBoldItalic,
    SansSemiBold,
    SansSemiBoldItalic,
    SansSuperBold,
    SansSuperBoldItalic,
    Serif,
    SerifBold,
    SerifItalic,
    SerifBoldItalic,
    SerifSemiBold,
    SerifSemiBoldItalic,
    SerifSuperBold,
    SerifSuperBoldItalic
}
