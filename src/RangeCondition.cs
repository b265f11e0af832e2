/// <summary>
/// Whether any or all products have to meet a quest condition.
/// </summary>
public enum RangeCondition
{
    Any,
    All
}
