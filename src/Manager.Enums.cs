/*
 * Holds Manager's nested enums for touch, phase, skill, deck, result and arena states, plus two
 * helpers. TalkEventEntity plays a list of tutorial events: Play selects one list by index, and
 * Update is then called once per frame. Each call applies state-change and command events at once,
 * waits for Manager's condition on the next event, counts down that event's delay, and then shows
 * its panel. NextStep can chain a following event with a matching panel. TreasureBoxController
 * shuffles drop positions and tracks its own state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public partial class Manager : MonoBehaviour
{
	#region [Types]
	public enum TouchMode
	{
		None,
		TouchSkillPosition,
		TouchDeck,
		TouchDeckOut,
		TouchDeckSkill,
		TouchDeckSkillOut,
		TouchDefender,
		TouchDefenderOut,
		MoveDefender,
		MoveAim,
		DragDeck,	//デッキドラッグ中
		LongPressDeck
	}
	
	private enum Phase
	{
		Loading,
		FadeIn,
		Deploy,
		Start,
		Boss,
		EnterExit,
		Game,
		DragDeckIcon,
		ChangeDeck,
		ConfirmSkill,
		CutIn,
		Effect,
		SummonFriends,
		Over,
		Clear,
		Resurrecting,	// だれかを復活させているとき
		Resurrected,
		ClearConnect, // バトル終了時に接続があったとき
		Wipe,
		FadeOut,
		ArenaFadeIn,
		ArenaClear,
		ArenaResult,
		ArenaWipe,
		TreasureBox,
		None,	// 何もしない（更新を止める）
	}

	public enum PhaseSkillState
	{
		Exec,
		Apply
	}
	public enum PhaseEffectState
	{
		Skill,
		Reflect
	}

	public enum ReflectActionPhase
	{
		Intro,
		PhaseSelect,
		Common,
		AttackRepeat,
		Outro
	}

	/// <summary>
	/// Each value is a distinct power of two, so values can be combined into one mask with OR.
	/// </summary>
	public enum DeckPhase {
		Back	= 1,
		Create	= 2,
		Wait	= 4,
		Change	= 8,
		Front	= 16,
		Finish	= 32,
	}

	enum ResultType
	{
		None,
		Win,
		Lose,
		Draw
	}

	enum BossCutInState
	{
		Idle,
		Start
	}

	private enum ArenaMapType
	{
		Normal,
		Max
	}

	/// <summary>
	/// Keeps the cursor and delay counter for one tutorial sequence, along with the disable-state
	/// values that its events set.
	/// </summary>
	public class TalkEventEntity
	{
		protected int battleTutorialId;
		protected System.Collections.IEnumerator loadEnumretor;
		private int currentTutorialIndex;
		private int tutorialAwakeCount;
		protected Manager manager;
		protected List<BattleTutorialArray> _talkData = new List<BattleTutorialArray>();
		private List<BattleTutorial> currentTalk = new List<BattleTutorial>();

		public BattleTutorial.DisableStat disableStat;
		public BattleTutorial.DisableDeckSkillStat disableDeckSkillStat;
		public BattleTutorial.DisableCharaStat disableCharaStat;
		public BattleTutorial.DisableSkillPanelStat disableSkillPanelStat;

		/// <summary>
		/// With this constructor, state keeps its default of Load, the first enum value.
		/// </summary>
		public TalkEventEntity(int id)
		{
			this.battleTutorialId = id;
			manager = Manager.inctance;
		}

		public TalkEventEntity(int id, List<BattleTutorialArray> talkData)
		{
			this.battleTutorialId = id;
			manager = Manager.inctance;
			_talkData = talkData;
			state = State.Update;
		}

		public int id
		{
			get
			{
				return this.battleTutorialId;
			}
		}

		public enum State
		{
			Load,
			Update,
			Finish
		}

		public State state
		{
			get;
			set;
		}

		public int CurrentTutorialIndex
		{
			get
			{
				return this.currentTutorialIndex;
			}
		}

		/// <summary>
		/// Returns 0 once the cursor is past the end of the current list.
		/// </summary>
		public int DelayFrame
		{
			get
			{
				if (currentTalk == null) return 0;
				if (this.currentTutorialIndex >= this.currentTalk.Count) return 0;

				return this.currentTalk[this.currentTutorialIndex].delayFrame;
			}
		}

		/// <summary>
		/// Always moves the cursor. The delay is written into the event at the new index only when
		/// that index is inside the list.
		/// </summary>
		public void Restore(int newTutorialIndex, int newDelayFrame)
		{
			this.currentTutorialIndex = newTutorialIndex;

			if (this.currentTutorialIndex < this.currentTalk.Count)
			{
				BattleTutorial currentTutorialEvent = this.currentTalk[this.currentTutorialIndex];
				currentTutorialEvent.delayFrame = newDelayFrame;
			}
		}

		public bool isPlay
		{
			get;
			set;
		}

		/// <summary>
		/// Throws when subID is not a valid index into the talk data. A Load state is left
		/// unchanged, and only Finish goes back to Update.
		/// </summary>
		public void Play(int subID = 0)
		{
			this.currentTutorialIndex = 0;
			this.tutorialAwakeCount = 0;
			this.isPlay = true;

			currentTalk = _talkData[subID].battleTutorials;

			if (state == State.Finish)
			{
				state = State.Update;
			}
		}

		/// <summary>
		/// True while a delay countdown is in progress.
		/// </summary>
		public bool IsStepMove
		{
			get
			{
				return this.tutorialAwakeCount > 0 ? true : false;
			}
		}

		public void Stop()
		{
			this.isPlay = false;
		}

		/// <summary>
		/// Advances the load enumerator one step per call and returns true while it still has
		/// steps. After that it drops the enumerator, so every later call returns false.
		/// </summary>
		public bool Start()
		{
			if (this.loadEnumretor != null)
			{
				if(this.loadEnumretor.MoveNext())
				{
					return true;
				}
				this.loadEnumretor = null;
			}
			return false;
		}

		public bool Update(out bool isAwake)
		{
			isAwake = false;

			// Once all events are used up, playback stops and false is returned.
			if (this.currentTutorialIndex >= this.currentTalk.Count)
			{
				this.isPlay = false;
				return false;
			}

			BattleTutorial currentEvent = this.currentTalk[this.currentTutorialIndex];

			// The counter was loaded in an earlier call. With delayFrame 3, the panel shows on the
			// third call after the call in which the condition held.
			if (this.tutorialAwakeCount > 0)
			{
				if (--this.tutorialAwakeCount == 0)
				{
					isAwake = true;
				}
			}
			else
			{
				// State-change and command events are applied and skipped within this same call,
				// and the loop stops at the first event of any other type. If the list ends on one
				// of these events, false is returned at once.
				while (true)
				{
					bool flag = false;
					switch (currentEvent.GetEventType())
					{
						case BattleTutorial.EventType.changeStat:
							this.disableStat = currentEvent.GetDisableStat();
							break;
						case BattleTutorial.EventType.changeStatDeck:
							this.disableDeckSkillStat = currentEvent.GetDisableDeckSkillStat();
							break;
						case BattleTutorial.EventType.changeStatChara:
							this.disableCharaStat = currentEvent.GetDisableCharaStat();
							break;
						case BattleTutorial.EventType.changeStatSkillPanel:
							this.disableSkillPanelStat = currentEvent.GetDisableSkillPanelStat();
							break;
						case BattleTutorial.EventType.command:
							{
								DoTutorialCommand(currentEvent);
							}
							break;
						default:
							flag = true;
							break;
					}

					if (flag)
					{
						break;
					}


					if (++this.currentTutorialIndex == this.currentTalk.Count)
					{
						return false;
					}

					currentEvent = this.currentTalk[this.currentTutorialIndex];
				}

				// An event that shows a panel waits until Manager's condition for it holds, and
				// then the delay counter is loaded. A delay of 0 shows the panel in this same
				// call.
				bool flag2 = manager.GetTutorialEventCond(currentEvent);
				if (flag2)
				{
					this.tutorialAwakeCount = currentEvent.delayFrame;
					if (this.tutorialAwakeCount == 0)
					{
						isAwake = true;
					}
				}
			}
			// The cursor moves past an event only after its panel has been shown.
			if (isAwake)
			{
				this.SetTutorialPanel(currentEvent);
				this.currentTutorialIndex++;
			}
			return true;
		}

		private void DoTutorialCommand(BattleTutorial ev)
		{
			switch (ev.GetCommand())
			{
				case BattleTutorial.Command.SkillMax:
					manager.RecoverDefenderSP();
					break;

				case BattleTutorial.Command.ShowTexture:
					manager.tutorialTexturePanel.Apply(ev);
					break;
			}
		}

		/// <summary>
		/// Works on a clone, so the stored event is never changed. Each indirect target type is
		/// resolved to Direct with a screen position. When the needed character or defender is
		/// missing, the method returns and no panel is shown.
		/// </summary>
		public void SetTutorialPanel(BattleTutorial srcSet)
		{
			BattleTutorial set = srcSet.Clone();

			switch ((BattleTutorial.TargetType)set.targetType)
			{
				case BattleTutorial.TargetType.Direct:
					break;

				case BattleTutorial.TargetType.NoTarget:
					set.targetType = (int)BattleTutorial.TargetType.Direct;
					set.isDispArrow = false;
					set.isDispFrame = false;
					break;

				case BattleTutorial.TargetType.SomeChara:
					set.isDispArrow = true;
					set.isDispFrame = true;
					// マップの中央付近にいるキャラを選択
					Defender nearestDefender = manager.GetNearestDefender(new Vector3(320.0f, 320.0f, 0.0f), 1000.0f, false, false, -1, -1, -1);
					if (nearestDefender == null)
						return;

					set.targetType = (int)BattleTutorial.TargetType.Direct;
					set.SetCharaTarget((Vector2)manager.MapToScreen(nearestDefender.mapPosition));
					break;

				case BattleTutorial.TargetType.LeaderChara:
					if (manager.leader == null) return;
					set.isDispArrow = true;
					set.isDispFrame = true;

					set.targetType = (int)BattleTutorial.TargetType.Direct;
					set.SetCharaTarget(manager.MapToScreen(manager.leader.mapPosition));
					break;

				case BattleTutorial.TargetType.FriendChara:
					{
						if (manager.friend == null) return;
						set.isDispArrow = true;
						set.isDispFrame = true;

						set.targetType = (int)BattleTutorial.TargetType.Direct;
						set.SetCharaTarget(manager.MapToScreen(manager.friend.mapPosition));
					}
					break;

				case BattleTutorial.TargetType.Vip:
					{
						if (manager.vip == null) return;
						set.isDispArrow = true;
						set.isDispFrame = true;

						set.targetType = (int)BattleTutorial.TargetType.Direct;
						set.SetCharaTarget(manager.MapToScreen(manager.vip.mapPosition));
					}
					break;

				case BattleTutorial.TargetType.SomeEnemy:
					Attacker nearestAttacker = manager.GetNearestAttacker(new Vector2(320.0f, 320.0f), 1000.0f, -1, -1);
					if (nearestAttacker == null)
						return;

					set.isDispArrow = true;
					set.isDispFrame = true;
					set.targetType = (int)BattleTutorial.TargetType.Direct;
					set.SetCharaTarget(manager.MapToScreen(nearestAttacker.mapPosition));
					break;

				case BattleTutorial.TargetType.SomeBoss:
				{
					Attacker attacker = manager.GetSomeBossAttacker();
					if (attacker == null)
						return;

					set.isDispArrow = true;
					set.isDispFrame = true;
					set.targetType = (int)BattleTutorial.TargetType.Direct;
					set.SetCharaTarget(manager.MapToScreen(attacker.mapPosition));
				}
				break;

				case BattleTutorial.TargetType.Deck0:
				case BattleTutorial.TargetType.Deck1:
				case BattleTutorial.TargetType.Deck2:
				case BattleTutorial.TargetType.Deck3:
				case BattleTutorial.TargetType.Deck4:
				case BattleTutorial.TargetType.Deck5:
					set.isDispArrow = true;
					set.isDispFrame = true;
					// The slot is the offset from Deck0, so Deck3 gives slot 3 when the values are
					// consecutive.
					int deckSlotIndex = set.targetType - (int)BattleTutorial.TargetType.Deck0;
					set.targetType = (int)BattleTutorial.TargetType.Direct;
					set.SetDeckPosition(manager.GetDeckPositionScreen(deckSlotIndex));
					break;

				case BattleTutorial.TargetType.DeckSomeSkillMax:
					{
						Defender defender = manager.GetSomeSkillMaxDefender();
						if (defender == null)
							return;

						set.isDispArrow = true;
						set.isDispFrame = true;
						set.targetType = (int)BattleTutorial.TargetType.Direct;
						set.SetDeckPosition(manager.GetDeckPositionScreen(defender.deckIcon.slotIndex));
					}
					break;

				case BattleTutorial.TargetType.DeckSomeChara:
					{
						Defender defender = manager.GetNearestDefender(new Vector3(320.0f, 320.0f, 0.0f), 1000.0f, false, false, -1, -1, -1);
						if (defender ==  null)
							return;

						set.isDispArrow = true;
						set.isDispFrame = true;
						set.targetType = (int)BattleTutorial.TargetType.Direct;
						set.SetCharaTarget(manager.GetDeckPositionScreen(defender.deckIcon.slotIndex));
					}
					break;
				case BattleTutorial.TargetType.DeckLeaderChara:
					{
						if (manager.leader == null) return;

						set.isDispArrow = true;
						set.isDispFrame = true;
						set.targetType = (int)BattleTutorial.TargetType.Direct;
						set.SetCharaTarget(manager.GetDeckPositionScreen(manager.leader.deckIcon.slotIndex));
					}
					break;
				case BattleTutorial.TargetType.DeckFriendChara:
					{
						if (manager.friend == null) return;

						set.isDispArrow = true;
						set.isDispFrame = true;
						set.targetType = (int)BattleTutorial.TargetType.Direct;
						set.SetCharaTarget(manager.GetDeckPositionScreen(manager.friend.deckIcon.slotIndex));
					}
					break;
				// SpecialSkillCoop, Direct and any type not listed reach the panel unchanged.
				case BattleTutorial.TargetType.SpecialSkillCoop:
					break;
			}

			if (manager.tutorialPanel.Set(set)) {
			}
		}

		/// <summary>
		/// Expects the cursor to be 1 or more, because it reads the event just shown. It chains the
		/// next event straight away, without checking Manager's condition, but only when that event
		/// has the same type, a delay of 0 and the same window position.
		/// </summary>
		public void NextStep()
		{
			if (this.currentTutorialIndex >= this.currentTalk.Count)
			{
				return;
			}

			var preEvent = this.currentTalk[this.currentTutorialIndex - 1];
			var nextEvent = this.currentTalk[this.currentTutorialIndex];

			if (preEvent.eventType == nextEvent.eventType)
			{
				if (nextEvent.delayFrame == 0
					&& preEvent.windowPositionX == nextEvent.windowPositionX
					&& preEvent.windowPositionY == nextEvent.windowPositionY)
				{
					this.currentTutorialIndex++;
					this.SetTutorialPanel(nextEvent);
				}
			}
		}
	}

	public enum ConfirmAgePhase
	{
		Other,
		InputAge,
		CheckConfirm,
		Error,
		ChargeConsentConfirm,
	}

	public enum DamageCause
	{
		SkillPoison,
		MapAttrPoison,
	}

	public enum SkillNoActuate
	{
		AuraBook, // 瘴気の書
	}


	private partial class TreasureBoxController
	{
		public enum State
		{
			Init,
			Fall,
			Ready,
			PlayBox,
			PlayItem,
			End
		}

		/// <summary>
		/// 出現座標をランダムに並び替える。
		/// </summary>
		public void ShaffleId()
		{
			int[] pos_id = new int[basePoint.Length];

			int n = pos_id.Length;

			for (int i = 0; i < n; ++i)
			{
				pos_id[i] = i;
			}

			while (n > 1)
			{
				n--;
				int rand = UnityEngine.Random.Range(0, n);
				int tmp = pos_id[rand];
				pos_id[rand] = pos_id[n];
				pos_id[n] = tmp;
			}

			this.indexSort.Clear();
			this.indexSort.AddRange(pos_id);
		}

		/// <summary>
		/// 状態を遷移させる.
		/// </summary>
		public void ChangeState(Manager.TreasureBoxController.State state)
		{
			this.state = state;
		}

		/// <summary>
		/// True only in PlayItem or End.
		/// </summary>
		public bool IsFinishActing()
		{
			return this.state == Manager.TreasureBoxController.State.PlayItem || this.state == Manager.TreasureBoxController.State.End;
		}
	}

    #endregion
}
