/*
 * Drives the main tutorial. It tracks how far the player has got through the main phases, loads
 * the scripted event list from Resources, and plays its events one after another from Update. The
 * server supplies the phase through TaskDownloadPhaseMain and Apply. Each phase change moves
 * checkpointIndex to a matching checkpoint and resets eventIndex. TaskExecute turns each event
 * into an IEnumerator that Update steps by hand; these wait on scenes, pages, text panels, network
 * calls or commands. HomeConfig holds per-page disable flags that events set and pushes them to
 * registered TutorialWidgets by handle name, and AcceptNetworkResult can send eventIndex to a
 * tagged recovery event after a failed request.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A scene component that publishes itself through the static instance in Start; the nested
/// HomeConfig classes reach it through that static. Phase and type changes go through the private
/// property setters, which enable or disable the component and load or drop eventData as a side
/// effect.
/// </summary>
public class TutorialController : MonoBehaviour
{
	//	Boot のリソース解放前に Home が生成されてしまう場合があるのでここでやる
	//	行儀が悪いが仕方がない
	public static TutorialController instance = null;

	//	チュートリアルのフェーズに対応する名称
	static readonly string[] phaseMainNames = new string[]
	{
		"00:開始前",
		"01:ユーザー名入力完了",
		"02:ミッション１完了",
		"03:スカウトガチャ完了",
		"04:デッキ編集完了",
		"05:ミッション２完了",
		"06:合成完了",
		"07:レアガチャ完了",
		"08:ショップ説明完了(全完了)",
	};

	//	Bootなどで生成タイミングが早く、判定できないので
	static bool mIsReady = false;

	/// <summary>
	/// Returns the shared array itself, so a caller that writes into it changes the names for every
	/// later caller; index n is the label for PhaseMain value n (0 to 8).
	/// </summary>
	public static string[] GetPhaseMainNames()
	{
		return phaseMainNames;
	}

	/// <summary>
	/// Becomes true once Start has run, which tells callers that instance has been assigned;
	/// nothing shown here sets it back to false.
	/// </summary>
	public static bool isReady
	{
		get
		{
			return mIsReady;
		}
	}

	//	排他制御
	private object lockObj = null;

	/// <summary>
	/// Current disable flags for each page; Reset, DebugSync, LocalSkipAll and the TutorialCleanup
	/// command replace it with a fresh instance whose flags all start false.
	/// </summary>
	public HomeConfig homeConfig = new HomeConfig();

	//	分類
	[SerializeField]
	private Type m_type = Type.Unknown;
	//	メインチュートリアルの進行度
	[SerializeField]
	private PhaseMain m_phaseMain = PhaseMain.Unknown;

	//	無効化に利用するパネル
	public List<TutorialWidget> tutorialWidgets = new List<TutorialWidget>();
	/// <summary>
	/// Scripted tutorial asset; null means there is nothing to play, and Update then returns early
	/// each frame.
	/// </summary>
	public HomeTutorialData eventData = null;
	/// <summary>
	/// Index into eventData.info.checkpoints, chosen by ApplyBestEvent from the current phase.
	/// </summary>
	public int checkpointIndex = 0;
	/// <summary>
	/// Index of the next event to start in the current checkpoint, not of the running one: Update
	/// increments it before it reads events[eventIndex - 1]. Code that jumps (error tags, failed
	/// gacha, RestartMission) assigns the index of the event that should run next.
	/// </summary>
	public int eventIndex = 0;
	/// <summary>
	/// Set by a PlayText event and cleared by OnTutorialNavigator or by AcceptNetworkResult, which
	/// lets TaskWaitPlayText finish.
	/// </summary>
	private bool waitEvent = false;
	private bool m_waitNet = false;
	/// <summary>
	/// The event most recently started by Update; AcceptNetworkResult reads its errorAction and
	/// onErrorTag to decide how to react to a failed request.
	/// </summary>
	private HomeTutorial currentEvent = null;
	/// <summary>
	/// The running event's enumerator, advanced one step per loop pass in Update; setting it to
	/// null abandons the event, and Update then starts the one at eventIndex.
	/// </summary>
	private IEnumerator task = null;
	/// <summary>
	/// Set by Register so that the next Update pushes homeConfig again and a newly registered
	/// widget picks up the current disable state.
	/// </summary>
	private bool isRegistered = false;

	/// <summary>
	/// Sets both fields directly rather than through the setters, so nothing here enables the
	/// component or loads data. In Boot they stay Unknown until the server phase arrives; any other
	/// scene starts as a finished tutorial (None, Complete).
	/// </summary>
	void Start()
	{
		//	HomeManagerをLoadするのがおそいので
		m_type = Type.Unknown;
		m_phaseMain = PhaseMain.Unknown;

		instance = this;
		if (Application.loadedLevelName != "Boot") {
			m_type = Type.None;
			m_phaseMain = PhaseMain.Complete;
		}

		mIsReady = true;
	}

	/// <summary>
	/// Read by Master.Apply to fold network waiting into disableAll; assigning the property re-runs
	/// master.Apply so disableAll is recomputed straight away.
	/// </summary>
	bool waitNet {
		get {
			return m_waitNet;
		}
		set {
			m_waitNet = false;
			homeConfig.master.Apply();
		}
	}

	//	チュートリアル情報が登録されるまではInspectorからチュートリアルを参照できるようにしたい
	public Type type {
		get {
			if (m_type == Type.Unknown) {
			}
			return m_type;
		}
		// Turning to None disables the component so Update stops; any other value enables it.
		// LoadEventData then runs for every real change: it clears eventData for None and loads
		// the main asset for Main. Assigning the current value does nothing.
		private set {
			if (m_type == value) {
				return;
			}
			m_type = value;

			//	未設定：チュートリアルのデータを破棄
			if (m_type == Type.None) {
				enabled = false;
			} else { // 有効な値：破棄されたデータを復旧
				enabled = true;
			}

			LoadEventData();
		}
	}
	public PhaseMain phaseMain {
		get {
			if (m_phaseMain == PhaseMain.Unknown) {
			}
			return m_phaseMain;
		}
		// The order matters. A value other than Complete first switches type to Main so the event
		// data is loaded before ApplyBestEvent reads checkpoints. Only after the new phase is
		// stored is the checkpoint chosen, and reaching Complete while in Main then drops back to
		// None, which disables the component and clears eventData.
		private set {
			if (m_phaseMain == value) {
				return;
			}

			//	Completeじゃない時だけ、チュートリアル状態へ(こうしないとMain以外のタイプがEnableしない)
			if (value != PhaseMain.Complete) {
				TryEnterTutorial(Type.Main);
			}

			m_phaseMain = value;

			ApplyBestEvent(m_phaseMain);

			//	クリアされていたら終了
			if (m_phaseMain == PhaseMain.Complete && m_type == Type.Main) {
				type = Type.None;
			}
		}
	}

	/// <summary>
	/// Goes through the type getter; an Unknown type counts as a tutorial here because it is not
	/// None.
	/// </summary>
	public bool isTutorial
	{
		get
		{
			return type != Type.None;
		}
	}

	/// <summary>
	/// False until a phase or type has been stored, whether from the server, from Start outside
	/// Boot, or from a skip; Update disables the component while it returns false.
	/// </summary>
	public bool IsSyncWithServer()
	{
		return m_type != Type.Unknown;
	}

	/// <summary>
	/// Writes the backing fields directly, not through the setters, so the component stays enabled
	/// but the next Update disables it because the type is Unknown again. Assigning waitNet re-runs
	/// the master config before the whole config is replaced. The panel and spotlight objects are
	/// destroyed so the next text event builds new ones.
	/// </summary>
	public void Reset()
	{
		lockObj = null;
		m_phaseMain = PhaseMain.Unknown;
		m_type = Type.Unknown;
		waitEvent = false;
		waitNet = false;
		task = null;
		eventData = null;
		checkpointIndex = 0;
		eventIndex = 0;
		if (CYSAREX.Singleton<HomeManager>.IsExist ()) {
			if (CYSAREX.Singleton<HomeManager>.Instance.tutorial.tutorialPanel != null) {
				Destroy(CYSAREX.Singleton<HomeManager>.Instance.tutorial.tutorialPanel.gameObject);
				CYSAREX.Singleton<HomeManager>.Instance.tutorial.tutorialPanel = null;
			}
			if(CYSAREX.Singleton<HomeManager>.Instance.tutorial.tutorialSpotLight != null) {
				Destroy(CYSAREX.Singleton<HomeManager>.Instance.tutorial.tutorialSpotLight.gameObject);
				CYSAREX.Singleton<HomeManager>.Instance.tutorial.tutorialSpotLight = null;
			}
		}
		homeConfig = new HomeConfig();
		homeConfig.Apply();
	}

	/// <summary>
	/// Needs eventData to be loaded whenever type is not None. Each checkpoint gets a score equal
	/// to how far its phase lies behind the given phase, and checkpoints ahead of it get
	/// int.MaxValue. With phase 3 and checkpoint phases 0, 2 and 4, the scores are 3, 1 and
	/// int.MaxValue.
	/// </summary>
	void ApplyBestEvent(int phase)
	{
		if (type != Type.None) {
			checkpointIndex = eventData.info.checkpoints.FindBestIndex((HomeTutorialBlock block)=> {
				int diff = phase - block.phase;
				//	負の時は処理しない
				if (diff < 0) {
					diff = int.MaxValue;
				}
				return diff;
			}, false);

			//	0にリセットしたい
			eventIndex = 0;
		}
	}

	/// <summary>
	/// None and Complete have no checkpoint to pick. Otherwise the tutorial is switched to Main,
	/// loading data if it was None, before the integer overload chooses the checkpoint.
	/// </summary>
	void ApplyBestEvent(PhaseMain phase)
	{
		if (phase == PhaseMain.None || phase == PhaseMain.Complete) {
			return;
		}
		if (type == Type.None || type == Type.Main) {
			//	none か main に移行した
			type = Type.Main;
			ApplyBestEvent((int)phase);
		}
	}

	/// <summary>
	/// Returns false when already in that type and leaves everything as it is; otherwise it goes
	/// through the type setter, which enables the component and loads data.
	/// </summary>
	public bool TryEnterTutorial(Type type)
	{
		if (m_type == type) {
			return false;
		}
		this.type = type;
		return true;
	}

	/** セーブ */
	public bool CheckPointPhaseMain(PhaseMain phase)
	{
		// Only a move of exactly one phase forward, and only while in Main, is accepted; any other
		// phase returns false and leaves the state alone.
		if (IsNextPhaseMain(phase) && type == Type.Main) {

			enabled = true;

			//	チュートリアルデータがなくなったら復旧
			if(eventData == null) {
				// Reloads the asset if an earlier switch to None cleared it, so the phase setter's
				// checkpoint search has data to read.
				LoadMain ();
			}

			phaseMain = phase;

			// Drops whatever task is running and restarts from the first event of the checkpoint
			// the setter picked.
			task = null;
			eventIndex = 0;
			return true;
		}

		return false;
	}
	//	tutorial/progress の進行度情報ダウンロード
	public IEnumerator TaskDownloadPhaseMain(System.Action onSuccess, System.Action onError)
	{
		// Waits until no other routine holds the shared network lock and the previous request has
		// finished, then takes the lock with a new LockObj so AcceptNetworkResult can tell this
		// request apart.
		AppNet net = GlobalObject.instance.net;
		while (net.lockAppNet != null || net.isDone == false) {
			yield return null;
		}
		lockObj = new BootManager.LockObj(new object[]{ "Download PhaseMain", this });
		net.lockAppNet = lockObj;

		waitNet = true;
		CYSAREX.Singleton<HomeManager>.Instance.StartConnecting(new HomeManager.ConnectTutorial(), Home.DialogFlowData.ReadToBackPage);

		while (net.state == Net.State.Wait) {
			if (net.lockAppNet != lockObj) {

			}
			yield return null;
		}
		waitNet = false;

		// On success the phase goes through Apply and the property setter, so checkpoint and event
		// indices move with it, and the lock is released. The error path calls onError without
		// clearing net.lockAppNet.
		if(net.state == Net.State.Succeeded && net.resTutorialMain != null)
		{
			ResTutorialMain res = net.resTutorialMain;
			Apply(res);
			net.lockAppNet = null;

			if(onSuccess != null)
			{
				onSuccess();
			}
		}
		else
		{
			if(onError != null)
			{
				onError();
			}
		}
	}

	//	tutorial/progress の進行度情報ダウンロード
	public void Apply(ResTutorialMain res)
	{
		// The server's integer progress is cast straight to PhaseMain; 3 becomes
		// ScoutGachaComplete. Going through the setter also enters Main and picks the checkpoint.
		phaseMain = (PhaseMain)res.tutorial.prog;
	}

	//	tutorial/progress/{phase} チュートリアル進行度0送信
	public IEnumerator TaskUploadPhaseMain(PhaseMain phase, System.Action<bool> callbackTrueOnSuccess)
	{
		// Compares against the local phase, so uploading the phase already held finishes without a
		// request and without invoking the callback.
		if(phaseMain == phase)
		{
			yield break;
		}

		AppNet net = GlobalObject.instance.net;
		while (net.lockAppNet != null) {
			yield return null;
		}
		lockObj = new BootManager.LockObj(new object[]{ "UploadPhaseMain", this });
		net.lockAppNet = lockObj;

		waitNet = true;
		// Only InputUsernameComplete and Complete start a request. For any other phase nothing is
		// sent, and the loop below just waits for net.isDone before the callback reports on
		// whatever response net still holds.
		switch (phase) {
		case PhaseMain.InputUsernameComplete:
			net.StartTutorialMainProgress1();
			break;
		case PhaseMain.Complete:
			CYSAREX.Singleton<HomeManager>.Instance.StartConnecting(new HomeManager.ConnectTypeTutorialMainProgress((int)phase), Home.DialogFlowData.ReadToBackPage);
			break;
		default:
			//	それ以外の通信はないよ
			break;
		}
		while (net.isDone == false) {
			yield return null;
		}
		net.lockAppNet = null;

		// Success needs all three: no error phase, a progress response, and a res code of 0. The
		// callback runs before waitNet is assigned, so the master config is still in its waiting
		// state when it is called.
		if(net.phase != AppNet.Phase.Error && net.resTutorialMainProgress != null && net.resTutorialMainProgress.res == 0)
		{
			callbackTrueOnSuccess(true);
		}
		else
		{
			callbackTrueOnSuccess(false);
		}
		waitNet = false;
	}

	//	指定した進行度を済ませているか
	public bool IsCompletePhaseMain(PhaseMain phase)
	{
		// True once the current phase is at or beyond the argument. TaskWaitCheckPoint depends on
		// this exact form.
		return phaseMain >= phase;
	}

	/// <summary>
	/// Relies on PhaseMain values being consecutive: with phaseMain at DeckSetupComplete (4), only
	/// Mission2Complete (5) counts as next. It is also false outside Main.
	/// </summary>
	public bool IsNextPhaseMain(PhaseMain phase)
	{
		return phaseMain + 1 == phase && type == Type.Main;
	}

	//	指定された状態にイベントデータを読み込む
	void LoadEventData()
	{
		// Only None and Main have data handling; any other type leaves eventData as it was.
		switch (type) {
		case Type.None:
			eventData = null;
			break;
		case Type.Main:
			LoadMain();
			break;
		default:
			break;
		}
	}

	void Update()
	{
		// The component switches itself off while the phase is unknown or no tutorial is active;
		// the type and phase setters switch it back on.
		if (!IsSyncWithServer()) {
			enabled = false;
			return;
		}
		if (type == Type.None) {
			enabled = false;
			return;
		}

		if (eventData == null) {
			return;
		}

		if (isRegistered) {
			Apply ();
			isRegistered = false;
		}

		// Several steps can run in one frame. StepTask returns true only when the current task has
		// just finished; the loop then starts the next event and steps it at once. The loop ends
		// as soon as a task yields, when no task was running (a new one is started but first
		// stepped next frame), or when the checkpoint has no event left at eventIndex.
		bool isLoopTask = true;
		while (isLoopTask) {
			//	タスクを進める。タスクが進められたならループを続ける
			isLoopTask = StepTask ();
			if (task == null) {
				if (eventData == null) {
					isLoopTask = false;
				} else if (eventData.info.checkpoints[checkpointIndex].events.IsValidIndex (eventIndex)) {
					eventIndex++;
					currentEvent = eventData.info.checkpoints[checkpointIndex].events[eventIndex - 1];
					task = TaskExecute (currentEvent);
				}
			}

		}
	}

	/// <summary>
	/// Advances the task by exactly one MoveNext. It returns true only on the step where the task
	/// ends, so finished tasks are cleared before Update looks for the next event.
	/// </summary>
	bool StepTask()
	{
		if (task != null) {
			if (task.MoveNext () == false) {
				task = null;
				return true;
			}
			return false;
		}
		return false;
	}

	IEnumerator TaskExecute(HomeTutorial ev)
	{
		// Waits delayFrame frames before doing anything; 0 or a negative value runs the event in
		// the same step.
		for (int i = 0; i < ev.delayFrame; i++) {
			yield return null;
		}

		//	コルーチン化しない
		IEnumerator innerTask = null;
		// Each case yields an inner enumerator, even for events that act at once, so the drive
		// loop below stays uniform. PlayCheckPoint and PlayChangeFilter do their work right here
		// and use the empty TaskNone. An event type missing from this switch throws
		// NotSupportedException inside Update.
		switch (ev.eventType) {
		case HomeTutorial.EventType.WaitStoryEvent:
			innerTask = TaskWaitStoryEvent ();
			break;
		case HomeTutorial.EventType.WaitChangePage:
			innerTask = TaskWaitChangePage (ev.GetTransitMode ());
			break;
		case HomeTutorial.EventType.WaitCheckPoint:
			innerTask = TaskWaitCheckPoint (ev);
			break;
		case HomeTutorial.EventType.WaitChangeScene:
			innerTask = TaskWaitChangeScene(ev);
			break;
		case HomeTutorial.EventType.PlayText:
		case HomeTutorial.EventType.PlayTextNoButton:
			innerTask = TaskWaitPlayText(ev);
			break;
		case HomeTutorial.EventType.PlayCheckPoint:
			TaskPlayCheckPoint(ev);
			innerTask = TaskNone();
			break;
		case HomeTutorial.EventType.PlayCommand:
			innerTask = TaskPlayCommand(ev);
			break;

		case HomeTutorial.EventType.PlayChangeFilter:
			homeConfig.Apply (ev);
			Apply ();
			innerTask = TaskNone ();
			break;
		case HomeTutorial.EventType.WaitSpecial:
			innerTask = TaskWaitSpecial(ev);
			break;
		case HomeTutorial.EventType.ControlDownloadCheckpoint:
			innerTask = TaskControlDownloadCheckpoint (ev);
			break;
		case HomeTutorial.EventType.ControlTag:
			innerTask = TaskNone();
			break;
		default:
			throw new System.NotSupportedException ();
		}

		// The inner task's yielded values are discarded; each of its steps costs one frame of the
		// outer task.
		while (innerTask.MoveNext ()) {
			yield return null;
		}
		innerTask = null;
	}

	IEnumerator TaskNone()
	{
		yield break;
	}

	/// <summary>
	/// The phase is cached before the download because Apply inside it changes phaseMain; only a
	/// real change moves the checkpoint again. A failed download leaves phase and indices
	/// untouched.
	/// </summary>
	IEnumerator TaskControlDownloadCheckpoint(HomeTutorial ev)
	{
		//	PhaseMainの前回の値を保存しておく
		PhaseMain cachePhaseMain = phaseMain;

		bool success = false;
		IEnumerator downloadTask = TaskDownloadPhaseMain (()=> {
			success = true;
		}, null);
		while (downloadTask.MoveNext ()) {
			yield return null;
		}

		//	前回の値と相違が有れば
		if (success && cachePhaseMain != phaseMain) {
			ApplyBestEvent (phaseMain);
		}
	}

	IEnumerator TaskPlayCommand(HomeTutorial ev)
	{
		GlobalObject go = GlobalObject.instance;
		// ev.text carries the command argument. The cases that call int.Parse throw a
		// FormatException if it is not a plain integer.
		switch (ev.GetCommand ()) {
		case HomeTutorial.Command.CheckMission1Complete:
			// Waits for the mission scene to open and then to close again, so the star check below
			// reads the result of that mission run.
			while (Application.loadedLevelName != "Main") {
				yield return null;
			}
			while (Application.loadedLevelName == "Main") {
				yield return null;
			}
			
			// No star on stage 1 is treated as not cleared: the indices are reset so the current
			// checkpoint replays from its first event.
			if (go.playerInfo.GetStageStar (1) == 0) {
				//	クリアしていない扱いにする
				eventIndex = 0;
				ApplyBestEvent(phaseMain);
			}
			break;
		case HomeTutorial.Command.CheckMission2Complete:
			while (Application.loadedLevelName != "Main") {
				yield return null;
			}
			while (Application.loadedLevelName == "Main") {
				yield return null;
			}
			
			// Same check as mission 1, applied to stage 2.
			if (go.playerInfo.GetStageStar (2) == 0) {
				//	クリアしていない扱いにする
				eventIndex = 0;
				ApplyBestEvent(phaseMain);
			}
			break;
		case HomeTutorial.Command.UIHackFP:
			// Overwrites the local friend point value with the number in ev.text, for example
			// "500".
			go.playerInfo.friendPoint = int.Parse (ev.text);
			break;
		case HomeTutorial.Command.UIHackJewel:
			GlobalObject.instance.playerInfo.gem = int.Parse (ev.text);
			break;
		case HomeTutorial.Command.DebugEndTutorial:
			IEnumerator innerTask = TaskSkipAll();
			while(innerTask.MoveNext())
			{
				yield return null;
			}
			break;
		case HomeTutorial.Command.TutorialCleanup:
			// Waits for unused assets to unload and for the home manager to reach its empty page
			// before ending the tutorial there, then clears every disable flag with a fresh
			// config.
			AsyncOperation aop = Resources.UnloadUnusedAssets ();
			while(aop.isDone == false)
			{
				yield return null;
			}
			CYSAREX.Singleton<HomeManager>.Instance.OnTutorialTransitToEmpty();
			while (CYSAREX.Singleton<HomeManager>.Instance.IsTransitToEmpty() == false) {
				yield return null;
			}
			CYSAREX.Singleton<HomeManager>.Instance.OnTutorialEnd ();
			homeConfig = new HomeConfig ();
			homeConfig.Apply ();
			break;
		case HomeTutorial.Command.UploadPhaseMain:
			// ev.text holds the phase number, so "8" uploads Complete; the result callback is
			// empty, so a failed upload is not acted on here.
			IEnumerator uploadTask = TaskUploadPhaseMain((PhaseMain)int.Parse(ev.text), (bool success)=>{});
			while(uploadTask.MoveNext())
			{
				yield return null;
			}
			break;
		case HomeTutorial.Command.DebugAddUnit:
		{
			// Adds the unit named in ev.text at level 1 through a debug request, then fetches
			// player data again so the local copy includes it. Each request waits for net.isDone
			// before the next one starts.
			AppNet net = GlobalObject.instance.net;

			Dictionary<string, string> paramList = new Dictionary<string, string>();
			paramList.Add("unitId", ev.text);
			paramList.Add("level", "1");
			net.StartDebug("addUnit", paramList);
			while (net.isDone == false) {
				yield return null;
			}

			net.StartGetPlayerData();
			while (net.isDone == false) {
				yield return null;
			}

			GlobalObject.instance.ApplyPlayerData (net.resGetPlayerData);
		}
			break;
		case HomeTutorial.Command.RestartMission:
			//	遷移開始まで待機
			while (Application.loadedLevelName == "Boot") {
				yield return null;
			}
			//	スタートが確定しているので、新しくHomeになったら(cOverwriteByMissionClearIsTrue経由)、最初のメッセージから
			while (true) {
				// Reaching Home first leaves eventIndex alone. Reaching Main first moves
				// eventIndex to the ControlTag event whose tag equals this event's onErrorTag;
				// FindIndex gives -1 when there is none.
				if (Application.loadedLevelName == "Home") {
					//	新しくHomeになったのでここまで
					break;
				} else if(Application.loadedLevelName == "Main") {
					//	やり直しタグの位置を探す
					eventIndex = eventData.info.checkpoints[checkpointIndex].events.FindIndex((HomeTutorial ev2) => {
						return IsValidTag(ev2, ev);
					});
					break;
				}
				yield return null;
			}

			break;
		case HomeTutorial.Command.ChangeHomeManagerPage:
			// ev.text is the integer value of a TutorialTransitMode, which is converted to the
			// home manager's own transit mode before the page change.
			CYSAREX.Singleton<HomeManager>.Instance.TransitTo(HomeTutorial.TutorialTransitModeToTransitMode((HomeTutorial.TutorialTransitMode)int.Parse(ev.text)));

			break;
		case HomeTutorial.Command.NotUsed2:
			break;
		}
	}

	IEnumerator TaskWaitPlayText(HomeTutorial ev)
	{
		// Text can only be shown once the home manager exists and reports ready, so a text event
		// started during a scene change waits here.
		while (CYSAREX.Singleton<HomeManager>.IsExist () == false) {
			yield return null;
		}
		HomeManager hm = CYSAREX.Singleton<HomeManager>.Instance;
		while (hm.isReady == false) {
			yield return null;
		}

		//	チュートリアルパネルを生成
		if (hm.tutorial.tutorialPanel == null) {
			// The panel and spotlight are created once and reused by later text events. The panel
			// starts hidden and is pointed at this object as its message target.
			hm.tutorial.tutorialPanel = hm.tutorial.prefabTutorialPanel.gameObject.Instantiate<HomeTutorialPanel> (hm.tutorial.navigatorRoot, new Vector3 (0, 0, -4000));
			hm.tutorial.tutorialPanel.messageTarget = gameObject;
			hm.tutorial.tutorialPanel.panelTween.SetOn (false);
			hm.tutorial.tutorialSpotLight = hm.tutorial.prefabTutorialSpotLight.gameObject.Instantiate<TutorialSpotLight>(hm.tutorial.navigatorRoot, new Vector3(0,0,0));
		}

		// autoHide follows waitEvent, so only a PlayText event that waited for the navigator
		// tweens the panel closed when it ends.
		bool autoHide = false;
		if (hm.tutorial.tutorialPanel != null) {
			// Only PlayText waits for the navigator button (OnTutorialNavigator) and hides
			// the panel afterwards. PlayTextNoButton returns at once.
			if (ev.eventType == HomeTutorial.EventType.PlayText) {
				waitEvent = true;
				autoHide = true;
			}
			hm.tutorial.tutorialPanel.Set (ev);
			hm.tutorial.tutorialSpotLight.Set (ev);
		}
		while (waitEvent) {
			yield return null;
		}
		if (autoHide) {
			hm.tutorial.tutorialPanel.panelTween.isOn = false;
		}
	}

	IEnumerator TaskWaitSpecial(HomeTutorial ev)
	{
		// Each predicate returns true while the wait should go on. Several of them keep waiting
		// when the home manager is missing.
		System.Func<bool> waitWhiteTrue = null;
		switch (ev.GetWaitSpecialType ()) {
		case HomeTutorial.WaitSpecialType.SelectMission:
			waitWhiteTrue = () => CYSAREX.Singleton<MissionUIManager>.IsExist() ? !CYSAREX.Singleton<MissionUIManager>.Instance.IsSelectedMission : false;
			break;
		case HomeTutorial.WaitSpecialType.PageGachaFocusScout:
			waitWhiteTrue = () => {
				if(CYSAREX.Singleton<HomeManager>.IsExist() == false) {
					return true;
				}
				// Once the scout page is current, the gacha pager is locked on it before the wait
				// ends.
				bool result = CYSAREX.Singleton<HomeManager>.Instance.pageGacha.IsCurrentPage(typeof(PageScout));
				if(result) {
					CYSAREX.Singleton<HomeManager>.Instance.pageGacha.LockPageNow();
				}
				return !result;
			};
			break;
		case HomeTutorial.WaitSpecialType.PageGachaFocusRare:
			waitWhiteTrue = () => {
				if(CYSAREX.Singleton<HomeManager>.IsExist() == false) {
					return true;
				}
				bool result = CYSAREX.Singleton<HomeManager>.Instance.pageGacha.IsCurrentPage(typeof(PageRare));
				if(result) {
					CYSAREX.Singleton<HomeManager>.Instance.pageGacha.LockPageNow();
				}
				return !result;
			};
			break;
		case HomeTutorial.WaitSpecialType.PageGachaTutorialMainScoutSuccess:
		case HomeTutorial.WaitSpecialType.PageGachaTutorialMainRareSuccess: {
				// The result arrives through a callback registered on the network object. A failed
				// pull sends eventIndex to the line number in ev.text, for example "12", and the
				// callback is removed once any result has been read.
				bool? gachaResult = null;

				AppNet net = GlobalObject.instance.net as AppNet;
				net.callbackTutorialGacha = (bool isSuccess) => {
					gachaResult = isSuccess;
				};
			//	チュートリアルガチャの結果を受け取る。結果がだめだったら、指定した行数に飛ぶ
				waitWhiteTrue = () => {
					//	ホーム遷移したら唯の待ち時間
					if(!CYSAREX.Singleton<HomeManager>.IsExist()) {
						return true;
					}
					if(!gachaResult.HasValue) {
						return true;
					}
					if(!gachaResult.Value) {
						eventIndex = int.Parse(ev.text);
					}
					net.callbackTutorialGacha = null;
					return false;
				};
			} break;
		case HomeTutorial.WaitSpecialType.PageMissionRewordPhaseRankup:
			// Ends when the mission reward page reaches its rank-up phase and keeps waiting while
			// the home manager is absent.
			waitWhiteTrue = () => CYSAREX.Singleton<HomeManager>.IsExist() ? !CYSAREX.Singleton<HomeManager>.Instance.pageMissionReward.IsPhase(HomeManager.PageMissionReward.Phase.Rankup) : true;
			break;
		case HomeTutorial.WaitSpecialType.WaitNetIsDone:
			waitWhiteTrue = () => {
					// Ends when the current network request reports done.
					return !GlobalObject.instance.net.isDone;
				};
			break;
		case HomeTutorial.WaitSpecialType.PageGachaDialogOpen:
			waitWhiteTrue = () => {
				// The two dialog waits read the home manager directly, so they need it to exist
				// while they run.
				return !CYSAREX.Singleton<HomeManager>.Instance.pageConfirmGacha.IsOpen;
			};
			break;
		case HomeTutorial.WaitSpecialType.PageGachaDialogClose:
			waitWhiteTrue = () => {
				return CYSAREX.Singleton<HomeManager>.Instance.pageConfirmGacha.IsOpen;
				};
			break;
		}
		while (waitWhiteTrue()) {
			yield return null;
		}
	}

	/// <summary>
	/// Clearing waitEvent lets a PlayText event finish on the next frame; a call while no text is
	/// waiting has no effect.
	/// </summary>
	void OnTutorialNavigator()
	{
		waitEvent = false;
	}

	IEnumerator TaskWaitStoryEvent()
	{
		// Ends when the story event player reports done.
		while (StoryEventController.instance.player.isDone == false) {
			yield return null;
		}
	}

	IEnumerator TaskWaitChangePage(TransitMode targetTransitMode)
	{
		// Ends once the global transit mode equals the target.
		while (targetTransitMode != GlobalObject.instance.transitMode) {
			yield return null;
		}
	}

	IEnumerator TaskWaitChangeScene(HomeTutorial ev)
	{
		// ev.text holds the scene name to wait for.
		while (Application.loadedLevelName != ev.text) {
			yield return null;
		}
	}

	IEnumerator TaskWaitCheckPoint(HomeTutorial ev)
	{
		System.Predicate<HomeTutorial> pred = null;
		switch (ev.GetCheckPointType()) {
		case Type.None:
			pred = (obj)=> {return false;};
			break;
		case Type.Main:
			// Waits until the phase named by the event has been reached, so it ends right away if
			// that phase is already behind the player.
			pred = (obj)=> {return !IsCompletePhaseMain(obj.GetCheckPointPhaseMain());};
			break;
		}

		while (pred(ev)) {
			yield return null;
		}
	}

	void TaskPlayCheckPoint(HomeTutorial ev)
	{
		// A Main checkpoint saves locally only when it is the next phase; any other phase is
		// ignored.
		switch(ev.GetCheckPointType()) {
		case Type.None:
			break;
		case Type.Main:
			CheckPointPhaseMain(ev.GetCheckPointPhaseMain());
			break;
		}
	}

	public void DebugSync()
	{
		// Completes only when the player is on the last phase before Complete and in Main; the
		// rest of the method clears the event state and panels either way.
		if (IsNextPhaseMain(PhaseMain.Complete)) {
			phaseMain = PhaseMain.Complete;
			type = Type.None;
		}

		task = null;
		eventData = null;
		checkpointIndex = 0;
		eventIndex = 0;
		if (CYSAREX.Singleton<HomeManager>.IsExist ()) {
			if (CYSAREX.Singleton<HomeManager>.Instance.tutorial.tutorialPanel != null) {
				Destroy(CYSAREX.Singleton<HomeManager>.Instance.tutorial.tutorialPanel.gameObject);
				CYSAREX.Singleton<HomeManager>.Instance.tutorial.tutorialPanel = null;
			}
			if(CYSAREX.Singleton<HomeManager>.Instance.tutorial.tutorialSpotLight != null) {
				Destroy(CYSAREX.Singleton<HomeManager>.Instance.tutorial.tutorialSpotLight.gameObject);
				CYSAREX.Singleton<HomeManager>.Instance.tutorial.tutorialSpotLight = null;
			}
		}
		homeConfig = new HomeConfig();
		homeConfig.Apply();
	}

	//	チェックポイントを設定して完了状態にしてもHomeに戻されない場合があるので、
	public IEnumerator TaskSkipAll()
	{
		// Ends the tutorial locally in a single step; nothing is uploaded here.
		LocalSkipAll ();

		yield break;
	}

	public void LocalSkipAll()
	{
		// Type goes to None first, which disables the component and drops eventData. Setting
		// Complete afterwards does not re-enter Main, because the setter only does that for other
		// values.
		type = Type.None;
		phaseMain = PhaseMain.Complete;
		eventData = null;
		eventIndex = 0;
		checkpointIndex = 0;
		homeConfig = new HomeConfig ();
		homeConfig.Apply ();
	}

	public bool AbleToSkipAll()
	{
		// True while any tutorial type is active or the phase is not yet Complete, including
		// Unknown.
		return type != Type.None || phaseMain != PhaseMain.Complete;
	}

	[ContextMenu("Load Main")]
	void LoadMain()
	{
		// Resources.Load gives null when nothing is found, and the as cast gives null for another
		// asset type. Either way eventData stays null and Update idles.
		eventData = Resources.Load (HomeTutorialData.GetResourcesPath ("Main")) as HomeTutorialData;
	}

	void LoadContinue()
	{
	}

	//	状態が変異した物を反映させる
	public void Register(TutorialWidget tutorialWidget)
	{
		// The widget list is not checked for duplicates, so a widget registered twice is updated
		// twice. The flag defers pushing the config to the next Update.
		tutorialWidgets.Add (tutorialWidget);
		isRegistered = true;
	}

	public void Unregister(TutorialWidget tutorialWidget)
	{
		tutorialWidgets.Remove (tutorialWidget);
	}

	public void Apply()
	{
		// Pushes the config only while a tutorial type is active, so with None the widgets keep
		// whatever state they had.
		if (type != Type.None) {
			homeConfig.Apply();
		}
	}

	void ApplyWidgetDisable(string widgetName, bool disable)
	{
		// Every widget whose handleName matches is set; a name with no registered widget does
		// nothing.
		List<TutorialWidget> result = tutorialWidgets.FindAll ((TutorialWidget obj)=> {return obj.handleName == widgetName;});
		foreach (TutorialWidget widget in result) {
			widget.isEnable = !disable;
		}
	}

	//	通信後処理、チュートリアル通信失敗時を想定していない
	public void AcceptNetworkResult(AppNet net, AppNet.Phase prevPhase)
	{
		//	チュートリアルが有効でなければ処理しない
		if (isTutorial == false) {
			return;
		}

		// Without a current event there is nothing to redirect. Ignore leaves the tutorial
		// untouched, and any other response that did not fail is also left alone.
		if (currentEvent != null) {
			//	無視フラグがたっていたら操作しない
			if (currentEvent.errorAction == HomeTutorial.ErrorAction.Ignore) {
				return;
			}
			//	実行中のホーム遷移を要約したいかどうか
			if (net.state == Net.State.Failed || net.phase == AppNet.Phase.Error) {
				//	そのまま終了
				if (currentEvent.errorAction == HomeTutorial.ErrorAction.Default) {
					//	遷移のためにeventのwhileを止めたりする
					waitEvent = false;
					//	HomeTutorial.ErrorHomeをタグで探索し、
					eventIndex = IndexOfOnErrorTagTarget (currentEvent);
					task = null;
					//	ホーム遷移状態を元の状況に戻す
					if (CYSAREX.Singleton<HomeManager>.IsExist ()) {
						CYSAREX.Singleton<HomeManager>.Instance.SetConnectWaitStatus(HomeManager.ConnectWaitStatus.Tutorial);
					}

					//	排他制御を解除
					if (net.lockAppNet == lockObj) {
						net.lockAppNet = null;
						lockObj = null;
					}

					//	ホーム時だけ
					if (Application.loadedLevelName == "Home") {
						// In Home the next task waits out the generic dialog before the events at
						// the new eventIndex run; elsewhere Update starts the next event straight
						// away.
						task = TaskWaitExitPage (TransitMode.GenericDialog);
					}
					//	メッセージパネルだけ消す。
					if (CYSAREX.Singleton<HomeManager>.IsExist ()) {
						//	メッセージパネルを消す
						if (CYSAREX.Singleton<HomeManager>.Instance.tutorial.tutorialPanel != null) {
							CYSAREX.Singleton<HomeManager>.Instance.tutorial.tutorialPanel.Close ();
						}
						//	スポットライトを消す
						if (CYSAREX.Singleton<HomeManager>.Instance.tutorial.tutorialSpotLight != null) {
							CYSAREX.Singleton<HomeManager>.Instance.tutorial.tutorialSpotLight.Close ();
						}
					}
				} else if (currentEvent.errorAction == HomeTutorial.ErrorAction.CustomDialog) {
					// Same recovery as the default branch, but it opens a dialog described by the
					// event and always waits for it to close, whatever the scene.
					waitEvent = false;
					eventIndex = IndexOfOnErrorTagTarget (currentEvent);
					HomeTutorial.ErrorGenericDialogInfo errorInfo = currentEvent.GetErrorGenericDialogInfo ();

					CYSAREX.Singleton<HomeManager>.Instance.OpenGenericDialog(errorInfo.nextTransitMode, errorInfo.title, errorInfo.info, Color.white);

					//	ホーム遷移状態を元の状況に戻す
					if (CYSAREX.Singleton<HomeManager>.IsExist ()) {
						CYSAREX.Singleton<HomeManager>.Instance.SetConnectWaitStatus(HomeManager.ConnectWaitStatus.Tutorial);
					}

					//	排他制御を解除
					if (net.lockAppNet == lockObj) {
						net.lockAppNet = null;
						lockObj = null;
					}
					task = TaskWaitExitPage (TransitMode.GenericDialog);

					if (CYSAREX.Singleton<HomeManager>.IsExist () && CYSAREX.Singleton<HomeManager>.Instance.tutorial.tutorialPanel != null) {
						CYSAREX.Singleton<HomeManager>.Instance.tutorial.tutorialPanel.Close ();
					}
				}
			}
		}
	}

	/// <summary>
	/// Searches only the events of the current checkpoint.
	/// </summary>
	int IndexOfOnErrorTagTarget(HomeTutorial current)
	{
		return IndexOfOnErrorTagTarget (eventData.info.checkpoints[checkpointIndex].events, current);
	}

	static int IndexOfOnErrorTagTarget(List<HomeTutorial> allEvents, HomeTutorial current)
	{
		int result = allEvents.FindIndex ((HomeTutorial ev) => {
			return IsValidTag (ev, current);
		});
		// A tag that is missing gives -1 from FindIndex, which is raised to 0 so the checkpoint
		// restarts from its first event.
		result = Mathf.Max (0, result);
		return result;
	}

	static bool IsValidTag(HomeTutorial ev, HomeTutorial tagSource)
	{
		// Matches only ControlTag events whose own tag equals the source event's onErrorTag.
		return ev.eventType == HomeTutorial.EventType.ControlTag && ev.GetTag () == tagSource.onErrorTag;
	}

	//	指定したページを抜けるまで待機する、（？）
	IEnumerator TaskWaitExitPage(TransitMode transitMode)
	{
		//	モードが現在のやつじゃなくなるまでまって
		GlobalObject go = GlobalObject.instance;
		// Waits for the given mode to appear, lets 30 more frames pass, then waits for the mode to
		// be left. A mode that never appears keeps the task waiting.
		while (transitMode != go.transitMode) {
			yield return null;
		}
		for (int i = 0; i < 30; i++) {
			yield return null;
		}
		//	モードが現在のやつに戻るまで待って
		while (transitMode == go.transitMode) {
			yield return null;
		}
	}

	void OnValidate()
	{
		// Unity calls this when values change in the inspector, so edited flags are pushed out
		// through the normal path.
		Apply ();
	}

	public static string GetPhaseMainAPIName(int progress)
	{
		// Builds the progress endpoint path; 3 gives "tutorial/progress/3".
		return "tutorial/progress/" + progress;
	}

	/** パネルの設定類 */
	[System.Serializable]
	public class HomeConfig
	{
		/// <summary>
		/// One flag set per page or area. Each nested class stores booleans and pushes them to
		/// widgets or pages through TutorialController.instance, so that instance must be set
		/// before any Apply runs.
		/// </summary>
		public Master master	= new Master();
		public Main main		= new Main();
		public Home home		= new Home();
		public Dungeon dungeon	= new Dungeon();
		public Gacha gacha		= new Gacha();
		public Team team		= new Team();
		public EditDeck editDeck= new EditDeck();
		public EditDeckUnitList editDeckUnitList = new EditDeckUnitList();
		public UnitList unitList= new UnitList();
		public ConfirmUnit confirmUnit = new ConfirmUnit();
		public Shop shop		= new Shop();
		public EditStrMix editStrMix = new EditStrMix();


		//	チュートリアルのイベントを受取り設定する
		public void Apply()
		{
			// Pushes every page's current flags without changing them.
			master.Apply ();
			main.Apply ();
			home.Apply ();
			dungeon.Apply ();
			gacha.Apply ();
			team.Apply();
			editDeck.Apply ();
			editDeckUnitList.Apply ();
			unitList.Apply ();
			confirmUnit.Apply ();
			shop.Apply();
			editStrMix.Apply ();
		}

		public void Apply(HomeTutorial ev)
		{
			if (ev == null) {
				throw new System.Exception ();
			}
			// Only the one section named by the event's disable type is overwritten; every other
			// section keeps its flags. A type missing from this switch does nothing.
			switch (ev.GetDisableType ()) {
			case HomeTutorial.DisableType.Master:
				master.Apply (ev);
				break;
			case HomeTutorial.DisableType.Main:
				main.Apply (ev);
				break;
			case HomeTutorial.DisableType.Home:
				home.Apply (ev);
				break;
			case HomeTutorial.DisableType.Dungeon:
				dungeon.Apply (ev);
				break;
			case HomeTutorial.DisableType.Gacha:
				gacha.Apply (ev);
				break;
			case HomeTutorial.DisableType.Team:
				team.Apply(ev);
				break;
			case HomeTutorial.DisableType.EditDeck:
				editDeck.Apply (ev);
				break;
			case HomeTutorial.DisableType.EditDeckUnitList:
				editDeckUnitList.Apply(ev);
				break;
			case HomeTutorial.DisableType.UnitListMain:
				unitList.ApplyMain (ev);
				break;
			case HomeTutorial.DisableType.UnitListNo:
				unitList.ApplyUnits (ev);
				break;
			case HomeTutorial.DisableType.ConfirmUnit:
				confirmUnit.Apply (ev);
				break;
			case HomeTutorial.DisableType.Shop:
				shop.Apply (ev);
				break;
			case HomeTutorial.DisableType.EditStrMix:
				editStrMix.Apply(ev);
				break;
			}
		}

		/** CommonDisable */
		[System.Serializable]
		public class Master
		{
			public bool disableAll = false;
			public bool disableAllFlag = false;

			public void Apply()
			{
				// The UI is fully blocked when the event asked for it or while the controller is
				// waiting on the network.
				disableAll = disableAllFlag || TutorialController.instance.waitNet;
			}

			public void Apply(HomeTutorial ev)
			{
				if (ev == null) {
					throw new System.NullReferenceException();
				}
				HomeTutorial.MasterDisableFlags flags = ev.GetMasterDisableFlags();
				// Only the All bit is read from the flags.
				disableAllFlag = ((flags & HomeTutorial.MasterDisableFlags.All) != 0);
				Apply();
			}
		}

		/** HomeFooter */
		[System.Serializable]
		public class Main
		{
			public bool disableReturn = false;
			public bool disableTeam = false;
			public bool disableGasha = false;
			public bool disableHome = false;
			public bool disableShop = false;
			public bool disableFriend = false;

			public void Apply()
			{
				// Without a HomeFooter in the scene nothing is refreshed, not even the back
				// button. Otherwise the footer and the back button are asked to refresh their
				// enabled state.
				HomeFooter footer = FindObjectOfType(typeof(HomeFooter)) as HomeFooter;
				if(footer == null)
				{
					return;
				}
				if(footer != null)
				{
					footer.UpdateEnable();
				}
				if(CYSAREX.Singleton<HomeManager>.IsExist())
				{
					CYSAREX.Singleton<HomeManager>.Instance.UpdateBackButtonEnable();
				}
			}

			public void Apply(HomeTutorial ev)
			{
				if (ev == null) {
					throw new System.NullReferenceException();
				}
				HomeTutorial.MainDisableFlags flags = ev.GetMainDisableFlags();
				disableReturn = ((flags & HomeTutorial.MainDisableFlags.Return) != 0);
				disableTeam = ((flags & HomeTutorial.MainDisableFlags.Team) != 0);
				disableGasha = ((flags & HomeTutorial.MainDisableFlags.Gacha) != 0);
				disableHome = ((flags & HomeTutorial.MainDisableFlags.Home) != 0);
				disableShop = ((flags & HomeTutorial.MainDisableFlags.Shop) != 0);
				disableFriend = ((flags & HomeTutorial.MainDisableFlags.Friend) != 0);
				Apply();
			}
		}

		[System.Serializable]
		public class Home
		{
			public bool disableFlick = false;
			public bool disableMission = false;
			public bool disableEvent = false;
			public bool disableMenu = false;
			public bool disablePlate = false;
			public bool disablePresent = false;

			public void Apply()
			{
				if(!CYSAREX.Singleton<HomeManager>.IsExist())
				{
					return;
				}
				if(CYSAREX.Singleton<HomeManager>.Instance.pageHome != null)
				{
					// The home page reads the flags from this object; menu and present are also
					// pushed to widgets, but only while the page exists.
					CYSAREX.Singleton<HomeManager>.Instance.pageHome.Apply(this);

					TutorialController.instance.ApplyWidgetDisable("HomeMenu", disableMenu);
					TutorialController.instance.ApplyWidgetDisable("HomePresent", disablePresent);
				}
			}

			public void Apply(HomeTutorial ev)
			{
				if (ev == null) {
					throw new System.NullReferenceException();
				}
				HomeTutorial.HomeDisableFlags flags = ev.GetHomeDisableFlags();
				disableFlick = ((flags & HomeTutorial.HomeDisableFlags.Flick) != 0);
				disableMission = ((flags & HomeTutorial.HomeDisableFlags.Mission) != 0);
				disableEvent = ((flags & HomeTutorial.HomeDisableFlags.Events) != 0);
				disableMenu = ((flags & HomeTutorial.HomeDisableFlags.Menu) != 0);
				disablePlate = ((flags & HomeTutorial.HomeDisableFlags.Plate) != 0);
				disablePresent = ((flags & HomeTutorial.HomeDisableFlags.Present) != 0);
				Apply();
			}
		}

		[System.Serializable]
		public class Dungeon
		{
			public bool disableTypeChange = false;
			public bool disableMapSelect = false;
			public bool disableOk = false;
			public bool disableDeckSelect = false;

			public void Apply()
			{
				if(!CYSAREX.Singleton<HomeManager>.IsExist())
				{
					return;
				}
				if(CYSAREX.Singleton<HomeManager>.Instance.pageMissionTop != null)
				{
					CYSAREX.Singleton<HomeManager>.Instance.pageMissionTop.Apply(this);
				}
				// The OK widget is updated even when the mission top page is absent.
				TutorialController.instance.ApplyWidgetDisable("Dungeon_OK", disableOk);
			}

			public void Apply(HomeTutorial ev)
			{
				if (ev == null) {
					throw new System.NullReferenceException();
				}
				HomeTutorial.DungeonDisableFlags flags = ev.GetDungeonDisableFlags();
				disableTypeChange = ((flags & HomeTutorial.DungeonDisableFlags.TypeChange) != 0);
				disableMapSelect = ((flags & HomeTutorial.DungeonDisableFlags.MapSelect) != 0);
				disableOk = ((flags & HomeTutorial.DungeonDisableFlags.OK) != 0);
				disableDeckSelect = ((flags & HomeTutorial.DungeonDisableFlags.DeckSelect) != 0);
				Apply();
			}
		}

		[System.Serializable]
		public class Gacha
		{
			public bool disableFlick = false;
			public bool disableChangePage = false;
			public bool disableScout = false;
			public bool disableEvent = false;
			public bool disableRare = false;
			public bool disableStartOne = false;
			public bool disableStartMulti = false;

			public void Apply()
			{
				if(!CYSAREX.Singleton<HomeManager>.IsExist())
				{
					return;
				}
				// Only the scout, event, rare and start buttons are pushed here.
				TutorialController.instance.ApplyWidgetDisable("GachaScout", disableScout);
				TutorialController.instance.ApplyWidgetDisable("GachaEvent", disableEvent);
				TutorialController.instance.ApplyWidgetDisable("GachaRare", disableRare);
				TutorialController.instance.ApplyWidgetDisable("GachaStartOne", disableStartOne);
				TutorialController.instance.ApplyWidgetDisable("GachaStartMulti", disableStartMulti);
			}

			public void Apply(HomeTutorial ev)
			{
				if (ev == null) {
					throw new System.NullReferenceException();
				}
				HomeTutorial.GachaDisableFlags flags = ev.GetGachaDisableFlags();
				disableFlick = ((flags & HomeTutorial.GachaDisableFlags.FlickView) != 0);
				disableScout = ((flags & HomeTutorial.GachaDisableFlags.Scout) != 0);
				disableEvent = ((flags & HomeTutorial.GachaDisableFlags.Event) != 0);
				disableRare = ((flags & HomeTutorial.GachaDisableFlags.Rare) != 0);
				disableStartOne = ((flags & HomeTutorial.GachaDisableFlags.StartOne) != 0);
				disableStartMulti = ((flags & HomeTutorial.GachaDisableFlags.StartMulti) != 0);
				disableChangePage = ((flags & HomeTutorial.GachaDisableFlags.ChangePage) != 0);

				Apply();
			}
		}

		[System.Serializable]
		public class Team
		{
			public bool disableEditDeck = false;
			public bool disableStrMix = false;
			public bool disableEvoMix = false;
			public bool disableSellUnit = false;
			public bool disableViewUnit = false;
			public bool disableNenMix = false;
			public bool disableAuraBook = false;

			public void Apply()
			{
				if(!CYSAREX.Singleton<HomeManager>.IsExist())
				{
					return;
				}
				TutorialController.instance.ApplyWidgetDisable("Unit_EditDeck", disableEditDeck);
				TutorialController.instance.ApplyWidgetDisable("Unit_StrMix", disableStrMix);
				TutorialController.instance.ApplyWidgetDisable("Unit_EvoMix", disableEvoMix);
				TutorialController.instance.ApplyWidgetDisable("Unit_SellUnit", disableSellUnit);
				TutorialController.instance.ApplyWidgetDisable("Unit_ViewUnit", disableViewUnit);
				TutorialController.instance.ApplyWidgetDisable("Unit_NenMix", disableNenMix);
				TutorialController.instance.ApplyWidgetDisable("Unit_AuraBook", disableAuraBook);
			}

			public void Apply(HomeTutorial ev)
			{
				if (ev == null) {
					throw new System.NullReferenceException();
				}
				HomeTutorial.TeamDisableFlags flags = ev.GetTeamDisableFlags();
				disableEditDeck = ((flags & HomeTutorial.TeamDisableFlags.EditDeck) != 0);
				disableStrMix = ((flags & HomeTutorial.TeamDisableFlags.StrMix) != 0);
				disableEvoMix = ((flags & HomeTutorial.TeamDisableFlags.EvoMix) != 0);
				disableSellUnit = ((flags & HomeTutorial.TeamDisableFlags.SellUnit) != 0);
				disableViewUnit = ((flags & HomeTutorial.TeamDisableFlags.ViewUnit) != 0);
				disableNenMix = ((flags & HomeTutorial.TeamDisableFlags.NenMix) != 0);
				// The aura book is disabled whatever the event flags say.
				disableAuraBook = true;
				Apply();
			}
		}

		/** PageEditDeck */
		[System.Serializable]
		public class EditDeck
		{
			public bool disableReset = false;
			public bool disableDispMode = false;
			public bool disableArrangeMent = false;
			public bool disablePaging = false;
			public bool disableCharaInfo = false;

			public void Apply()
			{
				if(!CYSAREX.Singleton<HomeManager>.IsExist())
				{
					return;
				}
				TutorialController.instance.ApplyWidgetDisable("EditDeck_Reset", disableReset);
				TutorialController.instance.ApplyWidgetDisable("EditDeck_DispMode", disableDispMode);
				TutorialController.instance.ApplyWidgetDisable("EditDeck_ArrangeMent", disableArrangeMent);
				//	ページング
				TutorialController.instance.ApplyWidgetDisable("EditDeck_Arrow", disablePaging);
				//	キャラ情報表示 Unitを
				TutorialController.instance.homeConfig.editDeckUnitList.Apply();
			}

			public void Apply(HomeTutorial ev)
			{
				if (ev == null) {
					throw new System.NullReferenceException();
				}
				HomeTutorial.EditDeckDisableFlags flags = ev.GetEditDeckDisableFlags();
				disableReset = ((flags & HomeTutorial.EditDeckDisableFlags.Reset) != 0);
				disableDispMode = ((flags & HomeTutorial.EditDeckDisableFlags.Sort) != 0);
				disableArrangeMent = ((flags & HomeTutorial.EditDeckDisableFlags.SelectAll) != 0);
				disablePaging = ((flags & HomeTutorial.EditDeckDisableFlags.Paging) != 0);
				disableCharaInfo = ((flags & HomeTutorial.EditDeckDisableFlags.CharaInfo) != 0);
				Apply();//EditDeck Apply
			}
		}

		/** PageEditDeck */
		[System.Serializable]
		public class EditDeckUnitList
		{
			public bool disableUnit1 = false;
			public bool disableUnit2 = false;
			public bool disableUnit3 = false;
			public bool disableUnit4 = false;
			public bool disableUnit5 = false;

			public void Apply()
			{
				if(!CYSAREX.Singleton<HomeManager>.IsExist())
				{
					return;
				}
				bool disableCharaInfo = TutorialController.instance.homeConfig.editDeck.disableCharaInfo;
				// A slot is disabled when its own flag or disableCharaInfo is set; with
				// disableUnit1 false and disableCharaInfo true, EditDeck_Unit1 is still disabled.
				TutorialController.instance.ApplyWidgetDisable("EditDeck_Unit1", disableUnit1 ? true : disableCharaInfo);
				TutorialController.instance.ApplyWidgetDisable("EditDeck_Unit2", disableUnit2 ? true : disableCharaInfo);
				TutorialController.instance.ApplyWidgetDisable("EditDeck_Unit3", disableUnit3 ? true : disableCharaInfo);
				TutorialController.instance.ApplyWidgetDisable("EditDeck_Unit4", disableUnit4 ? true : disableCharaInfo);
				TutorialController.instance.ApplyWidgetDisable("EditDeck_Unit5", disableUnit5 ? true : disableCharaInfo);
			}

			public void Apply(HomeTutorial ev)
			{
				if (ev == null) {
					throw new System.NullReferenceException();
				}
				HomeTutorial.EditDeckUnitListDisableFlags flags = ev.GetEditDeckUnitListDisableFlags();
				disableUnit1 = ((flags & HomeTutorial.EditDeckUnitListDisableFlags.Unit1) != 0);
				disableUnit2 = ((flags & HomeTutorial.EditDeckUnitListDisableFlags.Unit2) != 0);
				disableUnit3 = ((flags & HomeTutorial.EditDeckUnitListDisableFlags.Unit3) != 0);
				disableUnit4 = ((flags & HomeTutorial.EditDeckUnitListDisableFlags.Unit4) != 0);
				disableUnit5 = ((flags & HomeTutorial.EditDeckUnitListDisableFlags.Unit5) != 0);
				Apply();
			}
		}

		/** PageUnitList/PageEditDeckUnitList Common */
		[System.Serializable]
		public class UnitList
		{
			public bool disableOK = false;
			public bool disableCancel = false;
			public bool enableSelectFilter = false;
			public bool disableScroll = false;
			public bool disableSort = false;
			public List<int> selectFilterNo = new List<int>();

			public void Apply()
			{
				if(!CYSAREX.Singleton<HomeManager>.IsExist())
				{
					return;
				}
				// Only the sort widget is pushed; the other flags and selectFilterNo are stored
				// for whatever reads this object.
				TutorialController.instance.ApplyWidgetDisable("ViewUnit_Sort", disableSort);
			}
			public void ApplyMain(HomeTutorial ev)
			{
				if (ev == null) {
					throw new System.NullReferenceException();
				}
				HomeTutorial.UnitListMainDisableFlags flags = ev.GetUnitListMainDisableFlags();
				disableOK = ((flags & HomeTutorial.UnitListMainDisableFlags.OK) != 0);
				disableCancel = ((flags & HomeTutorial.UnitListMainDisableFlags.Cancel) != 0);
				enableSelectFilter = ((flags & HomeTutorial.UnitListMainDisableFlags.SelectFilter) != 0);
				disableScroll = ((flags & HomeTutorial.UnitListMainDisableFlags.Scroll) != 0);
				disableSort = ((flags & HomeTutorial.UnitListMainDisableFlags.Sort) != 0);
				Apply();
			}
			public void ApplyUnits(HomeTutorial ev)
			{
				if (ev == null) {
					throw new System.NullReferenceException();
				}
				// ev.text is a JSON array of integers such as "[1,3]", which replaces the whole
				// list; text that is not such an array makes JsonMapper throw.
				selectFilterNo = JsonMapper.ToObject<List<int>>(ev.text);
				Apply();
			}
		}

		/** PageConfirmUnit */
		[System.Serializable]
		public class ConfirmUnit
		{


			public bool disableSelect = false;
			public bool disableBack = false;

			public void Apply()
			{
				if(!CYSAREX.Singleton<HomeManager>.IsExist())
				{
					return;
				}
				TutorialController.instance.ApplyWidgetDisable("ConfirmUnit_Select", disableSelect);
				TutorialController.instance.ApplyWidgetDisable("ConfirmUnit_Back", disableBack);
			}

			public void Apply(HomeTutorial ev)
			{
				if (ev == null) {
					throw new System.NullReferenceException();
				}
				HomeTutorial.ConfirmUnitDisableFlags flags = ev.GetConfirmUnitDisableFlags();
				disableSelect = ((flags & HomeTutorial.ConfirmUnitDisableFlags.Select) != 0);
				disableBack = ((flags & HomeTutorial.ConfirmUnitDisableFlags.Back) != 0);
				Apply();
			}
		}
		
		/** PageShop */
		[System.Serializable]
		public class Shop
		{
			public bool disableJewel = false;
			public bool disableAula = false;
			public bool disableUnitSlot = false;
			public bool disableFriendSlot = false;
			public bool disableAuraBookSlot = false;
			public bool disableArenaTicket = false;
			public bool disableGem = false;
			
			public void Apply()
			{
				if(!CYSAREX.Singleton<HomeManager>.IsExist())
				{
					return;
				}
				TutorialController.instance.ApplyWidgetDisable("Shop_Jewel", disableJewel);
				// disableAula drives the widget with the handle Shop_Stamina.
				TutorialController.instance.ApplyWidgetDisable("Shop_Stamina", disableAula);
				TutorialController.instance.ApplyWidgetDisable("Shop_UnitSlot", disableUnitSlot);
				TutorialController.instance.ApplyWidgetDisable("Shop_FriendSlot", disableFriendSlot);
				TutorialController.instance.ApplyWidgetDisable("Shop_AuraBookSlot", disableAuraBookSlot);
				TutorialController.instance.ApplyWidgetDisable("Shop_ArenaTicket", disableArenaTicket);
				TutorialController.instance.ApplyWidgetDisable("Shop_Gem", disableGem);
			}

			public void Apply(HomeTutorial ev)
			{
				if (ev == null) {
					throw new System.NullReferenceException();
				}
				HomeTutorial.ShopDisableFlags flags = ev.GetShopDisableFlags();
				// Only four flags are read from the event; the aura book slot, arena ticket and
				// gem flags keep their previous values.
				disableJewel = ((flags & HomeTutorial.ShopDisableFlags.Jewel) != 0);
				disableAula = ((flags & HomeTutorial.ShopDisableFlags.Aula) != 0);
				disableUnitSlot = ((flags & HomeTutorial.ShopDisableFlags.UnitSlot) != 0);
				disableFriendSlot = ((flags & HomeTutorial.ShopDisableFlags.FriendSlot) != 0);
				Apply();
			}
		}

		/** PageEditStreMix */
		[System.Serializable]
		public class EditStrMix
		{
			public bool disableBaseUnitDetail = false;
			public bool disableMaterialUnitDetail = false;
			public bool disableMaterialUnitSelect = false;
			public bool disableMixStart = false;
			public bool disableMaterialUnitClear = false;
			public void Apply()
			{
				// Only checks for the home manager; these flags are stored here for whatever reads
				// them.
				if(!CYSAREX.Singleton<HomeManager>.IsExist())
				{
					return;
				}
			}

			public void Apply(HomeTutorial ev)
			{
				if (ev == null) {
					throw new System.NullReferenceException();
				}
				HomeTutorial.EditStrMixDisableFlags flags = ev.GetEditStrMixDisableFlags();
				disableBaseUnitDetail = ((flags & HomeTutorial.EditStrMixDisableFlags.BaseUnitDetail) != 0);
				disableMaterialUnitDetail = ((flags & HomeTutorial.EditStrMixDisableFlags.MaterialUnitDetail) != 0);
				disableMaterialUnitSelect = ((flags & HomeTutorial.EditStrMixDisableFlags.MaterialUnitSelect) != 0);
				disableMixStart = ((flags & HomeTutorial.EditStrMixDisableFlags.MixStart) != 0);
				disableMaterialUnitClear = ((flags & HomeTutorial.EditStrMixDisableFlags.MaterialUnitClear) != 0);
				Apply();
			}
		}
	}

	//	基本的なチュートリアルのステートステートを管理する
	public enum PhaseMain
	{
		/// <summary>
		/// The values must stay consecutive and in order: IsNextPhaseMain adds 1,
		/// IsCompletePhaseMain compares with &gt;=, and phaseMainNames is indexed by these values.
		/// </summary>
		None							= 0,
		InputUsernameComplete			= 1,
		Mission1Complete				= 2,
		ScoutGachaComplete				= 3,
		DeckSetupComplete				= 4,
		Mission2Complete				= 5,
		MixComplete						= 6,
		RareGachaComplete				= 7,
		Complete						= 8,

		/// <summary>
		/// Held before the server phase is known; IsSyncWithServer looks at the type field, not at
		/// this value.
		/// </summary>
		Unknown = -1,
	};
	public enum Type
	{
		/// <summary>
		/// None means no tutorial is running; the type setter disables the component for it.
		/// </summary>
		None					= 0,

		Main					= 1,

		/// <summary>
		/// The state before the server has answered; Update keeps the component off while the type
		/// is Unknown.
		/// </summary>
		Unknown = -1,
	};
}
