/*
 * Clickable whose hover outline can be suppressed. With ShouldBeBlockedByNormalOutline set, and
 * the other hovered object nearer the camera than this one's hit point, the outline is turned off.
 * Otherwise it shows only while CustomOutlineManager's current mode is listed in
 * OnWhichHandModeShouldShowOutline. Update rechecks the block once after each hover report.
 */
using System.Collections.Generic;
using UnityEngine;

public class CustomOutline : Clickable
{
    private bool OnHoverWasTracked = false;

    [Header("CustomOutline")]
    public bool ShouldBeBlockedByNormalOutline = false; //so if you check that the outline shouldn't be underneath normal selected products its for custom trendy limetki
    
    [Header("Blockade on selected HandMode doesn't work on custom outline")]
    public List<CustomOutlineManager.Mode> OnWhichHandModeShouldShowOutline;
    
    private void Update()
    {
        if(OnHoverWasTracked)
        {
            if(ShouldTurnOffOutline())
                base.OnHover(false, false);
                
            OnHoverWasTracked = false;
        }
    }

    public bool ShouldTurnOffOutline() //to tell if this object has a lower priority, propositions
    {         
        // Compares camera distances to KitchenInput's hoveredHitPoint and temphoveredHitPoint; the
        // block applies only when hoveredHitPoint is the nearer.
        return this.ShouldBeBlockedByNormalOutline && 
                LanleTix.Singleton<KitchenInput>.Me.CurrentHovered != null && 
                Vector3.Distance(LanleTix.Singleton<KitchenInput>.Me.hoveredHitPoint, Camera.main.transform.position) < Vector3.Distance(LanleTix.Singleton<KitchenInput>.Me.temphoveredHitPoint, Camera.main.transform.position);
    }

    public override void OnHover(bool over, bool beforeClick, bool lookForRange = true)
    {
        OnHoverWasTracked = true;
        
        if(ShouldTurnOffOutline())
        {
            base.OnHover(false, false);
        }
        else
        {
            // Modes are matched by equality, not by flag bits; with no match, the outline is
            // hidden with beforeClick set to true.
            foreach(var val in OnWhichHandModeShouldShowOutline)
                if(val == LanleTix.Singleton<CustomOutlineManager>.Me.CurrentMode)
                {
                    base.OnHover(over, beforeClick);
                    return;
                }
                
            base.OnHover(false, true);
        }
    }
}
