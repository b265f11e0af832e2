using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Because it seems like Unity didn't learned graphics since 1945
/// letting me write that I had to combine DIRECTLY 2 DIFFERENT outlines
/// to fake a text outline with shadow.
/// </summary>
public class SuperOutline : MonoBehaviour
{
	private Text text;

	private Outline firstOutline;

	private Outline secondOutline;

	public Color firstColor = new Color(0, 0, 0, 1);

	public Color secondColor = new Color(0, 0, 0, 0.5f);

	void Start()
	{
		text = GetComponent<Text>();
		if (text == null)
		{
			Destroy(this);
			return;
		}
		Outline[] outlines = gameObject.GetComponents<Outline>();
		if (outlines.Length != 2)
		{
			if (outlines.Length < 2)
			{
				// Outlines are counted again each pass, because AddComponent grows the list and
				// the array read earlier is stale.
				while (gameObject.GetComponents<Outline>().Length < 2)
				{
					gameObject.AddComponent<Outline>();
				}
			}
			if (outlines.Length > 2)
			{
				for (int i = 2; i < outlines.Length; i++)
				{
					Destroy(outlines[i]);
				}
			}
			// Destroy is deferred to the end of the frame, so this re-read can still return the
			// extra outlines; only the first two are used.
			outlines = gameObject.GetComponents<Outline>();
		}
		firstOutline = outlines[0];
		secondOutline = outlines[1];
		// The first outline scales with font size, e.g. size 24 gives 1 by 1; the second is a
		// fixed 1 by -1 shadow.
		firstOutline.effectDistance = new Vector2(text.fontSize / 24f, text.fontSize / 24f);
		firstOutline.effectColor = firstColor;
		secondOutline.effectDistance = new Vector2(1, -1);
		secondOutline.effectColor = secondColor;
	}
}
