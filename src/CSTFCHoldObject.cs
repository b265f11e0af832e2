/// <summary>
/// Passes when CheckIfItsOfId accepts Held for the configured objectType.
/// </summary>
public class CSTFCHoldObject : CSTFCHoverHeldBase
{
  public ObjectType objectType;

  public override bool Check()
  {
    return CheckIfItsOfId(Held, objectType);
  }
}
