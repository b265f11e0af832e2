/// <summary>
/// A Tool subclass that adds no members of its own.
/// </summary>
public class SpoonController : Tool {

}
