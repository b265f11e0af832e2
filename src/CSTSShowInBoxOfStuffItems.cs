/*
 * Tells the kitchen box of stuff which product, container and tool ids to list during the
 * tutorial, and can run as either first-play setup or cook school setup.
 */
using System.Collections.Generic;
using UnityEngine;

public class CSTSShowInBoxOfStuffItems: MonoBehaviour, IFirstPlaySetupElement, ICookSchoolTaskSetupElement
{
    [SerializeField] private bool applyAfterLoad;
    
    public bool ApplyAfterLoad
    {
        get => applyAfterLoad;
        set => applyAfterLoad = value;
    }
    
    [SerializeField] private List<int> productIds;
    
    [SerializeField] private List<int> containerIds;
    
    [SerializeField] private List<int> toolIds;
    
    public void Apply()
    {
        // The lists are assigned by reference, so the box of stuff shares these same list objects.
        GUIKitchen.Me.boxOfStuff.productsToShowInTutorial = productIds;
        GUIKitchen.Me.boxOfStuff.containersToShowInTutorial = containerIds;
        GUIKitchen.Me.boxOfStuff.toolsToShowInTutorial = toolIds;
    }
}
