/*
 * Category tab for photo mode. A click asks GUIPhotoMode to show the category PickedID, and
 * SetSelected tints its text and image.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class GUICategoryAtPhotoModeButton : MonoBehaviour
{
	public int PickedID;

	public GUIPhotoMode photoMode;
	private Text text;
	[SerializeField] private Image image;
	private Button button;
	public Color highlightedColor = new Color(0.8f,0.8f,0.8f,1f);

	void Awake()
	{
		button = GetComponent<Button>();
		button.onClick.AddListener( () => 
		                           { 
			photoMode.ShowCategory(PickedID);
		});

		text = GetComponentInChildren<Text>();
		
		// GetComponentInChildren also checks this object, and the fallback runs only when there is
		// no Text and no assigned image.
		if (text == null && image == null)
			image = GetComponentInChildren<Image>();

	}

	public void SetSelected(bool selected)
	{
		// Unselected tabs return to white.
		if (image)
			image.color = selected ? highlightedColor : Color.white;

		if (text)
			text.color = selected ? highlightedColor : Color.white;
	}
}
