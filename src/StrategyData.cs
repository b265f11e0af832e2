/// <summary>
/// Хранит информация об активной стратегии
/// </summary>
public class StrategyData
{
    public BaseContextStrategy Context;

    public ContextStrategies Strategy;

    /// <summary>
    /// Можно ли выполнять действия в методе Update
    /// </summary>
    public bool IsUpdate;

    /// <summary>
    /// Pairs a running strategy with its data and states whether it may act in Update.
    /// </summary>
    public StrategyData(BaseContextStrategy context, ContextStrategies strategy, bool isUpdate)
    {
        Context = context;
        Strategy = strategy;
        IsUpdate = isUpdate;
    }
}
