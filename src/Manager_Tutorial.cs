/*
 * Holds the tutorial talk-event layer: bit-mask checks for disabled UI, loading tutorial data
 * during init, and the list of TalkEventEntity objects. Each frame, UpdateTalkEvent advances the
 * entities and copies their disable masks into the manager fields that the isDisable* checks read.
 * Events start only on mission stages with no stars yet, and RestoreTalkEvent reapplies saved
 * progress when continuing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class Manager
{
	// --------------------------------
	//
	//
	// 非表示
	//
	bool isDisableStat(BattleTutorial.DisableStat checkDisableStat)
	{ return !((disableStat & checkDisableStat) == (BattleTutorial.DisableStat)0); }
	/// <summary>
	/// Each check returns true when any bit of the argument is set in its mask.
	/// </summary>
	bool isDisableDeckSkillStat(BattleTutorial.DisableDeckSkillStat checkDisableStat)
	{ return !((disableDeckSkillStat & checkDisableStat) == (BattleTutorial.DisableDeckSkillStat)0); }
	bool isDisableCharaStat(BattleTutorial.DisableCharaStat checkDisableStat)
	{ return !((disableCharaStat & checkDisableStat) == (BattleTutorial.DisableCharaStat)0); }
	bool isDisableSkillPanelStat(BattleTutorial.DisableSkillPanelStat checkDisableStat)
	{ return !((disableSkillPanelStat & checkDisableStat) == (BattleTutorial.DisableSkillPanelStat)0); }
	
	
	
	
	//---------------------------------------
	//
	//	チュートリアル初期化
	//
	IEnumerator InitTutorialCoroutine()
	{
		// Preloading happens before the stageInfo check, so the panel is ready even when there is
		// no tutorial.
		yield return StartCoroutine(tutorialPanel.Preload());
		
		if(stageInfo == null) {
			yield break;
		}
		
		//チュートリアル読み込み
		battleTutorialId = stageInfo.talkEventId;
		// A talkEventId of 0 or less means the stage has no tutorial.
		if(battleTutorialId > 0) {
			List<BattleTutorialArray> tutorials = null;
			yield return StartCoroutine(go.LoadBattleTutorial(battleTutorialId, (x) => { tutorials = x; }));
			LoadTalkEvent(battleTutorialId, tutorials);
			RestoreTalkEvent();
			
			if(TutorialController.instance.isTutorial) {
				menuDialogExitButton.GetComponent<BoxCollider>().enabled = false;
				menuDialogExitButtonSprite.color = new Color(0.3f, 0.3f, 0.3f);
				menuDialogExitButtonLabel.color = new Color(0.3f, 0.3f, 0.3f);
			}
		}
	}
	
	//---------------------------------------
	//
	//	ステップ移動中？
	//
	public bool IsTalkEventStepMove
	{
		get {
			foreach(Manager.TalkEventEntity entity in talkEvent) {
				if(entity.state != Manager.TalkEventEntity.State.Update) continue;
				if(entity.IsStepMove) return true;
			}
			return false;
		}
	}
	
	//---------------------------------------
	//
	//	読み込み
	//
	public bool LoadTalkEvent(int id, List<BattleTutorialArray> list)
	{
		// A repeated id is ignored, and the method returns true either way.
		Manager.TalkEventEntity myTalkEvent = talkEvent.Find(x => x.id == id);
		if(myTalkEvent != null) {
			// もう読み込み中らしい
		}
		else {
			talkEvent.Add(new Manager.TalkEventEntity(id, list));
		}
		return true;
	}
	
	//---------------------------------------
	//
	//	開始
	//
	public bool StartTalkEvent(int id, int subID = 0)
	{
		// テュートリアルの開始フラグ
		bool flag = true;
		// 初期星チュートリアル表示フラグ
		bool isDefaultStarStageTutorial = false;
		// ミッションバトルだった場合
		if(go.playerInfo.IsBattleType(BattleType.Mission)){
			int stageId = go.GetStageId(	go.playerInfo.battleType,
											go.dungeonTypeIndex,
											go.dungeonIndex,
											go.stageIndex
									);
			// 初期ステージだった場合
			isDefaultStarStageTutorial = go.playerInfo.GetStageStar(stageId) == 0;
		}
		// The flag ends up true only on a mission stage with zero stars. Otherwise any loaded
		// entity is stopped and false is returned.
		flag = isDefaultStarStageTutorial;
		
		// テュートリアル読み込み
		Manager.TalkEventEntity myTalkEvent = talkEvent.Find(x => x.id == id);
		if(!flag){ // フラグが建ってない場合
			// もし既にメモリにいる場合は停止させる
			if(myTalkEvent != null) {
				myTalkEvent.Stop();
			}
			return false;
		}
		
		// テュートリアルフラグが建った後で
		if(myTalkEvent != null) {
			myTalkEvent.Play(subID);
		}
		else {
			// An entity started without loaded data is created from its id alone.
			Manager.TalkEventEntity entity = new Manager.TalkEventEntity(id);
			talkEvent.Add(entity);
			entity.Play(subID);
		}
		return true;
	}
	
	
	//---------------------------------------
	//
	//	全停止
	//
	public void StopAllTalkEvent()
	{
		talkEvent.Clear();
	}
	
	//---------------------------------------
	//
	//	イベント更新
	//
	public void UpdateTalkEvent()
	{
		// clearFlag is an out argument that each playing entity overwrites, so the check below
		// sees the last value written.
		bool clearFlag = false;
		List<Manager.TalkEventEntity> removeList = new List<Manager.TalkEventEntity>();
		foreach(Manager.TalkEventEntity entity in talkEvent) {
			switch(entity.state) {
				case Manager.TalkEventEntity.State.Load:
					// An entity in Load moves to Update only when Start returns false.
					if(!entity.Start())
						entity.state = Manager.TalkEventEntity.State.Update;
					break;
					
				case Manager.TalkEventEntity.State.Update:
					if(entity.isPlay)
						if(!entity.Update(out clearFlag))
							entity.state = Manager.TalkEventEntity.State.Finish;
					// The masks are copied from every updating entity, even one not playing; with
					// several entities, the last one wins.
					this.disableStat = entity.disableStat;
					this.disableDeckSkillStat = entity.disableDeckSkillStat;
					this.disableCharaStat = entity.disableCharaStat;
					this.disableSkillPanelStat = entity.disableSkillPanelStat;
					
					break;
			}
		}

		if(clearFlag) {
			ClearTutorialFlags();
			DragCancelFromTutorial();
		}

		// 削除
		foreach(Manager.TalkEventEntity entity in removeList) {
			talkEvent.Remove(entity);
		}
	}
	
	//復帰
	void RestoreTalkEvent()
	{
		// The tutorial is started with mapIndex as its sub id, then saved step index and delay are
		// restored by matching id. Finally the disable mask and counters are reset.
		if(battleTutorialId > 0) {
			StartTalkEvent(battleTutorialId, mapIndex);
		}

		if(continueTemporary != null) {
			foreach(BattleMilestone.TutorialParam param in continueTemporary.tutorials) {
				// 復元
				foreach(Manager.TalkEventEntity entity in talkEvent) {
					if(entity.id == param.tutorialId) {
						entity.Restore(param.currentTutorialIndex, param.delayFrame);
					}
				}
			}
		}

		disableStat = (BattleTutorial.DisableStat)0;
		ClearTutorialFlags();
	}
	
	void ClearTutorialFlags()
	{
		moveDeckCount = 0;
		attackDefenderCount = 0;
		attackAttackerCount = 0;
		deadDefenderCount = 0;
		deadAttackerCount = 0;
		deadBossCount = 0;
	}
	
	//OKボタン
	void OnPressTutorialOK()
	{
		tutorialPanel.Close();
		// Only entities in the Update state advance a step.
		foreach(Manager.TalkEventEntity entity in talkEvent) {
			if(entity.state != Manager.TalkEventEntity.State.Update) continue;
			entity.NextStep();
		}
	}
	void OnPressTutorialTextureOK()
	{
		tutorialTexturePanel.Close();
	}
}
