/*
 * Swaps the Image between two sprites and toggles two lists of GameObjects to match a selected or
 * deselected state. SetSelected filters each request through MustBeActiveToBeSelected and locked.
 * Select and Deselect apply a state directly and fetch the Image themselves if they run before
 * Start.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Switches an object's sprite between "selected" (even if it's not actually selected) and "deselected" (and vice versa).
/// </summary>
[RequireComponent(typeof(Image))]
public class SelectedDeselectedSpriteSwitcher : MonoBehaviour {
	private Image targetImage;

	public Sprite deselectedSprite;

	public Sprite selectedSprite;

    /// <summary>
    /// Blocks SetSelected only; direct calls to Select or Deselect still apply.
    /// </summary>
    public bool locked;

	public GameObject MustBeActiveToBeSelected;

	public List<GameObject> ObjectsActiveAtSelect = new List<GameObject>();

	public List<GameObject> ObjectsActiveAtDeselect = new List<GameObject>();

	void Start () {
		GetImage();
	}

    public void SetSelected(bool selected)
    {
		// When set, selecting also needs this object to be active in the hierarchy; leaving it
		// unset adds no condition.
		if (MustBeActiveToBeSelected)
		{
			selected = selected && MustBeActiveToBeSelected.activeInHierarchy;

		}

        if (locked) return;
        if (selected)
            Select();
        else
            Deselect();
    }

    public void Select()
	{
		if (!targetImage) GetImage();
		// A missing sprite leaves the current sprite in place, but the object lists still switch.
		if (selectedSprite) targetImage.sprite = selectedSprite;
		SwitchAdditionalObjects(true);
	}

	private void GetImage() {
		targetImage = GetComponent<Image>();
	}

    public void Deselect()
	{
		if (!targetImage) GetImage();
		if (deselectedSprite) targetImage.sprite = deselectedSprite;
		SwitchAdditionalObjects(false);
	}

	/// <summary>
	/// An object listed in both lists ends up in the state the second loop sets, which is the
	/// opposite of selected.
	/// </summary>
	private void SwitchAdditionalObjects(bool selected)
	{
		foreach (GameObject obj in ObjectsActiveAtSelect)
		{
			obj.SetActive(selected);
		}
		foreach (GameObject obj in ObjectsActiveAtDeselect)
		{
			obj.SetActive(!selected);
		}
	}
}
