/*
 * Declares the state of the Manager MonoBehaviour. It holds compile-time layout and frame-count
 * constants, a public static Manager reference, and Inspector-assigned prefabs, UI widgets, dialog
 * tweens and scene transforms. It also holds private counters, flags and references that persist
 * for the component's lifetime. Unity serializes the public fields and the one [SerializeField]
 * private field, so their values come from the scene or prefab. Every other private field starts
 * at its type default (0, false, null, zero vector or the enum's zero value) until code assigns
 * it. Static fields are shared by every Manager instance instead of being held per object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class Manager : MonoBehaviour
{
	// --------------------------------------------------
	//
	// クラス変数
	//
	// --------------------------------------------------

	public static Manager inctance;

	/// <summary>
	/// Private const, so it is implicitly static, substituted at compile time, not serialized and
	/// not tunable in the Inspector; changing it needs a rebuild. With arenaDeckY: 686 + 450 =
	/// 1136, the same total as battleDeckY + battleDeckH (786 + 350).
	/// </summary>
	private const float arenaDeckH = 450f;

	private const float arenaDeckY = 686f;

	private const float screenLimitCenter = 352f;

	private const float screenMarginCenter = 64f;

	/// <summary>
	/// Differs from arenaDeckH by -100 while battleDeckY differs from arenaDeckY by +100, which
	/// keeps the Y + H total at 1136 for both pairs.
	/// </summary>
	private const float battleDeckH = 350f;

	private const float battleDeckY = 786f;

	private const float MapLineWidth = 34f;

	/// <summary>
	/// Frame counts are ints, so their length in seconds depends on frame rate: 30 frames is half a
	/// second at 60 fps and one second at 30 fps.
	/// </summary>
	private const int EffectCutInFrame = 30;

	/// <summary>
	/// Shares the value 50 with EffectFollowFrame; run back to back after EffectCutInFrame the
	/// three add up to 30 + 50 + 50 = 130 frames.
	/// </summary>
	private const int EffectAttackFrame = 50;

	private const int EffectFollowFrame = 50;

	/// <summary>
	/// Private const int, so other classes cannot read this limit of 3 directly.
	/// </summary>
	private const int MaxSummonFriend = 3;

	public ArenaObjectsInGame arenaObjects;

	/// <summary>
	/// Starts at 0 on each new component because it is private and unserialized.
	/// </summary>
	private int arenaTime;

	private int arenaTacticsDisableFrames;

	/// <summary>
	/// Enum field, so it starts at TacticsType's zero-valued member, not at an unset state.
	/// </summary>
	private Chara.TacticsType arenaAITacticsType;

	private int arenaAITacticsDisableFrames;

	private int arenaAITacticsDelayFrames;

	private int arenaAIUpdateFrames;

	private GameObject arenaGameStartPrefab;

	private GameObject arenaWinPrefab;

	private GameObject arenaWinLoopPrefab;

	private GameObject arenaLosePrefab;

	private int arenaCacheHitCount;

	private bool isPauseIn;

	/// <summary>
	/// Public bools are serialized, so a value saved on the scene object overrides the false
	/// default at load.
	/// </summary>
	public bool isDeleteAllAttackerAtContinue;

	public bool isDispTips;

	public bool isForceDebugHud;

	public MapTimer mapTimer;

	public Tween waveInfoTween;

	public UILabel waveInfoLabel;

	public BoxCollider fullScreenTopCollider;

	public Transform tweenPanelsRoot;

	public GameObject gameStartPrefab;

	public GameObject bossStartPrefab;

	public GameObject gameOverPrefab;

	public GameObject stageClearPrefab;

	public GameObject missionCompletePrefab;

	public GameObject mapClearPrefab;

	public GameObject nextFloorPrefab;

	/// <summary>
	/// Private without [SerializeField], so Unity never stores a value for it and it is null on
	/// every load, unlike the public enemySkillPrefab below, whose reference comes from the scene
	/// or prefab.
	/// </summary>
	private GameObject _enemySkillPrefab;

	public GameObject enemySkillPrefab;

	/// <summary>
	/// [SerializeField] makes Unity serialize and show this private field in the Inspector while
	/// keeping it hidden from other classes; removing the attribute would leave it null at runtime
	/// unless code assigns it.
	/// </summary>
	[SerializeField]
	private GameObject bossCutinPrefab;

	public GameObject specialRewardSuccessPrefab;

	public GameObject specialRewardFailedPrefab;

	public GameObject skillDebugPrefab;

	private SkillDebug skillDebug;

	public UISprite nameTabSprite;

	public GameObject exitMarkerPrefab;

	public Transform markerRoot;

	public GameObject markerPrefab;

	public CutIn cutIn;

	public CutIn2 cutIn2;

	/// <summary>
	/// Serialized array of components: its length and elements come from the scene or prefab, not
	/// from code.
	/// </summary>
	public CutInCoop[] cutInCoops;

	public WipeWind wipeWind;

	public Transform progressMapRoot;

	public Tween progressMapTween;

	public UILabel progressMapTitleLabel;

	public UILabel progressMapFloorLabel;

	public UISprite progressMapBarSprite;

	public UISprite progressMapArrowSprite;

	public Transform progressMapCharaRoot;

	public Transform QuakeRoot;

	public Transform mapRoot;

	public Transform mapScrollRoot;

	public Transform shadowRoot;

	public Transform charaRoot;

	public Transform mapInCharaRoot;

	public Transform hpBarRoot;

	public Transform markRoot;

	public Transform riseLabelRoot;

	public Transform dropRingEggRoot;

	public Transform overRoot;

	public Transform overMapRoot;

	public Transform exitMarkerRoot;

	public UILabel dropGem01Label;

	public UILabel dropGem02Label;

	public UILabel dropGem03Label;

	public Transform deckIconRoot;

	public Transform deckIconRootL;

	public Transform deckIconRootC;

	public Transform deckIconRootR;

	public GameObject deckIconPrefab;

	public Transform deckRoot;

	public Transform headerRoot;

	public Transform footerRoot;

	public AuraBookButton auraBookButton;

	public Tween deckTween;

	public BoxCollider deckDisableCollider;

	public Transform dialogRoot;

	public Tween dialogFadeTween;

	public Tween dropIconDisableFadeTween;

	public Transform deckBlendEffect;

	public Transform deckAdditiveEffect;

	/// <summary>
	/// Its length and entries are set in the Inspector; nothing here fixes how many buttons it
	/// holds.
	/// </summary>
	public GameObject[] backTargetButtons;

	public GameObject skillConfirmTitle;

	public GameObject auraBookConfirmTitle;

	public GameObject coopSkillConfirmTitle;

	public GameObject skillSwitchButton;

	public Map map;

	public GameObject mapObjSortPrefab;

	public GameObject mapEffectPrefab;

	public Transform mapEffectBackRoot;

	public Transform mapEffectFloorRoot;

	public Transform mapEffectFrontRoot;

	public UISprite skillPositionCursor;

	public Transform skillMarker;

	public UISprite skillMarkerSprite;

	public RangeCircle rangeCircle;

	public RangeCircle rangeCircle2;

	public UISprite aimArrowSprite;

	public GameObject lockOnMarkerPrefab;

	public LockOnMarker lockOnMarker;

	public GameObject attackerPrefab;

	public GameObject defenderPrefab;

	public GameObject charaShadowPrefab;

	public GameObject hpBarPrefab;

	public GameObject autoMarkerPrefab;

	public GameObject markIconPrefab;

	public GameObject skillIconPrefab;

	public GameObject mapItemPrefab;

	public GameObject subDeckPrefab;

	public GameObject selectedDeckPrefab;

	public GameObject mapEffBlendPrefab;

	public GameObject mapEffAdditivePrefab;

	public GameObject mapEffSubtractionPrefab;

	public GameObject menuButtonPrefab;

	public GameObject infoLabelPrefab;

	public GameObject riseLabelPrefab;

	public GameObject flyingLabelPrefab;

	public GameObject skillEffectRestTimePrefab;

	public GameObject dropEggPrefab;

	public GameObject dropRingPrefab;

	public GameObject dropGemPrefab;

	public GameObject buyGemButtonPrefab;

	public InfoDialog infoDialog;

	public Tween menuDialog;

	public UILabel menuDialogDungeonNameLabel;

	public UILabel menuDialogStageNameLabel;

	public UILabel menuDialogMapLabel;

	public Transform menuDialogExitButton;

	public UISprite menuDialogExitButtonSprite;

	public UILabel menuDialogExitButtonLabel;

	public Transform menuDialogRewardRoot;

	public UILabel menuDialogRewardLabel;

	public Transform menuDialogRewardClearSprite;

	public Transform menuDialogRewardTitleSprite;

	public Transform menuDialogMapSkillRoot;

	public UILabel menuDialogMapSkillLabel;

	public Transform menuDialogMapSkillTitleSprite;

	public Transform menuDialogMapSkillSecondRoot;

	public Transform menuDialogGetItem;

	public Tween optionDialog;

	public Tween getItemDialog;

	public UILabel getItemExpLabel;

	public UILabel getItemRingLabel;

	public Transform getItemEggRoot;

	public Transform getItemGemRoot;

	public Tween exitDialog;

	public Tween continueDialog;

	public UILabel continueDialogLabel;

	public Tween continueConfirmDialog;

	public Tween giveUpDialog;

	public UILabel giveUpDialogLabel;

	public Tween tipsDialog;

	public Tween nextDialog;

	public Tween noGemDialog;

	public Tween shopDialog;

	public Transform shopDialogButtonRoot;

	public JewelBonusDialog shopJewelBonusDialog;

	public Tween shopResultDialog;

	public UILabel shopResultDialogLabel;

	public Tween jewelBonusDialog;

	public BoxCollider pressFullscreenSummonFriend;

	public BoxCollider pressFullscreenTap;

	public BoxCollider missionFailedFullscreenTap;

	public UISprite spriteTouchScrreen;

	public TransitDialog transitDialog;

	public SubDeckDialog subDeckDialog;

	public SummonFriendConfirmPanel summonFriendConfirmDialog;

	public Tween loseTipsDialog;

	public UILabel loseTipsDialogSubTitle;

	public UILabel loseTipsDialogLabel;

	public Tween selectConfirmDialog;

	public Transform selectConfirmOkButton;

	public UISprite selectConfirmOkButtonSprite;

	public UILabel selectConfirmOkButtonLabel;

	public Transform selectConfirmCancelButton;

	public UISprite selectConfirmCancelButtonSprite;

	public UILabel selectConfirmCancelButtonLabel;

	public UILabel confirmSkillCharaNameLabel;

	public UILabel confirmSkillSkillNameLabel;

	public UILabel confirmSkillSkillDetailLabel;

	public UILabel exitDialogLabel;

	public Tween connectingPlateTween;

	public Tween EulaTween;

	public GenericDialog genericDialog;

	public ErrorDungeonDialog errorDungeonDialog;

	public UIButtonMessage pauseButton;

	public Tween pauseButtonTween;

	public UILabel purposeLabel;

	public UILabel purposeLabelAtMenu;

	public StartDialog startDialog;

	public DefenderHpBar defenderHpBar;

	public UILabel stageLabel;

	public UILabel moneyLabel;

	public UISprite getItemSprite;

	public UILabel getItemLabel;

	public UISprite getGemSprite;

	public UILabel getGemLabel;

	public UISprite fadeSprite;

	public Transform loadingRoot;

	public UILabel loadingLabel;

	public UISprite loadingPercentSprite;

	public UILabel tipsTitleLabel;

	public UILabel tipsTextLabel;

	public GameObject debugPanelPrefab;

	private DebugPanel debugPanel;

	/// <summary>
	/// Vector3 is a struct, so this starts at (0, 0, 0) rather than null until a position is
	/// stored.
	/// </summary>
	private Vector3 _mapRootOrgPosition;

	/// <summary>
	/// Private array reference, so it is null until code creates or assigns it; indexing it before
	/// that throws.
	/// </summary>
	private MapRoot[] mapRoots;

	public MapScrollManager mapScrollManager;

	/// <summary>
	/// Static and private, so one value is shared by every Manager and keeps its value when a
	/// Manager is destroyed and another is created; Unity does not serialize static fields.
	/// </summary>
	private static bool isEvent;

	/// <summary>
	/// Static reference to a Unity object; if that object is destroyed, the reference remains but
	/// Unity's overloaded == reports it as null.
	/// </summary>
	private static GenericDialog dialogInstance;

	private int getExp;

	private int getRing;

	private int getRealRing;

	private int useAuraBookCount;

	/// <summary>
	/// Both _hp and _maxHp start at 0, so a ratio of the two divides by zero until _maxHp is set.
	/// </summary>
	private int _hp;

	private int _maxHp;

	private bool isApplyMapHP;

	/// <summary>
	/// Public despite the underscore, so Unity serializes it and any class can write it; a value
	/// saved in the scene replaces 0 at load.
	/// </summary>
	public int _summonFriendPoint;

	private int totalFrame;

	private int rangeAnimFrame;

	private int deckIconAnimFrame;

	private int attackerCreateCount;

	private int attackerDeadCount;

	private int waveInfoFrame;

	private int waveCount;

	private int waveIndex;

	private Manager.ContinueTemporary continueTemporary;

	private int bossCount;

	private int bossDeadCount;

	private bool isAfterWaitDestroyAll;

	private bool isDisableNextMap;

	private int mapIndex;

	private int eggsSeed;

	private MapInfo[] mapInfos;

	private EnemySetData[] enemySets;

	private int enemySeed;

	private int enemySeedLevel;

	/// <summary>
	/// Keyed by int; the dictionary itself is null until constructed, and lookups by a missing key
	/// throw with the indexer.
	/// </summary>
	private Dictionary<int, AIPattern.AIPatternList> aiPatterns;

	/// <summary>
	/// Like waveAttackerCount below, an int array that stays null until sized.
	/// </summary>
	private int[] waveCreateCount;

	public Defender vip;

	public AuraBook.IAuraBookData auraBookData;

	public StageInfo stageInfo;

	private int[] waveAttackerCount;

	private int totalAttackerCount;

	private Defender defenderCursor;

	private Marker allocateMarker;

	private Defender selectDefender;

	private DeckIcon selectDeckIcon;

	private DistributeMapEggs mapEggs;

	private int[] mapRings;

	private DistributeMapGems mapGems;

	private int bonusPlayFrame;

	private bool isAllDefenderAliveAtClear;

	private bool lastDieAttackerBySkill;

	private int wipeOutDelay;

	private int wipeInDelay;

	/// <summary>
	/// progressMapX, progressMapVX and targetProgressMapX all start at 0f.
	/// </summary>
	private float progressMapX;

	private float progressMapVX;

	private float targetProgressMapX;

	private GlobalObject go;

	private ArenaApi _arenaApi;

	private float quakePower;

	private int getItemFrame;

	private int getGemFrame;

	private bool isAlert;

	private int alertFrame;

	private Manager.BossCutInState bossCutInState;

	private int bossCutInCount;

	/// <summary>
	/// Three independent flags, all false on a new component.
	/// </summary>
	private bool firstBossCutinSE;

	private bool secondBossCutinSE;

	private bool thirdBossCutinSE;

	private bool isTouchPause;

	private bool isCutinPause;

	/// <summary>
	/// phase and prevPhase both start at Phase's zero value, so they compare equal until one of
	/// them is assigned.
	/// </summary>
	private Manager.Phase phase;

	private Manager.Phase prevPhase;

	private int phaseFrame;

	private float loadingPercent;

	private int gameFrame;

	private int playFrame;

	private Manager.TouchMode touchMode;

	/// <summary>
	/// Both mouse positions start at Vector3.zero, so a difference taken before any touch is
	/// recorded is zero.
	/// </summary>
	private Vector3 startMousePosition;

	private Vector3 lastMousePosition;

	private float mouseTouchTime;

	private float mouseDragTime;

	private int cutInFrame;

	private SkillCombo cutInSkillCombo;

	private bool isFinishedLoadMap;

	private MapLoader mapLoader;

	private Defender progressMapChara;

	private bool isDialogClick;

	public UISprite autoBattleSprite;

	/// <summary>
	/// Private and unserialized, so it is false on each load whatever autoBattleSprite shows.
	/// </summary>
	private bool isAutoBattle;

	public UISprite[] fastForwardSprites;

	private bool isApplyAutoSkill;

	public GameObject[] doubleFrames;

	private TweenPanel mapClearTweenPanel;

	private TweenPanel gameStartTweenPanel;

	private TweenPanel bossStartTweenPanel;

	private TweenPanel stageClearTweenPanel;

	private TweenPanel gameOverTweenPanel;

	private BossCutIn bossCutinTweenPanel;

	public Texture bossCutinTexture;

	/// <summary>
	/// Public string, so its value is serialized with the component and set from the Inspector.
	/// </summary>
	public string bossCutinName;

	public GameObject cutInWordPrefab;

	public Tween shopInputAgeDialog;

	public Tween shopAgeCheckConfirmDialog;

	public Tween shopInputErrorDialog;

	public Tween shopChargeConsentConfirmDialog;

	public UILabel m_inputAgeLabel;

	public UILabel m_checkAgeLabel;

	public UILabel m_errorText;

	public UILabel m_shopAgeLimitTitleLabel;

	public UILabel m_shopAgeLimitValueLabel;

	public UILabel m_shopCCAgeLimitTitleLabel;

	public UILabel m_shopCCAgeLimitValueLabel;

	/// <summary>
	/// Private, unserialized reference, so it is null rather than an empty string until assigned.
	/// </summary>
	private string m_inputAge;

	private Manager.ConfirmAgePhase m_nowPhase;

	private ErrorDungeonDialog.Type errorDungeonDialogType;

	public bool debugSkillIdEnabled;

	public Transform blendEffectUnderRoot;

	public Transform additiveEffectUnderRoot;

	public Transform blendEffectOverRoot;

	public Transform additiveEffectOverRoot;

	public GameObject attackEffectFirePrefab;

	public GameObject attackEffectSparkPrefab;

	public GameObject skillAttackEffectPrefab;

	public GameObject skillParamEffectPrefab;

	public GameObject charaAnimEffectPrefab;

	public GameObject attackAnimEffectPrefab;

	public GameObject treasureBoxEffectPrefab;

	private int lastWalkSeFrame;

	private bool isReward;

	private TweenPanel rewardPlayTweenPanel;

	/// <summary>
	/// deckFrame, deckPhase, waitMax and waitCount are public, so any class can read or overwrite
	/// them, and Unity serializes their saved values.
	/// </summary>
	public int deckFrame;

	public Manager.DeckPhase deckPhase;

	public int waitMax;

	public int waitCount;

	private bool passedPlayRestoreMember;

	private bool _isConnecting;

	private Manager.ConnectManager connectManager;

	/// <summary>
	/// _isDoubleSkill, _skill, _skillChara, skillTarget, _skillCoop and _skillNoActuate start at
	/// false, null, null, the enum zero value, 0 and the type default respectively.
	/// </summary>
	private bool _isDoubleSkill;

	private Skill _skill;

	private Chara _skillChara;

	private Manager.SkillTarget skillTarget;

	private int _skillCoop;

	private Manager.SkillNoActuate _skillNoActuate;

	private bool playFirstSkill;

	private bool playSecondSkill;

	private int swapCount;

	private int teleportCount;

	/// <summary>
	/// Vector2 struct, so it holds (0, 0) until a source position is stored.
	/// </summary>
	private Vector2 teleportSrcPosition;

	private CharaAnimEffect skillStartEffect;

	private Manager.PhaseEffectState phaseEffectState;

	private Manager.PhaseSkillState phaseSkillState;

	private int phaseSkillStateTime;

	private Chara reflectActionChara;

	private int reflectActionDelay;

	/// <summary>
	/// reflectActionDelay and reflectActionFrame are plain ints starting at 0; reflectActionPhase
	/// starts at its enum's zero member.
	/// </summary>
	private int reflectActionFrame;

	private Manager.ReflectActionPhase reflectActionPhase;

	private Manager.SummonFriendController summonFriendController;

	private TreasureHunter.IParamSummonFriend summonFriendParameter;

	public SummonFriendUIController summonFriendUIController;

	public Transform summonFriendPanelRoot;

	public GameObject summonFriendFramePrefab;

	public GameObject summonFriendTextPrefab;

	private Manager.TreasureBoxController treasureController;

	public Transform treasurePanelRoot;

	public GameObject treasurePanelPrefab;

	public GameObject treasureEffectLightPrefab;

	public TutorialPanel tutorialPanel;

	public TutorialTexturePanel tutorialTexturePanel;

	/// <summary>
	/// Public collider array and an int counter, both serialized; the array's length comes from the
	/// Inspector.
	/// </summary>
	public BoxCollider[] defenderSkillColliders;

	public int defenderSkillCollidersEnable;

	private int battleTutorialId;

	/// <summary>
	/// Each of these four BattleTutorial enum fields starts at its zero-valued member.
	/// </summary>
	private BattleTutorial.DisableStat disableStat;

	private BattleTutorial.DisableDeckSkillStat disableDeckSkillStat;

	private BattleTutorial.DisableCharaStat disableCharaStat;

	private BattleTutorial.DisableSkillPanelStat disableSkillPanelStat;

	/// <summary>
	/// These tallies are ints starting at 0; C# arithmetic is unchecked by default, so an increment
	/// past int.MaxValue wraps to a negative value instead of throwing.
	/// </summary>
	private int moveDeckCount;

	private int attackDefenderCount;

	private int attackAttackerCount;

	private int deadDefenderCount;

	private int deadAttackerCount;

	private int deadBossCount;

}
