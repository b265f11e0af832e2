using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gui item save/load/reload windows.
/// </summary>
public class GUISaveLoad : MonoBehaviour
{
	/// <summary>
	/// A bridge between tracker and save/load structure.
	/// </summary>
	public class SaveLoadTracker : GUIScrollSelectionTracker<GUISaveLoadElement> { }

	[SerializeField]
	private GUISaveLoadElement elementTemplate;

	[SerializeField]
	private Transform content;

	private Action onClose;

	private Action onLoad;

	[SerializeField]
	private GameObject newNameWindow;

	[SerializeField]
	private GameObject oversaveWindow;

	[SerializeField]
	private GameObject deleteWindow;

	[SerializeField]
	private Button actionButton;

	[SerializeField]
	private Button deleteButton;

	[SerializeField]
	private AutoLocalizedText actionButtonText;

	[SerializeField]
	private AutoLocalizedText headerText;

	[SerializeField]
	private Scrollbar scroll;

	/// <summary>
	/// List of elements spawned, needed when changing open window.
	/// </summary>
	private List<GUISaveLoadElement> spawnedElements = new List<GUISaveLoadElement>();

	/// <summary>
	/// ID of element selected.
	/// </summary>
	private int selectedIndex = -1;

	/// <summary>
	/// If currently in load window.
	/// </summary>
	public bool LoadWindow { get; private set; }

	/// <summary>
	/// If currently in save window.
	/// </summary>
	public bool SaveWindow { get { return !LoadWindow; } }

	/// <summary>
	/// Acess.
	/// </summary>
	public static GUISaveLoad Me { get; private set; }

	/// <summary>
	/// Name of scanned save used for action on click.
	/// </summary>
	private string selectedFilename = string.Empty;

	/// <summary>
	/// Path of scanned save used for action on click.
	/// </summary>
	private string selectedFilePath = string.Empty;

	private bool canDoAction = true;

	private bool padControls;

	/// <summary>
	/// A class for basic savegame data gathering.
	/// </summary>
	public class BasicSavegameData
	{
		public string name;

		public string path;

		public DateTime date;

		public Texture2D miniature;

		public BasicSavegameData(string name, string path, DateTime date, Texture2D miniature = null)
		{
			this.name = name;
			this.path = path;
			this.date = date;
			this.miniature = miniature;
		}
	}

	[HideInInspector]
	public List<BasicSavegameData> displayedSaves = new List<BasicSavegameData>();

	private string notSupportedChars = "\\/:*?\"<>|";

	private SaveLoadTracker tracker;

	public GUISaveLoad()
	{
		Me = this;
	}

	/// <summary>
	/// Shows window and reloads saves.
	/// </summary>
	public void Show(bool load, Action onClose = null, Action onLoad = null)
	{
		// Pad confirm stays locked until the coroutine below runs, so a held pad button from the
		// previous screen cannot trigger an action at once.
		padControls = false;
		selectedIndex = -1;
		LoadWindow = load;
		gameObject.SetActive(true);
		this.onClose = onClose;
		this.onLoad = onLoad;
		// In save mode the list starts with a "new save" element at index -1; real saves get
		// indices from 0.
		ReloadElements(!load);
		if (load)
		{
			actionButtonText.StringID = "save_load";
			headerText.StringID = "save_loadheader";
		}
		else
		{
			actionButtonText.StringID = "save_save";
			headerText.StringID = "save_saveheader";
		}
		if (JoyfulInput.IsJoystickControl)
			StartCoroutine(UnlockPadControlsAfterTime());
		// Not sure when we can very safely unlock... Don't want accidental save overwrites.
	}

	private System.Collections.IEnumerator UnlockPadControlsAfterTime()
	{
		yield return new WaitForSecondsRealtime(0.4f);
		UnlockPadControls();
	}

	private void ReloadElements(bool save)
	{
		// The save sheet is reloaded before elements are built, because each element reads its
		// thumbnail data from it in SetData.
		SaveLoadManager.Me.LoadSheet();
		foreach (GUISaveLoadElement element in spawnedElements)
		{
			Destroy(element.gameObject);
		}
		spawnedElements.Clear();

		selectedIndex = -1;
		selectedFilename = string.Empty;
		selectedFilePath = string.Empty;

		if (save)
		{
			string newLabel = Localization.Get("save_newLabel");

			InstantiateElement(newLabel, newLabel, DateTime.MinValue, null, -1);
		}
		string[] fil = SaveLoadManager.Me.GetSaveFiles(string.Empty);
		displayedSaves.Clear();
		for (int i = 0; i < fil.Length; i++)
		{
			string fileNameWithExtension = Path.GetFileName(fil[i]);
			// Only the last dot is treated as the extension, so "my.save.sav" gives the name
			// "my.save". A file with no dot yields an empty name and is skipped by the length
			// check.
			string[] tmp = fileNameWithExtension.Split('.');
			string fileName = string.Join(".", tmp.Take(tmp.Length - 1).ToArray());
			// The path keeps its directory but loses the extension, e.g. "Saves\\a.b.sav" becomes
			// "Saves\\a.b"; a dot in a directory name with no dot in the file would cut the
			// directory instead.
			string[] tmp2 = fil[i].Split('.');
			string filePath = string.Join(".", tmp2.Take(tmp2.Length - 1).ToArray());
			if (tmp.Length > 1)
			{
				displayedSaves.Add(new BasicSavegameData(fileName, filePath, File.GetLastWriteTime(fil[i]), SaveLoadManager.Me.LoadSavesPic(filePath)));

			}
		}
		// Newest first. Indices are assigned after sorting, so an index matches a position in
		// displayedSaves.
		displayedSaves = displayedSaves.OrderByDescending(x => x.date).ToList();
		for (int i = 0; i < displayedSaves.Count; i++)
		{
			GUISaveLoadElement element = InstantiateElement(displayedSaves[i].name, displayedSaves[i].path, displayedSaves[i].date, displayedSaves[i].miniature, i);
		}
	}

	/// <summary>
	/// Instantiates element in window list.
	/// </summary>
	private GUISaveLoadElement InstantiateElement(string fileName, string path, DateTime date, Texture2D pic, int index)
	{
		GUISaveLoadElement element = Instantiate(elementTemplate);
		element.SetData(fileName, path, date, pic, index, Select);
		element.transform.SetParent(content, false);

		// Links each element to the one before it so pad up/down navigation follows list order.
		if (spawnedElements.Count > 0)
		{
			element.Previous = spawnedElements[spawnedElements.Count - 1];
			spawnedElements[spawnedElements.Count - 1].Next = element;
		}

		spawnedElements.Add(element);

		return element;
	}

	/// <summary>
	/// Called by save item on click.
	/// </summary>
	/// <param name="element"></param>
	private void Select(GUISaveLoadElement element)
	{
		// Index -1 is the "new save" element, int.MaxValue a freshly typed name, 0 and up an
		// existing save.
		selectedIndex = element.Index;
		foreach (GUISaveLoadElement spawned in spawnedElements)
		{
			spawned.SetSelected(spawned.Index == selectedIndex);
		}
		selectedFilename = element.FileName;
		selectedFilePath = element.FilePath;
		// Picking the "new save" element opens the name window straight away, but only on a real
		// click; tracker-driven selection clears canDoAction first.
		if (canDoAction && SaveWindow && selectedIndex < 0) // To simplify actions: new save is made with double click.
		{
			DoAction();
		}
	}

	/// <summary>
	/// Hides window.
	/// </summary>
	public void Hide()
	{
		if (onClose != null)
			onClose();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Inits items.
	/// </summary>
	void Start()
	{
		tracker = gameObject.AddComponent<SaveLoadTracker>();
		tracker.RetakeControl = true;
		// The tracker only takes pad focus back while neither the name window nor the overwrite
		// window is open.
		tracker.RetakeControlCondition = () => !newNameWindow.activeSelf && !oversaveWindow.activeSelf;
		tracker.Init(() => spawnedElements,
					(lelem) =>
					{
						canDoAction = false;
						Select(lelem);
						canDoAction = true;
					}, scroll);
	}

	/// <summary>
	/// Called by yes button from new name window.
	/// </summary>
	public void SetNewFileNameAndDoAction(string filename)
	{
		selectedFilename = filename;
		BasicSavegameData existing = displayedSaves.FirstOrDefault(x => string.Equals(x.name, filename, StringComparison.OrdinalIgnoreCase));
		selectedFilePath = existing != null ? existing.path : string.Empty;
		// int.MaxValue is non-negative, so DoAction skips the name window; a save of that name asks
		// to be overwritten, any other name saves directly.
		selectedIndex = int.MaxValue;
		newNameWindow.SetActive(false);
		DoAction();
	}

	/// <summary>
	/// Does load or save depending on scanned data.
	/// </summary>
	public void DoAction()
	{
		// Branch order matters: loading needs a path, index below 0 asks for a name, an existing
		// file asks to overwrite, anything else saves.
		if (selectedFilePath != string.Empty && LoadWindow)
		{
			Hide();
			if (onLoad != null)
				onLoad();
			// Hide runs first, so onClose and onLoad both fire before the load starts.
			GameManager.Me.LoadGame(selectedFilePath, false);
		}
		else if (selectedIndex < 0)
		{
			newNameWindow.SetActive(true);
		}
		else if (selectedFilePath != string.Empty && SaveLoadManager.Me.SaveExists(selectedFilePath))
		{
			oversaveWindow.SetActive(true);
		}
		else
		{
			Save();
		}
	}

	public void Save()
	{
		Hide();
		// During the first-play tutorial the tutorial's save and screenshot are copied under the
		// chosen name instead of saving the current state.
		if (FirstPlayTutorial.Active)
		{
			string path = SaveLoadManager.Me.GetFirstSave(GUILoadTutorialPhase.tutorialSavePath, true);
			string[] tmp = path.Split('.');
			string filePath = string.Join(".", tmp.Take(tmp.Length - 1).ToArray());
			string screenshotFile = filePath + SaveLoadManager.Me.ScreenshotExtension;
			File.Copy(path, SaveLoadManager.Me.SavePath + "/" + selectedFilename + SaveLoadManager.Me.SaveFileExtension, true);
			File.Copy(screenshotFile, SaveLoadManager.Me.SavePath + "/" + selectedFilename + SaveLoadManager.Me.ScreenshotExtension, true);
		}
		else
		{
			SaveLoadManager.Me.Save(selectedFilename, string.Empty);
		}
	}

	/// <summary>
	/// Calls to overwrite save and hides additional window.
	/// </summary>
	public void Overwrite()
	{
		Save();
		// Save already hid the whole window; the overwrite dialog is closed afterwards so it is
		// not left active the next time the window opens.
		oversaveWindow.SetActive(false);
	}

	/// <summary>
	/// Cancels overwrite.
	/// </summary>
	public void CancelOverwrite()
	{
		oversaveWindow.SetActive(false);
	}

	public void RemoveSave()
	{
		deleteWindow.SetActive(true);
	}

	public void ApplyRemovingSave()
	{
		deleteWindow.SetActive(false);
		SaveLoadManager.Me.RemoveSaveFile(selectedFilePath);
		// The list is rebuilt so the deleted entry disappears and the selection is reset.
		ReloadElements(SaveWindow);
	}

	public void CancelRemovingSave()
	{
		deleteWindow.SetActive(false);
	}

	private void UnlockPadControls()
	{
		padControls = true;
	}

	private void Update()
	{
		// Pad shortcuts need an existing save or a typed name selected, and only work after the
		// unlock delay.
		if (JoyfulInput.IsJoystickControl && padControls && selectedIndex >= 0 && !oversaveWindow.activeSelf && !deleteWindow.activeSelf)
		{
			if (JoyfulInput.GetButtonDown("LeftClick", InputLibraryType.JOYSTICK))
			{
				DoAction();
				return;
			}
			if (JoyfulInput.GetButtonDown("AltClick", InputLibraryType.JOYSTICK))
				RemoveSave();
		}
		actionButton.interactable = selectedIndex >= 0;
		deleteButton.interactable = selectedIndex >= 0;

		bool accept = JoyfulInput.GetButtonDown("LeftClick", InputLibraryType.JOYSTICK);
		bool cancel = JoyfulInput.GetButtonDown("RightClick", InputLibraryType.BOTH) || JoyfulInput.GetButtonDown("Cancel", InputLibraryType.BOTH);
		// Only the top open dialog handles input; returning stops cancel from also closing the
		// main window.
		if (newNameWindow.activeSelf)
		{
			if (cancel)
				newNameWindow.SetActive(false);
			return;
		}
		if (oversaveWindow.activeSelf)
		{
			if (cancel)
				CancelOverwrite();
			else if (accept)
				Overwrite();
			return;
		}
		if (deleteWindow.activeSelf)
		{
			if (cancel)
				CancelRemovingSave();
			else if (accept)
				ApplyRemovingSave();
			return;
		}
		if (cancel)
			Hide();
	}

	public void OnSaveNameChanged(InputField inputField)
	{
		// Only the last typed character is checked, so a forbidden character is removed as it is
		// typed; text pasted in one go is checked only at its end.
		if (inputField.text.Length > 0 && notSupportedChars.Contains(inputField.text.Last()))
		{
			inputField.text = inputField.text.Substring(0, inputField.text.Length - 1);
		}
	}
}
