/*
 * Plays a story event section by section while coordinating every sub player. Init picks the
 * section named Start and launches Preload, which loads game data and volumes and preloads
 * characters, billboards and the game map in order. Preload then enters Ready and invokes the
 * ready callback, after which Play switches to Playing. Update then runs InternalUpdate one or
 * more times per frame: each pass reads input and runs a Progress/Wait/Skip/Finish state machine
 * that forwards to SubPlayers and advances the frame counter time against progress keyframes. On
 * reaching the section end, the exit mode plays and Exit unloads the map before the finish
 * callback runs; errors are collected into errorMessage and rethrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ストーリーイベント プレイヤー.
/// </summary>
/// <exemple>
/// var player = Instantinate(GlobalObject.instance.loadManager.prefabStoryEventPlayer).GetComponent<StoryEventPlayer>();
/// player.Init(storyEvent, TestPlayer.Ready, TestPlayer.Finish);
/// </exemple>
[ExecuteInEditMode]
public class StoryEventPlayer : MonoBehaviour
{
	//------------------------------------------------
	// 定義.

	/// <summary>
	/// コールバック関数群.
	/// </summary>
	public delegate void ReadyCallback(StoryEventEnviroment enviroment);

	/// <summary>
	/// コールバック関数群.
	/// </summary>
	public delegate void FinishCallback(StoryEventEnviroment enviroment);

	/// <summary>
	/// Viewerのフェーズ.
	/// </summary>
	public enum Phase
	{
		/// <summary>
		/// Start sets WaitInit, Init sets Initializing, Preload ends at Ready, Play sets Playing
		/// and Exit sets Unloading; Update does work only while Playing.
		/// </summary>
		Awakening,
		WaitInit,
		Initializing,
		Ready,
		Playing,
		Unloading,
		Done,
	}

	/// <summary>
	/// シナリオ進行状態.
	/// </summary>
	public enum State
	{
		/// <summary>
		/// Progress runs scripts and advances time each pass. Wait holds time until input or the
		/// keyframe mode allows. Skip runs many frames inside one pass, and Finish plays the exit
		/// effect.
		/// </summary>
		Progress,
		Wait,
		Skip,
		Finish,
	}

	/// <summary>
	/// 全Playerまとめクラス.
	/// </summary>
	[System.Serializable]
	public class SubPlayers
	{
		public StoryEventBackgroundPlayer background;
		public StoryEventTextPlayer text;
		public StoryEventCharacterPlayer characters;
		public StoryEventBGMPlayer bgm;
		public StoryEventSoundPlayer sound;
		public StoryEventCameraPlayer camera;
		public StoryEventBillboardPlayer billboards;
		public StoryEventGameEffectPlayer gameEffects;
		public StoryEventGameMapPlayer gameMap;

		/// <summary>
		/// 処理実行.
		/// </summary>
		public void Process(StoryEventPlayer player)
		{
			// Each sub player is called in this fixed order; the text player also receives the
			// current section's text.
			background.Process(player);
			text.Process(player, player.CurrentSection.text);
			characters.Process(player);
			bgm.Process(player);
			sound.Process(player);
			camera.Process(player);
			billboards.Process(player);
			gameEffects.Process(player);
			gameMap.Process(player);
		}

		public void OnProgress(StoryEventPlayer player)
		{
			background.OnProgress(player);
			text.OnProgress(player);
			characters.OnProgress(player);
			bgm.OnProgress(player);
			sound.OnProgress(player);
			camera.OnProgress(player);
			billboards.OnProgress(player);
			gameEffects.OnProgress(player);
			gameMap.OnProgress(player);
		}

		public void OnWait(StoryEventPlayer player)
		{
			background.OnWait(player);
			text.OnWait(player);
			characters.OnWait(player);
			bgm.OnWait(player);
			sound.OnWait(player);
			camera.OnWait(player);
			billboards.OnWait(player);
			gameEffects.OnWait(player);
			gameMap.OnWait(player);
		}

		public void OnSkip(StoryEventPlayer player)
		{
			background.OnSkip(player);
			text.OnSkip(player);
			characters.OnSkip(player);
			bgm.OnSkip(player);
			sound.OnSkip(player);
			camera.OnSkip(player);
			billboards.OnSkip(player);
			gameEffects.OnSkip(player);
			gameMap.OnSkip(player);
		}

		/// <summary>
		/// 終了時の演出.
		/// </summary>
		public IEnumerator TaskOnExit()
		{
			// 立ち絵が終了する待つ
			var taskChara = characters.TaskOnExit();

			var taskList = new List<IEnumerator>();
			taskList.Add(taskChara);
			do
			{
				// Walks backwards so that RemoveAt does not shift tasks not yet visited; one round
				// runs per frame, and the coroutine ends on the frame after the last task
				// finishes.
				for (int i = taskList.Count - 1; i >= 0; --i)
				{
					if (!taskList[i].MoveNext())
					{
						taskList.RemoveAt(i);
					}
				}
				yield return null;
			}
			while (taskList.Count > 0);
		}
	}

	/// <summary>
	/// スキン.
	/// </summary>
	[System.Serializable]
	public class SubInterface
	{
		public List<Transform> allRoot = new List<Transform>();

		[Range(0, 1)]
		public float alpha = 1f;

		public List<UIWidget> allWidgets = new List<UIWidget>();

		/// <summary>
		/// Called on each InternalUpdate and during Preload, so alpha changes made elsewhere show
		/// on the next call.
		/// </summary>
		public void Update(StoryEventPlayer player)
		{
			foreach (var current in allRoot)
			{
				player.layerDatabase.ApplyLayer(current, "UI");
			}

			foreach (var widget in allWidgets)
			{
				widget.alpha = alpha;
			}
		}
	}

	/// <summary>
	/// エディタ上から、SectionFlowUseFSMが初期化中にUpdateが重複しないように、判別に使うやつ.
	/// </summary>
	[System.Serializable]
	public class EditorExecuteState
	{
		/// <summary>
		/// エディタからの再生中フラグ.
		/// </summary>
		public bool active = false;

		/// <summary>
		/// エディタの要求する再生これからフレーム.
		/// </summary>
		public bool update = false;

		public bool waitingUser = false;

		public bool textIsDone = false;

		public int time = 0;

		/// <summary>
		/// In the editor, TrySectionEnd reads the next section name from sectionStackTarget at
		/// index sectionStack.Count, then appends that name to sectionStack.
		/// </summary>
		public System.Collections.Generic.List<string> sectionStack = new System.Collections.Generic.List<string>();
		public System.Collections.Generic.List<string> sectionStackTarget = new System.Collections.Generic.List<string>();

		public delegate void SectionMoveToCallback(string moveTo);
		public SectionMoveToCallback callbackSectionMoveTo;
	}

	[System.Serializable]
	public class Config
	{
		[Range(0.0f, 1.0f)]
		public float bgmVolume = 1.0f;
		[Range(0.0f, 1.0f)]
		public float soundVolume = 1.0f;
	}

	//------------------------------------------------
	// 変数.
	public Camera mainCamera;
	public StoryEvent storyEvent;
	public StoryEventLayerDatabase layerDatabase;
	public LoadingPanel loadingPanel;
	[SerializeField]
	private AudioSource soundSkip;

	public SubPlayers subPlayers = new SubPlayers();
	public SubInterface subInterface = new SubInterface();

	/// <summary>
	/// Holds the rich-text message chain built by SetErrorMessage.
	/// </summary>
	public string errorMessage = string.Empty;

	public Config config = new Config();

	public bool isDone
	{
		get;
		private set;
	}

	public bool dontDrawSubInterface = false;

	// エディタ上から、SectionFlowUseFSMが初期化中にUpdateが重複しないように、判別に使うやつ.
	public EditorExecuteState editor = new EditorExecuteState();

	/// <summary>
	/// セクションが対象フレームを消化しきった時点で実行されます。この時点では処理が終わっていないため、次のフレームでTargetを正常動作させることから開始する場合「セクションを跨いで実行されない」等の影響に注意してください。
	/// </summary>
	[System.NonSerialized]
	public bool talkNextFrame = false;

	/// <summary>
	/// Frame counter within the current section; it is reset to 0 when the editor moves to another
	/// section.
	/// </summary>
	public int time = 0;

	/// <summary>
	/// Seconds of real time not yet consumed by InternalUpdate passes; see Update.
	/// </summary>
	private float unusedTime = 0;

	private Phase _phase;
	public Phase phase
	{
		get { return _phase; }
		set { _phase = value; }
	}

	public State state = State.Progress;

	/// <summary>
	/// -1 means not yet computed; TrySectionEnd fills it the first time it runs.
	/// </summary>
	public int sectionEnd = -1;

	/// <summary>
	/// 現在処理中のセクション.
	/// </summary>
	private StoryEvent.Section _currentSection = new StoryEvent.Section();

	public StoryEvent.Section CurrentSection
	{
		get { return this._currentSection; }
		private set { this._currentSection = value; }
	}

	private StoryEventEnviroment enviroment;

	/// <summary>
	/// These persist across frames and are replaced only when a keyframe falls exactly on the
	/// current time.
	/// </summary>
	private StoryEvent.Progress.Keyframe lastProgress;

	private StoryEvent.Progress.Keyframe nextProgress;

	
	/// <summary>
	/// 再生フェーズに移行した時に実行されるコールバック関数を取得します.
	/// </summary>
	private ReadyCallback callbackOnReady;

	/// <summary>
	/// 再生が終了した時に実行されるコールバック関数を取得します.
	/// </summary>
	private FinishCallback callbackOnFinish;

	/// <summary>
	/// 読み込みパーセントを取得します. 0.0f~1.0f
	/// </summary>
	private float loadingProgress;

	/// <summary>
	/// Awake.
	/// </summary>
	private void Awake()
	{
		this.isDone = false;
		this.time = 0;
		this.dontDrawSubInterface = false;

		// Adds a listener to this object in play mode only when the scene has none, so that audio
		// is heard.
		int cntOfListener = GameObject.FindObjectsOfType(typeof(AudioListener)).Length;
		if (cntOfListener <= 0)
		{
			// 自身
			if (Application.isPlaying)
			{
				this.gameObject.AddComponent<AudioListener>();
			}
		}
	}

	/// <summary>
	/// Start.
	/// </summary>
	private void Start()
	{
		this.time = 0;

		this.phase = Phase.WaitInit;

		this.subPlayers.camera.Init();
	}

	/// <summary>
	/// 初期化処理を開始します.
	/// </summary>
	/// <param name="storyEvent">StoryEvent.</param>
	/// <param name="callbackOnReady">callback on ready.</param>
	/// <param name="callbackOnFinish">callback on finish.</param>
	public bool Init(StoryEvent storyEvent, ReadyCallback callbackOnReady, FinishCallback callbackOnFinish)
	{
		// The phase is set before validation; on failure the ready callback gets null, false is
		// returned, and the callbacks are not stored.
		this.phase = Phase.Initializing;

		this.storyEvent = storyEvent;
		if (storyEvent == null)
		{
			callbackOnReady.Invoke(null);
			return false;
		}
		// Playback requires a section named exactly "Start".
		this.CurrentSection = storyEvent.sections.Find(delegate(StoryEvent.Section s) { return s.name == "Start"; });
		if (this.CurrentSection == null)
		{
			callbackOnReady.Invoke(null);
			return false;
		}
		this.enviroment = storyEvent.InstantiateEnviroment();

		this.callbackOnReady = callbackOnReady;
		this.callbackOnFinish = callbackOnFinish;
		StartCoroutine(this.Preload());
		return true;
	}

	/// <summary>
	/// 編集用. Init()の代わりに使う
	/// Init()でReady状態になると自動でPlayを実行しようとするが、今回は着手を待たずにSectionFlowUseFSM側から制御する.
	/// 着手待ちの時(ウェイトを伴うイベントの時)はSectionFlowUseFSM側でUpdateを待機させる必要がある
	/// </summary>
	public bool EditorInit(StoryEvent storyEvent, ReadyCallback callbackOnReady, FinishCallback callbackOnFinish, EditorExecuteState.SectionMoveToCallback callbackSectionMoveTo)
	{
		// Set before Init, so TrySectionEnd takes the editor branch from the first section on.
		this.editor.active = true;
		bool result = this.Init(storyEvent, callbackOnReady, callbackOnFinish);
		this.loadingPanel.Hide();

		this.editor.callbackSectionMoveTo = callbackSectionMoveTo;
		return result;
	}

	/// <summary>
	/// プリロードフェーズを開始.
	/// </summary>
	private IEnumerator Preload()
	{
		GlobalObject go = GlobalObject.instance;

		this.loadingProgress = 0f;

		// UIを読み込み中のスキンに切り替える
		this.loadingPanel.StartLoading();

		// Without a global object, game data loading and volume sync are skipped and the defaults
		// in config stay.
		if (go != null)
		{
			if (!go.isLoadGameDataStarted)
			{
				go.StartLoadGameData();
				while (!go.isLoadGameDataFinished)
				{
					yield return null;
				}
			}
			config.bgmVolume = go.playerInfo.bgmVolume;
			config.soundVolume = go.playerInfo.seVolume;
			// Volumes are pushed to the audio players only when they differ, which avoids a
			// needless UpdateVolume call.
			if (subPlayers.bgm.masterVolume != config.bgmVolume)
			{
				subPlayers.bgm.masterVolume = config.bgmVolume;
				subPlayers.bgm.UpdateVolume();
			}
			if (subPlayers.sound.masterVolume != config.soundVolume)
			{
				subPlayers.sound.masterVolume = config.soundVolume;
				subPlayers.sound.UpdateVolume();
			}

			soundSkip.volume = config.soundVolume;
		}

		// The UI is hidden while loading; Play restores alpha.
		this.subInterface.alpha = 0f;
		this.subInterface.Update(this);

		// 立ち絵のプリロード
		yield return StartCoroutine(this.subPlayers.characters.Preload(this));

		// Progress reports in thirds: 0.33 after characters, 0.67 after billboards, 1 after the
		// map.
		loadingProgress = 0.33333333f;

		// 吹き出し画像のプリロード
		yield return StartCoroutine(this.subPlayers.billboards.Preload(this));

		loadingProgress = 0.66666667f;

		// マップのプリロード
		yield return StartCoroutine(this.subPlayers.gameMap.Preload(this));

		loadingProgress = 1f;

		// A half-second pause at full progress comes before Ready.
		yield return new WaitForSeconds(0.5f);

		this.phase = Phase.Ready;

		// 読み込み中の表示を隠す
		this.loadingPanel.Hide();

		if(this.callbackOnReady != null)
		{
			this.callbackOnReady.Invoke(this.enviroment);
		}
	}

	/// <summary>
	/// 再生開始.
	/// </summary>
	public void Play()
	{
		if (this.phase != Phase.Ready)
		{
			// Play is valid only after Preload has reached Ready.
			throw new System.Exception("[StoryEventPlayer] callbackOnReady実行前にPlayが起動されました.");
		}
		this.phase = Phase.Playing;
		this.state = State.Progress;

		this.enabled = true;

		if (!this.dontDrawSubInterface)
		{
			this.subInterface.alpha = 1f;
		}
		else
		{
			this.subInterface.alpha = 0f;
		}

		this.mainCamera.enabled = true;
	}

	/// <summary>
	/// ロード状態を取得.
	/// </summary>
	/// <returns>ロード進捗. 0f~1f</returns>
	public float GetLoadingProgress()
	{
		return loadingProgress;
	}

	/// <summary>
	/// 更新.
	/// </summary>
	private void Update()
	{
		if (Application.isPlaying)
		{
			try
			{
				if (this.phase == Phase.Playing)
				{
					// CPU負荷が重い端末操作もあり、タイミングがおかしくなって \
					// 実際のFPSより速く実行される端末が存在するため特別に対策
					this.unusedTime += Time.deltaTime;
					
					do
					{
						this.InternalUpdate();
						// 別の部分でPauseになっていたら処理停止
						if(this.phase != Phase.Playing){ break; }
						this.unusedTime -= 1f / Application.targetFrameRate;
						this.unusedTime = Mathf.Clamp01(this.unusedTime);
					}
					while (this.unusedTime > 0);
				}
			}
			catch (System.Exception e)
			{
				// SetErrorMessage rethrows on its own, so control leaves through it.
				SetErrorMessage(e);
				throw e;
			}
		}
		else
		{
			// エディタ状態で、Updateを消化する側.
			if (this.editor.update)
			{
				this.editor.update = false;
				this.ExecuteEditorUpdate();
			}
		}
	}

	/// <summary>
	/// 指定したフレーム数を進める（エディタモード用）
	/// </summary>
	/// <param name="time">Time.</param>
	public void EditorUpdate(int time)
	{
		this.editor.update = true;
		this.editor.time = time;
	}

	/// <summary>
	/// エディタ上からのUpdate()実行.
	/// </summary>
	private void ExecuteEditorUpdate()
	{
	}

	/// <summary>
	/// エディタ用.ユーザー入力待ちかを返す.
	/// </summary>
	public bool EditorIsWaiting()
	{
		return (this.state == State.Wait);
	}

	/// <summary>
	/// 内部更新.
	/// </summary>
	private void InternalUpdate()
	{
		// 入力状態の更新.
		StoryEventInput.PrepareUpdate(this);

		this.subInterface.Update(this);

		// 即スキップ状態にする.
		if (StoryEventInput.Skip)
		{
			if (this.state != State.Finish)
			{
				// Jumping time to endTime + 1 makes OnFinish's finishFrame start at 0.
				this.time = this.CurrentSection.endTime + 1;
				this.state = State.Finish;
 			}
		}

		// ステートマシン.
		switch (this.state)
		{
			case State.Progress:
				this.OnProgress();
				break;
			
			case State.Wait:
				this.OnWait();
				break;
			
			case State.Skip:
				this.OnSkip();
				break;

			case State.Finish:
				this.OnFinish();
				break;
		}

		if (StoryEventInput.Pass)
		{
			this.soundSkip.Play();
		}

		// 入力状態終了.
		StoryEventInput.PostUpdate();
	}

	/// <summary>
	/// セクション終了チェック.
	/// </summary>
	private void TrySectionEnd()
	{
		if(this.sectionEnd < 0)
		{
			// Computed lazily through GetEndTime and cached until a section change overwrites it.
			this.sectionEnd = this.CurrentSection.GetEndTime();
		}

		if (this.time >= this.sectionEnd)
		{
			if (this.editor.active == true && this.editor.sectionStack.Count < this.editor.sectionStackTarget.Count)
			{
				int stackI = this.editor.sectionStack.Count;
				string nextSetcionName = this.editor.sectionStackTarget[stackI];
				// In the editor, the section end moves to the next target section instead of
				// finishing; a missing name disables the component, which stops Update.
				StoryEvent.Section nextSection = storyEvent.sections.Find(delegate(StoryEvent.Section s) { return s.name == nextSetcionName; });
				this.CurrentSection = nextSection;
				if (nextSection == null)
				{
					this.enabled = false;
					return;
				}
				this.editor.sectionStack.Add(this.CurrentSection.name);
				// The callback must be non-null on this path; it reports the new section name
				// before time restarts at 0.
				this.editor.callbackSectionMoveTo(this.CurrentSection.name);
				this.time = 0;
				this.state = State.Progress;
				this.sectionEnd = this.CurrentSection.endTime;
			}
			else
			{
				this.state = State.Finish;
			}
		}
	}

	/// <summary>
	/// スクリプト実行.
	/// </summary>
	private void ProcessScript()
	{
		try
		{
			this.subPlayers.Process(this);
		}
		catch (System.Exception e)
		{
			// Wraps the failure with the event name, the section name and the frame so that the
			// message locates the script step.
			string sectionTitle = this.CurrentSection == null ? "(Not Found)" : this.CurrentSection.name;
			StoryEventSectionException innerException = new StoryEventSectionException(storyEvent.name, sectionTitle, time, e);
			SetErrorMessage(innerException);
			throw innerException;
		}
	}

	/// <summary>
	/// 進行状態にある時の更新.
	/// </summary>
	private void OnProgress()
	{
		this.ProcessScript();

		try
		{
			this.subPlayers.OnProgress(this);
		}
		catch (System.Exception e)
		{
			throw new System.Exception(string.Format("実行時エラー. time:{0}", time), e);
		}

		this.UpdateState();

		this.TrySectionEnd();
	}

	/// <summary>
	/// 待機状態にある時の更新.
	/// </summary>
	private void OnWait()
	{
		this.subPlayers.OnWait(this);

		this.UpdateState();

		this.TrySectionEnd();
	}

	/// <summary>
	/// スキップ状態にある時の更新.
	/// </summary>
	private void OnSkip()
	{
		// Skip runs frames back to back within one pass until the state changes. The cap is
		// 30*60*60 = 108000 iterations, one hour at 30 frames per pass, after which it falls back
		// to Progress.
		int timeOut = 30 * 60 * 60;//1時間
		int timeOutTmp = timeOut;
		while (this.state == State.Skip)
		{
			this.ProcessScript();

			this.subPlayers.OnSkip(this);

			this.UpdateState();

			this.TrySectionEnd();

			if (!this.enabled) { break; }//エディタ用に一応

			--timeOutTmp;
			if (timeOutTmp <= 0)
			{
				// フレーム数を超えた場合はスキップできないコマンドがあると思われるため、
				// 発動していたらラフにスキップを解除する(フリーズ回避)
				state = State.Progress;
				break;
			}
		}
	}

	/// <summary>
	/// 最終フレーム後にて、フェードが必要な場合はここでフェードを実行する.
	/// </summary>
	private void OnFinish()
	{
		// 終了した時点からのフレーム.
		int finishFrame = this.time - this.CurrentSection.endTime - 1;
		int finishLast = 15;

		// Sub players keep receiving wait updates while the exit effect plays.
		this.subPlayers.OnWait(this);

		switch (this.CurrentSection.onExit.mode)
		{
			case StoryEvent.Section.Exit.Mode.InstantExit:
				this.Exit();
				break;
			case StoryEvent.Section.Exit.Mode.WhiteOut:
			case StoryEvent.Section.Exit.Mode.BlackOut:
				// 白・黒でのセクション終了演出
				// 15フレームで終わる.
				if (finishFrame <= finishLast)
				{
					this.subPlayers.camera.OnFinish(this);
				}
				else
				{
					this.Exit();
				}
				this.time++;
				break;
			case StoryEvent.Section.Exit.Mode.WaitWhiteOut:
			case StoryEvent.Section.Exit.Mode.WaitBlackOut:
				// At finishFrame 0 the wait variants hold until Pass or Skip input, and time is
				// not advanced while they hold.
				if (finishFrame == 0 && (!StoryEventInput.Pass) && (!StoryEventInput.Skip))
				{
					break;
				}
				// 白・黒での演出.
				// 15フレームで終わる.
				if (finishFrame <= finishLast)
				{
					this.subPlayers.camera.OnFinish(this);
				}
				else
				{
					this.Exit();
				}
				this.time++;
				break;
		}
	}

	/// <summary>
	/// 終了処理を開始.
	/// </summary>
	private void Exit()
	{
		// Leaving Playing stops Update's loop, so Exit is reached only once.
		this.phase = Phase.Unloading;

		StartCoroutine(this.TaskExecuteExit());
	}

	/// <summary>
	/// 終了処理（終了演出待ち含む）
	/// </summary>
	private IEnumerator TaskExecuteExit()
	{
		// Character exits finish first, then the map is unloaded; isDone is set only when a finish
		// callback exists.
		yield return StartCoroutine(this.subPlayers.TaskOnExit());

		this.subPlayers.gameMap.Unload(this);

		if (this.callbackOnFinish != null)
		{
			this.isDone = true;
			this.callbackOnFinish.Invoke(this.enviroment);
		}
	}

	/// <summary>
	/// 状態遷移.
	/// </summary>
	private void UpdateState()
	{
		// 今フレームの進行状況を引数として取る.
		var index = this.CurrentSection.progress.keyframes.FindIndex(delegate(StoryEvent.Progress.Keyframe obj) { return obj.time == this.time; });
		StoryEvent.Progress.Keyframe lastProgress = null;
		StoryEvent.Progress.Keyframe nextProgress = null;
		if (index >= 0)
		{
			lastProgress = this.CurrentSection.progress.keyframes[index];
			if ((index + 1) < this.CurrentSection.progress.keyframes.Count)
			{
				nextProgress = this.CurrentSection.progress.keyframes[index + 1];
			}
		}
		if (lastProgress != null)
		{
			this.lastProgress = lastProgress;
			this.nextProgress = nextProgress;
		}

		switch (this.state)
		{
			case State.Progress:
				this.UpdateStateOnProgress();
				break;
			
			case State.Wait:
				this.UpdateStateOnWait();
				break;
			
			case State.Skip:
				this.UpdateStateOnSkip();
				break;
			
			// Finish only advances time; OnFinish reads it as the fade frame.
			case State.Finish:
				this.time++;
				break;
		}
	}

	/// <summary>
	/// 進行状態にある時の状態遷移.
	/// </summary>
	private void UpdateStateOnProgress()
	{
		// A talkNextFrame request forces Wait before any mode check and is cleared so that it
		// fires once.
		if (this.talkNextFrame)
		{
			// next frame performance.
			this.state = State.Wait;
			this.talkNextFrame = false;
			return;
		}

		// 未表示のテキストを全て表示
		if (StoryEventInput.Pass && (!this.subPlayers.text.isDone))
		{
			this.subPlayers.text.ForceSkip();
		}

		switch (this.lastProgress.GetMode(time, nextProgress))
		{
			case StoryEvent.Progress.Mode.Normal:
				time++;
				// Pass during a Normal span starts skipping unless the current keyframe forbids
				// it.
				if (StoryEventInput.Pass && !this.lastProgress.dontSkip)
				{
					state = State.Skip;
				}
				break;
			
			case StoryEvent.Progress.Mode.WaitUser:
				state = State.Wait;
				break;
			
			case StoryEvent.Progress.Mode.Stop:
				state = State.Wait;
				break;
		}
	}

	/// <summary>
	/// 待機状態にある時の状態遷移.
	/// </summary>
	private void UpdateStateOnWait()
	{
		// 未表示のテキストを全て表示
		if (StoryEventInput.Pass && (!this.subPlayers.text.isDone))
		{
			// While text is still appearing, Pass only completes it and the state stays Wait.
			this.subPlayers.text.ForceSkip();
			return;
		}

		// Normal and WaitUser leave Wait only on Pass, which also advances one frame; Stop is
		// never left from here.
		switch (this.lastProgress.GetMode(time, nextProgress))
		{
			case StoryEvent.Progress.Mode.Normal:
				if (StoryEventInput.Pass)
				{
					state = State.Progress;
					time++;
				}
				break;
			
			case StoryEvent.Progress.Mode.WaitUser:
				if (StoryEventInput.Pass)
				{
					state = State.Progress;
					time++;
				}
				break;
			
			case StoryEvent.Progress.Mode.Stop:
				// 待機中.
				break;
		}
	}

	/// <summary>
	/// スキップ状態にある時の状態遷移.
	/// </summary>
	private void UpdateStateOnSkip()
	{
		if (this.talkNextFrame)
		{
			// next frame performance.
			this.state = State.Wait;
			this.talkNextFrame = false;
			return;
		}

		// While skipping, any keyframe that waits for the user or stops drops back to Wait, which
		// ends the skip loop.
		switch (this.lastProgress.GetMode(time, nextProgress))
		{
			case StoryEvent.Progress.Mode.Normal:
				time++;
				break;

			case StoryEvent.Progress.Mode.WaitUser:
			case StoryEvent.Progress.Mode.Stop:
				state = State.Wait;
				break;
		}
	}

	/// <summary>
	/// エラーメッセージを設定.
	/// </summary>
	/// <param name="e">例外.</param>
	private void SetErrorMessage(System.Exception e)
	{
		this.errorMessage = "<color=red>";
		System.Exception next = e;
		// Appends the message of each exception down the InnerException chain, one per line,
		// inside a red color tag, then rethrows e.
		do
		{
			this.errorMessage += next.Message + "\n";
			next = next.InnerException;
		}
		while (next != null);
		this.errorMessage += "</color>";

		throw e;
	}

	/// <summary>
	/// スキップボタン押下.
	/// </summary>
	private void OnButtonSkip()
	{
		if (this.phase != Phase.Playing)
		{
			return;
		}
		// Skip requests are accepted only during playback; InternalUpdate picks them up through
		// StoryEventInput.
		StoryEventInput.willBeSkip = true;
	}

	/// <summary>
	/// 実行時.
	/// </summary>
	public void CatchException(System.Action action)
	{
		// Any exception from the action is recorded in errorMessage and propagates to the caller,
		// because SetErrorMessage rethrows it.
		try
		{
			action();
		}
		catch (System.Exception e)
		{
			this.SetErrorMessage(e);
		}
	}
}

/// <summary>
/// ストーリーイベントエラー.
/// </summary>
public class StoryEventSectionException : System.Exception
{
	/// <summary>
	/// The message lists the file, section and frame, and the original exception is kept as
	/// InnerException for SetErrorMessage's chain.
	/// </summary>
	public StoryEventSectionException(string fileName, string sectionName, int time, System.Exception e)
		: base(string.Format("スクリプト処理に失敗.\nファイル:[{0}]\nセクション:[{1}]\n フレーム:[{2}]\n", fileName, sectionName, time), e)
	{ 

	}
}
