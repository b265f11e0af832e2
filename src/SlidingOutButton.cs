/*
 * Slides a picture between a rest y and an out y. Update pushes a 0..1 progress up while the
 * pointer hovers or the button is highlighted, and down otherwise. It then places the picture by
 * interpolation and fades the shadow. SetHighlighted swaps the sprite and keeps the picture out,
 * while Highlight only toggles the tutorial marker.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Button that slides out from some position.
/// </summary>
public class SlidingOutButton : MonoBehaviour, IHighlightable
{
	public Sprite standardSprite;

	public Sprite highlightedSprite;

	public float standardY;

	public float slidedOutY;

	[SerializeField]
	private RectTransform movingPic;

	[SerializeField]
	private Image movingPicPic;

	[SerializeField]
	private Image shadowPic;

	public UnityEvent onClick;

	public bool Highlighted { get; private set; }
	public GameObject tutorialHighlight;
	private float slideoutPercentage;

	private bool hovered;

	public void OnPointerEnter()
	{
		hovered = true;
	}

	public void OnPointerExit()
	{
		hovered = false;
	}

	void Update()
	{
		// At 6 per second a full slide takes about 1/6 of a second.
		if (hovered || Highlighted)
			slideoutPercentage += Time.deltaTime * 6f;
		else
			slideoutPercentage -= Time.deltaTime * 6f;
		if (slideoutPercentage > 1)
			slideoutPercentage = 1;
		else if (slideoutPercentage < 0)
			slideoutPercentage = 0;

		Vector2 pos = movingPic.anchoredPosition;
		// Progress was clamped just above, so the unclamped lerp stays between the two positions:
		// with standardY 0, slidedOutY 20 and progress 0.5 the picture sits at 10.
		pos.y = Mathf.LerpUnclamped(standardY, slidedOutY, slideoutPercentage);
		movingPic.anchoredPosition = pos;

		if (shadowPic)
		{
			Color col = shadowPic.color;
			// Shadow alpha goes from 1 at rest down to 0.5 when fully out.
			col.a = 1f - slideoutPercentage * 0.5f;
			shadowPic.color = col;
		}
	}

	public void OnClick()
	{
		onClick.Invoke();
	}

	public void SetHighlighted(bool highlighted)
	{
		movingPicPic.sprite = highlighted ? highlightedSprite : standardSprite;
		Highlighted = highlighted;
	}

	public void Highlight(bool on)
	{
		if (tutorialHighlight != null)
			tutorialHighlight.SetActive(on);
	}
}
