/*
 * Defines battle tutorial data. Each BattleTutorial is one step: the event it reacts to, its text,
 * its delay and where its frame and arrow sit. Steps are grouped into BattleTutorialArray lists,
 * and a BattleTutorialInfo holds a list of those arrays, which its Clone copies down to every
 * step. SetCharaTarget and SetDeckPosition rewrite a step's frame and arrow from a screen
 * position, and GetShowTexture loads a texture from the asset bundle named by text. The static
 * helpers build asset and binary names from a tutorial id.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BattleTutorial
{
	public int eventType;
	public int delayFrame;
	public string text;
	public CloseType closeType;
	public int windowPositionX;
	public int windowPositionY;
	public int targetType;
	public int frameCenterX;
	public int frameCenterY;
	public int frameSizeX;
	public int frameSizeY;
	public int arrowPositionX;
	public int arrowPositionY;
	public int arrowAngle;

	public int naviId = -1;
	public bool isDispFrame = true;
	public bool isDispArrow = true;

	public enum TargetType
	{
		Direct,
		NoTarget,
		SomeChara,
		LeaderChara,
		FriendChara,
		Vip,
		SomeEnemy,
		SomeBoss,
		Deck0,
		Deck1,
		Deck2,
		Deck3,
		Deck4,
		Deck5,
		DeckSomeSkillMax,
		DeckSomeChara,
		DeckLeaderChara,
		DeckFriendChara,
		SpecialSkillCoop,
		SpecialChangeUnit,
	}

	/// <summary>
	/// The getters below read the same targetType integer as different enums, and which reading is
	/// meaningful is left to the caller.
	/// </summary>
	public TargetType GetTargetType()
	{
		return (TargetType)targetType;
	}

	public enum Command
	{
		SkillMax = 0,
		ShowTexture = 1,
	}

	public Command GetCommand()
	{
		return (Command)targetType;
	}

	public enum CloseType
	{
		CloseAll,
		ContinuesGuides,
	}

	public enum EventType
	{
		startDeploy,
		startGame,
		enemyAppear,
		skillMax,
		lockon,
		getMapItem,
		attackEnemy,
		attackPlayer,
		deadEnemy,
		deadPlayer,
		openSkill,
		moveDeck,
		changeStat,
		command,
		changeStatDeck,
		changeStatChara,
		changeStatSkillPanel,
		cutIn,
		closeTexture,
		waitDeadBoss,
		waitStageClear,
	}

	public EventType GetEventType()
	{
		return (EventType)eventType;
	}

	[System.Flags]
	public enum DisableStat
	{
		Deck = 0x00000001,
		Menu = 0x00000002,
		AutoCharge = 0x00000004,
		AimDrag = 0x00000008,
		FastForward = 0x00000010,
		StayGame = 0x00000020,
		StayCoop = 0x00000040,
		CharaCtrl0 = 0x00000080,
		CharaCtrl1 = 0x00000100,
		CharaCtrl2 = 0x00000200,
		MoveCtrl = 0x00000400,
	}

	/// <summary>
	/// Casts to a flags enum, so targetType 3 reads as Deck | Menu.
	/// </summary>
	public DisableStat GetDisableStat()
	{
		return (DisableStat)targetType;
	}

	[System.Flags]
	public enum DisableDeckSkillStat
	{
		Unit0TopLeft = 0x00000001,
		Unit1TopCenter = 0x00000002,
		Unit2TopRight = 0x00000004,
		Unit3BottomLeft = 0x00000008,
		Unit4BottomCenter = 0x00000010,
		Unit5BottomRight = 0x00000020,
		SwapLeft = 0x00000040,
		SwapCenter = 0x00000080,
		SwapRight = 0x00000100,
	}

	public DisableDeckSkillStat GetDisableDeckSkillStat()
	{
		return (DisableDeckSkillStat)targetType;
	}

	[System.Flags]
	public enum DisableCharaStat
	{
		LockEnemy = 0x00000001,
		LockFriend = 0x00000002,
		FireAttack = 0x00000004,
		FireHeal = 0x00000008,
	}

	public DisableCharaStat GetDisableCharaStat()
	{
		return (DisableCharaStat)targetType;
	}

	[System.Flags]
	public enum DisableSkillPanelStat
	{
		Fire = 0x00000001,
		Cancel = 0x00000002,
	}

	public DisableSkillPanelStat GetDisableSkillPanelStat()
	{
		return (DisableSkillPanelStat)targetType;
	}

	/// <summary>
	/// Starts the download in the constructor. Callers poll isDone, then read result, or error when
	/// the load failed.
	/// </summary>
	public class TextureLoader : global::IAsyncLoader<UnityEngine.Texture2D>
	{
		private UnityEngine.Texture2D _result;
		private bool _isDone = false;
		private string _error = string.Empty;

		public TextureLoader(string path)
		{
			_Constructor(path, false);
		}

		internal TextureLoader( string path, bool editor ){
			_Constructor(path, editor);
		}

		private void _Constructor(string path, bool editor){
			// Appends the extension only when it is absent, so "tex" and "tex.unity3d" name the
			// same bundle.
			if( path.Contains(".unity3d") == false ) {
				path += ".unity3d";
			}
			LocalFile.AssetBundleCtl.Download(path, (UnityEngine.Object ui)=> {
				UnityEngine.AssetBundle bundle = ui as UnityEngine.AssetBundle;
				if( bundle != null ) {
					// Loads every asset in the bundle as Texture2D, and result keeps only the last
					// one loaded.
					foreach(string file in bundle.GetAllAssetNames()) {
						_result = bundle.LoadAsset<UnityEngine.Texture2D>(file);
					}
					_isDone = true;
					// Releases the bundle's memory cache entry for this path once loading has
					// finished.
					LocalFile.AssetBundleCtl.DestroyMemoryCache(path, false);
				} else {
					_isDone = true;
					_error = "not AssetBundle";
					_result = null;
				}
			}, (LocalFile.Error e)=> {
				_result = null;
				_error = e.message;
				_isDone = true;
			});
		}

		public bool isDone {
			get {
				return _isDone;
			}
		}

		public UnityEngine.Texture2D result {
			get {
				return _result;
			}
		}

		public string error {
			get {
				return _error;
			}
		}
	}

	public TextureLoader GetShowTexture()
	{
		return new TextureLoader(text);
	}
	
	public BattleTutorial Clone()
	{
		// Every field is a value type or a string, so this shallow copy does not share mutable
		// state with the original.
		BattleTutorial result = (BattleTutorial)base.MemberwiseClone();
		return result;
	}

	/// <summary>
	/// Frames a character: the centre is offset by (0, -50) and the size is 120x200. When the
	/// centre x is under 500, the arrow goes 40 to the right of centre at angle 45, otherwise 40 to
	/// the left at 315, in both cases 50 less in y. A character at (300, 400) gives centre (300,
	/// 350), arrow (340, 300) and angle 45.
	/// </summary>
	public void SetCharaTarget(UnityEngine.Vector2 charaScreenPosition)
	{
		isDispFrame = true;
		IVector2 pos = charaScreenPosition + new IVector2(0, -50);
		frameCenterX = pos.x;
		frameCenterY = pos.y;
		frameSizeX = 120;
		frameSizeY = 200;
		isDispArrow = true;
		if ( frameCenterX < 500 )
		{
			arrowPositionX = frameCenterX + 40;
			arrowPositionY = frameCenterY - 50;
			arrowAngle = 45;
		}
		else
		{
			arrowPositionX = frameCenterX - 40;
			arrowPositionY = frameCenterY - 50;
			arrowAngle = 315;
		}
	}

	/// <summary>
	/// Frames a deck slot: the centre is offset by (103, 82) and the size is 212x170. The arrow
	/// sits at the centre x, 70 less in y, at angle 30. A deck at (0, 0) gives centre (103, 82) and
	/// arrow (103, 12).
	/// </summary>
	public void SetDeckPosition(UnityEngine.Vector2 deckScreenPosition)
	{
		isDispFrame = true;
		IVector2 pos = deckScreenPosition + new IVector2(103, 82);
		frameCenterX = pos.x;
		frameCenterY = pos.y;
		frameSizeX = 212;
		frameSizeY = 170;
		isDispArrow = true;
		arrowPositionX = frameCenterX;
		arrowPositionY = frameCenterY - 70;
		arrowAngle = 30;
	}
}

[Serializable]
public class BattleTutorialArray
{
	public List<BattleTutorial> battleTutorials = new List<BattleTutorial>();
	
	public BattleTutorialArray Clone()
	{
		BattleTutorialArray result = (BattleTutorialArray)base.MemberwiseClone();
		// Clones each step, so the copy's list and its steps are separate from the original's.
		result.battleTutorials = result.battleTutorials.ConvertAll(source => source.Clone());
		return result;
	}
}

[Serializable]
public class BattleTutorialInfo
{
	public List<BattleTutorialArray> mapBattleTutorials = new List<BattleTutorialArray>();
	
	public BattleTutorialInfo Clone()
	{
		BattleTutorialInfo result = (BattleTutorialInfo)base.MemberwiseClone();
		// Builds a new list of cloned arrays, so editing the copy leaves the original untouched.
		result.mapBattleTutorials = new List<BattleTutorialArray>();
		foreach ( BattleTutorialArray array in mapBattleTutorials )
		{
			result.mapBattleTutorials.Add(array.Clone());
		}
		return result;
	}

	public static string GetAssetDir()
	{
		return "Assets/SourceResources/BattleTutorial/";
	}

	public static string GetAssetBinDir()
	{
		return "Assets/ImportAssets/&BattleTutorialBin/";
	}

	/// <summary>
	/// Tutorial 5 maps to "Assets/SourceResources/BattleTutorial/Tutorial_5.asset".
	/// </summary>
	public static string GetAssetPath(int tutorialId)
	{
		return GetAssetPath("Tutorial_" + tutorialId);
	}

	public static string GetAssetPath(string name)
	{
		return GetAssetDir() + name + ".asset";
	}

	/// <summary>
	/// Tutorial 5 maps to "&amp;BattleTutorialBin/Tutorial_5".
	/// </summary>
	public static string GetBinName(int tutorialId)
	{
		return "&BattleTutorialBin/Tutorial_" + tutorialId;
	}
}
