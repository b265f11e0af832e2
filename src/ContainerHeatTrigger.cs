/*
 * A heat trigger on a container that reports the heat of whatever other heat trigger its container
 * currently rests in, and its own heat otherwise. FindOwnerContainer also stores the container it
 * finds so that the Heat getter can use it.
 */
using UnityEngine;

public class ContainerHeatTrigger : HeatTrigger
{
    [SerializeField]
    protected Container containerAttached;

    public override float Heat
    {
        get
        {
            if(this.containerAttached != null &&
                this.containerAttached.PhysicsController.CurrentHeatTrigger != null &&
                this.containerAttached.PhysicsController.CurrentHeatTrigger != this)
            {
                return this.containerAttached.PhysicsController.CurrentHeatTrigger.Heat;
            }

            return base.Heat;
        }
    }

    public override Container FindOwnerContainer()
    {
        Container c = base.FindOwnerContainer();
        if ( c != null )
        {
            this.containerAttached = c;
        }

        return c;
    }
}
