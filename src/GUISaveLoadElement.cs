/*
 * One row of the save/load list. SetData fills the name, date, thumbnail and stats, and stores the
 * click callback; Click hands this row to that callback. The Previous and Next setters link rows
 * into a chain and copy that chain into the Selectable's up/down navigation, so a pad or keyboard
 * moves between neighbouring rows. FileName is read back from the name label, so it is whatever
 * name SetData was given.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Selectable))]
public class GUISaveLoadElement : IndexedGameObject
{
	[SerializeField]
	private Text nameText;

	[SerializeField]
	private Text dateText;

	[SerializeField]
	private Text dataText;

	[SerializeField]
	private RawImage saveImage;

	[SerializeField]
	private Image fameStarsMask;

	public DateTime Date;

    private string filePathWithoutExtension;

    private Action<GUISaveLoadElement> onClick;

	[SerializeField]
	private SelectedDeselectedSpriteSwitcher switcher;

	public string FileName { get { return nameText.text; } }

	public string FilePath { get { return filePathWithoutExtension; } }

	private GUISaveLoadElement _prev;

	public GUISaveLoadElement Previous
	{
		get { return _prev; }
		set
		{
			_prev = value;
			// Navigation is a struct, so it is copied, edited and assigned back; editing the copy
			// alone would leave the Selectable unchanged.
			var nav = GetComponent<Selectable>().navigation;
			nav.selectOnUp = value;
			GetComponent<Selectable>().navigation = nav;
		}
	}

	private GUISaveLoadElement _next;

	public GUISaveLoadElement Next
	{
		get { return _next; }
		set
		{
			_next = value;
			var nav = GetComponent<Selectable>().navigation;
			nav.selectOnDown = value;
			GetComponent<Selectable>().navigation = nav;
		}
	}

	// If date is set to the min value, the date wont be given
	public void SetData(string name, string path, DateTime date, Texture2D pic, int index, Action<GUISaveLoadElement> onClick)
    {
		Date = date;
        filePathWithoutExtension = path;
		saveImage.texture = pic;
        saveImage.enabled = pic != null;
        Index = index;
        nameText.text = name;
        // DateTime.MinValue marks a row with no date, like the "new save" row that GUISaveLoad
        // builds with index -1.
        if (Date == DateTime.MinValue)
        {
            dateText.text = string.Empty;
        }
        else
        {
            dateText.text = Localization.Get("displ_SaveTime") + Date.ToString(@"d MMM yyyy, HH:mm", CultureInfo.CurrentCulture);
        }
        // Stats are looked up by display name. When there is no thumbnail, the stats text is
        // hidden and the stars mask keeps whatever fill it had.
        SaveSheet.Thumbnail ss = SaveLoadManager.Me.GetThumbnail(name);
        dataText.gameObject.SetActive(ss != null);
        if (ss != null)
        {
            // The stored day is shown plus one, so day 0 reads as 1; day time keeps two decimals
            // and money is rounded to a whole number.
            dataText.text = Localization.Get("save_daynumber") + " " + (ss.day + 1) + "   " + Localization.Get("displ_Time") + " " + ss.dayTime.ToString("F2") + "   " + Localization.Get("displ_Balance") + " " + ss.money.ToString("F0");
            // Each fame level fills a fifth of the mask: level 3 gives 0.6 and level 5 fills it.
            fameStarsMask.fillAmount = ss.fameLevel * 0.2f;
        }
        this.onClick = onClick;
    }

	public void Click()
	{
		if (onClick != null)
			onClick(this);
	}

	public void SetSelected(bool selected)
	{
		switcher.SetSelected(selected);
	}

    /// <summary>
    /// This conversion lets a row be assigned wherever a Selectable is expected, as the navigation
    /// setters above do with value.
    /// </summary>
    public static implicit operator Selectable(GUISaveLoadElement i)
    {
		return i.GetComponent<Selectable>();
    }
}
