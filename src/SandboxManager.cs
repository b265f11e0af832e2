using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton holding the sandbox-mode flag; every assignment to IsSandBox fires
/// OnSandboxModeChange, even when the value is unchanged. SetSandboxMode turns the mode on, repairs
/// all stands, sets the cash, and toggles two object lists. The nested SandboxManagerSave stores
/// the flag, and on load it calls SetSandboxMode only when the flag was true.
/// </summary>
public class SandboxManager : LanleTix.Singleton<SandboxManager> {
	/// <summary>
	/// Resetting goes through the property, so OnSandboxModeChange fires with false.
	/// </summary>
	protected override void ReInit()
	{
		base.ReInit();
		IsSandBox = false;
	}

	public List<GameObject> ToDeactive;
	public List<GameObject> ToActive;

	public System.Action<bool> OnSandboxModeChange;
	bool _isSandBox = false;

	public bool IsSandBox {
		get {
			return _isSandBox;
		}
		set {
			_isSandBox = value;
			if (OnSandboxModeChange != null)
			{
				OnSandboxModeChange(_isSandBox);
			}
		}
	}

	public void SetSandboxMode()
	{
		IsSandBox = true;
		StandsStartStateManager.Me.InstantRepairAllOfStand();
        // Cash is forced to a fixed 999999.
        PlayerStats.Me.ForceSetCash(999999f);

        // Null entries in either list are skipped.
        foreach (var item in ToActive)
		{
			if (item != null)
			{
				item.SetActive(true);
			}
		}

		foreach (var item in ToDeactive)
		{
			if (item != null)
			{
				item.SetActive(false);
			}
		}

		PreparePerks();
	}

	void PreparePerks()
	{

	}

	public class SandboxManagerSave : ISaveable
	{
		public bool IsSandboxActive;
		public void AfterLoad()
		{
			if (IsSandboxActive)
			{
				SandboxManager.Me.SetSandboxMode();
			}
		}

		public void BeforeSave()
		{
		}

		public bool BinaryData(out int id, out byte[] data)
		{
			data = null;
			id = int.MinValue;
			return false;
		}

		public void DeserializeBinary(Dictionary<int, byte[]> data)
		{
		}
	}

	/// <summary>
	/// Captures only the current flag; the object lists and cash are rebuilt by SetSandboxMode on
	/// load.
	/// </summary>
	public ISaveable SaveYourself()
    {
		var r = new SandboxManagerSave();
		r.IsSandboxActive = this.IsSandBox;
		return r;
    }

}
