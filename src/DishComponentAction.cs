/*
 * Serializable record of a worker action on a dish component, with a shallow memberwise Clone.
 */
using System;

[Serializable]
public class DishComponentAction
{
    public int ID;
    public ProductState workerProductState;
    public int workerProductQuantity;
    public int productID = -1;

    public DishComponentAction Clone()
    {
        return (DishComponentAction)MemberwiseClone();
    }
}
