using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AIPattern
{
	/// <summary>
	/// AIパターン制御クラス
	/// </summary>
	public class AIPatternController
	{
		#region constructer
		private AIPatternController(){
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="chara">Character class.</param>
		/// <param name="pattern">AIパターン.</param>
		public AIPatternController(IAIPatternChara chara, AIPatternList pattern)
        {
			// The chara and pattern must be set before Initialize, which builds the state table
			// from the pattern and reads the character.
			m_Chara = chara;
			m_AIPattern = pattern;

			Initialize();
		}
		#endregion

		#region publicFunction
		private bool IsChangeState{ get; set; }
        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
			CreateStateList();	// リストを作成

			// Requires the pattern to contain an Init state; if none exists, SetState receives
			// null and the controller stays without a current state.
			SetState(GetState(StateType.Type.Init));	// 初期値設定
        }

        /// <summary>
        /// 更新前呼ばれる処理
        /// </summary>
        public void PreUpdate()
        {
			if( m_CurrentSubState == null ){
				return;
			}

			UpdateTimer();
        }

        /// <summary>
        /// 更新後呼ばれる処理
        /// </summary>
        public void AfterUpdate()
        {
			// Transitions requested during an update are applied only here. A reserved state wins
			// over a state change, which wins over a sub-state change.
			if( IsChangeState ){
				IsChangeState = false;

				if( m_ReserveState != -1 ){
					SetState(m_ReserveState);
				}else if( m_ChangeState != -1 ){
					SetState(m_ChangeState);
				}else if( m_ChangeSubState != -1 ){
					SetSubState(m_ChangeSubState);
				}
			}
        }

		/// <summary>
		/// 終了通知
		/// </summary>
		public void OnFinishAction(){
			// The count is compared after incrementing. With a repeat count of 3, sub-states are
			// chosen twice more before moving to the next state.
			++m_CurrentRepeatCount;
			if( m_RepeatCount > m_CurrentRepeatCount ){
				// 繰り返し
				NextSubState();
			}else{
				// 終了
				NextState();
			}
		}

		/// <summary>
		/// AI Skip
		/// </summary>
		private void AISkip(){
			// Unlike NextState, the state is set immediately rather than deferred to AfterUpdate.
			int id = GetNextState(m_CurrentState);

			if( id == -1 ){
				SetState(GetState(StateType.Type.Init).GetSeqId());
			}else{
				// 次のステートに移行
				SetState(id);
			}
		}

		/// <summary>
		/// 次のステートに移行
		/// </summary>
		private void NextState(){
			int id = GetNextState(m_CurrentState);

			if( id == -1 ){
				// 初期ステート
				ChangeState(GetState(StateType.Type.Init).GetSeqId());
			}else{
				// 次のステートに移行
				ChangeState(id);
			}
		}

		/// <summary>
		/// 状態遷移ポイントを算出
		/// </summary>
		/// <returns>The next state.</returns>
		/// <param name="state">State.</param>
		private int GetNextState(AIPatternDataList state){
			// A transit with no next step yields -1, which callers map to the Init state.
			if( !state.m_Transit.IsNext() ){
				return -1;
			}

			int nextState = -1;
			AIPatternTransit transit = state.GetTransit();

			var transitList = transit.GetList();

			switch (transit.GetTransitType()) {
			case TransitType.Type.Percent	: nextState = OnChangeNextStatePercent(transitList);break;
			case TransitType.Type.Hp		: nextState = OnChangeNextStateHP(transitList);		break;
			case TransitType.Type.Time		: nextState = OnChangeNextStateTime(transitList);	break;
			case TransitType.Type.Target	: nextState = OnChangeNextStateTarget(transit);			break;
			}

			// スイッチステート移動の場合は検索続行
			if( nextState != -1 ){
				var checkState = GetState(nextState);
				// A Switch state is never run. It becomes the current state and its own transit is
				// evaluated immediately, recursively, until a non-switch state or -1 results.
				if( checkState.GetStateType() == StateType.Type.Switch ){
					m_CurrentState = checkState;
					return GetNextState(checkState);
				}
			}

			return nextState;
		}

		/// <summary>
		/// 次のサブステートを変更
		/// </summary>
		private void NextSubState(){
			// サブステート移行
			int subId = GetNextSubState();
			if( subId != -1 ){
				ChangeSubState(subId);
			}
		}

        /// <summary>
        /// 次のサブステートを取得
        /// </summary>
        /// <returns>The next sub state.</returns>
		private int GetNextSubState(){
			if( m_CurrentState == null ){
				return -1;
			}

			int all = 0;
			// Weighted choice: each enabled, usable entry adds its weight to a running total
			// stored by index. With weights 3 and 1, a roll of 1–3 picks the first and a roll of 4
			// picks the second.
			Dictionary<int,int> stateList = new Dictionary<int, int>();
			for( int i = 0; i < m_CurrentState.m_AIPattenData.Count; ++i ){
				var state = m_CurrentState.m_AIPattenData[i];

				if( !state.m_IsEnable ){
					continue;
				}

				var t = state.m_Data.GetAction();
				if( t == AIAction.Type.Skill ){
					// A skill entry that is sealed or has used up its limit is left out of the
					// draw entirely.
					if( !CheckUseSkill(m_CurrentState,state) ){
						continue;
					}
				}

				all += state.m_SelectType.m_Select;
				stateList.Add(i,all);
			}

			// 行動できるAIが存在しない
			if( all == 0 ){
				// With nothing selectable, the state is skipped once per state id. Repeated empty
				// draws in the same state return -1 without skipping again.
				if( UpdateAISkip() ){
					// 初回
					AISkip();
				}
				return -1;
			}

			// Random.Range with ints excludes the upper bound, so the roll is 1..all.
			int target = UnityEngine.Random.Range(1,all+1);

			foreach(var state in stateList )
			{
				if( target <= state.Value ){
					return state.Key;
				}
			}

			return -1;
		}

        /// <summary>
        /// AISkip実行中かを判定
        /// </summary>
        /// <returns><c>true</c> if this instance is aiskip initialized; otherwise, <c>false</c>.</returns>
        private bool IsAISkip(){
			return !(m_AISkip == -1);
		}

        /// <summary>
        /// AISkip初回実行の場合にフラグを更新する
        /// </summary>
        /// <returns><c>true</c>, if aiskip was updated, <c>false</c> otherwise.</returns>
		private bool UpdateAISkip(){
			if( m_AISkip == -1){
				m_AISkip = m_CurrentState.GetSeqId();
				m_AISkipList.Clear();
				m_AISkipList.Add(m_AISkip);
				return true;
			}

			return m_AISkipList.Add(m_CurrentState.GetSeqId());
		}

		/// <summary>
		/// ステート更新(パーセントを参照)
		/// </summary>
		/// <returns>The change next state percent.</returns>
		/// <param name="transitList">Transit list.</param>
		private int OnChangeNextStatePercent(IList<AIPatternTransit.Transit> transitList){
			// The same running-total draw is applied to transit weights. An all-zero total makes
			// the roll always 1, and since no cumulative value reaches it, the result is -1.
			int all = 0;
			Dictionary<int,int> list = new Dictionary<int, int>();
			foreach(var transit in transitList){
				all += transit.m_Num;
				list.Add(transit.m_Id,all);
			}

			int target = UnityEngine.Random.Range(1,all+1);

			foreach(var tmp in list){
				if( target <= tmp.Value ){
					return tmp.Key;
				}
			}

			return -1;
		}

		/// <summary>
		/// ステート更新(HP参照)
		/// </summary>
		/// <returns>The change state HP.</returns>
		/// <param name="listTransit">Transit list.</param>
		private int OnChangeNextStateHP(IList<AIPatternTransit.Transit> listTransit){
			// %で小さい順にソート
			List<AIPatternTransit.Transit> transitList = new List<AIPatternTransit.Transit>(listTransit);
			// Sorted by ascending threshold, so the lowest threshold at or above the current HP
			// percent wins. At 40% HP with thresholds 30 and 50, 50 is chosen.
			transitList.Sort( (a,b) => a.m_Num - b.m_Num );

			// The HP percentage is rounded up, so a ratio of 0.001 counts as 1.
			int current = Mathf.CeilToInt(100.0f * m_Chara._HpRatio);

			foreach(var transit in transitList){
				if( current <= transit.m_Num ){
					return transit.m_Id;
				}
			}

			return -1;
		}

		/// <summary>
		/// ステート変更(時間参照)
		/// </summary>
		/// <returns>The change state time.</returns>
		/// <param name="listTransit">Transit list.</param>
		private int OnChangeNextStateTime(IList<AIPatternTransit.Transit> listTransit){
			// 大きい順にソート
			List<AIPatternTransit.Transit> transitList = new List<AIPatternTransit.Transit>(listTransit);
			// Sorted by descending threshold, so the largest elapsed-seconds threshold already
			// reached wins.
			transitList.Sort( (a,b) => b.m_Num - a.m_Num );

			// Frames are converted to whole seconds assuming 60 frames per second.
			int current = Mathf.FloorToInt(m_Chara._Frame / 60.0f);

			foreach(var transit in transitList){
				if( transit.m_Num <= current ){
					return transit.m_Id;
				}
			}

			return -1;
		}

		/// <summary>
		/// ステート変更(条件参照)
		/// </summary>
		/// <returns>The change state target.</returns>
		/// <param name="transit">Transit.</param>
		private int OnChangeNextStateTarget(AIPatternTransit transit){

			List<IAIPatternChara> targetList = null;
			bool isAny = false;

			targetList = m_Chara.GetTargetCharaList;
			var searchType = m_Chara._SearchType;
			if( (searchType == TransitType.SearchType.AnyAttacker)
				|| (searchType == TransitType.SearchType.AnyDefender)
				|| (searchType == TransitType.SearchType.RowAnyDefender)
			){
				isAny = true;
			}

			int maxTargetCount = targetList.Count;
			int targetCount = 0;
			foreach(var chara in targetList){
				// 判定
				switch( (TransitType.TargetType)transit.m_TargetType )
				{
				case TransitType.TargetType.None		:
					break;
				case TransitType.TargetType.NoDamage	:
					if( chara._IsNoDamage ){
						++targetCount;
					}
					break;
				case TransitType.TargetType.PARAMDOWN	:
					if( chara._IsParamDown ){
						++targetCount;
					}
					break;
				case TransitType.TargetType.PARAMUP	:
					if( chara._IsParamUp ){
						++targetCount;
					}
					break;
				}
			}

			var transitList = transit.GetList();

			bool isNext = false;

			// Any-type searches need one matching target. Otherwise every target must match, and
			// an empty list never matches.
			if( isAny ){
				isNext = targetCount > 0;
			}else{
				isNext = targetCount == maxTargetCount && maxTargetCount>0;
			}

			if( isNext ){
				// The transit list must hold at least two entries: index 0 is used when the
				// condition is met, index 1 when it is not.
				return transitList[0].m_Id;	// 条件を満たす場合は処理を外からの読み込みのため切り分け
			}

			return transitList[1].m_Id;
		}

		#endregion

		#region state
		/// <summary>
		/// ステートリストを作成
		/// </summary>
		private void CreateStateList(){
			m_AIStateList.Clear();
			foreach (var p in m_AIPattern.m_AIPatternList) {
				// Add throws if two patterns share a sequence id.
				m_AIStateList.Add(p.GetSeqId(),p);
			}
		}

		/// <summary>
		/// ステート変更
		/// </summary>
		/// <param name="stateId">State.</param>
		private void ChangeState(int stateId){
			// Only the first request per update is kept; later calls are ignored until AfterUpdate
			// clears the flag.
			if (IsChangeState) {
				return;
			}
			m_ChangeState = stateId;
			IsChangeState = true;
		}

		/// <summary>
		/// ステート変更依頼
		/// </summary>
		/// <param name="stateId">State.</param>
		private void ReserveState(int stateId){
			// Accepted only while no reservation is pending.
			if( !IsReserve() ){
				return;
			}
			m_ReserveState = stateId;
			IsChangeState = true;
		}

		/// <summary>
		/// 変更依頼済みかを判定
		/// </summary>
		private bool IsReserve(){
			return m_ReserveState == -1;
		}

		/// <summary>
		/// サブステート変更
		/// </summary>
		/// <param name="subStateId">Sub state.</param>
		private void ChangeSubState(int subStateId){
			if (IsChangeState) {
				return;
			}
			m_ChangeSubState = subStateId;
			IsChangeState = true;
		}

		/// <summary>
		/// ステートを判定
		/// </summary>
		/// <param name="stateId">State identifier.</param>
		private bool IsState(int stateId){
			if( !m_AIStateList.ContainsKey(stateId) ){
				return false;
			}
			return m_AIStateList[stateId] == m_CurrentState;
		}

		/// <summary>
		/// ステートデータのリセット
		/// </summary>
		private void ResetStateData(){
			m_CurrentRepeatCount = 0;
			ResetTimer();
		}

		/// <summary>
		/// ステート設定
		/// </summary>
		/// <param name="stateType">State type.</param>
		private void SetState(StateType.Type stateType){
			SetState( GetState(stateType) );
		}

		/// <summary>
		/// ステート設定
		/// </summary>
		/// <param name="stateId">State identifier.</param>
		private void SetState(int stateId){
			SetState( GetState( stateId ) );
		}

		/// <summary>
		/// ステート設定
		/// </summary>
		/// <param name="state">State.</param>
		private void SetState(AIPatternDataList state){
			m_CurrentState = state;
			if( m_CurrentState == null ){
				return;
			}

			// Pending requests are cleared so that a state set here is not overwritten by an older
			// request.
			m_ChangeState = -1;
			m_ReserveState = -1;

			ResetStateData();

			// 繰り返し回数
			m_RepeatCount = m_CurrentState.GetRepeatCount();

			// A sub-state is picked right away. If none qualifies, m_CurrentSubState keeps its
			// previous value.
			int subId = GetNextSubState();
			if( subId != -1 ){
				SetSubState(subId);
			}
		}

		/// <summary>
		/// サブステート設定
		/// </summary>
		/// <param name="subStateId">Sub state identifier.</param>
		private void SetSubState(int subStateId){
			SetSubState(m_CurrentState.m_AIPattenData[subStateId]);
		}

		/// <summary>
		/// サブステート設定
		/// </summary>
		/// <param name="subState">Sub state.</param>
		private void SetSubState(AIPatternData subState){
			m_CurrentSubState = subState;
			InitSubState();
		}

        /// <summary>
        /// サブステート初期化
        /// </summary>
		private void InitSubState(){
			UpdateAIType();
			m_ChangeSubState = -1;
			// Entering a sub-state re-arms the one-time AI skip.
			m_AISkip = -1;
		}
		#endregion

		#region Get Function
		/// <summary>
		/// AIデータリストを取得
		/// </summary>
		/// <returns>The state.</returns>
		/// <param name="type">State type.</param>
		public AIPatternDataList GetState(StateType.Type type){
			return m_AIPattern.m_AIPatternList.Find(
				(data) => {
					return data.IsStateType(type);
				} );
		}

		/// <summary>
		/// AIデータリストを取得
		/// </summary>
		/// <returns>The state.</returns>
		/// <param name="seqId">State identifier.</param>
		public AIPatternDataList GetState(int seqId){
			if( m_AIStateList.ContainsKey(seqId) ){
				return this[seqId];
			}
			return null;
		}

		/// <summary>
		/// AI行動を取得
		/// </summary>
		/// <returns>The action.</returns>
		public AIAction.Type GetAction(){
			if( m_CurrentSubState == null ){
				return AIAction.Type.Attack;
			}

			return m_CurrentSubState.m_Data.GetAction();
		}

        /// <summary>
        /// スキルIDを取得
        /// </summary>
        /// <returns>The action identifier.</returns>
		public int GetActionSkillId(){
			if( GetAction() != AIAction.Type.Skill ){
				return -1;
			}

			return m_CurrentSubState.GetData().GetComParam().GetSkillId();
		}

		/// <summary>
		/// コントロール方法を設定
		/// </summary>
		private void SetAIType(Attacker.AiType ai){
			m_CurrentAIType = ai;
		}
		/// <summary>
		/// コントロール方法を取得
		/// </summary>
		/// <returns>The AI type.</returns>
		public Attacker.AiType GetAIType(){
			return m_CurrentAIType;
		}

        /// <summary>
        /// 現在のステートを取得
        /// </summary>
        /// <returns>The current state.</returns>
		public AIPatternDataList GetCurrentState(){
			return m_CurrentState;
		}

        /// <summary>
        /// コントロール方法を更新する
        /// </summary>
		private void UpdateAIType(){
			AIEnum.Type ai = AIEnum.Type.Default;
			if( m_CurrentSubState == null ){
				ai = (AIEnum.Type)GetDefaultAIType();
			}else{
				ai = (AIEnum.Type)m_CurrentSubState.m_Type.m_AIType;
			}

			switch (ai) {
			// Keep leaves the current control type unchanged. Any other value apart from Default
			// is cast directly to Attacker.AiType, so the two enums must share values.
			case AIEnum.Type.Keep:
				break;
			case AIEnum.Type.Default	: SetAIType(GetDefaultAIType());	break;
			default:
				SetAIType((Attacker.AiType)ai);
				break;
			}
		}

        /// <summary>
        /// デフォルトのコントロール方法を取得
        /// </summary>
        /// <returns>The default AI type.</returns>
		private Attacker.AiType GetDefaultAIType(){
			return m_Chara._DefaultAI;
		}

        /// <summary>
        /// スキルを使用するまでの速度を取得
        /// </summary>
        /// <returns>The skill frame.</returns>
		public int GetSkillFrame(){
			if( GetAction() != AIAction.Type.Skill ){
				return 2;
			}

			// At least 2 frames are always returned, even if the data holds a smaller value.
			return Mathf.Max(2,m_CurrentSubState.GetData().GetComParam().GetSkillFrame());
		}

        /// <summary>
        /// スキルの範囲を上書きするパターンかを取得
        /// </summary>
        /// <returns>The is override range.</returns>
		public bool CheckOverrideRange(){
			if( GetAction() != AIAction.Type.Skill ){
				return false;
			}
			int range =  m_CurrentSubState.GetData().GetComParam().GetSkillRange();

			if (range == 0) {
				return false;
			}

			return true;
		}

        /// <summary>
        /// スキルの範囲倍率を取得
        /// </summary>
        /// <returns>The skill range.</returns>
		public int GetSkillRange(){
			if( GetAction() != AIAction.Type.Skill ){
				return 1;
			}
			return Mathf.Max(1,m_CurrentSubState.GetData().GetComParam().GetSkillRange());
		}

		/// <summary>
		/// タイマー構造体を取得
		/// </summary>
		/// <returns>The timer.</returns>
		public STStateTimer GetTimer(){
			return m_Timer;
		}

        /// <summary>
        /// タイマーをリセット
        /// </summary>
		private void ResetTimer(){
			m_Timer.Reset();
		}

        /// <summary>
        /// タイマーを更新
        /// </summary>
		private void UpdateTimer(){
			m_Timer.Update();
		}

		/// <summary>
		/// スキルの使用判定
		/// </summary>
		/// <returns><c>true</c>, if skill was cheked, <c>false</c> otherwise.</returns>
		/// <param name="main">Main.</param>
		/// <param name="sub">Sub data.</param>
		private bool CheckUseSkill(AIPatternDataList main, AIPatternData sub){
			if( m_Chara._IsSkillSeal ){
				return false;
			}

			int max = sub.GetData().GetComParam().GetMaxUse();
			// A maximum of zero or less means unlimited use.
			if( max <= 0 ){
				return true;
			}
			int count = GetUseSkillCount(main,sub);
			if( count >= max ){
				return false;
			}

			return true;
		}

        /// <summary>
        /// スキルの使用回数をインクリメント
        /// </summary>
		public void IncrementSkillCount(){
			IncrementSkillCount(m_CurrentState,m_CurrentSubState);
		}
		private void IncrementSkillCount(AIPatternDataList main, AIPatternData sub){
			int key = CreateUseSkillKey(main,sub);
			if( !m_UseSkillList.ContainsKey(key) ){
				m_UseSkillList.Add(key,0);
			}
			// The use count is capped at 255.
			m_UseSkillList[key] = Mathf.Min(255,m_UseSkillList[key]+1);
		}

        /// <summary>
        /// スキルの使用回数を取得
        /// </summary>
        /// <returns>The use skill count.</returns>
        /// <param name="main">Main.</param>
        /// <param name="sub">Sub.</param>
		private int GetUseSkillCount(AIPatternDataList main, AIPatternData sub){
			int key = CreateUseSkillKey(main,sub);
			if( !m_UseSkillList.ContainsKey(key) ){
				m_UseSkillList.Add(key,0);
			}
			return m_UseSkillList[key];
		}

        /// <summary>
        /// スキルの使用回数を取得するキーを作成
        /// </summary>
        /// <returns>The use skill key.</returns>
        /// <param name="main">Main.</param>
        /// <param name="sub">Sub.</param>
		private int CreateUseSkillKey(AIPatternDataList main, AIPatternData sub){
			int itemId = main.m_AIPattenData.IndexOf(sub);
			// An entry not found in the list maps to key 0, which it shares with entry 0 of a
			// state whose sequence id is 0.
			if( itemId < 0 ){
				return 0;
			}
			// The state's sequence id goes in the high 16 bits and the entry index in the low 16.
			// For example, state 3, entry 2 gives the key 0x30002.
			return (main.GetSeqId() << 16) | itemId;
		}
		#endregion

		#region operator
		/// <summary>
		/// Index操作
		/// </summary>
		/// <param name="indexer">Indexer.</param>
		private AIPatternDataList this[int indexer]{
			get{
				return m_AIStateList[indexer];
			}
		}
		#endregion

		#region public member
		/// <summary>
        /// ステートタイマー
        /// </summary>
		public struct STStateTimer
		{
			public float Timer
			{
				get; set;
			}

			public int FrameCounter
			{
				get; set;
			}

			public float PrevTimer
			{
				get; set;
			}

			public void Update()
			{
				// smoothDeltaTime is used, so Timer can differ slightly from real elapsed time.
				Timer += Time.smoothDeltaTime;
				FrameCounter++;
			}

			public void Reset()
			{
				// PrevTimer is not reset here.
				Timer = 0;
				FrameCounter = 0;
			}

			public float GetRateTime(float time)
			{
				return Timer / time;
			}

			public float GetRateFrame(int frame)
			{
				return (float)FrameCounter / frame;
			}

			public float GetFrameTimer()
			{
				return FrameCounter / 60.0f;
			}
		}
		#endregion

		#region private member
		/// <summary>
		/// キャラクター
		/// </summary>
		IAIPatternChara m_Chara;

		/// <summary>
		/// AIパターン
		/// </summary>
		readonly AIPatternList m_AIPattern;

		AIPatternDataList m_CurrentState;
		AIPatternData m_CurrentSubState;
		Attacker.AiType m_CurrentAIType;

		/// <summary>
		/// ステートリスト
		/// </summary>
		Dictionary<int,AIPatternDataList> m_AIStateList = new Dictionary<int, AIPatternDataList>();

		int m_ChangeState = -1;
		int m_ReserveState = -1;
		int m_ChangeSubState = -1;

		int m_CurrentRepeatCount = 0;
		int m_RepeatCount = 0;

		STStateTimer m_Timer;

		int m_AISkip = -1;
		HashSet<int> m_AISkipList = new HashSet<int>();

		/// <summary>
		/// スキルの使用状況リスト
		/// </summary>
		Dictionary<int,int> m_UseSkillList = new Dictionary<int, int>();
		#endregion
	}

}
