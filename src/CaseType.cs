/// <summary>
/// Casing applied to a localized text; None keeps it as written.
/// </summary>
public enum CaseType
{
    None,
    Upper,
    Lower
}
