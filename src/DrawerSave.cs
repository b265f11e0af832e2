/*
 * Adds a drawer's rigidbody kinematic flag and open state to what SwitchSave saves, and restores
 * both after load.
 */
using UnityEngine;

public class DrawerSave : SwitchSave
{
    public bool IsOpen;
    public bool IsKinematic;

    public override SwitchSave Set(Switch sw)
    {
        base.Set(sw);
        // The cast throws if the switch is not a Drawer.
        var dr = (Drawer)sw;
        if (dr.Rigidbody != null)
        {
            IsKinematic = dr.Rigidbody.isKinematic;
            IsOpen = dr.IsDrawerOpen;
        }
        return this;
    }

    protected override void AfterLoadSwitch(Switch sw)
    {
        // The exact type comparison skips subclasses of Drawer.
        if (sw.GetType() != typeof(Drawer))
        {
            return;
        }

        var dr = (Drawer)sw;
        if (dr.Rigidbody != null)
        {
            dr.Rigidbody.isKinematic = IsKinematic;
            dr.IsDrawerOpen = IsOpen;
            
            // Only a drawer saved as open calls Open(); a closed one just gets the flag set.
            if (IsOpen)
            {
                dr.Open();
            }
        }
    }
}
