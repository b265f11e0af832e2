/*
 * Save records that each capture one piece of game state and restore it after loading. SwitchSave
 * restores a switch's mode and rotation by looking up its id, ToolSave recreates a tool from its
 * asset id and pose, and WorkStandSave only checks that its stand still exists. None carries
 * binary data: BinaryData reports int.MinValue with no bytes and returns false, so WriteZip adds
 * no entry for them.
 */
using System;
using System.Collections.Generic;
using LanleTix;
using UnityEngine;

public class VersionSave : ISaveable
{
	public virtual void AfterLoad()
	{
		Debug.Log("Save loaded. Saved on version: " + this.version);
	}

	/// <summary>
	/// Returns a new record holding the current game version rather than filling this instance.
	/// </summary>
	public ISaveable SaveYourself()
	{
		return new VersionSave
		{
			version = VersionCheck.Version
		};
	}

	public void BeforeSave()
	{
	}

	public bool BinaryData(out int id, out byte[] data)
	{
		id = int.MinValue;
		data = null;
		return false;
	}

	public void DeserializeBinary(Dictionary<int, byte[]> data)
	{
	}

	[SerializeField]
	public string version;
}

public class SwitchSave : ISaveable
{
	public virtual SwitchSave Set(Switch sw)
	{
		this.mode = sw.Mode;
		this.switchId = sw.id;
		this.localRotation = sw.transform.localRotation;
		return this;
	}

	/// <summary>
	/// Applies only when the id resolves to a Switch. Subclasses extend the restore through
	/// AfterLoadSwitch, which runs after mode and rotation are set.
	/// </summary>
	public virtual void AfterLoad()
	{
		Tool nonZeroTool = Singleton<ToolsManager>.Me.GetNonZeroTool(this.switchId);
		bool flag = nonZeroTool != null && nonZeroTool is Switch;
		if (flag)
		{
			Switch @switch = (Switch)nonZeroTool;
			@switch.Mode = this.mode;
			@switch.transform.localRotation = this.localRotation;
			this.AfterLoadSwitch(@switch);
		}
		else
		{
			Debug.LogError("LOAD: Missing Switch " + this.switchId.ToString());
		}
	}

	protected virtual void AfterLoadSwitch(Switch sw)
	{
	}

	public void BeforeSave()
	{
	}

	public bool BinaryData(out int id, out byte[] data)
	{
		id = int.MinValue;
		data = null;
		return false;
	}

	public void DeserializeBinary(Dictionary<int, byte[]> data)
	{
	}

	public int mode;

	public int switchId;

	public Quaternion localRotation;
}

public class ToolSave : MovableSave
{
	/// <summary>
	/// Logs a missing tool and still returns the result, which is null when creation failed or the
	/// tool is not an IMovable.
	/// </summary>
	public override IMovable AfterLoadMovable()
	{
		Tool tool = Singleton<ToolsManager>.Me.CreateTool(this.assetId, this.position, this.rotation, false);
		bool flag = tool == null;
		if (flag)
		{
			Debug.LogError("LOAD: Missing Tool " + this.movableId.ToString() + " " + this.assetId.ToString());
		}
		return tool as IMovable;
	}
}

public class WorkStandSave : ISaveable
{
	/// <summary>
	/// Copies only the stand id; the condition, repair and broken fields are left unchanged.
	/// </summary>
	public virtual WorkStandSave Set(WorkStand stand)
	{
		this.id = stand.id;
		return this;
	}

	public virtual void AfterLoad()
	{
		WorkStand workStand = Singleton<StandsManager>.Me.GetWorkStand(this.id);
		bool flag = workStand != null;
		if (!flag)
		{
			Debug.LogError("LOAD: Missing WorkStand " + this.id.ToString());
		}
	}

	public void BeforeSave()
	{
	}

	public bool BinaryData(out int id, out byte[] data)
	{
		id = int.MinValue;
		data = null;
		return false;
	}

	public void DeserializeBinary(Dictionary<int, byte[]> data)
	{
	}

	public int id;

	public float condition;

	public bool duringRepairSelf;

	public bool broken;
}
