/*
 * Describes one entry of a wave. A non-negative id spawns count enemies of the given kind. A
 * negative id instead holds a Command value, written by SetCommand. The fields param and param2
 * are shared slots that several getters read under different names, depending on the command.
 */
using System;
using System.Xml.Serialization;

using UnityEngine;

using Constants = MapItem.Constants;

[Serializable]
public class WaveInfo
{
	public enum Type
	{
		Unit = 0,
		NoTarget,
		Boss,
		MBoss,
	}

	public enum Command
	{
		WaitFrame = -1,
		WaitDestroyAll = -2,
		WaitDestroyWave = -3,
		BeginInfinityCount = -4,
		BeginInfinityFrame = -5,
		WaitInfinityEnd = -6,
	}

	private static string[] typeNames = new[] { "敵","非敵","ボス", "中ﾎﾞｽ"};


	/// <summary>
	/// An int cast to Type. Any value other than NoTarget, including values with no name, counts as
	/// a target in isTarget.
	/// </summary>
	public int type;
	public bool enabled = true;
	public int id;
	public int level = 1;
	public int count = 1;
	public int enterId = 1;
	public int way = 5;

	public int aiType;	//id
	public int enterType;	//id

	public int param;
	public int param2;

	public int dropRate;


	public bool isDestroyObject;
	public Type GetEnemyType()
	{
		return (Type)type;
	}
	public static string[] GetTypeNames() { return typeNames; }

	public WaveInfo()
	{
	}

	public bool isTarget()
	{
		return type != (int)Type.NoTarget;
	}

	public bool isBoss()
	{
		return type == (int)Type.Boss;
	}

	public bool isMBoss()
	{
		return type == (int)Type.MBoss;
	}

	/// <summary>
	/// A boss always counts as one enemy, because for bosses count is read as hit points through
	/// GetBossHp.
	/// </summary>
	public int GetCount()
	{
		return isBoss() ? 1 : count;
	}

	public int GetBossHp()
	{
		return this.count;
	}

	/// <summary>
	/// Every Command value is negative, so a negative id marks a command rather than an enemy id.
	/// </summary>
	public bool isCommand()
	{
		return id < 0;
	}

	public Command GetCommand()
	{
		return (Command)id;
	}

	public void SetCommand(Command command)
	{
		this.id = (int)command;
	}


	public int GetWaitFrame()
	{
		return param;
	}

	public int GetWaitDestroyWaveId()
	{
		return param;
	}

	public int GetInfinityEnemySetId()
	{
		return param;
	}

	public int GetInfinityCount()
	{
		return param2;
	}

	public int GetInfinityFrame()
	{
		return param2;
	}

	public int GetTargetInfinityIndex()
	{
		return param;
	}

	/// <summary>
	/// True for either infinity-start command. GetInfinityCount and GetInfinityFrame both read
	/// param2.
	/// </summary>
	public bool isBeginInfinity()
	{
		return id == (int)Command.BeginInfinityCount || id == (int)Command.BeginInfinityFrame;
	}

	public WaveInfo Clone()
	{
		var cln = (WaveInfo)this.MemberwiseClone();
		return cln;
	}
}
