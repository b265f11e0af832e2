/*
 * End-of-day window showing order counts, income by type, the fame animation and, on contest days,
 * the trophy earned. Callers must use the three-argument OpenWindow, which fills every field. It
 * resets and hides the fame panel, reads cash totals from the day's dailyCash map, starts the fame
 * coroutine and picks the ribbon and trophy from contestPosition. Accepted stays false until a
 * left or right click calls Accept.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUIDaySummary : GUIGenericWindow
{
	/// <summary>
	/// Pairs a contest ID with the trophy sprites for winning and not winning it.
	/// </summary>
	[Serializable]
	public class SummaryTrophyIcons
	{
		public int ID;
		public Sprite achieved;
		public Sprite notAchieved;
	}

	public GUIFameSummary fameSummary;

	public PlayerStats.DayHistory DayHistory
	{
		get;
		private set;
	}

	public bool Accepted
	{
		get;
		private set;
	}

	[SerializeField]
	Text tipText;

	[SerializeField]
	Text mealText;

	[SerializeField]
	Text expensesText;

	[SerializeField]
	Text totalIncomeText;

	[SerializeField]
	Text ordersText;

	[SerializeField]
	Text finishedOrdersText;

	[SerializeField]
	private Text title;

	[SerializeField]
	private Text trophyName;
	[SerializeField]
	private Image ribbonImage;
	[SerializeField]
	private Image trophyImage;
	[SerializeField]
	private GameObject trophyBlock;

	[SerializeField]
	private Color normalBalanceColor;
	[SerializeField]
	private Color negativeBalanceColor;
	public List<SummaryTrophyIcons> trophies;
	public List<Sprite> ribbons;

	/// <summary>
	/// These amounts are added to the total, not subtracted, so the sign stored in dailyCash
	/// decides how they affect the balance.
	/// </summary>
	private PlayerStats.CashType[] expenseTypes = new PlayerStats.CashType[]
	{
		PlayerStats.CashType.CONTAINERS,
		PlayerStats.CashType.PRODUCTS,
		PlayerStats.CashType.TOOLS,
		PlayerStats.CashType.REPAIR
	};

	public void OpenWindow(PlayerStats.DayHistory thisDay, PlayerStats.DayHistory previousDay, int contestPosition = 0)
	{
		fameSummary.Reset();
		fameSummary.HideImmediate();

		base.OpenWindow();

		DayHistory = thisDay;

		Accepted = false;

		float tip = 0f;
		float meal = 0f;
		float expenses = 0f;
		// TryGetValue leaves 0 when a cash type is missing for the day.
		thisDay.dailyCash.TryGetValue(PlayerStats.CashType.TIP, out tip);
		thisDay.dailyCash.TryGetValue(PlayerStats.CashType.PROFIT, out meal);

		foreach (var e in expenseTypes)
		{
			float found = 0f;
			if (thisDay.dailyCash.TryGetValue(e, out found))
			{
				expenses += found;
			}
		}

		GUIFameSummary.Args args = new GUIFameSummary.Args()
		{
			fameDelta = (int)thisDay.dailyFame,
			pointsDelta = (int)thisDay.dailyCP,
			previousFame = (int)(previousDay != null ? previousDay.entireFame : 0f),
		};

		// Level-ups are the current fame level minus the level stored on SecondToLastDay, or 0
		// when that day does not exist.
		int localLevelUpAmount = 0;
		PlayerStats.DayHistory day = PlayerStats.Me.SecondToLastDay;
		if (day != null)
		{
			localLevelUpAmount = PlayerStats.Me.fameLevel - day.playerFameLevel;
		}

		StartCoroutine(fameSummary.ShowFame(args, 0.5f, localLevelUpAmount));

		ordersText.text = thisDay.ordersReceived.ToString();
		finishedOrdersText.text = thisDay.ordersFinished.ToString();
		expensesText.text = Mathf.RoundToInt(expenses).ToString();
		tipText.text = Mathf.RoundToInt(tip).ToString();
		mealText.text = Mathf.RoundToInt(meal).ToString();

		float total = meal + tip + expenses;

		totalIncomeText.text = Mathf.RoundToInt(total).ToString();
		// For example, meal 120 + tip 30 + expenses -200 gives a total of -50, shown in the
		// negative colour.
		totalIncomeText.color = (total >= 0f) ? normalBalanceColor : negativeBalanceColor;

		// dayNum counts from zero, so day 0 is titled with the prefix and 1.
		title.text = Localization.Get("day_number_prefix") + " " + (thisDay.dayNum + 1);

		if(LanleTix.Singleton<EventsManager>.Me.ContestDay)
		{
			if(contestPosition == 0)
			{
				// With the default position of 0, only the error is logged. The trophy block is
				// still shown with its previous sprites.
				Debug.LogError("Wrong contest place value during day summary");
			}
			else if(contestPosition <= 3)
			{
				//Get a Medal
				ribbonImage.enabled = true;
				// Places 1 to 3 map to ribbons[0] to ribbons[2]. First throws if no trophies entry
				// has the last contest ID.
				ribbonImage.sprite = ribbons[contestPosition - 1];
				trophyImage.sprite = trophies.First(x => x.ID == LanleTix.Singleton<EventsManager>.Me.LastContestID).achieved;
			}
			else
			{
				//Not a medal
				ribbonImage.enabled = false;
				// Position 25 uses the trophies entry with ID 1000 instead of the contest's own
				// sprites.
				if(contestPosition == 25)
				{
					//Big fail
					trophyImage.sprite = trophies.First(x => x.ID == 1000).achieved;
				}
				else
				{
					trophyImage.sprite = trophies.First(x => x.ID == LanleTix.Singleton<EventsManager>.Me.LastContestID).notAchieved;
				}
			}
			trophyBlock.SetActive(true);
		}
		else
		{
			trophyBlock.SetActive(false);
		}
	}

	public void Accept()
	{
		Accepted = true;
		CloseWindow();
	}

	void Update()
	{
		// Any left or right click on either input library accepts and closes the summary.
		if (JoyfulInput.GetButtonDown("RightClick", InputLibraryType.BOTH) || JoyfulInput.GetButtonDown("LeftClick", InputLibraryType.BOTH))
		{
			Accept();
		}
	}
}
