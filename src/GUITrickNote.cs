/*
 * Pickable note pages that keep track of which note IDs the player has discarded, using static
 * lists shared by every instance. Picking a note up disables player movement, pauses time and
 * makes it the PickedNote. While it is held, left click drops it and right click discards it,
 * recording its trick_id and hiding it. Notes whose ID is already in the discarded list hide
 * themselves in Awake, and SetListOfDiscarded and ShowAll update every live note. TrickNotesSave
 * carries the discarded list for saving and reapplies it after load.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Serialization;
using LanleTix;

public class GUITrickNote : Page
{
	public string trick_id;

    /// <summary>
    /// Holds every awake instance, each removed again on destroy; the static methods iterate it.
    /// </summary>
    private static List<GUITrickNote> all = new List<GUITrickNote>();

	/// <summary>
	/// Static, so the recorded IDs outlive individual notes, and a note that awakes later with a
	/// listed ID hides itself.
	/// </summary>
	private static List<string> discarded = new List<string>();
    
	public static GUITrickNote PickedNote { get; private set; }

    public class TrickNotesSave : ISaveable
    {
        public List<string> discarded;

        public void AfterLoad()
        {
            GUITrickNote.SetListOfDiscarded(discarded);
        }

        public void BeforeSave()
        {
        }

        /// <summary>
        /// Carries no binary payload: returns false with int.MinValue as id and null data.
        /// </summary>
        public bool BinaryData(out int id, out byte[] data)
        {
            id = int.MinValue;
            data = null;
            return false;
        }

        public void DeserializeBinary(Dictionary<int, byte[]> data)
        {
        }
    }

    protected override void CallPagePickFromPlayer()
    {
        Player.Me.PickPage(this, Player.Me.centerHand);
    }

    public override void Awake()
    {
        base.Awake();

        all.Add(this);

        if (discarded.Contains(trick_id))
            Hide();
    }

    void OnDestroy()
    {
        all.Remove(this);
    }

    public override void OnLeftClick()
    {
        // Clicking the note that is already held does nothing here; Update handles dropping it.
        if (PickedNote != this)
        {
            base.OnLeftClick();
            MasterAudio.PlaySound("StickyNote", 1.0f, null, 0.0f, "SFX_Stickynote_OnOff");
        }
    }

    public override void OnPickEnd()
    {
        base.OnPickEnd();
        Singleton<KitchenInput>.Me.PlayerMovementEnabled = false;
        PickedNote = this;
        Singleton<GameManager>.Me.PauseTime();

        StartCoroutine(RemoveOutline());
    }

    private IEnumerator RemoveOutline()
    {
        // Waits for two end-of-frame points before clearing the hover highlight.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        OnHover(false, beforeClick: false, LookForRange: true);
    }

    public override void OnDropStart()
    {
        base.OnDropStart();
        Singleton<KitchenInput>.Me.PlayerMovementEnabled = true;
        PickedNote = null;
        Singleton<GameManager>.Me.UnpauseTime();
    }

    public override void Update()
    {
        base.Update();

        if (PickedNote == this)
        {
            if (JoyfulInput.GetButtonDown("LeftClick", InputLibraryType.BOTH))
                Player.Me.DropPage(this);
            else if (JoyfulInput.GetButtonDown("RightClick", InputLibraryType.BOTH))
                Discard();
        }
    }

    private void Discard()
    {
        // The drop time is shortened to 0.1 for the discard, and the callback passed to DropPage
        // restores the saved value. Hide is invoked after 0.06 seconds.
        float tempDropTime = dropTime;
        dropTime = 0.1f;
        discarded.Add(trick_id);
        Player.Me.DropPage(this, () => dropTime = tempDropTime);
        Invoke("Hide", 0.06f);
        MasterAudio.PlaySound("StickyNote", 1.0f, null, 0.0f, "SFX_Stickynote_Discard");
    }
    
    private void Hide()
    {
        gameObject.SetActive(false);
    }

    private void Show()
    {
        gameObject.SetActive(true);
        // Show also turns the collider on, while Hide never changes it.
        GetComponent<Collider>().enabled = true;
    }

    private void SetShown(bool shown)
    {
        if (shown)
            Show();
        else
            Hide();
    }

    /// <summary>
    /// Clears every discard, reactivates each live note and returns it to its backup state
    /// immediately.
    /// </summary>
    public static void ShowAll()
    {
        discarded.Clear();
        
        foreach (GUITrickNote tn in all)
        {
            tn.Show();
            tn.RestoreToBackupImmediate();
        }
    }
    
    /// <summary>
    /// Drops the held note, if there is one.
    /// </summary>
    public static void NextDay()
    {
        if (PickedNote)
            Player.Me.DropPage(PickedNote);
    }

    /// <summary>
    /// Stores the given list reference itself, then shows or hides each live note by whether its ID
    /// is in the list.
    /// </summary>
    public static void SetListOfDiscarded(List<string> list)
    {
        discarded = list;
        foreach (GUITrickNote tn in all)
        {
            tn.SetShown(!discarded.Contains(tn.trick_id));
        }
    }

    public static List<string> GetListOfDiscarded()
    {
        return discarded.Clone();
    }

    public static TrickNotesSave SaveYourselves()
    {
        return new TrickNotesSave()
        {
            discarded = GetListOfDiscarded(),
        };
    }
}
