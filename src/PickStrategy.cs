using System;
using UnityEngine;
using LanleTix;

public class PickStrategy : BaseContextStrategy
{
    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData, ContextObjectData destData,
        ContextStrategies strategy = null, Action callback = null)
    {
        base.ExecuteContext(srcData, destData, strategy, callback);
        Pick(destData);
        return this;
    }

    private void Pick(ContextObjectData objData)
    {
        if (objData == null)
        {
            return;
        }

        //Если пик не для продукта, а для драгшипа
        var product = objData.GetComponent<Product>();
        if (product != null)
        {
            return;
        }

        var movableObject = objData.gameObject.GetComponent<IMovable>();
        if (movableObject == null)
        {
            Debug.LogError("Object to pick is null.", objData.gameObject);
            return;
        }

        var activeMovable = Player.Me.ActiveMovable;
        var activeContainer = Player.Me.ActiveContainer;

        var input = KitchenInput.Me;

        // Picks only when the hands are empty or a container is active.
        if (ActionsManager.Me != null && (Player.Me.ActiveMovable == null || activeContainer != null))
        {
            var productPart = movableObject as ProductPart;

            if (activeMovable == null || activeContainer != null)
            {
                // With no hover range, or no active container, the single object is picked
                // directly.
                if (input.hoverRange <= 0 || activeContainer == null)
                {
                    //Если контекст на активном поставщике ингреддиентов, а в руках ничего нет, значит можно желательно сразу взять продукт. Если ставить global_move в true, будет кикать с контекстов
                    //из-за изменения глобал локации, что соответственно неправильно
                    ActionsManager.Me.Pick(movableObject, null, null, true, true);
                }
                else if (input.hoverRange > 0 && activeContainer != null && productPart != null)
                {
                    // A hover range with an active container gathers every part within that range
                    // and picks them together.
                    var movablesInRange = productPart.GetMovablesInRange(productPart, input.hoverRange,
                        input.HoverAllTypes);
                    ActionsManager.Me.Pick(movablesInRange, false);
                }
            }
        }
    }
}
