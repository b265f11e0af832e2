/*
 * Manages one row of order icons, holding up to 3 icons, or 4 in a family row. Each new icon goes
 * to the front of the grid and slides into place through its GUIContentMover. When the row is
 * inactive, icons are parented at once and Update snaps the movers on the next active frame.
 * Family rows also refresh every icon's borders and progress from the first recipe's timer and
 * compute an outline position from the icon layout.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LanleTix;
using Random = UnityEngine.Random;


public class TVUIOrdersGroup : MonoBehaviour
{
    [SerializeField] Transform gridParent;
    GridLayoutGroup gridLayout;
    ContentSizeFitter contentFitter;
    /// <summary>
    /// Set while movers may be mid-move without a chance to animate; Update consumes it by calling
    /// FixMovers.
    /// </summary>
    bool changedInactive;


    bool ContentFitterActive
    {
        get { return contentFitter.enabled; }
        set
        {
            if (contentFitter.enabled == value) return;

            contentFitter.enabled = value;
            if (contentFitter.enabled)
                CoroutineManager.Me.StartWaitForSeconds(SaveAndDisableContentFitter, 0.1f);
        }
    }

    int familyGroupId = -1;
    [SerializeField] List<TVUIOrderIcon> orderIcons = new List<TVUIOrderIcon>();
    Recipe firstRecipe;

    public bool IsFamilyGroup { get; private set; }
    public int FamilyGrouId
    {
        get
        {
            return familyGroupId;
        }
        private set
        {
            familyGroupId = value;
        }
    }


    #region Perk HighLights
    /// <summary>
    /// Turning on skips icons whose recipe is in overtime, so those are not outlined; turning off
    /// clears every icon.
    /// </summary>
    public void TriggerHighlights(bool v)
    {
        if (v)
        {
            foreach (var group in orderIcons)
            {
                if (!group.recipe.IsInOvertime) group.TriggerOutline(true);
            }
        }
        else
        {
            foreach (var group in orderIcons)
            {
                group.TriggerOutline(false);
            }
        }
    }
    #endregion

    public int OrdersCount => orderIcons.Count;
    /// <summary>
    /// Starts at int.MaxValue so the first UpdateTime call always refreshes borders and progress.
    /// </summary>
    int lastTime = int.MaxValue;

    public bool IsOpen
    {
        get
        {
            return IsFamilyGroup ? OrdersCount < 4 : OrdersCount < 3;
        }
    }
    private void Awake()
    {
        gridLayout = gridParent.GetComponent<GridLayoutGroup>();
        contentFitter = gridParent.GetComponent<ContentSizeFitter>();
    }

    /// <summary>
    /// The family branch indexes the last icon, so it needs at least one icon; the owner destroys
    /// rows that reach zero.
    /// </summary>
    private void Update()
    {
        if (changedInactive)
        {
            changedInactive = false;
            FixMovers();
        }
        if (!IsFamilyGroup) return;

        UpdateTime();
        
        if (orderIcons[OrdersCount - 1].contentMover.enabled)
        {
            UpdateFamilyOutlinePosition();
        }
    }

    void OnEnable()
    {
        if (CoroutineManager.Me)
        {
            ContentFitterActive = true;
        }
    }

    public void AnimateAll()
    {
        orderIcons.ForEach(d => d.anim.StartAnimation());
    }
    public void StopAnimate()
    {
        orderIcons.ForEach(d => d.anim.StopAnimation());
    }

    /// <summary>
    /// Existing movers are collected before the new icon is added to orderIcons, so the new icon is
    /// not in the list passed to InitFirstTime.
    /// </summary>
    public void AddOrder(TVUIOrderIcon order)
    {
        List<GUIContentMover> existingContents;
        if (gameObject.activeInHierarchy)
        {
            existingContents = ReInitExistingContents();
        }
        else existingContents = null;

        orderIcons.Add(order);

        if (!gameObject.activeInHierarchy) 
        {
            changedInactive = true;
            SetIconContentImmediate(order);
        }
        else SetIconContent(order, existingContents);

        ContentFitterActive = true;
    }

    /// <summary>
    /// Removes only the first icon with that recipe, and returning right after the removal keeps
    /// the foreach from advancing over the changed list. Returns false when the recipe is absent.
    /// </summary>
    public bool RemoveOrder(Recipe recipe)
    {
        foreach(TVUIOrderIcon icon in orderIcons)
        {

            if (icon.recipe == recipe)
            {

                RemoveOrderIcon(icon);
                return true;
            }
        }
        return false;
    }

    void RemoveOrderIcon(TVUIOrderIcon icon)
    {
        orderIcons.Remove(icon);
        Destroy(icon.gameObject);
    }

    List<GUIContentMover> ReInitExistingContents()
    {
        List<GUIContentMover> res = new List<GUIContentMover>();
        foreach (TVUIOrderIcon icon in orderIcons)
        {
            if (!icon.contentMover.preEnabled) icon.contentMover.InitNextTime(gridParent, icon.transform);
            res.Add(icon.contentMover);
        }
        return res;
    }
    /// <summary>
    /// The mover is hidden and pre-enabled now and shown only next frame, after the grid has placed
    /// the icon; if the row went inactive in between, EndMove snaps it instead. The OrdersCount
    /// passed here already includes the new icon.
    /// </summary>
    void SetIconContent(TVUIOrderIcon icon, List<GUIContentMover> existingContents)
    {
        icon.contentMover.gameObject.SetActive(false);
        icon.transform.SetParent(gridParent, false);
        icon.transform.SetSiblingIndex(0);
        
        icon.contentMover.PreEnable();
        CoroutineManager.Me.StartWaitForNextFrame(() =>
        {
            icon.contentMover.gameObject.SetActive(true);
            if (gameObject.activeInHierarchy)
            {
                icon.contentMover.InitFirstTime(existingContents, gridParent, OrdersCount);
            }
            else icon.contentMover.EndMove();
        });
    }
    void SetIconContentImmediate(TVUIOrderIcon icon)
    {
        icon.transform.SetParent(gridParent, false);
        icon.transform.SetSiblingIndex(0);
    }

    /// <summary>
    /// t is the fraction of estimated time left: estimated 60 and current 15 give 0.75, and current
    /// 75 gives -0.25. Borders and progress refresh only when the truncated RemainingTime changes,
    /// but the below-zero sprite updates every frame while t is negative.
    /// </summary>
    private void UpdateTime()
    {
        float t = (firstRecipe.estimatedTime - firstRecipe.currentTime) / firstRecipe.estimatedTime;

        int minutes = (int)firstRecipe.RemainingTime;
        if (minutes != lastTime)
        {
            for (int i = 0; i < OrdersCount; i++)
            {
                orderIcons[i].SetBordersByProgress(t);
                orderIcons[i].SetProgress(t);
            }
            lastTime = minutes;
        }

        if (t < 0)
        {
            for (int i = 0; i < OrdersCount; i++)
            {
                orderIcons[i].UpdateSubzeroSprite(firstRecipe.RemainingTime);
            }
        }
    }
    

    /// <summary>
    /// Odd counts use the middle icon's x, for example index 1 of 3; even counts average the first
    /// and last icons, for example indices 0 and 3 of 4. An icon's mover position is used while the
    /// mover is enabled, otherwise the icon's own position; the grid's left padding is then added.
    /// </summary>
    void UpdateFamilyOutlinePosition()
    {
        Vector3 pos;

        if (OrdersCount % 2 == 1)
        {
            pos = orderIcons[(OrdersCount - 1) / 2].contentMover.enabled ?
                orderIcons[(OrdersCount - 1) / 2].contentMover.transform.localPosition:
                orderIcons[(OrdersCount - 1) / 2].transform.localPosition;
            
            pos.y = 0;
            pos.z = 0;
        }
        else
        {
            pos = orderIcons[0].contentMover.enabled ?
                orderIcons[0].contentMover.transform.localPosition : 
                orderIcons[0].transform.localPosition;
            pos += orderIcons[OrdersCount - 1].contentMover.enabled ?
                orderIcons[OrdersCount - 1].contentMover.transform.localPosition : 
                orderIcons[OrdersCount - 1].transform.localPosition;
            pos *= 0.5f;
        }

        pos.x += gridLayout.padding.left;
    }
    public void FixMovers()
    {
        foreach (TVUIOrderIcon o in orderIcons)
        {
            o.contentMover.EndMove();
        }
        Canvas.ForceUpdateCanvases();
    }

    /// <summary>
    /// Only ever sets the flag; Update is what clears it.
    /// </summary>
    public void CheckIfGroupIsStill()
    {
        foreach (TVUIOrderIcon o in orderIcons)
        {
            if (o.contentMover.enabled)
            {
                changedInactive = true;
            }
        }
    }

    void SaveAndDisableContentFitter()
    {
        Vector2 size = ((RectTransform)contentFitter.transform).sizeDelta;
        ContentFitterActive = false;
        ((RectTransform)contentFitter.transform).sizeDelta = size;
    }
}
