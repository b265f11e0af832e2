/*
 * Saves and loads game state as zip archives. A save first builds a CookingSave from managers and
 * scene objects. It is then serialized to JSON twice, so the second copy carries an HMAC-MD5 of
 * the first. That JSON and each object's optional binary blob go into one archive, with a
 * screenshot beside it. Loading reads the JSON entry back and hands the remaining entries, keyed
 * by integer name, to every saveable. The save root is re-probed on each access, and a sheet of
 * per-save thumbnails is loaded lazily and rewritten after every save.
 */
using CS.DailyQuests;
using Ionic.Zip;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using LanleTix;

public class SaveLoadManager : Singleton<SaveLoadManager>
{
	public string SavePath
	{
		get
		{
			// Goes through BaseGameDataDirectory, so every read of SavePath re-runs the folder
			// probe and can return a different root if folder access has changed.
			return this.BaseGameDataDirectory + this.saveFolder;
		}
	}

	public string BaseGameDataDirectory
	{
		get
		{
			// The probe creates, test-writes and deletes a file in both candidate folders on every
			// call, so this getter touches the disk each time.
			this.SetupBasedPathByAccessControl();
			string result;
			// Preference order is the documents folder, then the local-app-data folder, then
			// Application.dataPath as the fallback that is never tested.
			if (this.primaryAccess)
			{
				result = this.primaryPath;
			}
			else
			{
				if (this.secondaryAccess)
				{
					result = this.secondaryPath;
				}
				else
				{
					result = this.applicationPath;
				}
			}
			return result;
		}
	}

	public string ScreenshotExtension
	{
		get
		{
			return this.screenshotExtension;
		}
	}

	public string SaveFileExtension
	{
		get
		{
			return this.saveFileExtension;
		}
	}

	public JsonSerializerSettings Settings
	{
		get
		{
			return this.settings;
		}
	}

	protected override void Init()
	{
		this.applicationPath = Application.dataPath;
		// Runs once, from the singleton's Init hook, before any save work.
		Utils.InitCrcTable();
		Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
	}

	public int GetGlobalId()
	{
		int id;
		do
		{
			// The integer overload of Range excludes its max, so ids fall in
			// -2147483647..2147483646. The int.MinValue check can never trigger, and only
			// collisions with globalIds cause a retry.
			id = UnityEngine.Random.Range(-2147483647, int.MaxValue);
		}
		while (this.globalIds.Contains(id) || id == int.MinValue);
		// This method only adds to globalIds, so each id it returns is distinct from all earlier
		// ones in the list.
		this.globalIds.Add(id);
		return id;
	}

	public void Save(string fileName, string additionalPath = "")
	{
		this.CreateDirectoryIfNotExist(this.SavePath + additionalPath);
		string saveName = fileName;
		// Keeps the sandbox prefix in step with the mode. In sandbox mode "slot1" becomes
		// "[Sandbox] slot1"; outside it "[Sandbox] slot1" becomes "slot1". Because of the strict >
		// test, a name that is exactly the prefix is never stripped to an empty string.
		if (Singleton<SandboxManager>.me.IsSandBox)
		{
			bool lacksPrefix = fileName.Length < this.sandboxSavePrefix.Length || fileName.Substring(0, this.sandboxSavePrefix.Length) != this.sandboxSavePrefix;
			if (lacksPrefix)
			{
				saveName = this.sandboxSavePrefix + fileName;
			}
		}
		else
		{
			bool hasPrefix = fileName.Length > this.sandboxSavePrefix.Length && fileName.Substring(0, this.sandboxSavePrefix.Length) == this.sandboxSavePrefix;
			if (hasPrefix)
			{
				saveName = fileName.Substring(this.sandboxSavePrefix.Length);
			}
		}
		// When the name was changed, the file under the old name and its screenshot are deleted,
		// so the slot is not left under both names.
		if (fileName != saveName)
		{
			this.RemoveSaveFile(this.SavePath + "//" + fileName);
		}
		// State is gathered before the thumbnail and archive are written, so all three describe
		// the same moment.
		CookingSave cookingSave = this.PrepareSave();
		if (this.Sheet == null)
		{
			this.LoadSheet();
		}
		// Keyed by the final saveName, so saving again to the same slot overwrites its thumbnail.
		this.Sheet.thumbnails[saveName] = new SaveSheet.Thumbnail(PlayerStats.Me.DayNum, PlayerStats.Me.Cash, Singleton<RecipesManager>.Me.ServeTime, PlayerStats.Me.fame, PlayerStats.Me.fameLevel);
		this.WriteZip(this.SavePath + additionalPath + "/" + saveName + this.saveFileExtension, this.SaveInternal(cookingSave), cookingSave);
		this.SaveSheet();
		// The 320x180 screenshot is taken after the archive is written and stored beside it with
		// the same base name; RemoveSaveFile and QuickSave rely on that pairing.
		Texture2D tex = PhotoModeEffects.RenderMainCameraToTexture2DWithResolution(320, 180, FpsCamera.Me.normalCamera, FpsCamera.Me.uiCamera);
		PhotoModeEffects.SaveScreenshotToPath(tex, this.SavePath + additionalPath + "/" + saveName + this.screenshotExtension);
	}

	public void SaveObjects(string fileName, string content)
	{
		this.CreateDirectoryIfNotExist(this.SavePath);
		// Writes plain text rather than a zip, using the save extension; Load<T> reads these files
		// back.
		using (StreamWriter streamWriter = new StreamWriter(this.SavePath + "/" + fileName + this.saveFileExtension))
		{
			streamWriter.WriteLine(content);
		}
	}

	/// <summary>
	/// Expects a path without extension. Returns true only when the save file existed and was
	/// deleted, and the screenshot is removed only in that case.
	/// </summary>
	public bool RemoveSaveFile(string path)
	{
		bool result = false;
		string saveFile = path + this.saveFileExtension;
		if (this.SaveExists(path))
		{
			File.Delete(saveFile);
			result = true;
		}
		string screenshotFile = path + this.screenshotExtension;
		if (result && File.Exists(screenshotFile))
		{
			File.Delete(screenshotFile);
		}
		return result;
	}

	private void WriteZip(string fullPath, string json, CookingSave cs)
	{
		using (ZipFile zipFile = new ZipFile())
		{
			// A negative threshold turns off DotNetZip's parallel deflate for this archive.
			zipFile.ParallelDeflateThreshold = -1L;
			// LoadZip finds the JSON by this exact entry name.
			zipFile.AddEntry("JSON", json);
			foreach (ISaveable saveable in cs.toSave)
			{
				byte[] buffer;
				int id;
				if (saveable.BinaryData(out id, out buffer))
				{
					// Binary entries are named by the decimal id. LoadZip parses these names back
					// with int.Parse into a dictionary, so ids must be unique across saveables.
					zipFile.AddEntry(id.ToString(), buffer);
				}
			}
			zipFile.Save(fullPath);
		}
	}

	public void QuickSave()
	{
		// While the first-play tutorial runs, the newest tutorial save is copied in as the
		// quicksave instead of saving live state.
		if (FirstPlayTutorial.Active)
		{
			string firstSave = this.GetFirstSave(GUILoadTutorialPhase.tutorialSavePath, true);
			string[] nameParts = firstSave.Split(new char[]
			{
				'.'
			});
			// Drops only the last dot segment, so "dir/a.b.cssave" becomes "dir/a.b" and the
			// screenshot path becomes "dir/a.b.jpg".
			string pathWithoutExtension = string.Join(".", nameParts.Take(nameParts.Length - 1).ToArray<string>());
			string sourceFileName = pathWithoutExtension + this.ScreenshotExtension;
			File.Copy(firstSave, this.SavePath + "/quicksave" + this.SaveFileExtension, true);
			File.Copy(sourceFileName, this.SavePath + "/quicksave" + this.ScreenshotExtension, true);
		}
		else
		{
			this.Save("quicksave", string.Empty);
		}
	}

	private CookingSave PrepareSave()
	{
		CookingSave cookingSave = new CookingSave();
		// The version record goes into toSave before everything else.
		cookingSave.toSave.Add(new VersionSave().SaveYourself());
		try
		{
			// A failure here is logged and skipped, so the rest of the save still goes ahead
			// without paint data.
			cookingSave.toSave.Add(Singleton<PaintManager>.Me.GetPaintManagerSave);
		}
		catch
		{
			Debug.LogError("Problem with PaintManager saving");
		}
		cookingSave.toSave.Add(Singleton<SkillSystem>.Me.SaveYourself());
		cookingSave.toSave.Add(PlayerStats.Me);
		cookingSave.toSave.Add(Singleton<SandboxManager>.Me.SaveYourself());
		foreach (IMovable movable in InterfaceHelper.FindObjects<IMovable>(false))
		{
			MovableSave movableSave = movable.SaveYourself();
			// Movables that return null are left out of the list.
			if (movableSave != null)
			{
				cookingSave.toSave.Add(movableSave);
			}
		}
		foreach (DestructibleBase destructibleBase in DestructibleBase.DestructibleBases)
		{
			cookingSave.toSave.Add(destructibleBase.SaveYourself());
		}
		foreach (Repairable repairable in UnityEngine.Object.FindObjectsOfType<Repairable>())
		{
			cookingSave.toSave.Add(repairable.SaveYourself());
		}
		foreach (HingeDestructable hingeDestructable in UnityEngine.Object.FindObjectsOfType<HingeDestructable>())
		{
			cookingSave.toSave.Add(hingeDestructable.SaveYourself());
		}
		foreach (DoorDestruction doorDestruction in UnityEngine.Object.FindObjectsOfType<DoorDestruction>())
		{
			cookingSave.toSave.Add(doorDestruction.SaveYourself());
		}
		foreach (Refrigerator refrigerator in UnityEngine.Object.FindObjectsOfType<Refrigerator>())
		{
			cookingSave.toSave.Add(refrigerator.SaveYourself());
		}
		foreach (FanDestruction fanDestruction in FanDestruction.Fans)
		{
			cookingSave.toSave.Add(fanDestruction.SaveYourself());
		}
		foreach (TVDestruction tvdestruction in TVDestruction.TVList)
		{
			cookingSave.toSave.Add(tvdestruction.SaveYourself());
		}
		foreach (LightDestruction lightDestruction in LightDestruction.Lights)
		{
			cookingSave.toSave.Add(lightDestruction.SaveYourself());
		}
		foreach (ShelfDestruction shelfDestruction in ShelfDestruction.ShelfList)
		{
			cookingSave.toSave.Add(shelfDestruction.SaveYourself());
		}
		foreach (Switch @switch in UnityEngine.Object.FindObjectsOfType<Switch>())
		{
			cookingSave.toSave.Add(@switch.SaveYourself());
		}
		foreach (ActionDestructable actionDestructable in UnityEngine.Object.FindObjectsOfType<ActionDestructable>())
		{
			cookingSave.toSave.Add(actionDestructable.SaveYourself());
		}
		foreach (WorkStand workStand in Singleton<StandsManager>.Me.workStands)
		{
			cookingSave.toSave.Add(workStand.SaveYourself());
		}
		foreach (FrierHeater frierHeater in UnityEngine.Object.FindObjectsOfType<FrierHeater>())
		{
			cookingSave.toSave.Add(frierHeater.SaveYourself());
		}
		cookingSave.toSave.Add(WindowController.Me.SaveYourself());
		foreach (FanController fanController in FanController.fans)
		{
			cookingSave.toSave.Add(fanController.SaveYourself());
		}
		cookingSave.toSave.Add(UnityEngine.Object.FindObjectOfType<Radio>().SaveYourself());
		cookingSave.toSave.Add(Singleton<FireManager>.Me.SaveYourself());
		cookingSave.toSave.Add(DartsShield.Me.SaveYourself());
		cookingSave.toSave.Add(GUITrickNote.SaveYourselves());
		cookingSave.toSave.Add(TimeManager.Me.SaveYourself());
		cookingSave.toSave.Add(FirstPlayTutorial.Me.SaveYourself());
		cookingSave.toSave.Add(FirstPlayTutorial.Me.fameTutorial.SaveYourself());
		cookingSave.toSave.Add(Singleton<AnalyticsManager>.Me.Save());
		cookingSave.toSave.Add(Singleton<DailyQuestsManager>.Me.SaveYourself());
		cookingSave.toSave.Add(DecorationManager.Me.SaveYourself());
		foreach (Recipe recipe in Singleton<RecipesManager>.Me.currentRecipes)
		{
			cookingSave.toSave.Add(recipe.SaveYourself());
		}
		// Runs only after every saveable has been collected.
		cookingSave.BeforeSave();
		return cookingSave;
	}

	private string SaveInternal(CookingSave cs)
	{
		// The hash covers this first serialization. CheckMD5 recomputes it with md5 cleared, so a
		// match depends on md5 being unset here; NullValueHandling.Ignore then leaves it out of
		// both texts.
		string json = JsonConvert.SerializeObject(cs, Formatting.Indented, this.settings);
		// ASCII turns any non-ASCII character into '?'. CheckMD5 encodes the same way, so both
		// hashes see the same bytes.
		byte[] bytes = Encoding.ASCII.GetBytes(json);
		HMACMD5 hmac = new HMACMD5(Constants.Me.saveSalt);
		cs.md5 = hmac.ComputeHash(bytes);
		// The second serialization carries md5 and is the text stored in the archive.
		return JsonConvert.SerializeObject(cs, Formatting.Indented, this.settings);
	}

	public void SaveSheet()
	{
		// The sheet lives in the current SavePath root only, whatever additionalPath a save used.
		string path = this.SavePath + "/" + this.sheetFileName;
		if (this.Sheet == null)
		{
			this.LoadSheet();
		}
		string contents = JsonConvert.SerializeObject(this.Sheet, Formatting.Indented, this.settings);
		File.WriteAllText(path, contents);
	}

	public SaveSheet LoadSheet()
	{
		string path = this.SavePath + "/" + this.sheetFileName;
		if (File.Exists(path))
		{
			try
			{
				// An unreadable sheet is replaced by an empty one, so thumbnails stay missing
				// until saves repopulate it.
				this.Sheet = JsonConvert.DeserializeObject<SaveSheet>(File.ReadAllText(path));
			}
			catch
			{
				this.Sheet = new SaveSheet();
			}
		}
		else
		{
			this.Sheet = new SaveSheet();
		}
		return this.Sheet;
	}

	public string[] GetSaveFiles(string additionalPath = "")
	{
		string[] allSaves = this.GetAllSaves(additionalPath);
		string[] result;
		if (allSaves.Length != 0)
		{
			// Keeps paths whose last dot segment matches the save extension: "a.b.cssave" is kept,
			// while "sheet_v1.json", ".jpg" files and names without a dot are dropped.
			result = (from x in allSaves
			where x.Split(new char[]
			{
				'.'
			}).Length >= 2 && '.' + x.Split(new char[]
			{
				'.'
			})[x.Split(new char[]
			{
				'.'
			}).Length - 1] == this.SaveFileExtension
			select x).ToArray<string>();
		}
		else
		{
			result = new string[0];
		}
		return result;
	}

	public string GetFirstSave(string additionalPath = "", bool descending = false)
	{
		// Gathers files from every accessible root, then sorts by creation time: oldest first by
		// default, newest first when descending. Returns the full path of the first file with the
		// save extension, or an empty string if there is none.
		FileInfo[] allSavesAsFileInfos = this.GetAllSavesAsFileInfos(additionalPath);
		if (allSavesAsFileInfos.Length != 0)
		{
			if (descending)
			{
				allSavesAsFileInfos = (from p in allSavesAsFileInfos
				orderby p.CreationTime descending
				select p).ToArray<FileInfo>();
			}
			else
			{
				allSavesAsFileInfos = (from p in allSavesAsFileInfos
				orderby p.CreationTime
				select p).ToArray<FileInfo>();
			}
			for (int i = 0; i < allSavesAsFileInfos.Length; i++)
			{
				string[] nameParts = allSavesAsFileInfos[i].Name.Split(new char[]
				{
					'.'
				});
				bool noExtension = nameParts.Length < 2;
				if (!noExtension)
				{
					bool wrongExtension = '.' + nameParts[nameParts.Length - 1] != this.SaveFileExtension;
					if (!wrongExtension)
					{
						return allSavesAsFileInfos[i].FullName;
					}
				}
			}
		}
		return string.Empty;
	}

	public Texture2D LoadSavesPic(string filePath)
	{
		// filePath must exclude the extension. Returns null when no .jpg sits beside the save.
		Texture2D texture2D = new Texture2D(2, 2);
		string picPath = filePath + ".jpg";
		Texture2D result;
		if (File.Exists(picPath))
		{
			byte[] data = File.ReadAllBytes(picPath);
			texture2D.LoadImage(data);
			result = texture2D;
		}
		else
		{
			result = null;
		}
		return result;
	}

	public bool SaveExists(string fileName)
	{
		return File.Exists(fileName + this.saveFileExtension);
	}

	public CookingSave Load(string filepath, bool fromResources)
	{
		CookingSave result;
		if (fromResources)
		{
			// In this branch filepath is a Resources asset path, and its bytes are read as a zip
			// from memory.
			result = this.LoadZip(null, new MemoryStream(Resources.Load<TextAsset>(filepath).bytes));
		}
		else
		{
			// Returns null for a missing file rather than throwing.
			if (this.SaveExists(filepath))
			{
				result = this.LoadZip(filepath + this.saveFileExtension, null);
			}
			else
			{
				result = null;
			}
		}
		return result;
	}

	/// <summary>
	/// When a stream is given it takes precedence and fullPath is ignored. The archive must contain
	/// a "JSON" entry. LoadZip does not check the hash; callers use CheckMD5 for that.
	/// </summary>
	public CookingSave LoadZip(string fullPath, Stream stream = null)
	{
		CookingSave cookingSave = null;
		Dictionary<int, byte[]> dictionary = new Dictionary<int, byte[]>();
		using (MemoryStream memoryStream = new MemoryStream())
		{
			using (StreamReader streamReader = new StreamReader(memoryStream))
			{
				ZipFile zipFile = null;
				if (stream != null)
				{
					zipFile = ZipFile.Read(stream);
				}
				else
				{
					zipFile = ZipFile.Read(fullPath);
				}
				zipFile["JSON"].Extract(memoryStream);
				// Extract leaves the position at the end, so it is rewound before the reader
				// consumes the JSON.
				memoryStream.Position = 0L;
				cookingSave = JsonConvert.DeserializeObject<CookingSave>(streamReader.ReadToEnd(), this.settings);
				foreach (ZipEntry zipEntry in zipFile)
				{
					if (zipEntry.FileName != "JSON")
					{
						using (MemoryStream entryStream = new MemoryStream())
						{
							zipEntry.Extract(entryStream);
							entryStream.Position = 0L;
							// Every non-JSON entry name must parse as an int, and a repeated name
							// makes Add throw.
							dictionary.Add(int.Parse(zipEntry.FileName), entryStream.ToArray());
						}
					}
				}
				zipFile.Dispose();
			}
		}
		// Binary data is handed out only after every entry is read, and each saveable picks its
		// own blobs from the shared dictionary by id.
		foreach (ISaveable saveable in cookingSave.toSave)
		{
			saveable.DeserializeBinary(dictionary);
		}
		return cookingSave;
	}

	public T Load<T>(string fileName)
	{
		T result;
		// Reads the plain JSON written by SaveObjects. Returns default(T), which is null for
		// reference types, when the file is absent.
		if (this.SaveExists(this.SavePath + "/" + fileName))
		{
			using (StreamReader streamReader = new StreamReader(this.SavePath + "/" + fileName + this.saveFileExtension))
			{
				result = JsonConvert.DeserializeObject<T>(streamReader.ReadToEnd(), this.settings);
			}
		}
		else
		{
			result = default(T);
		}
		return result;
	}

	public bool CheckMD5(CookingSave cs)
	{
		// The stored hash is copied and md5 cleared, so this serialization matches the text hashed
		// in SaveInternal.
		byte[] storedHash = (byte[])cs.md5.Clone();
		cs.md5 = null;
		string json = JsonConvert.SerializeObject(cs, Formatting.Indented, this.settings);
		byte[] bytes = Encoding.ASCII.GetBytes(json);
		HMACMD5 hmac = new HMACMD5(Constants.Me.saveSalt);
		byte[] computedHash = hmac.ComputeHash(bytes);
		for (int i = 0; i < computedHash.Length; i++)
		{
			if (computedHash[i] != storedHash[i])
			{
				// On mismatch md5 is left null; only a successful check restores it.
				return false;
			}
		}
		cs.md5 = storedHash;
		return true;
	}

	public FileInfo[] GetAllSavesAsFileInfos(string additionalPath = "")
	{
		List<FileInfo> list = new List<FileInfo>();
		// Uses the access flags from the last probe without re-probing. The same file name can
		// appear once per root, and every file type is returned, so callers filter.
		string path = this.primaryPath + this.saveFolder + additionalPath;
		if (this.primaryAccess && Directory.Exists(path))
		{
			DirectoryInfo directoryInfo = new DirectoryInfo(path);
			list.AddRange(directoryInfo.GetFiles());
		}
		path = this.secondaryPath + this.saveFolder + additionalPath;
		if (this.secondaryAccess && Directory.Exists(path))
		{
			DirectoryInfo directoryInfo = new DirectoryInfo(path);
			list.AddRange(directoryInfo.GetFiles());
		}
		path = this.applicationPath + this.saveFolder + additionalPath;
		if (Directory.Exists(path))
		{
			DirectoryInfo directoryInfo = new DirectoryInfo(path);
			list.AddRange(directoryInfo.GetFiles());
		}
		return list.ToArray();
	}

	public string[] GetAllSaves(string additionalPath = "")
	{
		FileInfo[] allSavesAsFileInfos = this.GetAllSavesAsFileInfos(additionalPath);
		string[] paths = new string[allSavesAsFileInfos.Length];
		for (int i = 0; i < allSavesAsFileInfos.Length; i++)
		{
			paths[i] = allSavesAsFileInfos[i].FullName;
		}
		return paths.ToArray<string>();
	}

	public List<string> GetSavesFileName()
	{
		List<string> list = new List<string>();
		foreach (string path in this.GetAllSaves(string.Empty))
		{
			// Strips only the last extension and keeps every file in the roots, so screenshot and
			// sheet names appear here too, and a name can repeat across roots.
			list.Add(Path.GetFileNameWithoutExtension(path));
		}
		return list;
	}

	private void SetupBasedPathByAccessControl()
	{
		// Both flags are reset first, so a folder that has lost access is dropped from this probe.
		this.primaryAccess = false;
		this.secondaryAccess = false;
		string documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
		string candidatePath = documentsPath + "/Vallavex-Interactive/CookingSim";
		this.CreateDirectoryIfNotExist(candidatePath);
		if (this.HasAccessToDirectory(candidatePath))
		{
			this.primaryAccess = true;
			this.primaryPath = candidatePath;
		}
		string localAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
		// Replace changes every "Local" in the path; for example ".../AppData/Local" becomes
		// ".../AppData/LocalLow".
		candidatePath = localAppDataPath.Replace("Local", "LocalLow") + "/Vallavex Interactive/CookingSimulator";
		this.CreateDirectoryIfNotExist(candidatePath);
		if (this.HasAccessToDirectory(candidatePath))
		{
			this.secondaryAccess = true;
			this.secondaryPath = candidatePath;
		}
	}

	public bool HasAccessToDirectory(string path)
	{
		// Access means an empty test file can be created. It is deleted again, and any exception
		// logs the folder and returns false.
		string testFile = path + "/" + this.testSave;
		try
		{
			File.Create(testFile).Close();
		}
		catch (Exception ex)
		{
			Debug.LogError("No acces to save folder: " + path);
			Debug.LogError(ex);
			return false;
		}
		if (File.Exists(testFile))
		{
			File.Delete(testFile);
		}
		return true;
	}

	public void CreateDirectoryIfNotExist(string path)
	{
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
	}

	public SaveSheet.Thumbnail GetThumbnail(string key)
	{
		// Loads the sheet lazily on first use, as Save and SaveSheet also do.
		if (this.Sheet == null)
		{
			this.LoadSheet();
		}
		return this.Sheet[key];
	}

	private string applicationPath;

	private string primaryPath;

	private string secondaryPath;

	/// <summary>
	/// Appended to whichever root is chosen, and also used by GetAllSavesAsFileInfos for each root.
	/// </summary>
	private string saveFolder = "/Saves";

	private string testSave = "test.txt";

	private string saveFileExtension = ".cssave";

	private string screenshotExtension = ".jpg";

	private bool primaryAccess;

	private bool secondaryAccess;

	private string sheetFileName = "sheet_v1.json";

	/// <summary>
	/// Save adds or strips this prefix on file names depending on sandbox mode.
	/// </summary>
	private string sandboxSavePrefix = "[Sandbox] ";

	/// <summary>
	/// Holds every id handed out by GetGlobalId so later calls avoid them.
	/// </summary>
	public List<int> globalIds = new List<int>();

	/// <summary>
	/// TypeNameHandling.Auto writes type names where the runtime type differs from the declared
	/// one, which lets toSave items come back as their concrete types. NullValueHandling.Ignore
	/// keeps a null md5 out of the hashed JSON.
	/// </summary>
	private JsonSerializerSettings settings = new JsonSerializerSettings
	{
		TypeNameHandling = TypeNameHandling.Auto,
		SerializationBinder = new LanleTix.Utils.GameTypesBinder(),
		NullValueHandling = NullValueHandling.Ignore,
		ReferenceLoopHandling = ReferenceLoopHandling.Ignore
	};

	/// <summary>
	/// Stays null until LoadSheet runs; every reader checks for null and loads first.
	/// </summary>
	private SaveSheet Sheet;
}
