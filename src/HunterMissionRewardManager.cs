/*
 * Tracks achievement-reward conditions for a dungeon run map by map and records which rewards have
 * been earned. Load reads the dungeon's reward list from global state, and SetCondition then
 * builds a fresh AchieveRewardManager for each map. That manager keeps one AchieveRewardManageData
 * per selected reward, and each one wraps a map-category or unit-category evaluator. Battle events
 * pass through the outer Set* methods into the matching evaluators, which accumulate a value and
 * lock a Success or Failed verdict. MapClear forces every pending verdict, adds the successful
 * reward indices to a list that survives later maps, and Export/Import or their bit-field variants
 * save and restore that list. Every event method returns None until Load and then SetCondition
 * have run.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// The nested types do the per-condition evaluation. The outer instance holds the loaded reward
/// list, the manager for the current map and the cleared indices, which outlive each rebuild of
/// that manager.
/// </summary>
public class HunterMissionRewardManager {
	/// <summary>
	/// Lifecycle gate. It stays None unless Load finds a hunter mission, becomes SetData once the
	/// reward list is stored, and becomes Check once SetCondition has built a manager. Only Check
	/// lets events and MapClear through.
	/// </summary>
	public enum State {
		None,
		SetData,
		Check,
	}
	public enum BattleFieldType {
		Mission,
		HxM,
	}

	/// <summary>
	/// A condition's current verdict. Failed is 0, so it is also the default for an evaluator
	/// before InitState runs.
	/// </summary>
	public enum NowState {
		Failed = 0,
		Success = 1,
	}

	/// <summary>
	/// Shared state for one condition: the running value, the verdict and whether that verdict is
	/// final. m_state is not set here, so it holds the enum default Failed until a subclass calls
	/// InitState or SetState.
	/// </summary>
	public abstract class RewardManageDataBase {
		protected int m_nowValue;
		protected NowState m_state;
		protected bool m_isJudgeEnd;

		public RewardManageDataBase() {
			m_nowValue = 0;
			m_isJudgeEnd = false;
		}

		/// <summary>
		/// Sets the starting verdict without ending the judgement, so later values can still change
		/// it.
		/// </summary>
		protected void InitState(NowState initState) {
			m_state = initState;
		}
		/// <summary>
		/// Sets the verdict and marks it final. From then on UpdateValue drops every further value,
		/// so the first decisive call wins.
		/// </summary>
		protected void SetState( NowState setState ) {
			m_state = setState;
			m_isJudgeEnd = true;
		}
		protected bool IsValidState( NowState checkState ) {
			return checkState == m_state;
		}

		public NowState EndState { get{ return m_state; } }
		public bool IsJudge { get{ return m_isJudgeEnd; } }
		public bool IsClear { get{ return m_state == NowState.Success; } }
		public int NowValue { get{ return m_nowValue; } }
	}
	/// <summary>
	/// Reads the target type and id, plus the sign and value of only the first entry in cdatas. A
	/// data record with an empty cdatas throws here.
	/// </summary>
	public abstract class HunterMissionRewardManageDataBase : RewardManageDataBase {
		protected int m_targetType;
		protected int m_targetValue;
		protected int m_conditionSign;
		protected int m_conditionValue;

		public HunterMissionRewardManageDataBase( HunterMissionConditionalData data ) {
			m_targetType = data.target;
			m_targetValue = data.targetId;
			m_conditionSign = data.cdatas[0].sign;
			m_conditionValue = data.cdatas[0].value;
		}

		/// <summary>
		/// A positive clear flag means the reward was already earned on an earlier map. It locks
		/// Success at once and skips OnInit, so later events cannot change it.
		/// </summary>
		public void Init(int clear) {
			if( clear > 0 ) {
				SetState( NowState.Success );
			}
			else{
				OnInit ();
			}
		}

		public bool IsCheckCondition( int category, int type ) { return IsOnCheckCondition( category, type ); }

		public bool IsUpdateValue( int senderType, int senderId, int targetType, int targetId) {
			return IsOnUpdateValue (senderType, senderId, targetType, targetId);
		}
		/// <summary>
		/// Ignores values once the verdict is final, which keeps a locked Success or Failed from
		/// being overwritten.
		/// </summary>
		public void UpdateValue( int value ) {
			if (IsJudge)
				return;

			OnUpdataValue (value);
		}
		/// <summary>
		/// Marks the verdict final before the hook runs, so the current state becomes the end
		/// result. A hook that needs one more value must call OnUpdataValue directly, because
		/// UpdateValue would now drop it.
		/// </summary>
		public void SetMapClear() {
			m_isJudgeEnd = true;
			OnSetMapClear ();
		}

		public bool IsCheckEventer(int eventerType) {
			return IsOnCheckEventer( eventerType );
		}

		protected bool IsCheckEventerType(int eType, HxMType.TargetType tType) {
			return eType == (int)tType;
		}

		public HxMType.TargetType TargetType { get{ return (HxMType.TargetType)m_targetType; } }
		public int TargetID { get{ return m_targetValue; } }
		/// <summary>
		/// Returns the condition value (the threshold) rather than the target id. Timer limits and
		/// deck type checks read it.
		/// </summary>
		public int TargetValue { get{ return m_conditionValue; } }

		protected abstract void OnInit();
		protected abstract bool IsOnUpdateValue( int senderType, int senderId, int targetType, int targetId );
		protected abstract void OnUpdataValue(int value);
		protected abstract void OnSetMapClear();
		protected abstract bool IsOnCheckEventer(int eventerType);
		protected abstract bool IsOnCheckCondition( int category, int type );
	}

	/// <summary>
	/// Evaluates a map-category condition. The condition type comes from the first cdatas entry.
	/// </summary>
	public class MapRewardManageData : HunterMissionRewardManageDataBase {
		HxMType.MapConditionType m_conditionType;

		public MapRewardManageData(HunterMissionConditionalData data) : base(data) {
			m_conditionType = (HxMType.MapConditionType)data.cdatas[0].condition;
		}

		/// <summary>
		/// AllClear and BadState start failed and need an event to pass. Other types start
		/// according to the sign. OverOrEqual starts failed until the value is reached.
		/// UnderOrEqual starts passed until the value is exceeded. Any other sign compares the
		/// starting value 0 with the threshold, so a threshold of 0 starts Success and 2 starts
		/// Failed.
		/// </summary>
		protected override void OnInit () {
			switch(m_conditionType) {
			case HxMType.MapConditionType.AllClear:
			case HxMType.MapConditionType.BadState:
				InitState( NowState.Failed );
				break;
			case HxMType.MapConditionType.Damage:
			default:
				{
					switch((HxMType.SignType)m_conditionSign){
					case HxMType.SignType.OverOrEqual:
						InitState( NowState.Failed );
						break;
					case HxMType.SignType.UnderOrEqual:
						InitState( NowState.Success );
						break;
					default:
						InitState( (m_nowValue == m_conditionValue) ? NowState.Success : NowState.Failed );
						break;
					}
				}
				break;
			}
		}
		/// <summary>
		/// Accumulation step. Damage keeps the largest single value seen, BadState and the three
		/// team checks keep only the latest value, and every other type sums the values. For
		/// example, three item pickups of 1 give 3.
		/// </summary>
		protected override void OnUpdataValue (int value) {
			switch(m_conditionType) {
			case HxMType.MapConditionType.Damage:
				m_nowValue = Mathf.Max( m_nowValue, value );
				break;
			case HxMType.MapConditionType.BadState:
			case HxMType.MapConditionType.SingleTypeTeam:
			case HxMType.MapConditionType.TeamUnUseType:
			case HxMType.MapConditionType.TeamInNum:
				m_nowValue = value;
				break;
			default:
				m_nowValue += value;
				break;
			}
			// Judgement step, run after every accepted value. Only the branches that call SetState
			// end the judgement.
			switch(m_conditionType) {
			// OnSetMapClear feeds 1, so the map finishing turns this into a locked Success.
			case HxMType.MapConditionType.AllClear:
				if (m_nowValue > 0)
					SetState (NowState.Success);
				break;
			case HxMType.MapConditionType.BadState:
				if (m_nowValue == m_conditionValue)
					SetState (NowState.Success);
				break;
			// The deck checks send 1 when they find a disqualifying member and 0 otherwise. Either
			// way the verdict locks on this first value.
			case HxMType.MapConditionType.SingleTypeTeam:
			case HxMType.MapConditionType.TeamUnUseType:
				if (m_nowValue == 1)
					SetState (NowState.Failed);
				else {
					SetState (NowState.Success);
				}
				break;
			// Always locks for the three known signs. For example, OverOrEqual with a threshold of
			// 3 and a team of 4 locks Success, while UnderOrEqual 3 with 4 locks Failed.
			case HxMType.MapConditionType.TeamInNum:
				switch((HxMType.SignType)m_conditionSign) {
				case HxMType.SignType.OverOrEqual:
					if (m_nowValue >= m_conditionValue)
						SetState (NowState.Success);
					else
						SetState (NowState.Failed);
					break;
				case HxMType.SignType.UnderOrEqual:
					if (m_nowValue > m_conditionValue)
						SetState (NowState.Failed);
					else
						SetState (NowState.Success);
					break;
				case HxMType.SignType.Equal:
					SetState ((m_nowValue == m_conditionValue) ? NowState.Success : NowState.Failed);
					break;
				}
				break;
			// Counting types lock only on a decisive crossing. OverOrEqual 5 fed 2, 2, 1 locks
			// Success on the third value. UnderOrEqual locks Failed once the sum exceeds the
			// threshold, and staying under leaves the starting Success open until the map ends.
			default:
				switch((HxMType.SignType)m_conditionSign) {
				case HxMType.SignType.OverOrEqual:
					if (m_nowValue >= m_conditionValue)
						SetState (NowState.Success);
					break;
				case HxMType.SignType.UnderOrEqual:
					if (m_nowValue > m_conditionValue)
						SetState (NowState.Failed);
					break;
				// Equal locks only when the verdict would change. With a threshold of 2 the state
				// starts Failed, so 1 changes nothing and the next 1 (sum 2) locks Success. With a
				// threshold of 0 the first increment locks Failed.
				case HxMType.SignType.Equal:
					{
						var result = ((m_nowValue == m_conditionValue) ? NowState.Success : NowState.Failed);
						if (!IsValidState (result))
							SetState (result);
					}
					break;
				}
				break;
			}
		}
		/// <summary>
		/// Matches only category 0 together with this instance's own map condition type. Callers
		/// pass (int)HxMType.CategoryType.Map as the category.
		/// </summary>
		protected override bool IsOnCheckCondition(int category, int type) {
			return category == 0 && type == (int)m_conditionType;
		}
		/// <summary>
		/// Map conditions accept every sender and receiver pair. Filtering happens only through
		/// IsOnCheckEventer.
		/// </summary>
		protected override bool IsOnUpdateValue (int senderType, int senderId, int targetType, int targetId) {
			return true;
		}
		/// <summary>
		/// Only an AllClear condition gets a final value here. Other map types keep whatever
		/// verdict they hold, which SetMapClear has already made final.
		/// </summary>
		protected override void OnSetMapClear () {
			if (IsCheckCondition (0, (int)HxMType.MapConditionType.AllClear))
				OnUpdataValue (1);
		}
		/// <summary>
		/// Decides which sender target types count for this condition. AllClear and Timer accept
		/// any type. For Damage the answer depends on the configured target: a Player target counts
		/// Enemy senders, an Enemy target counts Player or None senders, and any other target
		/// counts nothing. The default branch, which covers the count types, accepts only Player
		/// senders.
		/// </summary>
		protected override bool IsOnCheckEventer(int eventerType) {
			bool check = false;
			switch(m_conditionType) {
			case HxMType.MapConditionType.AllClear:
			case HxMType.MapConditionType.Timer:
				check = true;
				break;
			case HxMType.MapConditionType.BadState:
				if (IsCheckEventerType (eventerType, HxMType.TargetType.Player) || 
					IsCheckEventerType (eventerType, HxMType.TargetType.None))
					check = true;
				break;
			case HxMType.MapConditionType.UseSkillCount:
				if (IsCheckEventerType (eventerType, HxMType.TargetType.Player))
					check = true;
				break;
			case HxMType.MapConditionType.Damage:
				switch((HxMType.TargetType)m_targetType) {
				case HxMType.TargetType.Player:
					if (IsCheckEventerType (eventerType, HxMType.TargetType.Enemy))
						check = true;
					break;
				case HxMType.TargetType.Enemy:
					if (IsCheckEventerType (eventerType, HxMType.TargetType.Player) || 
						IsCheckEventerType (eventerType, HxMType.TargetType.None))
						check = true;
					break;
				}
				break;
			default:
				if (IsCheckEventerType (eventerType, HxMType.TargetType.Player))
					check = true;
				break;
			}
			return check;
		}
	}

	/// <summary>
	/// Evaluates a unit-category condition aimed at one specific character, identified by
	/// m_targetType and m_targetValue.
	/// </summary>
	public class UnitRewardManageData : HunterMissionRewardManageDataBase {
		HxMType.UnitConditionType m_conditionType;

		public UnitRewardManageData(HunterMissionConditionalData data) : base(data) {
			m_conditionType = (HxMType.UnitConditionType)data.cdatas[0].condition;
		}

		/// <summary>
		/// Damage and BadState must be achieved, so they start failed. Everything else, including
		/// UseSkillCount, starts passed and can only be lost.
		/// </summary>
		protected override void OnInit () {
			switch(m_conditionType) {
			case HxMType.UnitConditionType.Damage:
			case HxMType.UnitConditionType.BadState:
				InitState (NowState.Failed);
				break;
			default:
				InitState (NowState.Success);
				break;
			}
		}
		protected override void OnUpdataValue (int value) {
			switch(m_conditionType) {
			case HxMType.UnitConditionType.Damage:
				m_nowValue = Mathf.Max (m_nowValue, value);
				break;
			case HxMType.UnitConditionType.BadState:
				m_nowValue = value;
				break;
			default:
				m_nowValue += value;
				break;
			}
			// Damage locks Success once the largest hit reaches the threshold. UseSkillCount locks
			// Failed once the sum exceeds the limit: with a limit of 2, the third use gives 3 > 2.
			// Other types lock their starting verdict on the first value.
			switch(m_conditionType) {
			case HxMType.UnitConditionType.BadState:
				if( m_nowValue == m_conditionValue )
					SetState (NowState.Success);
				break;
			case HxMType.UnitConditionType.Damage:
				if( m_nowValue >= m_conditionValue )
					SetState (NowState.Success);
				break;
			case HxMType.UnitConditionType.UseSkillCount:
				if( m_nowValue > m_conditionValue )
					SetState (NowState.Failed);
				break;
			default:
				m_isJudgeEnd = true;
				break;
			}
		}
		/// <summary>
		/// Matches only category 1 together with this instance's own unit condition type.
		/// </summary>
		protected override bool IsOnCheckCondition(int category, int type) {
			return category == 1 && type == (int)m_conditionType;
		}
		/// <summary>
		/// For UseSkillCount with a Player target, the configured unit must be the sender, meaning
		/// the one using the skill. Otherwise the configured unit must be a receiver. Receiver ids
		/// of -1 only match if the configured target uses those values.
		/// </summary>
		protected override bool IsOnUpdateValue (int senderType, int senderId, int targetType, int targetId) {
			switch(m_conditionType) {
			case HxMType.UnitConditionType.UseSkillCount:
				if( m_targetType == (int)HxMType.TargetType.Player )
					return m_targetType == senderType && m_targetValue == senderId;
				else
					return m_targetType == targetType && m_targetValue == targetId;
			default:
				return targetType == m_targetType && targetId == m_targetValue;
			}
		}
		/// <summary>
		/// No extra value is added on map end. SetMapClear has already made the current verdict
		/// final.
		/// </summary>
		protected override void OnSetMapClear () {
		}
		/// <summary>
		/// Same eventer rules as the map evaluator for BadState, UseSkillCount and Damage. Any
		/// other unit condition type accepts no sender.
		/// </summary>
		protected override bool IsOnCheckEventer(int eventerType) {
			bool check = false;
			switch(m_conditionType) {
			case HxMType.UnitConditionType.BadState:
				if (IsCheckEventerType (eventerType, HxMType.TargetType.Player) || 
					IsCheckEventerType (eventerType, HxMType.TargetType.None))
					check = true;
				break;
			case HxMType.UnitConditionType.UseSkillCount:
				if (IsCheckEventerType (eventerType, HxMType.TargetType.Player))
					check = true;
				break;
			case HxMType.UnitConditionType.Damage:
				switch( (HxMType.TargetType)m_targetType ) {
				case HxMType.TargetType.Player:
					if( IsCheckEventerType( eventerType, HxMType.TargetType.Enemy ) )
						check = true;
					break;
				case HxMType.TargetType.Enemy:
					if( IsCheckEventerType( eventerType, HxMType.TargetType.Player ) || 
						IsCheckEventerType( eventerType, HxMType.TargetType.None ) )
						check = true;
					break;
				}
				break;
			}
			return check;
		}
	}

	/// <summary>
	/// Pairs one evaluator with its index in the reward list and a three-way judge state. The judge
	/// state starts at Keep and is written only once.
	/// </summary>
	public class AchieveRewardManageData {
		protected int listIndex;
		protected HunterMissionRewardManageDataBase manageData;
		protected HxMConditionJudgeState condJudgeState;
		protected NowState state;

		/// <summary>
		/// Builds a map evaluator when the category is Map and a unit evaluator for anything else.
		/// A positive initClear makes both the evaluator and the judge state Success from the
		/// start.
		/// </summary>
		public AchieveRewardManageData(int index, HunterMissionConditionalData data, int initClear) {
			listIndex = index;
			if( data.category == (int)HxMType.CategoryType.Map ) {
				manageData = new MapRewardManageData (data);
			}
			else {
				manageData = new UnitRewardManageData (data);
			}
			manageData.Init (initClear);
			condJudgeState = HxMConditionJudgeState.Keep;
			if( initClear > 0 ) {
				SetInitClear ();
			}
		}

		public int RewardIndex { get{ return listIndex; } }
		public HunterMissionRewardManageDataBase Data { get{ return manageData; } }

		public void SetInitClear () {
			condJudgeState = HxMConditionJudgeState.Success;
		}

		/// <summary>
		/// Only a move away from Keep takes effect, so the first verdict copied into the judge
		/// state is the one that stays.
		/// </summary>
		HxMConditionJudgeState SetConditionClear() {
			if (condJudgeState == HxMConditionJudgeState.Keep) {
				condJudgeState = HxMConditionJudgeState.Success;
				return condJudgeState;
			}
			return condJudgeState;
		}
		HxMConditionJudgeState SetConditionFailed() {
			if (condJudgeState == HxMConditionJudgeState.Keep) {
				condJudgeState = HxMConditionJudgeState.Failed;
				return condJudgeState;
			}
			return condJudgeState;
		}

		public void UpdateValue( int value ) {
			manageData.UpdateValue (value);
			CheckCondition ();
		}
		/// <summary>
		/// Copies the evaluator's verdict only after the evaluator has ended its judgement. An
		/// undecided evaluator leaves the judge state at Keep.
		/// </summary>
		public void CheckCondition() {
			if (IsCondClearUpdate ()) {
				if (!manageData.IsJudge)
					return;

				if( manageData.IsClear ) {
					SetConditionClear ();
				}
				else {
					SetConditionFailed ();
				}
			}
		}

		bool GetClear() {
			return manageData.IsClear;
		}
		private bool IsCondClearUpdate() {
			return condJudgeState == HxMConditionJudgeState.Keep;
		}

		/// <summary>
		/// Entries that are already decided are left alone. Any other entry is forced to end, so
		/// after this call no entry is still at Keep.
		/// </summary>
		public void MapFinish () {
			if (IsCheckEnd)
				return;

			manageData.SetMapClear ();
			CheckCondition ();
		}

		public bool IsValidUpdate( int senderType, int senderId, int targetType, int targetId) {
			return manageData.IsUpdateValue (senderType, senderId, targetType, targetId);
		}

		public HxMType.TargetType Target { get{ return manageData.TargetType; } }
		public int TargetID { get{ return manageData.TargetID; } }
		public int TargetValue { get{ return manageData.TargetValue; } }

		public HxMConditionJudgeState JudgeState { get{ return condJudgeState; } }
		/// <summary>
		/// True once the judge state has left Keep, whether the entry was cleared or failed.
		/// </summary>
		public bool IsCheckEnd { get{ return condJudgeState != HxMConditionJudgeState.Keep; } }

		public NowState Result { get{ return manageData.EndState; } }
		public int NowConditionValue { get{ return manageData.NowValue; } }
		public bool IsTargetPlayer { get{ return manageData.TargetType == HxMType.TargetType.Player; } }
	}

	/// <summary>
	/// Init simply runs the subclass hook.
	/// </summary>
	public abstract class RewardManagerBase {
		public void Init () { OnInit (); }
		protected RewardManagerBase() {
		}
		protected abstract void OnInit ();
	}
	public class AchieveRewardManager : RewardManagerBase {
		/// <summary>
		/// Overwritten by every non-all-clear reward in the constructor loop, so it ends up holding
		/// the info of the last such reward, or null if there was none.
		/// </summary>
		protected HxMConditionInfoData infoData;
		protected List<AchieveRewardManageData> manageList = new List<AchieveRewardManageData> ();
		public AchieveRewardManager() {
		}
		/// <summary>
		/// Selects the rewards for one map. A reward is used if its condition is map AllClear or
		/// its mapIndex equals useMapIndex + 1, so useMapIndex 0 takes rewards with mapIndex 1.
		/// AllClear entries are built on every map but are listed only when isLastMap is true.
		/// </summary>
		public AchieveRewardManager( HunterMissionRewardAchieveList achieveReward, List<int> clearBits, int useMapIndex, bool isLastMap ) {
			manageList.Clear ();
			for(int i=0; i<achieveReward.rewards.Count; ++i ) {
				var loopData = achieveReward.rewards [i];

				bool isAllClearCondition = IsMapAllClear (loopData.conditionalList);
				if( !isAllClearCondition && ( loopData.mapIndex != useMapIndex + 1 ) )
					continue;

				var addList = true;
				if (isAllClearCondition && !isLastMap) {
					addList = false;
				}

				// The index is the reward's position in achieveReward.rewards. clearBits and the
				// values returned by ClearMap use the same numbering.
				int listIndex = i;
				int clearBit = (clearBits.Contains (listIndex)==true)?1:0;
				var rewardManageData = new AchieveRewardManageData (listIndex, loopData.conditionalList, clearBit);
				if (addList)
					manageList.Add (rewardManageData);

				// AllClear rewards never provide the condition info data.
				if (isAllClearCondition)
					continue;

				bool isMapCondition = loopData.conditionalList.category == (int)HxMType.CategoryType.Map;
				// The raw condition number from the first cdatas entry is cast to the map or the
				// unit enum, depending on the category.
				int type = loopData.conditionalList.cdatas [0].condition;

				if (isMapCondition) {
					infoData = new HxMConditionInfoData (loopData.condInfo, 
						rewardManageData.JudgeState == HxMConditionJudgeState.Success, (HxMType.MapConditionType)type);
				}
				else {
					infoData = new HxMConditionInfoData (loopData.condInfo, 
						rewardManageData.JudgeState == HxMConditionJudgeState.Success, (HxMType.UnitConditionType)type);
				}
			}
		}

		protected override void OnInit () { }

		public HxMConditionInfoData GetInfoData() {
			return infoData;
		}

		bool IsMapAllClear(HunterMissionConditionalData data) {
			return data.category == (int)HxMType.CategoryType.Map &&
				data.cdatas [0].condition == (int)HxMType.MapConditionType.AllClear;
		}
		/// <summary>
		/// Same test as the overload above, but applied to an evaluator that has already been
		/// built.
		/// </summary>
		bool IsMapAllClear(HunterMissionRewardManageDataBase data) {
			return IsCheckCondition (data, (int)HxMType.CategoryType.Map, (int)HxMType.MapConditionType.AllClear);
		}
		/// <summary>
		/// Finishes every entry first so that each has a final verdict, then returns the indices of
		/// the ones that succeeded. Entries cleared on earlier maps start at Success, so they are
		/// reported again, and the caller removes the duplicates.
		/// </summary>
		public int[] ClearMap() {
			foreach (var data in manageList)
				data.MapFinish ();

			var list = new List<int> ();
			foreach (var data in manageList) {
				if (!data.IsCheckEnd)
					continue;
				if (data.Result == NowState.Failed)
					continue;

				list.Add (data.RewardIndex);
			}
			return list.ToArray ();
		}

		/// <summary>
		/// Each of these returns true if any listed entry has the matching condition. The outer
		/// Set* methods use them as a gate.
		/// </summary>
		public bool IsAttackCondition() {
			foreach (var data in manageList) {
				if (IsAttackCondition (data.Data))
					return true;
			}
			return false;
		}
		public bool IsSkillCondition() {
			foreach (var data in manageList) {
				if (IsSkillCondition (data.Data))
					return true;
			}
			return false;
		}
		public bool IsTimerCondition() {
			foreach (var data in manageList) {
				if (IsTimerCondition (data.Data))
					return true;
			}
			return false;
		}
		public bool IsGetMapItemCondition() {
			foreach (var data in manageList) {
				if (IsGetMapItemCondition (data.Data))
					return true;
			}
			return false;
		}
		public bool IsDropDeckCondition() {
			foreach (var data in manageList) {
				if (IsDropDeckCondition (data.Data))
					return true;
			}
			return false;
		}
		public bool IsDeadCondition() {
			foreach (var data in manageList) {
				if (IsDeadCondition (data.Data))
					return true;
			}
			return false;
		}

		/// <summary>
		/// True if any entry holds one of the three deck conditions.
		/// </summary>
		public bool IsDeckCheckCondition() {
			foreach (var data in manageList) {
				if (IsSingleTypeTeamCondition (data.Data))
					return true;
				if (IsTeamUnUseTypeCondition (data.Data))
					return true;
				if (IsTeamInNumCondition (data.Data))
					return true;
			}
			return false;
		}

		bool IsAttackCondition(HunterMissionRewardManageDataBase data) {
			return IsCheckCondition(data, (int)HxMType.CategoryType.Map, (int)HxMType.MapConditionType.Damage ) || IsCheckCondition(data, (int)HxMType.CategoryType.Unit, (int)HxMType.UnitConditionType.Damage );
		}
		/// <summary>
		/// Applies only the eventer rule of the first entry with an attack condition, then returns.
		/// </summary>
		public bool IsCheckAttackEventer(int eventerType) {
			foreach (var data in manageList) {
				if (IsAttackCondition (data.Data))
					return IsCheckEventer (data.Data, eventerType);
			}
			return false;
		}
		/// <summary>
		/// If several entries match, the last one wins. It returns -1 when there is none, and
		/// AttackConditionGetTarget below returns Player in that case.
		/// </summary>
		public int AttackConditionGetTargetId () {
			int id = -1;
			foreach ( var data in manageList ) {
				if (IsAttackCondition (data.Data)) {
					id = data.TargetID;
				}
			}
			return id;
		}
		public HxMType.TargetType AttackConditionGetTarget() {
			HxMType.TargetType type = HxMType.TargetType.Player;
			foreach (var data in manageList) {
				if (IsAttackCondition (data.Data)) {
					type = data.Target;
				}
			}
			return type;
		}

		/// <summary>
		/// Stops early if the sender's type fails the eventer check. Otherwise each
		/// attack-condition entry gets one update carrying the damage of its last matching
		/// receiver. For example, two matching receivers hit for 30 and 50 send 50.
		/// </summary>
		public HxMConditionJudgeState SetAttackCondition(HunterMission.AttackEvent _event) {
			if (!IsCheckAttackEventer((int)_event.sender.target)) {
				return GetJudgeState ();
			}

			foreach (var data in manageList) {
				if (IsAttackCondition (data.Data)) {
					bool isUpdate = false;
					int value = 0;
					foreach (var receiver in _event.receiver) {
						if (!data.IsValidUpdate ((int)_event.sender.target, _event.sender.id,
						                         (int)receiver.chara.target, receiver.chara.id))
							continue;

						isUpdate = true;
						value = receiver.damage;
					}
					if (isUpdate)
						data.UpdateValue (value);
				}
			}
			return GetJudgeState ();
		}

		private bool IsSkillCondition(HunterMissionRewardManageDataBase data) {
			return IsCheckCondition(data, (int)HxMType.CategoryType.Map, (int)HxMType.MapConditionType.BadState ) ||
				IsCheckCondition( data, (int)HxMType.CategoryType.Map, (int)HxMType.MapConditionType.Damage ) ||
				IsCheckCondition( data, (int)HxMType.CategoryType.Map, (int)HxMType.MapConditionType.UseSkillCount ) ||
				IsCheckCondition( data, (int)HxMType.CategoryType.Unit, (int)HxMType.UnitConditionType.BadState ) ||
				IsCheckCondition( data, (int)HxMType.CategoryType.Unit, (int)HxMType.UnitConditionType.Damage ) ||
				IsCheckCondition( data, (int)HxMType.CategoryType.Unit, (int)HxMType.UnitConditionType.UseSkillCount );
		}
		/// <summary>
		/// Matches the event's unit condition type against unit entries directly, and against map
		/// entries through ConvertUnitType.
		/// </summary>
		private bool IsCheckSkillConditionType(HunterMissionRewardManageDataBase data, HxMType.UnitConditionType skillType) {
			return IsCheckCondition(data, (int)HxMType.CategoryType.Unit, (int)skillType ) || 
				IsCheckCondition( data, (int)HxMType.CategoryType.Map, (int)ConvertUnitType(skillType) );
		}
		public bool IsCheckSkillEventer(int eventerType) {
			foreach (var data in manageList) {
				if (IsSkillCondition (data.Data))
					return IsCheckEventer (data.Data, eventerType);
			}
			return false;
		}
		/// <summary>
		/// The value passed depends on the event type: damage, the receiver's state as an int, or 1
		/// for a skill use. Because of the isUpdate flag, an entry is updated once per event, not
		/// once per receiver.
		/// </summary>
		public HxMConditionJudgeState SetSkillCondition(HunterMission.SkillEvent _event) {
			if (!IsCheckSkillEventer((int)_event.sender.target)) {
				return GetJudgeState ();
			}

			foreach (var data in manageList) {
				if (IsCheckSkillConditionType (data.Data, _event.type)) {
					bool isUpdate = false;
					int value = 0;
					foreach (var receiver in _event.receiver) {
						if (!data.IsValidUpdate ((int)_event.sender.target, _event.sender.id,
								(int)receiver.chara.target, receiver.chara.id))
							continue;

						isUpdate = true;
						switch( _event.type ) {
						case HxMType.UnitConditionType.Damage:
							value = receiver.damage;
							break;
						case HxMType.UnitConditionType.BadState:
							value = (int)receiver.state;
							break;
						case HxMType.UnitConditionType.UseSkillCount:
							value = 1;
							break;
						}
					}
					// A skill with no receivers still counts as one use if the entry accepts the
					// sender with receiver ids of -1.
					if (_event.receiver.Count <= 0) {
						switch (_event.type) {
						case HxMType.UnitConditionType.UseSkillCount:
							if (data.IsValidUpdate ((int)_event.sender.target, _event.sender.id,
								-1, -1)) {
								isUpdate = true;
								value = 1;
							}
							break;
						}
					}

					if (isUpdate)
						data.UpdateValue (value);
				}
			}
			return GetJudgeState ();
		}

		private bool IsTimerCondition(HunterMissionRewardManageDataBase data) {
			return IsCheckCondition(data, (int)HxMType.CategoryType.Map, (int)HxMType.MapConditionType.Timer );
		}
		/// <summary>
		/// Returns the threshold of the last Timer entry, or -1 when there is no Timer entry.
		/// </summary>
		public int GetTime() {
			int time = -1;
			foreach (var data in manageList) {
				if (IsTimerCondition (data.Data)) {
					time = data.TargetValue;
				}
			}
			return time;
		}
		/// <summary>
		/// Sends threshold + 1 so that the summed value passes the limit. With an UnderOrEqual sign
		/// and a limit of 60, 61 exceeds it and locks Failed.
		/// </summary>
		public HxMConditionJudgeState SetTimeOverCondition() {
			foreach (var data in manageList) {
				if (IsTimerCondition (data.Data)) {
					data.UpdateValue (data.TargetValue + 1);
				}	
			}
			return GetJudgeState ();
		}

		private bool IsGetMapItemCondition(HunterMissionRewardManageDataBase data) {
			return IsCheckCondition(data, (int)HxMType.CategoryType.Map, (int)HxMType.MapConditionType.ItemGetCount );
		}
		public HxMConditionJudgeState SetGetMapItemCondition() {
			foreach (var data in manageList) {
				if (IsGetMapItemCondition (data.Data)) {
					data.UpdateValue (1);
				}	
			}
			return GetJudgeState ();
		}

		private bool IsDropDeckCondition(HunterMissionRewardManageDataBase data) {
			return IsCheckCondition(data, (int)HxMType.CategoryType.Map, (int)HxMType.MapConditionType.CharaChangeCount );
		}
		public HxMConditionJudgeState SetDropDeckConditinon() {
			foreach (var data in manageList) {
				if (IsDropDeckCondition (data.Data)) {
					data.UpdateValue (1);
				}	
			}
			return GetJudgeState ();
		}

		private bool IsDeadCondition(HunterMissionRewardManageDataBase data) {
			return IsCheckCondition(data, (int)HxMType.CategoryType.Map, (int)HxMType.MapConditionType.DeadCount );
		}
		/// <summary>
		/// Counts a death only if the entry's eventer rule accepts the character's target type. For
		/// DeadCount that rule is the map evaluator's default branch, which accepts Player only.
		/// </summary>
		public HxMConditionJudgeState SetDeadCondition(HunterMission.DataChara chara) {
			foreach (var data in manageList) {
				if (!IsDeadCondition (data.Data))
					continue;
				if (!IsCheckEventer (data.Data, (int)chara.target))
					continue;

				data.UpdateValue (1);
			}
			return GetJudgeState ();
		}

		private bool IsSingleTypeTeamCondition(HunterMissionRewardManageDataBase data) {
			return IsCheckCondition (data, (int)HxMType.CategoryType.Map, (int)HxMType.MapConditionType.SingleTypeTeam);
		}
		private bool IsTeamUnUseTypeCondition(HunterMissionRewardManageDataBase data) {
			return IsCheckCondition (data, (int)HxMType.CategoryType.Map, (int)HxMType.MapConditionType.TeamUnUseType);
		}
		private bool IsTeamInNumCondition(HunterMissionRewardManageDataBase data) {
			return IsCheckCondition (data, (int)HxMType.CategoryType.Map, (int)HxMType.MapConditionType.TeamInNum);
		}

		/// <summary>
		/// The if/else chain routes each entry to at most one deck check.
		/// </summary>
		public HxMConditionJudgeState SetDeckCheckCondition(List<HunterMission.DataEvent> charas) {
			foreach (var data in manageList) {
				if (IsSingleTypeTeamCondition (data.Data))
					SetSingleTypeTeamCondition (data, charas);
				else if (IsTeamUnUseTypeCondition (data.Data))
					SetTeamUnUseTypeCondition (data, charas);
				else if (IsTeamInNumCondition (data.Data))
					SetTeamInNumCondition (data, charas);
			}
			return GetJudgeState ();
		}
		/// <summary>
		/// Sends 1 if any member's type differs from TargetValue. An empty team sends 0, which
		/// locks Success.
		/// </summary>
		public void SetSingleTypeTeamCondition(AchieveRewardManageData data, List<HunterMission.DataEvent> charas) {
			bool isUnUse = false;
			foreach (var chara in charas) {
				if (data.TargetValue == chara.chara.type)
					continue;
				isUnUse = true;
				break;
			}
			data.UpdateValue ((isUnUse)? 1:0 );
		}
		/// <summary>
		/// Sends 1 if any member has the TargetValue type. A team without that type sends 0 and
		/// locks Success.
		/// </summary>
		public void SetTeamUnUseTypeCondition(AchieveRewardManageData data, List<HunterMission.DataEvent> charas) {
			bool isUnUse = false;
			foreach (var chara in charas) {
				if (data.TargetValue != chara.chara.type)
					continue;
				isUnUse = true;
				break;
			}
			data.UpdateValue ((isUnUse)? 1:0 );
		}
		public void SetTeamInNumCondition(AchieveRewardManageData data, List<HunterMission.DataEvent> charas) {
			data.UpdateValue( charas.Count );
		}

		private bool IsCheckCondition(HunterMissionRewardManageDataBase data, int category, int type) {
			return data.IsCheckCondition (category, type);
		}
		private bool IsCheckEventer( HunterMissionRewardManageDataBase data, int eventerType ) {
			return data.IsCheckEventer (eventerType);
		}

		/// <summary>
		/// Maps the three skill-related unit types to their map counterparts. Any other type
		/// becomes AllClear.
		/// </summary>
		HxMType.MapConditionType ConvertUnitType( HxMType.UnitConditionType uType ) {
			switch( (HxMType.UnitConditionType)uType ) {
			case HxMType.UnitConditionType.BadState:
				return HxMType.MapConditionType.BadState;
			case HxMType.UnitConditionType.Damage:
				return HxMType.MapConditionType.Damage;
			case HxMType.UnitConditionType.UseSkillCount:
				return HxMType.MapConditionType.UseSkillCount;
			default:
				return HxMType.MapConditionType.AllClear;
			}
		}

		/// <summary>
		/// Reports the running value of the first listed entry only, or -1 when the list is empty.
		/// </summary>
		public int GetConditionValue() {
			if (manageList.Count <= 0)
				return -1;
			return manageList[0].NowConditionValue;
		}

		/// <summary>
		/// The first entry that is not a map AllClear entry decides the result. The result is None
		/// when the list is empty or holds only AllClear entries.
		/// </summary>
		public HxMConditionJudgeState GetJudgeState() {
			if (manageList.Count <= 0)
				return HxMConditionJudgeState.None;

			foreach (var data in manageList) {
				if( IsMapAllClear( data.Data ) )
					continue;

				return data.JudgeState;
			}

			return HxMConditionJudgeState.None;
		}
	}


	private HunterMissionRewardAchieveList rewardAchieveData = null;
	private AchieveRewardManager achieveRewardManager = null;
	private State managerState = State.None;
	/// <summary>
	/// Carries cleared reward indices across maps. Each new manager receives this list, so rewards
	/// already earned start as Success.
	/// </summary>
	private List<int> clearRewardIndex = new List<int> ();
	private int cacheMapIndex = 0;

	public HunterMissionRewardManager() {
		rewardAchieveData = null;
		achieveRewardManager = null;
		clearRewardIndex = new List<int> ();
		managerState = State.None;
	}

	/// <summary>
	/// When the player is not in a hunter mission, the state stays None and every later event call
	/// returns None.
	/// </summary>
	public void Load() {
		GlobalObject globalObj = GlobalObject.instance;
		if (!globalObj.playerInfo.isHunterMission)
			return;

		HunterMissionData data = globalObj.hxmDungeonInfo.GetDungeonData ((HunterMissionType)globalObj.dungeonTypeIndex,globalObj.dungeonIndex);
		SetData (data.achieveReward);
	}

	void SetData( HunterMissionRewardAchieveList achieveRewardData ) {
		rewardAchieveData = achieveRewardData;
		managerState = State.SetData;
	}

	/// <summary>
	/// Rebuilds the manager on every call, so per-map progress starts over while cleared indices
	/// are kept. isLastMap is true when mapIndex + 1 equals fixMapIndex, for example mapIndex 2
	/// with fixMapIndex 3.
	/// </summary>
	public HxMConditionJudgeState SetCondition( int mapIndex, int fixMapIndex ) {
		if (managerState == State.None)
			return HxMConditionJudgeState.None;

		cacheMapIndex = mapIndex;
		var isLastMap = ( mapIndex + 1 == fixMapIndex );
		achieveRewardManager = new AchieveRewardManager (rewardAchieveData, clearRewardIndex, mapIndex, isLastMap);
		managerState = State.Check;
		return achieveRewardManager.GetJudgeState ();
	}
	/// <summary>
	/// Requires a prior SetCondition, because achieveRewardManager is null until then.
	/// GetLimitTimer has the same precondition.
	/// </summary>
	public HxMConditionInfoData GetConditionInfoData() {
		return achieveRewardManager.GetInfoData ();
	}

	/// <summary>
	/// Adds only indices that are not already in the list, so repeated or earlier clears stay
	/// single entries.
	/// </summary>
	public HxMConditionJudgeState MapClear(){
		if (managerState != State.Check)
			return HxMConditionJudgeState.None;

		var indexs = achieveRewardManager.ClearMap ();
		foreach (var index in indexs) {
			if( clearRewardIndex.Contains( index ) )
				continue;

			clearRewardIndex.Add (index);
		}
		return achieveRewardManager.GetJudgeState ();
	}

	/// <summary>
	/// Returns None when no attack condition is tracked, which keeps that case apart from an
	/// undecided Keep.
	/// </summary>
	public HxMConditionJudgeState SetAttack(HunterMission.AttackEvent _event){
		if (managerState != State.Check)
			return HxMConditionJudgeState.None;
		if (!achieveRewardManager.IsAttackCondition ()) {
			return HxMConditionJudgeState.None;
		}

		achieveRewardManager.SetAttackCondition (_event);
		return achieveRewardManager.GetJudgeState ();
	}
	public HxMConditionJudgeState SetSkill(HunterMission.SkillEvent _event){
		if (managerState != State.Check)
			return HxMConditionJudgeState.None;
		if (!achieveRewardManager.IsSkillCondition ()) {
			return HxMConditionJudgeState.None;
		}

		achieveRewardManager.SetSkillCondition (_event);
		return achieveRewardManager.GetJudgeState ();
	}


	public int GetLimitTimer() {
		var time = achieveRewardManager.GetTime ();
		return time;
	}
	public HxMConditionJudgeState OnLimitTimeOver() {
		if (managerState != State.Check)
			return HxMConditionJudgeState.None;
		if (!achieveRewardManager.IsTimerCondition ()) {
			return HxMConditionJudgeState.None;
		}

		achieveRewardManager.SetTimeOverCondition ();
		return achieveRewardManager.GetJudgeState ();
	}

	public HxMConditionJudgeState SetGetMapItem(){
		if (managerState != State.Check)
			return HxMConditionJudgeState.None;
		if(!achieveRewardManager.IsGetMapItemCondition ())
			return HxMConditionJudgeState.None;

		achieveRewardManager.SetGetMapItemCondition ();
		return achieveRewardManager.GetJudgeState ();
	}
	public HxMConditionJudgeState SetDropDeck() {
		if (managerState != State.Check)
			return HxMConditionJudgeState.None;
		if(!achieveRewardManager.IsDropDeckCondition ())
			return HxMConditionJudgeState.None;

		achieveRewardManager.SetDropDeckConditinon ();
		return achieveRewardManager.GetJudgeState ();
	}
	public HxMConditionJudgeState SetDeadCharacter(HunterMission.DataChara chara){
		if (managerState != State.Check)
			return HxMConditionJudgeState.None;
		if(!achieveRewardManager.IsDeadCondition ())
			return HxMConditionJudgeState.None;

		achieveRewardManager.SetDeadCondition (chara);
		return achieveRewardManager.GetJudgeState ();
	}

	public HxMConditionJudgeState SetDeckCheck( HunterMission.DeckCheckEvent _event ) {
		if (managerState != State.Check)
			return HxMConditionJudgeState.None;
		if (!achieveRewardManager.IsDeckCheckCondition ())
			return HxMConditionJudgeState.None;

		achieveRewardManager.SetDeckCheckCondition (_event.receiver);
		return achieveRewardManager.GetJudgeState ();
	}

	/// <summary>
	/// Rewrites the ids of Player-type senders and receivers through ConvertNumber. Other target
	/// types keep their ids.
	/// </summary>
	HunterMission.SendEvent ConvertPlayerDeckNumber(HunterMission.SendEvent _event,BattleFieldType bfType) {
		if (_event.sender.target == HxMType.TargetType.Player) {
			_event.sender.id = ConvertNumber (_event.sender.id, bfType);
		}
		foreach (var receiver in _event.receiver) {
			if (receiver.chara.target != HxMType.TargetType.Player)
				continue;
			receiver.chara.id = ConvertNumber (receiver.chara.id, bfType);
		}

		return _event;
	}

	/// <summary>
	/// Maps 0 and 1 to themselves and 2 to 5, and shifts values of 3 and above down by one, so 3
	/// becomes 2 and 5 becomes 4. Negative input falls in the first branch and is returned
	/// unchanged.
	/// </summary>
	int ConvertNumber(int deckNum,BattleFieldType bfType) {
		int convertNumber = -1;

		if (deckNum < 2) {
			convertNumber = deckNum;
		} else if( deckNum == 2 ) {
			convertNumber = 5;
		} else {
			convertNumber = deckNum - 1;
		}

		return convertNumber;
	}

	public int[] Export() {
		return clearRewardIndex.ToArray ();
	}
	/// <summary>
	/// Each index adds the bit at index % 32, so indices 0 and 3 give 1 + 8 = 9. Addition gives the
	/// same result as OR only while no two indices land on the same bit.
	/// </summary>
	public int ExportBits() {
		var bit = 0;
		for (int i = 0; i < clearRewardIndex.Count; ++i) {
			bit += 1 << (clearRewardIndex [i] % 32);
		}
		return bit;
	}

	/// <summary>
	/// Replaces the list with the saved values exactly as given, with no filtering of duplicates.
	/// </summary>
	public void Import(int[] saveData) {
		clearRewardIndex.Clear ();
		foreach (var data in saveData) {
			clearRewardIndex.Add (data);
		}
	}
	public void ImportBits(int saveData) {
		var bit = saveData;
		clearRewardIndex.Clear ();
		// Decodes a bit field back into clear indices, lowest bit first; the loop stops once every
		// set bit is consumed. Example: 0b1010 (10) yields indices 1 and 3. A negative saveData
		// (bit 31 set) also yields index 31.
		for (int i = 0; bit != 0; ++i) {
			var checkBit = 1 << i;
			if ((bit & checkBit) == checkBit) {
				bit -= checkBit;
				clearRewardIndex.Add (i);
			}
		}
	}
}
