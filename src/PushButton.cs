/*
 * A clickable button that slides along its local X axis and back while playing a mixer sound, then
 * fires its UnityEvent. Clicks are ignored while the slide is still running. Start runs the slide
 * once when the button is created.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using LanleTix;

public class PushButton : Clickable, SoundGenerator
{
    private enum TypeOfPushButton
    {
        MixerOff,
        MixerOn,
    }
    [Header("PushButton")]
    public float MovePivot;
    /// <summary>
    /// The total press duration: half of it moves inward and half moves back; at 0.2 each half is
    /// 0.1 s.
    /// </summary>
    public float Time = 0.2f;
    bool underChange = false;
    public UnityEngine.Events.UnityEvent OnClick;
    [SerializeField]
    private TypeOfPushButton currentTypeButton;
    void Start()
    {
        StartCoroutine(ClickAnimation());
    }
    public override void OnLeftClick()
    {
        // The guard is set for the whole slide, so a second click during those 0.2 s does nothing.
        if (underChange == true)
        {
            return;
        }
        StartCoroutine(ClickAnimation());
        // The event fires at the start of the press, not after the animation finishes.
        OnClick.Invoke();
    }

    private IEnumerator ClickAnimation()
    {
        underChange = true;
        PlaySound();

        this.transform.DOLocalMoveX(transform.localPosition.x - MovePivot, Time / 2);
        yield return new WaitForSeconds(Time / 2f);
        // The return tween reads localPosition after the first half has elapsed, so it adds
        // MovePivot back from the pressed spot.
        this.transform.DOLocalMoveX(transform.localPosition.x + MovePivot, Time / 2f);
        yield return new WaitForSeconds(Time / 2f);
        underChange = false;
    }

    public void PlaySound()
    {
        // Only the two mixer types make a sound; any other value stays silent.
        switch (currentTypeButton)
        {
            case TypeOfPushButton.MixerOn:
                DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("Mixer", this.transform, 1, null, 0f, "SFX_Mixer_ON");
                break;
            case TypeOfPushButton.MixerOff:
                DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("Mixer", this.transform, 1, null, 0f, "SFX_Mixer_OFF");
                break;
            default:
                break;
        }
    }
}
