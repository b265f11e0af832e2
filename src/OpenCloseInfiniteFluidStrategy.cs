/*
 * Forces an infinite fluid source closed or open from Context_OpenClose: zero or a negative value
 * closes it, and any positive value opens it. The strategy initializes as finished in either case.
 * With no source object it finishes without changing anything.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class OpenCloseInfiniteFluidStrategy : BaseContextStrategy
{
    InfiniteFluidProduct _fluidProduct;
    public OpenCloseInfiniteFluidStrategy()
    {
    }
    #region Context fields
    public float Context_OpenClose { get; set; }
    #endregion
    #region IContext implementations
    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData, ContextObjectData destData, ContextStrategies strategy, Action callback = null)
    {
        base.ExecuteContext(srcData, destData, strategy, callback);

        Context_OpenClose = GetPropertyValue(strategy, "Context_OpenClose");

        if (SrcData == null)
        {
            Initialize(true);
            return this;
        }

        _fluidProduct = SrcData.GetComponent<InfiniteFluidProduct>();

        if (Context_OpenClose <= 0)
        {
            _fluidProduct.ForceClose();
        }
        else
        {
            _fluidProduct.ForceOpen();
        }

        Initialize(true);

        return this;
    }
    #endregion
}
