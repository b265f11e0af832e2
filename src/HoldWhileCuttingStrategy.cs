/*
 * Freezes the pieces a knife has cut while the shift input is held, but only when the SteadyHand
 * perk is unlocked. ExecuteContext caches the knife from the source object and sets IsInitialized
 * from the perk. Update then checks the shift state each frame and switches the cut parts'
 * rigidbodies to kinematic or back only when that state changes.
 */
using System;

public class HoldWhileCuttingStrategy : BaseContextStrategy
{
    private KnifeBetter _knife;
    /// <summary>
    /// Last seen shift state. The kinematic switch therefore fires once per press and once per
    /// release, not on every frame.
    /// </summary>
    bool wasHoldingShift = false;
    public HoldWhileCuttingStrategy()
    {
    }
    #region Context fields
    #endregion
    #region IContext implementations
    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData, ContextObjectData destData, ContextStrategies strategy, Action callback)
    {
        base.ExecuteContext(srcData, destData, strategy, callback);

        _knife = SrcData.GetComponent<KnifeBetter>();

        if (SkillSystem.GetPerk<SteadyHand>().IsUnlock)
        {
            IsInitialized = true;
        }
        else
        {
            IsInitialized = false;
        }

        callback?.Invoke();
        return this;
    }

    protected override void Update()
    {
        if (!CanExecuteContext()) return;

        if (_knife != null)
        {
            if (LanleTix.Singleton<KitchenInput>.Me.Shift && !wasHoldingShift)
            {
                _knife.cuttedParts.ForEach(p => p.SetRigidbodiesKinematic(true));
                wasHoldingShift = true;
            }
            else if (!LanleTix.Singleton<KitchenInput>.Me.Shift && wasHoldingShift)
            {
                _knife.cuttedParts.ForEach(p => p.SetRigidbodiesKinematic(false));
                wasHoldingShift = false;
            }
        }
    }
    #endregion
}
