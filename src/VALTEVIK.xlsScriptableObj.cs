/*
 * An asset holding one BattleTutorialInfo, which Serialize writes out as JSON through LitJson.
 */
using System;
using UnityEngine;

[Serializable]
public class BattleTutorialData : ScriptableObject
{
	public BattleTutorialInfo battleTutorialInfo;
	
	public string Serialize()
	{
		return LitJson.JsonMapper.ToJson(battleTutorialInfo);
	}
}
