/*
 * Cleaning sponge tool. While the player holds it, a ray from the screen centre decides whether a
 * clean context is available, and an alt-click runs the sponge's context strategy. While the
 * context controller's current movable is this sponge, a short ray below it clears paint. It also
 * builds a full-clean value along the path traced on one object.
 */
using UnityEngine;

public class Sponge : MovableTool
{

    // INTERNALS
    RaycastHit _hit;
    RaycastHit _hit2;

    [HeaderAttribute("Sponge")]
    public int LayerMask;
    public LayerMask lm;
    public MovableTool mt;
    public ParticleSystem CleanParticle;
    public BrushData ClearBrush;
    public bool InHand;
    public ContextObjectData _context;
    public ProductGroup productGroup;
    public float CleanRange = 0.1f;
    public float FullCleanValue;
    public float TargetValueToFullClean = 1f;
    public float SpongeContextRange = 0.3f;
    GameObject lastCleaned;
    Vector3 lastHitPoint;

    public bool IsCleanContextAvailable { get; private set; }


    [ContextMenu("Get Mask")]
    void Refresh()
    {
        Debug.Log(lm.value);
    }

    public override void OnLeftClick()
    {
        // Base click handling is skipped only when a sponge is already in hand; picking up also
        // needs an empty hand and the school ability.
        if (!(Player.Me.ActiveMovable is Sponge))
        {
            base.OnLeftClick();
        }
        if (Player.Me.ActiveMovable == null && Player.Me.HasAbilityForSchool(PlayerActionAbility.PickUpTools))
        {
            ActionsManager.Me.Pick(GetComponent<MovableTool>(), null, null, true, true);
        }
    }

    public override void OnHover(bool over, bool beforeClick, bool LookForRange = true)
    {
        base.OnHover(over, beforeClick, LookForRange);
        if (mt == null) { mt = GetComponent<MovableTool>(); }
        if (mt == null)
        {
            mt.OnHover(over, beforeClick, LookForRange);
        }
    }

    public override void Update()
    {
        base.Update();

        if (Player.Me.ActiveMovable != null && Player.Me.ActiveMovable.gameObject == this.gameObject)
        {
            // The ray starts at the screen centre and reaches only SpongeContextRange, 0.3 by
            // default.
            bool rayResult = Physics.Raycast(Camera.main.ScreenPointToRay(new Vector2(Screen.width / 2, Screen.height / 2)), out _hit, SpongeContextRange, (int)PaintManager.Me.PaintLayers);
            IsCleanContextAvailable = rayResult;

            if (!GameManager.Paused && JoyfulInput.GetButtonDown("AltClick", InputLibraryType.BOTH) && rayResult)
            {
                if (_context == null) { _context = gameObject.GetComponent<ContextObjectData>(); }
                ContextStrategyController.Me.Execute(_context, _context);
            }
        }

        if (ContextStrategyController.Me.CurrentMovable != null && ContextStrategyController.Me.CurrentMovable == this)
        {
            // Clean controlls
            if (Physics.Raycast(this.transform.position + this.transform.up * 0.01f, -transform.up, out _hit, CleanRange, (int)PaintManager.Me.PaintLayers))
            {
                PaintManager.Me.Paint(_hit, ClearBrush, this.transform.position, this.transform.forward);
                FullCleanChecker();
            }
            else
            {
                FullCleanValue = 0;
            }
        }

    }

    /// <summary>
    /// While the same object is hit, adds fixedDeltaTime times the distance between consecutive hit
    /// points; a different object resets it. It wraps to zero once above TargetValueToFullClean,
    /// and the first hit only records the object. Moving 0.5 at a 0.02 step adds 0.01.
    /// </summary>
    private void FullCleanChecker()
    {
        if (lastCleaned == null)
        {
            lastCleaned = _hit.transform.gameObject;
            return;
        }
        else if (_hit.transform.gameObject == lastCleaned)
        {
            FullCleanValue += Time.fixedDeltaTime * Vector3.Distance(lastHitPoint, _hit.point);
        }
        else
        {
            FullCleanValue = 0f;
        }

        if (FullCleanValue > TargetValueToFullClean)
        {
            FullCleanValue = 0f;
        }

        lastCleaned = _hit.transform.gameObject;
        lastHitPoint = _hit.point;
    }

    /// <summary>
    /// Clears all paint data on the object from the last stored hit; _hit is written by both the
    /// context ray and the cleaning ray.
    /// </summary>
    public void FullCleanOnStandUnderSponge()
    {
        // CODE BELOW IS HACK LENGTHENING FUNCTIONALITY. 
        if (_hit.transform.gameObject.GetComponent<PaintData>() != null)
        {
            _hit.transform.gameObject.GetComponent<PaintData>().Clear();
        }
    }

}
