/// <summary>
/// Strict comparison a quest condition uses.
/// </summary>
public enum InequalityCondition
{
    GreaterThan,
    LessThan
}
