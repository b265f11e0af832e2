/// <summary>
/// Which texts FontCheck counts: plain UI texts or the localized ones.
/// </summary>
public enum TextType
{
    Text,
    AutoLocalizedText
}
