using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A GUI element that can be shown and hidden when everything else works.
/// </summary>
public abstract class GUIGenericWindow : MonoBehaviour
{
    /// <summary>
    /// Active window is a window that is open to the point of blocking kitchen stuff.
    /// </summary>
    public static List<GUIGenericWindow> activeWindows = new List<GUIGenericWindow>();

    /// <summary>
    /// If true - kitchen will be fully blocked while the window is open.
    /// </summary>
    public bool blockInput;

    /// <summary>
    /// Selectable that will be selected when the window appears. Null is OK.
    /// </summary>
    public Selectable selectOnOpen;
    private CanvasGroup cvGroup;
    /// <summary>
    /// Position to translate to if we're supposed to open it moved. It's better to define it as an Inspector offset
    /// instead of rememberable vector3 so that it can be used globally.
    /// </summary>
    public Vector3 moveInOffset;
    /// <summary>
    /// Position to translate to if we're supposed to close it moved.
    /// </summary>
    public Vector3 moveOutOffset;
    /// <summary>
    /// Time of the fade.
    /// </summary>
    public float fadeInTime;
    /// <summary>
    /// Controls if should fade in or just show.
    /// </summary>
    public bool FadeIn;
    /// <summary>
    /// Controls if should fade out or just hide.
    /// </summary>
    public bool FadeOut;
    /// <summary>
    /// Controls if should show and move in with offset.
    /// </summary>
    public bool MoveFadeIn;
    /// <summary>
    /// Controls if should hide and move.
    /// </summary>
    public bool MoveFadeOut;


    private Vector3 windowStartingPosition;

    /// <summary>
    /// Created on first access if the GameObject has none, so this never returns null and the fade
    /// code can always write alpha.
    /// </summary>
    public CanvasGroup CanvasGroup
    {
        get
        {
            if (cvGroup == null) 
            {
                cvGroup = GetComponent<CanvasGroup>();
                if (cvGroup == null)
                    cvGroup = gameObject.AddComponent<CanvasGroup>();
            }

            return cvGroup;
        }
    }

    public virtual bool CanBeShown => true;

    /// <summary>
    /// Either kind of fade-in means a coroutine runs and the window is not fully visible at once.
    /// </summary>
    private bool ShouldFadeIn => FadeIn || MoveFadeIn;
    private bool ShouldFadeOut => FadeOut || MoveFadeOut;

    /// <summary>
    /// Is window fully visible, not fading or just hidden.
    /// </summary>
    public bool FullyVisible
    {
        get
        {
            bool result = gameObject.activeInHierarchy;

            if (CanvasGroup != null)
                result &= CanvasGroup.alpha == 1f;

            return result;
        }
    }

    /// <summary>
    /// Input counts as blocked by the screen GUI, a busy checkout tablet, or any registered window
    /// with blockInput; windows without it register but never block on their own.
    /// </summary>
    public static bool AnyWindowActive => 
        ScreenGUI.Me.IsActive || 
        !CheckoutStandTablet.Idle || 
        activeWindows.Any(gw => gw.blockInput);

    public bool IsActive => activeWindows.Contains(this);

    /// <summary>
    /// Function that opens the window and fades it in if that is needed.
    /// </summary>
    public virtual void OpenWindow()
    {
        if (!CanBeShown)
            return;

        // Remembered on every open so the move-in tween and the close path return to this spot,
        // not to an offset one.
        windowStartingPosition = transform.localPosition;

        // Only a plain alpha fade starts at 0; a move-only fade-in shows at full alpha while
        // sliding.
        CanvasGroup.alpha = FadeIn ? 0 : 1;

        // The list is static and shared by all windows, so duplicates are kept out to let one
        // removal in HideWindow clear it.
        if (!activeWindows.Contains(this))
            activeWindows.Add(this);

        CheckCursor();

        if (selectOnOpen != null && selectOnOpen.IsActive())
            selectOnOpen.Select();

        // Run on CoroutineManager rather than this object, since a coroutine on an inactive
        // GameObject cannot start.
        if (ShouldFadeIn)
            CoroutineManager.Me.StartCoroutine(ShowWindowWithAlphaFadeIn());

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the window.
    /// </summary>
    public virtual void HideWindow()
    {
        gameObject.SetActive(false);

        if (activeWindows.Contains(this))
            activeWindows.Remove(this);

        CheckCursor();
    }

    /// <summary>
    /// Closes the window, fading it out if needed.
    /// </summary>
    public virtual void CloseWindow()
    {
        // A close asked for during a fade-in is ignored, so the window cannot be hidden half-faded
        // with its start position unrestored.
        if (ShouldFadeIn && !FullyVisible)
            return;

        if (ShouldFadeOut)
            CoroutineManager.Me.StartCoroutine(CloseWindowWithAlphaFadeOut());
        else
            HideWindow();
    }

    /// <summary>
    /// If any window is active, shows the cursor, hides it otherwise.
    /// </summary>
    public static void CheckCursor()
    {
        // With a joystick the cursor is left as it is while windows are open; once none are, it is
        // locked and hidden regardless of input device.
        if (AnyWindowActive && !JoyfulInput.IsJoystickControl)
        {
            if (KitchenInput.Me.CursorLocked)
                KitchenInput.Me.CursorLocked = false;

            if (!KitchenInput.Me.CursorVisible)
                KitchenInput.Me.CursorVisible = true;
        }

        if (!AnyWindowActive)
        {
            if (!KitchenInput.Me.CursorLocked)
                KitchenInput.Me.CursorLocked = true;

            if (KitchenInput.Me.CursorVisible)
                KitchenInput.Me.CursorVisible = false;
        }
    }

    public static bool SelectedObjectIsAChildOf<T>()
    {
        return GUIKitchen.Me.eventSystem && GUIKitchen.Me.eventSystem.currentSelectedGameObject && GUIKitchen.Me.eventSystem.currentSelectedGameObject.GetComponentInParent<T>() != null;
    }

    public static bool SelectedObjectHasComponent<T>()
    {
        return GUIKitchen.Me.eventSystem && GUIKitchen.Me.eventSystem.currentSelectedGameObject && GUIKitchen.Me.eventSystem.currentSelectedGameObject.GetComponent<T>() != null;
    }

    /// <summary>
    /// Function used in OpenWindow to fade the window in.
    /// </summary>
    protected IEnumerator ShowWindowWithAlphaFadeIn()
    {
        // Not interactable until the fade ends, so clicks during the animation are dropped.
        CanvasGroup.interactable = false;

        if (MoveFadeIn)
        {
            transform.localPosition = transform.localPosition + moveInOffset;
            transform.DOLocalMove(windowStartingPosition, fadeInTime);
        }

        if (FadeIn)
            while (CanvasGroup.alpha < 1)
            {
                // Unscaled time keeps the fade running while the game is paused; fadeInTime of 0
                // makes the step infinite and finishes in one frame.
                CanvasGroup.alpha += Time.unscaledDeltaTime / fadeInTime;
                yield return null;
            }

        CanvasGroup.interactable = true;
    }

    /// <summary>
    /// Function used in CloseWindow to fade the window out.
    /// </summary>
    protected IEnumerator CloseWindowWithAlphaFadeOut()
    {
        CanvasGroup.interactable = false;
        // One frame passes before anything moves, after interactable is already off.
        yield return null;
        
        DG.Tweening.Tweener tw = null;

        if (MoveFadeOut)
            tw = transform.DOLocalMove(transform.localPosition + moveOutOffset, fadeInTime);

        if (FadeOut)
        {
            while (CanvasGroup.alpha > 0)
            {
                CanvasGroup.alpha -= Time.unscaledDeltaTime / fadeInTime;
                yield return null;
            }
        }

        // The move tween is stopped where it is, without jumping to its end, before the position
        // reset below.
        if (tw != null)
            tw.Kill(false);

        yield return null;
        // Resetting after hiding the visuals puts the window back in place for the next
        // OpenWindow.
        transform.localPosition = windowStartingPosition;

        HideWindow();
    }
}
