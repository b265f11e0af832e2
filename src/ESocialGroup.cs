/// <summary>
/// Group of guests a social feed entry speaks for; the name is part of the feed's localization key.
/// </summary>
public enum ESocialGroup
{
    general,
    family,
    gourmet
}
