/// <summary>
/// A change a cook-school task or quest step applies when it begins (or at its finale).
/// </summary>
public interface ICookSchoolTaskSetupElement
{
    void Apply();
}
