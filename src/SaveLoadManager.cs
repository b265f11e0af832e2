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
			return this.BaseGameDataDirectory + this.saveFolder;
		}
	}

	public string BaseGameDataDirectory
	{
		get
		{
			this.SetupBasedPathByAccessControl();
			bool flag = this.primaryAccess;
			string result;
			if (flag)
			{
				result = this.primaryPath;
			}
			else
			{
				bool flag2 = this.secondaryAccess;
				if (flag2)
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
		Utils.InitCrcTable();
		Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
	}

	public int GetGlobalId()
	{
		int num;
		do
		{
			num = UnityEngine.Random.Range(-2147483647, int.MaxValue);
		}
		while (this.globalIds.Contains(num) || num == -2147483648);
		this.globalIds.Add(num);
		return num;
	}

	public void Save(string fileName, string additionalPath = "")
	{
		this.CreateDirectoryIfNotExist(this.SavePath + additionalPath);
		string text = fileName;
		bool isSandBox = Singleton<SandboxManager>.me.IsSandBox;
		if (isSandBox)
		{
			bool flag = fileName.Length < this.sandboxSavePrefix.Length || fileName.Substring(0, this.sandboxSavePrefix.Length) != this.sandboxSavePrefix;
			if (flag)
			{
				text = this.sandboxSavePrefix + fileName;
			}
		}
		else
		{
			bool flag2 = fileName.Length > this.sandboxSavePrefix.Length && fileName.Substring(0, this.sandboxSavePrefix.Length) == this.sandboxSavePrefix;
			if (flag2)
			{
				text = fileName.Substring(this.sandboxSavePrefix.Length);
			}
		}
		bool flag3 = fileName != text;
		if (flag3)
		{
			this.RemoveSaveFile(this.SavePath + "//" + fileName);
		}
		CookingSave cookingSave = this.PrepareSave();
		bool flag4 = this.Sheet == null;
		if (flag4)
		{
			this.LoadSheet();
		}
		this.Sheet.thumbnails[text] = new SaveSheet.Thumbnail(PlayerStats.Me.DayNum, PlayerStats.Me.Cash, Singleton<RecipesManager>.Me.ServeTime, PlayerStats.Me.fame, PlayerStats.Me.fameLevel);
		this.WriteZip(this.SavePath + additionalPath + "/" + text + this.saveFileExtension, this.SaveInternal(cookingSave), cookingSave);
		this.SaveSheet();
		Texture2D tex = PhotoModeEffects.RenderMainCameraToTexture2DWithResolution(320, 180, FpsCamera.Me.normalCamera, FpsCamera.Me.uiCamera);
		PhotoModeEffects.SaveScreenshotToPath(tex, this.SavePath + additionalPath + "/" + text + this.screenshotExtension);
	}

	public void SaveObjects(string fileName, string content)
	{
		this.CreateDirectoryIfNotExist(this.SavePath);
		using (StreamWriter streamWriter = new StreamWriter(this.SavePath + "/" + fileName + this.saveFileExtension))
		{
			streamWriter.WriteLine(content);
		}
	}

	public bool RemoveSaveFile(string path)
	{
		bool result = false;
		string text = path + this.saveFileExtension;
		bool flag = this.SaveExists(path);
		if (flag)
		{
			File.Delete(text);
			result = true;
		}
		string text2 = path + this.screenshotExtension;
		bool flag2 = result && File.Exists(text2);
		if (flag2)
		{
			File.Delete(text2);
		}
		return result;
	}

	private void WriteZip(string fullPath, string json, CookingSave cs)
	{
		using (ZipFile zipFile = new ZipFile())
		{
			zipFile.ParallelDeflateThreshold = -1L;
			zipFile.AddEntry("JSON", json);
			foreach (ISaveable saveable in cs.toSave)
			{
				byte[] buffer;
				int num;
				bool flag = saveable.BinaryData(out num, out buffer);
				if (flag)
				{
					zipFile.AddEntry(num.ToString(), buffer);
				}
			}
			zipFile.Save(fullPath);
		}
	}

	public void QuickSave()
	{
		bool active = FirstPlayTutorial.Active;
		if (active)
		{
			string firstSave = this.GetFirstSave(GUILoadTutorialPhase.tutorialSavePath, true);
			string[] array = firstSave.Split(new char[]
			{
				'.'
			});
			string text = string.Join(".", array.Take(array.Length - 1).ToArray<string>());
			string sourceFileName = text + this.ScreenshotExtension;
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
		cookingSave.toSave.Add(new VersionSave().SaveYourself());
		try
		{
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
			bool flag = movableSave != null;
			if (flag)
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
		cookingSave.BeforeSave();
		return cookingSave;
	}

	private string SaveInternal(CookingSave cs)
	{
		string value = JsonConvert.SerializeObject(cs, Formatting.Indented, this.settings);
		byte[] bytes = Encoding.ASCII.GetBytes(value);
		HMACMD5 hmacmd = new HMACMD5(Constants.Me.saveSalt);
		cs.md5 = hmacmd.ComputeHash(bytes);
		return JsonConvert.SerializeObject(cs, Formatting.Indented, this.settings);
	}

	public void SaveSheet()
	{
		string path = this.SavePath + "/" + this.sheetFileName;
		bool flag = this.Sheet == null;
		if (flag)
		{
			this.LoadSheet();
		}
		string contents = JsonConvert.SerializeObject(this.Sheet, Formatting.Indented, this.settings);
		File.WriteAllText(path, contents);
	}

	public SaveSheet LoadSheet()
	{
		string path = this.SavePath + "/" + this.sheetFileName;
		bool flag = File.Exists(path);
		if (flag)
		{
			try
			{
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
		bool flag = allSaves.Length != 0;
		string[] result;
		if (flag)
		{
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
		FileInfo[] allSavesAsFileInfos = this.GetAllSavesAsFileInfos(additionalPath);
		bool flag = allSavesAsFileInfos.Length != 0;
		if (flag)
		{
			bool flag2 = descending;
			if (flag2)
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
				string[] array = allSavesAsFileInfos[i].Name.Split(new char[]
				{
					'.'
				});
				bool flag3 = array.Length < 2;
				if (!flag3)
				{
					bool flag4 = '.' + array[array.Length - 1] != this.SaveFileExtension;
					if (!flag4)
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
		Texture2D texture2D = new Texture2D(2, 2);
		string text = filePath + ".jpg";
		bool flag = File.Exists(text);
		Texture2D result;
		if (flag)
		{
			byte[] data = File.ReadAllBytes(text);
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
		bool flag = fromResources;
		CookingSave result;
		if (flag)
		{
			result = this.LoadZip(null, new MemoryStream(Resources.Load<TextAsset>(filepath).bytes));
		}
		else
		{
			bool flag2 = this.SaveExists(filepath);
			if (flag2)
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

	public CookingSave LoadZip(string fullPath, Stream stream = null)
	{
		CookingSave cookingSave = null;
		Dictionary<int, byte[]> dictionary = new Dictionary<int, byte[]>();
		using (MemoryStream memoryStream = new MemoryStream())
		{
			using (StreamReader streamReader = new StreamReader(memoryStream))
			{
				ZipFile zipFile = null;
				bool flag = stream != null;
				if (flag)
				{
					zipFile = ZipFile.Read(stream);
				}
				else
				{
					zipFile = ZipFile.Read(fullPath);
				}
				zipFile["JSON"].Extract(memoryStream);
				memoryStream.Position = 0L;
				cookingSave = JsonConvert.DeserializeObject<CookingSave>(streamReader.ReadToEnd(), this.settings);
				foreach (ZipEntry zipEntry in zipFile)
				{
					bool flag2 = zipEntry.FileName != "JSON";
					if (flag2)
					{
						using (MemoryStream memoryStream2 = new MemoryStream())
						{
							zipEntry.Extract(memoryStream2);
							memoryStream2.Position = 0L;
							dictionary.Add(int.Parse(zipEntry.FileName), memoryStream2.ToArray());
						}
					}
				}
				zipFile.Dispose();
			}
		}
		foreach (ISaveable saveable in cookingSave.toSave)
		{
			saveable.DeserializeBinary(dictionary);
		}
		return cookingSave;
	}

	public T Load<T>(string fileName)
	{
		bool flag = this.SaveExists(this.SavePath + "/" + fileName);
		T result;
		if (flag)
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
		byte[] array = (byte[])cs.md5.Clone();
		cs.md5 = null;
		string value = JsonConvert.SerializeObject(cs, Formatting.Indented, this.settings);
		byte[] bytes = Encoding.ASCII.GetBytes(value);
		HMACMD5 hmacmd = new HMACMD5(Constants.Me.saveSalt);
		byte[] array2 = hmacmd.ComputeHash(bytes);
		for (int i = 0; i < array2.Length; i++)
		{
			bool flag = array2[i] != array[i];
			if (flag)
			{
				return false;
			}
		}
		cs.md5 = array;
		return true;
	}

	public FileInfo[] GetAllSavesAsFileInfos(string additionalPath = "")
	{
		List<FileInfo> list = new List<FileInfo>();
		string path = this.primaryPath + this.saveFolder + additionalPath;
		bool flag = this.primaryAccess && Directory.Exists(path);
		if (flag)
		{
			DirectoryInfo directoryInfo = new DirectoryInfo(path);
			list.AddRange(directoryInfo.GetFiles());
		}
		path = this.secondaryPath + this.saveFolder + additionalPath;
		bool flag2 = this.secondaryAccess && Directory.Exists(path);
		if (flag2)
		{
			DirectoryInfo directoryInfo2 = new DirectoryInfo(path);
			list.AddRange(directoryInfo2.GetFiles());
		}
		path = this.applicationPath + this.saveFolder + additionalPath;
		bool flag3 = Directory.Exists(path);
		if (flag3)
		{
			DirectoryInfo directoryInfo3 = new DirectoryInfo(path);
			list.AddRange(directoryInfo3.GetFiles());
		}
		return list.ToArray();
	}

	public string[] GetAllSaves(string additionalPath = "")
	{
		FileInfo[] allSavesAsFileInfos = this.GetAllSavesAsFileInfos(additionalPath);
		string[] array = new string[allSavesAsFileInfos.Length];
		for (int i = 0; i < allSavesAsFileInfos.Length; i++)
		{
			array[i] = allSavesAsFileInfos[i].FullName;
		}
		return array.ToArray<string>();
	}

	public List<string> GetSavesFileName()
	{
		List<string> list = new List<string>();
		foreach (string path in this.GetAllSaves(string.Empty))
		{
			list.Add(Path.GetFileNameWithoutExtension(path));
		}
		return list;
	}

	private void SetupBasedPathByAccessControl()
	{
		this.primaryAccess = false;
		this.secondaryAccess = false;
		string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
		string text = folderPath + "/Vallavex-Interactive/CookingSim";
		this.CreateDirectoryIfNotExist(text);
		string path = text;
		bool flag = this.HasAccessToDirectory(path);
		if (flag)
		{
			this.primaryAccess = true;
			this.primaryPath = text;
		}
		string folderPath2 = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
		text = folderPath2.Replace("Local", "LocalLow") + "/Vallavex Interactive/CookingSimulator";
		this.CreateDirectoryIfNotExist(text);
		string path2 = text;
		bool flag2 = this.HasAccessToDirectory(path2);
		if (flag2)
		{
			this.secondaryAccess = true;
			this.secondaryPath = text;
		}
	}

	public bool HasAccessToDirectory(string path)
	{
		string str = path + "/" + this.testSave;
		try
		{
			File.Create(str).Close();
		}
		catch (Exception ex)
		{
			Debug.LogError("No acces to save folder: " + path);
			Debug.LogError(ex);
			return false;
		}
		bool flag = File.Exists(str);
		if (flag)
		{
			File.Delete(str);
		}
		return true;
	}

	public void CreateDirectoryIfNotExist(string path)
	{
		bool flag = !Directory.Exists(path);
		if (flag)
		{
			Directory.CreateDirectory(path);
		}
	}

	public SaveSheet.Thumbnail GetThumbnail(string key)
	{
		bool flag = this.Sheet == null;
		if (flag)
		{
			this.LoadSheet();
		}
		return this.Sheet[key];
	}

	private string applicationPath;

	private string primaryPath;

	private string secondaryPath;

	private string saveFolder = "/Saves";

	private string testSave = "test.txt";

	private string saveFileExtension = ".cssave";

	private string screenshotExtension = ".jpg";

	private bool primaryAccess;

	private bool secondaryAccess;

	private string sheetFileName = "sheet_v1.json";

	private string sandboxSavePrefix = "[Sandbox] ";

	public List<int> globalIds = new List<int>();

	private JsonSerializerSettings settings = new JsonSerializerSettings
	{
		TypeNameHandling = TypeNameHandling.Auto,
		NullValueHandling = NullValueHandling.Ignore,
		ReferenceLoopHandling = ReferenceLoopHandling.Ignore
	};

	private SaveSheet Sheet;
}
