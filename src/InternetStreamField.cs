/// <summary>
/// One internet radio station as edited in the options: its address and the name shown for it.
/// </summary>
public class InternetStreamField
{
    public string Name;
    public string URL;
}
