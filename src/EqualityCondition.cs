/// <summary>
/// Comparison flags of a quest condition; several flags widen what passes. Equal and EqualsTo are
/// the same flag, GreaterOrEquals is Equal and GreaterThan together.
/// </summary>
[System.Flags]
public enum EqualityCondition
{
    None = 0,
    Equal = 1,
    EqualsTo = Equal,
    GreaterThan = 2,
    LessThan = 4,
    GreaterOrEquals = Equal | GreaterThan
}
