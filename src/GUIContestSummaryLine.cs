/*
 * Fills one row of the contest table. Places 1 to 3 show a trophy tinted with that place's colour,
 * and lower places show the number instead. The player's score is coloured by place: good above
 * fourth, normal at fourth and bad below. Non-player rows keep the score colour they already have.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUIContestSummaryLine : MonoBehaviour
{
	[SerializeField]
	private Image imgTrophy;
	[SerializeField]
	private AutoLocalizedText txtPlaceValue;
	[SerializeField]
	private AutoLocalizedText txtRestaurantName;
	[SerializeField]
	private AutoLocalizedText txtScoreValue;

	public void SetData(int place, string restaurantNameId, float score, bool isPlayer = false)
	{
		// trophyColors holds keys 1 to 3 only, so any place below 4 must be at least 1.
		if(place < 4)
		{
			imgTrophy.gameObject.SetActive(true);
			txtPlaceValue.gameObject.SetActive(false);
			imgTrophy.color = trophyColors[place];
		}
		else
		{
			imgTrophy.gameObject.SetActive(false);
			txtPlaceValue.gameObject.SetActive(true);
			// The place number goes through StringID and Reload just like a key, for example "5.".
			txtPlaceValue.StringID = place + ".";
			txtPlaceValue.Reload(string.Empty);
		}

		txtRestaurantName.StringID = restaurantNameId;
		txtRestaurantName.Reload(string.Empty);

		// F1 keeps one decimal, so 8.46 shows as "8.5".
		txtScoreValue.StringID = score.ToString("F1");
		txtScoreValue.Reload(string.Empty);

		if(isPlayer)
		{
			if(place < 4)
			{
				txtScoreValue.color = textColors[TextColor.Good];
			}
			else if(place > 4)
			{
				txtScoreValue.color = textColors[TextColor.Bad];
			}
			else
			{
				txtScoreValue.color = textColors[TextColor.Normal];
			}
		}
	}

	public enum TextColor
	{
		Bad,
		Normal,
		Good
	}

	private static Dictionary<TextColor, Color> textColors = new Dictionary<TextColor, Color>
	{
		{ TextColor.Bad, new Color(0.866f, 0.4f, 0.1412f) },
		{ TextColor.Normal, new Color(0.769f, 0.769f, 0.769f) },
		{ TextColor.Good, new Color(0.145f, 0.616f, 0.227f) }
	};

	private static Dictionary<int, Color> trophyColors = new Dictionary<int, Color>
	{
		{ 1, new Color(0.867f, 0.749f, 0.141f) },
		{ 2, new Color(0.659f, 0.659f, 0.659f) },
		{ 3, new Color(0.8f, 0.376f, 0.141f) }
	};
}
