/*
 * Bankruptcy variant of the timed animation that registers a static instance, starts hidden and
 * plays a sound when it appears.
 */
using DarkTonic.MasterAudio;

public class BankruptAnimation : BWAnimation
{
    public static BankruptAnimation Me { get; private set; }

    private void Awake()
    {
        Me = this;
        gameObject.SetActive(false);
    }

    public override void Appear(System.Action onComplete = null)
    {
        base.Appear(onComplete);
        MasterAudio.PlaySoundAndForget("Bankrupt");
    }
}
