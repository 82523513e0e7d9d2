/*
 * Runs the treasure-box reward sequence as a state machine that PlayTreasureBox steps each frame
 * using phaseFrame. Init makes front defenders exit, spawns the boxes one by one in indexSort
 * order and opens the info panel. Fall waits for every box animation to end, and Ready loops
 * footstep sounds until a box is pressed. OnPressTreasureBox starts the chosen box, disables all
 * colliders and attaches a hidden light. PlayBox and PlayItem reveal the reward and finally enable
 * the tap that IsOpenTreasureBox's caller waits for.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public partial class Manager : MonoBehaviour
{
	//---------------------------------------
	//
	//	お宝発掘
	//
	bool IsOpenTreasureBox()
	{
		return treasureController != null && treasureController.IsFinishActing();
	}

	void ChangePhaseTreasureBox()
	{
		treasureController = new TreasureBoxController();
		ChangePhase(Phase.TreasureBox);
	}
	
	void PlayTreasureBox()
	{
		switch(treasureController.state)
		{
		case TreasureBoxController.State.Init:		PlayTreasureBoxInit();			break;
		case TreasureBoxController.State.Fall:		PlayTreasureBoxFall();			break;
		case TreasureBoxController.State.Ready:		PlayTreasureBoxReady();			break;
		case TreasureBoxController.State.PlayBox:	PlayTreasureBoxPlay();			break;
		case TreasureBoxController.State.PlayItem:	PlayTreasureItemPlay();			break;
		case TreasureBoxController.State.End:		PlayTreasureBoxEnd();			break;
		}
	}
	
	void PlayTreasureBoxInit()
	{
		// Box i spawns at frame 15 + 3 * i, so the third box (index 2) appears at frame 21. Only
		// boxes spawned before frame 23 get the frame-23 animation effect.
		if(phaseFrame == 1)
		{
			foreach(Defender defender in aliveDefenders)
			{
				if(defender.deckIcon.isFront)
				{
					defender.exitFrame = EffectCutInFrame;
				}
			}
		}
		else if(phaseFrame == 23)
		{
			foreach(TreasureBoxEffect effect in treasureController.effects)
			{
				CreateCharaAnimEffect(effect.transform.localPosition.FlipY(), 5013, 50);
			}
		}
		else if(phaseFrame == 27)
		{
			go.PlaySe("character_down");
		}
		else if(phaseFrame == 35)
		{
			treasurePanelRoot.gameObject.SetActive(true);
			treasureController.panel = TreasureBoxInfoPanel.CreateOpen(treasurePanelRoot, treasurePanelPrefab);
			phaseFrame = 0;
	        treasureController.ChangeState(TreasureBoxController.State.Fall);
		}
		else
		{
	        List<TreasureBoxEffect> effects = treasureController.effects;
			int index = effects.Count;
			if(index < treasureController.indexSort.Count)
			{
				int nextPhaseOpenFrame = 15 + 3 * index;
				if(phaseFrame == nextPhaseOpenFrame)
				{
		        	int point = treasureController.indexSort[index];
					effects.Add(CreateTreasureBoxEffect(treasureController.basePoint[point]));
				}
			}
		}
	}
	
	void PlayTreasureBoxFall()
	{
        // An empty effect list counts as finished.
        bool endActingInBox = true;
		foreach(TreasureBoxEffect effect in treasureController.effects)
		{
			endActingInBox &= effect.IsEnd;
		}
		if(endActingInBox)
		{
			foreach(TreasureBoxEffect effect in treasureController.effects)
			{
				effect.ChangeActionIdling();
			}
        	phaseFrame = 0;
        	treasureController.ChangeState(TreasureBoxController.State.Ready);
		}
	}
	
	void PlayTreasureBoxReady()
	{
		// Resetting phaseFrame at 55 repeats the footstep sounds at 37 and 49 on every cycle until
		// a box is pressed.
		if(phaseFrame == 37 || phaseFrame == 49)
		{
			go.PlaySe("walk");
		}
		else if(phaseFrame == 55)
		{
			phaseFrame = 0;
		}
	}
	
	void PlayTreasureBoxPlay()
	{
        bool endPlaying = true;
		foreach(TreasureBoxEffect effect in treasureController.effects)
		{
			endPlaying &= effect.IsEnd;
		}

		if(phaseFrame == 16)
		{
			go.PlaySe("attack_physical");
		}

		if(endPlaying)
		{
			go.PlaySe("evolved_results");
	        treasureController.light.SetActive(true);
        	phaseFrame = 0;
	        treasureController.ChangeState(TreasureBoxController.State.PlayItem);
		}
	}

	void PlayTreasureItemPlay()
	{
		// ライトがなかったら縮退実行
		if (treasureController.light == null)
		{
        	phaseFrame = 0;
	        treasureController.ChangeState(TreasureBoxController.State.End);
		}

		// The reward info appears at frame 185 and taps are accepted after 190. Below frame 120,
		// the mission sound plays at 40, 75 and 110.
		if(phaseFrame > 190) { //最終演出が終了したらタップを受けつける
            pressFullscreenTap.enabled = true;
            spriteTouchScrreen.enabled = true;
        }
        else if (phaseFrame == 185){
        	go.PlaySe(SeName.get_rare_character);
        	//獲得したお宝の情報を表示する
        	BattleMilestone.TreasureParam gotTreasureStashQuantity = go.dungeonTreasure;
        	treasureController.panel.SetInfo(gotTreasureStashQuantity.bonusId, gotTreasureStashQuantity.num);
        }
        else if(phaseFrame < 120) {
        	// 一定間隔でSEを鳴らす
			if (phaseFrame == 40) {
				go.PlaySe("add_mission");
			}
			else if (phaseFrame > 40 && (phaseFrame - 40) % 35 == 0) {
				go.PlaySe("add_mission"); 
			}
        }
	}

	void PlayTreasureBoxEnd()
	{
        pressFullscreenTap.enabled = true;
        spriteTouchScrreen.enabled = true;
	}

	void OnPressTreasureBox(TreasureBoxEffect pressed)
	{
		// Disabling every collider ensures that only one box can be opened.
		pressed.ChangeActionPlaying();
		treasureController.panel.HideActing();
		treasureController.light = TreasureBoxEffectLight.Create(pressed.transform, this.treasureEffectLightPrefab);	// タッチした箱に光を生成する
		treasureController.light.SetActive(false);
		foreach(TreasureBoxEffect effect in treasureController.effects)
		{
			effect.SetCollider(false);
		}
		treasureController.panel.HideInfo();

		BattleMilestone.TreasureParam tbp = this.go.dungeonTreasure;
		treasureController.light.SetIconName(TreasureHunter.Config.GetTreasureIconSpriteName(tbp.itemId,tbp.bonusId));
		phaseFrame = 0;
		treasureController.ChangeState(TreasureBoxController.State.PlayBox);
	}
}
