/*
 * Base behaviour for objects the player can click, hover, hold or scroll over, with empty virtual
 * handlers for subclasses to override. Hover and interact outlines are drawn by adding cakeslice
 * Outline components to a chosen set of renderers. In on/off mode the renderers' objects are
 * activated or deactivated instead. Clicking is gated by the collider being enabled, and the
 * previous collider state is kept so RestoreClickAllowed can undo one change. A coroutine can show
 * a hover window after a delay and hides it when hovering ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using cakeslice;
using LanleTix;
using UnityEngine;

public class Clickable : MonoBehaviour, IClickable
{
    /// <summary>
    /// Picks which renderers get an outline: this object's children, the custom list for the mode,
    /// or a combination; particle renderers are dropped from the child set.
    /// </summary>
    public enum OutlineRenderersMode
    {
        All, //childs and custom renderers
        ChildOnly,
        CustomOnly,
        ChildsNotCustom, //childs minus custom renderers
        CustomNotChilds, //custom minus childs (childs has priority)
        None,
    }

    #region Members
    [HeaderAttribute("Clickable")]
    public int UniqueTutorialId;
    protected bool CanBeClicked = true;
    protected new Collider collider;

    [HideInInspector]
    public HintorialClickable hc;

    // Internals
    private bool prevClickAllowed;

    // Publics
    public bool onOffOutlineHover;
    public bool onOffOutlineInteract;
    public OutlineRenderersMode outlineHoverMode = OutlineRenderersMode.All;
    public OutlineRenderersMode outlineInteractMode = OutlineRenderersMode.All;

    [Space(15)]
    public List<Renderer> customOutline = new List<Renderer>();
    public List<Renderer> customInteractOutline = new List<Renderer>();
    public int OutlineID = 0;
    /* OUTLINE ID INFORMATION
        0 - YELLOW - default
        1 - RED - error
        2 - WHITE - selected
        3 - GREEN - accepted
    */
    public List<CustomOutlineManager.Mode> OnWhichHandModeShouldBlockOutline; //If NumberOfHandMode says so it wont show outline
    public float OutlineAlphaCutoff;
    #endregion
    
    public virtual void Awake()
    {
        collider = GetComponent<Collider>();
        hc = GetComponent<HintorialClickable>();
    }
    #region Properties

    //off in every non transform based case (inside inventory, inside special objects etc.)
    public virtual bool ClickAllowed
    {
        // Without a collider the object reports not clickable, and setting the property does
        // nothing.
        get { return collider != null ? collider.enabled : false; }
        set
        {
            if (collider != null)
            {
                prevClickAllowed = collider.enabled;
                collider.enabled = value;
            }
        }
    }

    public bool IsHovered { get; private set; }

    /// <summary>
    /// True only for an IMovable whose attached movable is the one the player holds.
    /// </summary>
    public bool IsAttachedToMovableInHand
    {
        get
        {
            IMovable IM = this as IMovable;

            if (IM != null)
            {
                return (IM.AttachedMovable != null
                    && IM.AttachedMovable == Player.Me.ActiveMovable);
            }
            else return false;
        }
    }
    #endregion

    #region Methods

    protected bool shouldDisplayOnHover;

    #region Hover Window
    /// <summary>
    /// Empty by default; subclasses fill the hover window here.
    /// </summary>
    protected virtual void sendInfoToHoverWindow()
    {

    }

    protected void hideHoverWindow()
    {
        GUIKitchen.Me.hoverWindow.Hide(this);
        GUIKitchen.Me.tutorial.HideHover();
    }

    /// <summary>
    /// Sends the hover info once, on the first frame where summed deltaTime exceeds delay. It then
    /// idles every frame until shouldDisplayOnHover clears, and only then hides the window. With
    /// delay 0.5, the info appears once more than half a second of frames has passed.
    /// </summary>
    protected IEnumerator DisplayOnHover(float delay = 0)
    {
        float timePassed = 0;
        bool displayedAlready = false;

        while (shouldDisplayOnHover)
        {
            if (!displayedAlready)
            {
                timePassed += Time.deltaTime;

                if (timePassed > delay)
                {
                    sendInfoToHoverWindow();
                    displayedAlready = true;
                }
            }

            yield return null;
        }

        hideHoverWindow();
    }
    #endregion

    protected enum OutlineMode
    {
        Hover,
        Interact
    }

    public virtual void InteractOutline(bool active)
    {
        Outline(active, OutlineMode.Interact);
    }

    /// <summary>
    /// Reads the hover or interact settings, builds the renderer list for the chosen mode, then
    /// adds or removes outlines on each renderer's object.
    /// </summary>
    private void Outline(bool on, OutlineMode mode)
    {
        bool onOffOutline = mode == OutlineMode.Hover ? onOffOutlineHover : onOffOutlineInteract;

        OutlineRenderersMode outlineRendererMode = mode == OutlineMode.Hover ? outlineHoverMode : outlineInteractMode;

        List<Renderer> customRenderers = mode == OutlineMode.Hover ? customOutline : customInteractOutline;

        #region Renderers List Assignment

        List<Renderer> renderers = null;

        switch (outlineRendererMode)
        {
            case OutlineRenderersMode.All:

                // Child renderers plus the custom list with duplicates removed, so a custom
                // renderer that is also a child appears once.
                renderers = gameObject.GetComponentsInChildern<Renderer>();
                renderers.RemoveAll(rr => rr is ParticleSystemRenderer);
                renderers.AddRange(customRenderers);
                renderers = renderers.Distinct().ToList();


                break;
            case OutlineRenderersMode.ChildOnly:

                renderers = gameObject.GetComponentsInChildern<Renderer>();
                renderers.RemoveAll(rr => rr is ParticleSystemRenderer);
                break;

            case OutlineRenderersMode.ChildsNotCustom:

                renderers = gameObject.GetComponentsInChildern<Renderer>();
                renderers.RemoveAll(rr => rr is ParticleSystemRenderer);

                //We remove all important renderers from children outliner.
                //They will have their own
                foreach (Renderer r in customRenderers)
                    renderers.Remove(r);


                break;

            case OutlineRenderersMode.CustomNotChilds:

                // Copied so the removals below leave the serialized custom list unchanged.
                renderers = new List<Renderer>(customRenderers);

                //Childs already votes for thier owns outlines. No need to make new ones
                List<Renderer> tempChilds = gameObject.GetComponentsInChildern<Renderer>();

                foreach (Renderer r in tempChilds)
                    renderers.Remove(r);

                break;

            case OutlineRenderersMode.CustomOnly:

                // Uses the list itself rather than a copy; it is only read below.
                renderers = customRenderers;
                break;

            // None and any other value change nothing.
            default:
                return;
        }

        #endregion

        var matOutline = default(Material);

        var resultGameObjectList = new List<GameObject>();

        // An empty material slot for OutlineID logs an error and leaves every outline as it was.
        if (CustomOutlineManager.Me.Outlines[OutlineID] == null)
        {
            Debug.LogError("Outline with selected ID isn't attached to _CustomOutlineManager");
            return;
        }
        else
        {
            matOutline = CustomOutlineManager.Me.Outlines[OutlineID];
        }

        foreach (Renderer rd in renderers)
        {
            if (rd != null)
            {
                resultGameObjectList.Add(rd.gameObject);
            }
        }

        if (resultGameObjectList != null)
        {
            foreach (GameObject bgo in resultGameObjectList)
            {
                if (bgo == null) { continue; }
                // With the on/off flag set, outlines are not added; the renderer objects are
                // activated or deactivated instead.
                if (onOffOutline)
                {
                    bgo.SetActive(on);
                }
                else
                {
                    List<Outline> outline = bgo.GetComponents<Outline>().ToList();

                    // An outline is added only when the object has none, so repeated calls don't
                    // stack components; the camera's OutlineEffect alpha cutoff is updated at the
                    // same time.
                    if (on)
                    {
                        if (outline == null || outline.Count == 0)
                        {
                            Outline tempOutline = bgo.AddComponent<Outline>();
                            tempOutline.color = OutlineID;
                            cakeslice.OutlineEffect tempOutlineEffect = Camera.main.GetComponent<cakeslice.OutlineEffect>();
                            if (tempOutlineEffect != null)
                            {
                                tempOutlineEffect.alphaCutoff = OutlineAlphaCutoff;
                            }
                        }
                    }
                    else if (outline != null)
                    {
                        // Walks backward and destroys every Outline on the object, including ones
                        // added through the other outline mode.
                        for (int i = outline.Count - 1; i >= 0; i--)
                        {
                            Outline o = outline[i];
                            outline.Remove(outline[i]);
                            Destroy(o);
                        }
                    }
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Puts back the collider state saved by the last ClickAllowed set; before any set it is false,
    /// which disables the collider.
    /// </summary>
    public void RestoreClickAllowed()
    {
        ClickAllowed = prevClickAllowed;
    }

    #region Player Input Events

    // Player clicked this Clickable
    public virtual void OnLeftClick()
    {
    }

    // Player clicked this Clickable with AltClick
    public virtual void OnRightClick()
    {
    }

    // Player hold click 
    public virtual bool OnLeftHold()
    {
        //if leftHold completes this returs true
        return false;
    }

    // Player hold AltClick 
    public virtual bool OnRightHold()
    {
        //if leftHold completes this returs true
        return false;
    }

    // Mouse moved over or out
    public virtual void OnHover(bool over, bool beforeClick = false, bool LookForRange = true)
    {
        // A listed hand mode equal to the manager's current mode forces the outline off instead of
        // following the hover.
        if (OnWhichHandModeShouldBlockOutline != null)
        {
            foreach (var mode in OnWhichHandModeShouldBlockOutline)
            {
                if (mode == CustomOutlineManager.Me.CurrentMode)
                {
                    ShowOutline(false, false);
                    return;
                }
            }
        }

        ShowOutline(over, beforeClick);
    }

    public void ShowOutline(bool over = true, bool beforeClick = false)
    {
        // The outline changes only when the hover state changes, so repeated OnHover(true) calls
        // each frame don't rebuild outlines.
        if ((!IsHovered && over) || (IsHovered && !over))
        {
            Outline(over, OutlineMode.Hover);
        }
        IsHovered = over;
    }
    /// <summary>
    /// Skips the hover state check and leaves IsHovered unchanged, so the tutorial can force the
    /// hover outline on or off.
    /// </summary>
    public void ShowTutorialOutline(bool over)
    {
        Outline(over, OutlineMode.Hover);
    }


    // Mouse scroll was made
    public virtual bool OnScroll(bool next)
    {
        return false;
    }

    #endregion

    #region MovableRelated for tutorialMode
    /// <summary>
    /// Overlap-sphere search on the group pick-up layer around the movable. Matches must share its
    /// AssetId unless allTypes is set, and must be a ProductPart or FracturedDummyMovable.
    /// </summary>
    public List<IMovable> GetMovablesInRange(IMovable movable, float range, bool allTypes = false, bool includeSelf = true)
    {
        Vector3 position = movable.gameObject.transform.position;
        LayerMask levelToLookFor = ActionsManager.Me.groupPickUpLayer;
        Collider[] colliders = Physics.OverlapSphere(position, range, levelToLookFor);
        List<IMovable> neighbours = new List<IMovable>();

        foreach (Collider collider in colliders)
        {
            IMovable foundMovable = collider.gameObject.TryGetComponent<IMovable>();

            if (foundMovable != null)
            {
                if (foundMovable.AssetId == movable.AssetId || allTypes)
                {
                    // One movable can own several colliders, so the list is checked to keep each
                    // movable once.
                    if (!neighbours.Contains(foundMovable))
                    {
                        if (IsCorrectType(foundMovable))
                            neighbours.Add(foundMovable);
                    }
                }
            }
        }

        // Keeps only neighbours with the same owner; self is removed unless includeSelf is true.
        neighbours.RemoveAll(x => x == null || x.Owner != movable.Owner
        || (movable.UniqueId == x.UniqueId && !includeSelf));

        return neighbours;
    }

    /// <summary>
    /// Only these two movable kinds count as neighbours.
    /// </summary>
    bool IsCorrectType(IMovable movable)
    {
        return
            movable is ProductPart ||
            movable is FracturedDummyMovable;
    }

    #endregion
}
