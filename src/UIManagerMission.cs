using UnityEngine;

/// <summary>
/// Ui manager mission.
/// </summary>
public class UIManagerMission : CYSAREX.Singleton<UIManagerMission>
{
	/// <summary>
	/// The world map UI manager.
	/// 難易度ボタン、ミッション選択ボタンなどはこのObject（prefab）に紐づく
	/// １つのWorldには１つのMissionを登録
	/// </summary>
	[SerializeField]
	private HMWorldMapUIManager _worldMapMgr;
	
	
	/// <summary>
	/// The singleton hooks are overridden with no added work.
	/// </summary>
	protected override void OnAwake ()
	{
	}
	
	
	protected override void OnDestroyFunc ()
	{
	}
	
	
	void OnDisable()
	{
	}
	
}
