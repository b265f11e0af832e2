/*
 * Shows or hides the tutorial outline on scene objects picked by type and id. Apply walks each
 * ObjectsPack and asks ExistingObjects for the matching objects. For each match it swaps in
 * customOutlineId just long enough to call ShowTutorialOutline, then restores the object's own
 * outline id. ExistingObjects returns a lazy filter over the objects found at call time, or null
 * for an unhandled type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CSTSHighlightObjects : MonoBehaviour, ICookSchoolTaskSetupOrFinaleElement, ICookSchoolTaskSetupElement
{
    public bool OnOff = true;

    public bool usePostProcess = true;
    
    public int customOutlineId = 3;
    
    public List<ObjectsPack> objects;
    
    [SerializeField]
    private bool atFinale;

    public bool AtFinale { get => atFinale; set => atFinale = value;}
    
    public void Apply()
    {
        foreach (var pack in objects)
        {
            var enumerable = ExistingObjects(pack);
            if (enumerable != null)
            {
                foreach (var obj in enumerable)
                {
                    // The cast holds only if every type that ExistingObjects searches derives from
                    // Clickable; any other type throws here.
                    var clickable = (Clickable)obj;

                    var savedId = clickable.OutlineID;
                    
                    clickable.OutlineID = customOutlineId;
                    
                    clickable.ShowTutorialOutline(OnOff);
                    
                    // Restoring the saved id keeps customOutlineId from affecting outlines that
                    // other code shows later.
                    clickable.OutlineID = savedId;
                }
            }
        }
    }

    protected IEnumerable ExistingObjects(ObjectsPack pack)
    {
        switch (pack.type)
        {
            case ObjectType.Product:
                // Products without a group are never outlined.
                var products = FindObjectsOfType<Product>().Where(x => x.group != null);
                return products.Where(x => x.ID == pack.id);
            case ObjectType.ProductPart:
                var productParts = FindObjectsOfType<ProductPart>();
                return productParts.Where(x => x.ID == pack.id);
            case ObjectType.Container:
                var containers = FindObjectsOfType<Container>();
                return containers.Where(x => x.id == pack.id);
            case ObjectType.MovableTool:
                var tools = FindObjectsOfType<MovableTool>();
                return tools.Where(x => x.id == pack.id);
            case ObjectType.BoxOfStuff:
                var boxes = FindObjectsOfType<BoxOfStuff>();
                return boxes.Where(x => x.id == pack.id);
            case ObjectType.WorkStand:
                var workStands = FindObjectsOfType<WorkStand>();
                return workStands.Where(x => x.id == pack.id);
            case ObjectType.UniqueClickable:
                var clickables = FindObjectsOfType<Clickable>();
                return clickables.Where(x => x.UniqueTutorialId == pack.id);
            case ObjectType.Stack:
                var stacks = FindObjectsOfType<Stack>();
                return stacks.Where(x => x.idToCreate == pack.id);
            case ObjectType.DummyMovable:
                var dummys = FindObjectsOfType<DummyMovable>();
                return dummys.Where(x => x.id == pack.id);
        }

        // Types not listed here yield null, which Apply skips.
        return null;
    }
    
    [Serializable]
    public class ObjectsPack
    {
        public ObjectType type;
        public int id;
    }
}
