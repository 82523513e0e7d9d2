/*
 * Base class that plays a named flow of effect steps. SetFlow picks the flow data by name,
 * deactivates that flow's unused effects and resets every target. StartPlay then starts the steps
 * timed to play at the beginning or after a delay. When an effect finishes, Next(target) either
 * replays that target for another loop or starts the steps chained to it through GetCallTarget.
 * Subclasses supply OnUpdate, which runs every frame, and OnPlayAction, which runs before each
 * step plays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


//【ガチャ演出のセクションごと】にＦＬＯＷ名がわけられている
//
//エフェクトのセクションにフローの指定をさせたい場合はFlowManagerを使ってFlowの指定をして
//旧フローでカバーしていない部分のＦＬＯＷ名は下記のPartialEffectの配置場所を参考にシーンごとにプレハブを切り替えて下され
//FlowNameを基準に演出のタイミングが決められます

namespace LorriRix.Gacha{
	public abstract class PartialEffect : MonoBehaviour
	{
		[SerializeField]
		protected List<EffectPartialFlowData> m_effectFlowDataList;
        [SerializeField]
        protected bool m_isStartPlay;
        private List<EffectPartialFlowState> m_effectFlow;
        [SerializeField]
        private UIButtonMessage m_effectSkip;

        protected abstract void OnStart();
        protected abstract void OnUpdate();
        protected abstract void OnPlayAction(EventEffectBase playTarget);

        protected void SkipActive(bool isActive)
        {
            if (m_effectSkip != null)
            {
                m_effectSkip.gameObject.SetActive(isActive);
            }
        }

        /// <summary>
        /// With m_isStartPlay set, playback begins as soon as the component starts, so a flow must
        /// already be chosen through SetFlow or SetPlayData; with none chosen m_effectFlow is null.
        /// </summary>
        protected virtual void Start()
        {
            if (m_isStartPlay)
            {
                StartPlay();
            }
        }

        private void Update()
        {
            OnUpdate();
        }

		//フロー名を与えて、そのフローを動作させるようにする
		public void SetFlow(string flowName)
		{
			// Order matters: Reset walks m_effectFlow, so it must run after SetPlayData has
			// switched to the new flow.
			SetPlayData(flowName);
            Reset();
		}

		public void SetPlayData(string flowName)
		{
            foreach (EffectPartialFlowData data in m_effectFlowDataList)
            {
                // The first entry with a matching name wins; if none matches, m_effectFlow keeps
                // the previously chosen flow.
                if (data.FlowName == flowName)
                {
                    m_effectFlow = data.FlowData;
                    foreach (EventEffectBase dataContainer in data.NoUseEffectList)
                    {
                        dataContainer.SetActive(false);
                    }
                    return;
                }
            }
		}

        /// <summary>
        /// ガチャの起動直後に呼び出される関数。エフェクトを一気に再生する
        /// </summary>
        public void StartPlay()
        {
            foreach (EffectPartialFlowState flow in m_effectFlow)
            {
                flow.nowLoopCount = 0;
                flow.isAction = false;
                // Steps timed TargetEndPlay or TargetEndDelayPlay are not started here; they wait
                // until Next reports that their call target has finished.
                switch (flow.PlayTiming)
                {
                    case EffectPlayTimingType.Beginning:
                        Play(flow);
                        break;
                    case EffectPlayTimingType.DelayPlay:
                        StartCoroutine(DelayPlay(flow));
                        break;
                }
            }
        }

        private void Play(EffectPartialFlowState flow)
        {
            // isAction blocks a second play of the same step until Next clears it for a loop or
            // StartPlay resets it.
            if (flow.isAction) return;
            if (flow.Target == null)
            {
                return;
            }

            //再生する前のコールバック
            OnPlayAction(flow.Target);

            // isAction is set only inside this callback, once the target has become active and
            // been started.
            StartCoroutine(ActivatePlay(flow.Target, () =>
            {
                if (flow.isSettingTime)
                {
                    flow.Target.SetTime(flow.SettingTime);
                }

                switch (flow.PlayType)
                {
                    case EffectPlayType.All:
                        flow.Target.InitStart();
                        break;

                    case EffectPlayType.Target:
                        // For EffectPlayType.Target the names are comma-separated, so "In,Out"
                        // plays the tweens named In and Out.
                        flow.Target.Play(flow.PlayTweenName.Split(','));
                        break;
                }
                flow.isAction = true;
            }));
        }

        /// <summary>
        /// 指定されたエフェクトを実行させる
        /// </summary>
        /// <returns>The play.</returns>
        /// <param name="activateTarget">再生させるエフェクト</param>
        /// <param name="activateAction">再生するエフェクトの動くスクリプトを指定</param>
        private IEnumerator ActivatePlay(EventEffectBase activeTarget, System.Action activateAction)
        {
            activeTarget.SetActive(true);

            // The do-while waits at least one frame even when the object is already active, then
            // keeps waiting until activeSelf is true.
            do
            {
                yield return null;
            } while (!activeTarget.gameObject.activeSelf);
            activateAction();
        }

        private IEnumerator DelayPlay(EffectPartialFlowState flow)
        {
            // WaitForSeconds counts scaled time, so the delay stretches or pauses with
            // Time.timeScale.
            yield return new WaitForSeconds(flow.DelayTime);
            Play(flow);
        }

        //ループの処理を追加 20150324
        //ループ上限数を超えた場合は 該当のＭｏｄｅｌを止める
        public void Next(EventEffectBase target)
        {
            bool isFindPlayData = false;
            foreach (EffectPartialFlowState playData in m_effectFlow)
            {
                if (playData.Target == target)
                {
                    // Only the first step whose Target matches is checked for looping. With
                    // LoopCount 3, StartPlay resets the count to 0 and plays once, and the next
                    // two Next calls raise it to 1 and 2 and replay. The third call raises it to
                    // 3, stops looping and falls through to the chained steps, so the target plays
                    // three times.
                    if (playData.isLoop == false) break;
                    playData.nowLoopCount += 1;
                    if (playData.nowLoopCount >= playData.LoopCount) break;
                    isFindPlayData = true;
                    playData.isAction = false;
                    Play(playData);
                    break;
                }
            }
            // A replayed loop returns here, so steps chained to this target start only after its
            // final loop.
            if (isFindPlayData) return;

            foreach (EffectPartialFlowState effect in m_effectFlow)
            {
                // Every step chained to the target is started, not just the first; chained steps
                // with other timings are ignored here.
                if (effect.GetCallTarget == target)
                {
                    switch (effect.PlayTiming)
                    {
                        case EffectPlayTimingType.TargetEndPlay:
                            Play(effect);
                            break;
                        case EffectPlayTimingType.TargetEndDelayPlay:
                            StartCoroutine(DelayPlay(effect));
                            break;
                    }
                }
            }
        }

        //エフェクトのリセットを司る
        //スクリプトによるエフェクトのリセット
        private void Reset()
        {
            foreach (EffectPartialFlowState flow in m_effectFlow)
            {
                // Each step's Target is used without a null check, so every step in the flow needs
                // one assigned.
                flow.Target.SetData();
                flow.Target.Reset();
            }
        }

        private void Retry()
        {
            // Restarts the current flow: targets are reset before StartPlay clears each step's
            // loop count and action flag.
            Reset();
            StartPlay();
        }
	}

	//エフェクトが使われないコンテナを持つシーン用
	[System.Serializable]
	public class EffectPartialFlowData
	{
		//フローの名前
		[SerializeField]
		private string m_flowName = "NoName";
		//フローの内容を持つリストは参照先の　以下省略
		[SerializeField]
		private List<EffectPartialFlowState> m_flowStateList = new List<EffectPartialFlowState>();
        [SerializeField]
        private List<EventEffectBase> m_noUseEffectList = new List<EventEffectBase>();
		public string FlowName
		{
			get { return m_flowName; }
		}
		public List<EffectPartialFlowState> FlowData
		{
			get { return m_flowStateList; }
		}
        public List<EventEffectBase> NoUseEffectList
        {
            get { return m_noUseEffectList; }
        }
	}

	//エフェクトのデータ使用画Iマネージャーが管理する対処のデータ
	//エフェクトの細かい動作を定義
	[System.Serializable]
	public class EffectPartialFlowState
	{
		//再生するタイミング
		//指定したエフェクトが終わったタイミングなどでのタイミングが指定できるようにしたい
		[SerializeField]
		private EffectPlayTimingType m_playTiming;
		//再生するのターゲット
		[SerializeField]
		private EventEffectBase m_target;
		/// <summary>
		/// The effect whose completion, reported through Next, starts this step when its timing is
		/// TargetEndPlay or TargetEndDelayPlay.
		/// </summary>
		[SerializeField]
		private EventEffectBase m_getCallTarget;
		//時間を調整するか
		[SerializeField]
		private bool m_isSettingTime;
		//調整する時間
		[SerializeField]
		private float m_settingTime;
		//遅延再生の場合の遅延時間
		[SerializeField]
		private float m_delayTime;
		//ループさせるか
		[SerializeField]
		private bool m_isLoop = false;
		//ループ回数
		[SerializeField]
		private int m_loopCount = 0;
		//既にアクションを起こしてループをした回数
		private int m_nowLoopCount = 0;

		//エフェクト全て再生<FLOAT>or指定のみ再生<GO.anim[]>
		[SerializeField]
		private EffectPlayType m_playType;

		/// <summary>
		/// Comma-separated tween names, used only when the play type is Target.
		/// </summary>
		[SerializeField]
		private string m_playTweenName = string.Empty;

		//紐付けられたGOが　既に動作しているのかの確認
		private bool m_isAction = false;

		#region プロパティ

		//再生するタイミング
		public EffectPlayTimingType PlayTiming{ get{return m_playTiming;} }

		//再生するエフェクト
		public EventEffectBase Target{ get{return m_target;} }
		//連鎖して動かす場合
		//引数に参照先がどれか
		//引数にこのオブジェクトの動作が終了してからどれぐらいの時間が経てば動かせるか
		public EventEffectBase GetCallTarget{ get{return m_getCallTarget;} }
		public bool isSettingTime{ get{return m_isSettingTime;} }
		public float SettingTime{ get{ return m_settingTime;} }

		public float DelayTime{ get { return m_delayTime; } }

        public bool isLoop { get { return m_isLoop; } }
        public int LoopCount { get { return m_loopCount; } }
        /// <summary>
        /// This value and isAction are runtime state rather than serialized settings; StartPlay
        /// resets them, and Play and Next change them.
        /// </summary>
        public int nowLoopCount
        {
            get { return m_nowLoopCount; }
            set { m_nowLoopCount = value; }
        }
		public EffectPlayType PlayType {
			get {
				return m_playType;
			}
		}

		public string PlayTweenName
		{
			get
			{
				return m_playTweenName;
			}
		}

        public bool isAction
        {
            get { return m_isAction; }
            set { m_isAction = value; }
        }
		#endregion
	}
}
