/*
 * Drives the boot scene as a state machine over BootTransitMode: each nested page class says which
 * modes it belongs to, and TransitTo exits the pages of the old mode, enters those of the new one
 * and locks input for 20 frames. Every frame, Update counts down that lock and advances modeFrame.
 * It then lets each page compare itself with the current mode to switch its tweens, and moves the
 * screen fade. Server calls go through PageConnecting, which queues one network coroutine at a
 * time against the shared AppNet lock and routes the result to success and error callbacks that
 * start the next step. The usual path runs from the StartUp request through logos, terms, title,
 * disk check, account checks and a version check scene; FinishSceneConnect then leads to the asset
 * manifest, bundle download, the opening story or a resumed dungeon, and a Home or Main scene
 * load. Failures store retryTask and show the network error page, whose OK button runs that task
 * once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using CacheControl = LocalFile;
using CYSAREX;

/// <summary>
/// Singleton base supplies Instance; the static helpers below reach the running manager through it,
/// so they work only after this component exists in the scene.
/// </summary>
public class BootManager : Singleton<BootManager>
{
	private const BootTransitMode defaultTransitMode = BootTransitMode.Startup;

	/// <summary>
	/// EulaUpdate and EulaSuccess set this label to either the confirm or the update-confirm
	/// wording; NeedConfirmTitle and NeedConfirmBody hold the matching dialog strings.
	/// </summary>
	public UILabel			NeedConfirmLabel;
	public UILabel			policyLabel;
	/// <summary>
	/// PageNetworkError opens, closes and forwards the back key to this dialog, either with
	/// formatted text or with a system dialog type.
	/// </summary>
	public GenericDialog	transitDialog;

	/// <summary>
	/// Its enabled flag is the input gate: SetInput turns it off on every transition,
	/// UpdateTransitFrame turns it back on, and CheckInputBackKey reads it through IsInput.
	/// </summary>
	[SerializeField]
	private UICamera		inputCamera;

	/// <summary>
	/// Holds every page; the enumeration order in Pages is the order in which pages are
	/// initialised, updated, entered and exited.
	/// </summary>
	[SerializeField]
	public Pages			page;

	/// <summary>
	/// Filled in Start; members below that read go assume Start has already run.
	/// </summary>
	private GlobalObject	go;

	/// <summary>
	/// fadeAlpha follows fadeTarget in UpdateFade; the scene loaders set fadeTarget to 1 and wait
	/// for fadeAlpha to reach it before activating the next scene.
	/// </summary>
	public UISprite			fadeSprite;
	public float			fadeTarget;
	public float			fadeAlpha;
	public bool				isStoryPlaying;

	private Material		fadeMaterial;

	/// <summary>
	/// Current mode; only TransitUtil writes it, and it changes after the new pages' OnEnter has
	/// run.
	/// </summary>
	private BootTransitMode	transitMode;
	/// <summary>
	/// Frames left before input is re-enabled: 20 right after each transition, 0 when no lock is
	/// running.
	/// </summary>
	private int				transitFrame;
	/// <summary>
	/// Frames since the last transition; TransitUtil resets it to 0, Update increases it, and
	/// PageMovie measures its delays against it.
	/// </summary>
	private int				modeFrame;

	/// <summary>
	/// Set before this scene loads to make Start jump straight to that mode instead of running the
	/// StartUp request; Start puts it back to Startup after use.
	/// </summary>
	public static BootTransitMode startTransitMode = BootTransitMode.Startup;

	/// <summary>
	/// Action for the network error OK button; error handlers store it and OnButtonNetworkErrorOK
	/// runs it once. When it is null, OK returns to Title.
	/// </summary>
	public Action			retryTask;
	public InheritManager	inheritManager;

	/// <summary>
	/// Seconds since the first attempt after which DownloadAssetBundle stops retrying a bundle;
	/// RETRY_TIMEOUT is the pause between attempts.
	/// </summary>
	private static readonly float WAIT_TIMEOUT = 30.0f;
	private static readonly float RETRY_TIMEOUT = 5.0f;

	/// <summary>
	/// Backing field of the lazily filled GlobalObjectInstance property.
	/// </summary>
	private static GlobalObject globalObject;

	public string NeedConfirmTitle = string.Empty;
	public string NeedConfirmBody = string.Empty;

	/// <summary>
	/// Modes requested while a transition is being applied; TransitUtil uses it both to detect
	/// re-entrant calls and to replay them in order.
	/// </summary>
	private Queue<BootTransitMode> transitQueue = new Queue<BootTransitMode>();

	[NonSerialized]
	public bool drawDebugGUI = true;

	protected override void OnAwake()
	{
	}

	protected override void OnDestroyFunc()
	{
	}

	/// <summary>
	/// Initialises all pages, then either jumps to a preset mode or opens the StartUp request,
	/// whose success handler starts the logo sequence.
	/// </summary>
	void Start()
	{
		try {
			go = GlobalObject.instance;
			// The BGM stops at once (fade time 0); later pages start the boot track.
			go.StopBgm( 0.0f );
			page.Init();

			if ( startTransitMode != BootTransitMode.Startup ) {
				TransitTo( startTransitMode );
			}
			else {
				page.connecting.Open( PageConnecting.Type.StartUp, null, null );
			}
			// Reset so a later load of this scene runs the StartUp request unless something sets
			// the field again.
			startTransitMode = BootTransitMode.Startup;
		}
		catch ( Exception ) {
		}
	}

	/// <summary>
	/// Order matters: the input lock counts down before the pages update, so a page sees input back
	/// on in the frame the countdown reaches zero; the pages then compare themselves with the
	/// current mode, and the fade moves last.
	/// </summary>
	void Update()
	{
		UpdateTransitFrame();
		modeFrame++;
		page.Update();
		UpdateFade();
	}

	void UpdateFade()
	{
		if ( fadeAlpha != fadeTarget ) {
			// Steps at most 1/60 per frame, so a full 0 to 1 fade takes 60 frames, about one
			// second at 60 fps.
			fadeAlpha = Mathf.MoveTowards( fadeAlpha, fadeTarget, 1.0f / 60.0f );
			// Snaps to the target when within float tolerance, so the equality test above and the
			// fadeAlpha < 1 loops in the scene loaders can end.
			if ( Mathf.Approximately( fadeAlpha, fadeTarget ) ) {
				fadeAlpha = fadeTarget;
			}
		}

		// The fade value still advances without a sprite; only the display is skipped.
		if ( fadeSprite == null ) {
			return;
		}
		fadeSprite.alpha = fadeAlpha;
	}

	void UpdateTransitFrame()
	{
		// Zero or less means no lock is running.
		if ( transitFrame <= 0 ) {
			return;
		}
		transitFrame--;
		// Example: after a transition sets 20, input comes back on the 20th Update.
		if ( transitFrame > 0 ) {
			return;
		}
		SetInput( true );
	}

	void SetInput( bool enabled )
	{
		// Turning input off also drops the current touch, so a press begun on the old page cannot
		// finish as a click on the new one.
		inputCamera.enabled = enabled;
		if ( !inputCamera.enabled ) {
			ResetInput();
		}
	}

	void ResetInput()
	{
		// Acts only when a touch is active; that touch is removed and its click, drag and press
		// state cleared.
		if ( UICamera.currentTouch != null ) {
			UICamera.RemoveTouch( UICamera.currentTouchID );
			UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
			UICamera.currentTouch.dragStarted = false;
			UICamera.currentTouch.pressed = null;
		}
	}

	bool IsInput()
	{
		return inputCamera.enabled;
	}

	/// <summary>
	/// Every mode change goes through TransitUtil so that re-entrant requests are queued.
	/// </summary>
	void TransitTo( BootTransitMode transitMode )
	{
		TransitUtil.TransitTo( this, transitMode );
	}

	/// <summary>
	/// Lets nested page classes start coroutines on this MonoBehaviour.
	/// </summary>
	void EventTask( Func<IEnumerator> ev )
	{
		StartCoroutine( ev() );
	}

	void OnButtonSkipLogo()
	{
		page.logo.SkipPage();
	}

	void OnButtonSkipMovie()
	{
		page.movie.TransitToNext();
	}

	/// <summary>
	/// During the first StartUp request this repeats that request; for any other request type it
	/// reloads the NetSwitcher scene.
	/// </summary>
	void ToTitle()
	{
		if ( page.connecting.type == PageConnecting.Type.StartUp ) {
			page.connecting.Retry();
		}
		else {
			Application.LoadLevel( "NetSwitcher" );
		}
	}

	void ToStore()
	{
		// The store address comes from the server-provided info links rather than a constant.
		Application.OpenURL( GlobalObject.instance.infoLinks.GetLinks( InfoLinks.Key.store ) );
	}

	void ToSupport()
	{
		Application.OpenURL( "http://support.example/contact" );
	}

	/// <summary>
	/// OK on the generic dialog is handled exactly like OK on the network error page.
	/// </summary>
	void OnPressGenericDialogOk()
	{
		OnButtonNetworkErrorOK();
	}

	/// <summary>
	/// The task is cleared before it runs, so a task that fails again can store a new retryTask
	/// without it being wiped afterward.
	/// </summary>
	void OnButtonNetworkErrorOK()
	{
		page.networkError.Close();
		if ( retryTask == null ) {
			TransitTo( BootTransitMode.Title );
			return;
		}
		Action task = retryTask;
		retryTask = null;
		task();
	}

	/// <summary>
	/// Returns to whatever mode the error page holds in returnTo.
	/// </summary>
	public void NetworkErrorReturn()
	{
		TransitTo( page.networkError.returnTo );
	}

	public void StartVersionCheck()
	{
		// Accepted only from modes on the title-to-login path; from any other mode the call does
		// nothing.
		switch ( transitMode ) {
		case BootTransitMode.Title:
		case BootTransitMode.Auth:
		case BootTransitMode.AuthResetConfirm:
		case BootTransitMode.Connecting:
			// The mode becomes None, so no boot page stays active while the additive VersionCheck
			// scene runs; a later call made while still in None is ignored by this switch.
			StartCoroutine( TaskVersionCheck() );
			TransitTo( BootTransitMode.None );
			break;
		default:
			return;
		}
	}

	IEnumerator TaskVersionCheck()
	{
		// LoadLevelAdditive finishes loading at the end of the frame, so one frame is waited
		// before the scene's SceneConnect singleton is looked up.
		Application.LoadLevelAdditive( "VersionCheck" );
		yield return null;

		// On success the login step runs again; on error boot restarts from the logos.
		Singleton<SceneConnect>.Instance.callbackForSuccess = () => {
			StartLogin();
		};
		Singleton<SceneConnect>.Instance.callbackForError = () => {
			TransitTo( BootTransitMode.Logo );
		};
	}

	void FinishInfoLinks()
	{
		StartLogin();
	}

	/// <summary>
	/// The Milestone state skips the asset checks and goes straight to the Main scene; any other
	/// state starts the asset manifest step.
	/// </summary>
	public void FinishSceneConnect( SceneConnect.State state )
	{
		if ( state == SceneConnect.State.Milestone ) {
			TransitTo( BootTransitMode.ToMain );
			return;
		}

		StartManifest();
	}

	/// <summary>
	/// Waits one frame before opening the connection, so the caller's own transition request is
	/// applied first.
	/// </summary>
	IEnumerator _StartConnect( PageConnecting.Type type )
	{
		yield return null;
		page.connecting.Open( type, null, null );
	}

	void OnPressInheritStart()
	{
		// Nothing happens while the input check yields null or empty; otherwise the confirm dialog
		// is shown.
		string input = inheritManager.checkInputLength;
		if ( string.IsNullOrEmpty( input ) ) {
			return;
		}
		inheritManager.dialogEvent( InheritManager.eInheritEvent.Confirm );
	}

	void OnPressUserInheritYes()
	{
		// The code is placed on go.net before the request; ConnectByType passes no code to
		// StartLoginInherit.
		go.net.inheritCode = inheritManager.getInputCode;
		StartLoginInherit();
	}

	void OnPressUserInheritNo()
	{
		inheritManager.dialogEvent( InheritManager.eInheritEvent.Top );
	}

	/// <summary>
	/// Static entry for code without a BootManager reference; it acts like pressing Yes on the
	/// inherit confirm dialog.
	/// </summary>
	public static void LoginInheritUpEvent()
	{
		BootManager manager = Singleton<BootManager>.Instance;
		manager.OnPressUserInheritYes();
	}

	void OnAuthConfirmYes()
	{
		// Yes on the auth confirm page only calls DeviceOptions; no transition happens here.
		DeviceOptions.setWiFiActivity();
	}

	void OnAuthConfirmNo()
	{
		TransitTo( BootTransitMode.Title );
	}

	void StartResetSelect()
	{
		// Success is ResetSelectSuccess; the null error handler falls back to AuthOnError in
		// ApplyDefault.
		page.connecting.Open( PageConnecting.Type.AuthResetSelect, ResetSelectSuccess, null );
	}

	void ResetSelectSuccess()
	{
		// Both users are kept on go so the select and confirm pages can show them.
		ResResetSelectData res = go.net.resResetSelectData;
		go.local = res.local;
		go.server = res.server;
		TransitTo( BootTransitMode.AuthResetSelect );
	}

	/// <summary>
	/// The chosen slot becomes selectUser and the other becomes deleteUser; a missing user gives 0.
	/// Example: local uid 5, server absent, local chosen: selectUser 5, deleteUser 0.
	/// </summary>
	void StartInheritDataSelect( bool local )
	{
		if ( local ) {
			go.selectUser = go.local == null ? 0 : go.local.uid;
			go.deleteUser = go.server == null ? 0 : go.server.uid;
		}
		else {
			go.selectUser = go.server == null ? 0 : go.server.uid;
			go.deleteUser = go.local == null ? 0 : go.local.uid;
		}
		page.connecting.Open( PageConnecting.Type.AuthInheritDataSelect, InheritDataSelectSuccess, null );
	}

	/// <summary>
	/// With an auth key, the inherited data is stored under the selected user, saved, and the
	/// NetSwitcher scene is reloaded; the Title transition is requested in both cases.
	/// </summary>
	void InheritDataSelectSuccess()
	{
		string authckey = go.authckey;
		if ( !string.IsNullOrEmpty( authckey ) ) {
			go.playerInfo.DesirializeInheritData( go.authckey, go.net.resLoginInherit );
			go.playerInfo.userId = go.selectUser;
			go.playerInfo.Save();
			Application.LoadLevel( "NetSwitcher" );
		}
		TransitTo( BootTransitMode.Title );
	}

	void OnPresslocalslot()
	{
		// slotId is read later by PageAuthResetConfirm and by OnPressResetYes.
		page.pageAuthResetSelect.slotId = PageAuthResetSelect.eResetSelect.local;
		TransitTo( BootTransitMode.AuthResetConfirm );
	}

	void OnPressserverslot()
	{
		page.pageAuthResetSelect.slotId = PageAuthResetSelect.eResetSelect.server;
		TransitTo( BootTransitMode.AuthResetConfirm );
	}

	void OnPressSelectBack()
	{
		TransitTo( BootTransitMode.Title );
	}

	void OnPressResetYes()
	{
		// None or any other value falls back to Title.
		switch ( page.pageAuthResetSelect.slotId ) {
		case PageAuthResetSelect.eResetSelect.local:
			StartInheritDataSelect( true );
			break;
		case PageAuthResetSelect.eResetSelect.server:
			StartInheritDataSelect( false );
			break;
		default:
			TransitTo( BootTransitMode.Title );
			break;
		}
	}

	void OnPressResetNo()
	{
		TransitTo( BootTransitMode.AuthResetSelect );
	}

	/// <summary>
	/// Yes on the pre-account page continues through StartAutoSelect, which always keeps the local
	/// data.
	/// </summary>
	void OnPressPreAccountYes()
	{
		changeBackUpID();
	}

	/// <summary>
	/// Chooses the account check by stored state: a positive user id asks the server about that
	/// user, an auth key without a user id runs Auth, and neither shows the bad-user dialog whose
	/// back action returns to Title.
	/// </summary>
	public void StartPreUserData()
	{
		int userId = go.playerInfo.userId;
		if ( userId > 0 ) {
			page.connecting.Open( PageConnecting.Type.PreUserData, preUserDataSuccess, null );
		}
		else if ( !string.IsNullOrEmpty( go.authckey ) ) {
			StartAuth();
		}
		else {
			preUnInstallDialog();
		}
	}

	void preUserDataSuccess()
	{
		// 0 continues to the pre-auth check; any other code shows the failure dialog.
		int res = go.net.resPreUserData.res;
		if ( res == 0 ) {
			StartPreAuth();
		}
		else {
			preAccountFailedDialog();
		}
	}

	public void StartPreAccount()
	{
		page.connecting.Open( PageConnecting.Type.PreAccount, preAccountSuccess, null );
	}

	void preAccountSuccess()
	{
		// 0 moves on to the reset select request; any other code shows the PreAccount page.
		int res = go.net.resPreAccount.res;
		if ( res == 0 ) {
			StartResetSelect();
		}
		else {
			TransitTo( BootTransitMode.PreAccount );
		}
	}

	void changeBackUpID()
	{
		StartAutoSelect();
	}

	void preUserDataFailed()
	{
		preAccountFailedDialog();
	}

	void preAccountFailedDialog()
	{
		// The dialog's back action returns to Title.
		page.genericDialog.Open( BootTransitMode.Title,
		                         go.homeStringList.GetString( BootEnum.Title_PreAuthFailed ),
		                         go.homeStringList.GetString( BootEnum.Mes_PreAuthFailed ) );
	}

	void preUnInstallDialog()
	{
		page.genericDialog.Open( BootTransitMode.Title,
		                         go.homeStringList.GetString( BootEnum.Title_BadUser ),
		                         go.homeStringList.GetString( BootEnum.Mes_BadUser ) );
	}

	public void StartPreAuth()
	{
		page.connecting.Open( PageConnecting.Type.PreAuth, preAuthSuccess, null );
	}

	/// <summary>
	/// 0 goes on to the version check; any other code tries the pre-account route.
	/// </summary>
	void preAuthSuccess()
	{
		int res = go.net.resPreAuth.res;
		if ( res == 0 ) {
			StartVersionCheck();
		}
		else {
			StartPreAccount();
		}
	}

	void badUserApplicationEnd()
	{
		Application.Quit();
	}

	/// <summary>
	/// Auth success always leads to StartLogin, which reads the sign-up result left on go.net.
	/// </summary>
	public void StartAuth()
	{
		page.connecting.Open( PageConnecting.Type.Auth, StartLogin, null );
	}

	/// <summary>
	/// Stored as retryTask by PageAuth when no auth key exists, so OK on the network error page
	/// restarts from the pre-auth request.
	/// </summary>
	public void retryAuth()
	{
		StartPreAuth();
	}

	/// <summary>
	/// A zero sign-up result means an existing account: if the server reports a positive user id
	/// different from the saved one, its backup data is fetched first; otherwise the version check
	/// runs. A non-zero result sends the player to name entry. The tags below are set in every
	/// case.
	/// </summary>
	void StartLogin()
	{
		int signUpRes = go.net.signUpRes;
		if ( signUpRes == 0 ) {
			if ( go.net.userId != go.playerInfo.userId && go.net.userId > 0 ) {
				StartUserBackUpdData();
				return;
			}
			page.pageAuth.LoadData();
		}
		else {
			TransitTo( BootTransitMode.EnterName );
			GrowthbeatProxy.setTrackEvent( GrowthbeatProxy.ePushEvent.StartTutorial, string.Empty );
		}

		GrowthbeatProxy.SetTag( GrowthbeatProxy.ePushTag.AppVersion, "81" );
		GrowthbeatProxy.SetTag( GrowthbeatProxy.ePushTag.DeviceModel, SystemInfo.deviceModel );
		// Non-Android platforms send the OS string prefixed with iOS; Android sends a fixed value.
		GrowthbeatProxy.SetTag( GrowthbeatProxy.ePushTag.OS, Application.platform != RuntimePlatform.Android ? "iOS" + SystemInfo.operatingSystem : "Android" );
	}

	public void StartUserBackUpdData()
	{
		page.connecting.Open( PageConnecting.Type.UserBackUpdata, UserBackUpdDataSuccess, null );
	}

	public void UserBackUpdDataSuccess()
	{
		// The backup info is stored as inherit data for the server's user id, then the version
		// check follows.
		ResUserBackUpData res = go.net.resUserBackUpData;
		saveAccount( res.info );
	}

	void StartAutoSelect()
	{
		page.connecting.Open( PageConnecting.Type.AuthResetSelect, AutoSelectSuccess, null );
	}

	/// <summary>
	/// Same as the manual reset path with the local slot always chosen: local becomes selectUser,
	/// server becomes deleteUser, and the inherit-data request runs.
	/// </summary>
	void AutoSelectSuccess()
	{
		ResResetSelectData res = go.net.resResetSelectData;
		go.local = res.local;
		go.server = res.server;
		go.selectUser = go.local == null ? 0 : go.local.uid;
		go.deleteUser = go.server == null ? 0 : go.server.uid;
		page.connecting.Open( PageConnecting.Type.AuthInheritDataSelect, InheritDataAutoSelectSuccess, null );
	}

	void InheritDataAutoSelectSuccess()
	{
		// Unlike InheritDataSelectSuccess, this path neither checks the auth key nor reloads the
		// scene; it saves and continues with the version check.
		go.playerInfo.DesirializeInheritData( go.authckey, go.net.resLoginInherit );
		go.playerInfo.userId = go.selectUser;
		go.playerInfo.Save();
		page.pageAuth.LoadData();
	}

	/// <summary>
	/// Builds a login-inherit result by hand, so the deserialiser used for real inherit responses
	/// can store the backup info.
	/// </summary>
	void saveAccount( string info )
	{
		int userId = go.net.userId;
		string authckey = go.authckey;
		ResLoginInherit res = new ResLoginInherit();
		res.uid = userId;
		res.info = info;
		go.playerInfo.DesirializeInheritData( authckey, res );
		page.pageAuth.LoadData();
	}

	/// <summary>
	/// A reserved dungeon asks whether to resume it; without one, boot goes straight to Home.
	/// </summary>
	void StartComeback()
	{
		if ( go.CheckReserveDungeon() ) {
			page.genericConfirmDialog.Open( go.homeStringList.GetString( BootEnum.Title_Confirm_Comeback ),
			                                go.homeStringList.GetString( BootEnum.Mes_Confirm_Comeback ),
			                                StartComebackYes,
			                                StartComebackNo );
		}
		else {
			TransitTo( BootTransitMode.ToHome );
		}
	}

	void StartComebackYes()
	{
		// The reservation is applied before the token request; CreateToken success then queues the
		// DungeonSneak request.
		go.ApplyReserveDungeon();
		page.connecting.Open( PageConnecting.Type.CreateToken, null, null );
	}

	void StartComebackNo()
	{
		go.ClearReserveDungeon();
		TransitTo( BootTransitMode.ToHome );
	}

	/// <summary>
	/// The four listed return codes mean the dungeon is not resumed; any other code, success
	/// included, lets it resume.
	/// </summary>
	bool CheckSneakDungeon()
	{
		ResDungeonSneak res = go.net.resDungeonSneak;
		switch ( ( AppNet.ReturnCode )res.res ) {
		case AppNet.ReturnCode.FailedSneakDungeon:
			return false;
		case AppNet.ReturnCode.StaminaError:
			return false;
		case AppNet.ReturnCode.LimitedDungeonError:
			return false;
		case AppNet.ReturnCode.RetryDungeonToken:
			return false;
		default:
			return true;
		}
	}

	/// <summary>
	/// Both the retry token and the reservation are cleared before Home is loaded.
	/// </summary>
	void StartComebackHome()
	{
		go.ClearRetryToken();
		go.ClearReserveDungeon();
		TransitTo( BootTransitMode.ToHome );
	}

	/// <summary>
	/// Copies stamina, its timestamp, friend points and the clear count from the sneak response,
	/// replaces the drop, gem and enemy set lists with its contents, saves, and loads Main.
	/// </summary>
	void StartComebackDungeon()
	{
		ResDungeonSneak res = go.net.resDungeonSneak;
		go.playerInfo.stamina = res.sta;
		go.playerInfo.lastStaminaTime = res.sta_time;
		go.playerInfo.friendPoint = res.fp;
		go.playerInfo.numHxRClearSubjects = res.hxr_clear_subj;

		// The lists are emptied first, so entries from an earlier run are not kept alongside the
		// new ones.
		go.dungeonDrops.Clear();
		go.dungeonGemDrops.Clear();
		foreach ( ResDungeonDrop drop in res.drops ) {
			go.dungeonDrops.Add( drop );
		}
		foreach ( ResDungeonGemDrop gem in res.gems ) {
			go.dungeonGemDrops.Add( gem );
		}

		go.enemySetIds.Clear();
		foreach ( int setId in res.sets ) {
			go.enemySetIds.Add( setId );
		}

		// Saved before the token is cleared and the scene changes.
		go.playerInfo.Save();
		go.ClearRetryToken();
		TransitTo( BootTransitMode.ToMain );
	}

	/// <summary>
	/// The dialog handlers forward to the dialog page, which ignores the call when it is not the
	/// current page.
	/// </summary>
	void OnPressGenericDialogBack()
	{
		page.genericDialog.GenericDialogBack();
	}

	void OnPressGenericConfirmYes()
	{
		page.genericConfirmDialog.GenericDialogYes();
	}

	void OnPressGenericConfirmNo()
	{
		page.genericConfirmDialog.GenericDialogNo();
	}

	void OnPressDeleteCacheButton()
	{
		page.deleteCache.Open();
	}

	void OnButtonDeleteCacheYes()
	{
		// Delete only changes labels and state; the actual deletion runs on a following Update of
		// PageDeleteCache.
		page.deleteCache.Delete();
	}

	void OnButtonDeleteCacheNo()
	{
		TransitTo( BootTransitMode.Title );
	}

	void OnButtonDeviceSizeYes()
	{
		// Ignored unless the disk-size page is current, so a late press cannot pull boot back to
		// Title from another step.
		if ( transitMode != BootTransitMode.DeviceSize ) {
			return;
		}
		TransitTo( BootTransitMode.Title );
	}

	/// <summary>
	/// With validation due, the validator request runs, whose success also ends in the manifest
	/// page; otherwise the manifest request is opened directly.
	/// </summary>
	void StartManifest()
	{
		PageConnecting.Type type = !CheckValidation() ? PageConnecting.Type.AssetManifest : PageConnecting.Type.AssetValidator;
		page.connecting.Open( type, null, null );
	}

	bool CheckValidation()
	{
		// A zero from GetUtc, which also deletes the stored version record, sets the validation
		// flag and skips the validator request.
		if ( page.download.GetUtc() == 0 ) {
			LocalFile.Version.SetValidate();
			return false;
		}
		return LocalFile.Version.IsNeedValidate();
	}

	/// <summary>
	/// The agreement is saved before moving on, so EulaUpdate skips the terms page on later boots.
	/// </summary>
	void OnButtonFinalConfirmEulaYes()
	{
		go.playerInfo.isAgreeConfirmRule = true;
		go.playerInfo.Save();
		TransitTo( BootTransitMode.Movie );
	}

	void OnButtonConfirmEulaShowEula()
	{
		Application.OpenURL( "http://legal.example/terms/" );
	}

	void OnButtonConfirmEulaShowPolicy()
	{
		Application.OpenURL( "http://legal.example/privacy/" );
	}

	void OnButtonConfirmEulaAgree()
	{
		// The exit direction is set before the transition that hides this page.
		page.confirmEula.mainTween.outType = Tween.Type.Left;
		OnButtonFinalConfirmEulaYes();
	}

	void OnButtonShowEulaReturnFromEula()
	{
		OnButtonShowEulaReturn();
	}

	void OnButtonShowEulaReturn()
	{
		// The entry direction is set before returning to the confirm page.
		page.confirmEula.mainTween.type = Tween.Type.Left;
		TransitTo( BootTransitMode.ConfirmEula );
	}

	void OnPressInheritButton()
	{
		page.pInherit.Open( InheritManager.eInheritEvent.Init );
	}

	/// <summary>
	/// pInherit.Connect closes the inherit dialog before the request; both callbacks are passed, so
	/// ApplyDefault leaves them in place.
	/// </summary>
	void StartCheckInherit()
	{
		page.pInherit.Connect( PageConnecting.Type.CheckInherit, CheckInheritSuccess, CheckInheritFailed );
	}

	void CheckInheritSuccess()
	{
		// Below 1, the failed event is shown with an empty title and the takeover-unavailable
		// message; otherwise the inherit dialog's top screen opens.
		if ( go.openInherit < 1 ) {
			LoginInheritFailedEvent( string.Empty, GlobalObject.instance.homeStringList.GetString( BootEnum.Mes_DataTakeoverUnavailable ) );
		}
		else {
			page.pInherit.Open( InheritManager.eInheritEvent.Top );
		}
	}

	void CheckInheritFailed()
	{
		LoginInheritFailedEvent();
	}

	/// <summary>
	/// Default failure text for the inherit dialog; the two-argument overload opens it with any
	/// text.
	/// </summary>
	public static void LoginInheritFailedEvent()
	{
		HomeStringList stringList = GlobalObject.instance.homeStringList;
		string title = stringList.GetString( BootEnum.Title_InheritPlatformFailed );
		string body = stringList.GetString( BootEnum.Mes_Inherit_DataTakeover );
		LoginInheritFailedEvent( title, body );
	}

	public static void LoginInheritFailedEvent( string _title, string _body )
	{
		BootManager manager = Singleton<BootManager>.Instance;
		manager.page.pInherit.Open( InheritManager.eInheritEvent.Failed, _title, _body );
	}

	void OnPressTransferCloseWarning()
	{
		StartCheckInherit();
	}

	void StartLoginInherit()
	{
		page.pInherit.Connect( PageConnecting.Type.LoginInherit, loginInheritSuccess, loginInheritFailed );
	}

	/// <summary>
	/// Dispatches on the response code: 0 stores the data and shows success or failure by the
	/// deserialiser's result; 9 repeats the request while a token exists; 1001, 1002 and 1003 show
	/// their own titles and messages; every other code shows the plain failure event.
	/// </summary>
	void loginInheritSuccess()
	{
		AppNet net = go.net;
		string title = string.Empty;
		string body = string.Empty;

		switch ( net.resLoginInherit.res ) {
		case 0:
			if ( go.playerInfo.DesirializeInheritData( go.authckey, go.net.resLoginInherit ) ) {
				page.pInherit.Open( InheritManager.eInheritEvent.Success );
			}
			else {
				page.pInherit.Open( InheritManager.eInheritEvent.Failed );
			}
			break;
		case 9:
			if ( !string.IsNullOrEmpty( go.token ) ) {
				// Repeating goes through pInherit.Connect and PageConnecting.Open, which queue
				// another LoginInherit request behind the one now finishing.
				StartLoginInherit();
			}
			else {
				page.pInherit.Open( InheritManager.eInheritEvent.Failed );
			}
			break;
		case 1001:
			title = go.homeStringList.GetString( BootEnum.Title_InheritIntervalFailed );
			body = go.homeStringList.GetString( BootEnum.Mes_InheritIntervalFailed );
			LoginInheritFailedEvent( title, body );
			break;
		case 1002:
			title = go.homeStringList.GetString( BootEnum.Title_InheritPlatformFailed );
			body = go.homeStringList.GetString( BootEnum.Mes_InheritPlatformFailed );
			LoginInheritFailedEvent( title, body );
			break;
		case 1003:
			title = go.homeStringList.GetString( BootEnum.Title_InheritOwnerFailed );
			body = go.homeStringList.GetString( BootEnum.Mes_InheritOwnerFailed );
			LoginInheritFailedEvent( title, body );
			break;
		default:
			page.pInherit.Open( InheritManager.eInheritEvent.Failed );
			break;
		}
	}

	void loginInheritFailed()
	{
		page.pInherit.Open( InheritManager.eInheritEvent.Failed );
	}

	void OnPressUserInheritReturn()
	{
		Application.LoadLevel( "NetSwitcher" );
	}

	/// <summary>
	/// The Back event is sent to the inherit dialog before the Title transition.
	/// </summary>
	void OnPressInheritTitleBack()
	{
		page.pInherit.Open( InheritManager.eInheritEvent.Back );
		TransitTo( BootTransitMode.Title );
	}

	void OnButtonEnterNameApply()
	{
		// Both name-entry handlers ignore presses from any other mode.
		if ( transitMode != BootTransitMode.EnterName ) {
			return;
		}

		// On invalid characters InputNameCheck has already replaced the text with the corrected
		// name, and the dialog returns to name entry.
		if ( !page.enterName.InputNameCheck() ) {
			page.genericDialog.Open( BootTransitMode.EnterName,
			                         go.homeStringList.GetString( BootEnum.Title_InputNameInUnUseChar ),
			                         go.homeStringList.GetString( BootEnum.Mes_InputNameInUnUseChar ) );
			return;
		}

		// An empty name is ignored without a message.
		if ( page.enterName.nameInput.text.Length < 1 ) {
			return;
		}

		// The name is stored before the NameCheck request, whose default callbacks handle the
		// result.
		go.playerInfo.name = page.enterName.nameInput.text;
		page.connecting.Open( PageConnecting.Type.NameCheck, null, null );
	}

	void OnButtonEnterNameReturn()
	{
		if ( transitMode != BootTransitMode.EnterName ) {
			return;
		}
		TransitTo( BootTransitMode.Title );
	}

	/// <summary>
	/// Sign-up is opened one frame later through _StartConnect, while the Connecting transition is
	/// requested now.
	/// </summary>
	public void NameApplySaccess()
	{
		StartCoroutine( _StartConnect( PageConnecting.Type.SignUp ) );
		TransitTo( BootTransitMode.Connecting );
	}

	/// <summary>
	/// Cached lookup of GlobalObject.instance for static code; the first call fills it.
	/// </summary>
	static GlobalObject GlobalObjectInstance
	{
		get
		{
			if ( globalObject == null ) {
				globalObject = GlobalObject.instance;
			}
			return globalObject;
		}
	}

	void OnButtonQuitAppYes()
	{
		// Quitting acts only while the quit dialog's tween is alive.
		if ( !page.title.appQuitTween.isAlive ) {
			return;
		}
		Application.Quit();
	}

	/// <summary>
	/// The start press is ignored while the quit dialog tween is alive, outside Title, or while a
	/// network call is still running; otherwise the button is disabled, so it cannot fire twice,
	/// and the disk check starts.
	/// </summary>
	void OnButtonTitleStart()
	{
		if ( page.title.appQuitTween.isAlive ) {
			return;
		}
		if ( transitMode != BootTransitMode.Title ) {
			return;
		}
		if ( !go.net.isDone ) {
			return;
		}
		page.title.SetEnableStartButton( false );
		TransitTo( BootTransitMode.DeviceSize );
	}

	//-------------------

	public class LockObj
	{
		string log = string.Empty;
		/// <summary>
		/// Instances serve as the token TaskNet stores in AppNet.lockAppNet while its request runs.
		/// </summary>
		public LockObj( params object[] messages )
		{
		}

		public override string ToString()
		{
			return string.Format( "[LockObj] " + log );
		}
	}

	[SerializeField]
	public class BootFailedMessage
	{
		public string tilte;
		public string body;

		/// <summary>
		/// The default text needs the running BootManager, because it reads strings through
		/// Instance.go.
		/// </summary>
		public BootFailedMessage()
		{
			GlobalObject g = Instance.go;

			tilte = g.homeStringList.GetString( BootEnum.Title_CommunicationError );
			body = g.homeStringList.GetString( BootEnum.Mes_CertificationFailed );
		}

		public BootFailedMessage( string _title, string _body )
		{
			this.tilte = _title;
			this.body = _body;
		}
	}

	[Serializable]
	public class Pages
	{
		/// <summary>
		/// Each page is a serialised field, so the scene wires its root, tweens and labels; bm must
		/// point back to this manager.
		/// </summary>
		public PageCommonBg commonBg;
		public PageLogo logo;
		public PageMovie movie;
		public PageInherit pInherit;
		public PageTitle title;
		public PagePreAccount pageaccount;
		public PageAuth pageAuth;
		public PageAuthConfirm pageAuthConfirm;
		public PageAuthResetSelect pageAuthResetSelect;
		public PageAuthResetConfirm pageAuthResetConfirm;
		public PageConfirmEula confirmEula;
		public PageShowEula showEula;
		public PageEnterName enterName;
		public PageDeviceSize deviceSize;
		public PageDeleteCache deleteCache;
		public PageManifestDownload manifest;
		public PageDownload download;
		public PageOpeningStoryEvent openingStoryEvent;
		public PageToHome toHome;
		public PageToMain toMain;
		public PageConnecting connecting;
		public PageNetworkError networkError;
		public PageGenericDialog genericDialog;
		public PageGenericConfirmDialog genericConfirmDialog;

		/// <summary>
		/// Fixed order used by every loop below; a page added as a field must also be yielded here
		/// to receive Init, Update, OnEnter and OnExit.
		/// </summary>
		IEnumerable<PageBase> Enumerable
		{
			get
			{
				yield return commonBg;
				yield return logo;
				yield return movie;
				yield return pInherit;
				yield return title;
				yield return pageaccount;
				yield return pageAuth;
				yield return pageAuthConfirm;
				yield return pageAuthResetSelect;
				yield return pageAuthResetConfirm;
				yield return confirmEula;
				yield return showEula;
				yield return enterName;
				yield return deviceSize;
				yield return deleteCache;
				yield return manifest;
				yield return download;
				yield return openingStoryEvent;
				yield return toHome;
				yield return toMain;
				yield return connecting;
				yield return networkError;
				yield return genericDialog;
				yield return genericConfirmDialog;
			}
		}

		/// <summary>
		/// Called once from Start, before any transition.
		/// </summary>
		public void Init()
		{
			foreach ( PageBase p in Enumerable ) {
				p.Init();
			}
		}

		public void Update()
		{
			foreach ( PageBase p in Enumerable ) {
				p.Update();
			}
		}

		/// <summary>
		/// Every page that belongs to the mode is entered, so one mode can drive several pages;
		/// PageCommonBg, for example, belongs to most modes.
		/// </summary>
		public void OnEnter( BootTransitMode transitMode )
		{
			foreach ( PageBase page in Enumerable ) {
				if ( page.isOnBootTransitMode( transitMode ) ) {
					page.OnEnter();
				}
			}
		}

		public void OnExit( BootTransitMode transitMode )
		{
			foreach ( PageBase page in Enumerable ) {
				if ( page.isOnBootTransitMode( transitMode ) ) {
					page.OnExit();
				}
			}
		}

		public void OnDebugGUI()
		{
			foreach ( PageBase page in Enumerable ) {
				page.OnDebugGUI();
			}
		}
	}

	//-------------------

	internal class TransitUtil
	{
		public static void TransitTo( BootManager manager, BootTransitMode transitMode )
		{
			TransitToInternal( manager, transitMode );
		}

		/// <summary>
		/// Applies one mode change: pages of the old mode exit, pages of the new mode enter, the
		/// new mode is stored and input is locked.
		/// </summary>
		static void TransitToInternal( BootManager manager, BootTransitMode transitMode )
		{
			// A request for the current mode is dropped only when nothing is queued; during a
			// transition it is queued like any other.
			if ( manager.transitMode == transitMode && manager.transitQueue.Count <= 0 ) {
				return;
			}

			manager.transitQueue.Enqueue( transitMode );

			// More than one entry means a transition is already being applied further up the
			// stack, typically from an OnEnter or OnExit; the request waits there and is replayed
			// afterward.
			if (manager.transitQueue.Count > 1) {
				return;
			}

			// OnExit runs for the old mode's pages before OnEnter for the new ones; transitMode
			// itself is updated only after both, so code inside OnEnter still sees the old mode.
			BootTransitMode oldMode = manager.transitMode;
			BootTransitMode newMode = transitMode;

			manager.page.OnExit( oldMode );
			manager.page.OnEnter( newMode );

			manager.transitMode = transitMode;
			// Locks input for 20 frames; UpdateTransitFrame releases it.
			manager.transitFrame = 20;
			manager.modeFrame = 0;

			manager.SetInput( false );

			// If OnEnter queued other modes, the head (the mode just applied) is discarded and
			// the queued modes are applied in order, each by a recursive call that handles the
			// requests its own OnEnter makes.
			if (manager.transitQueue.Count > 1) {
				// Example: TransitTo(Auth) enters PageAuth, whose OnEnter asks for AuthConfirm;
				// the queue holds Auth and AuthConfirm, Auth is removed, and AuthConfirm is then
				// applied with Auth as the old mode.
				manager.transitQueue.Dequeue();
				BootTransitMode[] pending = manager.transitQueue.ToArray();
				manager.transitQueue.Clear();
				foreach (BootTransitMode mode in pending) {
					TransitToInternal(manager, mode);
				}
			} else {
				// Only the head was queued, so the queue is emptied for the next call.
				manager.transitQueue.Clear();
			}
		}
	}

	//------------------

	public enum BootTransitMode
	{
		/// <summary>
		/// No page belongs to None, so entering it hides every page; StartVersionCheck and the
		/// terms retry use it.
		/// </summary>
		None,
		Logo,
		Movie,
		VersionNotice,
		Inherit,
		Title,
		PreAccount,
		Auth,
		AuthConfirm,
		AuthResetSelect,
		AuthResetConfirm,
		TitleAppQuit,
		Connecting,
		NetworkError,
		ConfirmEula,
		ShowEula,
		EnterName,
		DeviceSize,
		Manifest,
		Download,
		OpeningStoryEvent,
		Registered,
		ToHome,
		ToMain,
		GenericDialog,
		GenericConfirmDialog,
		DeleteCache,
		/// <summary>
		/// The no-jump value of startTransitMode; no page belongs to it.
		/// </summary>
		Startup,
	}

	//------------------

	[Serializable]
	public class PageCommonBg : PageBase
	{
		bool enabled = false;

		/// <summary>
		/// The shared background belongs to every mode except the six listed.
		/// </summary>
		public override bool isOnBootTransitMode( BootTransitMode transitMode )
		{
			return ( transitMode != BootTransitMode.None			 &&
					 transitMode != BootTransitMode.Logo				 &&
				     transitMode != BootTransitMode.ShowEula			 &&
				     transitMode != BootTransitMode.Movie				 &&
				     transitMode != BootTransitMode.Connecting			 &&
			         transitMode != BootTransitMode.NetworkError        );
		}

		public override void Init()
		{
			base.Init();
			enabled = false;
		}

		/// <summary>
		/// Unlike the base Update this only switches on: once shown, isOn stays true and the
		/// background remains through later modes, with its tweens started only the first time.
		/// </summary>
		public override void Update()
		{
			bool newIsOn = UpdateIsOnChanged();
			if ( isOnChanged ) {
				if ( newIsOn ) {
					isOn = newIsOn;
					if ( !enabled ) {
						foreach ( Tween t in tweens ) {
							t.isOn = true;
						}
					}
					enabled = true;
				}
			}
		}
	}

	//------------------

	[Serializable]
	public class PageLogo : PageBase
	{
		/// <summary>
		/// Phases run FadeOut, Keep, FadeIn; each indexes its duration in WAIT_TIME, and Max is
		/// only the value past FadeIn.
		/// </summary>
		enum Phase
		{
			FadeOut,
			Keep,
			FadeIn,
			Max
		}

		const int					MAX_PHASE	= 3;
		/// <summary>
		/// Seconds per phase: 0.5 while the panel alpha rises, 3 held, 0.5 while it falls, so about
		/// 4 seconds per logo.
		/// </summary>
		readonly static float[]		WAIT_TIME	= new float[]{ 0.5f, 3.0f, 0.5f };

		[Serializable]
		public class DataPageLogo
		{
			public List<UIWidget>	widgets	= new List<UIWidget>();
		}

		/// <summary>
		/// One entry per logo; each entry's widgets are shown only while page equals its index.
		/// </summary>
		public List<DataPageLogo>	logoList	= new List<DataPageLogo>();
		public UIPanel				alphaPanel	= null;
		public InternalTimer		internalTimer;
		public BoxCollider			skipCollider = null;

		/// <summary>
		/// Index of the logo shown; a value equal to logoList.Count means all logos are done.
		/// </summary>
		private int				page			= 0;
		private Phase			currentPhase	= Phase.FadeOut;

		public override bool isOnBootTransitMode( BootTransitMode transitMode )
		{
			return transitMode == BootTransitMode.Logo;
		}

		public override void Init()
		{
			base.Init();
			// The panel starts transparent and the skip collider off, so nothing shows or takes
			// taps until Logo mode is entered.
			alphaPanel.alpha = 0.0f;
			skipCollider.enabled = false;
		}

		public override void OnEnter()
		{
			SetPage( 0 );
			skipCollider.enabled = true;
		}

		public override void OnExit()
		{
			skipCollider.enabled = false;
		}

		/// <summary>
		/// Starts a logo from scratch: first phase, timer reset, alpha 0.
		/// </summary>
		void SetPage( int page )
		{
			this.page = page;
			this.currentPhase = Phase.FadeOut;
			this.internalTimer.Reset();
			this.alphaPanel.alpha = 0.0f;
			UpdateLogoPage();
		}

		/// <summary>
		/// In any phase but FadeOut a tap moves on to the next logo; during FadeOut it only skips
		/// the rise. Past the last logo it sets FadeIn with the timer at that phase's duration and
		/// alpha 0; otherwise the logo shows at full alpha in Keep. Example with two logos, page 0
		/// in Keep: page becomes 1 and the second logo shows fully.
		/// </summary>
		public void SkipPage()
		{
			if (IsEndPage()) {
				return;
			}

			// フェードアウト中でなければページ送りを行う
			if (currentPhase != Phase.FadeOut) {
				page += 1;
				UpdateLogoPage();
			}

			if (IsEndPage()) {
				currentPhase = Phase.FadeIn;
				internalTimer.Timer = WAIT_TIME[(int)currentPhase];
				alphaPanel.alpha = 0.0f;
			} else {
				currentPhase = Phase.Keep;
				internalTimer.Reset();
				alphaPanel.alpha = 1.0f;
			}
		}

		/// <summary>
		/// Enables only the widgets of the current index; with page past the end, every logo is
		/// hidden.
		/// </summary>
		void UpdateLogoPage()
		{
			for ( int i = 0; i < logoList.Count; ++i ) {
				bool showPage = i == page;
				foreach ( UIWidget w in logoList[i].widgets ) {
					w.enabled = showPage;
				}
			}
		}

		bool IsEndPage()
		{
			return page >= logoList.Count;
		}

		public override void Update()
		{
			base.Update();

			// Run starts once on each switch to on, through EventTask on the manager.
			if ( isOnChanged ) {
				if ( isOn ) {
					bm.EventTask( Run );
				}
			}
		}

		IEnumerator Run()
		{
			// A half-second pause before the first logo starts.
			yield return new WaitForSeconds( 0.5f );

			while ( true ) {
				internalTimer.Update();

				// Progress through the current phase's duration as returned by the timer, capped
				// at 1.
				float rate = Mathf.Min( 1.0f, internalTimer.GetRateTime( WAIT_TIME[(int)currentPhase] ) );

				// Alpha rises during FadeOut and falls during FadeIn; Keep leaves it at its last
				// value.
				switch ( currentPhase ) {
					case Phase.FadeOut: alphaPanel.alpha = rate; break;
					case Phase.FadeIn : alphaPanel.alpha = 1.0f - rate; break;
				}

				if ( rate >= 1.0f ) {
					// Moving past FadeIn starts the next logo; otherwise only the timer restarts
					// for the next phase.
					currentPhase++;
					if ( currentPhase > Phase.FadeIn ) {
						SetPage( ++page );
						if ( IsEndPage() ) {
							EulaUpdate();
							break;
						}
					}
					else {
						internalTimer.Reset();
					}
				}
				yield return null;
			}
		}

		/// <summary>
		/// Fills the confirm labels, then chooses the next step: ConfirmEula with the boot BGM if
		/// the rule agreement is not saved, the movie step otherwise.
		/// </summary>
		void EulaUpdate()
		{
			//ユーザー情報更新ラベル
			bm.NeedConfirmLabel.text = bm.go.homeStringList.GetString( BootEnum.ConfirmLabel );

			bm.NeedConfirmTitle = bm.go.homeStringList.GetString( BootEnum.Title_UpdateConfirm );
			bm.NeedConfirmBody = bm.go.homeStringList.GetString( BootEnum.Mes_UpdateConfirmBody );

			//ポリシー表記ラベル
			bm.policyLabel.text = bm.go.homeStringList.GetString( BootEnum.Title_PolicyButton );

			if ( !GlobalObject.instance.playerInfo.isAgreeConfirmRule ) {
				bm.TransitTo( BootTransitMode.ConfirmEula );
				bm.go.PlayBgm( "boot", 0.0f );
			}
			else {
				bm.TransitTo( BootTransitMode.Movie );
			}
		}
	}

	//------------------

	[Serializable]
	public class PageMovie : PageBase
	{
		/// <summary>
		/// Frames to wait in Movie mode before a playback attempt, measured on bm.modeFrame.
		/// </summary>
		const int timeMovieStartDelay = 30;
		const int timeMovieFinishDelay = 60;

		/// <summary>
		/// Below zero until a playback attempt is made, then the modeFrame of that attempt.
		/// </summary>
		int movieIsDone = -1;

		public override bool isOnBootTransitMode( BootTransitMode transitMode )
		{
			return transitMode == BootTransitMode.Movie;
		}

		public override void Update()
		{
			base.Update();

			if ( isOn && ( bm.modeFrame > timeMovieStartDelay ) ) {
				if ( movieIsDone <  0 ) {
					bool isMovieError = true;

					if ( CheckPlayMovie() ) {
						// Playback is tried only when CheckPlayMovie allows it; otherwise
						// isMovieError stays true and the attempt is recorded at once.
						isMovieError = Handheld.PlayFullScreenMovie( "hh_op.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit );
					}

					if ( isMovieError ) {
						movieIsDone = bm.modeFrame;
					}
				}
				else if ( movieIsDone + timeMovieFinishDelay > bm.modeFrame ) {
					TransitToNext();
					bm.go.PlayBgm( "boot", 0.0f );
				}
			}
		}

		public override void OnExit()
		{
		}

		/// <summary>
		/// Clears the selected object, touches and input axes so the input that skipped the movie
		/// does not reach Title, and moves on only while the movie page is current.
		/// </summary>
		public void TransitToNext()
		{
			UICamera.selectedObject = null;
			UICamera.RemoveTouch();
			Input.ResetInputAxes();
			if ( isOn ) {
				bm.TransitTo( BootTransitMode.Title );
			}
		}

		bool CheckPlayMovie()
		{
			return false;
		}
	}

	//-----------------------

	[Serializable]
	public class PageConnecting : PageBase
	{
		/// <summary>
		/// Each value selects both the request started in ConnectByType and, when no callback is
		/// passed, the default handlers in ApplyDefault.
		/// </summary>
		public enum Type
		{
			StartUp,
			SignUp,
			NameCheck,
			Eula,
			CheckInherit,
			LoginInherit,
			PreUserData,
			PreAccount,
			PreAuth,
			Auth,
			UserBackUpdata,
			AuthResetSelect,
			AuthInheritDataSelect,
			AssetValidator,
			AssetInfo,
			AssetManifest,
			CreateToken ,
			DungeonSneak ,
		}

		public Type type { get; private set; }
		/// <summary>
		/// Queue of request coroutines stepped by Update; only the head runs, so requests run
		/// strictly one after another.
		/// </summary>
		Queue<IEnumerator> taskStack = new Queue<IEnumerator>();

		private Action onSuccess;
		private Action onError;

		/// <summary>
		/// Stores type and callbacks in fields, fills missing callbacks, shows the connecting page
		/// and queues a request. The queued coroutine reads type and the callbacks when it runs, so
		/// a later Open before it starts changes what it does.
		/// </summary>
		public void Open( Type type, Action onSuccess, Action onError )
		{
			this.type = type;
			this.onSuccess = onSuccess;
			this.onError = onError;
			ApplyDefault();
			bm.TransitTo( BootTransitMode.Connecting );
			this.Connect();
		}

		/// <summary>
		/// Repeats the last type with the same callbacks; error handlers store this as retryTask.
		/// </summary>
		public void Retry()
		{
			bm.TransitTo( BootTransitMode.Connecting );
			this.Connect();
		}

		/// <summary>
		/// Only null callbacks are replaced, so a caller's own handler wins; types with no case
		/// here keep null.
		/// </summary>
		void ApplyDefault()
		{
			if ( onSuccess == null ) {
				switch ( type ) {
				// OnSuccess
				case Type.StartUp			: onSuccess = StartUpSuccess; break;
				case Type.SignUp			: onSuccess = SignUpOnSuccess; break;
				case Type.Eula				: onSuccess = EulaSuccess; break;
				case Type.NameCheck			: onSuccess = NameCheckOnSuccess;break;
				case Type.AssetValidator	: onSuccess = AssetValidatorOnSuccess; break;
				case Type.AssetManifest		: onSuccess = AssetManifestOnSuccess; break;
				case Type.AssetInfo			: onSuccess = AssetInfoOnSuccess; break;
				case Type.CreateToken		: onSuccess = CreateTokenOnSuccess; break;
				case Type.DungeonSneak		: onSuccess = DungeonSneakOnSuccess; break;
				}
			}

			if ( onError == null ) {
				switch ( type ) {
				// OnError
				case Type.StartUp			: onError = StartUpOnError; break;
				case Type.SignUp			: onError = SignUpOnError; break;
				case Type.Eula				: onError = EulaOnError; break;
				case Type.NameCheck			: onError = NameCheckOnError;break;
				case Type.PreUserData		:
				case Type.PreAccount		:
				case Type.PreAuth			:
				case Type.Auth				:
				case Type.UserBackUpdata	:
				case Type.AuthResetSelect	:
				case Type.AuthInheritDataSelect	:
					onError = AuthOnError; break;
				case Type.AssetValidator	: onError = AssetValidatorOnError; break;
				case Type.AssetInfo			: onError = AssetInfoOnError; break;
				case Type.AssetManifest		: onError = AssetManifestOnError; break;
				case Type.CreateToken		: onError = CreateTokenOnError; break;
				case Type.DungeonSneak		: onError = DungeonSneakOnError; break;
				}
			}
		}

			// SignUpOnSuccess
		void SignUpOnSuccess()
		{
			// After sign-up the Auth request runs, which leads to StartLogin.
			bm.StartAuth();
		}

			// SignUpOnError
		void SignUpOnError()
		{
			NetworkError( bm.go.net, new BootFailedMessage() );
		}

			// StartUpOnSuccess
		void StartUpSuccess()
		{
			// The stored resource version is updated and saved only when the server sends info
			// with a different value.
			if ( bm.go.net.resStartUp.info != null ) {
				if ( bm.go.net.resStartUp.info.rver != bm.go.playerInfo.version ) {
					bm.go.playerInfo.version = bm.go.net.resStartUp.info.rver;
					bm.go.playerInfo.Save();
				}
			}
			bm.TransitTo( BootTransitMode.Logo );
		}

			// StartUpOnError
		void StartUpOnError()
		{
			// OK on the error page repeats the StartUp request.
			bm.retryTask = this.Retry;
			NetworkError( bm.go.net, new BootFailedMessage( bm.go.homeStringList.GetString( BootEnum.Title_CommunicationError )
															,bm.go.net.errorMessage ) );
		}

		/// <summary>
		/// Picks confirm or update-confirm wording from the saved agreement, then compares the
		/// saved update stamp with the server's: a mismatch shows the terms with their text, a
		/// match goes to the movie step if agreed or to Title with BGM otherwise. Missing terms
		/// text is handled as an error.
		/// </summary>
		void EulaSuccess()
		{
			AppNet.Phase phase = AppNet.Phase.Eula;

			if ( !bm.go.playerInfo.isAgreeEula() ) {
				bm.NeedConfirmLabel.text = bm.go.homeStringList.GetString( BootEnum.ConfirmLabel );

				bm.NeedConfirmTitle = bm.go.homeStringList.GetString( BootEnum.Title_NeedConfirm );
				bm.NeedConfirmBody = bm.go.homeStringList.GetString( BootEnum.Mes_NeedConfirm );
			}
			else {
				bm.NeedConfirmLabel.text = bm.go.homeStringList.GetString( BootEnum.ConfirmUpdateLabel );

				bm.NeedConfirmTitle = bm.go.homeStringList.GetString( BootEnum.Title_UpdateConfirm );
				bm.NeedConfirmBody = bm.go.homeStringList.GetString( BootEnum.Mes_UpdateConfirmBody );
			}

			if ( bm.go.net.eText[ phase ] == null ) {
				EulaOnError();
				return;
			}

			if ( bm.go.playerInfo.lastEulaUpdate != bm.go.net.eText[ phase ].update ) {
				bm.TransitTo( BootTransitMode.ConfirmEula );

				// phase is fixed to Eula above, so the title and a blank line always come before
				// the body.
				string preTitle = phase != AppNet.Phase.Eula ?
								  string.Empty :
								  bm.go.net.eText[ phase ].title + "\n\n";
				EulaManager.Instance.SetEulaLabel( preTitle + bm.go.net.eText[ phase ].body, phase );
				bm.go.PlayBgm( "boot", 0.0f );
			}
			else {
				if ( GlobalObject.instance.playerInfo.isAgreeEula() ) {
					bm.TransitTo( BootTransitMode.Movie );
				}
				else {
					bm.TransitTo( BootTransitMode.Title );

					bm.go.PlayBgm( "boot", 0.0f );
				}
			}
		}

		void EulaOnError()
		{
			// The retry hides all pages with None and queues the same request again without
			// changing type.
			bm.retryTask = () => {
				bm.TransitTo( BootTransitMode.None );
				this.Connect();
			};

			string mes = bm.go.homeStringList.GetString( BootEnum.Mes_CommunicationFailure );

			// The raw error text is appended only for a JSON deserialise failure.
			if ( bm.go.net.CheckError( AppNet.ReturnCode.JsonDeserializeError ) ) {
				mes += bm.go.net.errorMessage;
			}

			NetworkError( bm.go.net, new BootFailedMessage( bm.go.homeStringList.GetString( BootEnum.Mes_CertificationFailed ),
			                                                mes ) );
		}
		
		void NameCheckOnSuccess()
		{
			AppNet net = bm.go.net;
			ResNameCheck res_name_check = net.resNameCheck;

			// The AppNet lock is released before the result is handled; TaskNet clears it again
			// when it ends.
			net.lockAppNet = null;

			// Result 101 shows the prohibited-name dialog and returns to name entry; any other
			// result proceeds to sign-up.
			if ( res_name_check.res == 101 ) {
				bm.page.genericDialog.Open( BootTransitMode.EnterName, 
				                            bm.go.homeStringList.GetString( BootEnum.Title_ProhibitionError ),
				                            bm.go.homeStringList.GetString( BootEnum.Mes_ProhibitionError ) );
			}
			else {
				bm.NameApplySaccess();
			}
		}
		
		void NameCheckOnError()
		{
			bm.page.genericDialog.Open( BootTransitMode.EnterName, 
			                            bm.go.homeStringList.GetString( BootEnum.Title_CommunicationError ),
			                            bm.go.homeStringList.GetString( BootEnum.Mes_ServerNotConnected ) );
		}

		void AuthOnError()
		{
			string ErrorConnecting = bm.go.homeStringList.GetString( HomeGenericDialogEnum.Mes_ErrorConnecting ) + "\\n[FFFFFF]" + bm.go.net.errorMessage;
			NetworkError( bm.go.net, new BootFailedMessage( bm.go.homeStringList.GetString( BootEnum.Title_CommunicationError ),
			                                                ErrorConnecting ) );
		}
			// CreateTokenOnSuccess
		void CreateTokenOnSuccess()
		{
			// Opening from inside a success handler queues DungeonSneak behind the request that is
			// finishing, which Update steps right after it ends.
			Open( Type.DungeonSneak, null, null );
		}

			// CreateTokenOnError
		void CreateTokenOnError()
		{
			bm.retryTask = this.Retry;
			NetworkError( bm.go.net, new BootFailedMessage( bm.go.homeStringList.GetString( BootEnum.Title_CommunicationError )
															,bm.go.net.errorMessage ) );
		}

			// DungeonSneakOnSuccess
		void DungeonSneakOnSuccess()
		{
			if ( bm.CheckSneakDungeon() ) {
				bm.StartComebackDungeon();
			} else {
				bm.StartComebackHome();
			}
		}

			// DungeonSneakOnError
		void DungeonSneakOnError()
		{
			bm.retryTask = this.Retry;
			NetworkError( bm.go.net, new BootFailedMessage( bm.go.homeStringList.GetString( BootEnum.Title_CommunicationError )
															,bm.go.net.errorMessage ) );
		}

		/// <summary>
		/// Validator success and asset info success both continue with the manifest download.
		/// </summary>
		void AssetValidatorOnSuccess()
		{
			bm.page.manifest.Open();
		}
		
		void AssetValidatorOnError()
		{
			bm.retryTask = this.Retry;
			NetworkError( bm.go.net, new BootFailedMessage( bm.go.homeStringList.GetString( BootEnum.Title_CommunicationError )
															,bm.go.net.errorMessage ) );
		}

		void AssetInfoOnSuccess()
		{
			bm.page.manifest.Open();
		}
		
		void AssetInfoOnError()
		{
			bm.retryTask = this.Retry;
			NetworkError( bm.go.net, new BootFailedMessage( bm.go.homeStringList.GetString( BootEnum.Title_CommunicationError )
															,bm.go.net.errorMessage ) );
		}

		void AssetManifestOnSuccess()
		{
			bm.page.manifest.ConnectStart();
		}
		
		void AssetManifestOnError()
		{
			bm.retryTask = this.Retry;
			NetworkError( bm.go.net, new BootFailedMessage( bm.go.homeStringList.GetString( BootEnum.Title_CommunicationError )
															,bm.go.net.errorMessage ) );
		}

		public override bool isOnBootTransitMode( BootTransitMode transitMode )
		{
			return transitMode == BootTransitMode.Connecting;
		}

		public override void OnEnter()
		{
			base.OnEnter();
		}

		/// <summary>
		/// Queues rather than starts; Update steps the coroutine.
		/// </summary>
		void Connect()
		{
			taskStack.Enqueue( TaskNet() );
		}

		/// <summary>
		/// When the additive version-check scene's SceneConnect exists, its labels get the text;
		/// otherwise the error page formats it with its ApplicationError template. The lock is
		/// released and the error mode shown in both cases.
		/// </summary>
		void NetworkError( AppNet net, BootFailedMessage _failedMessage )
		{
			SceneConnect sc = !Singleton<SceneConnect>.IsExist() ? null : Singleton<SceneConnect>.Instance;

			net.lockAppNet = null;

			if ( sc == null ) {
				bm.page.networkError.Apply( PageNetworkError.Mode.ApplicationError, new object[]{ _failedMessage.tilte }, new object[]{ _failedMessage.body } );
			}
			else {
				sc.NetworkErrorTitle.text = _failedMessage.tilte;
				sc.NetworkErrorBody.text = _failedMessage.body;
			}

			bm.TransitTo( BootTransitMode.NetworkError );
		}

		/// <summary>
		/// Shows a system dialog type instead of text.
		/// </summary>
		void SystemError( AppNet net, TransitDialog.Type type)
		{
			bm.page.networkError.Apply(type);
			bm.TransitTo( BootTransitMode.NetworkError );
		}

		/// <summary>
		/// Waits for any other holder of the AppNet lock, starts the request for the current type,
		/// holds the lock with a new token, waits for the request and its phase to settle, then
		/// calls onSuccess or an error path; the lock is cleared at the end.
		/// </summary>
		IEnumerator TaskNet()
		{
			AppNet net = bm.go.net;
			object lockObj = new LockObj( type, this );
			while ( net.lockAppNet != null ) {
				yield return null;
			}

			ConnectByType();

			net.lockAppNet = lockObj;
			while ( !net.isDone ) {
				yield return null;
			}

			// After isDone, the phase must also reach Finished or Error before the result is read.
			while ( net.phase != AppNet.Phase.Finished && net.phase != AppNet.Phase.Error ) {
				yield return null;
			}

			if ( net.phase != AppNet.Phase.Error ) {
				onSuccess();
			}
			else {
				// エラー処理
				switch ( ( AppNet.ReturnCode )net.resErrorCode) {
					case AppNet.ReturnCode.VersionMismatch:
						SystemError( net, TransitDialog.Type.VersionUp );
						break;
					case AppNet.ReturnCode.Maintenance :
						SystemError( net, TransitDialog.Type.Maintenance );
						break;
					case AppNet.ReturnCode.InheritBan :
						SystemError( net, TransitDialog.Type.InheritBan );
						break;
					case AppNet.ReturnCode.NotWorkJalriviaId :
						SystemError( net, TransitDialog.Type.JalriviaId );
						break;
					case AppNet.ReturnCode.AccountBan :
						SystemError( net, TransitDialog.Type.AccBan );
						break;
					default :
						onError();
						break;
				}
			}
			// 終了の処理
			net.lockAppNet = null;
		}

		void ConnectByType()
		{
			AppNet net = bm.go.net;

			switch ( type ) {
				case Type.StartUp			: net.StartStartUp(); break;

				case Type.Eula				: net.StartEula( AppNet.Phase.Eula ); break;

				case Type.NameCheck			: net.StartUserNameCheck(); break;

				case Type.SignUp            : net.StartSignUp(); break;	

				case Type.CheckInherit      : net.StartCheckInherit(); break;

				case Type.LoginInherit      : net.StartLoginInherit(); break;

				case Type.PreUserData       : net.StartPreUserData( bm.go.playerInfo.userId ); break;

				case Type.PreAccount		: net.StartPreAccount( bm.go.authckey ); break;

				case Type.PreAuth			: net.StartPreAuth( bm.go.playerInfo.userId, bm.go.authckey ); break;

				case Type.Auth				: net.StartAuth(); break;

				case Type.UserBackUpdata    : net.StartUserBackUpData(); break;

				case Type.AuthResetSelect	: net.StartResetSelectData(); break;

				case Type.AuthInheritDataSelect	: net.StartInheritDataSelect(); break;

				// The validator asks for asset info with 0, while AssetInfo sends the integrity
				// value from GetUtc.
				case Type.AssetValidator    : net.StartInfoAssets(0); break;

				case Type.AssetInfo         : net.StartInfoAssets( bm.page.download.GetUtc() ); break;

				case Type.CreateToken		: net.StartDungeonToken( 0 ); break;

				case Type.DungeonSneak		: net.StartDungeonSneak( bm.go.dungeonIndex, bm.go.stageIndex, -1 ); break;
			}
		}

		/// <summary>
		/// Unlike the base class, tweens switch through SetOn. The task queue is then drained:
		/// finished coroutines are removed and the next one stepped in the same frame, stopping at
		/// the first that is still running.
		/// </summary>
		public override void Update()
		{
			bool newIsOn = isOnBootTransitMode( bm.transitMode );
			isOnChanged = ( isOn != newIsOn );
			if ( isOnChanged ) {
				isOn = newIsOn;
				SetOn( isOn );
			}
			while ( taskStack.Count > 0 ) {
				if ( !taskStack.Peek().MoveNext() ) {
					taskStack.Dequeue();
				}
				else {
					break;
				}
			}
		}

		public void SetOn( bool isOn )
		{
			foreach ( Tween t in tweens ) {
				t.isOn = isOn;
			}
		}
	}

	

	[Serializable]
	public class PageNetworkError : PageBase
	{
		/// <summary>
		/// Inspector-edited text per mode; title and message are format strings filled by Apply.
		/// </summary>
		[Serializable]
		public class Template
		{
			public Mode mode;
			public string title;
			public string message;
		}

		public enum Mode
		{
			NameCheck,
			ApplicationError,
			Download,
		}

		[SerializeField]
		List<Template>		templates;

		public UILabel			titleLabel;
		public UILabel			messageLabel;

		public BootTransitMode	returnTo;

		public override bool isOnBootTransitMode( BootTransitMode transitMode )
		{
			return transitMode == BootTransitMode.NetworkError;
		}
		/// <summary>
		/// Uses the first template whose mode matches; with none, the generic connection error
		/// strings are used and the parameters ignored. Example: a title template "{0}" with params
		/// [text] yields that text.
		/// </summary>
		public void Apply( Mode mode, object[] titleStringFormatParams, object[] messageStringFormatParams )
		{
			Template temp = templates.Find( 
			                               (t) => {
													   return t.mode == mode;
												   }
			                               );
			string title = string.Empty;
			string message = string.Empty;
			if ( temp != null ) {
				title = string.Format( temp.title, titleStringFormatParams );
				message = string.Format( temp.message, messageStringFormatParams );
			}
			else {
				title = bm.go.homeStringList.GetString( HomeGenericDialogEnum.Title_ErrorConnecting );
				message = bm.go.homeStringList.GetString( HomeGenericDialogEnum.Mes_ErrorConnecting );
			}

			bm.transitDialog.Open( bm, title, message );
		}

		/// <summary>
		/// While the page is current, the back key plays the back sound and is forwarded to the
		/// dialog.
		/// </summary>
		public override void Update()
		{
			base.Update();

			if ( !isOn ) {
				return;
			}

			if ( CheckInputBackKey() ) {
				GlobalObject.instance.PlaySe( SeName.button_back );
				bm.transitDialog.OnInputBackKey();
			}
		}

		public void Apply( TransitDialog.Type type )
		{
			bm.transitDialog.Open( bm, type );
		}

		public void Close()
		{
			bm.transitDialog.Close();
		}
	}

	//------------------

	[Serializable]
	public class PageToHome : PageBase
	{
		AsyncOperation aop = null;

		public override bool isOnBootTransitMode( BootTransitMode transitMode )
		{
			return transitMode == BootTransitMode.ToHome;
		}

		public override void Update()
		{
			base.Update();
		}

		public override void OnEnter()
		{
			this.bm.StartCoroutine( TaskOnEnter() );
		}

		/// <summary>
		/// Starts the loading panel and, if needed, the game data load, sets the fade target, loads
		/// Home with activation held back, and releases it only after fadeAlpha reaches 1 and the
		/// global mode is set for Home.
		/// </summary>
		IEnumerator TaskOnEnter()
		{
			LoadingPanel.Instance.StartLoading();

			if ( !bm.go.isLoadGameDataStarted ) {
				bm.go.StartLoadGameData();

				while ( !bm.go.isLoadGameDataFinished )
					yield return null;
			}

			bm.fadeTarget = 1.0f;

			aop = Application.LoadLevelAsync( "Home" );
			if(aop != null)
				aop.allowSceneActivation = false;
			while ( bm.fadeAlpha < 1.0f ) {
				yield return null;
			}
			GlobalObject.instance.SetTransitModeToHome();
			if(aop != null)
				aop.allowSceneActivation = true;
		}
	}

	//------------------

	[Serializable]
	public class PageToMain : PageBase
	{
		AsyncOperation aop = null;

		public override bool isOnBootTransitMode( BootTransitMode transitMode )
		{
			return transitMode == BootTransitMode.ToMain;
		}

		public override void Update()
		{
			base.Update();
		}

		public override void OnEnter()
		{
			bm.StartCoroutine( TaskOnEnter() );
		}

		/// <summary>
		/// A saved battle milestone restores the dungeon position and hash; otherwise a reserved
		/// dungeon supplies a prologue story, may save a home milestone, and is cleared.
		/// </summary>
		IEnumerator TaskOnEnter()
		{
			LoadingPanel.Instance.StartLoading();

			if ( !bm.go.isLoadGameDataStarted ) {
				bm.go.StartLoadGameData();

				while ( !bm.go.isLoadGameDataFinished )
					yield return null;
			}

			GlobalObject go = GlobalObject.instance;

			int storyId = -1;

			if ( go.IsExistBattleMilestone() ) {
				BattleMilestone _bm = go.battleMilestone;

				go.dungeonTypeIndex = _bm.dungeonTypeIndex;
				go.dungeonIndex		= _bm.dungeonIndex;
				go.stageIndex		= _bm.stageIndex;
				go.enemySetIds		= _bm.enemySetIds;
				go.net.hash				= _bm.hash;
			}
			else if ( go.CheckReserveDungeon() ) {
				StageInfo info = go.GetReserveDungeon();
				if ( go.CheckSaveBattleMilestone() ) {
					BattleMilestone.SaveHomeMilestone( info.prologueEventId );
				}
				storyId = info.prologueEventId;
				go.ClearReserveDungeon();
			}

			bm.fadeTarget = 1.0f;

			// With a story, the scene change is left to the story event controller, which is given
			// Main as its target; without one, Main is loaded like Home.
			if ( storyId >= 0 ) {
				while ( bm.fadeAlpha < 1.0f ) {
					yield return null;
				}
				bm.go.storyEventControler.StartEvent( storyId, StoryEvent.ResourceType.Mission, "Main", StoryEventController.Scene.Boot, true );
			}
			else {
				aop = Application.LoadLevelAsync( "Main" );
				if(aop != null)
					aop.allowSceneActivation = false;
				while ( bm.fadeAlpha < 1.0f ) {
					yield return null;
				}
				GlobalObject.instance.SetTransitModeToHome();
				if(aop != null)
					aop.allowSceneActivation = true;
			}
		}
	} 

	//------------------

	[Serializable]
	public class PageInherit : PageBase
	{
		public Tween			mainTween;

		public override bool isOnBootTransitMode( BootTransitMode transitMode )
		{
			return transitMode == BootTransitMode.Inherit;
		}

		/// <summary>
		/// Transitions first, then sends the event, so the inherit dialog is driven while its page
		/// is current.
		/// </summary>
		public void Open( InheritManager.eInheritEvent ev = InheritManager.eInheritEvent.Init )
		{
			bm.TransitTo( BootTransitMode.Inherit );

			bm.inheritManager.dialogEvent( ev );
		}

		public void Open(InheritManager.eInheritEvent ev, string title, string body)
		{
			bm.TransitTo( BootTransitMode.Inherit );

			bm.inheritManager.dialogEvent( ev, title, body);
		}

		/// <summary>
		/// Closes the dialog with Back, then opens the connecting page with the given callbacks.
		/// </summary>
		public void Connect( BootManager.PageConnecting.Type type, Action onSuccess, Action onError )
		{
			bm.inheritManager.dialogEvent( InheritManager.eInheritEvent.Back );
			bm.page.connecting.Open( type, onSuccess, onError );
		}

		/// <summary>
		/// The inherit manager is initialised before the base Init collects the page's tweens.
		/// </summary>
		public override void Init()
		{
			bm.inheritManager.Init();

			base.Init();
		}

		public override void Update()
		{
			base.Update();

			if ( !isOn ) {
				return;
			}

			// The back key is ignored until UpdateTweenCount reports true.
			if ( !bm.inheritManager.UpdateTweenCount() ) {
				return;
			}

			if ( !CheckInputBackKey() ) {
				return;
			}

			// Maps the back key by the dialog's current event; events not listed return before the
			// back sound plays.
			switch ( bm.inheritManager.GetEvent() ) {
				case InheritManager.eInheritEvent.Init		:
					bm.OnPressTransferCloseWarning();
					break;
				case InheritManager.eInheritEvent.Top		:
					bm.OnPressInheritTitleBack();
					break;
				case InheritManager.eInheritEvent.Confirm	:
					bm.OnPressUserInheritNo();
					break;
				case InheritManager.eInheritEvent.Success	:
					bm.OnPressUserInheritReturn();
					break;
				case InheritManager.eInheritEvent.Failed	:
					bm.OnPressInheritTitleBack();
					break;
				default :
					return;
			}
			GlobalObject.instance.PlaySe( SeName.button_back );
		}
	}

	//------------------

	[Serializable]
	public class PageAuthConfirm : PageBase
	{
		public override bool isOnBootTransitMode( BootTransitMode transitMode )
		{
			return transitMode == BootTransitMode.AuthConfirm;
		}

		public override void Init()
		{
			base.Init();

		}

		public override void OnEnter()
		{

		}

		/// <summary>
		/// The back key answers No, returning to Title.
		/// </summary>
		public override void Update()
		{
			base.Update();

			if ( !isOn ) {
				return;
			}

			if ( CheckInputBackKey() ) {
				GlobalObject.instance.PlaySe( SeName.button_back );
				bm.OnAuthConfirmNo();
			}
		}
	}

	//------------------

	[Serializable]
	public class PageAuthResetSelect : PageBase
	{
		/// <summary>
		/// None marks no slot chosen; OnEnter resets to it each time the page opens.
		/// </summary>
		public enum eResetSelect
		{
			None = -1,
			local = 0,
			server,
		}
#pragma warning disable 0649		// disable warning of unassigned member

		public UILabel lrank;
		public UILabel lname;
		public UILabel lmodel;

		public UILabel srank;
		public UILabel sname;
		public UILabel smodel;

		public eResetSelect slotId = eResetSelect.None;

#pragma warning restore 0649

		public override bool isOnBootTransitMode( BootTransitMode transitMode )
		{
			return transitMode == BootTransitMode.AuthResetSelect;
		}

		public override void Init()
		{
			base.Init();
		}

		/// <summary>
		/// Shows both users each time the page opens; a missing user leaves its labels as they
		/// were.
		/// </summary>
		public override void OnEnter()
		{
			slotId = eResetSelect.None;
			setResetSelectName( bm.go.local, bm.go.server );
		}

		public override void Update()
		{
			base.Update();

			if ( !isOn ) {
				return;
			}

			if ( CheckInputBackKey() ) {
				GlobalObject.instance.PlaySe( SeName.button_back );
				bm.OnPressSelectBack();
			}
		}
		
		/// <summary>
		/// Returns the user for the chosen slot, or null when none is chosen; PageAuthResetConfirm
		/// returns to Title on null.
		/// </summary>
		public ResResetSelectData.User getUserData()
		{
			switch ( bm.page.pageAuthResetSelect.slotId ) {
				case eResetSelect.local	: return bm.go.local;
				case eResetSelect.server: return bm.go.server;
				default					: return null;
			}
		}

		/// <summary>
		/// The model line is the format string followed by the model, joined rather than formatted.
		/// </summary>
		void setResetSelectName( ResResetSelectData.User local, ResResetSelectData.User server)
		{
			string format = GlobalObject.instance.homeStringList.GetString( BootEnum.Mes_ModelName );

			if ( local != null ) {
				lrank.text = "RANK : " + local.rank;
				lname.text = local.name;
				lmodel.text = format + local.model;

			}

			if ( server != null ) {
				srank.text = "RANK : " + server.rank;
				sname.text = server.name;
				smodel.text = format + server.model;
			}
		}
	}

	//------------------

	[Serializable]
	public class PageAuthResetConfirm : PageBase
	{
#pragma warning disable 0649		// disable warning of unassigned member

		public UILabel Message;

#pragma warning restore 0649

		public override bool isOnBootTransitMode( BootTransitMode transitMode )
		{
			return transitMode == BootTransitMode.AuthResetConfirm;
		}

		public override void Init()
		{
			base.Init();
		}

		/// <summary>
		/// Reads the slot chosen on the select page; a Title request from here is queued and
		/// applied after this OnEnter.
		/// </summary>
		public override void OnEnter()
		{
			setSelectUserParam( bm.page.pageAuthResetSelect.getUserData() );
		}

		public override void Update()
		{
			base.Update();

			if ( !isOn ) {
				return;
			}

			if ( CheckInputBackKey() ) {
				GlobalObject.instance.PlaySe( SeName.button_back );
				bm.OnPressResetNo();
			}
		}

		void setSelectUserParam( ResResetSelectData.User user )
		{
			if ( user != null ) {
				// The name fills the first placeholder of the confirm message.
				string mes = string.Format( GlobalObject.instance.homeStringList.GetString( BootEnum.Mes_ResetSelectConfirm ), user.name );
				Message.text = mes;
			}
			else {		// ユーザー情報が空の時はタイトル画面に戻る
				bm.TransitTo( BootTransitMode.Title );
			}
		}
	}

	//------------------

	[Serializable]
	public class PageAuth : PageBase
	{
		public enum eConsumeType
		{
			None,
			Exist,
			Create,
		}

#pragma warning disable 0649		// disable warning of unassigned member

		public bool checkLocalData;

#pragma warning restore 0649

		public override bool isOnBootTransitMode( BootTransitMode transitMode )
		{
			return transitMode == BootTransitMode.Auth;
		}

		public override void Init()
		{
			base.Init();
		}

		public override void OnEnter()
		{
			PageLoad();
		}
	
		/// <summary>
		/// Checks net.authckey: without one, retryTask points at retryAuth before the auth confirm
		/// page opens; with one, the stored-account checks begin.
		/// </summary>
		public void PageLoad()
		{
			//  authkey が無ければ認証ページ表示
			if ( string.IsNullOrEmpty( bm.go.net.authckey ) ) {
				bm.retryTask = bm.retryAuth;
				bm.TransitTo( BootTransitMode.AuthConfirm );
			} else {
				bm.StartPreUserData();
			}
		}

		/// <summary>
		/// The account steps end here by requesting the version check.
		/// </summary>
		public void LoadData()
		{
			bm.StartVersionCheck();
		}
	}

	//------------------

	[Serializable]
	public class PagePreAccount : PageBase
	{
		public UILabel title;
		public UILabel body;

		public override bool isOnBootTransitMode( BootTransitMode transitMode )
		{
			return transitMode == BootTransitMode.PreAccount;
		}

		public override void Init()
		{
			base.Init();
		}

		/// <summary>
		/// Colliders are enabled only while this page is current.
		/// </summary>
		public override void OnEnter()
		{
			title.text = bm.go.homeStringList.GetString( BootEnum.Title_ChangeBackUpID );
			body.text = bm.go.homeStringList.GetString( BootEnum.Mes_ChangeBackUpID );
			SetPageCollider( true );
		}

		public override void OnExit()
		{
			SetPageCollider( false );
		}
	}

	//------------------

	public abstract class PageBase
	{
		/// <summary>
		/// Set in the scene; every page calls back into the manager through it.
		/// </summary>
		public BootManager bm;
		public Transform root;

		//====================

		[NonSerialized]public ScrollView	scrollView;

		//========================

		[NonSerialized] public bool			isOn		= false;
		/// <summary>
		/// True for the one Update in which isOn changed; subclasses read it after base.Update to
		/// act on entry.
		/// </summary>
		[NonSerialized] public bool			isOnChanged	= false;
		/// <summary>
		/// Replaced in Init by every Tween under root.
		/// </summary>
		public Tween[] tweens = new Tween[ 0 ];

		/// <summary>
		/// root is activated before GetComponentsInChildren, which by default skips inactive
		/// objects.
		/// </summary>
		public virtual void Init()
		{
			if (root) {
				root.gameObject.SetActive( true );
				tweens = root.GetComponentsInChildren<Tween>();
			}

			isOn		= false;
			isOnChanged = false;
			scrollView	= null;
		}

		public virtual bool isOnBootTransitMode( BootTransitMode transitMode )
		{
			return false;
		}

		/// <summary>
		/// Sets isOnChanged without changing isOn, leaving that to the caller.
		/// </summary>
		protected bool UpdateIsOnChanged()
		{
			bool newIsOn = isOnBootTransitMode( bm.transitMode );
			isOnChanged = ( isOn != newIsOn );
			return newIsOn;
		}

		public virtual void Update()
		{
			bool newIsOn = UpdateIsOnChanged();
			if ( isOnChanged ) {
				isOn = newIsOn;
				foreach ( Tween t in tweens ) {
					t.isOn = isOn;
				}
			}
		}

		/// <summary>
		/// True only for an Escape press while input is enabled, so not inside the 20-frame
		/// transition lock, and while no touch is active on the device or the UI camera.
		/// </summary>
		protected bool CheckInputBackKey()
		{
			if ( !Input.GetKeyDown( KeyCode.Escape ) ) {
				return false;
			}
			if ( !bm.IsInput() ) {
				return false;
			}
			if ( Input.touchCount > 0 ) {
				return false;
			}
			if ( UICamera.touchCount > 0 ) {
				return false;
			}
			return true;
		}

		public virtual void OnEnter()
		{
		}

		public virtual void OnExit()
		{
		}

		public virtual void OnDebugGUI()
		{
		}

		/// <summary>
		/// Without a root the colliders are left untouched.
		/// </summary>
		protected void SetPageCollider( bool enabled )
		{
			if ( root == null ) {
				return;
			}
			BoxCollider[] colliders = root.GetComponentsInChildren<BoxCollider>();

			if ( colliders == null ) {
				return;
			}

			foreach ( BoxCollider b in colliders ) {
				b.enabled = enabled;
			}
		}
	}

	//------------------

	public class PageWindowBase : PageBase
	{
		/// <summary>
		/// Keeps only tweens flagged for automatic panel enabling, switched off at start; base.Init
		/// has just activated root, so they are found.
		/// </summary>
		public override void Init()
		{
			base.Init();
			List<Tween> tweenList = new List<Tween>();
			Tween[] tweens = root.GetComponentsInChildren<Tween>();
			foreach ( Tween t in tweens ) {
				if ( t.isAutoPanelEnable ) {
					t.isOn = false;
					tweenList.Add( t );
				}
			}
			this.tweens = tweenList.ToArray();
		}

		/// <summary>
		/// The root stays active only while any kept tween is alive, so the window object switches
		/// off once its closing tween ends.
		/// </summary>
		public override void Update()
		{
			base.Update();

			bool isVisible = false;

			foreach ( Tween t in tweens ) {
				if ( t.isAlive ) {
					isVisible = true;
					break;
				}
			}

			if ( isVisible != root.gameObject.activeSelf ) {
				root.gameObject.SetActive( isVisible );
			}
		}
	}

	//------------------

	[Serializable]
	public class PageGenericDialog : PageWindowBase
	{
		BootTransitMode		backTransitMode;
		public UILabel		titleLabel;
		public UILabel		bodyLabel;
		Action				backCallback;

		public override bool isOnBootTransitMode( BootTransitMode transitMode )
		{
			return transitMode == BootTransitMode.GenericDialog;
		}

		public override void Init()
		{
			base.Init();
		}

		public override void Update()
		{
			base.Update();

			if ( !isOn ) {
				return;
			}

			if ( CheckInputBackKey() ) {
				GlobalObject.instance.PlaySe( SeName.button_back );
				bm.OnPressGenericDialogBack();
			}
		}

		/// <summary>
		/// Back either calls backCallback or returns to backTransitMode; the callback overload
		/// passes None as the mode.
		/// </summary>
		public void Open( BootTransitMode backTransitMode, string title, string body, Action backCallback )
		{
			this.backTransitMode = backTransitMode;
			this.titleLabel.text = title;
			this.bodyLabel.text = body;
			this.backCallback = backCallback;
			bm.TransitTo( BootTransitMode.GenericDialog );
		}

		public void Open( BootTransitMode backTransitMode, string title, string body )
		{
			Open( backTransitMode, title, body, null );
		}

		public void Open( Action backCallback, string title, string body )
		{
			Open( BootTransitMode.None, title, body, backCallback );
		}

		/// <summary>
		/// Ignored unless the dialog is current.
		/// </summary>
		public void GenericDialogBack()
		{
			if ( !isOn ) {
				return;
			}

			if ( backCallback != null ) {
				backCallback();
			}
			else {
				bm.TransitTo( backTransitMode );
			}
		}
	}

	//------------------

	[Serializable]
	public class PageGenericConfirmDialog : PageWindowBase
	{
		Action		yesCallback;
		Action		noCallback;
		public UILabel		titleLabel;
		public UILabel		bodyLabel;

		public override bool isOnBootTransitMode( BootTransitMode transitMode )
		{
			return transitMode == BootTransitMode.GenericConfirmDialog;
		}

		public override void Init()
		{
			base.Init();
		}

		public override void Update()
		{
			base.Update();

			if ( !isOn ) {
				return;
			}

			if ( CheckInputBackKey() ) {
				GlobalObject.instance.PlaySe( SeName.button_back );
				bm.OnPressGenericConfirmNo();
			}
		}

		public void Open( string title, string body, Action yesCallback, Action noCallback )
		{
			titleLabel.text = title;
			bodyLabel.text = body;
			this.yesCallback = yesCallback;
			this.noCallback = noCallback;
			bm.TransitTo( BootTransitMode.GenericConfirmDialog );
		}

		/// <summary>
		/// Each callback is cleared after use so a second press does not repeat it; the tweens are
		/// then closed at once.
		/// </summary>
		public void GenericDialogYes()
		{
			if ( !isOn ) {
				return;
			}

			if ( yesCallback != null ) {
				yesCallback();
				yesCallback = null;
			}

			if ( tweens != null ) {
				foreach ( Tween tw in tweens ) {
					tw.SetOnImmediate( false );
				}
			}
		}

		public void GenericDialogNo()
		{
			if ( !isOn ) {
				return;
			}

			if ( noCallback != null ) {
				noCallback();
				noCallback = null;
			}

			if ( tweens != null ) {
				foreach ( Tween tw in tweens ) {
					tw.SetOnImmediate( false );
				}
			}
		}
	}

	//-------------------

	[Serializable]
	public class PageDeleteCache : PageBase
	{
		private enum Stat
		{
			None,
			Delete,
			Finish,
		}

		/// <summary>
		/// None waits for a choice, Delete asks Update to run the deletion, Finish stops further
		/// work until Open resets it.
		/// </summary>
		private Stat stat = Stat.None;

		public UILabel deleteCacheTitleLabel;
		public UILabel deleteCacheInfoLabel;
		public GameObject deleteCacheYesButton;
		public GameObject deleteCacheNoButton;

		public override bool isOnBootTransitMode( BootTransitMode transitMode )
		{
			return transitMode == BootTransitMode.DeleteCache;
		}

		public override void OnEnter()
		{

		}

		/// <summary>
		/// Resets to the waiting state, shows the confirm text with both buttons usable, and opens
		/// the page.
		/// </summary>
		public void Open()
		{
			stat = Stat.None;

			deleteCacheTitleLabel.text		= bm.go.homeStringList.GetString( BootEnum.Title_Confirm_DeleteCache );
			deleteCacheInfoLabel.text = bm.go.homeStringList.GetString( BootEnum.Mes_Confirm_DeleteCache );

			SetEnableButton( deleteCacheYesButton, true );
			SetEnableButton( deleteCacheNoButton, true );

			bm.TransitTo( BootTransitMode.DeleteCache );
		}

		public void Delete()
		{
			stat = Stat.Delete;

			deleteCacheTitleLabel.text		= bm.go.homeStringList.GetString( BootEnum.Title_DeleteCache );
			deleteCacheInfoLabel.text = bm.go.homeStringList.GetString( BootEnum.Mes_DeleteCache );

			SetEnableButton( deleteCacheYesButton, false );
			SetEnableButton( deleteCacheNoButton, false );
		}

		/// <summary>
		/// stat becomes Finish first, so the deletion runs only once; on success the dialog's back
		/// action reloads NetSwitcher, and any exception shows the failure dialog that returns to
		/// Title.
		/// </summary>
		private void RunDelete()
		{
			stat = Stat.Finish;

			try {
				CacheControl.Version.DestroyAllFileCache();

				Caching.CleanCache();

				bm.page.genericDialog.Open(
					() => {
						Application.LoadLevel("NetSwitcher");
					},
					bm.go.homeStringList.GetString(BootEnum.Title_DeleteCacheOk),
					bm.go.homeStringList.GetString(BootEnum.Mes_DeleteCacheOk)
				);
			}
			catch {
				bm.page.genericDialog.Open( BootTransitMode.Title, bm.go.homeStringList.GetString( BootEnum.Title_DeleteCacheNg ), bm.go.homeStringList.GetString( BootEnum.Mes_DeleteCacheNg ) );
			}
		}

		/// <summary>
		/// Gray widgets and a disabled collider mark a button as unusable.
		/// </summary>
		private void SetEnableButton( GameObject button, bool isEnable )
		{
			Color col = isEnable ? Color.white : Color.gray;

			UIWidget[] widgetList = button.GetComponentsInChildren<UIWidget>();
			foreach ( UIWidget widget in widgetList ) {
				widget.color = col;
			}

			button.GetComponent<Collider>().enabled = isEnable;
		}

		public override void Update()
		{
			base.Update();

			if ( !isOn ) {
				return;
			}

			switch ( stat ) {
			case Stat.None:
				if ( CheckInputBackKey() && stat == Stat.None ) {
					GlobalObject.instance.PlaySe( SeName.button_back );
					bm.OnButtonDeleteCacheNo();
				}
				break;
			case Stat.Delete:
				RunDelete();
				break;
			case Stat.Finish:
				break;
			}
		}
	}

	//-----------------

	[Serializable]
	public class PageDeviceSize : PageBase
	{
		/// <summary>
		/// Bytes reported by DeviceOptions; when the call throws it keeps its previous value,
		/// initially -1.
		/// </summary>
		private long diskSize = -1;

		public override bool isOnBootTransitMode( BootTransitMode transitMode )
		{
			return transitMode == BootTransitMode.DeviceSize;
		}

		public override void OnEnter()
		{
			try {
				diskSize = DeviceOptions.getDiskSize( DeviceOptions.DriveType.DataDrive );
			}
			catch ( Exception ) {
			}

			// Free space plus what the cache already occupies, in MB. Example: 500 MB free and 200
			// MB cached give 700, above 600, so Auth starts; otherwise the page stays until the
			// back key returns to Title.
			long diskUseSize = ( diskSize + Caching.spaceOccupied ) / 1024 / 1024;			// bytes to MB
			if ( diskUseSize > 600 )	// 充分な空き容量 600MB
				bm.TransitTo( BootTransitMode.Auth );
		}

		public override void Update()
		{
			base.Update();

			if ( !isOn ) {
				return;
			}

			if ( CheckInputBackKey() ) {
				GlobalObject.instance.PlaySe( SeName.button_back );
				bm.OnButtonDeviceSizeYes();
			}
		}
	}

	//------------------

	[Serializable]
	public class PageDownload : PageBase
	{
		/// <summary>
		/// Carries a result and a success flag out of coroutines, which cannot return values.
		/// </summary>
		public class ResultHandler<T>
		{
			public T	result;
			public bool success;

			public ResultHandler()
			{
			}
		}

		/// <summary>
		/// Its methods are Conditional on DEBUG_ROM, so calls to them are removed from builds
		/// without that symbol.
		/// </summary>
		public class DebugPool
		{
			public enum DumpMode
			{
				RealTimeLog,
				DumpAtLast,
				DontDump,
			}

			public class Context
			{
				public string mesasge;
				public string stackTrace;

				public Context()
				{

				}
			}

			int max = 5000;

			public List<Context> contexts = new List<Context>();
			public DebugPool.DumpMode dumpMode = DumpMode.DontDump;

			[System.Diagnostics.Conditional("DEBUG_ROM")]
			public void Log( object message )
			{
				if ( dumpMode == DumpMode.RealTimeLog ) {
					return;
				}

				if ( dumpMode == DumpMode.DontDump ) {
					return;
				}

				string stackTrace = StackTraceUtility.ExtractStackTrace();
	
				Context c = new Context();
				c.mesasge = ( message != null ) ? message.ToString() : "null";
				c.stackTrace = stackTrace;
				contexts.Add( c );
			}

			[System.Diagnostics.Conditional("DEBUG_ROM")]
			public void Dump()
			{
				foreach ( Context c in contexts ) {
				}
			}

			[System.Diagnostics.Conditional("DEBUG_ROM")]
			public void Release()
			{
				contexts.Clear();
			}

			[System.Diagnostics.Conditional("DEBUG_ROM")]
			public void OnDebugGUI()
			{
				// Shows at most the newest max entries. Example: with 6000 entries and max 5000,
				// listing starts at index 1000.
				int fromIndex = Mathf.Max( 0, contexts.Count - max );

				for ( int i = fromIndex; i < contexts.Count; ++i ) {
					Context c = contexts[ i ];
					GUILayout.Label( c.mesasge );
				}
			}
		}

		/// <summary>
		/// One download slot: Init picks a bundle by manifest index, Start creates the download
		/// coroutine, and MoveNext steps it, setting isDone, success and running when it ends;
		/// isIdle is managed by DownloadLoop.
		/// </summary>
		public class AssetBundleTask
		{
			public enum State 
			{
				Idle,
				Busy,
				Success,
				Error,
			}

			public bool isIdle = true;
			public bool isDone = false;
			public bool success = false;
			public bool running = false;
			public int utc = -1;
			private int index = -1;
			private IEnumerator task;
			private ResultHandler<AssetBundle> resDL;
			private AssetBundleManifest manifest;

			public AssetBundleTask()
			{
			}

			public void Init( AssetBundleManifest manifest, int index )
			{
				this.manifest = manifest;
				this.index = index;
			}

			public void Start( PageDownload pageDownlaod )
			{
				isDone = false;
				success = false;
				running = true;
				resDL = new ResultHandler<AssetBundle>();
				string[] names = manifest.GetAllAssetBundles();
				string path = string.Empty;
				// An index past the end leaves the path empty.
				if ( index < names.Length ) {
					path = names[ index ];
				}
				task = pageDownlaod.DownloadAssetBundle( resDL, manifest, path );
			}

			public bool MoveNext()
			{
				if ( task != null ) {
					if ( !task.MoveNext() ) {
						task = null;
						isDone = true;
						success = resDL.success;
						running = false;
					}
				}
				return ( task != null );
			}
		}

		enum Stat
		{
			Normal,
			Validate,
		}

		/// <summary>
		/// Bounds for currentThread: it starts at 8 and each timed-out bundle halves it, down to 2.
		/// Example: 8, then 4, then 2, then 2.
		/// </summary>
		private const int MULTI_DOWNLOAD_MAX = 8;
		private const int MULTI_DOWNLOAD_MIN = 2;
		private const long MINIMUM_CACHING = 10485760; // 10 MB

		public UILabel				titleLabel;
		public UILabel				mesLabel;
		public UILabel				progressText;
		public UIWidget				progressBar;
		public UIWidget				progressBarBg;

		private IEnumerator task;
		private float barDistance;
		private Stat stat;
		private GlobalObject globalObject = null;

		/// <summary>
		/// Read at the start of each DownloadLoop, so a reduction applies to the next attempt.
		/// </summary>
		int currentThread = MULTI_DOWNLOAD_MAX;

		GlobalObject GlobalObjectInstance
		{
			get
			{
				if ( null == globalObject ) {
					globalObject = GlobalObject.instance;
				}
				return globalObject;
			}
		}

		/// <summary>
		/// A null manifest goes to the error page; otherwise memory caches are dropped and the
		/// download page opens only if the manifest says bundles need downloading, else boot moves
		/// on.
		/// </summary>
		public void Open( AssetBundleManifest mani )
		{
			if ( mani == null ) {
				NetworkError();
				return;
			}

			CacheControl.AssetBundleCtl.DestroyAllMemoryCache( true );

			if ( CacheControl.AssetBundleCtl.AssetBundleShouldDownload( mani ) ) {
				bm.TransitTo( BootTransitMode.Download );
			}
			else {
				Next();
			}
		}

		public void Validate( AssetBundleManifest mani )
		{
			stat = Stat.Validate;
			Open( mani );
		}

		/// <summary>
		/// In validate mode the validation flag is set before continuing to the opening story step.
		/// </summary>
		void Next()
		{
			if ( stat == Stat.Validate ) {
				CacheControl.Version.SetValidate();
			}

			bm.TransitTo( BootTransitMode.OpeningStoryEvent );
		}

		public override void Init()
		{
			base.Init();
			// The bar's full width is read once from its scale; SetProgress scales relative to it.
			barDistance = progressBar.transform.localScale.x;
			GlobalObject g = GlobalObject.instance;
			titleLabel.text = g.homeStringList.GetString( BootEnum.Title_DownloadNow );
			mesLabel.text = g.homeStringList.GetString( BootEnum.Mes_DownloadNow );
		}

		public override bool isOnBootTransitMode( BootTransitMode transitMode )
		{
			return transitMode == BootTransitMode.Download;
		}

		/// <summary>
		/// Starts the download on the switch to on, then steps the coroutine for up to 20 ms of
		/// real time per frame. A yield inside it only returns to this loop, so several steps can
		/// run in one frame, while waits measured with realtimeSinceStartup still last real time.
		/// </summary>
		public override void Update()
		{
			bool isProgress = isOnBootTransitMode( bm.transitMode );
			isOnChanged = ( this.isOn != isProgress );
			if ( isOnChanged ) {
				this.isOn = isProgress;
				if ( isProgress ) {
					StartDownload();
				}
			}

			if ( this.task != null ) {

				float finishTime = Time.realtimeSinceStartup + 0.02f;
				while( Time.realtimeSinceStartup < finishTime ) {
					if ( this.task.MoveNext() == false ) {
						this.task = null;
						break;
					}
				}

			}
		}

		void StartDownload()
		{
			if ( task == null ) {
				task = DownloadAssets();
			}
		}

		/// <summary>
		/// A result of 0 also deletes the stored version record before returning.
		/// </summary>
		public int GetUtc()
		{
			int ret = CacheControl.Version.IntegrityCheck();

			if ( ret == 0 ) {
				ResetVersion();
			}

			return ret;
		}

		void ResetVersion()
		{
			LocalFile.Version.VersionAccessor ver = CacheControl.Version.Get( CacheControl.Version.Type.Ver );
			ver.Delete();
		}

		/// <summary>
		/// Keeps the app running in the background and the screen awake during the download, runs
		/// DownloadLoop, and continues with Next on success or the download error page on failure.
		/// </summary>
		IEnumerator DownloadAssets()
		{
			bool currentRunInBackground = Application.runInBackground;
			Application.runInBackground = true;
			int currentSleepTimeout = Screen.sleepTimeout;
			Screen.sleepTimeout = SleepTimeout.NeverSleep;

			bool isDone = false;
			ResultHandler<int> result = new ResultHandler<int>();
			while ( !isDone ) {
				IEnumerator task = DownloadLoop( result );

				while ( task.MoveNext() ) {
						yield return null;
				}

				if ( result.success ) {
					if ( isOnBootTransitMode( BootTransitMode.Download ) ) {
						while ( !isOn ) {
								yield return null;
						}
					}
					Next();
					isDone = true;
				}
				else {
					NetworkError();
					yield break;
				}
			}

			Application.runInBackground = currentRunInBackground;
			Screen.sleepTimeout = currentSleepTimeout;
		}

		/// <summary>
		/// The retry reopens the manifest step, so the manifest is fetched again before the
		/// download.
		/// </summary>
		void NetworkError()
		{
			bm.retryTask =
				() => {
					if ( LocalFile.Version.GetFatal() ) {
						bm.page.manifest.Open();
					} else {
						bm.page.manifest.Open();
					}
				};

			bm.page.networkError.Apply( PageNetworkError.Mode.Download, new object[ 0 ], new object[ 0 ] );
			bm.TransitTo( BootTransitMode.NetworkError );
		}

		void SetTweens( bool isOn )
		{
			foreach ( Tween t in tweens ) {
				t.isOn = isOn;
			}
		}

		/// <summary>
		/// Runs up to taskMax slots side by side over all bundle names in manifest order. Each
		/// round steps every slot: a busy slot keeps the loop going, an idle slot skips names
		/// already cached, counting them as done, and starts the next name, and a finished slot
		/// adds to the count or ends the loop with failure.
		/// </summary>
		IEnumerator DownloadLoop( ResultHandler<int> resUtc )
		{
			SetProgressInit();

			// The file layer's parallel limit follows currentThread during the download and drops
			// to 1 afterward.
			LocalFile.threadMax = currentThread;
			// Automatic version saving is off during the download and turned back on after
			// success.
			LocalFile.Version.EnableAutoSave( false );

			// get all assets
			string[] names = LocalFile.Version.manifest.GetAllAssetBundles();

			int count = names.Length;
			int index = 0;
			// Twice the thread count, but no more slots than names. Example: currentThread 8 and
			// 300 names give 16 slots; 5 names give 5.
			int taskMax = Mathf.Min( currentThread * 2, count );
			List<AssetBundleTask> taskList = new List<AssetBundleTask>();
			for ( int task = 0; task < taskMax; task++ ) {
				var newTask = new AssetBundleTask();
				// New slots count as idle, done and successful, so the first round treats them as
				// free.
				newTask.isIdle	= true;
				newTask.isDone	= true;
				newTask.success	= true;
				taskList.Add( newTask );
			}

			int successCount = 0;
			int lastUnload = 0;
			if ( count > 0 ) {
				SetTweens( true );
				// After the tweens are switched on, waits while the predicate holds for every
				// tween.
				while ( tweens.TrueForAll( ( Tween t ) => { return t.IsActive; } ) ) {
					yield return null;
				}
			}

			while ( count > 0 ) {
				bool allSleep = true;

				for ( int i = 0; i < taskMax; ++i ) {
					int aid = i;
					taskList[ aid ].MoveNext();
					if ( taskList[ aid ].running ) {
						allSleep = false;
					}
					else if ( taskList[ aid ].isIdle ) {
						while ( index < count && LocalFile.AssetBundleCtl.ContainsFileCache( names[ index ] ) ) {
							successCount += 1;
							SetProgress( successCount, count );
							index += 1;
						}
						if ( index >= count ) {
							continue;
						}

						taskList[ aid ].isIdle = false;
						taskList[ aid ].Init( LocalFile.Version.manifest, index );
						taskList[ aid ].Start( this );
						allSleep = false;
						index += 1;
					}
					else if ( taskList[ aid ].isDone ) {
						if ( taskList[ aid ].success ) {
							successCount += 1;
							SetProgress( successCount, count );
							allSleep = false;
						}
						else {
							resUtc.success = false;
							yield break;
						}
						taskList[ aid ].isIdle = true;
					}
				}

				yield return null;

				// Every 100 completed bundles, unused assets are unloaded and a GC runs. Example:
				// at 100 with lastUnload 0 it runs and lastUnload becomes 100; the next run comes
				// at 200.
				if ( lastUnload + 100 <= successCount ) {
					AsyncOperation aop = Resources.UnloadUnusedAssets();
					lastUnload = successCount;
					while ( !aop.isDone ) {
						yield return null;
					}
					System.GC.Collect();
				}

				if ( taskList.TrueForAny( obj => obj.isDone && !obj.success ) ) {
					resUtc.success = false;
					SetTweens( false );
					yield break;
				}

				// No slot did work this round, so every name has been handled.
				if ( allSleep ) {
					break;
				}
			}

			LocalFile.Version.EnableAutoSave( true );

			resUtc.success = true;

			SetProgressFinish();

			// The finished bar stays for one second before the tweens hide, then a quarter second
			// more passes.
			float timeFinish = Time.realtimeSinceStartup + 1.0f;
			while ( timeFinish > Time.realtimeSinceStartup ) {
					yield return null;
			}
			LocalFile.threadMax = 1;
			SetTweens( false );

			timeFinish = Time.realtimeSinceStartup + 0.25f;
			while ( timeFinish > Time.realtimeSinceStartup ) {
					yield return null;
			}
		}

		/// <summary>
		/// True only when the hash-aware cache holds the bundle and the stored hash string matches;
		/// the hash is then recorded again.
		/// </summary>
		bool CheckDownload( string path, Hash128 hash )
		{
			string _bundleName = path;

			bool isClean = CacheControl.AssetBundleCtl.ContainsFileCache( _bundleName, hash );
			if ( !isClean ) {
				return false;
			}

			if ( string.Compare( CacheControl.Version.GetHash( _bundleName ).ToString(),
								 hash.ToString() ) != 0
			   ) {
				return false;
			}

			CacheControl.Version.Set( _bundleName, hash );
			return true;
		}

		/// <summary>
		/// A bundle already in the file cache only has its hash recorded. Otherwise downloads are
		/// retried every RETRY_TIMEOUT seconds until one succeeds or WAIT_TIMEOUT seconds pass
		/// since the start; on timeout the thread count is halved and the coroutine ends without
		/// setting success, which the slot reports as failure.
		/// </summary>
		IEnumerator DownloadAssetBundle( ResultHandler<AssetBundle> result, AssetBundleManifest mani, string assetName )
		{
			string _bundleName = assetName;

			bool isCache = CacheControl.AssetBundleCtl.ContainsFileCache( _bundleName );
			if ( isCache ) {
				CacheControl.Version.Set( _bundleName, mani.GetAssetBundleHash( _bundleName ) );
				result.success = true;
				yield break;
			}

			if (CheckDownload( _bundleName, mani.GetAssetBundleHash( _bundleName ) ) ) {
				result.success = true;
				yield break;
			}

			bool isDone = false;
			bool error = false;

			float timeStart = Time.realtimeSinceStartup;

			// エラーになると、共有メモリにPromiseが残って無限ループに入るので、
			// 対処として残り香を掃除する
			//======================
			if ( CacheControl.AssetBundleCtl.ContainsFileCache( _bundleName ) ) {
				if ( CacheControl.Version.Contains( _bundleName ) ) {
					{
						bool isClean = false;
						bool isError = false;
						CacheControl.AssetBundleCtl.CleanDownload( _bundleName,
							( CacheControl.Error e ) => {
								isClean = true;
								switch ( e.code ) {
									case CacheControl.ErrorCode.None     : break;
									case CacheControl.ErrorCode.TimeOut  : isError = true; break;
								}
							}
						);
						while ( !isClean ) {
							yield return null;
						}

						if ( isError ) {
							yield break;
						}
					}
				}
			}
			//======================

			while ( true ) {
				isDone = false;
				error = false;
				CacheControl.AssetBundleCtl.Download( _bundleName,
				( UnityEngine.Object ab ) => {
					// Later calls of the success callback are ignored once a result is in.
					if ( isDone ) {
						return;
					}
					result.result = ( UnityEngine.AssetBundle )ab;
					isDone = true;
					CacheControl.Version.Set( _bundleName, mani.GetAssetBundleHash( _bundleName ) );
						
					if ( !string.IsNullOrEmpty( _bundleName ) ) {
						// The bundle is released from the memory cache once its hash is recorded.
						CacheControl.AssetBundleCtl.DestroyMemoryCache( _bundleName, true );
					}
				},
				( CacheControl.Error e ) => {
					isDone = true;
					error = true;
				} );

				while ( !isDone ) {
					yield return null;
				}
				if ( !error ) {
					result.success = true;
					yield break;
				}
				// タイムアウトチェック
				// タイムアウトしたら、失敗と云うことにして終わります
				if ( Time.realtimeSinceStartup - timeStart > WAIT_TIMEOUT ) {
					currentThread = Mathf.Max( ( currentThread >> 1 ), MULTI_DOWNLOAD_MIN );
					yield break;
				}
				float waitStart = Time.realtimeSinceStartup;
				while ( Time.realtimeSinceStartup - waitStart < RETRY_TIMEOUT ) {
					yield return null;
				}
			}
		}

		/// <summary>
		/// Drops the extension and keeps the directory. Example: "a/b/c.unity3d" gives "a/b/c", and
		/// "c.unity3d" gives "c".
		/// </summary>
		public static string TrimAssetPath( string path )
		{
			string ret = string.Empty;

			string directory = System.IO.Path.GetDirectoryName( path );
			string fileName = System.IO.Path.GetFileNameWithoutExtension( path );

			if ( !string.IsNullOrEmpty( directory ) ) {
				ret += directory + "/";
			}

			ret += fileName;
			return ret;
		}


		//====================================================================================

		public void SetProgressInit()
		{
			// SetProgress(0, 0) gives 0% through the max-zero branch, and SetProgressFinish's
			// SetProgress(1, 0) gives 100%; the text set afterward replaces the percentage.
			SetProgress(0,0);
			progressText.text = GlobalObjectInstance.homeStringList.GetString(BootEnum.Mes_PageDownload_Completion );
		}

		public void SetProgressFinish()
		{
			SetProgress(1,0);
			progressText.text = GlobalObjectInstance.homeStringList.GetString(BootEnum.Mes_PageDownload_Checking);
		}

		/// <summary>
		/// With max above 0 the rate is current/max, otherwise current clamped to 0..1. The
		/// percentage text uses the raw rate; the bar is clamped to at least 1% so it never has
		/// zero width. Example: 25 of 200 shows 12.50% and a bar at 0.125 of full width.
		/// </summary>
		public void SetProgress( int current, int max )
		{
			Vector3 tempS = progressBar.transform.localScale;
			float rate = 0;

			if(max > 0)
				rate = (float)current / (float)max;
			else
				rate = Mathf.Clamp01((float)current);

			progressText.text = (rate * 100.0f).ToString("F2") + "%";

			rate        = Mathf.Clamp(rate, 0.01f, 1.0f);

			progressBar.transform.localScale = new Vector3(barDistance * rate, tempS.y, tempS.z);
		}

	}


	//------------------

	[Serializable]
	public class PageConfirmEula : PageBase
	{
		public Tween		mainTween;
		public UILabel		mesLabel;

		public override bool isOnBootTransitMode( BootTransitMode transitMode )
		{
			return transitMode == BootTransitMode.ConfirmEula;
		}

		public override void Init()
		{
			base.Init();
			GlobalObject g = GlobalObject.instance;
			// The policy message is set once at Init.
			mesLabel.text = g.homeStringList.GetString( BootEnum.Mes_Policy );
		}
	}

	//------------------

	[Serializable]
	public class PageShowEula : PageBase
	{
		public System.Action webViewClose;

		public override bool isOnBootTransitMode( BootTransitMode transitMode )
		{
			return transitMode == BootTransitMode.ShowEula;
		}

		public override void Update()
		{
			base.Update();

			if ( !isOn ) {
				return;
			}

			if ( CheckInputBackKey() ) {
				GlobalObject.instance.PlaySe( SeName.button_back );
				bm.OnButtonShowEulaReturnFromEula();
			}
		}

		/// <summary>
		/// Hides the terms text object and opens the rules address from go.net in a web view placed
		/// in front of the UI.
		/// </summary>
		public override void OnEnter()
		{
			base.OnEnter();

			GlobalObject g = GlobalObject.instance;

			EulaManager.Instance.gameObject.SetActive( false );

			string path			= g.net.rulesURL;

			OpenURL(path
					, new Vector3(0, 0, -1000)
					, new Vector3(600, 800, 1)
					, ()=>{ }
					, true);
		}

		/// <summary>
		/// Without a web view window, one is created and the page opens in its completion callback;
		/// otherwise it opens at once. Both paths move the window to z -5000 first.
		/// </summary>
		private void OpenURL(string path
							 , Vector3 pos
							 , Vector3 size
							 , System.Action endCallback
							 , bool isBackBtn = true)
		{
			if(WebViewWindow.Instance == null) {
				System.Action completed = delegate() {
					WebViewPrefabLoader.Instance.Call( UICamera.mainCamera.transform, () => {
						WebViewWindow.Instance.ZPosition(-5000);
						WebViewWindow.Instance.OpenURL(path,pos,size, null, endCallback, isBackBtn);
					});
				};
				WebViewPrefabLoader.Instance.CreateWindow(completed);
			} else {
				WebViewPrefabLoader.Instance.Call( UICamera.mainCamera.transform, () => {
					WebViewWindow.Instance.ZPosition(-5000);
					WebViewWindow.Instance.OpenURL(path,pos,size, null, endCallback, isBackBtn);
				});
			}
		}
	}

	//------------------

	[Serializable]
	public class PageManifestDownload : PageBase
	{
		enum Stat
		{
			Normal,
			Validate,
		}

		private IEnumerator task;
		private Stat stat;
		private AssetBundleManifest manifest;

		/// <summary>
		/// Drops memory caches and requests the manifest data; success comes back through
		/// ConnectStart.
		/// </summary>
		public void Open()
		{
			CacheControl.AssetBundleCtl.DestroyAllMemoryCache( true );
			bm.page.connecting.Open( BootManager.PageConnecting.Type.AssetManifest, null, null );
		}

		public void ConnectStart()
		{
			StartDownload();
		}

		/// <summary>
		/// Validate mode sets the validation flag and has the download page validate; otherwise the
		/// download page opens normally with the fetched manifest.
		/// </summary>
		void Next()
		{
			switch ( stat ) {
			case Stat.Validate:
				CacheControl.Version.SetValidate();
				bm.page.download.Validate( manifest );
				break;
			case Stat.Normal:
			default:
				bm.page.download.Open( manifest );
				break;
			}
		}

		//===================================

		public override void Init()
		{
			base.Init();
		}

		/// <summary>
		/// Same 20 ms per frame stepping as PageDownload.
		/// </summary>
		public override void Update()
		{
			if ( this.task != null ) {

				float finishTime = Time.realtimeSinceStartup + 0.02f;
				while( Time.realtimeSinceStartup < finishTime ) {
					if ( this.task.MoveNext() == false ) {
						this.task = null;
						break;
					}
				}

			}
		}

		void StartDownload()
		{
			if ( task == null ) {
				task = DownloadManifest();
			}
		}

		void NetworkError()
		{
			bm.retryTask =
				() => {
					bm.page.manifest.Open();
				};

			bm.page.networkError.Apply( PageNetworkError.Mode.Download, new object[ 0 ], new object[ 0 ] );
			bm.TransitTo( BootTransitMode.NetworkError );
		}

		/// <summary>
		/// Picks the iOS manifest on iPhone and the Android one on every other platform, stores it
		/// in Version and here, and calls Next only when no error was reported; the error callback
		/// opens the error page itself.
		/// </summary>
		IEnumerator DownloadManifest()
		{
			bool isEnd = false;
			bool isError = false;
			string manifestName;
			if(Application.platform == RuntimePlatform.IPhonePlayer)
				manifestName = "ios.unity3d";
			else
				manifestName = "android.unity3d";

			CacheControl.AssetBundleCtl.DownloadManifest(manifestName,
			(UnityEngine.Object res) => {
					CacheControl.Version.SetManifest( ( AssetBundleManifest )res );
					manifest = ( AssetBundleManifest )res;
					isEnd = true;
			}, (CacheControl.Error res) => {
				isEnd = true;
				isError = true;
					NetworkError();
			} );

			while ( true ) {
					if ( isEnd ) {
						if ( !isError ) {
							Next();
						}
						yield break;
					}
					yield return null;
			}
		}
	}

	//------------------

	[Serializable]
	public class PageEnterName : PageBase
	{
		public UIInput			nameInput;
		public UILabel			limitLabel;
		public UILabel			mesLabel;

		public override void Init()
		{
			base.Init();

			GlobalObject g = GlobalObject.instance;
			mesLabel.text = g.homeStringList.GetString( BootEnum.Mes_InputName );
			limitLabel.text = g.homeStringList.GetString( BootEnum.Mes_LimitInputName );
			//奇妙な文言が表示される為空にする
			nameInput.text = string.Empty;
		}

		public override bool isOnBootTransitMode( BootTransitMode transitMode )
		{
			return transitMode == BootTransitMode.EnterName;
		}

		public override void Update()
		{
			base.Update();

			if ( !isOn ) {
				return;
			}

			// Input longer than 8 characters is cut back to 8 every frame while the page is on.
			if ( nameInput.text.Length > 8 ) {
				nameInput.text = nameInput.text.Substring( 0, 8 );
			}

			if ( CheckInputBackKey() ) {
				GlobalObject.instance.PlaySe( SeName.button_back );
				bm.OnButtonEnterNameReturn();
			}
		}

		/// <summary>
		/// Compares the label text with what OutputUserName.ConvertName makes of it; on a
		/// difference the input is replaced with the converted text and false is returned, so the
		/// next press can succeed.
		/// </summary>
		public bool InputNameCheck()
		{
			string uncorrName = nameInput.GetComponentInChildren<UILabel>().text;
			string correctName = OutputUserName.ConvertName( nameInput.GetComponentInChildren<UILabel>() );
			bool ret = uncorrName == correctName;

			if ( !ret ) {
				nameInput.text = correctName;
			}

			return ret;
		}
	}

	//------------------

	[Serializable]
	public class PageOpeningStoryEvent : PageBase
	{
		public override void Init()
		{
			base.Init();
		}

		public override bool isOnBootTransitMode( BootTransitMode transitMode )
		{
			return ( transitMode == BootTransitMode.OpeningStoryEvent );
		}

		public override void OnEnter()
		{
			bm.StartCoroutine( TaskOnEnter() );
		}

		/// <summary>
		/// A tutorial already past its first phase resumes play through StartComeback; otherwise
		/// the game data is loaded, the opening story plays, and its end callback uploads the
		/// tutorial progress.
		/// </summary>
		IEnumerator TaskOnEnter()
		{
			if ( !TutorialController.isReady ) {
				// Requires TutorialController to be ready; the exception ends this coroutine.
				throw new Exception( "FATAL" );
			}

			bool skip = ( TutorialController.instance.phaseMain != TutorialController.PhaseMain.None );

			if ( skip ) {
				bm.StartComeback();
				yield break;
			}

			// AssetBundle 取得待ち、します。
			if ( !bm.go.isLoadGameDataStarted ) {
				bm.go.StartLoadGameData();
			}
			LoadingPanel.Instance.StartLoading();
			while ( !bm.go.isLoadGameDataFinished ) {
				yield return null;
			}

			bm.go.storyEventControler.StartEvent( 100, StoryEvent.ResourceType.Tutorial, ( env ) => {
					bm.StartCoroutine( TaskPreOnExit() );
			}, StoryEventController.Scene.Boot, true );
		}

		/// <summary>
		/// Success goes to Home; failure fades back in, maps the five system codes to their
		/// dialogs, and for any other code shows a generic error whose retry returns to Title.
		/// </summary>
		IEnumerator TaskPreOnExit()
		{
			bool isDone = false;
			bool isSuccess = false;

			yield return bm.StartCoroutine(
				TutorialController.instance.TaskUploadPhaseMain(
					TutorialController.PhaseMain.InputUsernameComplete, 
					( bool result ) => {
						isSuccess = result;
						isDone = true;
					}
				)
			);

			while ( !isDone ) {
				yield return null;
			}

			if ( isSuccess ) {
				bm.TransitTo( BootTransitMode.ToHome );
			}
			else {
				// Fade target 0 brings the screen back for the error dialog.
				bm.fadeTarget = 0.0f;

				AppNet net = bm.go.net;
				switch ( ( AppNet.ReturnCode )net.resErrorCode) {
					case AppNet.ReturnCode.VersionMismatch:
						bm.page.networkError.Apply( TransitDialog.Type.VersionUp );
						bm.TransitTo( BootTransitMode.NetworkError );
						break;
					case AppNet.ReturnCode.Maintenance :
						bm.page.networkError.Apply( TransitDialog.Type.Maintenance );
						bm.TransitTo( BootTransitMode.NetworkError );
						break;
					case AppNet.ReturnCode.InheritBan :
						bm.page.networkError.Apply( TransitDialog.Type.InheritBan );
						bm.TransitTo( BootTransitMode.NetworkError );
						break;

					case AppNet.ReturnCode.NotWorkJalriviaId :
						bm.page.networkError.Apply( TransitDialog.Type.JalriviaId );
						bm.TransitTo( BootTransitMode.NetworkError );
						break;

					case AppNet.ReturnCode.AccountBan :
						bm.page.networkError.Apply( TransitDialog.Type.AccBan );
						bm.TransitTo( BootTransitMode.NetworkError );
						break;

					default :
							bm.page.networkError.Apply( PageNetworkError.Mode.ApplicationError
						                        		 ,new object[]{ TranslateMessage.GetString( BootManager.GlobalObjectInstance.homeStringList.GetString( BootEnum.Title_CommunicationError ) ) }
							                             ,new object[]{ TranslateMessage.GetString( BootManager.GlobalObjectInstance.homeStringList.GetString( BootEnum.Mes_ConnectionInterruption ) ) } );
							bm.retryTask = () => {
								bm.TransitTo ( BootTransitMode.Title );
							};
							bm.TransitTo( BootTransitMode.NetworkError );
							break;
				}
				LoadingPanel.Instance.Hide();
			}
		}

		public override void OnExit()
		{
		}
	}

	//------------------

	[Serializable]
	public class PageTitle : PageBase
	{
		public Tween				mainTween;
		public Tween				appQuitTween;
		public Tween				userIdTween;

		public GameObject			appQuitRoot;
		public UIWidget				startButton;
		public UIWidget				publisherLogo;
		public BootTitleStartButtonAnimation	startButtonAnimation;
		public BoxCollider			touchCollider;
		public BoxCollider			inheritCollider;
		public AndroidDialog		androidDialog;

		/// <summary>
		/// The quit dialog is wired here: hiding it re-enables the title buttons, and its Yes quits
		/// the app.
		/// </summary>
		public override void Init()
		{
			base.Init();
			appQuitRoot.SetActive( true );
			appQuitTween.SetOn( false );
			touchCollider.enabled = false;
			androidDialog.SetTweenEvent( null, OnHideAppQuit );
			androidDialog.SetButtonEvent( bm.OnButtonQuitAppYes, null );
			androidDialog.SetBody( GlobalObject.instance.homeStringList.GetString( BootEnum.Mes_ExitSelect ) );
		}

		public override bool isOnBootTransitMode( BootTransitMode transitMode )
		{
			return transitMode == BootTransitMode.Title;
		}


		/// <summary>
		/// Replaces the base Update: only mainTween and the start button follow isOn, and the back
		/// key is handled only on Title.
		/// </summary>
		public override void Update()
		{
			bool isProgress = isOnBootTransitMode( bm.transitMode );
			isOnChanged = ( this.isOn != isProgress );
			if ( isOnChanged ) {
				this.isOn = isProgress;
				mainTween.isOn = isOn;
				SetEnableStartButton( isOn );
			}
			if ( !isOn ) {
				return;
			}
			UpdateAppQuit();
		}

		public void SetEnableStartButton( bool isEnable )
		{
			if ( isEnable ) {
				startButtonAnimation.Enable();
			}
			else {
				startButtonAnimation.Disable();
			}
		}

		/// <summary>
		/// Banner, user id, publisher logo and touch collider show while Title is current and are
		/// hidden again in OnExit.
		/// </summary>
		public override void OnEnter()
		{
			Singleton<BannerManager>.Instance.Load();
			Singleton<BannerManager>.Instance.Show();

			ShowUserId();
			publisherLogo.enabled = true;
			touchCollider.enabled = true;
		}

		public override void OnExit()
		{
			Singleton<BannerManager>.Instance.Hide();

			HideUserId();
			publisherLogo.enabled = false;
			touchCollider.enabled = false;
		}

		void ShowUserId()
		{
			GlobalObject g = GlobalObject.instance;
			UILabel userIdLabel = userIdTween.GetComponent<UILabel>();
			// No user id is shown until the player has a valid uid.
			if ( !g.playerInfo.isValidUid() ) {
				userIdLabel.text = string.Empty;
				return;
			}
			userIdLabel.text = PlayerInfo.ToUserId( g.playerInfo.userId ).AddUserIdPeriod();
			userIdTween.SetStartIn( Tween.Type.Fix );
		}

		void HideUserId()
		{
			androidDialog.gameObject.SetActive( false );
			userIdTween.isOn = false;
		}

		/// <summary>
		/// Back opens the quit dialog when androidDialog.OnChange allows it, and disables the start
		/// and inherit buttons until the dialog hides.
		/// </summary>
		void UpdateAppQuit()
		{
			if ( !CheckInputBackKey() ) {
				return;
			}
			if ( !androidDialog.OnChange() ) {
				return;
			}
			if ( !androidDialog.gameObject.activeSelf ) {
				androidDialog.gameObject.SetActive( true );
			}

			SetEnableTitleButton( false );

			GlobalObject.instance.PlaySe( SeName.button_back );
		}

		void SetEnableTitleButton( bool isEnable )
		{
			SetEnableStartButton( isEnable );
			inheritCollider.enabled = isEnable;
		}

		public void OnHideAppQuit()
		{
			SetEnableTitleButton( true );
		}
	}
}
