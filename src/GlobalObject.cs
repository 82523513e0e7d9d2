/*
 * Holds the game's shared client state in one MonoBehaviour. Awake replaces any earlier instance,
 * and other code reaches it through the static instance field. StartLoadGameData runs a chain of
 * coroutines in a fixed phase order: each downloads master data from asset bundles, decodes it and
 * indexes it into lookup dictionaries, and a phase counter feeds GetLoadGameDataProcess. The many
 * Apply methods copy server responses into PlayerInfo and into the arena, campaign, hunter mission
 * and treasure hunter state, usually ending with playerInfo.Save. Many lookups return placeholder
 * objects instead of null for unknown ids. The class also loads and releases textures, effect
 * animations, sound effects and background music.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LorriRix.Home;

public partial class GlobalObject : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the newest component. A later Awake destroys the earlier instance's
	/// GameObject, so only one survives. ResetNewInfo tolerates this being null.
	/// </summary>
	public static GlobalObject instance;
	
	public const int MINIMUM_HELPER = 5;
	
	public const int INVALID_UNIT_NO = -1;
	
	public const int FP_FRIEND = 40;	

	public const int FP_HELPER = 10;

	#region 変数
	public int		sim;
	public string	token = string.Empty;
	public bool		iccid;
	public int		openInherit;
	public int		selectUser;
	public int		deleteUser;
	public ResResetSelectData.User local;
	public ResResetSelectData.User server; 
	public float virtualWidth = 640f;
	public float virtualHeight = 1136f;
	public float headerHeight = 40f;
	public float headerHeight_iOS = 20f;

	public readonly static int LOCALE_TIME = 8;

	/// <summary>
	/// Local hour and minute (default 4:00) at which a new day starts. ResetLastDate and the
	/// campaign banner setters read both values.
	/// </summary>
	[NonSerialized]
	public int rolloverHour = 4;

	[NonSerialized]
	public int rolloverMinute;

	[NonSerialized]
	public PlayerParamInfo playerParamInfo = new PlayerParamInfo();

	[NonSerialized]
	public PlayerInfo playerInfo = new PlayerInfo();

	/// <summary>
	/// Loaded in Awake from saved data. IsExistBattleMilestone reports whether it is non-null.
	/// </summary>
	[NonSerialized]
	public BattleMilestone battleMilestone;

	[NonSerialized]
	public HunterReportInfo hunterReportInfo = new HunterReportInfo();

	[NonSerialized]
	public DungeonInfo dungeonInfo = new DungeonInfo();

	[NonSerialized]
	public HunterMissionInfo hxmDungeonInfo = new HunterMissionInfo();

	[NonSerialized]
	public TreasureHunter.DungeonInfo txhDungeonInfo = new TreasureHunter.DungeonInfo();

	[NonSerialized]
	public TreasureHunter.ParamInfo txhParamInfo = new TreasureHunter.ParamInfo();

	/// <summary>
	/// Holds the progress positions written by the ApplyDungeonList methods. The
	/// Apply*StageClearInfos walks read them.
	/// </summary>
	[NonSerialized]
	public MissionInfo missionInfo = new MissionInfo();

	/// <summary>
	/// Stamp from TimeUtil.GetNowTime taken when a dungeon list response is applied.
	/// ResetDungeonListUpdateTimer sets it back to 0.
	/// </summary>
	[HideInInspector]
	public int newDungeonListUpdateTime;
	
	[HideInInspector]
	public int selectedMissionOpenDate;
	
	[HideInInspector]
	public int selectedMissionCloseDate;

	/// <summary>
	/// Filled in LoadParamsCoroutine and kept open, so that LoadStageInfo can read stage entries
	/// synchronously.
	/// </summary>
	private AssetBundle stageAssetBundle;

	//Effectで使うatlasBlend
	public UIAtlas atlasBlend;
	//Effectで使うatlasAdditive
	public UIAtlas atlasAdditive;
	//Effectで使うatlasSubtraction
	public UIAtlas atlasSubtraction;
	//運営情報リンク
	private InfoLinks resInfoLinks = new InfoLinks();
	//累計ログイン数
	private int totalLoginCount;
	[HideInInspector]
	public HomeHelpDataWrapper hhdWrapper = new HomeHelpDataWrapper();
	public DataHomeSortFilter homeSortfilter;
	public DataHomeMailFilter homeMailFilter = new DataHomeMailFilter();

	[NonSerialized]
	public ResGachaNews gachaNews = new ResGachaNews();

	[NonSerialized]
	public CampaignGachaBannerData campaignGachaBanner = new CampaignGachaBannerData();

	[NonSerialized]
	public ResSNSMessage snsMessage = new ResSNSMessage();

	[NonSerialized]
	public CampaignBannerData campaignBanner = new CampaignBannerData();

	/// <summary>
	/// One pending dungeon. ApplyCampaignComeback sets it, and CheckReserveDungeon,
	/// ApplyReserveDungeon, GetReserveDungeon and ClearReserveDungeon read or clear it.
	/// </summary>
	private ReserveDungeonData reserveDungeon = new ReserveDungeonData();
	
	[NonSerialized]
	public TransitMode transitMode;
	
	/// <summary>
	/// The reward* fields hold the result of the last ApplyDungeonClear or ApplyHxMClear. The
	/// rewardOld* fields are snapshots taken before that response was applied, so gains can be
	/// computed as differences.
	/// </summary>
	[HideInInspector]
	public int rewardRing;
	
	
	[HideInInspector]
	public int rewardExp;
	
	[NonSerialized]
	public ResRewardUnit[] rewardUnits = new ResRewardUnit[0];

	[NonSerialized]
	public ResUnit[] rewardDeckUnits = new ResUnit[0];

	[HideInInspector]
	public int		rewardJewel;

	[HideInInspector]
	public int		rewardNormalGem;

	[HideInInspector]
	public int		rewardRareGem;

	[HideInInspector]
	public int		rewardSpecialGem;

	[HideInInspector]
	public int		rewardOldPlayerRank;
 
	[HideInInspector]
	public int		rewardOldPlayerExp;
 
	[HideInInspector]
	public int		rewardOldPlayerMoney;

	[NonSerialized]
	public MemberInfo[] rewardOldDeck = new MemberInfo[0];
 
	/// <summary>
	/// Per deck slot, the lpt gained in the last clear: the new value minus the value in
	/// rewardOldDeck, or 0 where either slot is empty.
	/// </summary>
	[HideInInspector]
	public int[]	rewardGetLpts = new int[0];

	[HideInInspector]
	public bool		battleBonusPerfect;

	[HideInInspector]
	public bool		battleBonusTime;

	[HideInInspector]
	public bool		battleBonusSkillFinish;
	
	[HideInInspector]
	public bool     arenaIsWin;

	[HideInInspector]
	public bool     arenaReturnTop;
	
	/// <summary>
	/// Cumulative experience by rank, filled at the end of LoadParamsCoroutine. Element r is the
	/// total from rank 1 up to rank r, and element 0 stays 0.
	/// </summary>
	[NonSerialized]
	public int[]	totalExps = new int[0];
	
	
	public int unitCount;
	
	/// <summary>
	/// Every loaded unit, player and enemy, keyed by unit id. GetUnit returns a shared placeholder
	/// for ids not present.
	/// </summary>
	[HideInInspector]
	public Dictionary<int, Unit> units;
	
	/// <summary>
	/// Second characters of two-character pairs, keyed by their own id.
	/// </summary>
	[HideInInspector]
	public Dictionary<int, Unit> pairUnits;
	
	/// <summary>
	/// Reverse map from a pair unit id to the main unit that names it as pairUnitId. It is built
	/// from units, so it is only valid after LoadParamsCoroutine.
	/// </summary>
	[HideInInspector]
	public Dictionary<int, Unit> masterUnitsRef;
	
	/// <summary>
	/// Unit ids in load order, unlike skillIds, which is sorted.
	/// </summary>
	[HideInInspector]
	public List<int> unitIdList;
	
	[HideInInspector]
	public BoostManager boostManager;
	
	[HideInInspector]
	public List<DoubleCharacterCursor> doubleCharacterCursors;

	[HideInInspector]
	public HomeHunterReportManager homeHunterReportManager = new HomeHunterReportManager();

	[NonSerialized]
	[HideInInspector]
	public HomeStringList homeStringList;

	public CYSAREX.Updater updater = new CYSAREX.Updater();

	#endregion

	#region AuraBook
	
	/// <summary>
	/// Created lazily by DummyUnit and then shared by every failed unit lookup. A change made to a
	/// returned placeholder is therefore seen by all later misses.
	/// </summary>
	[NonSerialized]
	private Unit _DummyUnit;

	/// <summary>
	/// Aura book master data keyed by m_SeqId. GetAuraBook inserts an empty entry for an unknown
	/// id, so this dictionary can grow after loading.
	/// </summary>
	[HideInInspector]
	public Dictionary<int, AuraBook.AuraBookData> auraBooks;

	#endregion AuraBook

	#region Skill
	[HideInInspector]
	public Dictionary<int, Skill>	skills;
	
	/// <summary>
	/// All skill ids, sorted ascending after load. GetSkillIdsIndex returns positions in this
	/// order.
	/// </summary>
	[HideInInspector]
	public List<int> skillIds;
	
	private Skill _DummySkill;
	#endregion Skill
	
	#region LeaderSkill
	[HideInInspector]
	public Dictionary<int, LeaderSkill> leaderSkills;
	#endregion LeaderSkill
	
	#region AbilitySkill
	[HideInInspector]
	public Dictionary<int, AbilitySkill> abilitySkills;
	#endregion AbilitySkill

	/// <summary>
	/// GetSkillCombo searches this list in order and compares the first six ids of each entry.
	/// </summary>
	[NonSerialized]
	public List<SkillCombo> skillComboList = new List<SkillCombo>();

	[NonSerialized]
	public EvoAbilityTree	evoAbilityTree = new EvoAbilityTree();
	
	#region HelpData
	public HelpData	helpDataRoot;
	public List<HelpData> helpDataList = new List<HelpData>();
	#endregion
	/// <summary>
	/// Created in Awake when not assigned in the scene. newsTexts, authckey, ClearHash and
	/// IsUpdatePlateTransit read it directly.
	/// </summary>
	public AppNet net;
	
	public StoryEventController	storyEventControler;
	public TutorialController	tutorialControler;

	public List<FriendInfo> newUserList = new List<FriendInfo>();
	public int				newUserUpdateTime;

	// 未読メール
	public List<ResMails> messages = new List<ResMails>();
	
	//未読ガチャメール
	public List<ResMsg> gachaMessages = new List<ResMsg>();

	//ログイン日
	public int loginDate = -1;
	//直近のログイン日
	public DateTime lastDate;
	
	public ShopData shopData;

	public int tokenType = -1;
	
	public string retryToken;
	
	/// <summary>
	/// Indexed by frame color number, with each entry's comment naming its color. Several indices
	/// share the same white or dark value.
	/// </summary>
	public Color32[] frameColorList = new Color32[]{
		new Color32(255, 255, 255, 255),	// 無し
		new Color32(246, 108, 111, 255),	// 赤
		new Color32(137, 235, 1, 255),	// 緑
		new Color32(1, 227, 106, 255),	// 青緑
		new Color32(1, 137, 237, 255),	// 青
		new Color32(175, 119, 1, 255),	// 橙
		new Color32(255, 255, 255, 255),	// 白
		new Color32(51, 1, 52, 255),    // 黒
		new Color32(51, 1, 52, 255),    // 黒
		new Color32(51, 1, 52, 255),    // 黒
		new Color32(255, 255, 255, 255),    // 白
		new Color32(255, 255, 255, 255),    // 白
		new Color32(255, 255, 255, 255),    // 白
	};
	
	/// <summary>
	/// Each campaign list is replaced as a whole by its ApplyCampaign* method. The exception is
	/// ApplyCampaignLimitedAura, which appends to campaignMission and campaignMix.
	/// </summary>
	public List<CampaignBisucuitShop> campaignBisucuitShop = new List<CampaignBisucuitShop>();
	
	public List<CampaignMix> campaignMix = new List<CampaignMix>();
	
	public List<CampaignMission> campaignMission = new List<CampaignMission>();

	public List<CampaignGacha> campaignGacha = new List<CampaignGacha>();

	public List<CampaignGachaFree> campaignGachaFree = new List<CampaignGachaFree>();
	
	public List<CampaignGachaOmake> campaignGachaOmake = new List<CampaignGachaOmake>();
	
	public PresentInfo presentInfo = new PresentInfo();
	
	[NonSerialized]
	public List<CampaignExtrasId> campaignInBattle = new List<CampaignExtrasId>();
	
	public JewelBonusInfo jewelBonusInfo = new JewelBonusInfo();
	/// <summary>
	/// Set by ApplyPurchaseJewel or ApplyJewelBonusInfo and cleared by ResetPurchaseState. It is
	/// exposed read-only through IsJewelBonus.
	/// </summary>
	private bool isJewelBonus;
	
	[NonSerialized]
	public List<ResDungeonDrop>	dungeonDrops = new List<ResDungeonDrop>();

	[NonSerialized]
	public List<ResDungeonGemDrop> dungeonGemDrops = new List<ResDungeonGemDrop>();

	/// <summary>
	/// Built by CreateTreasureBox. It is null when the last response had no treasure or its item
	/// was not found in the item master data.
	/// </summary>
	[NonSerialized]
	public BattleMilestone.TreasureParam dungeonTreasure;

	/// <summary>
	/// Enemy set ids from the last treasure hunter clear, replaced by each
	/// ApplyTreasureHunterClear.
	/// </summary>
	[NonSerialized]
	public List<int> enemySetIds = new List<int>();

	[NonSerialized]
	public ArenaListBin arenaListBin = new ArenaListBin(); 

	[NonSerialized]
	public ArenaParamBin arenaParamBin = new ArenaParamBin();

	[NonSerialized]
	public ArenaSubjectMasterTable arenaSubjectBin = new ArenaSubjectMasterTable();

	/// <summary>
	/// The time passed to SetCurrentArenaList. GetArenaStat compares the arena window against this
	/// stored time, not the live clock.
	/// </summary>
	[HideInInspector]
	public int arenaTimeCurrent = 0;
	/// <summary>
	/// Null until SetCurrentArenaList or ResetCurrentArenaList runs, and set back to null when
	/// parameters are reloaded. The currentArena* properties dereference it directly, so it must be
	/// set before they are read.
	/// </summary>
	private ArenaList arenaListCurrent = null; 

	[HideInInspector]
	public ArenaMatchingType arenaType;		// 対戦モード

	[HideInInspector]
	public int arenaId = 0;												// アリーナID

	[HideInInspector]
	public int arenaRank = 0;											// ランク

	[HideInInspector]
	public int arenaFloor = 0;											// フロア

	[HideInInspector]
	public int arenaPoint = 0;											// 到達ポイント

	[HideInInspector]
	public int arenaWinNum = 0;											// 対戦勝利数

	[HideInInspector]
	public int arenaLoseNum = 0;										// 対戦敗北数

	[HideInInspector]
	public int arenaOldFloor = 0;										// 直前のフロア
	
	[HideInInspector]
	public int arenaOldPoint = 0;										// 直前のポイント

	[NonSerialized]
	public MemberInfo[] arenaOldDeck = new MemberInfo[0];				// 戦前のデッキ状態

	[HideInInspector]
	public int[] arenaGetLpts = new int[0];								// 取得した限界突破値
	
	/// <summary>
	/// Update stamps for the arena views. SetCurrentArenaList() sets the info stamp, and each
	/// Reset*UpdateTimer method puts its stamp back to 0.
	/// </summary>
	[HideInInspector]
	public int arenaInfoUpdateTime;

	[HideInInspector]
	public int arenaRecordUpdateTime;

	[HideInInspector]
	public int arenaRankingAllUpdateTime;

	[HideInInspector]
	public int arenaRankingFriendUpdateTime;

	[HideInInspector]
	public List<ArenaRecord> arenaRecord = new List<ArenaRecord>();	// 戦歴

	/// <summary>
	/// IsArenaRankingHistory compares this with arenaId.
	/// </summary>
	[HideInInspector]
	public int arenaIdRankingCurrent;

	/// <summary>
	/// Rankings per arena id. SetArenaRankingAll stores copies, so later changes to a response list
	/// do not reach this cache.
	/// </summary>
	[NonSerialized]
	[HideInInspector]
	public Dictionary<int, List<ArenaRank>> arenaRankingAll = new Dictionary<int, List<ArenaRank>>();  // 全ユーザーランキング
	
	[NonSerialized]
	[HideInInspector]
	public Dictionary<int, List<ArenaRank>> arenaRankingFriend = new Dictionary<int, List<ArenaRank>>();  // フレンドランキング

	[NonSerialized]
	public Arena.SubjectClearData arenaSubjectClearData = new Arena.SubjectClearData();	// クリア済みの腕試しミッション

	[HideInInspector]
	public bool arenaConnectMatching = false;							// マッチング中

	[HideInInspector]
	public List<ResArenaOpponent> arenaOpponents = new List<ResArenaOpponent>();			// 戦う相手
	
	/// <summary>
	/// Not validated when assigned. The increment, decrement and getter methods wrap it into the
	/// opponent list's range.
	/// </summary>
	[HideInInspector]
	public int arenaSelectedOpponent = 0;								// 現在選ばれてる対戦相手

	public bool arenaSimultaneousAttack;

	public bool arenaInterruptOpponentSkill;

	[NonSerialized]
	public int arenaAttackSpeed = 1;

	public bool arenaSkillPoint = true;

	public int arenaZoomScale = 25;

	public int arenaZoomDelay = 5;

	public int arenaZoomInSpeed = 12;

	public int arenaZoomOutSpeed = 6;

	[NonSerialized]
	public LimitedAuraParamBin limitedAuraParamBin = new LimitedAuraParamBin();

	/// <summary>
	/// Each entry links to its next level through nextId. GetCurrentLimitedAura and
	/// GetLimitedAuraMaxLevel follow these links until IsTerminated.
	/// </summary>
	[HideInInspector]
	public Dictionary<int, LimitedAura> limitedAuras;					// オーラパラメータ

	private LimitedAura _DummyLimitedAura;								// オーラパラメータ (Dummy)

	//切り抜くプレートのPos
	Dictionary<int, string>[] TextureNames = new Dictionary<int, string>[(int)TextureNamesType.Count];
	/// <summary>
	/// Maps a card id to a pixel rectangle. SetPlateUV turns it into normalized UVs and shows the
	/// full texture for ids missing here.
	/// </summary>
	Dictionary<int, Rect> TrimmingPlate = new Dictionary<int, Rect>();

	/// <summary>
	/// Decoded aura textures keyed 1 to 8. EncodeAuraAssetToTexture makes them from AuraAssets, and
	/// UnloadAuraTexture destroys them.
	/// </summary>
	Dictionary<int, Texture2D> AuraTexture = new Dictionary<int, Texture2D>();
	/// <summary>
	/// Raw aura assets keyed 1 to 8 in name order from the aura bundle, filled by LoadAuraAssets.
	/// </summary>
	Dictionary<int, TextAsset> AuraAssets = new Dictionary<int, TextAsset>();

	/// <summary>
	/// Filled from the optional third field of deform image list lines in LoadTextureNames.
	/// </summary>
	public Dictionary<int, CharaInfo> deformCharaInfos = new Dictionary<int, CharaInfo>();
	
	[HideInInspector]
	public ParamRankList paramRankList = null;
	
	[HideInInspector]
	public UseFriendTimeList useFriendTimeList = null;
	
	/// <summary>
	/// Maps an effect id to its base asset name, filled from both the effect list and the map
	/// effect list. The two lists share one key space, so an id present in both makes
	/// AddEffectTextureName throw on Add.
	/// </summary>
	public Dictionary<int, string> effectTextureNames = new Dictionary<int, string>();

	public Dictionary<int, CharaAnim2> effectCharaAnim2s = new Dictionary<int, CharaAnim2>();
	
	public Dictionary<int, EffectInfo> effectCharaInfos = new Dictionary<int, EffectInfo>();

	/// <summary>
	/// SE name to clip, filled in Awake. Names whose clip failed to load are absent, and the play
	/// methods throw KeyNotFoundException for them.
	/// </summary>
	public Dictionary<string, AudioClip> seClips = new Dictionary<string, AudioClip>();
	
	/// <summary>
	/// BGM key to asset name under Bgm/. LoadBgm indexes it directly, so an unknown key throws.
	/// </summary>
	public Dictionary<string, string> bgmNames = new Dictionary<string, string>();
	/// <summary>
	/// AI id to file name, read by LoadAIData.
	/// </summary>
	public Dictionary<int, string> aiidList = new Dictionary<int, string>();

	/// <summary>
	/// Keyed by deform image id. A null value records a texture that failed to load, and
	/// ExistCharaTexture still reports that id as present.
	/// </summary>
	private Dictionary<int, Material> deformMaterials = new Dictionary<int, Material>();
	private Dictionary<int, CharaAnim2> deformCharaAnim2s = new Dictionary<int, CharaAnim2>();

	/// <summary>
	/// Animation text assets taken from the effect atlas bundle and keyed by name.
	/// AddEffectTextureName reads them, and LoadGameData unloads them in the Unload phase, so
	/// effect names must be parsed before that phase.
	/// </summary>
	Dictionary<string, TextAsset> effectCharaAnimTextAssets = new Dictionary<string, TextAsset>();

	[HideInInspector]
	public TextureCombiner unitTextureCombiner = null;
	[HideInInspector]
	public TextureCombiner auraBookTextureCombiner = null;

	/// <summary>
	/// Prefix of id list names. It is also part of the idListTexts keys, so callers of LoadTextList
	/// must include it.
	/// </summary>
	const string IdListPath = "&IDList/";
	/// <summary>
	/// Parallel to texturePathNames and to TextureNamesType order: index i gives the list asset and
	/// folder for type i. All three must stay aligned when a type is added.
	/// </summary>
	static string[] textureListNames = new string[] { "DeformImageList", "CardImageList", "IconImageList", "CutInImageList", "MapObjList", "MapEffList", "AuraBookIconImageList" };
	static string[] texturePathNames = new string[] { "Deform", "Card", "Icon", "CutIn", "MapObj", "MapEff", "AuraBookIcon" };
	/// <summary>
	/// Raw id list text with carriage returns removed, keyed by asset name. LoadTextList throws for
	/// names not stored here.
	/// </summary>
	Dictionary<string, string> idListTexts = new Dictionary<string, string>();

	public List<FriendInfo>	requestFriendsList = new List<FriendInfo>();
	/// <summary>
	/// Results of the last ApplyPowerUp: the lpt gained and the boost difference between the member
	/// after and before.
	/// </summary>
	[HideInInspector]
	public int resPowerUpGetLpt;
	[HideInInspector]
	public ParameterBoostData resPowerUpGetBst;

	/// <summary>
	/// Created by the first LoadTextureHelpCoroutine call. LoadingHelpTextureUnload skips it while
	/// it is null.
	/// </summary>
	private LoadingHelpManager helpManager;

	private SystemAudioManager seManager = new SystemAudioManager();

	public SystemAudioBgmManager bgmManager = new SystemAudioBgmManager();
	
	/// <summary>
	/// While the phase holds a value, the step that value names is running. The values are
	/// consecutive from IdList, so NextLoadGameDataPhase can simply add one, and End is the divisor
	/// for progress.
	/// </summary>
	public enum LoadGameDataPhase {
		Start = -1,
		IdList = 0,
		StringList,
		BgmList,
		AIList,
		ParamList,
		ImageList,
		PlateList,
		Icon,
		EffectAtlas,
		EffectList,
		Aura,
		TreasureHunter,
		Unload,
		End,
	}

	/// <summary>
	/// Count is the size of the TextureNames array and the loop bound in LoadGameData, so new types
	/// must go before it.
	/// </summary>
	public enum TextureNamesType {
		Deform = 0,
		Card,
		Icon,
		CutIn,
		MapObj,
		MapEff,
		AuraBookIcon,
		Count,
	}

	LoadGameDataPhase loadGameDataPhase = LoadGameDataPhase.Start;

	/// <summary>
	/// The stage clear walks return early until this is true.
	/// </summary>
	public bool isLoadGameDataFinished { get { return IsLoadGameDataPhase(LoadGameDataPhase.End); } }

	public bool isLoadGameDataStarted { get { return !IsLoadGameDataPhase(LoadGameDataPhase.Start); } }

	/// <summary>
	/// Runs at most once. The first call moves the phase from Start to IdList before starting the
	/// coroutine, so later calls see loading as started and return.
	/// </summary>
	public void StartLoadGameData()
	{
		if( isLoadGameDataStarted )
			return;

		NextLoadGameDataPhase();
		StartCoroutine(LoadGameData());
	}

	/// <summary>
	/// Each NextLoadGameDataPhase call moves to the enum value that names the next step, so the
	/// phase always describes the work in progress. The steps depend on each other: parameters load
	/// before texture and effect names. The effect atlas loads before LoadEffectTextureNames
	/// because that method reads the animation text assets the atlas provides, and those assets are
	/// unloaded only afterwards.
	/// </summary>
	IEnumerator LoadGameData()
	{
		shopData = ShopData.Load();

		yield return StartCoroutine(LoadIdListsCoroutine());
		NextLoadGameDataPhase();
		yield return StartCoroutine(LoadStringListsCoroutine());
		NextLoadGameDataPhase();
		LoadBgmNames();
		NextLoadGameDataPhase();
		LoadAIID();
		NextLoadGameDataPhase();
		yield return StartCoroutine(LoadParamsCoroutine());

		NextLoadGameDataPhase();
		// Builds one name table per TextureNamesType; Count itself is not a type.
		for (int i = 0; i < (int)TextureNamesType.Count; i++)
			LoadTextureNames(i);

		NextLoadGameDataPhase();
		LoadPlateTrimming();

		NextLoadGameDataPhase();
		yield return StartCoroutine(LoadIconsImageCoroutine(() => { }));

		yield return StartCoroutine(LoadAuraBookIconsImageCoroutine(() => { }));

		NextLoadGameDataPhase();
		yield return StartCoroutine(LoadEffectAtlasAssetBundleCoroutine(() => { }));

		NextLoadGameDataPhase();
		LoadEffectTextureNames();
		NextLoadGameDataPhase();
		yield return StartCoroutine(LoadAuraAssets());

		NextLoadGameDataPhase();
		yield return StartCoroutine(LoadTreasureHunterAssets());

		NextLoadGameDataPhase();
		// Effect list animations were imported from these assets during the EffectList phase, so
		// the raw assets are released here. The dictionary still holds its references.
		foreach(TextAsset textAsset in effectCharaAnimTextAssets.Values)
			Resources.UnloadAsset(textAsset);

		NextLoadGameDataPhase();
		SetLoadGameDataPhase(LoadGameDataPhase.End);
	}

	void SetLoadGameDataPhase(LoadGameDataPhase phase)
	{
		loadGameDataPhase = phase;
	}

	void NextLoadGameDataPhase()
	{
		loadGameDataPhase = loadGameDataPhase + 1;
	}

	bool IsLoadGameDataPhase(LoadGameDataPhase phase)
	{
		return loadGameDataPhase == phase;
	}

	/// <summary>
	/// Returns the phase divided by End, never below 0.001. Example: at ParamList (4) the value is
	/// 4/13, about 0.31. Before loading starts and during IdList (0) it is 0.001, and at End it is
	/// 1.
	/// </summary>
	public float GetLoadGameDataProcess()
	{
		if( !isLoadGameDataStarted )
			return 0.001f;

		float process = (float)loadGameDataPhase / (float)LoadGameDataPhase.End;
		return Mathf.Max(0.001f, process);
	}

	/// <summary>
	/// Loads the effect atlas bundle and binds the three named atlases. The last Texture2D found
	/// becomes their shared page, and every TextAsset is stored by name for effect animation
	/// parsing. If the bundle does not arrive, the atlases keep their previous values.
	/// </summary>
	IEnumerator LoadEffectAtlasAssetBundleCoroutine(Action callback)
	{
		AssetBundle effectAtlasAssetBundle = null;
		string effectAtlasName = "EffectAtlas.unity3d";
		yield return StartCoroutine(LoadAssetBundleCoroutine(effectAtlasName, (AssetBundle x) =>
		{
			effectAtlasAssetBundle = x;
		}));

		if (effectAtlasAssetBundle != null)
		{
			Texture2D texture = null;
			// Materials in the bundle are skipped, because the three materials are built below
			// from shader names.
			foreach (UnityEngine.Object obj in AssetBundleCompatible.LoadAll(effectAtlasAssetBundle))
			{
				if (obj.GetType() == typeof(GameObject))
				{
					//Atlasを読み込む
					GameObject gObj = (GameObject)obj;
					UIAtlas atlas = gObj.GetComponent<UIAtlas>();
					if (obj.name == "Effect Atlas Blend")
					{
						atlasBlend = atlas;
					}
					else if (obj.name == "Effect Atlas Additive")
					{
						atlasAdditive = atlas;
					}
					else if (obj.name == "Effect Atlas Subtraction")
					{
						atlasSubtraction = atlas;
					}
				}
				else if (obj.GetType() == typeof(Texture2D))
				{
					texture = (Texture2D)obj;
				}
				else if (obj.GetType() == typeof(Material))
				{
					continue;
				}
				else if (obj.GetType() == typeof(TextAsset))
				{
					// Add throws if two text assets share a name.
					effectCharaAnimTextAssets.Add(obj.name, (TextAsset)obj);
				}
			}

			//エフェクト用マテリアル作成
			atlasBlend.spriteMaterial = new UnityEngine.Material(UnityEngine.Shader.Find("UnlitPMA/Transparent Colored"));
			// All three atlases sample the same texture; only the shader differs. All three
			// atlases must have been found in the bundle, since their materials are assigned
			// without a null check.
			atlasBlend.spriteMaterial.mainTexture = texture;

			atlasAdditive.spriteMaterial = new UnityEngine.Material(UnityEngine.Shader.Find("Mobile/Particles/Additive"));
			atlasAdditive.spriteMaterial.mainTexture = texture;

			atlasSubtraction.spriteMaterial = new UnityEngine.Material(UnityEngine.Shader.Find("Unlit/Subtraction Colored"));
			atlasSubtraction.spriteMaterial.mainTexture = texture;
		}

		// Drops the cached bundle without unloading loaded objects, so the atlases, texture and
		// text assets stay usable.
		LocalFileDestroyMemoryCache(effectAtlasName, false);

		yield break;
	}

	public bool IsExistBattleMilestone()
	{
		return battleMilestone != null;
	}

	public bool IsEnabledHunterReport
	{
		get { return false; }
	}

	public HunterReportSubjectData GetHxRSubjectData(int subjectId)
	{
		return hunterReportInfo.GetSubject(subjectId);
	}

	public HunterReportConditionData GetHxRConditionData(int parentId)
	{
		return hunterReportInfo.GetCondition(parentId);
	}

	/// <summary>
	/// Returns 0 for a dungeon index that has no data.
	/// </summary>
	public int GetNumTreasureHunterFloor(int dungeonIndex)
	{
		TreasureHunter.IDungeonData data = txhDungeonInfo.GetDungeonData(dungeonIndex);
		if( data == null )
			return 0;
		return data.GetNumLayer();
	}

	#region StageData
	/// <summary>
	/// Hunter missions look up by category and dungeon and ignore stageIndex. Treasure hunter uses
	/// stageIndex itself as the stage id. Every other battle type goes to dungeonInfo with all
	/// three indices.
	/// </summary>
	public int GetStageId(int battleType, int type, int dungeonIndex, int stageIndex)
	{
		switch( battleType ) {
		case (int)BattleType.HxM:
			return hxmDungeonInfo.GetStageId((HunterMissionType)type, dungeonIndex);

		case (int)BattleType.Treasure:
			return stageIndex;
		}

		return dungeonInfo.GetStageId(type, dungeonIndex, stageIndex);
	}

	/// <summary>
	/// Routes the same way as GetStageId, except that treasure hunter reads its own dungeon table.
	/// </summary>
	public StageInfo GetStageInfo(int battleType, int type, int dungeonIndex, int stageIndex)
	{
		switch( battleType ) {
		case (int)BattleType.HxM:
			return hxmDungeonInfo.GetStageInfo((HunterMissionType)type, dungeonIndex);

		case (int)BattleType.Treasure:
			return txhDungeonInfo.GetStageInfo(dungeonIndex, stageIndex);
		}

		return dungeonInfo.GetStageInfo(type, dungeonIndex, stageIndex);
	}

	/// <summary>
	/// Treasure hunter has no limited list and returns null, so callers must handle null.
	/// </summary>
	public DungeonLimitedList GetDungeonLimited(int battleType, int type, int dungeonIndex)
	{
		switch( battleType ) {
		case (int)BattleType.HxM:
			return hxmDungeonInfo.GetDungeonLimited((HunterMissionType)type, dungeonIndex);

		case (int)BattleType.Treasure:
			return null;
		}

		return dungeonInfo.GetDungeonLimited(type, dungeonIndex);
	}
	#endregion StageData

	public InfoLinks infoLinks
	{
		get { return resInfoLinks; }
	}

	public int TotalLoginCount
	{
		get { return totalLoginCount; }
	}

	public void ApplyTotalLoginCount(int tlogincount)
	{
		totalLoginCount = tlogincount;
	}

	VersionInfo _versionInfo;


	VALTEVIK       _valtevik;

	public VersionInfo versionInfo
	{
		get { return _versionInfo; }
		private set { _versionInfo = value; }
	}
	
	public VALTEVIK           Valtevik
	{
		get { return _valtevik; }
		private set { _valtevik = value; }
	}
	
	public HackData hackData
	{
		get; private set;
	}

	//バトルのタイプ：0はストーリー、1はタワー、2はハンターミッション
	public int dungeonTypeIndex
	{
		get { return playerInfo.dungeonTypeIndex; }
		set { playerInfo.dungeonTypeIndex = value; }
	}
	
	public int dungeonIndex
	{
		get { return playerInfo.dungeonIndex; }
		set { playerInfo.dungeonIndex = value; }
	}
	
	public int stageIndex
	{
		get { return playerInfo.stageIndex; }
		set { playerInfo.stageIndex = value; }
	}
	
	/// <summary>
	/// One-based counterpart of stageIndex: stageIndex 0 is floor 1.
	/// </summary>
	public int floorIndex
	{
		get { return stageIndex + 1;}
	}

	public int[] stageIds
	{
		get { return playerInfo.stageIds; }
		set { playerInfo.stageIds = value; }
	}

	public void SetTransitModeToHome()
	{
		transitMode = TransitMode.Home;
	}

	public HomeHunterReportData GetHxRMissionData(int index)
	{
		return homeHunterReportManager.GetData(index);
	}
		
	public int GetHxRSubjectCount()
	{
		return homeHunterReportManager.MissionCount;
	}

	int _categoryTypeIndex = (int)HunterMissionType.Defense;

	public int categoryTypeIndex
	{
		get { return _categoryTypeIndex; }
		set { _categoryTypeIndex = value; }
	}
	
	DungeonLimitedList dungeonLimited = new DungeonLimitedList();

	public DungeonLimitedList DungeonLimited
	{
		get { return dungeonLimited; }
		set { dungeonLimited = value; }
	}
	
	/// <summary>
	/// 更新系要求をリセット
	/// </summary>
	public static void ResetNewInfo()
	{
		// May be called before Awake has run or after the object is gone; in that case there is
		// nothing to reset.
		if( instance == null )
			return;

		instance.updater.ResetStat(CYSAREX.Updater.Stat.NewInfo);
	}
	
	/// <summary>
	/// Never returns null: unknown ids get the shared DummyUnit, with id 0 and name ???. units must
	/// already be filled by LoadParamsCoroutine.
	/// </summary>
	public Unit GetUnit(int unitId)
	{
		if( !units.ContainsKey(unitId) )
			return DummyUnit;

		return units[unitId];
	}

	public Unit GetPairUnit(int unitId)
	{
		if( !pairUnits.ContainsKey(unitId) )
			return DummyUnit;

		return pairUnits[unitId];
	}

	/// <summary>
	/// Finds the main unit through masterUnitsRef and falls back to the same placeholder as
	/// GetUnit.
	/// </summary>
	public Unit GetUnitFromPairId(int pairUnitId)
	{
		if( !masterUnitsRef.ContainsKey(pairUnitId) )
			return DummyUnit;

		return masterUnitsRef[pairUnitId];
	}

	/// <summary>
	/// Sub members of a double character store the pair unit's id, so they are resolved in
	/// pairUnits; all other members are resolved in units.
	/// </summary>
	public Unit GetDoubleCharacterUnit(MemberInfo member)
	{
		Unit unit;
		if( member.IsDoubleCharacterSub() ) {
			unit = GetPairUnit(member.unitId);
		}
		else {
			unit = GetUnit(member.unitId);
		}

		return unit;
	}

	/// <summary>
	/// Returns null for a null member or for a unit that is not a double-character main. Otherwise
	/// the clone keeps the main member's other fields, and its unitId and selfPairId point at the
	/// pair unit.
	/// </summary>
	public MemberInfo CreateDoubleCharacterSubMemberInfo(MemberInfo member, Unit unit = null)
	{
		if( member == null )
			return null;

		if( unit == null ) {
			unit = GetUnit(member.unitId);
		}

		if( !unit.IsDoubleCharacterMain )
			return null;

		MemberInfo subMember = member.Clone();
		subMember.unitId = unit.pairUnitId;
		subMember.selfPairId = unit.pairUnitId;
		return subMember;
	}

	/// <summary>
	/// 2人ユニットのダブル名を取る
	/// isSub = trueなら、ペアキャラIdでメインキャラが取れます。
	/// isSub = falseならメインキャラIdでペアキャラが取れます
	/// </summary>
	/// <returns>The double name.</returns>
	/// <param name="unitId">Unit identifier.</param>
	/// <param name="isSub">If set to <c>true</c> is sub.</param>
	public string GetDoubleName(int unitId, bool isSub)
	{
		Unit unit = null;
		Unit subUnit = null;
		if( isSub ) {
			unit = GetUnitFromPairId(unitId);
			subUnit = GetPairUnit(unitId);
		}
		else {
			unit = GetUnit(unitId);
			subUnit = GetPairUnit(unit.pairUnitId);
		}

		// Example: main nameJP A, pair nameJP B and main name2 X give A&BX. A missing unit shows
		// as ??? through the placeholders.
		return string.Format("{0}&{1}{2}", unit.nameJP, subUnit.nameJP, unit.name2);
	}

	/// <summary>
	/// Null slots are skipped. A double-character main is charged twice its CostWithAbility with
	/// the flag true, so a main costing 7 adds 14; other units add their cost once.
	/// </summary>
	public int GetTotalDeckCost(MemberInfo[] deck)
	{
		int totalCost = 0;
		for( int i = 0; i < deck.Length; ++i ) {
			if( deck[i] == null )
				continue;

			Unit unit = GetUnit(deck[i].unitId);
			int cost;
			if( unit.IsDoubleCharacterMain ) {
				cost = unit.CostWithAbility(deck[i].abilityLevel, true) * 2;
			}
			else {
				cost = unit.CostWithAbility(deck[i].abilityLevel, false);
			}
			totalCost += cost;
		}
		return totalCost;
	}


	/// <summary>
	/// Slot pairing for GetPartnerDeckIndex: slots 0 and 2 pair, and so do 1 and 3. Slots 4 and 5
	/// pair with each other only in the extended table.
	/// </summary>
	static readonly int[] m_partnerIndex = new int[6] {2, 3, 0, 1, -1, -1};
	static readonly int[] m_partnerExtendIndex = new int[6] {2, 3, 0, 1, 5, 4};

	/// <summary>
	/// Negative or out-of-table indices return -1. Example: index 4 gives -1 by default and 5 with
	/// useEntry6.
	/// </summary>
	public int GetPartnerDeckIndex(int index, bool useEntry6=false)
	{
		if (index < 0)
			return -1;
		if (useEntry6) {
			if (index < m_partnerExtendIndex.Length)
				return m_partnerExtendIndex[index];
		} else {
			if (index < m_partnerIndex.Length)
				return m_partnerIndex[index];
		}
		return -1;
	}

	Unit DummyUnit
	{
		get 
		{
			if( _DummyUnit == null ) {
				Unit unit = new Unit();
				unit.id       = 0;
				unit.nameJP   = "???";
				_DummyUnit    = unit;
			}
			return _DummyUnit;
		}
	}

	#region EditPage
	/// <summary>
	/// Linear scan over the sorted ids; returns -1 when the id is not loaded.
	/// </summary>
	public int GetSkillIdsIndex(int id)
	{
		List<int> ids = skillIds;
		for( int i = 0, iMax = ids.Count; i < iMax; i++ ) {
			if( ids[i] == id )
				return i;
		}
		return -1;
	}
	#endregion EditPage

	#region AuraBook

	/// <summary>
	/// Never returns null. A missing id gets a new empty AuraBookData that is also stored, so later
	/// IsExistAuraBook calls for that id return true.
	/// </summary>
	public AuraBook.IAuraBookData GetAuraBook(int id)
	{
		if( !IsExistAuraBook(id) ) {
			auraBooks.Add(id, new AuraBook.AuraBookData());
		}

		return auraBooks[id];
	}

	public bool IsExistAuraBook(int id)
	{
		return auraBooks.ContainsKey(id);
	}

	#endregion AuraBook

	/// <summary>
	/// Unknown ids return the shared DummySkill, whose id is 0 and name ???.
	/// </summary>
	public Skill GetSkill(int skillId)
	{
		if( !IsExistSkill(skillId) )
			return DummySkill;
		
		return skills[skillId];
	}

	public bool IsExistSkill(int skillId)
	{
		return skills.ContainsKey(skillId);
	}

	Skill DummySkill
	{
		get 
		{
			if( _DummySkill == null ) {
				Skill skill = new Skill();
				skill.id           = 0;
				skill.nameJP       = "???";
				skill.execPoint    = 99;
				_DummySkill        = skill;
			}
			return _DummySkill;
		}
	}
	
	/// <summary>
	/// Unlike the unit and skill placeholders, DummyLeaderSkill builds a new object on every miss.
	/// </summary>
	public LeaderSkill GetLeaderSkill(int leaderSkillId)
	{
		if( !leaderSkills.ContainsKey(leaderSkillId) )
			return DummyLeaderSkill;
		
		return leaderSkills[leaderSkillId];
	}
	
	LeaderSkill DummyLeaderSkill
	{
		get 
		{
			return new LeaderSkill();
		}
	}
	
	/// <summary>
	/// Like GetLeaderSkill, a miss gets a freshly built placeholder each time.
	/// </summary>
	public AbilitySkill GetAbilitySkill(int abilitySkillId)
	{
		if( !abilitySkills.ContainsKey(abilitySkillId) )
			return DummyAbilitySkill;
		
		return abilitySkills[abilitySkillId];
	}
	
	AbilitySkill DummyAbilitySkill
	{
		get 
		{
			return new AbilitySkill();
		}
	}

	/// <summary>
	/// Returns the first combo whose first six ids equal ids[0] through ids[5] in order, or null.
	/// ids must have at least six entries; longer arrays are compared only on those six.
	/// </summary>
	public SkillCombo GetSkillCombo(int[] ids)
	{
		foreach( SkillCombo data in skillComboList ) {
			Boolean isHit = true;
			for( int i=0; i<6; i++ ) {
				if ( data.idList[i] != ids[i] ) {
					isHit = false;
					break;
				}
			}
			if ( isHit ) {
				return data;
			}
		}
		return null;
	}
	
	/// <summary>
	/// The index is clamped into the filtered list: with three mails, index 10 returns the third.
	/// </summary>
	public ResMails GetMessage(int index)
	{
		List<ResMails> list = FilterMails(messages);
		index = Mathf.Clamp(index, 0, list.Count - 1);
		return list[index];
	}

	public List<ResMails> GetMails()
	{
		return FilterMails(messages);
	}

	public int GetMailCount()
	{
		return FilterMails(messages).Count;
	}

	/// <summary>
	/// With no filter active, the messages list itself is returned, not a copy, so callers of
	/// GetMails must not modify it. Otherwise a copy is narrowed by the unit, item and aura book
	/// filters in turn.
	/// </summary>
	List<ResMails> FilterMails(List<ResMails> list)
	{
		if( !homeMailFilter.IsAnyFilter() )
			return list;

		List<ResMails> filtered = new List<ResMails>(list);
		filtered = homeMailFilter.FilterUnit(filtered);
		filtered = homeMailFilter.FilterItem(filtered);
		filtered = homeMailFilter.FilterAuraBook(filtered);
		return filtered;
	}

	public bool IsEnabledMailFilter
	{
		get { return true; }
	}

	public string[] newsTexts { get { return net.newsTexts; } }

	public void ClearRetryToken() { retryToken = null; }
	public void ClearHash() { net.hash = String.Empty; }

	public bool IsJewelBonus
	{
		get{ return isJewelBonus; }
	}

	public ArenaList ArenaListCurrent
	{
		get { return arenaListCurrent; }
	}

	/// <summary>
	/// The currentArena* properties read arenaListCurrent directly and throw while it is null.
	/// IsOpenArena and IsOpenArenaShop check it before using them.
	/// </summary>
	public ArenaData currentArenaData
	{
		get { return arenaListCurrent.arenaData; }
	}

	public List<ArenaReward> currentArenaRewards
	{
		get { return arenaListCurrent.arenaRewards; }
	}

	public List<ArenaPoint> currentArenaPoints
	{
		get { return arenaListCurrent.arenaPoints; }
	}

	public Arena.SubjectBonus currentArenaSubject
	{
		get { return arenaListCurrent.arenaSubjectBonus; }
	}

	public List<ArenaRankingReward> currentArenaRankingRewards
	{
		get { return arenaListCurrent.arenaRankingReward; }
	}

	/// <summary>
	/// The current arena answers from arenaListCurrent. Any other id is looked up in the master
	/// list, and an unknown id gets a fresh placeholder from CreateInvalidArenaList, so the result
	/// is never null.
	/// </summary>
	public ArenaData FindArenaData(int arenaId)
	{
		if( this.arenaId == arenaId )
			return currentArenaData;

		ArenaList list = GetArenaList(arenaId);
		if( list == null )
			list = CreateInvalidArenaList();

		return list.arenaData;
	}

	/// <summary>
	/// Uses the same lookup order and fallback as FindArenaData.
	/// </summary>
	public List<ArenaPoint> FindArenaPoint(int arenaId)
	{
		if( this.arenaId == arenaId )
			return currentArenaPoints;

		ArenaList list = GetArenaList(arenaId);
		if( list == null )
			list = CreateInvalidArenaList();

		return list.arenaPoints;
	}

	public List<ArenaReward> FindArenaRewards(int arenaId)
	{
		if( this.arenaId == arenaId )
			return currentArenaRewards;

		ArenaList list = GetArenaList(arenaId);
		if( list == null )
			list = CreateInvalidArenaList();

		return list.arenaRewards;
	}

	public List<ArenaRankingReward> FindArenaRankingReward(int arenaId)
	{
		if( this.arenaId == arenaId )
			return currentArenaRankingRewards;

		ArenaList list = GetArenaList(arenaId);
		if( list == null )
			list = CreateInvalidArenaList();

		return list.arenaRankingReward;
	}

	/// <summary>
	/// Returns null only when arenaSubjectBin is unset; otherwise the table's own lookup decides.
	/// </summary>
	public Arena.SubjectMasterData FindArenaSubjectMasterData(int subjectId)
	{
		if( arenaSubjectBin == null )
			return null;

		return arenaSubjectBin.FindDB(subjectId);
	}

	public Arena.SubjectReward FindArenaSubjectReward(int subjectId)
	{
		if( currentArenaSubject == null )
			return null;

		return currentArenaSubject.FindSubjectReward(subjectId);
	}

	public List<Arena.SubjectAchieve> FindArenaSubjectAchieve(int currentAchieve, int newAchieve)
	{
		if( currentArenaSubject == null )
			return null;

		return currentArenaSubject.FindSubjectAchieve(currentAchieve, newAchieve);
	}

	public int GetCountArenaSubject()
	{
		if( currentArenaSubject == null )
			return 0;

		return currentArenaSubject.GetCountSubjectReward();
	}

	public bool IsClearArenaSubject(int subjectId)
	{
		return arenaSubjectClearData.IsClear(subjectId);
	}

	public int GetBonusPointArenaSubject()
	{
		return arenaSubjectClearData.Point;
	}

	public int[] GetArenaSubjectReward()
	{
		return arenaSubjectClearData.NewBonus;
	}

	public int[] GetClearArenaSubject()
	{
		return arenaSubjectClearData.GetAchieved();
	}

	/// <summary>
	/// The current arena uses arenaRank from the last info response; other arenas go through
	/// GetArenaYourRank.
	/// </summary>
	public int FindArenaYourRank(int arenaId)
	{
		if( this.arenaId == arenaId )
			return arenaRank;

		return GetArenaYourRank(arenaId);
	}

	/// <summary>
	/// True whenever the ranking being viewed belongs to an arena other than the current one.
	/// </summary>
	public bool IsArenaRankingHistory()
	{
		return !(arenaId == arenaIdRankingCurrent);
	}

	/// <summary>
	/// Returns the first entry with the id, or null. Unlike GetValidArenaList, it ignores release
	/// state and time.
	/// </summary>
	public ArenaList GetArenaList(int arenaId)
	{
		return arenaListBin.arenaLists.Find(x => x.arenaData.arenaId == arenaId);
	}

	/// <summary>
	/// Skips unreleased entries, other ids and windows where open is not before close. It then
	/// requires open &lt;= nowTime &lt;= close, both ends inclusive. Example: open 100 and close
	/// 200 accept nowTime 100 and 200 but not 201. With no match it returns a placeholder, never
	/// null.
	/// </summary>
	public ArenaList GetValidArenaList(int arenaId, int nowTime)
	{
		foreach( ArenaList list in arenaListBin.arenaLists ) {
			if( list.arenaData.release == false )
				continue;

			if( list.arenaData.arenaId != arenaId )
				continue;

			int open = list.arenaData.universalOpenTime;
			int close = list.arenaData.universalCloseTime;
			if( open >= close )
				continue;

			if( open > nowTime || nowTime > close )
				continue;

			return list;
		}

		return CreateInvalidArenaList();
	}

	/// <summary>
	/// Records the time together with the list, so GetArenaStat judges the same moment at which the
	/// list was chosen.
	/// </summary>
	public void SetCurrentArenaList(int arenaId, int nowTime)
	{
		arenaTimeCurrent = nowTime;
		arenaListCurrent = GetValidArenaList(arenaId, nowTime);
	}

	public void ResetCurrentArenaList()
	{
		arenaTimeCurrent = 0;
		arenaListCurrent = CreateInvalidArenaList();
	}
	
	// 無効判定の js__code__get_valid_arena 内包する
	ArenaList CreateInvalidArenaList()
	{
		// The placeholder is locked and has arena id -1. It carries one reward entry with zero
		// amounts and unit ids -1, plus one default ranking reward, so its reward lists are never
		// empty.
		ArenaList list = new ArenaList();
		list.arenaData = new ArenaData();
		list.arenaData.locked = true;
		list.arenaData.release = true;
		list.arenaData.extra = false;
		list.arenaData.arenaId = -1;
		list.arenaData.name = String.Empty;
		list.arenaData.openDate = "1970/01/01 00:00:00";
		list.arenaData.closeDate = "1970/01/01 00:00:00";
		list.arenaData.arenaPoint = 0;
		list.arenaData.floorMax = 1;
		list.arenaData.rewardAssetName = String.Empty;
		list.arenaData.pointAssetName = String.Empty;
		list.arenaData.navigatorMessage = String.Empty;

		ArenaReward reward = new ArenaReward();
		reward.floor = 0;
		reward.name = String.Empty;
		reward.title = String.Empty;
		reward.jewel = 0;
		reward.ring = 0;
		reward.fp = 0;
		reward.gemNormal = 0;
		reward.gemRare = 0;
		reward.gemSpecial = 0;
		reward.unitId0 = -1;
		reward.unitId1 = -1;
		reward.unitId2 = -1;
		reward.unitId3 = -1;
		list.arenaRewards.Add(reward);

		ArenaRankingReward ranking = new ArenaRankingReward();
		list.arenaRankingReward.Add(ranking);

		return list;
	}

	public void SetArenaMatchingType(ArenaMatchingType arenaType)
	{
		this.arenaType = arenaType;
	}

	public bool IsArenaExhibition()
	{
		return arenaType == ArenaMatchingType.Exhibition;
	}

	/// <summary>
	/// Returns a new empty list when nothing is cached. That list is not stored, so adding to it
	/// does not change the cache.
	/// </summary>
	public List<ArenaRank> GetArenaRankingAll(int arenaId)
	{
		if( arenaRankingAll.ContainsKey(arenaId) ) {
			return arenaRankingAll[arenaId];
		}

		return new List<ArenaRank>();
	}

	public List<ArenaRank> GetArenaRankingFriend(int arenaId)
	{
		if( arenaRankingFriend.ContainsKey(arenaId) ) {
			return arenaRankingFriend[arenaId];
		}

		return new List<ArenaRank>();
	}
	
	/// <summary>
	/// Replaces any earlier entry for the arena with copies made by the ArenaRank copy constructor.
	/// </summary>
	public void SetArenaRankingAll(int arenaId, List<ArenaRank> arenaRanks)
	{
		if( arenaRankingAll.ContainsKey(arenaId) )
			arenaRankingAll.Remove(arenaId);

		List<ArenaRank> list = new List<ArenaRank>();
		foreach( ArenaRank data in arenaRanks )
			list.Add(new ArenaRank(data));

		arenaRankingAll.Add(arenaId, list);
	}

	public void SetArenaRankingFriend(int arenaId, List<ArenaRank> arenaRanks)
	{
		if( arenaRankingFriend.ContainsKey(arenaId) )
			arenaRankingFriend.Remove(arenaId);

		List<ArenaRank> list = new List<ArenaRank>();
		foreach( ArenaRank data in arenaRanks )
			list.Add(new ArenaRank(data));

		arenaRankingFriend.Add(arenaId, list);
	}
	
	public string authckey
	{
		get{ return net.authckey; }
		set{ net.authckey = value; }
	}
	
	/// <summary>
	/// Switching opponents needs at least two.
	/// </summary>
	public bool IsChangeArenaOpponent()
	{
		return arenaOpponents.Count > 1;
	}

	/// <summary>
	/// Wraps around: with three opponents, index 2 steps to 0, and decrementing from 0 gives 2.
	/// </summary>
	public void IncrementOpponentSelected()
	{
		arenaSelectedOpponent = (int)Mathf.Repeat(arenaSelectedOpponent + 1, arenaOpponents.Count);
	}

	public void DecrementOpponentSelected()
	{
		arenaSelectedOpponent = (int)Mathf.Repeat(arenaSelectedOpponent - 1, arenaOpponents.Count);
	}
	
	/// <summary>
	/// Random.Range with integers excludes the upper bound, so the pick is a valid index whenever
	/// the list is non-empty.
	/// </summary>
	public ResArenaOpponent SelectOpponentInRandom()
	{
		arenaSelectedOpponent = UnityEngine.Random.Range(0, arenaOpponents.Count);
		return GetSelectedOpponent();
	}
	
	/// <summary>
	/// Normalizes the stored index first. The range check then returns null when no index fits,
	/// which includes an empty list.
	/// </summary>
	public ResArenaOpponent GetSelectedOpponent()
	{
		arenaSelectedOpponent = (int)Mathf.Repeat(arenaSelectedOpponent, arenaOpponents.Count);
		if( 0 <= arenaSelectedOpponent && arenaSelectedOpponent < arenaOpponents.Count )
			return arenaOpponents[arenaSelectedOpponent];

		return null;
	}
	
	/// <summary>
	/// Arena and treasure hunter build their own deck kinds; hunter missions and every other type
	/// use the normal deck.
	/// </summary>
	public MemberInfo[] CreateDeck()
	{
		switch( (BattleType)playerInfo.battleType ) {
		case BattleType.Arena:
			return playerInfo.CreateArenaEditDeck();

		case BattleType.Treasure:
			return playerInfo.CreateTreasureEditSelectionDeck(dungeonIndex);
			
		case BattleType.HxM:
		default:
			return playerInfo.CreateDeck();
		}
	}
	
	/// <summary>
	/// Routes the same way as CreateDeck, except that the default branch uses CreateDeckEx.
	/// </summary>
	public MemberInfo[] CreateDeckEx()
	{
		switch( (BattleType)playerInfo.battleType ) {
		case BattleType.Arena:
			return playerInfo.CreateArenaEditDeck();
		
		case BattleType.Treasure:
			return playerInfo.CreateTreasureEditSelectionDeck(dungeonIndex);
			
		case BattleType.HxM:
		default:
			return playerInfo.CreateDeckEx();
		}
	}

	/// <summary>
	/// Only treasure hunter has a waiting deck; every other type gets null.
	/// </summary>
	public MemberInfo[] CreateSubDeck()
	{
		switch( (BattleType)playerInfo.battleType ) {
		case BattleType.Treasure:
			return playerInfo.CreateTreasureEditWaitDeck(dungeonIndex);
		}

		return null;
	}

	public BattleMilestone.SortieMember CreateBattleMilestoneDeck()
	{
		BattleMilestone.SortieMember sortieMember = new BattleMilestone.SortieMember();
		sortieMember.main = CreateDeck();
		sortieMember.sub = CreateSubDeck();
		return sortieMember;
	}

	/// <summary>
	/// Treasure hunter only: one member number per slot, with 0 for an empty slot. Other battle
	/// types yield an empty list.
	/// </summary>
	public IEnumerable<int> CreateDeckNoList()
	{
		List<int> list = new List<int>();

		switch( (BattleType)playerInfo.battleType ) {
		case BattleType.Treasure:
			MemberInfo[] infos = playerInfo.CreateTreasureEditSelectionDeck(dungeonIndex);
			foreach( MemberInfo info in infos ) {
				int no = info != null ? info.no : 0;
				list.Add(no);
			}
			break;
		}

		return list;
	}

	public IEnumerable<int> CreateSubDeckNoList()
	{
		List<int> list = new List<int>();
		
		switch( (BattleType)playerInfo.battleType ) {
		case BattleType.Treasure:
			MemberInfo[] infos = playerInfo.CreateTreasureEditWaitDeck(dungeonIndex);
			foreach( MemberInfo info in infos ) {
				int no = info != null ? info.no : 0;
				list.Add(no);
			}
			break;
		}
		
		return list;
	}

	/// <summary>
	/// Clears the previous treasure first. A null response, a mode other than treasure hunter, or
	/// an unknown item id therefore all leave dungeonTreasure null.
	/// </summary>
	public void CreateTreasureBox(ResTreasureBox res)
	{
		dungeonTreasure = null;
		if( res == null )
			return;

		if( playerInfo.IsTreasureHunter ) {
			TreasureHunter.IItemMasterData data = txhDungeonInfo.GetItemData(res.itemId);
			if( data == null )
				return;

			dungeonTreasure = new BattleMilestone.TreasureParam(data.GetId(), data.GetBonusId(), res.num);
		}
	}

	public string GetTreasureHunterRule()
	{
		return txhParamInfo.GetRuleString();
	}

	public List<MapItemData> CreateTreasureHunterRandomDrop()
	{
		return txhParamInfo.CreateMapItemData(stageIndex, GetNumTreasureHunterFloor(dungeonIndex));
	}

	/// <summary>
	/// When the summon parameters require an ability holder, the minimum ability level is 1;
	/// otherwise it is 0. Friends are cloned, so edits to the helpers do not touch
	/// playerInfo.friends. Outside treasure hunter the list is empty.
	/// </summary>
	public List<UserInfo> CreateSummonFriendHelpers()
	{
		List<UserInfo> list = new List<UserInfo>();
		if( playerInfo.IsTreasureHunter ) {
			int lv = txhParamInfo.GetParamSummonFriend().OnlyAbilityHolder ? 1 : 0;
			foreach( FriendInfo info in playerInfo.friends ) {
				if( info.abilityLevel < lv )
					continue;

				list.Add(info.Clone());
			}
		}
		return list;
	}

	public int GetDefaultSummonFriendPoint()
	{
		if( playerInfo.IsTreasureHunter ) {
			return txhParamInfo.GetParamSummonFriend().GaugePoint;
		}
		return 0;
	}

	/// <summary>
	/// Chooses the string by id band: below 10000 is a unit id, 10000 to 19999 a bonus type offset
	/// from 10000, and 20000 to 29999 an aura book id. Example: 10003 reads the string three places
	/// after Bonus_Ring. Ids of 30000 and above return an empty string. The aura book branch goes
	/// through GetAuraBook, which inserts a blank entry for an unknown id.
	/// </summary>
	public string GetTreasureItemString(int bonusId, int amount)
	{
		if( bonusId < 10000 ) {
			Unit unit = GetUnit(bonusId);
			string str = homeStringList.GetString(BattleStringEnum.Mes_Treasure_Unit);
			return string.Format(str, unit.GetName(), amount);
		}
		else if( bonusId < 20000 ) {
			HomeCRL.BonusId bid = (HomeCRL.BonusId)(bonusId - 10000);
			// Offsets at or past Unit have no string, so the result is empty.
			if( bid >= HomeCRL.BonusId.Unit )
				return string.Empty;
			string str = homeStringList.GetString((BattleStringEnum)((int)BattleStringEnum.Bonus_Ring + (int)bid));
			return string.Format(str, amount);
		}
		else if( bonusId < 30000 ) {
			AuraBook.IAuraBookData data = GetAuraBook(bonusId);
			string str = homeStringList.GetString(BattleStringEnum.Mes_Treasure_AuraBook);
			return string.Format(str, data.GetName(), amount);
		}

		return string.Empty;
	}

	/// <summary>
	/// Only treasure hunter mode changes a deck here. The save still runs in other modes when
	/// isSave is true.
	/// </summary>
	public void ApplyDeck(int deckIndex, int unitNo, bool isSave = true)
	{
		switch( (BattleType)playerInfo.battleType ) {
		case BattleType.Treasure:
			playerInfo.SetTreasureSelectionDeck(dungeonIndex, deckIndex, unitNo);
			break;
		}

		if( isSave ) {
			playerInfo.Save();
		}
	}

	/// <summary>
	/// Slot i takes unitList[i]. Each single call skips its own save, and one save runs at the end.
	/// </summary>
	public void ApplyDeck(List<int> unitList)
	{
		int count = unitList.Count;
		for( int i = 0; i < count; ++i ) {
			ApplyDeck(i, unitList[i], false);
		}

		playerInfo.Save();
	}

	public void ApplySubDeck(int deckIndex, int unitNo, bool isSave = true)
	{
		switch( (BattleType)playerInfo.battleType ) {
		case BattleType.Treasure:
			playerInfo.SetTreasureWaitDeck(dungeonIndex, deckIndex, unitNo);
			break;
		}
		if( isSave ) {
			playerInfo.Save();
		}
	}

	public void ApplySubDeck(List<int> unitList)
	{
		int count = unitList.Count;
		for( int i = 0; i < count; ++i ) {
			ApplySubDeck(i, unitList[i], false);
		}

		playerInfo.Save();
	}

	public bool IsInTreasureDeck(MemberInfo info)
	{
		return playerInfo.IsInTreasureDeck(dungeonIndex, info.no);
	}

	/// <summary>
	/// Unknown ids return the shared DummyLimitedAura, whose nextId is LimitedAura.terminatedId.
	/// </summary>
	public LimitedAura GetLimitedAura(int limitedAuraId)
	{
		if( !IsExistLimitedAura(limitedAuraId) )
			return DummyLimitedAura;
		
		return limitedAuras[limitedAuraId];
	}

	public bool IsExistLimitedAura(int limitedAuraId)
	{
		return limitedAuras.ContainsKey(limitedAuraId);
	}

	/// <summary>
	/// Steps one link forward, unless the aura is already terminated; then it is returned as is.
	/// </summary>
	public LimitedAura GetNextLimitedAura(int limitedAuraId)
	{
		LimitedAura limitedAura = GetLimitedAura(limitedAuraId);
		
		if( !limitedAura.IsTerminated() ) {
			limitedAura = GetLimitedAura(limitedAura.nextId);
		}
		
		return limitedAura;
	}
	
	/// <summary>
	/// Walks the chain while each aura's point threshold is reached, counting levels and keeping
	/// the last threshold passed. Example: A (100) links to B (300), which links to C (600). With
	/// point 350, A and B are passed, so level is 2, beforePoint is 300, and C is returned as the
	/// next threshold. With point 50, A is returned with level 0.
	/// </summary>
	public LimitedAura GetCurrentLimitedAura(int limitedAuraId, int point, out int level, out int beforePoint)
	{
		level = 0;
		beforePoint = 0;

		LimitedAura limitedAura = GetLimitedAura(limitedAuraId);
		while( !limitedAura.IsTerminated() ) {
			if( limitedAura.point <= point ) {
				level++;
				beforePoint = limitedAura.point;
				limitedAura = GetLimitedAura(limitedAura.nextId);
			}
			else {
				break;
			}
		}

		return limitedAura;
	}

	LimitedAura DummyLimitedAura
	{
		get
		{
			if( _DummyLimitedAura == null ) {
				LimitedAura limitedAura = new LimitedAura();
				limitedAura.id = LimitedAura.invalidId;
				limitedAura.nextId = LimitedAura.terminatedId;
				limitedAura.nameJP = "???";
				_DummyLimitedAura = limitedAura;
			}
			
			return _DummyLimitedAura;
		}
	}
	
	/// <summary>
	/// Counts how many non-terminated auras the chain passes through before it reaches a terminated
	/// one.
	/// </summary>
	public int GetLimitedAuraMaxLevel(int limitedAuraId)
	{
		int level = 0;
		LimitedAura limitedAura = GetLimitedAura(limitedAuraId);
		while( !limitedAura.IsTerminated() ) {
			level++;
			limitedAura = GetLimitedAura(limitedAura.nextId);
		}
		
		return level;
	}

	public Material GetDeformMaterial(int imageId)
	{
		if (!deformMaterials.ContainsKey(imageId))
			return null;
		return deformMaterials[imageId];
	}

	public CharaAnim2 GetDeformCharaAnim2(int imageId)
	{
		if (!deformCharaAnim2s.ContainsKey(imageId))
			return null;
		return deformCharaAnim2s[imageId];
	}

	/// <summary>
	/// Loads a deform image once. The texture becomes a material with the UnlitPMA/Transparent
	/// Colored shader, and the .ca text next to it in the same bundle is imported as its animation.
	/// Both come from one bundle named after the image folder: Deform/&amp;0012/x and
	/// Deform/&amp;0012/x.ca come from Deform/0012.unity3d, which is then dropped from the cache.
	/// The callback runs whether or not anything was loaded.
	/// </summary>
	public IEnumerator AddCharaTextureCorouitne(int imageId, Action callback)
	{
		if (!deformMaterials.ContainsKey(imageId))
		{
			Texture2D texture = null;
			yield return StartCoroutine(LoadDeformTextureCoroutine(imageId, (Texture2D x) => texture = x));

			Material material = null;
			if (texture != null){
				material = new UnityEngine.Material(UnityEngine.Shader.Find("UnlitPMA/Transparent Colored"));
				material.mainTexture = texture;
			}
			// The id is recorded even when the texture is missing, so a failed image is not
			// retried.
			deformMaterials.Add(imageId, material);

			string assetName = TextureNames[(int)TextureNamesType.Deform][imageId] + ".ca";
			string text = null;
			if (text == null)
				yield return StartCoroutine(LoadStringCoroutine(assetName, (string x) => text = x));
			deformCharaAnim2s.Add(imageId, CharaAnim2.ImportChara(text, imageId));

			//キャラクスプライトのキャッシュは常に削除
			LocalFileDestroyMemoryCache(GetMultiFileAssetBundleName(GetTextureAssetName(TextureNamesType.Deform, imageId)), false);
		}

		callback();
	}

	/// <summary>
	/// Unloads the texture, destroys the material and removes both cache entries. An entry with a
	/// null material is left in place.
	/// </summary>
	public void DeleteCharaTexture(int id)
	{
		if (deformMaterials.ContainsKey(id))
		{
			if (deformMaterials[id] == null)
				return;
			Resources.UnloadAsset(deformMaterials[id].mainTexture);
			UnityEngine.Object.Destroy(deformMaterials[id]);
			deformMaterials.Remove(id);
			deformCharaAnim2s.Remove(id);
		}
	}

	/// <summary>
	/// Releases every loaded deform texture and material, then empties both caches; null materials
	/// are only dropped from the dictionaries.
	/// </summary>
	public void UnloadCharaTextureAll()
	{
		foreach (int id in deformMaterials.Keys) {
			if (deformMaterials[id] != null && deformMaterials[id].mainTexture != null) {
				Resources.UnloadAsset(deformMaterials[id].mainTexture);
				UnityEngine.Object.Destroy(deformMaterials[id]);
			}
		}
		deformMaterials.Clear ();
		deformCharaAnim2s.Clear ();
	}

	public bool ExistCharaTexture(int imageId)
	{
		return deformMaterials.ContainsKey(imageId);
	}

	public bool IsInAnyDeck(MemberInfo memberInfo) {
		return IsInAnyDeck(memberInfo.no);
	}

	public FriendInfo GetFriends(int userId)
	{
		foreach( FriendInfo fi in playerInfo.friends ) {
			if( fi.userId == userId ) {
				return fi;
			}
		}
		
		return null;
	}
	
	public bool IsInFriends(int userId)
	{
		foreach( FriendInfo fi in playerInfo.friends ) {
			if( fi.userId == userId ) {
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Runs in Awake, before LoadSeClips and LoadBgmNames, which read the stored text through
	/// LoadTextList. Carriage returns are removed so GetTextList can split on line feeds alone. Add
	/// throws if the same name is stored twice.
	/// </summary>
	void LoadIdLists()
	{
		List<string> list = new List<string>()
			{ "SeList", IdListPath + "BgmList" };

		foreach( string name in list ) {
			TextAsset textAsset = (TextAsset)Resources.Load(name, typeof(TextAsset));
			string text = textAsset.GetTextUTF8().Replace("\r", string.Empty);
			idListTexts.Add(name, text);
			Resources.UnloadAsset(textAsset);
		}
	}

	/// <summary>
	/// Loads the help data from the downloaded bundle. When that yields null, it falls back to the
	/// copy built into Resources. Whatever results, including null, is passed to hhdWrapper.
	/// </summary>
	IEnumerator LoadStringListsCoroutine()
	{
		//ヘルプ取得
		yield return StartCoroutine(LoadHomeHelpInfo2((HelpDirectoryWrapper2 x) =>
		{
			if( x == null )
			{
				var a = Resources.Load(HomeHelpData2.GetDir() + HomeHelpData2.GetAssetName(), typeof(HomeHelpData2)) as LorriRix.Home.HomeHelpData2;
				if( a != null )
				{
					x = a.m_wrapperData;
				}
			}

			hhdWrapper.SetHelpData2(x);
		}));
	}

	//HomeHelpData2
	IEnumerator LoadHomeHelpInfo2(Action<HelpDirectoryWrapper2> callback)
	{
		string json = null;
		string assetName = HomeHelpData2.GetBinName();
		yield return StartCoroutine(LoadObfuscatedTextCoroutine(assetName, (string x) => json = x));
		
		LocalFileDestroyMemoryCache(assetName, true);
		
		// json stays null when the asset could not be read, because the text loader then ends
		// without calling back.
		callback(json.JsonToObject<HelpDirectoryWrapper2>());
	}

	/// <summary>
	/// キャッシュを削除する
	/// </summary>
	/// <param name="path">キャッシュ名</param>
	/// <param name="unloadAllLoadedObjects">trueでObjectを破棄するか</param>
	void LocalFileDestroyMemoryCache(string path, bool unloadAllLoadedObjects)
	{
		// The cache holds a bundle under the name it was downloaded by, which ResourceLoadCoroutine ends with .unity3d.
		if (!path.EndsWith(".unity3d"))
			path += ".unity3d";
		LocalFile.AssetBundleCtl.DestroyMemoryCache(path, unloadAllLoadedObjects);
	}
	
	/// <summary>
	/// Waits for the cache system, starts a download and polls once per frame until either the
	/// bundle or an error arrives. On error the callback receives null; there is no retry here,
	/// unlike in ResourceLoadCoroutine.
	/// </summary>
	public IEnumerator LoadAssetBundleCoroutine(string assetPath, Action<AssetBundle> callback)
	{
		while( !Caching.ready ) {
		    yield return null;
		}

		AssetBundle assetBundle = null;
		string error = null;
		LocalFile.AssetBundleCtl.Download(assetPath,
			(UnityEngine.Object x) => assetBundle = (AssetBundle)x,
			(LocalFile.Error e) => error = LocalFile.ErrorCodeToString(e.code));
		while( assetBundle == null && error == null )
		    yield return null;

		callback(assetBundle);

		yield break;
	}
	
	/// <summary>
	/// リソースロードコルーチン
	/// </summary>
	/// <returns>The load coroutine.</returns>
	/// <param name="assetName">Asset name.</param>
	/// <param name="callback">Callback.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public IEnumerator ResourceLoadCoroutine<T>(string assetName, Action<T> callback) where T : UnityEngine.Object
	{
		T asset = null;

		// A name containing & addresses one asset inside a shared bundle: the bundle is the folder
		// part with & removed, and the asset is the part after the last slash. Example:
		// Deform/&0012/x loads x from Deform/0012.unity3d, while HelpTextures/abc loads the whole
		// bundle HelpTextures/abc.unity3d.
		int amp = assetName.IndexOf('&');
		string assetPath;
		if( amp < 0 ) {
			assetPath = assetName;
		}
		else {
			assetPath = assetName.Substring(0, assetName.LastIndexOf('/')).Replace("&", String.Empty);
		}
		assetPath += ".unity3d";

		while( !Caching.ready ) {
		    yield return null;
		}

		AssetBundle assetBundle = null;
		string error;
		// An error only starts another download. The loop repeats until a bundle arrives, so this
		// coroutine does not finish while the download keeps failing.
		do {
			error = null;

			LocalFile.AssetBundleCtl.Download(assetPath,
				(UnityEngine.Object x) => assetBundle = (AssetBundle)x,
				(LocalFile.Error e) => error = LocalFile.ErrorCodeToString(e.code));
			while( assetBundle == null && error == null )
				yield return null;
		} while( assetBundle == null );

		// For a single-asset bundle, every asset name is loaded as T and the value from the last
		// listed name is kept.
		if( amp < 0 ) {
			foreach (String name in assetBundle.GetAllAssetNames()) {
				asset = assetBundle.LoadAsset<T>(name);
			}
		} else {
			string subName = assetName.Substring(assetName.LastIndexOf('/') + 1);
			asset = AssetBundleCompatible.Load(assetBundle, subName) as T; 
		}

		callback(asset);

		yield break;
	}

	/// <summary>
	/// Order matters. playerParamInfo must exist before the skill explanations, the leader and
	/// ability skill defaults and the experience table. units must be filled before masterUnitsRef
	/// and before the skill defaults that receive it. The stage bundle stays open for
	/// LoadStageInfo.
	/// </summary>
	public IEnumerator LoadParamsCoroutine()
	{
		yield return StartCoroutine(LoadPlayerParam((PlayerParamInfo x) => playerParamInfo = x));

		yield return StartCoroutine(LoadDungeonInfo((DungeonInfo x) => dungeonInfo = x));

		yield return StartCoroutine(LoadHxMDungeonInfo((HunterMissionInfo x) => hxmDungeonInfo = x));

		yield return StartCoroutine(LoadAssetBundleCoroutine("StageDataBin.unity3d", (AssetBundle x) => stageAssetBundle = x));

		// ユニットデータ (Pool読み)
		List<Unit> unitList = null;
		yield return StartCoroutine(LoadUnitList((List<Unit> x) => unitList = x));

		units = new Dictionary<int, Unit>();
		unitIdList = new List<int>();
		unitCount = 0;
		foreach( Unit unit in unitList ) {
			// Ids below UnitList.EnemyStartId count as player units. unitCount excludes enemies, while
			// units holds both.
			if( unit.id < UnitList.EnemyStartId ) {
				++unitCount;
			}
			units.Add(unit.id, unit);
			unitIdList.Add(unit.id);
		}

		List<Unit> pairUnitList = null;
		yield return StartCoroutine(LoadPairUnitList((List<Unit> x) => pairUnitList = x));

		pairUnits = new Dictionary<int, Unit>();
		foreach( Unit pUnit in pairUnitList ) {
			pairUnits.Add(pUnit.id, pUnit);
		}

		// For each unit with a positive pairUnitId, maps that pair id back to the unit. If two
		// units name the same pair, the first one enumerated wins.
		masterUnitsRef = new Dictionary<int, Unit>();
		foreach( KeyValuePair<int, Unit> masterKeyValue in units ) {
			if( masterKeyValue.Value.pairUnitId <= 0 )
				continue;

			if( masterUnitsRef.ContainsKey(masterKeyValue.Value.pairUnitId ) )
				continue;

			masterUnitsRef.Add(masterKeyValue.Value.pairUnitId, masterKeyValue.Value);
		}

		// AuraBookデータ
		AuraBook.AuraBookList auraBooksTemp = null;
		yield return StartCoroutine(LoadAuraBookList((AuraBook.AuraBookList x) => auraBooksTemp = x));
		auraBooks = new Dictionary<int, AuraBook.AuraBookData>();
		// Keyed by m_SeqId; a duplicate sequence id makes Add throw.
		int loopAuraBookCount = auraBooksTemp.m_DataList.Count;

		for (int i = 0; i < loopAuraBookCount; i++)
		{
			auraBooks.Add(auraBooksTemp.m_DataList[i].m_SeqId, auraBooksTemp.m_DataList[i]);
		}
		
		// スキルデータ
		List<Skill> skillsTemp = null;
		yield return StartCoroutine(LoadSkillList((List<Skill> x) => skillsTemp = x));
		 
		skills   = new Dictionary<int, Skill>();
		skillIds = new List<int>();
		foreach( Skill skill in skillsTemp ) {
			skills.Add(skill.id, skill);
			skillIds.Add(skill.id);
		}
		// Sorted so that GetSkillIdsIndex positions follow id order.
		skillIds.Sort();
		
		//    スキルに初めて置換コードがでているテキストを保存
		//    レベルに依存した解説を完成させ、データにキャッシュ
		foreach( Skill skill in skillsTemp ) {
			// When either explanation is empty, both texts are generated once. The empty text
			// takes the generated version, and the filled one has ReplaceExplanation applied.
			// Example: a skill with an authored explanation but no effect text keeps its replaced
			// explanation and receives the generated effect text.
			if (skill.explanationJP == string.Empty || skill.effectExplanationJP == string.Empty)
			{
				string explanation;
				string effectExplanation;
				skill.MakeExplanation( playerParamInfo, out explanation, out effectExplanation, false );

				if (skill.explanationJP == string.Empty) {
					skill.explanationJP = explanation;
				} else {
					skill.explanationJP = skill.ReplaceExplanation(skill.explanationJP);
				}

				if (skill.effectExplanationJP == string.Empty)
				{
					skill.effectExplanationJP = effectExplanation;
				} else {
					skill.effectExplanationJP = skill.ReplaceExplanation(skill.effectExplanationJP);
				}
			}

			// The second-effect text is generated separately with the last flag set, and only its
			// effect part is kept.
			if (skill.secondEffectExplanationJP == string.Empty) {
				//更新前:強化された2つ目の追加効果
				string secondExplanation;
				string secondEffectExplanation;
				skill.MakeExplanation( playerParamInfo, out secondExplanation, out secondEffectExplanation, true );
				skill.secondEffectExplanationJP = secondEffectExplanation;
			}
		}

		//リーダースキル
		List<LeaderSkill> leaderSkillList = null;
		yield return StartCoroutine(LoadLeaderSkillList((List<LeaderSkill> x) => leaderSkillList = x));

		leaderSkills = new Dictionary<int, LeaderSkill>();
		foreach( LeaderSkill srcLeaderSkill in leaderSkillList ) {
			// Cloned, so the generated default explanation is written to the copy and not to the
			// list the importer returned.
			LeaderSkill leaderSkill = srcLeaderSkill.Clone();
			if( leaderSkill.explanation == string.Empty ) {
				leaderSkill.explanation = LeaderSkill.GetLeaderSkillDefaultExplanation(
					leaderSkill.script, leaderSkill.condition, leaderSkill.conditionParam, leaderSkill.conditionParam2, leaderSkill.limited, playerParamInfo, units);
			}
			
			leaderSkills.Add(leaderSkill.id, leaderSkill);
		}
		
		List<AbilitySkill> abilitySkillList = null;
		yield return StartCoroutine(LoadAbilitySkillList((List<AbilitySkill> x) => abilitySkillList = x));

		abilitySkills = new Dictionary<int, AbilitySkill>();
		foreach( AbilitySkill srcAbilitySkill in abilitySkillList ) {
			AbilitySkill abilitySkill = srcAbilitySkill.Clone();
			if( abilitySkill.explanation == string.Empty ) {
				abilitySkill.explanation = AbilitySkill.GetAbilitySkillDefaultExplanation(
					abilitySkill.script, abilitySkill.condition, abilitySkill.conditionParam, abilitySkill.conditionParam2, abilitySkill.limited, playerParamInfo, units);
			}
			
			abilitySkills.Add(abilitySkill.id, abilitySkill);
		}
		
		// パラメータ補正データ
		yield return StartCoroutine(LoadBoostManager((BoostManager x) => boostManager = x));

		// スキルコンボデータ
		yield return StartCoroutine(LoadSkillComboList((List<SkillCombo> x) => skillComboList = x));

		yield return StartCoroutine(LoadEvoAbilityTree((EvoAbilityTree x) => evoAbilityTree = x));

		yield return StartCoroutine(LoadDoubleCharacterCursorList((List<DoubleCharacterCursor> x) => doubleCharacterCursors = x));

		LocalFileDestroyMemoryCache("UnitDataBin", true);

		arenaTimeCurrent = 0;
		// Cleared so the arena getters see no current arena until LoadArenaData or
		// SetCurrentArenaList picks one from the fresh list.
		arenaListCurrent = null;
		yield return StartCoroutine(LoadArenaList((ArenaListBin x) => arenaListBin = x));
		
		yield return StartCoroutine(LoadArenaParam((ArenaParamBin x) => arenaParamBin = x));

		yield return StartCoroutine(LoadArenaSubject((ArenaSubjectMasterTable x) => arenaSubjectBin = x));

		yield return StartCoroutine(LoadLimitedAuraParam((LimitedAuraParamBin x) => limitedAuraParamBin = x));
		
		List<LimitedAura> limitedAurasTemp = null;
		yield return StartCoroutine(LoadLimitedAuraList((List<LimitedAura> x) => limitedAurasTemp = x));
		limitedAuras = new Dictionary<int, LimitedAura>();
		foreach (LimitedAura limitedAura in limitedAurasTemp) {
			// Entries carrying the invalid id are skipped, so they cannot be looked up.
			if (limitedAura.id == LimitedAura.invalidId) {
				continue;
			}
			
			limitedAuras.Add(limitedAura.id, limitedAura);
		}

		yield return StartCoroutine(LoadHunterReportInfo((HunterReportInfo x) => hunterReportInfo = x));

		// 経験値テーブル
		totalExps = new int[999+1];
		// Element i holds the sum of GetExp(1) through GetExp(i-1). Example: with GetExp(1)=10 and
		// GetExp(2)=20, totalExps[1]=0, [2]=10 and [3]=30. GetExp(999) is added after the last
		// store and is not kept.
		int totalExp = 0;
		for( int i = 1; i <= 999; i++ ) {
			totalExps[i] = totalExp;
			totalExp += playerParamInfo.GetExp(i);
		}
		
		paramRankList = ParamRankList.Load();
		useFriendTimeList = UseFriendTimeList.Load();
	}

	// プレイヤーデータの保存
	public void ApplyPlayerData(ResGetPlayerData res)
	{
		// 基本
		playerInfo.name               = res.name;
		// Scalar player fields are overwritten from the response. The collection updates below
		// each handle their own null input.
		playerInfo.rank               = res.rank;
		playerInfo.exp                = res.exp;
		playerInfo.stamina            = res.sta;
		playerInfo.lastStaminaTime    = res.sta_time;
		playerInfo.arenaTicket        = res.bt;
		playerInfo.lastArenaTicketTime= res.bt_time;
		playerInfo.money              = res.ring;
		playerInfo.memberSlotCount    = res.umax;
		playerInfo.friendSlotCount    = res.fmax;
		playerInfo.friendPoint        = res.fp;
		playerInfo.gem                = res.jewel;
		playerInfo.normalGem          = res.nor_gem;
		playerInfo.rareGem            = res.rare_gem;
		playerInfo.specialGem         = res.sp_gem;
		playerInfo.auraBookSlotCount  = res.amax;

		// ユニット情報
		ApplyUnits(res.units);

		// なかよし情報
		ApplyFriendsAndMails(res.friends, res.new_mail);

		// 編成情報
		ApplyDeck(res);

		// アリーナリミテッドの編成情報
		ApplyArenaDeck(res.arena_decks);

		// オーラブック情報
		ApplyAuraBooks(res.books);

		// 装備オーラブック情報
		ApplyCurrentAuraBook(res.bid);

		playerInfo.numHxRClearSubjects = res.hxr_clear_subj;
	}

	/// <summary>
	/// Rebuilds the friend list from accepted entries (stat 2), and counts and records pending
	/// requests (stat 1); other stat values are ignored. Friends who were joined before keep their
	/// join time, matched by user id. Ids that are no longer friends are pruned from oldFriends and
	/// favoriteFriends. A null array leaves friends untouched but still clears friendMails and sets
	/// numNewMails.
	/// </summary>
	void ApplyFriendsAndMails(ResFriend[] friends, int mails)
	{
		playerInfo.friendMails.Clear();
		if( friends != null )
		{
			// Snapshot taken before friends is cleared, so join times can be copied back.
			List<FriendInfo> oldFriendMemberInfos = new List<FriendInfo>();
			for( int i = 0; i < playerInfo.friends.Count; i++ )
			{
				if( playerInfo.friends[i].isJoin ) {
					oldFriendMemberInfos.Add(playerInfo.friends[i]);
				}
			}
			
			playerInfo.friends.Clear();
			playerInfo.requestCount = 0;
			foreach( ResFriend data in friends ) {
				if( data.stat == 2 ) {
					FriendInfo info = new FriendInfo(data);
					playerInfo.friends.Add(info);
					if( !info.isJoin ) {
						continue;
					}
					
					foreach( FriendInfo oldInfo in oldFriendMemberInfos ) {
						if( oldInfo.userId != info.userId )
							continue;
						
						info.joinTime = oldInfo.joinTime;
						// Removing inside the loop is allowed only because the break follows at
						// once. Each old entry can be matched only once.
						oldFriendMemberInfos.Remove(oldInfo);
						break;
					}
				}
				else if( data.stat == 1 ) {
					playerInfo.requestCount++;
				}
			}

			// Ids are collected first and removed afterwards, because removing from a collection
			// while enumerating it throws.
			List<int> deleteMembers = new List<int>();
			foreach( int oldId in playerInfo.oldFriends ) {
				bool isHit = false;
				foreach( FriendInfo info in playerInfo.friends ) {
					if( info.userId == oldId ) {
						isHit = true;
						break;
					}
				}
				if( !isHit ) {
					deleteMembers.Add(oldId);
				}
			}
			foreach( int deleteId in deleteMembers ) {
				playerInfo.oldFriends.Remove(deleteId);
			}

			deleteMembers.Clear();
			foreach( int oldId in playerInfo.favoriteFriends ) {
				bool isHit = false;
				foreach( FriendInfo info in playerInfo.friends ) {
					if( info.userId == oldId ) {
						isHit = true;
						break;
					}
				}
				if( !isHit ) {
					deleteMembers.Add(oldId);
				}
			}
			foreach( int deleteId in deleteMembers ) {
				playerInfo.favoriteFriends.Remove(deleteId);
			}

			foreach( ResFriend data in friends ) {
				if( data.stat == 1 ) {
					FriendMailInfo info = new FriendMailInfo(data);
					playerInfo.friendMails.Add(info);
				}
			}
		}
		playerInfo.numNewMails = mails;
	}

	public bool IsFriendApi { get { return true; } }

	public void ApplyFriendRequestGetList(ResFriendRequestGetList res)
	{
		requestFriendsList.Clear();
		foreach( ResFriend data in res.friends ) {
			FriendInfo info = new FriendInfo(data);
			requestFriendsList.Add(info);
		}
	}

	public void ApplyFriendRejectAll()
	{
	}

	/// <summary>
	/// Without inherit data, syncs members to the response while keeping deck, support and sort
	/// data. Members missing from the response are removed, existing ones are updated in place, and
	/// new ones are added. newUnits and favoriteUnits are then pruned of numbers that no longer
	/// exist. Members are keyed by their number as a string. A null array changes nothing.
	/// </summary>
	void ApplyUnits(ResUnit[] units)
	{
		if( units == null )
			return;

		if( playerInfo.isInheritData ) {
			playerInfo.AddInheritMember(units);
		}
		else {
			// デッキ、サポート、ソート順に影響を及ぼさないようにユニット情報を追加、更新する
			List<string> list = new List<string>();
			// 保持しているユニットを洗い出し
			foreach( ResUnit data in units ) {
				list.Add(data.no.ToString());
			}
			// 保持しなくなったユニットを削除
			List<string> deleteList = new List<string>();
			foreach( string key in playerInfo.members.Keys ) {
				if( !list.Contains(key) )
					deleteList.Add(key);
			}
			foreach( string key in deleteList ) {
				playerInfo.members.Remove(key);
			}

			foreach( ResUnit data in units ) {
				if( playerInfo.members.ContainsKey(data.no.ToString()) ) {
					MemberInfo memberInfo = playerInfo.members[data.no.ToString()];
					// A different unit id means the same numbered member now holds another unit;
					// only then can it count as a newly known unit.
					bool isChanged = memberInfo.unitId != data.uid;
					memberInfo.unitId        = data.uid;
					memberInfo.level         = data.ulv;
					memberInfo.exp           = data.uexp;
					memberInfo.skillLevel    = data.uslv;
					memberInfo.mixCount      = data.mcnt;
					memberInfo.abilityLevel  = data.ablv;
					memberInfo.lpt           = data.lpt;
					memberInfo.boost         = new ParameterBoostData(data.bst);
					// Unchanged members stop here. When a changed member's new unit id is unknown,
					// it is recorded as known and the member number is added to newUnits.
					if (!isChanged) {
						continue;
					}
				
					if( !playerInfo.isKnownUnit(data.uid) ) {
						playerInfo.knownIds.Add(data.uid);
						playerInfo.newUnits.Add(data.no);
					}
				}
				else { 
					MemberInfo memberInfo = new MemberInfo(data);
					playerInfo.AddMember(memberInfo);
				}
			}

			List<int> removeMemberList = new List<int>();
			foreach( int no in playerInfo.newUnits ) {
				if( !playerInfo.members.ContainsKey(no.ToString()) ) {
					removeMemberList.Add(no);
				}
			}
			foreach( int no in removeMemberList ) {
				playerInfo.newUnits.Remove(no);
			}
			removeMemberList.Clear();
			foreach( int no in playerInfo.favoriteUnits ) {
				if( !playerInfo.members.ContainsKey(no.ToString()) ) {
					removeMemberList.Add(no);
				}
			}
			foreach( int no in removeMemberList ) {
				playerInfo.favoriteUnits.Remove(no);
			}
		}
	}

	/// <summary>
	/// Adds or updates reward and deck units without removing any members, unlike ApplyUnits.
	/// Existing members get level, experience, skill, ability, mix and lpt, but not boost.
	/// </summary>
	void AddUnits(ResRewardUnit[] units)
	{
		if(units != null ){
			foreach( ResRewardUnit data in units ) {

				//ここで上書きされると表示がおかしくなるので.
				if(!data.isKnownUnit) {
					// Computed before this member entry is written; a flag the caller already set
					// to true is kept.
					data.isKnownUnit = playerInfo.isKnownUnit(data.uid);
				}

				if( playerInfo.members.ContainsKey(data.no.ToString()) ) {
					MemberInfo memberInfo = playerInfo.members[data.no.ToString()];
					memberInfo.unitId        = data.uid;
					memberInfo.level         = data.ulv;
					memberInfo.exp           = data.uexp;
					memberInfo.skillLevel    = data.uslv;
					memberInfo.abilityLevel  = data.ablv;
					memberInfo.mixCount      = data.mcnt;
					memberInfo.lpt           = data.lpt;
				}
				else { 
					MemberInfo memberInfo = new MemberInfo((ResUnit)data);
					playerInfo.AddMember(memberInfo);
				}
			}
		}
	}

	// 編成情報
	public void ApplyDeck(ResGetPlayerData res)
	{
		// The deck_set form is used when present, and it replaces the decks only if it holds at
		// least one set; otherwise the plain decks array replaces them. Each list is copied slot
		// by slot into a new Deck, and teamCount becomes the number of sets.
		if( res.nor_decks != null ) {
			ResDeck deck = res.nor_decks;
			if( deck == null )
				return;
			if( deck.deck_set == null || deck.deck_set.Length == 0 )
				return;
			
			playerInfo.deck.Clear();
			playerInfo.teamCount = deck.deck_set.Length;
			for( int i = 0; i < deck.deck_set.Length; i++ ) {
				playerInfo.deck.Add(new Deck());
				int[] list = deck.deck_set[i].deck;
				for( int j = 0; j < list.Length; j++ ) {
					playerInfo.deck[i].deck[j] = list[j];
				}
			}
			playerInfo.teamIndex = deck.curDeck;
		}
		else { 
			playerInfo.deck.Clear();
			playerInfo.teamCount = res.decks.Length;
			for( int i = 0; i < res.decks.Length; i++ ) {
				playerInfo.deck.Add(new Deck());
				int[] list = res.decks[i];
				for( int j = 0; j < list.Length; j++ ) {
					playerInfo.deck[i].deck[j] = list[j];
				}
			}
			playerInfo.teamIndex = res.curDeck;
		}

		
	}

	public void ApplyArenaDeck(ResDeck deck)
	{
		// Arena decks are cleared before the input is checked, so a null or empty response leaves
		// none and keeps arenaTeamIndex unchanged.
		playerInfo.arenaDeck.Clear();
		if( deck == null )
			return;
		if( deck.deck_set == null || deck.deck_set.Length == 0 ) {
			return;
		}
		
		for( int i = 0; i < deck.deck_set.Length; i++ ) {
			playerInfo.arenaDeck.Add(new Deck());
			int[] list = deck.deck_set[i].deck;
			for( int j = 0; j < list.Length; j++ ) {
				playerInfo.arenaDeck[i].deck[j] = list[j];
			}
		}
		playerInfo.arenaTeamIndex = deck.curDeck;
	}

	// オーラブック情報
	public void ApplyAuraBooks(ResAuraBook[] books)
	{
		if (books == null)
			return;

		playerInfo.auraBooks.Clear();
		foreach (ResAuraBook data in books) {
			if (data == null)
				continue;
			
			AuraBookInfo book = new AuraBookInfo(data);
			playerInfo.AddAuraBook(book);
		}
	}
	
	// 装備オーラブック情報
	public void ApplyCurrentAuraBook(int bid)
	{
		// Any bid of 20000 or less ejects the equipped book; larger values are equipped as given.
		if (bid <= 20000) {
			playerInfo.EjectAuraBook();
		} else {
			playerInfo.SetAuraBook(bid);
		}
	}

	/// <summary>
	/// Reads master data for each owned record, so it must run after LoadParamsCoroutine.
	/// </summary>
	public int AuraBookSlotCount
	{
		get
		{
			int count = 0;
			foreach (AuraBookInfo record in playerInfo.auraBooks)
			{
				int possess = record.possess;
				int maxPossess = GetAuraBook(record.id).GetMaxPossess();

				// Counts how many stacks of up to maxPossess each record takes. Example:
				// possess=25 with maxPossess=10 takes 3 slots. If maxPossess is 0 or less, the
				// whole record takes a single slot.
				while (possess > 0)
				{
					possess -= maxPossess > 0 ? Mathf.Min(maxPossess, possess) : possess;
					count++;
				}
			}
			return count;
		}
	}

	/// <summary>
	/// Room left in the record's last partial stack. Example: possess 25 with maxPossess 10 leaves
	/// 5. possess 20 fills two stacks exactly and returns 0. An unowned book, zero possession or a
	/// zero maxPossess also return 0.
	/// </summary>
	public int GetSpaceAuraBook(int bid)
	{
		AuraBookInfo record = playerInfo.FindAuraBook(bid);
		if (record == null)
			return 0;

		AuraBook.IAuraBookData data = GetAuraBook(bid);
		int maxPossess = data.GetMaxPossess();
		if (record.possess == 0 || maxPossess == 0)
			return 0;

		int rest = record.possess % maxPossess;
		if (rest == 0)
			return 0;

		return maxPossess - rest;
	}

	/// <summary>
	/// ユニット売却
	/// </summary>
	public void ApplySellUnit(ResSell res)
	{
		playerInfo.money = res.ring;

		playerInfo.numHxRClearSubjects = res.hxr_clear_subj;

		ApplyUnits(res.units);
		
		playerInfo.Save();
	}

	/// <summary>
	/// AuraBook売却
	/// </summary>
	public void ApplySellAuraBook(ResSellAuraBook res)
	{
		playerInfo.money = res.ring;

		playerInfo.numHxRClearSubjects = res.hxr_clear_subj;

		ApplyAuraBooks(res.books);
		
		playerInfo.Save();
	}

	/// <summary>
	/// ユニット強化
	/// </summary>
	public void ApplyPowerUp(ResPowerUp res, MemberInfo mixBaseUnit)
	{
		playerInfo.money = res.ring;

		playerInfo.numHxRClearSubjects = res.hxr_clear_subj;

		ApplyUnits(res.units);
		
		playerInfo.Save();

		//限界突破取得値
		MemberInfo mix = playerInfo.GetMember(mixBaseUnit.no);
		
		// mixBaseUnit must be a copy taken before the request. ApplyUnits updates stored
		// MemberInfo objects in place, so passing the stored member itself would make this
		// difference 0.
		resPowerUpGetLpt = mix.lpt - mixBaseUnit.lpt;

		//パラメータブースト取得
		GetParameterBoost(mix, mixBaseUnit);

	}
	
	/// <summary>
	/// パラメータブーストを取得
	/// </summary>
	private void GetParameterBoost(MemberInfo mixAfterUnit, MemberInfo mixBaseUnit)
	{
		resPowerUpGetBst = new ParameterBoostData(mixAfterUnit, mixBaseUnit);
	}

	/// <summary>
	/// ユニット進化
	/// </summary>
	public void ApplyJobChange(ResJobChange res)
	{
		playerInfo.money = res.ring;

		playerInfo.numHxRClearSubjects = res.hxr_clear_subj;

		ApplyUnits(res.units);

		playerInfo.Save();
	}
	
	/// <summary>
	/// ガチャ
	/// </summary>
	public void ApplyGacha(ResGacha res)
	{
		playerInfo.friendPoint = res.fp;
		playerInfo.gem= res.jewel;

		playerInfo.numHxRClearSubjects = res.hxr_clear_subj;

		// Every returned unit is added as a new member; there is no update-in-place path as in
		// ApplyUnits.
		foreach( ResUnit data in res.units ) {
			MemberInfo memberInfo = new MemberInfo(data);
			playerInfo.AddMember(memberInfo);
		}
		playerInfo.Save();

		// 無料ガチャのキャンペーンデータ更新
		if( res.campaign != null ) {
			foreach( CampaignGachaFree data in campaignGachaFree ) {
				data.Apply(res.campaign);
			}
		}
		
		// ガチャボーナス情報を保存 (データ読み込みの適正を判断)
		if( res.bonus != null ) {
			// The bonus is stored whenever present, but it is applied at once only when the
			// response also carries campaign bonus data. Otherwise it stays stored in presentInfo.
			presentInfo.Set(res.bonus);
			if( res.campaign_bonus != null ) {	// キャンペーンガチャボーナス情報を保存
				ApplyPresent();
			}
		}
	}

	/// <summary>
	/// ヘルプ画像取得
	/// </summary>
	/// <returns>The texture coroutine.</returns>
	/// <param name="textureName">Texture name.</param>
	/// <param name="callback">Callback.</param>
	public IEnumerator LoadTextureHelpCoroutine(float delayTime, string textureName, Action<Texture2D> callback)
	{
	    // Keeps one task per texture name in helpManager. In the Wait phase this call starts the
	    // download. In the Loading or Unload phase it only passes the new callback to UpdateTask.
	    // The loaded texture is handed on only if the task is still Loading when it arrives, and
	    // the task is cleared either way.
	    if( helpManager == null ) {
	        helpManager = new LoadingHelpManager();
	    }

	    if( !helpManager.IsInTaskList(textureName) ) {
	        helpManager.AddTask(textureName, callback);
	    }

        LoadingHelpPhase phase = helpManager.GetPhase(textureName);
	    switch( phase ) {
	    case LoadingHelpPhase.Wait:
	            helpManager.StartLoad(textureName);

            string assetName = "HelpTextures/" + textureName;
            yield return StartCoroutine(ResourceLoadCoroutine<Texture2D>(assetName,
            (Texture2D asset) => {
                LocalFileDestroyMemoryCache(assetName, false);
                if( helpManager.GetPhase(textureName) == LoadingHelpPhase.Loading ) {
                    if( asset ) {
                        asset.name = textureName;
                    }
                    helpManager.ActionTask(textureName, asset);
                }
                helpManager.ClearTask(textureName);
            }
		));
	        break;

	    case LoadingHelpPhase.Loading:
        case LoadingHelpPhase.Unload:
                helpManager.UpdateTask(textureName, callback);
	        break;
	    }
	}

	/// <summary>
	/// Asks the help manager to unload its tasks, then frees unreferenced assets.
	/// </summary>
	public void LoadingHelpTextureUnload()
	{
		if (helpManager != null)
	        helpManager.UnloadTask();

		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// クエストクリア
	/// </summary>
	public void ApplyDungeonClear(ResDungeonClear res)
	{
		// Records the rewards and snapshots rank, experience, money and the deck before applying
		// the response, then compares deck lpt afterwards. Gems earned are added to the stored
		// counts, while rank, exp, money and jewel are replaced by the server totals.
		rewardExp = res.gainexp;
		rewardRing = res.ring;
		rewardDeckUnits = res.deckunits;
		rewardJewel = res.gainjewel;

		battleBonusTime = res.timebonus;
		rewardNormalGem = res.nor_gem;
		rewardRareGem = res.rare_gem;
		rewardSpecialGem = res.sp_gem;

		rewardOldPlayerRank = playerInfo.rank;
		rewardOldPlayerExp = playerInfo.exp;
		rewardOldPlayerMoney = playerInfo.money;

		// 経験値予報の計算用にユーザー経験値は戦闘前の値に差し戻しておく
		MemberInfo[] mateInfos = playerInfo.CreateDeckEx();
		// The last edit slot is dropped from the snapshot when it holds a double-character sub and
		// a friend is set. This is the same rule ApplyHxMClear applies to its snapshot.
		if( mateInfos.Length >= PlayerInfo.MAX_EDIT_MEMBER ) {
			int lastIndex = PlayerInfo.MAX_EDIT_MEMBER - 1;
			if( mateInfos[lastIndex] != null && mateInfos[lastIndex].IsDoubleCharacterSub() && playerInfo.friend != null ) {
				mateInfos[lastIndex] = null;
			}
		}
		// Members are cloned because AddUnits below updates the stored MemberInfo objects in
		// place.
		rewardOldDeck = new MemberInfo[mateInfos.Length];
		for( int i = 0; i < mateInfos.Length; ++i ) {
			if( mateInfos[i] != null )
				rewardOldDeck[i] = mateInfos[i].Clone();
			else
				rewardOldDeck[i] = null;
		}

		
		// オーラブックの使用
		if (res.books != null) {
			for (int reti = 0; reti < res.books.Length; reti++) {
				playerInfo.UseAuraBook(res.books[reti]);
			}
		}
		
		// プレイヤー情報反映
		playerInfo.rank           = res.rank;
		playerInfo.exp            = res.exp;
		playerInfo.money          = res.ring;
		playerInfo.gem            = res.jewel;
		playerInfo.normalGem      += res.nor_gem;
		playerInfo.rareGem        += res.rare_gem;
		playerInfo.specialGem     += res.sp_gem;
		playerInfo.ReserveStamina(res.sta, res.staTime);
		
		// 戦闘で使ったユニットの経験値・限界突破値を反映
		List<ResRewardUnit> deckList = new List<ResRewardUnit>();
		// Deck units are wrapped with the flag true and reward units with false. Both go through
		// AddUnits, and the reward units are also kept in rewardUnits.
		foreach( ResUnit data in res.deckunits ) {
			deckList.Add(new ResRewardUnit(data, true));
		}
		AddUnits(deckList.ToArray());

		// 獲得したユニットのユニット情報を反映
		List<ResRewardUnit> rewardList = new List<ResRewardUnit>();
		foreach( ResUnit data in res.units ) {
			rewardList.Add(new ResRewardUnit(data, false));
		}
		rewardUnits = rewardList.ToArray();
		AddUnits(rewardUnits);

		playerInfo.numHxRClearSubjects = res.hxr_clear_subj;

		playerInfo.Save();

		// 限界突破値増加分取得
		MemberInfo[] edits = playerInfo.CreateDeckEx();
		// lpt gained per slot; a slot empty before or after counts as 0. Example: old lpt 4 and
		// new lpt 7 give 3.
		rewardGetLpts = new int[edits.Length];
		for( int i = 0; i < edits.Length; ++i ) {
			if( rewardOldDeck[i] != null && edits[i] != null )
				rewardGetLpts[i] = edits[i].lpt - rewardOldDeck[i].lpt;
			else
				rewardGetLpts[i] = 0;
		}
	}
	
	/// <summary>
	/// Unlike ApplyDungeonClear, records no reward snapshot. It consumes aura books, replaces
	/// enemySetIds, rebuilds the treasure box and saves.
	/// </summary>
	public void ApplyTreasureHunterClear(ResTreasureHunterClear res)
	{
		playerInfo.numNewMails = res.new_mail;

		playerInfo.numHxRClearSubjects = res.hxr_clear_subj;

		if( res.books != null ) {
			for( int i = 0; i < res.books.Length; ++i ) {
				playerInfo.UseAuraBook(res.books[i]);
			}
		}

		enemySetIds.Clear();
		if( res.sets != null ) {
			foreach( int setId in res.sets ) {
				enemySetIds.Add(setId);
			}
		}

		CreateTreasureBox(res.treasure);

		playerInfo.Save();
	}
	
	/// <summary>
	/// メール情報反映
	/// </summary>
	public void ApplyMailInfos(ResMailsList res)
	{
		messages.Clear();
		// res.mails == null の場合 newmail == 0 なので 表示できないので問題ない
		if( res.mails == null )
			return;

		// Only unopened mails are kept, each cloned so the response array is not shared.
		for( int i = 0, iMax = res.mails.Length; i < iMax; i++ ) {
			if( !res.mails[i].IsOpen() ) {
				messages.Add(res.mails[i].Clone());
			}
		}
	}

	/// <summary>
	/// False during a tutorial or an arena battle, true otherwise.
	/// </summary>
	public bool CheckSaveBattleMilestone()
	{
		if( TutorialController.instance && TutorialController.instance.isTutorial )
			return false;

		if( playerInfo.isArenaBattle )
			return false;

		return true;
	}

	public void ApplyLoginBonus(ResMailDetails res)
	{
		ApplyGetMail(res.jewel, res.ring, res.fp, res.nor_gem, res.rare_gem, res.sp_gem, res.units, res.books);
	}
	
	public void ApplyAllGetMails(ResMailGetAll res)
	{
		ApplyGetMail(res.jewel, res.ring, res.fp, res.nor_gem, res.rare_gem, res.sp_gem, res.units, res.books);
	}
	
	/// <summary>
	/// Unlike ApplyDungeonClear, every gem count here is a server total that replaces the stored
	/// value. Units are always added as new members, and null aura book entries are skipped.
	/// </summary>
	void ApplyGetMail(int gem, int money, int fp, int norGem, int rareGem, int spGem, ResUnit[] units, ResAuraBook[] books)
	{
		playerInfo.gem				= gem;
		playerInfo.money			= money;
		playerInfo.friendPoint		= fp;
		if (units != null) {
			foreach( ResUnit data in units ) {
				MemberInfo member = new MemberInfo( data );
				playerInfo.AddMember(member);
			}
		}
		if (books != null) {
			foreach( ResAuraBook data in books ) {
				if (data == null)
					continue;
				AuraBookInfo book = new AuraBookInfo(data);
				playerInfo.AddAuraBook(book);
			}
		}
		playerInfo.normalGem		= norGem;
		playerInfo.rareGem			= rareGem;
		playerInfo.specialGem		= spGem;
		
		playerInfo.Save();
	}
	
	/// <summary>
	/// キャンペーンバナー更新
	/// </summary>
	public void ApplyCampaignBanner(ResCampaignHomeBanner res)
	{
		campaignBanner.SetCampaign( res, rolloverHour, rolloverMinute );
	}

	// キャンペーンガチャバナー更新
	public void ApplyCampaignGachaBanner( ResCampaignGachaBanner res )
	{
		campaignGachaBanner.SetCampaign( res, rolloverHour, rolloverMinute );
	}

	/// <summary>
	/// Skips a stage whose sequence id is already confirmed. Otherwise it reserves the stage with a
	/// placeholder friend: user id -1, rank and level 1, and the name from the home string list, or
	/// an empty name when that list is not loaded yet.
	/// </summary>
	public void ApplyCampaignComeback(ResCampaignComeback res)
	{
		if( res == null )
			return;

		int sequenceId = ReserveDungeonData.GetSequenceId(res.type, res.dungeon, res.stage);
		if( playerInfo.CheckConfirmDialog_Stage(sequenceId) )
			return;

		FriendInfo dummyInfo = new FriendInfo();
		if( homeStringList != null ) {
			dummyInfo.name = homeStringList.GetString(HomeFriendEnum.PageFriend_NameBisca);
		}
		else {
			dummyInfo.name = string.Empty;
		}
		dummyInfo.rank = 1;
		dummyInfo.userId = -1;
		dummyInfo.unitId = 100;
		dummyInfo.level = 1;
		dummyInfo.skillLevel = 1;
		dummyInfo.abilityLevel = 0;
		dummyInfo.lpt = 0;
		
		reserveDungeon.ReserveEventDungeon(res.type, res.dungeon, res.stage, dummyInfo);
	}

	public bool CheckReserveDungeon()
	{
		return reserveDungeon.IsEnable;
	}

	public bool ApplyReserveDungeon()
	{
		if( !CheckReserveDungeon() )
			return false;

		reserveDungeon.Apply();
		return true;
	}

	public StageInfo GetReserveDungeon()
	{
		if( !CheckReserveDungeon() )
			return null;
		
		return reserveDungeon.GetStageInfo();
	}

	/// <summary>
	/// Marks the reserved stage's sequence id through SetConfirmDialog_Stage before clearing.
	/// ApplyCampaignComeback skips stages for which CheckConfirmDialog_Stage reports true.
	/// </summary>
	public void ClearReserveDungeon()
	{
		if( CheckReserveDungeon() ) {
			playerInfo.SetConfirmDialog_Stage(reserveDungeon.GetSequenceId());
		}
		reserveDungeon.Clear();
	}

	/// <summary>
	/// 錬成ブースト開催情報更新
	/// </summary>
	public void ApplyCampaignMix(ResLoginCampaigns res)
	{
		campaignMix.Clear();
		foreach( ResCampaignMix data in res.mix ) {
			campaignMix.Add(new CampaignMix(data));
		}
	}

	/// <summary>
	/// Time left, in TimeUtil.GetNowTime units, of the first valid mix campaign with this extras
	/// id; -1 when none is active.
	/// </summary>
	public int GetCampaignMix(CampaignExtrasId campaignId)
	{
		int now = TimeUtil.GetNowTime();
		foreach( CampaignMix mix in campaignMix ) {
			if( mix.extrasId != campaignId )
				continue;

			if( !mix.IsValid(now) )
				continue;

			return mix.endDate - now;
		}
		return -1;
	}

	// 限界突破値のキャンペーン
	public int GetCampaignEndTimeLPMix(List<CampaignExtrasId> campaignIds)
	{
		// Returns the shortest remaining time among valid campaigns whose id is in the list, or -1
		// if there are none. Example: two valid campaigns with 300 and 120 left give 120.
		int now = TimeUtil.GetNowTime();
		int minBoostTime = -1;
		foreach( CampaignMix mix in campaignMix ) {
			if( !campaignIds.Contains(mix.extrasId) )
				continue;

			if( !mix.IsValid(now) )
				continue;

			int time = mix.endDate - now;
			if( time < minBoostTime || minBoostTime == -1 )
				minBoostTime = time;
		}
		return minBoostTime;
	}

	/// <summary>
	/// パワーアップキャンペーン更新
	/// </summary>
	public void ApplyCampaignMission(ResLoginCampaigns res)
	{
		campaignMission.Clear();
		foreach( ResCampaignMission data in res.mission ) {
			campaignMission.Add(new CampaignMission(data));
		}
	}

	/// <summary>
	/// 無料ガチャ情報更新
	/// </summary>
	public void ApplyCampaignGachaFree(ResLoginCampaigns res)
	{
		campaignGachaFree.Clear();
		if( res.campaign != null ) {
			foreach( ResCampaignGachaFree data in res.campaign ) {
				campaignGachaFree.Add(new CampaignGachaFree(data));
			}
		}
	}

	/// <summary>
	/// ガチャボーナスキャンペーン更新
	/// </summary>
	public void ApplyCampaignGachaOmake(ResLoginCampaigns res)
	{
		campaignGachaOmake.Clear();
		if( res.bonus != null ) {
			foreach( ResCampaignGachaOmake data in res.bonus ) {
				CampaignGachaOmake info = new CampaignGachaOmake(data);
				campaignGachaOmake.Add(info);
			}
		}
	}

	/// <summary>
	/// ガチャボーナスキャンペーンにあたった場合の文字列の生成
	/// </summary>
	public string GetCampaignGachaOmakeString(int bonusId, int amount)
	{
		// Ids below 10000 are units. Every other id is treated as a bonus type offset from 10000,
		// with no upper band as in GetTreasureItemString. Example: 10002 reads the string two
		// places after GachaOmake_Start_Bonus, while offsets at or past Unit return an empty
		// string.
		string str;
		if( bonusId < 10000 ) {
			Unit unit = GetUnit(bonusId);
			str = homeStringList.GetString(HomeGachaEnum.GachaOmake_Unit);
			return string.Format(str, unit.GetName(), amount);
		}

		HomeCRL.BonusId bid = (HomeCRL.BonusId)(bonusId - 10000);
		if( bid >= HomeCRL.BonusId.Unit )
			return string.Empty;

		str = homeStringList.GetString((HomeGachaEnum)((int)HomeGachaEnum.GachaOmake_Start_Bonus + (int)bid));
		return string.Format(str, amount);
	}

	public void ApplyCampaignGemShop(ResLoginCampaigns res)
	{
		ClearCampaignGemShop();
		if( res.sale != null ) {
			foreach( ResCampaignSale data in res.sale ) {
				campaignBisucuitShop.Add(new CampaignBisucuitShop(data));
			}
		}
	}

	public void ClearCampaignGemShop()
	{
		campaignBisucuitShop.Clear();
	}

	/// <summary>
	/// True if any sale entry is valid at the current time.
	/// </summary>
	public bool IsOpenSale
	{
		get
		{
			int now = TimeUtil.GetNowTime();
			foreach( CampaignBisucuitShop info in campaignBisucuitShop ) {
				if( info.IsValid(now) )
					return true;
			}
			return false;
		}
	}

	public void ApplyCampaignGachaNews(ResLoginCampaigns res)
	{
		Info[] list = res.info;
		gachaNews.info = list;
	}

	public void SetNewPresent(ResBonusGacha res)
	{
		presentInfo.Set(res);
	}
	
	public bool CheckNewPresent()
	{
		return presentInfo.CheckNewPresent();
	}
	
	public string ApplyPresent()
	{
		return presentInfo.Apply(this);
	}

	/// <summary>
	/// Replaces the helper list and stamps newUserUpdateTime with the current time.
	/// </summary>
	public void ApplyHelpers(ResHelpers res)
	{
		newUserList.Clear();
		for( int i = 0; i < res.helpers.Length; ++i ) {
			ResFriend data = res.helpers[i];
			FriendInfo info = new FriendInfo(data);
			newUserList.Add(info);
		}
		newUserUpdateTime = TimeUtil.GetNowTime();
	}

	public void ApplyTradeBiscuitGemShop(ResTradeBiscuitShop res)
	{
		playerInfo.numNewMails      = res.new_mail;

		playerInfo.numHxRClearSubjects = res.hxr_clear_subj;

		playerInfo.normalGem        = res.nor_gem;
		playerInfo.rareGem          = res.rare_gem;
		playerInfo.specialGem       = res.sp_gem;
		
		playerInfo.Save();
	}

	/// <summary>
	/// Appends to campaignMission and campaignMix without clearing them, so it must run after
	/// ApplyCampaignMission and ApplyCampaignMix, which clear those lists. Before being stored, the
	/// HalfUp and Twice variants of each limit point campaign are rewritten in the response to the
	/// matching generic LimitPointUp id.
	/// </summary>
	public void ApplyCampaignLimitedAura(ResLoginCampaigns res)
	{
		if( res.limitedaura == null )
			return;
		
		ResCampaignLimitedAura limitedAura = res.limitedaura;
		
		if( limitedAura.mission != null ) {
			foreach( ResCampaignMission data in limitedAura.mission ) {
				// 限界突破ポイントキャンペーンの場合はIDを変更する
				CampaignExtrasId extras = (CampaignExtrasId)data.extras_id;
				if( extras != CampaignExtrasId.None ) {
					switch( extras ) {
					case CampaignExtrasId.NMissionLimitPoint_HalfUp:
					case CampaignExtrasId.NMissionLimitPoint_Twice:
						data.extras_id = (int)CampaignExtrasId.NMissionLimitPointUp;
						break;
					case CampaignExtrasId.SpMissionLimitPoint_HalfUp:
					case CampaignExtrasId.SpMissionLimitPoint_Twice:
						data.extras_id = (int)CampaignExtrasId.SpMissionLimitPointUp;
						break;
					case CampaignExtrasId.HMissionLimitPoint_HalfUp:
					case CampaignExtrasId.HMissionLimitPoint_Twice:
						data.extras_id = (int)CampaignExtrasId.HMissionLimitPointUp;
						break;
					}
				}
				campaignMission.Add(new CampaignMission(data));
			}
		}

		if( limitedAura.mix != null ) {
			foreach( ResCampaignMix data in limitedAura.mix ) {
				// 限界突破ポイントキャンペーンの場合はIDを変更する
				CampaignExtrasId extras = (CampaignExtrasId)data.extras_id;
				if( extras != CampaignExtrasId.None ) {
					switch( extras ) {
					case CampaignExtrasId.MixLimitPoint_HalfUp:
					case CampaignExtrasId.MixLimitPoint_Twice:
						data.extras_id = (int)CampaignExtrasId.MixLimitPointUp;
						break;
					}
				}

				campaignMix.Add(new CampaignMix(data));
			}
		}

		// Hunter mission entries are rewritten in place in the response array, and the whole array
		// is then added to hxmCampaignManager.
		if( limitedAura.huntermission != null ) {
			foreach( ResCampaignHxM data in limitedAura.huntermission ) {
				// 限界突破ポイントキャンペーンの場合はIDを変更する
				CampaignExtrasId extras = (CampaignExtrasId)data.extras_id;
				if( extras != CampaignExtrasId.None ) {
					switch( extras ) {
					case CampaignExtrasId.HxMBodyGuardLimitPoint_HalfUp:
					case CampaignExtrasId.HxMBodyGuardLimitPoint_Twice:
						data.extras_id = (int)CampaignExtrasId.HxMBodyGuardLimitPointUp;
						break;
					case CampaignExtrasId.HxMDefenseLimitPoint_HalfUp:
					case CampaignExtrasId.HxMDefenseLimitPoint_Twice:
						data.extras_id = (int)CampaignExtrasId.HxMDefenseLimitPointUp;
						break;
					case CampaignExtrasId.HxMLimitedLimitPoint_HalfUp:
					case CampaignExtrasId.HxMLimitedLimitPoint_Twice:
						data.extras_id = (int)CampaignExtrasId.HxMLimitedLimitPointUp;
						break;
					case CampaignExtrasId.HxMSubdueLimitPoint_HalfUp:
					case CampaignExtrasId.HxMSubdueLimitPoint_Twice:
						data.extras_id = (int)CampaignExtrasId.HxMSubdueLimitPointUp;
						break;
					}
				}
			}
			
			hxmCampaignManager.AddCampaigns(limitedAura.huntermission);
		}
	}

	public void ApplyCampaignJewelShop(ResLoginCampaigns res)
	{
		if( res.shop == null )
			return;

		jewelBonusInfo.Set(res.shop);
	}

	public void ApplyJewelShopBonus(ResPurchaseProduct res)
	{
		if( res.blist == null )
			return;

		jewelBonusInfo.Set(res.blist);
	}

	public bool IsValidJewelBonus()
	{
		return jewelBonusInfo.isValid(TimeUtil.GetNowTime());
	}

	public bool IsValidJewelBonus(int index)
	{
		return jewelBonusInfo.isValid(index, TimeUtil.GetNowTime());
	}

	public bool IsOpenJewelFirstBonus(int jewelIndex)
	{
		if( jewelBonusInfo.isValid( jewelIndex, TimeUtil.GetNowTime() ) )
			return false;	// 効果中なら開催中ではない

		return false;
	}

	public JewelBonusSetData GetJewelFirstBonus(int index)
	{
		return jewelBonusInfo.GetItemData(JewelBonusType.First, index);
	}

	public JewelBonusSetData GetJewelRegularBonus(int index)
	{
		return jewelBonusInfo.GetItemData(JewelBonusType.Regular, index);
	}

	/// <summary>
	/// Captures whether the bonus for that table row was valid at purchase time. IsJewelBonus
	/// reports it until ResetPurchaseState.
	/// </summary>
	public void ApplyPurchaseJewel(int tableIndex)
	{
		isJewelBonus = IsValidJewelBonus(tableIndex);
	}

	public void ApplyJewelBonusInfo(int isBuy)
	{
		// Only the value 1 counts as bought.
		isJewelBonus = isBuy == 1;
	}

	public void ResetPurchaseState()
	{
		isJewelBonus = false;
	}

	public bool ValidArena
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Uses the live clock and an inclusive window: with open 100 and close 200, the shop is open
	/// for now 100 through 200.
	/// </summary>
	public bool IsOpenArenaShop
	{
		get
		{
			// Shopの場合、期限失効を見る
			if( ValidArena ) {
				if( arenaListCurrent != null && currentArenaData != null ) {
					int open = currentArenaData.universalOpenTime;
					int close = currentArenaData.universalCloseTime;
					int now = TimeUtil.GetNowTime();

					return (open < close) && (open <= now && now <= close);
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Also changes state: a missing arena list, or a window already past close, sets arenaId to
	/// NOT_OPEN_ARENA_ID, after which the property returns false without checking again. Example
	/// with open 100 and close 200: now 150 gives true, now 50 gives false and keeps the id, and
	/// now 250 gives false and clears the id.
	/// </summary>
	public bool IsOpenArena
	{
		get
		{
			if( ValidArena ) {
				if( arenaId == ArenaData.NOT_OPEN_ARENA_ID )
					return false;

				if( arenaListCurrent == null || currentArenaData == null ) {
					arenaId = ArenaData.NOT_OPEN_ARENA_ID;
					return false;
				}

				int open = currentArenaData.universalOpenTime;
				int close = currentArenaData.universalCloseTime;
				int now = TimeUtil.GetNowTime();

				bool result = (open < close) && (open <= now && now <= close);
				bool expired = now > close;
				if( expired ) {
					arenaId = ArenaData.NOT_OPEN_ARENA_ID;
				}
				return result;
			}
			return false;
		}
	}

	// バックキー抑制
	public bool IsUpdatePlateTransit
	{
		get
		{
			// False while a request is still running (phase neither Finished nor Error) and while
			// transitMode is one of the title, game or generic dialog modes.
			if( net.phase != AppNet.Phase.Finished && net.phase != AppNet.Phase.Error )
				return false;

			switch( transitMode ) {
			case TransitMode.ToTitle:
			case TransitMode.ToGame:
			case TransitMode.GenericDialog:
			case TransitMode.GenericConfirmDialog:
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Judges arenaTimeCurrent, the time stored when the list was chosen, not the live clock. A
	/// time before open gives Wait. The close bound is exclusive here: with open 100 and close 200,
	/// time 199 is Open and 200 is Close, while IsOpenArena treats 200 as open. A malformed window
	/// or a missing list gives Close.
	/// </summary>
	public ArenaState GetArenaStat()
	{
		if( arenaListCurrent != null && currentArenaData != null && currentArenaData.universalOpenTime < currentArenaData.universalCloseTime ) {
			if( arenaTimeCurrent < currentArenaData.universalOpenTime ) {
				return ArenaState.Wait;
			}
			else if( arenaTimeCurrent < currentArenaData.universalCloseTime ) {
				return ArenaState.Open;
			}
		}
        return ArenaState.Close;
    }

	public ArenaParamData arenaParamData
	{
		get
		{
			return arenaParamBin.arenaParamData;		
		}
	}

	public void ResetArenaMatching()
	{
		// マッチングリセット
		arenaConnectMatching = true;
	}

	
	public void ApplyArenaInfo(ResArenaInfo res)
	{
		// When the arena id changes, matching is reset and the record and ranking timers are
		// zeroed before the new id is stored in both arenaId and playerInfo.
		if( arenaId != res.aid ) {
			ResetArenaMatching();

			ResetArenaRecordUpdateTimer();
			ResetArenaRankingAllUpdateTimer();
			ResetArenaRankingFriendUpdateTimer();
		}

		// プレーヤー情報更新
		playerInfo.arenaId		= arenaId = res.aid;
		
		// プレイヤーアリーナ情報更新
		arenaRank		= res.arank;
		arenaFloor		= res.floor;
		arenaPoint		= res.apt;
		arenaWinNum		= res.wnum;
		arenaLoseNum	= res.lnum;
		
		// プレイヤー情報更新
		playerInfo.arenaTicket = res.bt;
		playerInfo.lastArenaTicketTime = res.bt_time;
		
		// アリーナリミテッドの編成情報
		ApplyArenaDeck(res.arena_decks);

		// 腕試しミッションデータ
		arenaSubjectClearData.Set(res.achievedbonus);

		playerInfo.Save();
		// Runs after the save and picks the list for the new id at the current time.
		SetCurrentArenaList();
	}

	public void SetCurrentArenaList()
	{
		// Uses the live time and stamps arenaInfoUpdateTime with it.
		int time = TimeUtil.GetNowTime();
		SetCurrentArenaList(arenaId, time);
		arenaInfoUpdateTime = time;
	}

	public void ResetArenaInfoUpdateTimer()
	{
		arenaInfoUpdateTime = 0;
	}

	public void ResetArenaRecordUpdateTimer()
	{
		arenaRecordUpdateTime = 0;
	}

	public void ResetArenaRankingAllUpdateTimer()
	{
		arenaRankingAllUpdateTime = 0;
	}

	public void ResetArenaRankingFriendUpdateTimer()
	{
		arenaRankingFriendUpdateTime = 0;
	}

	// 戦歴取得
	public void ApplyArenaRecord(ResArenaRecord res)
	{
		// Replaces the record with copies and stamps the fetch time.
		arenaRecord.Clear();
		foreach( ArenaRecord rec in res.record ) {
			arenaRecord.Add(new ArenaRecord(rec));
		}

		arenaRecordUpdateTime = TimeUtil.GetNowTime();
	}

	// 全ユーザーランキング取得
	public void ApplyArenaRankingAll(ResArenaRankingAll res, int arenaId)
	{
		SetArenaRankingAll(arenaId, res.arank.ToList<ArenaRank>());
	}

	// フレンドランキング取得
	public void ApplyArenaRankingFriend(ResArenaRankingFriend res, int arenaId)
	{
		SetArenaRankingFriend(arenaId, res.frank.ToList<ArenaRank>());
	}

	// 対戦相手リスト情報取得
	public void ApplyArenaMatching(ResArenaMatching res)
	{
		arenaOpponents.Clear();
		if( res.opponents != null ) {
			foreach( ResArenaOpponent opt in res.opponents ) {
				// A missing unit array becomes empty, so opponents can be iterated without null
				// checks.
				if( opt.units == null ) {
					opt.units = new ResArenaUnit[0];
				}
				arenaOpponents.Add(opt);
			}
		}
	}
	
	// アリーナ対戦開始
	public void ApplyArenaExbition(ResArenaOpponent opponent)
	{
		// マッチングリセット
		ResetArenaMatching();
		
		// 対戦相手
		arenaOpponents.Clear();
		// Leaves exactly this opponent, selected at index 0.
		arenaOpponents.Add(opponent);
		arenaSelectedOpponent = 0;
	}
	
	// アリーナバトル開始
	public void ApplyArenaStartBattle(ResArenaStartBattle res)
	{
		playerInfo.arenaTicket			= res.bt;
		playerInfo.lastArenaTicketTime	= res.bt_time;
		playerInfo.arenaHash			= res.hash;

		playerInfo.Save();
	}

	// アリーナバトル終了
	public void ApplyArenaEndBatle(ResArenaEndBattle res)
	{
		// アリーナの戦績保存
		arenaOldFloor			= arenaFloor;
		// Keeps the previous floor and point before overwriting them, so both old and new values
		// remain available.
		arenaFloor				= res.floor;
		arenaOldPoint			= arenaPoint;
		arenaPoint				= res.apt;
		arenaWinNum				= res.wnum;
		arenaLoseNum			= res.lnum;

		// 腕試しミッションデータ
		arenaSubjectClearData.Set(res.bonus);

		playerInfo.arenaTicket			= res.bt;
		playerInfo.lastArenaTicketTime	= res.bt_time;

		playerInfo.numNewMails = res.new_mail;

		playerInfo.numHxRClearSubjects = res.hxr_clear_subj;

		// The arena deck is cloned before AddUnits updates members in place, and again afterwards.
		// The lpt difference per slot goes to arenaGetLpts, with 0 for slots that were empty
		// before the battle.
		MemberInfo[] mateInfos = playerInfo.CreateArenaEditDeck();
		List<MemberInfo> oldDecks = new List<MemberInfo>();
		foreach( MemberInfo info in mateInfos ) {
			if( info != null )
				oldDecks.Add(info.Clone());
			else
				oldDecks.Add(null);
		}
		arenaOldDeck = oldDecks.ToArray();

		// 戦闘で使ったユニットの経験値・限界突破値を反映
		List<ResRewardUnit> deckList = new List<ResRewardUnit>();
		foreach( ResUnit data in res.deckunits ) {
			deckList.Add(new ResRewardUnit(data, true));
		}
		AddUnits(deckList.ToArray());

		playerInfo.Save();

		mateInfos = playerInfo.CreateArenaEditDeck();
		List<MemberInfo> newDecks = new List<MemberInfo>();
		foreach( MemberInfo info in mateInfos ) {
			if( info != null )
				newDecks.Add(info.Clone());
			else
				newDecks.Add(null);
		}
		// アリーナ後限界突破値を調べる

		arenaGetLpts = new int[oldDecks.Count];
		for( int i = 0; i < oldDecks.Count; ++i ) {
			if( oldDecks[i] != null )
				arenaGetLpts[i] = newDecks[i].lpt - oldDecks[i].lpt;
			else
				arenaGetLpts[i] = 0;
		}
	}

	/// <summary>
	/// Replaced by ApplyCampaignHunterMission and extended by ApplyCampaignLimitedAura.
	/// </summary>
	public CampaignHunterMissionManager hxmCampaignManager = new CampaignHunterMissionManager();

	public int hxmInfoUpdateTime;

	[NonSerialized]
	public HunterMissionManageInfo hxmManagerInfo = new HunterMissionManageInfo();

	[HideInInspector]
	public int newHunterMissionListUpdateTime;

	[HideInInspector]
	public int rewardResultMapIndex;

	[HideInInspector]
	public int rewardHxMPresentBits;

	[NonSerialized]
	public TreasureHunterManageInfo txhManageInfo = new TreasureHunterManageInfo();

	public void ApplyCampaignHunterMission(ResCampaignHxM[] res)
	{
		// A null array keeps the current manager.
		if( res == null )
			return;

		hxmCampaignManager = new CampaignHunterMissionManager(res);
	}

	public bool CheckValidCampaign(int extrasId, int category, int id)
	{
		return hxmCampaignManager.ValidCampaign(extrasId, category, id);
	}

	public Dictionary<int, int> GetHxMTopDrawCampaignData(int category)
	{
		return hxmCampaignManager.ExistCategoryCampaign(category);
	}

	public bool ValidHxM
	{
		get
		{
			return true;
		}
	}

	bool _isOpenHxM = true;

	public bool IsOpenHxM
	{
		get
		{
			return (ValidHxM) && _isOpenHxM;
		}

		set
		{
			_isOpenHxM = value;
		}
	}

	/// <summary>
	/// Uses the last dungeon list whose type matches the category, because the search loop does not
	/// stop at the first match. It then reports whether any mission in that list is valid now, and
	/// returns false when no list matches.
	/// </summary>
	public bool IsHunterMissionOpenValid(int category)
	{
		// ★storyページで使われていて、関係ないカテゴリも含まれるため引数にカテゴリが必要
		HunterMissionInfo hmInfo = hxmDungeonInfo;
		HunterMissionList missions = null;
		foreach( HunterMissionList info in hmInfo.dungeons ) {
			if( info.type != category )
				continue;

			missions = info;
		}
		if( missions == null )
			return false;

		foreach( HunterMissionData data in missions.dungeonList ) {
			int id = data.id;
			if( !IsHunterMissionOpenValid(category, id) )
				continue;

			return true;
		}

		return false;
	}

	public bool IsHunterMissionOpenValid(int category, int id)
	{
		int now = TimeUtil.GetNowTime();
		return hxmManagerInfo.IsValidMission(category, id, now);
	}

	public int GetHxMMissionLimit(int category, int id)
	{
		return hxmManagerInfo.GetMissionLimit(category, id);
	}

	/// <summary>
	/// Uses the current dungeon type and index.
	/// </summary>
	public int GetHxMSpRewardBits()
	{
		return GetHxMSpRewardBits(dungeonTypeIndex, dungeonIndex);
	}

	public int GetHxMSpRewardBits(int category, int id)
	{
		// Returns 0 outside hunter missions.
		if( playerInfo.isHunterMission ) {
			return hxmManagerInfo.GetClearRewardBits(category, id);
		}
		return 0;
	}

	/// <summary>
	/// Each of the four response arrays feeds its own HunterMissionType. The update stamp is set
	/// after all rows are applied.
	/// </summary>
	public void ApplyHxMInfo(ResHxMInfo res)
	{
		foreach( int[] info in res.bmission ) {
			ApplyHxMListData((int)HunterMissionType.Defense, info);
		}
		foreach( int[] info in res.dmission ) {
			ApplyHxMListData((int)HunterMissionType.BodyGuard, info);
		}
		foreach( int[] info in res.lmission ) {
			ApplyHxMListData((int)HunterMissionType.Limited, info);
		}
		foreach( int[] info in res.smission ) {
			ApplyHxMListData((int)HunterMissionType.Subdue, info);
		}
		newHunterMissionListUpdateTime = TimeUtil.GetNowTime();
	}

	/// <summary>
	/// Reads positions 0, 2, 3, 4 and 5 of a mission row; position 1 is not used. Example: row {7,
	/// 0, 3, 1, 900, 600} applies access count 3 and flag 1 to mission 7, then sets its two times
	/// to 900 and 600.
	/// </summary>
	void ApplyHxMListData(int category, int[] res)
	{
		int id             = res[0];
		int accessCount    = res[2];
		int indulgenceFlag = res[3];
		int contiueOverTm  = res[4];
		int hunterOriginTm = res[5];
		hxmManagerInfo.ApplyResponse(category, id, accessCount, indulgenceFlag);
		hxmManagerInfo.SetTime(category, id, contiueOverTm, hunterOriginTm);
	}

	/// <summary>
	/// ハンターミッションクリア
	/// </summary>
	public void ApplyHxMClear(ResHxMDungeonClear res)
	{
		// Follows ApplyDungeonClear's snapshot, apply and lpt comparison. Hunter missions give no
		// jewel, gem or time bonus, so those reward fields are zeroed. Progress and achievement
		// bits are stored for the result and passed to hxmManagerInfo for the current category and
		// dungeon.
		rewardExp = res.gainexp;
		rewardRing = res.ring;
		rewardDeckUnits = res.deckunits;
		rewardJewel = 0;
		battleBonusTime = false;
		rewardNormalGem = 0;
		rewardRareGem = 0;
		rewardSpecialGem = 0;
		
		rewardOldPlayerRank = playerInfo.rank;
		rewardOldPlayerExp = playerInfo.exp;
		rewardOldPlayerMoney = playerInfo.money;

		List<MemberInfo> oldDeck = new List<MemberInfo>();
		MemberInfo[] infos = playerInfo.CreateDeckEx();
		for( int i = 0; i < infos.Length; ++i ) {
			if( infos[i] != null ) {
				oldDeck.Add(infos[i].Clone());
			}
			else {
				oldDeck.Add(null);
			}
		}
		if( oldDeck.Count >= PlayerInfo.MAX_EDIT_MEMBER ) {
			int lastIndex = PlayerInfo.MAX_EDIT_MEMBER - 1;
			if( oldDeck[lastIndex] != null && oldDeck[lastIndex].IsDoubleCharacterSub() && playerInfo.friend != null ) {
				oldDeck[lastIndex] = null;	// 2人ユニット最後のメンバーはフレンドがいるときは含めない
			}
		}
		rewardOldDeck = oldDeck.ToArray();
		
		if( res.books != null ) {
			for( int i = 0; i < res.books.Length; i++ ) {
				playerInfo.UseAuraBook(res.books[i]);
			}
		}
		
		playerInfo.rank = res.rank;
		playerInfo.exp = res.exp;
		playerInfo.money = res.ring;
		playerInfo.gem = res.jewel;
		playerInfo.ReserveStamina(res.sta, res.staTime);
		
		playerInfo.numNewMails = res.new_mail;
		
		List<ResRewardUnit> deckList = new List<ResRewardUnit>();
		foreach( ResUnit data in res.deckunits ) {
			deckList.Add(new ResRewardUnit(data, true));
		}
		AddUnits(deckList.ToArray());

		rewardResultMapIndex = res.prog;
		rewardHxMPresentBits = res.getAchieve;
		hxmManagerInfo.ApplyResponse(dungeonTypeIndex, dungeonIndex, res.prog, res.achieve);

		playerInfo.Save();

		MemberInfo[] edits = playerInfo.CreateDeckEx();
		rewardGetLpts = new int[edits.Length];
		for( int i = 0; i < edits.Length; ++i ) {
			if( rewardOldDeck[i] != null && edits[i] != null )
				rewardGetLpts[i] = edits[i].lpt - rewardOldDeck[i].lpt;
			else
				rewardGetLpts[i] = 0;
		}
	}
	
	public void ApplyTreasureHunterInfo(ResTreasureHunterInfo res)
	{
		txhManageInfo.SetInfo(res);
	}

	public void ApplyTreasureHunterUnLock(ResTreasureHunterUnLock res)
	{
		playerInfo.gem = res.jewel;
		// The jewel total is saved even when the response carries no dungeon data.
		playerInfo.Save();

		if( res.data == null )
			return;

		txhManageInfo.ApplyInfo(res.data);
	}

	/// <summary>
	/// トレジャーハンター 単一のダンジョン情報更新
	/// </summary>
	public void SetTreasureDungeonInfo(ResTreasureDungeonInfo info)
	{
		// Wraps the single entry so both overloads share the array path.
		ResTreasureDungeonInfo[] infoList = new ResTreasureDungeonInfo[]{info};
		SetTreasureDungeonInfo(infoList);
	}

	/// <summary>
	/// トレジャーハンター 複数のダンジョン情報更新
	/// </summary>
	public void SetTreasureDungeonInfo(ResTreasureDungeonInfo[] infoList)
	{
		txhManageInfo.ApplyInfo(infoList);
	}

	/// <summary>
	/// トレジャーハンター 単一のダンジョンデータ情報更新
	/// </summary>
	public void SetTreasureDataInfo(ResTreasureData data)
	{
		ResTreasureData[] dataList = new ResTreasureData[]{data};
		SetTreasureDataInfo(dataList);
	}

	/// <summary>
	/// トレジャーハンター 複数のダンジョンデータ情報更新
	/// </summary>
	public void SetTreasureDataInfo(ResTreasureData[] dataList)
	{
		txhManageInfo.ApplyInfo(dataList);
	}

	public bool IsOpenTreasureHunter
	{
		get { return txhManageInfo.IsOpen(); }
	}

	public int[] GetOpenTxHDungeonIds
	{
		get { return txhManageInfo.GetOpenDungeonIds(); }
	}

	public int GetEndTimeTreasureHunter(int dungeonId)
	{
		return txhManageInfo.GetEndDate(dungeonId);
	}

	public int GetTxHDungeonClearFloor(int dungeonId)
	{
		return txhManageInfo.GetFloor(dungeonId);
	}

	public int GetTxHDungeonOpenNextTime(int dungeonId)
	{
		return txhManageInfo.GetNextDate(dungeonId);
	}

	public bool IsTxHNewStage(int stageIndex)
	{
		// Clamps the deepest sneaked floor into the range floor to floor+1 around the cleared
		// floor, then compares it with the stageIndex argument. Example: cleared floor 3 with
		// deepest 7 gives 4; with deepest 1 it gives 3.
		int floor = GetTxHDungeonClearFloor(dungeonIndex);
		int deseeWayFloor = Mathf.Clamp(GetTreasureDeepSneakFloor(dungeonIndex), floor, floor+1);
		return deseeWayFloor == stageIndex;
	}

	public void ApplyTreasureSneakFloor(int dungeonId, int floor)
	{
		playerInfo.ApplyTreasureSneakDeepFloor(dungeonId, floor);
	}

	public int GetTreasureDeepSneakFloor(int dungeonId)
	{
		return playerInfo.GetTreasureSneakDeepFloor(dungeonId);
	}

	public CampaignExtrasId[] GetTxHCampaignExtrasIds
	{
		get { return txhManageInfo.GetCampaignsId(); }
	}

	public bool IsValidTxHCampaign
	{
		get { return txhManageInfo.IsValidCampaign(); }
	}

	public List<TreasureHunterManageInfo.OpenCampaignInfo> GetTxHCampaignInfos(int campaignId)
	{
		return txhManageInfo.GetCampaignInfo(campaignId);
	}

	public List<TokkouInfo> GetTxHTokkouList(int dungeonId)
	{
		return txhDungeonInfo.GetTokkouList(dungeonId);
	}

	// ネット対戦のレイド系情報取得
	public bool ValidRaid
	{
		get
		{
			return false;	// レイドバトル機能 (ネット対戦)
		}
	}

	public int RaidDungeonId	{ get { return -1; } }
	public int RaidBossLevel	{ get { return -1; } }
	public int RaidBossHp		{ get { return 0; } }

	public void ResetDungeonListUpdateTimer()
	{
		newDungeonListUpdateTime = 0;
	}

	public void ResetHunterMissionListUpdateTimer()
	{
		newHunterMissionListUpdateTime = 0;
	}

	public void ResetDungeonListUpdateTimers() 
	{
		// Zeroes only the stamp for the list kind the player is in.
		if( playerInfo.isHunterMission ) {
			ResetHunterMissionListUpdateTimer();
		}
		else {
			ResetDungeonListUpdateTimer();
		}
	}

	public void ApplyDungeonListAll(ResDungeonListAll res)
	{
		// For normal and hard progress, an empty cur or next array becomes the placeholder (-1,
		// -1, 0, 0, 0), and a non-empty array supplies its first three values. Each special row
		// supplies five values. The three clear-info walks then rebuild stage stars from these
		// positions.
		if( res.ndun.cur.Length > 0 ) {
			missionInfo.normalDungeonCurrent = new MissionInfo.DungeonStage(res.ndun.cur[0], res.ndun.cur[1], res.ndun.cur[2]);
		}
		else {
			missionInfo.normalDungeonCurrent = new MissionInfo.DungeonStage(-1, -1, 0, 0, 0);
		}
		if( res.ndun.next.Length > 0 ) {
			missionInfo.normalDungeonNext = new MissionInfo.DungeonStage(res.ndun.next[0], res.ndun.next[1], res.ndun.next[2]);
		}
		else {
			missionInfo.normalDungeonNext = new MissionInfo.DungeonStage(-1, -1, 0, 0, 0);
		}

		missionInfo.specialDungeon.Clear();
		for( int i = 0; i < res.sdun.Length; i++ ) {
			missionInfo.specialDungeon.Add(new MissionInfo.DungeonStage(res.sdun[i][0], res.sdun[i][1], res.sdun[i][2], res.sdun[i][3], res.sdun[i][4]));
		}
		if( res.hdun.cur.Length > 0 ) {
			missionInfo.hardDungeonCurrent = new MissionInfo.DungeonStage(res.hdun.cur[0], res.hdun.cur[1], res.hdun.cur[2]);
		}
		else {
			missionInfo.hardDungeonCurrent = new MissionInfo.DungeonStage(-1, -1, 0, 0, 0);
		}
		if( res.hdun.next.Length > 0 ) {
			missionInfo.hardDungeonNext = new MissionInfo.DungeonStage(res.hdun.next[0], res.hdun.next[1], res.hdun.next[2]);
		}
		else {
			missionInfo.hardDungeonNext = new MissionInfo.DungeonStage(-1, -1, 0, 0, 0);
		}

		ApplyNormalStageClearInfos();
		ApplySpecialStageClearInfos();
		ApplyHardStageClearInfos();

		newDungeonListUpdateTime = TimeUtil.GetNowTime();
	}
	
	public void ApplyDungeonListNormal(ResDungeonListNormal res)
	{
		// Normal-only version of ApplyDungeonListAll; special and hard data are left as they were.
		if( res.ndun.cur.Length > 0 ) {
			missionInfo.normalDungeonCurrent = new MissionInfo.DungeonStage(res.ndun.cur[0], res.ndun.cur[1], res.ndun.cur[2]);
		}
		else {
			missionInfo.normalDungeonCurrent = new MissionInfo.DungeonStage(-1, -1, 0, 0, 0);
		}
		if( res.ndun.next.Length > 0 ) {
			missionInfo.normalDungeonNext = new MissionInfo.DungeonStage(res.ndun.next[0], res.ndun.next[1], res.ndun.next[2]);
		}
		else {
			missionInfo.normalDungeonNext = new MissionInfo.DungeonStage(-1, -1, 0, 0, 0);
		}

		ApplyNormalStageClearInfos();

		newDungeonListUpdateTime = TimeUtil.GetNowTime();
	}

	public void ApplyDungeonListSpecial(ResDungeonListSpecial res)
	{
		missionInfo.specialDungeon.Clear();
		for( int i = 0; i < res.sdun.Length; i++ ) {
			missionInfo.specialDungeon.Add(new MissionInfo.DungeonStage(res.sdun[i][0], res.sdun[i][1], res.sdun[i][2], res.sdun[i][3], res.sdun[i][4]));
		}

		ApplySpecialStageClearInfos();

		newDungeonListUpdateTime = TimeUtil.GetNowTime();
	}
	
	/// <summary>
	/// 現在のノーマル・ハードステージの進捗から、クリアデータを更新します
	/// </summary>
	public void ApplyNormalStageClearInfos()
	{
		// Rebuilds normal stage stars from the current position and the next limit. Dungeons are
		// walked in list order, and their positions are matched against dungeon ids. Stages before
		// the current one get 1 star. The current stage gets the server's clear value, and loses a
		// stored star when that value is 0. The walk stops at the current stage, at the limit
		// stage when the two differ, or before a limit dungeon whose first stage is the limit.
		if( !isLoadGameDataFinished || missionInfo.normalDungeonCurrent == null || missionInfo.normalDungeonNext == null )
			return;
		
		int currentDungeonId = missionInfo.normalDungeonCurrent.dungeonId;
		int currentStageId = missionInfo.normalDungeonCurrent.stageId;
		int currentStar = missionInfo.normalDungeonCurrent.clear;
		int limitDungeonId = missionInfo.normalDungeonNext.dungeonId;
		int limitStageId = missionInfo.normalDungeonNext.stageId;
		
		bool limitFlagOff = currentDungeonId == limitDungeonId && currentStageId == limitStageId;
		
		int indexDungeon = 0;
		
		// Example: lists [10,11,12] and [20,21], current (1, 20, clear 0), next (1, 21). Stages 10
		// to 12 get 1 star. In dungeon 1 the limit 21 is not the first stage, and stage 20 is
		// current with clear 0, so any star on it is reset and the walk ends.
		foreach( DungeonData dungeon in dungeonInfo[0].dungeonList ) {
			if( indexDungeon == limitDungeonId && dungeon.stageList.FindIndex(obj => obj == limitStageId) == 0 )
				break;
			
			bool limitFlagFound = false;
			bool currentFlagFound = false;
			foreach( int stageId in dungeon.stageList ) {
				if( indexDungeon == currentDungeonId ) {
					if( stageId == limitStageId ) {
						limitFlagFound = true;
						if( !limitFlagOff )
							break;	// ☆を入れない
					}
					
					if( stageId == currentStageId )
						currentFlagFound = true;
				}
				
				int star = currentFlagFound ? currentStar : 1;
				if( star > 0 )
					playerInfo.SetStageClearInfo(stageId, star);
				else	// クリアデータを削除する
				{
					PlayerInfo.StageClearInfo info = playerInfo.GetStageClearInfo(stageId);
					if( info != null && info.star > 0 )
						playerInfo.ResetStageClearInfo(stageId);
				}
				
				if( currentFlagFound )
					break;
			}
			
			if( limitFlagFound || currentFlagFound )
				break;
			
			indexDungeon++;
		}
	}

	public bool IsMaxUnitSlots()
	{
		return playerInfo.memberSlotCount >= playerParamInfo.maxMemberSlot;
	}

	public bool IsMaxFriendSlots()
	{
		return playerInfo.friendSlotCount >= playerParamInfo.maxFriendSlot;
	}

	public bool IsMaxAuraBookSlots()
	{
		return playerInfo.auraBookSlotCount >= playerParamInfo.maxAuraBookCount;
	}

	public bool IsMaxArenaTicket()
	{
		return playerInfo.arenaTicket >= PlayerInfo.MAX_ARENA_TICKET;
	}

	public bool IsMaxFriendPoint()
	{
		return playerInfo.friendPoint >= playerParamInfo.maxFriendPoint;
	}

	/// <summary>
	/// 現在の特殊ステージの進捗から、クリアデータを更新します
	/// </summary>
	public void ApplySpecialStageClearInfos()
	{
		// Special dungeons are handled independently. Each reported stage found in its dungeon's
		// stage list gets its clear value when above 0, and no star is removed here. Reports are
		// grouped by dungeon id first.
		if( !isLoadGameDataFinished || missionInfo.specialDungeon.Count == 0 )
			return;
		
		Dictionary<int, List<MissionInfo.DungeonStage>> dungeonIdDictionary = new Dictionary<int, List<MissionInfo.DungeonStage>>();
		foreach( MissionInfo.DungeonStage dungeonStage in missionInfo.specialDungeon ) {
			// 存在しないダンジョンIDは弾く(v1.16.26以下の旧バージョンとの整合性対策)
			if (dungeonStage.dungeonId >= dungeonInfo[2].dungeonList.Count)
				continue;
			
			if( dungeonIdDictionary.ContainsKey ( dungeonStage.dungeonId ) ) {
				dungeonIdDictionary[dungeonStage.dungeonId].Add(dungeonStage);
			}
			else {
				List<MissionInfo.DungeonStage> list = new List<MissionInfo.DungeonStage>();
				list.Add(dungeonStage);
				dungeonIdDictionary.Add(dungeonStage.dungeonId, list);
			}
		}
		
		foreach( int dungeonId in dungeonIdDictionary.Keys ) {
			List<MissionInfo.DungeonStage> dungeonStageList = dungeonIdDictionary[dungeonId];
			DungeonData dungeon = dungeonInfo[2].dungeonList[dungeonId];
			
			foreach( int stageId in dungeon.stageList ) {
				int index = dungeonStageList.FindIndex(obj => obj.stageId == stageId);
				if( index >= 0 ) {
					int star = dungeonStageList[index].clear;
					
					if( star > 0 )
						playerInfo.SetStageClearInfo(stageId, star);
				}
			}
		}
	}
	
	/// <summary>
	/// 現在のハードステージの進捗から、クリアデータを更新します
	/// </summary>
	public void ApplyHardStageClearInfos()
	{
		// Same walk as ApplyNormalStageClearInfos over the hard dungeon table. It runs only while
		// both the master data and the player's mission info report hard mode as open.
		if( !isLoadGameDataFinished || missionInfo.hardDungeonCurrent == null || missionInfo.hardDungeonNext == null )
			return;
		
		if( !dungeonInfo.IsOpen(DungeonInfo.Type.Hard) || !missionInfo.IsOpen(DungeonInfo.Type.Hard) )
			return;
		
		int currentDungeonId = missionInfo.hardDungeonCurrent.dungeonId;
		int currentStageId = missionInfo.hardDungeonCurrent.stageId;
		int currentStar = missionInfo.hardDungeonCurrent.clear;
		
		int limitDungeonId = missionInfo.hardDungeonNext.dungeonId;
		int limitStageId_Hard = missionInfo.hardDungeonNext.stageId;
		
		bool limitFlagOff = currentDungeonId == limitDungeonId && currentStageId == limitStageId_Hard;
		
		int indexDungeon = 0;
		
		foreach( DungeonData dungeon in dungeonInfo[3].dungeonList ) {
			if( indexDungeon == limitDungeonId && dungeon.stageList.FindIndex(obj => obj == limitStageId_Hard) == 0 )
				break;
			
			bool limitFlagFound = false;
			bool currentFlagFound = false;
			foreach( int stageId in dungeon.stageList ) {
				if( indexDungeon == currentDungeonId ) {
					if( stageId == limitStageId_Hard ) {
						limitFlagFound = true;
						if( !limitFlagOff )
							break;	// ☆を入れない
					}
					
					if( stageId == currentStageId )
						currentFlagFound = true;
				}
				
				int star = currentFlagFound ? currentStar : 1;
				if( star > 0 )
					playerInfo.SetStageClearInfo(stageId, star);
				else {
					PlayerInfo.StageClearInfo info = playerInfo.GetStageClearInfo(stageId);
					if( info != null && info.star > 0 )
						playerInfo.ResetStageClearInfo(stageId);
				}
				
				if( currentFlagFound )
					break;
			}
			
			if( limitFlagFound || currentFlagFound )
				break;
			
			indexDungeon++;
		}
	}

	public void ResetLastDate()
	{
		// Sets lastDate to the most recent rollover instant. Example with rollover at 04:00: at
		// 10:00 it is today 04:00, and at 03:00 it is yesterday 04:00.
		loginDate = TimeUtil.GetNowTime();
		DateTime now = DateTime.Now;
		DateTime rollover = new DateTime(now.Year, now.Month, now.Day, rolloverHour, rolloverMinute, 0);
		if( now > rollover ) {
			lastDate = rollover;
		}
		else {
			lastDate = rollover.AddDays(-1);
		}
	}

	public bool IsRollOverData()
	{
		// True once more than 24 hours have passed since lastDate, which also moves lastDate
		// forward. Example: with lastDate yesterday 04:00, now today 04:00:01 gives true.
		if( (DateTime.Now - lastDate).TotalSeconds > 1*24*60*60 ) {
			ResetLastDate();
			return true;
		}
		return false;
	}

	public bool IsLoginBonus()
	{
		return TimeUtil.isValidTime(loginDate);
	}
	
	void Awake()
	{
		// Replaces any earlier instance, then adds components and loads local data. net is created
		// before Initialize is called on it. LoadIdLists runs before LoadSeClips and LoadBgmNames,
		// which read the text it stores.
		if( instance != null )
			Destroy(instance.gameObject);
		instance = this;
		
		Resources.UnloadUnusedAssets();
			
		Application.targetFrameRate = 60;
		unitTextureCombiner = gameObject.AddComponent<TextureCombiner>();
		auraBookTextureCombiner = gameObject.AddComponent<TextureCombiner>();
		if (net == null)
			net = gameObject.AddComponent<AppNet>();
		int loadFlag = 196608;
		
		//プレイヤー情報のロード
		playerInfo = PlayerInfo.Load( loadFlag );
		
		//AppNetの初期化
		net.Initialize();
		
		//戦闘情報のロード
		battleMilestone = BattleMilestone.Load( loadFlag );

		// バージョン情報のロード
		versionInfo = VersionInfo.Load();
		
		Valtevik = VALTEVIK.Load();

		//チートチェック情報のロード
		hackData = new HackData();
		hackData.CheckHack( HackData.Hack.Device );
		
		// 汎用文字列のロード (ホーム)
		homeStringList = HomeStringList.Load();
		
		homeSortfilter.SelectAll();

		homeMailFilter.SelectAll();

		LoadIdLists();

		LoadSeClips();

		LoadBgmNames();
		
		AddPushProxy();

		AddPartyTrack();
		
		PurchaseManager.addComponent( this.gameObject );
	}

	/// <summary>
	/// ProxyをGlobalObjectにコンポーネント設定し常駐化する。
	/// </summary>
	private void AddPushProxy() {
		// Creates the push proxy only when none exists, tags it with the client version and keeps
		// it across scene loads.
		GrowthbeatProxy proxy = FindObjectOfType( typeof( GrowthbeatProxy )) as GrowthbeatProxy;
		if (proxy != null) {
			return;
		}
		
		GameObject obj  = new GameObject("GrowthbeatProxy");
		proxy = obj.AddComponent<GrowthbeatProxy>();
		//ClientVersionをタグに設定
		GrowthbeatProxy.SetTag(GrowthbeatProxy.ePushTag.CLIENT_VERSION, AppNet.clientVersion);
		DontDestroyOnLoad(proxy);
	}

	/// <summary>
	/// ProxyをGlobalObjectにコンポーネント設定し常駐化する。
	/// </summary>
	private void AddPartyTrack() {
		// Same pattern as AddPushProxy, without the tag.
		PartyTrackProxy proxy = FindObjectOfType( typeof( PartyTrackProxy )) as PartyTrackProxy;
		if (proxy != null) {
			return;
		}

		GameObject obj  = new GameObject("PartyTrackProxy");
		proxy = obj.AddComponent<PartyTrackProxy>();
		DontDestroyOnLoad(proxy);
	}
	
	public int GetTypeBoost( Chara _chara, BoostData.Param param )
	{
		return boostManager.GetTypeBoost( _chara.type, param );
	}
 
	
	/// <summary>
	/// Plays under the given manager name at the player's SE volume; an unknown name throws from
	/// the dictionary lookup.
	/// </summary>
	public SystemAudioInterface PlaySE (string seName, string mngName, float volume = 1.0f) {

		//SEを再生するときは、こちらである
		return seManager.Add (seClips[seName], playerInfo.seVolume, mngName);
	}

	public AudioClip GetSEClip(string seName)
	{
		return seClips[seName];
	}

	public void StopSE( float time, string stopMngName )
	{
		seManager.Stop (time, stopMngName , playerInfo.seVolume);
	}

	public void VolumuReset()
	{
		seManager.ClearAll ();
	}

	public void VolumeReset(string mngName)
	{
		seManager.Clear(mngName, false);
	}

	void LoadSeClips()
	{
		// Each usable line is name,file with tabs and spaces removed; a line naming file click
		// loads Se/click. Lines with fewer than two fields and files that do not load are skipped,
		// and a repeated name throws on Add.
		foreach( string line in LoadTextList("SeList") ) {
			string[] fields = line.Replace("\t", string.Empty).Replace(" ", string.Empty).Split(',');
			if( fields.Length < 2 )
				continue;
			
			string key = fields[0];
			string value = fields[1];
			string assetName = string.Format("Se/{0}", value);
			AudioClip clip = (AudioClip)Resources.Load(assetName, typeof(AudioClip));
			if( clip == null )
				continue;
			
			//SEをロードする
			seClips.Add(key, clip);
		}
	}

	/// <summary>
	/// SEの再生要求を行います
	/// </summary>
	/// <param name="name"></param>
	public void PlaySe(SeName name)
	{
		// none plays nothing; other members are looked up by their enum name.
		if( name == SeName.none )
			return;

		PlaySe(Enum.GetName(typeof(SeName), name));
	}

	/// <summary>
	/// 1shotSEの再生要求を行う
	/// </summary>
	/// <param name="name"></param>
	public void PlaySe1Shot(SeName name)
	{
		if( name == SeName.none )
			return;
		
		PlaySe1Shot(Enum.GetName(typeof(SeName), name));
	}

	/// <summary>
	/// 1shotSEの再生要求を行う
	/// </summary>
	/// <param name="name"></param>
	public void PlaySe1Shot(string name)
	{
		seManager.Add1Shot(seClips[name], playerInfo.seVolume, "System");
	}

	/// <summary>
	/// SEの再生要求を行います
	/// </summary>
	/// <param name="name"></param>
	public void PlaySe(string name)
	{
		seManager.Add(seClips[name], playerInfo.seVolume, "System");
	}

	/// <summary>
	/// SEの再生時間を返します。
	/// </summary>
	/// <returns>The length.</returns>
	/// <param name="name">Name.</param>
	public float SeLength(SeName name)
	{
		return SeLength(Enum.GetName(typeof(SeName), name));
	}

	/// <summary>
	/// SEの再生時間を返します。
	/// </summary>
	/// <returns>The length.</returns>
	/// <param name="name">Name.</param>
	public float SeLength(string name)
	{
		return seClips[name].length;
	}

	void LoadBgmNames()
	{
		// Runs in Awake and again in LoadGameData. It assigns through the indexer, so reloading
		// overwrites keys instead of throwing.
		foreach( string line in LoadTextList(IdListPath + "BgmList") ) {
			string[] fields = line.Replace("\t", string.Empty).Replace(" ", string.Empty).Split(',');
			if( fields.Length < 2 )
				continue;			
			
			string key = fields[0];
			string value = fields[1];
			bgmNames[key] = value;
		}
	}

	public bool isBgmCaching(string name)
	{
		bool existState = bgmCaching.Contain (name);
		return existState;
	}
	/// <summary>
	/// While a load is in progress, only the latest requested name is remembered, and it plays when
	/// the load ends. A request for the name already set is ignored. Otherwise the current track is
	/// stopped and the new one plays from the BGM cache, or is loaded first while isBusyBgmPlay
	/// holds other requests back.
	/// </summary>
	public void PlayBgm(string name, float fadeIn = 0.000f)
	{	
		//ビジー状態だったら予約して帰る。
		if( isBusyBgmPlay ) {
			bgmNamePlayNext = name;
			return ;
		}
		
		//同じ名前だったら無視して返る
		if( bgmName == name ) {
			return;
		}
		
		//再生・キャッシュにかかわらず停止依頼を出す
		StopBgm(0.000f);
		bgmName = name;

		//新しいBGMをセットする
		AudioClip bgm = bgmCaching.GetData (bgmName);
		//キャッシュなら、キャッシュから取ってくる
		if( bgm != null ) {
			PlayBgm (bgm, fadeIn);
			return;
		}
		//違ったら、対象のBGMをロードする
		isBusyBgmPlay = true;
		LoadBgm(bgmName, x => PlayBgm(x, fadeIn));
	}
	
	/// <summary>
	/// BGMを再生する
	/// </summary>
	/// <param name="bgm">BGM</param>
	private void PlayBgm(AudioClip bgm, float fadeIn = 0.000f)
	{
		//BGMをセットする
		bgmManager.AddBGM(bgm, fadeIn, 0f, 1f, bgmName);

		// The busy flag is cleared first so the queued request can run. If the queued name is the
		// track just started, the same-name check ignores it.
		isBusyBgmPlay = false;

		//もし、予約依頼し、後で引けていたら、それに切り替える
		if( bgmNamePlayNext != null ) {
			//切り替える
			PlayBgm(bgmNamePlayNext, fadeIn);
			//入れておいた
			bgmNamePlayNext = null;
		}
	}
	
	/// <summary>
	/// Clears bgmName, so a later request for the same track starts it again.
	/// </summary>
	public void StopBgm(float fadeOut = 0.000f)
	{
		bgmManager.StopBGM(fadeOut, bgmName, 0f);
		bgmName = string.Empty;
	}

	private void LoadBgm(string bgmName, Action<AudioClip> callback)
	{
		// Once the clip arrives, the cached bundle is dropped without unloading objects, so the
		// clip stays valid.
		string assetName = "Bgm/" + bgmNames[bgmName];
		
		StartCoroutine(ResourceLoadCoroutine<AudioClip>(assetName, (AudioClip x) => { LocalFileDestroyMemoryCache(assetName, false); callback(x);}));
	}

	/// <summary>
	/// BGMのキャッシュ処理を行う
	/// </summary>
	/// <param name="bgmName">BGM名</param>
	/// <param name="loadLevel">ロードレベル</param>
	public void LoadBgmCache(string bgmName, Action onLoad, CYSAREX.DataCaching<AudioClip>.LoadLevel loadLevel = CYSAREX.DataCaching<AudioClip>.LoadLevel.Scene)
	{
		//ロード後リストに登録する
		LoadBgm(bgmName, x => 
		{
			// Concurrent loads of one name add it to the cache only once.
			if( !isBgmCaching(bgmName) )
				bgmCaching.Add(bgmName, x, loadLevel);

			onLoad();
		});
	}

	/// <summary>
	/// BGMのキャッシュの破棄をする
	/// </summary>
	/// <param name="loadLevel"></param>
	public void UnloadBgmCache(CYSAREX.DataCaching<AudioClip>.LoadLevel loadLevel)
	{
		bgmCaching.Unload(loadLevel);
	}

	public List<string> LoadTextureList(TextureNamesType type)
	{
		return LoadTextList(IdListPath + textureListNames[(int)type]);
	}

	public List<string> LoadTextList(string assetName)
	{
		// Only names stored in idListTexts can be read; any other name throws
		// KeyNotFoundException.
		return GetTextList(idListTexts[assetName]);
	}

	public static List<string> GetTextList(string text)
	{
		// Splits on line feeds and drops empty lines and lines starting with #, ; or //. Carriage
		// returns must be removed beforehand, as LoadIdLists does, or lines keep a trailing
		// return.
		string[] list = text.Split('\n');
		List<string> l = new List<string>();
		foreach( string name in list ) {
			if( name.Length == 0 )
				continue;
			if( name[0] == '#' || name[0] == ';' )
				continue;
			if( name.Length >= 2 && name[0] == '/' && name[1] == '/' )
				continue;
			l.Add(name);
		}
		return l;
	}

	void LoadTextureNames(int i)
	{
		// Each line is key,name[,extra]. A key that is not a non-negative integer, a repeated key
		// or an empty name skips the line. Most types map to folder/name, as in Card/x. Deform and
		// MapEff insert the key as a four-digit & folder, so key 12 gives Deform/&0012/x, which
		// ResourceLoadCoroutine reads as asset x in bundle Deform/0012. Deform lines with a third
		// field also fill deformCharaInfos.
		TextureNames[i] = new Dictionary<int, string>();
		foreach( string line in LoadTextureList((TextureNamesType)i) ) {
			string[] fields = line.Split(',');
			int key = -1;
			try {
				key = int.Parse(fields[0]);
			}
			catch {
			}
			if( key < 0 )
				continue;
			if( TextureNames[i].ContainsKey(key) )
				continue;
			
			string value = fields[1];
			if( value == string.Empty )
				continue;
			
			string assetName = string.Format("{0}/{1}", texturePathNames[i], value);
			switch( (TextureNamesType)i ) {
			case TextureNamesType.Deform:
				assetName = string.Format("{0}/&{1:D4}/{2}", texturePathNames[i], key, value);
				if( fields.Length >= 3 ) {
					deformCharaInfos.Add(key, new CharaInfo(fields[2]));
				}
				break;
			case TextureNamesType.MapEff:
				assetName = string.Format("{0}/&{1:D4}/{2}", texturePathNames[i], key, value);
				break;
			}

			TextureNames[i].Add(key, assetName);
		}
	}

	void LoadAIID()
	{
		aiidList = LoadAIID(LoadTextList(IdListPath + "AIID"));
	}

	/// <summary>
	/// Unlike LoadTextureNames, a non-numeric key here throws from int.Parse, and a repeated key
	/// throws on Add.
	/// </summary>
	static Dictionary<int, string> LoadAIID(List<string> lines)
	{
		Dictionary<int, string> list = new Dictionary<int, string>();
		foreach( string line in lines ) {
			string[] fields = line.Replace("\t", string.Empty).Replace(" ", string.Empty).Split(',');
			if( fields.Length < 2 )
				continue;

			int key = int.Parse(fields[0]);
			string value = fields[1];
			list.Add(key, value);
		}
		return list;
	}

	public IEnumerator LoadAIData(int aiid, Action<AIPattern.AIPatternList> callback)
	{
		// An unknown id calls back with null at once.
		if( !aiidList.ContainsKey(aiid) ) {
			callback(null);
			yield break;
		}

		string fileName = aiidList[aiid];

		string json = null;
		string assetName = AIPattern.AIPatternList.GetBinName(fileName);
		yield return StartCoroutine(LoadObfuscatedTextCoroutine(assetName, (string x) => json = x));

		LocalFileDestroyMemoryCache(GetMultiFileAssetBundleName(assetName), true);

		callback(json.JsonToObject<AIPattern.AIPatternList>());
	}

	public void SetPlateUV(UITexture texture, int cardId)
	{
		// Converts the stored pixel rectangle to UV fractions of the assigned texture, scaled by
		// ImageScale.cardImageScale. Example: x 64 on a 512-wide texture with scale 1 gives 0.125.
		// A card with no rectangle shows the whole texture.
		if( !TrimmingPlate.ContainsKey(cardId) ) {
			texture.uvRect = new Rect(0, 0, 1, 1);
			return;
		}
		Rect rect = TrimmingPlate[cardId];
		Texture texturePlate = texture.mainTexture;
		texture.uvRect = new Rect(
				(rect.x / (float)texturePlate.width)  * ImageScale.cardImageScale, 
				(rect.y / (float)texturePlate.height) * ImageScale.cardImageScale,
				(rect.width / (float)texturePlate.width) * ImageScale.cardImageScale, 
				(rect.height / (float)texturePlate.height) * ImageScale.cardImageScale
			);
	}

	void LoadEffectTextureNames()
	{
		// Effect list lines get their animations from the atlas text assets. Map effect lines are
		// marked single and get their animation later, in LoadMapEffTextureCoroutine.
		foreach( string line in LoadTextList(IdListPath + "EffectList") ) {
			AddEffectTextureName(line, false);
		}

		foreach (string line in LoadTextureList(TextureNamesType.MapEff)) {
			AddEffectTextureName(line, true);
		}
	}

	void AddEffectTextureName(string line, bool isSingle)
	{
		// A line needs at least key,name,file and may add a sound as a fourth field; a non-numeric
		// key skips the line. For non-single effects the animation comes from the text asset named
		// name.ca, and a missing asset leaves the effect without animation.
		string[] fields = line.Split(',');
		if (fields.Length < 3)
			return;

		int key = -1;
		try {
			key = int.Parse(fields[0]);
		} catch {
			return;
		}
		string value = fields[1];
		effectTextureNames.Add(key, value);

		string file = fields[2];
		string soundName = fields.Length <= 3 ? string.Empty : fields[3];
		EffectInfo info = new EffectInfo(file, soundName);
		info.isSingle = isSingle;
		effectCharaInfos.Add(key, info);

		if (isSingle)
			return;

		string assetName = value + ".ca";
		if( !effectCharaAnimTextAssets.ContainsKey(assetName) ) {
			return;
		}

		string text = effectCharaAnimTextAssets[assetName].GetTextUTF8().Replace("\r", String.Empty);
		effectCharaAnim2s.Add(key, CharaAnim2.ImportEffect(text, key));
	}

	public CharaAnim2 GetEffectCharaAnim2(int imageId)
	{
		if( !effectCharaAnim2s.ContainsKey(imageId) )
			return null;
		return effectCharaAnim2s[imageId];
	}

	public EffectInfo GetEffectCharaInfo(int imageId)
	{
		if( !effectCharaInfos.ContainsKey(imageId) )
			return null;
		return effectCharaInfos[imageId];
	}

	IEnumerator LoadAuraAssets()
	{
		// Releases earlier assets, loads the aura bundle, sorts its objects by name and keeps the
		// first eight as TextAssets keyed 1 to 8, so the bundle must hold at least eight objects.
		// Objects that are not TextAssets become null entries. A failed download leaves AuraAssets
		// empty.
		UnloadAuraAssets();

		AssetBundle assetBundle = null;
		yield return StartCoroutine(LoadAssetBundleCoroutine(GetAuraAsset(), (AssetBundle x) => assetBundle = x));

		if( assetBundle == null )
			yield break;

		List<UnityEngine.Object> rareBgList = new List<UnityEngine.Object>(AssetBundleCompatible.LoadAll(assetBundle));
		rareBgList.Sort(delegate(UnityEngine.Object x, UnityEngine.Object y) {
			return String.Compare(x.name, y.name);
		});

		for( int i = 1; i <= 8; i++ ) {
			AuraAssets.Add(i, rareBgList[i - 1] as TextAsset);
		}
		
		LocalFileDestroyMemoryCache(GetAuraAsset(), false);

		yield break;
	}

	public void EncodeAuraAssetToTexture()
	{
		// Decodes every stored aura asset into a texture, replacing any earlier textures.
		UnloadAuraTexture();

		foreach( KeyValuePair<int, TextAsset> pair in AuraAssets ) {
			AuraTexture.Add(pair.Key, EncodePngDecoder.Decode(pair.Value));
		}
	}

	IEnumerator LoadTreasureHunterAssets()
	{
		// Loads the item table, then the dungeon list, then the parameters, passing each into the
		// treasure hunter info objects.
		yield return StartCoroutine(LoadTreasureHunterItemTable((TreasureHunterItemMasterTable x) => txhDungeonInfo.SetItemMasterTable(x)));
		yield return StartCoroutine(LoadTreasureHunterDungeonList((TreasureHunter.DungeonList x) => txhDungeonInfo.SetDungeonList(x)));
		yield return StartCoroutine(LoadTreasureHunterParamTable((TreasureHunter.MasterParam x) => txhParamInfo.SetParamData(x)));
	}

	IEnumerator LoadTreasureHunterDungeonList(Action<TreasureHunter.DungeonList> callback)
	{
		string json = null;
		string assetName = TreasureHunter.DungeonList.GetBinName();
		yield return StartCoroutine(LoadObfuscatedTextCoroutine(assetName, (string x) => json = x));

		LocalFileDestroyMemoryCache(assetName, true);

		callback(json.JsonToObject<TreasureHunter.DungeonList>());
	}

	IEnumerator LoadTreasureHunterItemTable(Action<TreasureHunterItemMasterTable> callback)
	{
		string json = null;
		string assetName = TreasureHunterItemMasterTable.GetBinName();
		yield return StartCoroutine(LoadObfuscatedTextCoroutine(assetName, (string x) => json = x));

		LocalFileDestroyMemoryCache(assetName, true);

		callback(json.JsonToObject<TreasureHunterItemMasterTable>());
	}

	IEnumerator LoadTreasureHunterParamTable(Action<TreasureHunter.MasterParam> callback)
	{
		string json = null;
		string assetName = TreasureHunter.MasterParam.GetBinName();
		yield return StartCoroutine(LoadObfuscatedTextCoroutine(assetName, (string x) => json = x));
		
		LocalFileDestroyMemoryCache(assetName, true);
		
		callback(json.JsonToObject<TreasureHunter.MasterParam>());
	}

	#region MapObjTexture

	Dictionary<int, Texture2D> mapObjTextures = new Dictionary<int, Texture2D>();
	Dictionary<int, Texture2D> mapEffTextures = new Dictionary<int, Texture2D>();

	public Texture2D LoadMapObjTexture(int mapObjImageId)
	{
		// Returns only what is already cached; it never starts a load.
		if( mapObjTextures.ContainsKey(mapObjImageId) )
			return mapObjTextures[mapObjImageId];
		
		return null;
	}

	public IEnumerator LoadMapObjTextureCoroutine(int mapObjImageId)
	{
		// Failed loads are not cached, so a later call retries.
		if( !mapObjTextures.ContainsKey(mapObjImageId) ) {
			yield return StartCoroutine(LoadMapObjTextureCoroutine(mapObjImageId, (Texture2D texture) => {
				if( texture != null ) {
					mapObjTextures.Add(mapObjImageId, texture);
				}
			}));
		}
	}

	public void UnloadMapObjTexture(Texture texture)
	{
		UnloadTextureBinary(texture);
	}

	public void UnloadMapObjTexture(int mapObjImageId)
	{
		if( mapObjTextures.ContainsKey(mapObjImageId) ) {
			UnloadMapObjTexture(mapObjTextures[mapObjImageId]);
			mapObjTextures.Remove(mapObjImageId);
		}
	}

	/// <summary>
	/// すでに読み込んでいるマップオブジェクトのTextureをすべて開放する
	/// </summary>
	public void UnloadMapObjTextureAll()
	{
		foreach( int key in mapObjTextures.Keys ) {
			if( mapObjTextures[key] != null ) {
				UnloadMapObjTexture(mapObjTextures[key]);
			}
		}
		mapObjTextures.Clear();
	}

	public Texture2D LoadMapEffTexture(int mapEffImageId)
	{
		if( mapEffTextures.ContainsKey(mapEffImageId) )
			return mapEffTextures[mapEffImageId];
		
		return null;
	}

	public IEnumerator LoadMapEffTextureCoroutine(int mapEffImageId)
	{
		// Loads the texture if it is missing and stops if that fails. It then imports the
		// animation from MapEff/&id/name.ca, for example MapEff/&0012/x.ca for id 12, unless it is
		// already imported. The bundle cache is dropped only when this call loaded the texture.
		bool assetBundleEnable = false;
		
		if( !mapEffTextures.ContainsKey(mapEffImageId) ) {
			Texture2D texture = null;
			yield return StartCoroutine(LoadTextureCoroutine(GetTextureAssetName(TextureNamesType.MapEff, mapEffImageId), (Texture2D x) => texture = x));
			
			if( texture == null )
				yield break;
			
			mapEffTextures.Add(mapEffImageId, texture);
			
			assetBundleEnable = true;
		}
		
		string folder = string.Format("MapEff/&{0:D4}/", mapEffImageId);
		string assetName = folder + this.effectTextureNames[mapEffImageId] + ".ca";
		
		if( !effectCharaAnim2s.ContainsKey(mapEffImageId) ) {
			string text = null;
			if( text == null )
				yield return StartCoroutine(LoadStringCoroutine(assetName, (string x) => text = x));
			
			effectCharaAnim2s.Add(mapEffImageId, CharaAnim2.ImportMapEffect(text, mapEffImageId));
		}
		
		if( assetBundleEnable ) {
			LocalFileDestroyMemoryCache(GetMultiFileAssetBundleName(assetName), false);
		}
		
		yield break;
	}

	public void UnloadMapEffTexture(int mapEffImageId)
	{
		if( mapEffTextures.ContainsKey(mapEffImageId) ) {
			Resources.UnloadAsset(mapEffTextures[mapEffImageId]);
			mapEffTextures.Remove(mapEffImageId);
		}
	}

	public void UnloadMapEffTextureAll()
	{
		foreach( int key in mapEffTextures.Keys ) {
			if( mapEffTextures[key] != null ) {
				Resources.UnloadAsset(mapEffTextures[key]);
			}
		}
		mapEffTextures.Clear();
	}
	#endregion
	
	private IEnumerator LoadTextureCoroutine(string assetName, Action<Texture2D> callback)
	{
		Texture2D texture = null;
		// An empty asset name, which GetTextureAssetName returns for unknown ids, ends the
		// coroutine without invoking the callback.
		if (string.IsNullOrEmpty(assetName))
			yield break;
		yield return StartCoroutine(ResourceLoadCoroutine<Texture2D>(assetName, (Texture2D x) => texture = x));
		callback(texture);
		yield break;
	}

	public string GetTextureAssetName(TextureNamesType type, int imageId)
	{
		int index = (int)type;
		if (!TextureNames[index].ContainsKey(imageId))
			return string.Empty;
		string assetName = TextureNames[index][imageId];
		return assetName;
	}

	public static string GetMultiFileAssetBundleName(string assetName)
	{
		// Returns the folder part with & removed: Deform/&0012/x gives Deform/0012. The name must
		// contain a slash.
		int dlm = assetName.LastIndexOf('/');
		return assetName.Substring(0, dlm).Replace("&", String.Empty);
	}

	private IEnumerator LoadDeformTextureCoroutine(int deformImageId, Action<Texture2D> callback)
	{
		yield return StartCoroutine(LoadTextureCoroutine(GetTextureAssetName(TextureNamesType.Deform, deformImageId), callback));
	}
	
	public void LoadCardTexture(int cardImageId, Action<TextAsset> callback)
	{
		// Of the two overloads, the TextAsset one hands over the raw asset, and the Texture2D one
		// decodes it with EncodePngDecoder first.
		string assetName = GetTextureAssetName(TextureNamesType.Card, cardImageId);
		
		StartCoroutine(LoadTextureBinaryCoroutine(assetName, callback));
	}

	public void LoadCardTexture(int cardImageId, Action<Texture2D> callback)
	{
		string assetName = GetTextureAssetName(TextureNamesType.Card, cardImageId);

		StartCoroutine(LoadTextureBinaryCoroutine(assetName, callback));
	}

	public void LoadHxMBanner(int dungeonId, Action<Texture2D> callback)
	{
		LoadHxMBanner(dungeonTypeIndex, dungeonId, callback);
	}

	public void LoadHxMBanner(int dungeonTypeIndex, int dungeonId, Action<Texture2D> callback)
	{
		// A dungeon without a banner name gets null at once.
		string assetName = hxmDungeonInfo.GetDungeonData((HunterMissionType)dungeonTypeIndex, dungeonId).bannerName;
		if (string.IsNullOrEmpty(assetName))
		{
			callback(null);
			return;
		}

		StartCoroutine(LoadTextureCoroutine("HunterMissionBanner/" + assetName, callback));
	}

	/// <summary>
	/// カードイメージのロード
	/// </summary>
	/// <returns>The card texture coroutine.</returns>
	/// <param name="cardImageId">Card image identifier.</param>
	/// <param name="callback">Callback.</param>
	public IEnumerator LoadCardTextureCoroutine(int cardImageId, Action<TextAsset> callback)
	{
		string assetName = GetTextureAssetName(TextureNamesType.Card, cardImageId);
		yield return StartCoroutine(LoadTextureBinaryCoroutine(assetName, callback));
	}

	public IEnumerator LoadCardTextureCoroutine(int cardImageId, Action<Texture2D> callback) 
	{
		string assetName = GetTextureAssetName(TextureNamesType.Card, cardImageId);
		yield return StartCoroutine(LoadTextureBinaryCoroutine(assetName, callback));
	}

	IEnumerator LoadTextureBinaryCoroutine(string assetName, Action<TextAsset> callback)
	{
		// Waits one frame before loading, and drops the cached bundle without unloading objects,
		// so the returned TextAsset stays usable.
		yield return null;
		yield return StartCoroutine(ResourceLoadCoroutine<TextAsset>(assetName, (TextAsset x) => callback(x)));
		LocalFileDestroyMemoryCache(assetName, false);
	}
	
	IEnumerator LoadTextureBinaryCoroutine(string assetName, Action<Texture2D> callback)
	{
		// Decodes inside the load callback, then drops the bundle together with its loaded
		// objects, because only the decoded texture is handed on.
		yield return StartCoroutine(ResourceLoadCoroutine<TextAsset>(assetName, (TextAsset x) => callback(EncodePngDecoder.Decode(x))));		
		LocalFileDestroyMemoryCache(assetName, true);
	}
	
	public void UnloadTextureBinary(Texture texture)
	{
		Destroy(texture);
		texture = null;
	}

	public Texture2D GetAuraTexture(int rare)
	{
		if( AuraTexture.ContainsKey(rare) )
			return AuraTexture[rare];
		return null;
	}

	public void UnloadAuraTexture()
	{
		// Destroys each decoded texture and frees unreferenced assets; does nothing when there are
		// none.
		if( AuraTexture.Count == 0 )
			return;

		foreach( Texture2D texture in AuraTexture.Values ) {
			UnloadTextureBinary(texture);
		}
		AuraTexture.Clear();

		Resources.UnloadUnusedAssets();
	}

	public void UnloadAuraAssets()
	{
		foreach( TextAsset asset in AuraAssets.Values ) {
			Resources.UnloadAsset(asset);
		}
		AuraAssets.Clear();
		
		Resources.UnloadUnusedAssets();
	}

	string GetAuraAsset()
	{
		return "Aura.unity3d";
	}

	public IEnumerator LoadCutInTextureCoroutine(int cutInImageId, Action<Texture2D> callback)
	{
		string assetName = GetTextureAssetName(TextureNamesType.CutIn, cutInImageId);
		yield return StartCoroutine(LoadTextureCoroutine(assetName, callback));
		// Drops the cutin bundle cache after the callback has run.
		LocalFileDestroyMemoryCache(assetName, false);
		yield break;
	}

	public IEnumerator LoadMapObjTextureCoroutine(int mapObjImageId, Action<Texture2D> callback)
	{
		string assetName = GetTextureAssetName(TextureNamesType.MapObj, mapObjImageId);
		// Decodes the TextAsset to a texture for the callback; LoadMapObjTextureCoroutine(int)
		// caches non-null results.
		yield return StartCoroutine(ResourceLoadCoroutine<TextAsset>(assetName, (TextAsset x) => {
			callback(EncodePngDecoder.Decode(x));
			x = null;
		}));
		LocalFileDestroyMemoryCache(assetName, false);
	}

	/// <summary>
	/// 暗号化されている文字列をロードする
	/// </summary>
	/// <returns>The task coroutine.</returns>
	/// <param name="assetName">Asset name.</param>
	/// <param name="callback">Callback.</param>
	public IEnumerator LoadObfuscatedTextCoroutine(string assetName, Action<string> callback)
	{
		// When the asset is missing, the coroutine ends without calling back, leaving the caller's
		// variable at its initial null. Otherwise the bytes are decoded to text, the asset is
		// released and the text is passed on.
		TextAsset asset = null;
		yield return StartCoroutine(ResourceLoadCoroutine<TextAsset>(assetName, (TextAsset x) => asset = x));
		if( asset == null )
			yield break;
		string text = ObfuscatedText.Decode(asset.bytes);
		
		Resources.UnloadAsset(asset);
		
		callback(text);
		yield break;
	}

	public IEnumerator LoadObfuscatedBinaryCoroutine(string assetName, Action<byte[]> callback) 
	{
		// Same flow as the text loader above, but it returns decoded bytes.
		TextAsset asset = null;
		yield return StartCoroutine(ResourceLoadCoroutine<TextAsset>(assetName, (TextAsset x) => asset = x));
		if( asset == null )
			yield break;
		byte[] bytes = ObfuscatedText.DecodeToBin(asset.bytes);
		
		Resources.UnloadAsset(asset);
		
		callback(bytes);
		yield break;
	}

	public IEnumerator LoadStringCoroutine(string assetName, Action<string> callback) 
	{
		// Same flow again, reading the asset as UTF-8 and removing carriage returns.
		TextAsset asset = null;
		yield return StartCoroutine(ResourceLoadCoroutine<TextAsset>(assetName, (TextAsset x) => asset = x));
		if( asset == null )
			yield break;
		string text = asset.GetTextUTF8().Replace("\r", string.Empty);

		Resources.UnloadAsset(asset);

		callback(text);
		yield break;
	}
	
	/// <summary>
	/// ローカルストレージからのロードかどうか
	/// </summary>
	/// <value><c>true</c> if this instance is load from local; otherwise, <c>false</c>.</value>
	public bool IsLoadFromLocal { get { return false; } }

	/// <summary>
	/// Like most table loaders below, reads one asset as decoded JSON, drops its bundle cache
	/// together with the loaded objects, and passes the parsed object to the callback.
	/// </summary>
	IEnumerator LoadPlayerParam(Action<PlayerParamInfo> callback)
	{
		string json = null;
		string assetName = PlayerParam.GetBinName();
		yield return StartCoroutine(LoadObfuscatedTextCoroutine(assetName, (string x) => json = x));
		
		LocalFileDestroyMemoryCache(assetName, true);
		
		callback(json.JsonToObject<PlayerParamInfo>());
	}

	IEnumerator LoadDungeonInfo(Action<DungeonInfo> callback)
	{
		string json = null;
		string assetName = DungeonInfo.GetBinName();
		yield return StartCoroutine(LoadObfuscatedTextCoroutine(assetName, (string x) => json = x));
		
		LocalFileDestroyMemoryCache(assetName, true);
		
		callback(json.JsonToObject<DungeonInfo>());
	}

	IEnumerator LoadHxMDungeonInfo(Action<HunterMissionInfo> callback)
	{
		string json = null;
		string assetName = HunterMissionInfo.GetBinName();
		yield return StartCoroutine(LoadObfuscatedTextCoroutine(assetName, (string x) => json = x));
		
		LocalFileDestroyMemoryCache(assetName, true);
		
		callback(json.JsonToObject<HunterMissionInfo>());
	}

	public StageInfo LoadStageInfo(int stageId)
	{
		// Synchronous: reads Stage_ plus the id, such as Stage_1203, from the stage bundle that
		// LoadParamsCoroutine kept open, so it only works after that step.
		TextAsset asset = (TextAsset)AssetBundleCompatible.Load(stageAssetBundle, "Stage_" + stageId.ToString(), typeof(TextAsset));
		string text = ObfuscatedText.Decode(asset.bytes);
		
		Resources.UnloadAsset(asset);

		return text.JsonToObject<StageInfo>();
	}

	public IEnumerator LoadBattleTutorial(int tutorialId, Action<List<BattleTutorialArray>> callback)
	{
		string json = null;
		string assetName = BattleTutorialInfo.GetBinName(tutorialId);
		yield return StartCoroutine(LoadObfuscatedTextCoroutine(assetName, (string x) => json = x));
		
		LocalFileDestroyMemoryCache(GetMultiFileAssetBundleName(assetName), true);

		callback(json.JsonToObject<BattleTutorialInfo>().mapBattleTutorials);
	}

	/// <summary>
	/// マップ情報を取得します
	/// </summary>
	/// <param name="mapId"></param>
	/// <param name="callback"></param>
	/// <returns></returns>
	public IEnumerator LoadMapInfo(int mapId, Action<MapInfo> callback)
	{
		string json = null;
		string assetName = MapInfo.GetBinName(mapId);
		yield return StartCoroutine(LoadObfuscatedTextCoroutine(assetName, (string x) => json = x));

		LocalFileDestroyMemoryCache(GetMultiFileAssetBundleName(assetName), true);		
		
		MapInfo info = null;
		// A parse failure is logged and reported as null. The finally block ensures the callback
		// runs exactly once either way.
		try
		{
			info = json.JsonToObject<MapInfo>();
		}
		catch( Exception e )
		{
		    Debug.Log("LoadMapInfo error mapId=" + mapId + ":" + e.Message);
			info = null;
		}
		finally {
			callback(info);
		}
	}

	
	public IEnumerator LoadMapBgInfo(int mapBgId, Action<MapBgInfo> callback) 
	{
		string json = null;
		string assetName = MapBgInfo.GetBinName(mapBgId);
		yield return StartCoroutine(LoadObfuscatedTextCoroutine(assetName, (string x) => json = x));
		
		LocalFileDestroyMemoryCache(GetMultiFileAssetBundleName(assetName), true);
		
		callback(json.JsonToObject<MapBgInfo>());
	}

	public IEnumerator LoadEnemySetData(int enemySetId, Action<EnemySetData> callback)
	{
		string json = null;
		string assetName = EnemySetData.GetBinName(enemySetId);
		yield return StartCoroutine(LoadObfuscatedTextCoroutine(assetName, (string x) => json = x));
		
		LocalFileDestroyMemoryCache(GetMultiFileAssetBundleName(assetName), true);
		
		callback(json.JsonToObject<EnemySetData>());
	}

	public List<int> FindEvolutionAbilityTree(int unitId)
	{
		return evoAbilityTree.Find(unitId);
	}

	IEnumerator LoadUnit(Action<List<Unit>> callback)
	{
		byte[] bytes = null;
		yield return StartCoroutine(LoadObfuscatedBinaryCoroutine(UnitList.GetBinNameUnit(), (byte[] x) => bytes = x));

		callback(UnitList.Import2(bytes, false));
	}

	IEnumerator LoadEnemy(Action<List<Unit>> callback)
	{
		byte[] bytes = null;
		yield return StartCoroutine(LoadObfuscatedBinaryCoroutine(UnitList.GetBinNameEnemy(), (byte[] x) => bytes = x));
		
		callback(UnitList.Import2(bytes, true));
	}

	IEnumerator LoadPairUnit(Action<List<Unit>> callback)
	{
		byte[] bytes = null;
		yield return StartCoroutine(LoadObfuscatedBinaryCoroutine(UnitList.GetBinNamePairUnit(), (byte[] x) => bytes = x));
		
		callback(UnitList.Import2(bytes, false));
	}

	IEnumerator LoadUnitList(Action<List<Unit>> callback)
	{
		// Merges two files by id range. Ids below EnemyStartId come only from the unit file, and
		// ids at or above it only from the enemy file; entries outside their file's range are
		// dropped.
		List<Unit> units = null;
		yield return StartCoroutine(LoadUnit((List<Unit> x) => units = x));

		List<Unit> enemys = null;
		yield return StartCoroutine(LoadEnemy((List<Unit> x) => enemys = x));

		List<Unit> mixUnits = new List<Unit>();
		foreach( Unit unit in units ) {
			if( unit.id < UnitList.EnemyStartId ) {
				mixUnits.Add(unit);
			}
		}
		foreach( Unit unit in enemys ) {
			if( unit.id >= UnitList.EnemyStartId ) {
				mixUnits.Add(unit);
			}
		}

		callback(mixUnits);
	}

	IEnumerator LoadPairUnitList(Action<List<Unit>> callback)
	{
		List<Unit> pairUnits = null;
		yield return StartCoroutine(LoadPairUnit((List<Unit> x) => pairUnits = x));

		callback(pairUnits);
	}

	/// <summary>
	/// オーラ情報を取得します
	/// </summary>
	/// <param name="callback"></param>
	/// <returns></returns>
	IEnumerator LoadAuraBookList(Action<AuraBook.AuraBookList> callback)
	{
		string json = null;
		string assetName = AuraBook.AuraBookList.GetBinLoadPath();
		yield return StartCoroutine(LoadObfuscatedTextCoroutine(assetName, (string x) => json = x));
		LocalFileDestroyMemoryCache(assetName, true);
		callback(json.JsonToObject<AuraBook.AuraBookList>());
	}
	
	/// <summary>
	/// スキル情報を取得します
	/// </summary>
	/// <param name="callback"></param>
	/// <returns></returns>
	IEnumerator LoadSkillList(Action<List<Skill>> callback)
	{
		byte[] bytes = null;
		yield return StartCoroutine(LoadObfuscatedBinaryCoroutine(SkillList.GetBinName(), (byte[] x) => bytes = x));

		callback(SkillList.Import(bytes));
	}
	
	/// <summary>
	/// リーダースキル情報を取得します
	/// </summary>
	/// <param name="callback"></param>
	/// <returns></returns>
	IEnumerator LoadLeaderSkillList(Action<List<LeaderSkill>> callback)
	{
		string text = null;
		yield return StartCoroutine(LoadObfuscatedTextCoroutine(LeaderSkillList.GetBinName(), (string x) => text = x));

		callback(LeaderSkillList.Import(text));
	}
	
	/// <summary>
	/// アビリティスキル情報を取得します
	/// </summary>
	/// <param name="callback"></param>
	/// <returns></returns>
	IEnumerator LoadAbilitySkillList(Action<List<AbilitySkill>> callback)
	{
		string text = null;
		yield return StartCoroutine(LoadObfuscatedTextCoroutine(AbilitySkillList.GetBinName(), (string x) => text = x));

		callback(AbilitySkillList.Import(text));
	}

	/// <summary>
	/// パラメータ補正情報をロードする
	/// </summary>
	/// <param name="callback">取得したBoostManagerを返すコールバック</param>
	IEnumerator LoadBoostManager(Action<BoostManager> callback)
	{
		string json = null;
		string assetName = BoostManager.GetBinName();
		yield return StartCoroutine(LoadObfuscatedTextCoroutine(assetName, (string x) => json = x));

		// A missing asset gives an empty BoostManager instead of a null one.
		if (json == null) {
			callback(new BoostManager());
		} else {
			callback(json.JsonToObject<BoostManager>());
		}
	}

	/// <summary>
	/// スキルコンボ情報を取得します
	/// </summary>
	/// <param name="callback"></param>
	/// <returns></returns>
	IEnumerator LoadSkillComboList(Action<List<SkillCombo>> callback)
	{
		string text = null;
		yield return StartCoroutine(LoadObfuscatedTextCoroutine(SkillComboList.GetBinName(), (string x) => text = x));

		callback(SkillComboList.Import(text));
	}

	IEnumerator LoadEvoAbilityTree(Action<EvoAbilityTree> callback)
	{
		string json = null;
		string assetName = EvoAbilityTree.GetBinName();
		yield return StartCoroutine(LoadObfuscatedTextCoroutine(assetName, (string x) => json = x));
		callback(json.JsonToObject<EvoAbilityTree>());
	}

	IEnumerator LoadDoubleCharacterCursorList(Action<List<DoubleCharacterCursor>> callback)
	{
		byte[] bytes = null;
		yield return StartCoroutine(LoadObfuscatedBinaryCoroutine(DoubleCharacterCursorList.GetBinName(), (byte[] x) => bytes = x));
		
		callback(DoubleCharacterCursorList.Import(bytes));
	}

	/// <summary>
	/// アリーナデータの取得
	/// </summary>
	/// <returns></returns>
	IEnumerator LoadArenaList(Action<ArenaListBin> callback) {
		string json = null;
		string assetName = ArenaListAsset.GetBinLoadPath();
		yield return StartCoroutine(LoadObfuscatedTextCoroutine(assetName, (string x) => json = x));
		LocalFileDestroyMemoryCache(assetName, true);
		callback(json.JsonToObject<ArenaListBin>());
	}

	/// <summary>
	/// アリーナパロメータの取得
	/// </summary>
	/// <returns></returns>
	IEnumerator LoadArenaParam(Action<ArenaParamBin> callback)
	{
		string json = null;
		string assetName = ArenaParamAsset.GetBinLoadPath();
		yield return StartCoroutine(LoadObfuscatedTextCoroutine(assetName, (string x) => json = x));
		LocalFileDestroyMemoryCache(assetName, true);
		callback(json.JsonToObject<ArenaParamBin>());
	}

	/// <summary>
	/// アリーナ腕試しミッションの取得
	/// </summary>
	/// <param name="callback"></param>
	/// <returns></returns>
	IEnumerator LoadArenaSubject(Action<ArenaSubjectMasterTable> callback)
	{
		string json = null;
		string assetName = ArenaSubjectMasterTable.GetBinLoadPath();
		yield return StartCoroutine(LoadObfuscatedTextCoroutine(assetName, (string x) => json = x));
		LocalFileDestroyMemoryCache(assetName, true);
		callback(json.JsonToObject<ArenaSubjectMasterTable>());
	}

	/// <summary>
	/// 限定オーラ パロメータの取得
	/// </summary>
	/// <returns></returns>
	IEnumerator LoadLimitedAuraParam(Action<LimitedAuraParamBin> callback) {
		string json = null;
		string assetName = LimitedAuraParamAsset.GetBinLoadPath();
		yield return StartCoroutine(LoadObfuscatedTextCoroutine(assetName, (string x) => json = x));
		LocalFileDestroyMemoryCache(assetName, true);
		callback(json.JsonToObject<LimitedAuraParamBin>());
	}

	/// <summary>
	/// 限定オーラ リストの取得
	/// </summary>
	/// <returns></returns>
	IEnumerator LoadLimitedAuraList(Action<List<LimitedAura>> callback) {
		byte[] bytes = null;
		yield return StartCoroutine(LoadObfuscatedBinaryCoroutine(LimitedAuraAsset.GetBinLoadPath(), (byte[] x) => bytes = x));
		callback(LimitedAuraAsset.Import(bytes));
	}

	IEnumerator LoadHunterReportInfo(Action<HunterReportInfo> callback)
	{
		string json = null;
		string assetName = HunterReportInfo.GetBinName();
		yield return StartCoroutine(LoadObfuscatedTextCoroutine(assetName, (string x) => json = x));

		LocalFileDestroyMemoryCache(assetName, true);

		callback(json.JsonToObject<HunterReportInfo>());
	}

	IEnumerator Start()
	{
		// Runs after Awake: keeps the object across scene loads, adds a WebViewObject and, once
		// the cache is ready, sets its disk limit.
		DontDestroyOnLoad(this.gameObject);
		this.gameObject.AddComponent<WebViewObject>();
		
		while( !Caching.ready ) {
		    yield return null;			
		}

		Caching.maximumAvailableDiskSpace = 700 * 1024 * 1024;	// 700 MB

		yield break;
	}

	public void LoadArenaData() {
		// Does nothing when a current arena is already chosen or the player's stored arena id is
		// the not-open id. Otherwise it picks the list for that id at the current time.
		if( arenaListCurrent != null && currentArenaData != null )
			return;
		
		int time = TimeUtil.GetNowTime();
		
		arenaId = playerInfo.arenaId;
		if( arenaId == ArenaData.NOT_OPEN_ARENA_ID )
			return;

		SetCurrentArenaList(arenaId, time);
	}
	
	// 所持ユニットの編成をして、その時のソート、並び順を設定し、保存する
	public void SetHomeUnitSort(DataHomeSortFilter data)
	{
		// Stores the filter object and persists its selection and order into playerInfo.
		homeSortfilter = data;
		playerInfo.unitSortNo = data.CurrentSelect;
		playerInfo.unitSortOrderReverse = data.CurrentOrderReverse;
		playerInfo.Save();
	}
	
	// フレンドリスト編成して、その時のソート、並び順を設定し、保存する
	public void SetHomeFriendSort(DataHomeSortFilter data)
	{
		homeSortfilter = data;
		playerInfo.friendSortNo = data.CurrentSelect;
		playerInfo.friendSortOrderReverse = data.CurrentOrderReverse;
		playerInfo.Save();
	}

	List<int> SetLimitedList(List<DungeonLimitedData> limitedList)
	{
		// Collects the set bit positions of each item's data as 1-based numbers, without
		// duplicates. Example: data 5 (binary 101) adds 1 and 3, while data 0 or a negative value
		// adds nothing.
		List<int> ids = new List<int>();
		foreach( DungeonLimitedData item in limitedList ) {
			int data = item.data;
			int checkValue = 1;
			while(data > 0){
				
				if( (data & 1) > 0 && ids.Contains(checkValue) == false ){
					ids.Add(checkValue);
				}
				data = data >> 1;
				checkValue ++;
			}
		}
		
		return ids;
	}

	public void Assertion()
	{
	}

	void Update()
	{
		// Each frame ticks LocalFile and passes the current volume settings to both audio
		// managers.
		LocalFile.Update();

		seManager.Update(playerInfo.seVolume);
		bgmManager.Update(playerInfo.bgmVolume);
	}

	void LateUpdate()
	{
	}
	/// <summary>
	/// Consulted by PlayBgm before it loads a track; LoadBgmCache fills it and UnloadBgmCache
	/// empties it by load level.
	/// </summary>
	[SerializeField]
	CYSAREX.BgmCachingManager bgmCaching = new CYSAREX.BgmCachingManager();

	/// <summary>
	/// True from the start of a BGM load until the clip is handed to the manager; requests made
	/// meanwhile go to bgmNamePlayNext.
	/// </summary>
	bool isBusyBgmPlay = false;
	string bgmNamePlayNext =null;
	string bgmName = string.Empty;

	
	void FixedUpdate()
	{
		seManager.FixedUpdate();
		bgmManager.FixedUpdate();
	}

	public void RunSceneConnector(string nextSceneName)
	{
		// Stores the target before loading the connector scene; nextSceneName can only be set
		// here.
		this.nextSceneName = nextSceneName;
		Application.LoadLevel("SceneConnector");
	}

	public string nextSceneName {
		get;
		private set;
	}

	/// <summary>
	/// MapObjを使っているかどうかを返す
	/// </summary>
	/// <value>The cache map objects.</value>
	public class CacheMapObject
	{
		/// <summary>
		/// mapObjId is the image id, and isEffect selects which texture cache Clear releases it
		/// from.
		/// </summary>
		public int mapObjId;
		public bool isEffect;
		public Texture2D objTex;

        public void Clear()
        {
            // Goes through GlobalObject.instance, which must exist when Clear is called.
            if (isEffect)
            {
                GlobalObject.instance.UnloadMapEffTexture(mapObjId);
            }
            else
            {
                GlobalObject.instance.UnloadMapObjTexture(mapObjId);
            }
        }
	}

	/// <summary>
	/// キャッシュ済みのマップオブジェクトテクスチャ情報のリストです
	/// XuiControllerBattleFieldがマップを読み込んだ後、必要なマップオブジェクトを格納するのをサポートするのに利用されます
	/// </summary>
	/// <value>The cache map objects.</value>
	List<CacheMapObject> _cacheMapObjects = new List<CacheMapObject>();

	/// <summary>
	/// キャッシュ済みのマップオブジェクトテクスチャ情報のリストです
	/// </summary>
	/// <value>The cache map objects.</value>
	public List<CacheMapObject> cacheMapObjects
	{
		get {
			return _cacheMapObjects;
		}
	}

	/// <summary>
	/// 指定されたIDのマップオブジェクトテクスチャ情報を取得します
	/// </summary>
	/// <returns>The cache map object.</returns>
	/// <param name="id">Mapobjテーブルで定義されたマップオブジェクトのID</param>
	public CacheMapObject GetCacheMapObject(int id)
	{
			// Matches only non-effect entries, so an effect with the same id is not returned.
			return _cacheMapObjects.Find(x => x.mapObjId == id && x.isEffect == false);
	}

	/// <summary>
	/// 魔王倒し方選択画面を見たかどうかのフラグを持たせる
	/// </summary>
	bool regularPageDisp = false;

	/// <summary>
	/// 魔王倒し方選択画面を見たかどうかのプロパティ
	/// </summary>
	/// <value><c>true</c> if regular page disp; otherwise, <c>false</c>.</value>
	public bool RegularPageDisp
	{
		get { return regularPageDisp; }
		set { regularPageDisp = value; }
	}

	bool inputArrowRight;

	/// <summary>
	/// 右矢印が押されたかどうかのプロパティ
	/// </summary>
	/// <value><c>true</c> if input arrow right; otherwise, <c>false</c>.</value>
	public bool InputArrowRight
	{
		get { return inputArrowRight; }
		set { inputArrowRight = value; }
	}

	/// <summary>
	/// トレジャーハンターで使用する、ページ移動時間を初期化
	/// </summary>
	public void InitTreasureHunterUI()
	{
	    // ページ戻りフラグは強制的にtrueとする
		RegularPageDisp = true;
	}

	/// <summary>
	///  負けリザルト説明を表示するかどうかを返す
	/// </summary>
	/// <returns><c>true</c>, if draw lose tips was ised, <c>false</c> otherwise.</returns>
	public bool IsDrawLoseTips()
	{
		return true;
	}
}
