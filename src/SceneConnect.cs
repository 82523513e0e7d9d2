/*
 * Runs the start-up network sequence as an ordered list of phases and walks it one entry at a
 * time. Each phase either opens a request through PageConnecting, shows a panel, or skips straight
 * on. The success path always ends in NextTask, which moves the index and calls StartTask.
 * Tutorial success appends the rest of the list, which is either the normal set, the tutorial set
 * or a battle-milestone branch. When the list is exhausted or End is reached, Success runs the
 * callback and destroys the object, and OnDestroyFunc then reports the final State to BootManager.
 * A failed request routes to either a retryable error panel or a critical dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CYSAREX;
using static LocalFile;


public class SceneConnect : Singleton<SceneConnect> {
	private delegate void Connect();
	private enum LoginType {
		Continuation,
		Total,
		Event,
		Beginner
	}
	/// <summary>
	/// Steps of the start-up sequence; the list in phases holds these in run order, and
	/// NetworkError and CriticalError are only ever written to currentPhase so the back key can
	/// find the open error view.
	/// </summary>
	private enum Phase {
		Version,
		InfoLinks,
		Auth,
		Tutorial,
		BattleMilestone,
		Information,
		LoginBonus,
		PlayerData,
		DungeonList,
		Friend,
		Extras,
		Arena,
		HunterMission,
		HomeBanner,
		UpdateParam,
		NetworkError,
		CriticalError,
		DownloadLink,
		End
	}
	/// <summary>
	/// Which branch of phases was built, set by addTaskNormal, addTaskTutorial or
	/// addTaskBattleTutorial and handed to BootManager on destroy.
	/// </summary>
	public enum State {
		Nor,
		Tuto,
		Milestone
	}
	/// <summary>
	/// Drives one request at a time: Open starts it and shows the connecting indicator, and Update
	/// polls the shared net object each frame and calls either the success task or
	/// SceneConnect.Error once the request is done and the display-time rules allow.
	/// </summary>
	class PageConnecting {
		private const float SILENCE_TIME	= 0.5f;		//  ほとんど接続の終わるネットワークで直ぐに切り替わると見苦しいので
		private const float MIN_DISP_TIME	= 1.0f;		//  画面が入れ替わって直ぐ消えると見苦しいので
		
		private AppNet.Phase	m_Current;				//  送信時のフェーズ
		private System.Action	m_SuccessTask;			//  成功時の処理
		private float			m_DispTime;				//  表示時間
		private float			m_ConnetTime;			//  接続に要した時間

		public bool				IsConnect{private set; get;}	//  通信中フラグ

		/// <summary>
		/// Turns the indicator off without its tween so the first frame does not animate from a
		/// visible state.
		/// </summary>
		public void Initialize() {
			SC.connecting.SetOnImmediate(false);
		}

		//  通信開始
		public void Open(System.Action connectTask, System.Action successTask) {
			// m_DispTime is not cleared here; only Hide resets it, so on back-to-back requests the
			// display time keeps counting from the previous one.
			IsConnect = true;
			m_ConnetTime = 0;
			connectTask();
			// Read after connectTask has run, so it holds the phase the request call just set;
			// Error uses it to choose the message text.
			m_Current = GO.net.phase;
			m_SuccessTask = successTask;
			Show();
		}

		//  表示開始
		public void Show() {
			SC.connecting.isOn = true;
		}
		
		//  非表示開始
		public void Hide() {
			// Resetting here makes the next request after a hidden panel start the silence window
			// from zero again.
			m_DispTime = 0;
			SC.connecting.isOn = false;
		}

		private SceneConnect		SC{get{return Singleton<SceneConnect>.Instance;}}
		private GlobalObject		GO{get{return GlobalObject.instance;}}

		//  更新
		public void Update() {
			// Nothing runs between requests, so a finished request calls its task only once.
			if (!IsConnect) return;
			m_DispTime += Time.deltaTime;
			if (GO.net.isDone) {
				// Finishes at once if the request finished within the first 0.5 s, otherwise keeps
				// the indicator for 1.0 s past the time the request took; e.g. a request done at
				// 0.8 s is finished only once m_DispTime exceeds 1.8 s.
				if (m_DispTime < SILENCE_TIME ||
				    m_DispTime > m_ConnetTime + MIN_DISP_TIME) {
					// Cleared before the task runs because the success task usually calls
					// NextTask, which opens the next request and sets IsConnect again.
					DisConnect();
					switch(GO.net.phase) {
					case AppNet.Phase.Finished:
						m_SuccessTask();
						break;
					default:
						SC.Error(m_Current);
						break;
					}
				}
			} else {
				m_ConnetTime += Time.deltaTime;
			}
		}

		//  終了
		private void DisConnect() {
			IsConnect = false;
		}
	}

	/// <summary>
	/// Branch taken by the sequence; starts as Nor in OnAwake.
	/// </summary>
	public State state{get;set;}

	[SerializeField]	public UILabel		NetworkErrorTitle;
	[SerializeField]	public UILabel		NetworkErrorBody;

	[SerializeField]	private TransitDialog	transitDialog;
	[SerializeField]	private Tween			connecting;
	[SerializeField]	private Transform		connectError;
	[SerializeField]	private Transform		loginBonus;
	[SerializeField]	private LoginBonusDialog	loginBonusDialog;
	[SerializeField]	private Transform		loginTextDialog;
	[SerializeField]	private UILabel		bonusLabel;
	[SerializeField]	private UIPanel		bonusPanel;
	[SerializeField]	private BoxCollider	loginBonusCollider;
	[SerializeField]	private Transform		friend;				//  フレンドタブ
	[SerializeField]	private UILabel		friendLabel;		//  フレンドタブラベル
	[SerializeField]	private UIPanel		friendPanel;		//  フレンドタブパネル
	[SerializeField]	private BoxCollider	friendCollider;		//  フレンドタブクリック領域
	[SerializeField]	private Transform		confirmDialog;
	[SerializeField]	private GenericConfirmDialog	genericConfirmDialog;
	
	public	System.Action				callbackForSuccess;
	public	System.Action				callbackForError;
	
	/// <summary>
	/// Ordered run list; phaseCount indexes the entry being run, and entries are appended while the
	/// sequence runs.
	/// </summary>
	private List<Phase>			phases = new List<Phase>();
	/// <summary>
	/// Phase being handled, used by the back key; End marks a finished sequence for OnDestroyFunc.
	/// </summary>
	private Phase					currentPhase = Phase.End;
	private PageConnecting			pageConnecting = new PageConnecting();
	/// <summary>
	/// Set only by the retryable path of Error; Retry refuses to run unless it is set and clears it
	/// first.
	/// </summary>
	private bool					error = false;


	/// <summary>
	/// Held by each slide coroutine while it animates; others wait, so only one panel moves at a
	/// time and the back key is ignored meanwhile.
	/// </summary>
	private bool					transitLock;
	/// <summary>
	/// Index into phases of the running step; it only moves forward, in NextTask.
	/// </summary>
	private int						phaseCount;

	//  ダイアログ状態
	private enum ConfirmDialog {
		BmConfirm1st,	//  マイルストーンを使用しますか
		BmComfirm2nd,	//  本当に使用しないのですか？
	};
	
	private ConfirmDialog			confirmState;
	private static	System.Action	avg = null;

	private GlobalObject			globalObject;
	/// <summary>
	/// Caches GlobalObject.instance on first use.
	/// </summary>
	private GlobalObject			GlobalObjectInstance{
		get {
			if (null == globalObject) {
				globalObject = GlobalObject.instance;
			}
			return globalObject;
		}
	}
	
	/// <summary>
	/// State defaults to Nor until a branch is chosen.
	/// </summary>
	protected override void OnAwake()
	{
		state = State.Nor;
		pageConnecting.Initialize();
	}
	
	protected override void OnDestroyFunc ()
	{
		if (BootManager.IsExist()) {
			// Reports only when the sequence completed, either marked End or with the index past
			// the list; otherwise no report is made.
			if (currentPhase == Phase.End || phases.Count <= phaseCount) {
				BootManager.Instance.FinishSceneConnect(state);
			}
		}
	}

	void Start () {
		// 下方向パネルを隠す
		connectError.localPosition = new Vector3(-2000,0,0);
		// Panels are parked off-screen at x = -2000, the position the slide-in coroutines start
		// from.
		loginBonus.localPosition = new Vector3(-2000,0,0);
		friend.localPosition = new Vector3(-2000,0,0);
		confirmDialog.transform.localPosition = new Vector3(-2000,0,0);

		// Fills the fixed first four phases; StartTask then launches phase 0.
		startTask();
		
		StartTask();
	}

	void Update () {
		pageConnecting.Update();
		UpdateInputBack();
	}

	/// <summary>
	/// Handles the Escape key as a back action only when no touch is down, no panel is sliding and
	/// no request is open.
	/// </summary>
	private void UpdateInputBack()
	{
		if (Input.GetKeyDown (KeyCode.Escape) == false) {
			return;
		}
		if (Input.touchCount > 0) {
			return;
		}
		if (UICamera.touchCount > 0) {
			return;
		}
		if (transitLock) {
			return;
		}
		if (pageConnecting.IsConnect) {
			return;
		}
		
		// Each case maps back to the same action as the visible button of that phase; phases
		// without a back action return before the sound plays.
		switch (currentPhase) {
		case Phase.Information:
			if (WebViewWindow.IsExist == false) {
				return;
			}
			if (WebViewWindow.Instance.CloseURL() == false) {
				return;
			}
			break;
		case Phase.LoginBonus:
			OnButtonLoginBonus();
			break;
		case Phase.Friend:
			OnButtonFriend();
			break;
		case Phase.BattleMilestone:
			OnPressGenericConfirmDialogNo();
			break;
		case Phase.NetworkError:
			if (Retry() == false) {
				return;
			}
			break;
		case Phase.CriticalError:
			if (transitDialog.OnInputBackKey() == false) {
				return;
			}
			break;
		default:
			return;
		}
		// Reached only when a case handled the key, so the back sound matches an action.
		GlobalObject.instance.PlaySe(SeName.button_back);
	}
	

#region startTask
	/// <summary>
	/// Only these four are fixed; TutorialSuccess appends the rest through addTask once the server
	/// flag is known.
	/// </summary>
	private void startTask() {
		phaseCount = 0;
		
		phases.Add(Phase.Version);				//  API VERSION CHECK
		phases.Add(Phase.InfoLinks);			//  INFO LINKS GET
		phases.Add(Phase.Auth);					//  認証
		phases.Add(Phase.Tutorial);				//  チュートリアルのスイッチ繰上げ
	}
	//  チュートリアルフラグ以外
	private void addTask(bool tflag) {
		// A true flag picks the battle-milestone phase if a usable milestone exists, otherwise the
		// normal list; a false flag picks the tutorial list.
		if (tflag) {
			if (CheckValidBattleMilestone()) {
				//  バトルマイルストーン専用情報の追加
				phases.Add(Phase.BattleMilestone);
			} else {
				addTaskNormal();
			}
		} else {
			addTaskTutorial();
		}
	}

	//  バトルマイルストーン専用情報追加
	private void addTaskBattleTutorial() {
		// Ends with End, so StartTask calls Success when it reaches it.
		state = State.Milestone;
		phases.Add(Phase.PlayerData);			//	プレイヤー情報
		phases.Add(Phase.DownloadLink);			//  アセットバンドル情報取得
		phases.Add(Phase.End);
	}
	/// <summary>
	/// Adds no End entry; the sequence finishes through the index-past-list check in StartTask
	/// instead.
	/// </summary>
	private void addTaskNormal() {
		state = State.Nor;
		phases.Add(Phase.Information);			//  お知らせ
		phases.Add(Phase.LoginBonus);			//  ログインボーナス
		phases.Add(Phase.PlayerData);			//	プレイヤー情報
		phases.Add(Phase.DungeonList);			//	ダンジョンリスト
		phases.Add(Phase.Friend);				//	フレンドパネル
		phases.Add(Phase.Extras);				//	その他リンク
		phases.Add(Phase.UpdateParam);			//	資源リストバージョン取得
		phases.Add(Phase.Arena);				//  アリーナ情報
		phases.Add(Phase.HunterMission);		//  H×Mの開放情報
		phases.Add(Phase.HomeBanner);
	}
	/// <summary>
	/// Shorter list used while the flag is false; ends with End.
	/// </summary>
	private void addTaskTutorial() {
		state = State.Tuto;
		phases.Add(Phase.PlayerData);			//	プレイヤー情報
		phases.Add(Phase.DungeonList);			//	ダンジョンリスト
		phases.Add(Phase.UpdateParam);			//	資源リストバージョン取得
		phases.Add(Phase.End);
	}

	/// <summary>
	/// True only when a milestone exists and passes all four checks; any failed check also clears
	/// it via ResetBattleMilestone.
	/// </summary>
	private bool CheckValidBattleMilestone() {
		if (GlobalObject.instance.IsExistBattleMilestone() == false) {
			return false;
		}
		BattleMilestone bm = GlobalObject.instance.battleMilestone;
		// The Version checks fail the milestone when they return 0.
		if (bm.IsValid() == false ||
		    bm.IsValidUsageCount() == false ||
		    Version.IntegrityCheck() == 0 ||
		    Version.GetValidate() == 0
		) {
			//  使わない決定なので初期化します
			ResetBattleMilestone();
			return false;
		}
		return true;
	}

	//  mirroringbugにより一時保存
	private void AssetBundleManifestUpdate() {
		// A missing cached file leaves Version.manifest unchanged.
		byte[] binary = FileInterface.LoadBin (FileInterface.FileType.Cache, FileInterface.manifestName);
		if (binary == null) {
			return;
		}
		// Unload(false) afterwards frees the bundle but keeps the loaded manifest object, so
		// Version.manifest stays usable.
		AssetBundle ab = AssetBundle.LoadFromMemory (binary);
		if (ab != null) {
			Version.manifest = ab.LoadAsset ("AssetBundleManifest", typeof(AssetBundleManifest)) as AssetBundleManifest;
			ab.Unload(false);
		}
	}

	/// <summary>
	/// Refreshes the manifest from cache before the milestone records its data for the current save
	/// slot.
	/// </summary>
	private void UseBattleMilestone() {
		//  使う決定
		//  app.Keyとハッシュ値の保存
		AssetBundleManifestUpdate(); //  mirroringbug
		GlobalObject go = GlobalObject.instance;
		go.battleMilestone.Use(go.playerInfo.saveSlot);
	}

	/// <summary>
	/// Clears both the in-memory milestone and the stored one for the save slot.
	/// </summary>
	private static void ResetBattleMilestone() {
		//  使わない決定
		GlobalObject go = GlobalObject.instance;
		go.battleMilestone = null;
		BattleMilestone.Reset(go.playerInfo.saveSlot);
	}

	//	チュートリアルみたいな話だから
	private void CreateTaskByTutorialSwitch() {
		// Each check can force a tutorial entry: Main when the local main tutorial is not
		// Complete, and None when the local state is not in sync with the server.
		TutorialController tc = TutorialController.instance;
		
		if( tc.phaseMain != TutorialController.PhaseMain.Complete ) {
			//ローカルフラグが○○ じゃなかったら
			tc.TryEnterTutorial(TutorialController.Type.Main);
		}
		
		if( !tc.IsSyncWithServer() ) {
			//サーバーの状態が未完了だったら
			tc.TryEnterTutorial(TutorialController.Type.None);
		}
	}
#endregion

#region Error
	//  認証前エラー
	private void Error(AppNet.Phase current) {
		// Entered from PageConnecting when a request ends in a phase other than Finished; the
		// server return code picks the handling.
		AppNet net = GlobalObject.instance.net;
		// These five codes open a critical dialog that Retry cannot leave, since error stays
		// false.
		switch ((AppNet.ReturnCode)net.resErrorCode) {
		case AppNet.ReturnCode.VersionMismatch:
			CriticalError(TransitDialog.Type.VersionUp);
			break;
		case AppNet.ReturnCode.InheritBan:
			CriticalError(TransitDialog.Type.InheritBan);
			break;
		case AppNet.ReturnCode.Maintenance:
			CriticalError(TransitDialog.Type.Maintenance);
			break;
		case AppNet.ReturnCode.NotWorkJalriviaId:
			CriticalError(TransitDialog.Type.JalriviaId);
			break;
		case AppNet.ReturnCode.AccountBan:
			CriticalError(TransitDialog.Type.AccBan);
			break;
		// Any other code is retryable: error is set so the back key or Retry can re-run the same
		// phase.
		default:
			error = true;
			switch (current) {
			case AppNet.Phase.Auth:
			case AppNet.Phase.SignUp:
				NetworkErrorBody.text = GlobalObjectInstance.homeStringList.GetString (BootEnum.Mes_CertificationFailed);
				NetworkErrorTitle.text = GlobalObjectInstance.homeStringList.GetString (BootEnum.Title_CommunicationError);
				break;
			case AppNet.Phase.GetProductIdsServer:
			case AppNet.Phase.GetProductIdsShop:
			case AppNet.Phase.PurchaseProduct:
				NetworkErrorBody.text = net.errorMessage;
				NetworkErrorTitle.text = GlobalObjectInstance.homeStringList.GetString (BootEnum.Title_CommunicationError);
				break;
			default:
				NetworkErrorBody.text = net.errorMessage;
				NetworkErrorTitle.text = GlobalObjectInstance.homeStringList.GetString (BootEnum.Title_CommunicationError);
				break;
			}
			NetworkError();
			break;
		}
	}
#endregion

#region 各WebAPI接続
	//  VERSION CHECK
	private void VersionCheckStart()		{pageConnecting.Open(VersionConnect, VersionSuccess);}
	private void VersionConnect()			{GlobalObject.instance.net.StartLoginBaseInfo(AppNet.clientVersion);}
	/// <summary>
	/// Runs after the version request; a changed server version clears validation and the milestone
	/// before the new value is saved.
	/// </summary>
	private void VersionSuccess() {
		GlobalObject go = GlobalObject.instance;
		//  バージョン番号リセット（バイナリがアップされてたらリセット）
		if (go.net.resLoginBaseInfo.rver != go.playerInfo.version) {
			Version.ResetValidate();
			ResetBattleMilestone();
			go.playerInfo.version = go.net.resLoginBaseInfo.rver;
			go.playerInfo.Save();
		}
		//  次の接続先へ
		NextTask();
	}
	//  認証
	private void AuthStart()				{pageConnecting.Open(AuthConnect, AuthSuccess);}
	private void AuthConnect()				{GlobalObject.instance.net.StartAuth();}
	private void AuthSuccess()				{NextTask();}
	//  チュートリアルのスイッチ繰上げ	
	private void TutorialStart()			{pageConnecting.Open(TutorialConnect, TutorialSuccess);}
	private void TutorialConnect()			{GlobalObject.instance.net.StartTutorialMain();}
	private void TutorialSuccess() {
		ResTutorialMain res = GlobalObject.instance.net.resTutorialMain;
		// The rest of the list is appended before NextTask so the next index already points at a
		// real entry.
		addTask(res.tutorial.tflag);	//  その他通信タスクを構築
		// ローカルのチュートリアルフラグをスイッチに合わせられる？
		GlobalObject.instance.tutorialControler.Apply(GlobalObject.instance.net.resTutorialMain);
		CreateTaskByTutorialSwitch();
		NextTask();
	}
	
	//  バトルマイルストーン通信
	private void BattleMilestoneStart()		{pageConnecting.Open(BattleMilestoneConnect, BattleMilestoneSuccess);}
	/// <summary>
	/// An absent milestone sends an empty hash.
	/// </summary>
	private void BattleMilestoneConnect() {
		string hash = string.Empty;
		BattleMilestone bm = GlobalObject.instance.battleMilestone;
		if (bm != null) {
			hash = bm.hash;
		}
		GlobalObject.instance.net.StartBattleMilestone(hash);
	}
	private void BattleMilestoneSuccess() {
		AppNet net = GlobalObject.instance.net;
		// Any result other than 603 asks the player; 603 goes straight to the failure path.
		if (net.resBattleMilestone.res != 603) {
			//  1回目の確認ダイアログ
			OpenConfirmDialog(ConfirmDialog.BmConfirm1st);
		} else {
			//  無効ハッシュの場合はスルー
			BattleMilestoneFailure();
		}
	}
	/// <summary>
	/// Drops the milestone and continues with the normal list instead.
	/// </summary>
	private void BattleMilestoneFailure() {
		//  無効化時処理
		ResetBattleMilestone();
		addTaskNormal(); //  情報追加
		NextTask();
	}
	
	//  INFO LINKS
	private void InfoLinksStart()			{pageConnecting.Open(InfoLinksConnect, InfoLinksSuccess);}
	private void InfoLinksConnect()			{GlobalObject.instance.net.StartInfoLinks();}
	private void InfoLinksSuccess()			{NextTask();}
	
	//  お知らせ
	private void InformationStart() {
		//  表示中アニメーションを止める
		pageConnecting.Hide();
		// Hides the indicator while the web view is open; the view's end callback resumes the
		// sequence.
		OpenURL();
	}
	
	private void OnButtonInformation() {
		//  止めてたアニメーションを再開
		if (phases[phaseCount] != Phase.Information) return;
		// Ignores calls that arrive after the sequence has moved past Information.
		pageConnecting.Show();
		NextTask();
	}
	
	//  ログインボーナス
	private void LoginBonusStart()			{pageConnecting.Open(LoginBonusConnect, LoginBonusSuccess);}
	private void LoginBonusConnect()		{GlobalObject.instance.net.StartLoginBonusInfo();}
	/// <summary>
	/// Returns without advancing if the global object is gone, leaving the sequence stopped.
	/// </summary>
	private void LoginBonusSuccess() {
		if (GlobalObject.instance == null){ return; }

		ResLoginBonusInfo	res = GlobalObject.instance.net.resLoginBonusInfo;
		// False from SetBonusData means no bonus to show, so the phase is skipped.
		if (loginBonusDialog.SetBonusData(res)) {
			loginBonusDialog.InitMotion();
			NewLoginBonusWindow();
		} else {
			NextTask();
		}
	}
	
	private void OnButtonLoginBonus() {
		// The same phase guard is used by the three login-bonus handlers below so stale presses do
		// nothing.
		if (phases[phaseCount] != Phase.LoginBonus) return;
		Connecting(loginBonus);
		NextTask();
	}

	private void OnPressLoginDialog() {
		if (phases[phaseCount] != Phase.LoginBonus) return;
		loginBonusDialog.OnPressDialog();
	}

	public void OnPressNextBalloon() {
		if (phases[phaseCount] != Phase.LoginBonus) return;
		loginBonusDialog.OnPressNextBalloon();
	}
	
	public void OnPressBeginnersGuide() {
		if (phases[phaseCount] != Phase.LoginBonus) return;
		loginBonusDialog.OnPressBeginnersGuide();
	}

	private void LoginBonusWindow() {
		StartCoroutine(_TransitArrive(loginBonus));
		pageConnecting.Hide();
	}

	private void NewLoginBonusWindow() {
		pageConnecting.Hide();
		loginBonus.gameObject.SetActive(true);
		// Placed straight at the centre rather than slid in; the dialog's own animation runs
		// instead, and its callback continues the sequence.
		loginBonus.transform.localPosition = Vector3.zero;
		loginBonusDialog.Play(LoginWindowCallBack);
	}

	private void LoginWindowCallBack() {
		// A one-chance bonus shows a text dialog and does not advance here.
		if (loginBonusDialog.IsOneChanceBonusAny){
			loginBonusDialog.gameObject.SetActive(false);
			OpenLoginTextDialog(loginBonusDialog.GetOneChanceBonusText());
			return;
		}
		pageConnecting.Show();
		loginBonus.transform.localPosition = new Vector3(-2000,0,0);
		loginBonus.gameObject.SetActive(false);
		NextTask();
	}

	private void OpenLoginTextDialog(string text) {
		// Empty text opens nothing.
		if (text == string.Empty) return;
		bonusLabel.text = text;
		// Visible height is label height times scale, plus twice the softness on soft clipping;
		// e.g. 300 plus 2 × 10 gives 320, and against a clip height of 280 the collider and
		// scrollbar are turned on so the text can be dragged.
		float	height = bonusLabel.relativeSize.y * bonusLabel.transform.localScale.y;
		if (bonusPanel.clipping == UIDrawCall.Clipping.SoftClip) {
			height += bonusPanel.clipSoftness.y * 2;
		}
		if (height > bonusPanel.clipRange.w) {
			loginBonusCollider.enabled = true;
			bonusPanel.GetComponent<UIDraggablePanel>().verticalScrollBar.alpha = 1;
		} else {
			loginBonusCollider.enabled = false;
			bonusPanel.GetComponent<UIDraggablePanel>().verticalScrollBar.alpha = 0;
		}
		
		StartCoroutine(_TransitArrive(loginTextDialog));
	}
	
	//  フレンド
	private void FriendStart() {
		//  ポイントがなかったらおわり
		if (SetFriend()) {
			// Shown only when SetFriend built some text; otherwise the phase is skipped.
			StartCoroutine(_TransitArrive(friend));
			pageConnecting.Hide();
		} else {
			NextTask();
		}
	}
	
	/// <summary>
	/// Builds the friend text from the login-bonus response already fetched, so it relies on
	/// LoginBonus having run earlier in the list.
	/// </summary>
	private bool SetFriend() {
		ResLoginBonusInfo res = GlobalObject.instance.net.resLoginBonusInfo;
		friendLabel.text = string.Empty;
		//  フレンド応援ポイント
		if (res.mbonus.cnt + res.mbonus.as_friend > 0) {
			int asFriend	= res.mbonus.as_friend;
			int cnt			= res.mbonus.cnt;
			int total		= (cnt * 10) + (asFriend * 40);
			int max			= GlobalObject.instance.playerInfo.friendPoint;
			friendLabel.text = string.Format(GlobalObject.instance.homeStringList.GetString (VersionCheckEnum.Mes_GetFriendPoint), asFriend, cnt, total, max, res.mbonus.max_fp);
		}
		//  申請ポイント
		int req = GlobalObject.instance.playerInfo.requestCount;
		if (req > 0) {
			friendLabel.text += string.Format(GlobalObject.instance.homeStringList.GetString(VersionCheckEnum.Mes_ProposeFriend), req);
		}
		// No points and no requests means nothing to show.
		if (friendLabel.text == string.Empty) return false;
		// Uses the same scroll check as OpenLoginTextDialog against the friend panel.
		float height = friendLabel.relativeSize.y * friendLabel.transform.localScale.y;
		if (friendPanel.clipping == UIDrawCall.Clipping.SoftClip) {
			height += friendPanel.clipSoftness.y * 2;
		}
		if (height > friendPanel.clipRange.w) {
			friendCollider.enabled = true;
			friendPanel.GetComponent<UIDraggablePanel>().verticalScrollBar.alpha = 1;
		} else {
			friendCollider.enabled = false;
			friendPanel.GetComponent<UIDraggablePanel>().verticalScrollBar.alpha = 0;
		}
		return true;
	}
	
	private void OnButtonFriend() {
		if (phases[phaseCount] != Phase.Friend) return;
		Connecting(friend);
		NextTask();
	}
	
	//  ダンジョンリスト
	private void DungeonListStart()			{pageConnecting.Open(DungeonListConnect, DungeonListSuccess);}
	private void DungeonListConnect()		{GlobalObject.instance.net.StartDungeonList(AppNet.DungeonType.All);}
	private void DungeonListSuccess() {
		NextTask();
	}
	
	//  その他
	private void ExtrasStart()				{pageConnecting.Open(ExtrasConnect, ExtrasSuccess);}
	private void ExtrasConnect()			{GlobalObject.instance.net.StartLoginCampaigns();}
	private void ExtrasSuccess()			{NextTask();}

	//  アリーナ
	private void ArenaStart()				{NextTask();}
	
	//  H×M
	private void HunterMissionStart()		{pageConnecting.Open(HunterMissionConnect, HunterMissionSuccess);}
	private void HunterMissionConnect()		{GlobalObject.instance.net.StartHxMOpenInfo();}
	private void HunterMissionSuccess() {
		ResHxMOpenInfo res = GlobalObject.instance.net.resHxMOpenInfo;
		// Hunter mission is marked open only when the result code is 0.
		GlobalObject.instance.IsOpenHxM = (res.res == 0);
		NextTask();
	}
	
	//  HomeBanner
	private void HomeBannerStart()			{pageConnecting.Open(HomeBannerConnect, HomeBannerSuccess);}
	private void HomeBannerConnect() {
		GlobalObject.instance.net.StartHomeBanner ();
	}
	private void HomeBannerSuccess()		{NextTask();}	
	//  プレイヤー情報取得
	private void PlayerDataStart()			{pageConnecting.Open(PlayerDataConnect, PlayerDataSuccess);}
	private void PlayerDataConnect()		{GlobalObject.instance.net.StartGetPlayerData();}
	private void PlayerDataSuccess()		{NextTask();}
	//  リソース情報取得ツール起動
	private void DownloadLinkStart()		{pageConnecting.Open(DownloadLinkConnect, DownloadLinkSuccess);}
	private void DownloadLinkConnect()		{GlobalObject.instance.net.StartInfoAssets(Version.GetUTC());}
	private void DownloadLinkSuccess()		{NextTask();}
	//  資源リストバージョン取得	
	private void UpdateParamStart()			{pageConnecting.Open(UpdateParamConnect, UpdateParamSuccess);}
	private void UpdateParamConnect() {
		GlobalObject.instance.net.StartLoginUpdateParam();
	}
	private void UpdateParamSuccess() {
		NextTask();
	}
#endregion
	
	/// <summary>
	/// Shows the indicator again and slides the given panel out, used when leaving a panel to
	/// continue.
	/// </summary>
	private void Connecting(Transform leaveTarget) {
		pageConnecting.Show();
		StartCoroutine(_TransitLeave(leaveTarget));
	}
	
	/// <summary>
	/// Sets the phase so the back key routes to the dialog, which takes over from here.
	/// </summary>
	private void CriticalError(TransitDialog.Type type) {
		currentPhase = Phase.CriticalError;
		pageConnecting.Hide();
		transitDialog.gameObject.SetActive(true);
		transitDialog.Open(this, type);
	}

	/// <summary>
	/// Sets the phase so the back key calls Retry while the error panel is up.
	/// </summary>
	private void NetworkError() {
		currentPhase = Phase.NetworkError;
		StartCoroutine(_TransitArrive(connectError));
		pageConnecting.Hide();
	}
	
	/// <summary>
	/// Slides one panel in from -2000 while another goes out toward 2000; each frame halves the
	/// remaining distance, so -2000 becomes -1000, -500 and so on until it is within 0.5 and snaps
	/// to 0.
	/// </summary>
	private IEnumerator _Transit(Transform arriveTarget, Transform leaveTarget, System.Action callback = null) {
		while (transitLock) yield return 0;
		transitLock = true;
		arriveTarget.gameObject.SetActive(true);
		Vector3 arriveVec = new Vector3(-2000,0,0);
		arriveTarget.localPosition = arriveVec;
		Vector3 leaveVec = Vector3.zero;
		leaveTarget.localPosition = leaveVec;
		// The snap below guarantees the loop ends, after about twelve frames from -2000.
		while (arriveVec.x != 0) {
			arriveVec.x = Mathf.Lerp(arriveVec.x, 0, 0.5f);
			leaveVec.x = Mathf.Lerp(leaveVec.x, 2000, 0.5f);
			if (arriveVec.x < 0.5f && arriveVec.x > -0.5f) arriveVec.x = 0;
			arriveTarget.localPosition = arriveVec;
			leaveTarget.localPosition = leaveVec;
			yield return 0;
		}
		leaveTarget.gameObject.SetActive(false);
		// The callback runs before the lock is released.
		if (callback != null) callback();
		transitLock = false;
	}
	/// <summary>
	/// Same slide-in as _Transit with no outgoing panel.
	/// </summary>
	private IEnumerator _TransitArrive(Transform arriveTarget) {
		while (transitLock) yield return 0;
		transitLock = true;
		arriveTarget.gameObject.SetActive(true);
		Vector3 arriveVec = new Vector3(-2000,0,0);
		arriveTarget.localPosition = arriveVec;
		while (arriveVec.x != 0) {
			arriveVec.x = Mathf.Lerp(arriveVec.x, 0, 0.5f);
			if (arriveVec.x < 0.5f && arriveVec.x > -0.5f) arriveVec.x = 0;
			arriveTarget.localPosition = arriveVec;
			yield return 0;
		}
		transitLock = false;
	}
	private IEnumerator _TransitLeave(Transform leaveTarget) {
		while (transitLock) yield return 0;
		transitLock = true;
		// Starts from the panel's current position, so a panel already at the centre moves out
		// from 0.
		Vector3 leaveVec = leaveTarget.localPosition;
		// Halves the distance to 2000 each frame, then deactivates the panel.
		while (leaveVec.x < 2000) {
			leaveVec.x = Mathf.Lerp(leaveVec.x, 2000, 0.5f);
			leaveTarget.localPosition = leaveVec;
			yield return 0;
		}
		leaveTarget.gameObject.SetActive(false);
		transitLock = false;
	}
	
	private void OnButtonVersionUpApp() {
		Application.OpenURL(GlobalObject.instance.infoLinks.GetLinks(InfoLinks.Key.store));
	}
	
	/// <summary>
	/// An index past the list ends the sequence; otherwise the entry at phaseCount is recorded as
	/// current and its start method runs.
	/// </summary>
	private void StartTask() {
		if (phases.Count <= phaseCount) {
			Success();
			return;
		}
		currentPhase = phases[phaseCount];
		switch(currentPhase) {
		case Phase.Version:
			VersionCheckStart();
			break;
		case Phase.InfoLinks:
			InfoLinksStart();
			break;
		case Phase.Auth:
			AuthStart();
			break;
		case Phase.Tutorial:
			TutorialStart();
			break;
		case Phase.BattleMilestone:
			BattleMilestoneStart();
			break;
		case Phase.Information:
			InformationStart();
			break;
		case Phase.LoginBonus:
			LoginBonusStart();
			break;
		case Phase.Friend:
			FriendStart();
			break;
		case Phase.DungeonList:
			DungeonListStart();
			break;
		case Phase.Extras:
			ExtrasStart();
			break;
		case Phase.Arena:
			ArenaStart();
			break;
			
		case Phase.HunterMission:
			HunterMissionStart();
			break;
			
		case Phase.HomeBanner:
			HomeBannerStart();
			break;
			
		case Phase.PlayerData:
			PlayerDataStart();
			break;
		case Phase.DownloadLink:
			DownloadLinkStart();
			break;
		case Phase.UpdateParam:
			UpdateParamStart();
			break;
		// End in the list finishes here as well as via the count check above.
		case Phase.End:
			Success();
			break;
		}
	}
	
	/// <summary>
	/// Re-runs the failed phase because phaseCount was not advanced on error; returns false when no
	/// retryable error is pending.
	/// </summary>
	private bool Retry() {
		if (!error) return false;
		error = false;
		Connecting(connectError);
		StartTask();
		return true;
	}

	/// <summary>
	/// The only place the index moves; every success path goes through it.
	/// </summary>
	private void NextTask() {
		phaseCount++;
		StartTask();
	}
	
	private void NextTask(Phase phase) {
		NextTask();
	}
	
	/// <summary>
	/// Lets other components continue the sequence.
	/// </summary>
	public void NextTaskStart() {
		NextTask ();
	}
	
	/// <summary>
	/// The callback is cleared after use so it runs once; destroying the object triggers
	/// OnDestroyFunc, which sees End and reports the State.
	/// </summary>
	private void Success() {
		if (callbackForSuccess != null) {
			callbackForSuccess();
			callbackForSuccess = null;
		}
		// The token is cleared once the sequence has finished.
		GlobalObject.instance.token = null;
		currentPhase = Phase.End;
		GameObject.Destroy(gameObject);
	}

	/// <summary>
	/// Same teardown as Success but with the error callback and no token change.
	/// </summary>
	private void Error() {
		if (callbackForError != null) {
			callbackForError();
			callbackForError = null;
		}
		currentPhase = Phase.End;
		GameObject.Destroy(gameObject);
	}
	/// <summary>
	/// Shows the notice page in a web view; the end callback returns the view and advances past
	/// Information.
	/// </summary>
	public void OpenURL () {
		string	title	= GlobalObjectInstance.homeStringList.GetString (BootEnum.Mes_SceneConnect_Notice);
		string	path	= GlobalObject.instance.infoLinks.GetLinks (InfoLinks.Key.info);
		Vector2	pos		= new Vector2(0, 68);
		Vector2	size	= new Vector2(650, 940);
		System.Action	startCall = () => {
		};
		System.Action	endCall = () => {
			WebViewPrefabLoader.Instance.Return(null);
			OnButtonInformation();
		};
		bool			isBackBtn = true;
		
		// With no web view yet, one is created first and the same open call runs once it exists.
		if (null == WebViewWindow.Instance) {
			System.Action	CreateWindow = () => {
				System.Action	call = () => {
					// Pushes the view in front on the z axis before opening it.
					WebViewWindow.Instance.ZPosition (-5000);
					WebViewWindow.Instance.OpenInfoURL (title, path, pos, size, startCall, endCall, isBackBtn);
				};
				WebViewPrefabLoader.Instance.Call (UICamera.mainCamera.transform, call);
			};
			WebViewPrefabLoader.Instance.CreateWindow (CreateWindow);
		} else {
			System.Action	call = () => {
				WebViewWindow.Instance.ZPosition (-5000);
				WebViewWindow.Instance.OpenInfoURL (title, path, pos, size, startCall, endCall, isBackBtn);
			};
			WebViewPrefabLoader.Instance.Call (UICamera.mainCamera.transform, call);
		}
	}
	
	private void OpenConfirmDialog(ConfirmDialog state) {
		//  位置調整
		confirmDialog.transform.localPosition = new Vector3(-2000, 0, 0);
		StartCoroutine(_TransitArrive(confirmDialog.transform));
		pageConnecting.Hide();
		confirmState = state;
		HomeStringList hsl = GlobalObject.instance.homeStringList;
		switch (confirmState) {
		case ConfirmDialog.BmConfirm1st:
			genericConfirmDialog.Set(hsl.GetString(BootEnum.Title_BattleMilestoneConfirm1st ),
			                         hsl.GetString(BootEnum.Mes_BattleMilestoneConfirm1st),
									 Color.white);
			break;
		case ConfirmDialog.BmComfirm2nd:
			genericConfirmDialog.Set(hsl.GetString(BootEnum.Title_BattleMilestoneConfirm2nd),
			                         hsl.GetString(BootEnum.Mes_BattleMilestoneConfirm2nd),
									 Color.white);
			break;
		}
	}
	
	/// <summary>
	/// Yes on the first question uses the milestone and appends the milestone branch; yes on the
	/// second question drops it.
	/// </summary>
	private void OnPressGenericConfirmDialogYes() {
		switch (confirmState) {
		case ConfirmDialog.BmConfirm1st:
			Connecting(confirmDialog.transform);
			UseBattleMilestone();
			addTaskBattleTutorial();
			NextTask();
			break;
		case ConfirmDialog.BmComfirm2nd:
			Connecting(confirmDialog.transform);
			BattleMilestoneFailure();
			break;
		}
	}
	
	/// <summary>
	/// No switches between the two questions, so the player leaves only through Yes; the back key
	/// also lands here.
	/// </summary>
	private void OnPressGenericConfirmDialogNo() {
		switch (confirmState) {
		case ConfirmDialog.BmConfirm1st:
			OpenConfirmDialog(ConfirmDialog.BmComfirm2nd);
			break;
		case ConfirmDialog.BmComfirm2nd:
			OpenConfirmDialog(ConfirmDialog.BmConfirm1st);
			break;
		}
	}
	
	/// <summary>
	/// Loads the NetSwitcher scene.
	/// </summary>
	private void ToTitle() {
		Application.LoadLevel("NetSwitcher");
	}
	
	private void ToStore() {
		Application.OpenURL(GlobalObject.instance.infoLinks.GetLinks(InfoLinks.Key.store));
	}
	
	private void ToSupport() {
		Application.OpenURL("http://support.example/contact");
	}
}
