using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ストーリーイベントを制御するクラス
/// </summary>
public class StoryEventController : MonoBehaviour {
	public enum Scene {
		Boot,
		Home,
		HomeMissionPrologue,
		Battle,
		MainMissionEpilogue,
		Debug,
	}
	
	public enum ResourceDatails : int {
		Texture = 0,
		AudioClip,
		Mesh,
		Material,
		GameObject,
		Component,
		AnimationClip,
		AssetBundle,
		ParticleSystem,
		Object,
	}
	
	[Serializable]
	public class Profile {
		public string name;
		
		public int mb;
		public int kb;
		public int b;
		
		public List<ObjectInfo> infoList = new List<ObjectInfo>();
		
		public void AddBytes( int bytes ) {
			this.b += bytes;
			this.kb += this.b / 1024;
			this.b %= 1024;
			this.mb += this.kb / 1024;
			this.kb %= 1024;
		}
		
		public void CreateBytesSum() {
			foreach( ObjectInfo oi in this.infoList ) {
				this.AddBytes( oi.bytes );
			}
		}
		
		public void MargeByName() {
			List<ObjectInfo> oldList = this.infoList;
			this.infoList = new List<ObjectInfo>();
			foreach( ObjectInfo oi in oldList ) {
				ObjectInfo exist = this.infoList.Find( p=>p.name==oi.name );
				if( exist == null ) {
					this.infoList.Add( oi );
				} else {
					exist.bytes += oi.bytes;
					
				}
			}
			oldList.Clear();
		}
	}
	
	[Serializable]
	public class ObjectInfo {
		public string name;
		public int bytes;
		public int objectId;
	}
	
	[Serializable]
	public class ProfileBlock {
		public ResourceDatails details;
		
		public bool enable = true;
		
		public Option option = new Option();
		
		public AnimationCurve profileCurve;
		
		public List<Profile> profileList = new List<Profile>();
		
		public void SaveProfile( string name ) {
		}
		
		private void UpdateCurve() {
			if( this.profileCurve == null ) {
				this.profileCurve = new AnimationCurve();
			}
			
			List<Keyframe> keys = new List<Keyframe>();
			int i = 0;
			foreach( Profile p in this.profileList ) {
				Keyframe k = new Keyframe();
				k.time = (float)i;
				k.value = p.mb + p.kb / 1024.0f + p.b / 1024.0f / 1024.0f;
				keys.Add( k );
				
				++i;
			}
			
			this.profileCurve.keys = keys.ToArray();
		}
		
		private void LogDelta( Profile x, Profile y ) {
			foreach( ObjectInfo ix in x.infoList ) {
				ObjectInfo iy = y.infoList.Find( ei=>ei.name==ix.name );
				if( iy == null ) {
#if UNITY_EDITOR
					Debug.LogWarning( "new object: " + ix.name + " " + ix.bytes );
#endif
				} else {
					if( iy.bytes == ix.bytes ) {
						// 増減なし
					} else {
#if UNITY_EDITOR
						int promotion = Mathf.Abs( iy.bytes - ix.bytes );
						if( iy.bytes > ix.bytes ) {
							Debug.LogWarning( "promotion: " + ix.name + " " + promotion );
						} else {
							Debug.LogWarning( "reduce: " + ix.name + " " + promotion );
						}
#endif
					}
				}
			}

			foreach( ObjectInfo iy in y.infoList ) {
				ObjectInfo ix = x.infoList.Find( ei=>ei.name==iy.name );
				if( ix == null ) {
#if UNITY_EDITOR
					Debug.LogWarning( "deleted: " + iy.name + " " + iy.bytes );
#endif
				}
			}
		}

		[Serializable]
		public class Option {
			public bool saveInfoList = true;
			public bool logDelta = true;
		}
	}

	[Serializable]
	public class DebugSetting {
		public bool enableAutoSkip = false;

		public void Reset() {
			this.enableAutoSkip = false;
		}
	}
	
	public static StoryEventController instance;
	[NonSerialized] public StoryEventPlayer player;
	private StoryEvent storyEvent;
	
	public DebugSetting debugSetting = new DebugSetting();

	public bool isReadyToStart { get; private set; }

	// MonoBehaviour methods ---------------------------------------
	
	private void Awake() {
		this.isReadyToStart = true;
	}
	
	private void Start() {
		StoryEventController.instance = this;
	}

	private bool IsPlay {
		get {
			return this.player != null;
		}
	}
	
	public void Play() {
		if( this.player != null ) {
			this.player.Play();
		}
	}
	
	public void Skip(){
		if( this.player != null ) {
			this.player.SendMessage( "OnButtonSkip" );
		}
	}
	
	public float GetLoadingProgress() {
		if( this.player == null ) {
			return 0.0f;
		}
		
		return this.player.GetLoadingProgress();
	}
	
	// ストーリーイベント起動
	public void StartEvent( int id, StoryEvent.ResourceType type, StoryEventPlayer.FinishCallback callbackOnFinish, Scene currentScene, bool blackBackground ) {
		this.StartCoroutine( TaskStartEvent( id, type, callbackOnFinish, currentScene, blackBackground ) );
	}

	public void StartEvent( int id, StoryEvent.ResourceType type, string nextSceneNameNameOnFinish, Scene currentScene,bool blackBackground ) {
		this.StartCoroutine( TaskStartEvent( id, type, (StoryEventEnviroment env)=>{
			GlobalObject.instance.RunSceneConnector( nextSceneNameNameOnFinish );
		}, currentScene, blackBackground ) );
	}

	private IEnumerator TaskStartEvent( int id, StoryEvent.ResourceType type, StoryEventPlayer.FinishCallback callbackOnFinish, Scene currentScene, bool blackBackground ) {
		if( !this.isReadyToStart ) {
			yield break;
		}

		this.isReadyToStart = false;

		this.SaveProfile( "Start" );
		
		LayerMask nothingLayer = (LayerMask)0;
		LayerMask backupLayer = (LayerMask)0;
		
		UICamera uiCamera = null;
		
		// 元居たシーンでイベントを再生する前に呼ばれる
		GlobalObject.instance.StopBgm( 0 );

		switch( currentScene ) {
		case Scene.Boot:
			CYSAREX.Singleton<BootManager>.Instance.isStoryPlaying = true;
			
			uiCamera = CYSAREX.Singleton<BootManager>.Instance.GetComponentInChildren<UICamera>();
			backupLayer = uiCamera.eventReceiverMask;
			uiCamera.eventReceiverMask = nothingLayer;
			if( blackBackground ) {
				CYSAREX.Singleton<BootManager>.Instance.fadeTarget = 1.0f;
				while( CYSAREX.Singleton<BootManager>.Instance.fadeAlpha != 1 ) {
					yield return null;
				}
			}
			break;
		case Scene.Home:
			uiCamera = CYSAREX.Singleton<HomeManager>.Instance.GetComponentInChildren<UICamera>();
			backupLayer = uiCamera.eventReceiverMask;
			uiCamera.eventReceiverMask = nothingLayer;
			
			if( blackBackground ) {
				CYSAREX.Singleton<HomeManager>.Instance.targetFade = -1;
				while( CYSAREX.Singleton<HomeManager>.Instance.fade != -1 ) {
					yield return null;
				}
			}
			break;
		case Scene.HomeMissionPrologue:
			if( blackBackground ) {
				CYSAREX.Singleton<HomeManager>.Instance.targetFade = -1;
				while( CYSAREX.Singleton<HomeManager>.Instance.fade != -1 ) {
					yield return null;
				}
			}
			break;
		case Scene.MainMissionEpilogue:
			break;
		}

		StoryEventPlayer.FinishCallback wrappedCallbackOnFinish = (StoryEventEnviroment env)=>{
			switch( currentScene ) {
			case Scene.Boot:
				if( this.player != null ) UnityEngine.Object.Destroy( this.player.gameObject );
				this.player = null;
				
				this.StartCoroutine( TaskCallbackOnFinish( callbackOnFinish, env, ()=>{
					CYSAREX.Singleton<BootManager>.Instance.isStoryPlaying = false;
					uiCamera.eventReceiverMask = backupLayer;
				}));
				
				break;
			case Scene.Home:
				// 後始末
				if( this.player != null ) UnityEngine.Object.Destroy( this.player.gameObject );
				this.player = null;
				
				this.StartCoroutine( TaskCallbackOnFinish( callbackOnFinish, env, ()=>{
					uiCamera.eventReceiverMask = backupLayer;
					CYSAREX.Singleton<HomeManager>.Instance.targetFade = 0;
				}));
				
				break;
			case Scene.HomeMissionPrologue:
				this.player = null;
				this.StartCoroutine( TaskCallbackOnFinish( callbackOnFinish, env, ()=>{
				}) );
				break;
			case Scene.MainMissionEpilogue:
				this.player = null;
				this.StartCoroutine( TaskCallbackOnFinish( callbackOnFinish, env, ()=>{
				}) );
				break;
			case Scene.Debug:
				this.player = null;
				this.StartCoroutine( TaskCallbackOnFinish( callbackOnFinish, env, ()=>{
				}) );
				break;
			}
		};

		StoryEvent.Downloader downloader = StoryEvent.Download( type, id );
		while( !downloader.isDone ) {
			yield return null;
		}

		this.storyEvent = downloader.asset;
		if( this.storyEvent == null ) {
		}
		
		AsyncOperation aop = null;
		switch( currentScene ) {
		case Scene.HomeMissionPrologue:
		case Scene.MainMissionEpilogue:
		case Scene.Debug:
			aop = Application.LoadLevelAsync( "StoryEvent" );
			break;
		default:
			aop = Application.LoadLevelAdditiveAsync( "StoryEvent" );
			break;
		}
		
		this.StartCoroutine( this.TaskStartStoryEvent( aop, this.storyEvent, (StoryEventEnviroment enviroment)=>{
			if( enviroment == null ) {
				wrappedCallbackOnFinish( null );
			} else {
				this.player.dontDrawSubInterface = false;
				
				this.Play();
			}
		}, wrappedCallbackOnFinish ) );
	}
	
	private IEnumerator TaskStartStoryEvent( AsyncOperation aop, StoryEvent storyEvent, StoryEventPlayer.ReadyCallback callbackOnReady, StoryEventPlayer.FinishCallback callbackOnFinish ) {

		while( !aop.isDone ) {
			yield return null;
		}

		this.player = UnityEngine.Object.FindObjectOfType( typeof( StoryEventPlayer ) ) as StoryEventPlayer;
		if( this.player == null ) {
			callbackOnReady( null );
			yield break;
		}
		
		bool success = this.player.Init( storyEvent, callbackOnReady, callbackOnFinish );
		if( !success ) {
		}
	}
	
	IEnumerator TaskCallbackOnFinish( StoryEventPlayer.FinishCallback callbackOnFinish, StoryEventEnviroment env, System.Action postAction ) {
		AsyncOperation aop = Resources.UnloadUnusedAssets();
		while( !aop.isDone ) {
			yield return null;
		}
		
		callbackOnFinish( env );

		this.SaveProfile( "End" );
		
		postAction();

		this.isReadyToStart = true;
	}
	
	private void SaveProfile( string name ) {
		if( !Application.isEditor ) {
			return;
		}
		
		foreach( ProfileBlock pb in this.profileBlocks ) {
			pb.SaveProfile( name );
		}
	}

	private static Type ConvEnumToType( ResourceDatails details ) {
		switch( details ) {
		case ResourceDatails.Texture:
			return typeof(UnityEngine.Texture);
		case ResourceDatails.AudioClip:
			return typeof(UnityEngine.AudioClip);
		case ResourceDatails.Mesh:
			return typeof(UnityEngine.Mesh);
		case ResourceDatails.Material:
			return typeof(UnityEngine.Material);
		case ResourceDatails.GameObject:
			return typeof(UnityEngine.GameObject);
		case ResourceDatails.Component:
			return typeof(UnityEngine.Component);
		case ResourceDatails.AnimationClip:
			return typeof(UnityEngine.AnimationClip);
		case ResourceDatails.AssetBundle:
			return typeof(UnityEngine.AssetBundle);
		case ResourceDatails.ParticleSystem:
			return typeof(UnityEngine.ParticleSystem);
		default:
			return typeof(UnityEngine.Object);
		}
	}
	
	public List<ProfileBlock> profileBlocks = new List<ProfileBlock>();
}
