/*
 * Builds and queries the arena form of the battle. StartArena is the main coroutine: it takes the
 * player's arena edit deck with slot 5 removed and the deck from CreateOpponentDeck, loads each
 * member's chara texture, and builds one Defender per filled slot with CreateArenaDefender or
 * CreateArenaOpponent. It then reapplies assists and refills HP on both lists before loading map
 * info and setting up the arena UI. Along the way it advances loadingPercent and loadingJob in
 * fixed steps, so progress can be shown. The side helpers tell the two teams apart only by
 * membership in the defenders and opponents lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Manager : MonoBehaviour
{
	private static int keyShift = 10000;

	/// <summary>
	/// Cache keyed by long. Entries stay valid only while the positions they were computed from are
	/// unchanged. arenaCacheHitCount counts lookups that were served from it.
	/// </summary>
	private Dictionary<long, float> cacheSqrDistance = new Dictionary<long, float>();

	public static readonly int hitInterval = 5;

	private List<Attacker> dieAttackerList = new List<Attacker>();

	public bool isDeckMoveVerticalOnly = true;

	public bool isDeployControl = true;

	public Manager.BossGauge bossGauge = new Manager.BossGauge();

	public float fingerAbove = 128f;

	private int wipeFrame = 100;

	public EnemyRandomDropManager dropManager = new EnemyRandomDropManager();

	private List<EnvEffect> mapEffects = new List<EnvEffect>();

	private List<MapObjSort> mapObjSorts = new List<MapObjSort>();

	/// <summary>
	/// Read-only alias for arenaObjects, used throughout the arena code to reach its own UI roots,
	/// labels and prefabs.
	/// </summary>
	public ArenaObjectsInGame ao
	{
		get
		{
			return this.arenaObjects;
		}
	}

	private int[] getGem = new int[4];

	private List<MemberInfo> mainDecks = new List<MemberInfo>();

	private List<MemberInfo> subDecks = new List<MemberInfo>();

	private List<MemberInfo> deadDecks = new List<MemberInfo>();

	private List<UserInfo> summonFriends = new List<UserInfo>();

	public AttackerPriorityBoost apBoost;

	private int[] attackerCreateCounts = new int[Map.EnterMax];

	private List<BattleMilestone.DestroyObjectParam> destroyObjects = new List<BattleMilestone.DestroyObjectParam>();

	private int stageId = -1;

	private int _prevMapBgId = -1;

	private List<Manager.BossDeadEffect> bossDeadEffects = new List<Manager.BossDeadEffect>();

	private List<Attacker> attackers = new List<Attacker>();

	private List<Attacker> waitAttackers = new List<Attacker>();

	private List<Defender> defenders = new List<Defender>();

	private Dictionary<int, TextAsset> cardAssets = new Dictionary<int, TextAsset>();

	private List<Wave> waveList = new List<Wave>();

	private List<DeckIcon> deckIcons = new List<DeckIcon>();

	private List<DeckIcon> deckIconOrders = new List<DeckIcon>();

	private List<Trap> traps = new List<Trap>();

	private List<Wall> walls = new List<Wall>();

	private List<UISprite> exitMarkers = new List<UISprite>();

	private List<DropEgg> dropEggs = new List<DropEgg>();

	private List<DropRing> dropRings = new List<DropRing>();

	private List<DropGem> dropGems = new List<DropGem>();

	private List<int> dropRingList = new List<int>();

	private List<int> dropRingIndexList = new List<int>();

	private List<int> getUnitIds = new List<int>();

	private List<int> realGetUnitIds = new List<int>();

	private List<Manager.GemDropInfo> getGemInfo = new List<Manager.GemDropInfo>();

	private List<Manager.GemDropInfo> realGetGemInfo = new List<Manager.GemDropInfo>();

	private List<DropEgg> dialogDropEggs = new List<DropEgg>();

	private List<GemButton> gemButtons = new List<GemButton>();

	private float fade = -1f;

	private int alertPhase = 38;

	[NonSerialized]
	public HunterMissionRewardManager hxmRewardMgr = new HunterMissionRewardManager();

	private float loadingDelta = 6.66666651f;

	private string loadingJob = string.Empty;

	private static readonly int FirstSkillStateTime = 1;

	private List<int> cacheAttackerImage = new List<int>();

	private int fastForwardTimes = 1;

	public Color poisonColor = new Color(0.7f, 0f, 0.7f);

	public Color slipSpColor = new Color(0f, 1f, 1f, 0.7f);

	private List<Tween> dialogs = new List<Tween>();

	public int debugSkillId = 1;

	private List<EffectBase> effects = new List<EffectBase>();

	private List<EffectBase> newEffects = new List<EffectBase>();

	private List<RiseLabel> riseLabels = new List<RiseLabel>();

	private Dictionary<int, Waves.WaveListData> infinityList = new Dictionary<int, Waves.WaveListData>();

	private Dictionary<int, EnemySetData> infinityEnemySets = new Dictionary<int, EnemySetData>();

	private Dictionary<int, AIPattern.AIPatternList> infinityAIPatterns = new Dictionary<int, AIPattern.AIPatternList>();

	private List<MapItem> mapItems = new List<MapItem>();

	private List<Skill> mapSkillList = new List<Skill>();

	public int CreateDefenderFrame = 1;

	public int ChangeDeckFrame = 10;

	public float SlideChangeDeckDisntance = 340f;

	private Manager.ReserveMultiDeckController reserveController = new Manager.ReserveMultiDeckController();

	private List<IVector2> escapeZone = new List<IVector2>();

	private Color selectConfirmOkButtonColor = new Color(1f, 1f, 1f);

	private List<Chara> skillCoopCharas = new List<Chara>();

	private Skill tempSkill = new Skill();

	private SkillDisease tempDisease = new SkillDisease();

	private Dictionary<int, Texture2D> cutInTextures = new Dictionary<int, Texture2D>();

	private Vector2 skillParamEffectPosition = new Vector2(0f, -60f);

	private List<Action<int>> reflectActionLastApply = new List<Action<int>>();

	private List<Manager.TalkEventEntity> talkEvent = new List<Manager.TalkEventEntity>();

	/// <summary>
	/// Has a single entry, read by GetArenaMapId with the ArenaMapType cast to int, so only a type
	/// whose integer value is 0 finds a map id here.
	/// </summary>
	private int[] arenaMapId = new int[] { 1 };

	/// <summary>
	/// Declared readonly, so these tuning tables keep the arrays built here. Later code may still
	/// change their elements, but cannot replace the arrays.
	/// </summary>
	private readonly int[] arenaParam_LockonWait = new int[6];

	private readonly int[] arenaParam_AttackPercent = new int[] { 95, 60, 70, 80, 75, 90, 50 };

	private readonly float[] arenaParam_KeepDistanceAspFrameLevel = new float[] { 0.6f, 0.9f, 0.5f, 0.8f, 0.7f, 0.4f };

	private readonly float[,] arenaParam_KeepDistance = new float[,]
	{
		{ 0.5f, 100f },
		{ 0.9f, 300f },
		{ 0.4f, 50f },
		{ 0.8f, 200f },
		{ 0.7f, 150f },
		{ 0.6f, 150f }
	};

	private readonly float[,] arenaParam_MoveAroundAspFrameLevel = new float[,]
	{
		{ 0.2f, 0.8f },
		{ 0.3f, 0.7f },
		{ 0.1f, 0.9f },
		{ 0.1f, 0.6f },
		{ 0.4f, 0.8f },
		{ 0.5f, 0.5f }
	};

	/// <summary>
	/// Both limits start at screenLimitCenter, which must be static or constant because a field
	/// initializer cannot read instance state.
	/// </summary>
	private float defenderScreenLimitRight = screenLimitCenter;

	private float opponentScreenLimitLeft = screenLimitCenter;

	/// <summary>
	/// The opponent team, filled by StartArena and kept apart from defenders so the side checks
	/// below can decide a chara's team by which list holds it.
	/// </summary>
	private List<Defender> opponents = new List<Defender>();

	private int GetArenaMapId(Manager.ArenaMapType type)
	{
		return this.arenaMapId[(int)type];
	}

	/// <summary>
	/// Turns a cell count from arenaParamData into the pixel centre of that cell on a 64-pixel
	/// grid, counted from the left: a limit of 1 gives 1 * 64 + 32 = 96.
	/// </summary>
	private float screenLimitLeft
	{
		get
		{
			return (0 + this.go.arenaParamData.screenLimitLeft) * 64 + 32;
		}
	}

	/// <summary>
	/// Counts back from cell 10, so a right limit of 1 gives (10 - 1) * 64 + 32 = 608.
	/// </summary>
	private float screenLimitRight
	{
		get
		{
			return (10 - this.go.arenaParamData.screenLimitRight) * 64 + 32;
		}
	}

	private float screenLimitTop
	{
		get
		{
			return (0 + this.go.arenaParamData.screenLimitTop) * 64 + 32;
		}
	}

	/// <summary>
	/// Same form as the right limit, measured up from cell 10: a bottom limit of 2 gives 8 * 64 +
	/// 32 = 544.
	/// </summary>
	private float screenLimitBottom
	{
		get
		{
			return (10 - this.go.arenaParamData.screenLimitBottom) * 64 + 32;
		}
	}

	/// <summary>
	/// Coroutine that keeps isFinishedLoadMap false from start to end, so other code can poll it to
	/// know when the map and the four result panel prefabs are ready.
	/// </summary>
	private IEnumerator LoadArenaMap()
	{
		this.isFinishedLoadMap = false;
		this.map.mapId = this.GetArenaMapId(Manager.ArenaMapType.Normal);
		this.mapLoader = new MapLoader(new Manager.MapLoaderAdaptor(this));
		// Waits for the map loader to finish before any panel prefab is fetched.
		yield return base.StartCoroutine(this.mapLoader.Load(this));
		this.arenaGameStartPrefab = (Resources.Load("Game/TweenPanels/Toougizyou_BattleStart_new", typeof(GameObject)) as GameObject);
		this.arenaWinPrefab = (Resources.Load("Game/TweenPanels/TougizyouYouWin", typeof(GameObject)) as GameObject);
		this.arenaWinLoopPrefab = (Resources.Load("Game/TweenPanels/TougizyouYouWin_roop", typeof(GameObject)) as GameObject);
		this.arenaLosePrefab = (Resources.Load("Game/TweenPanels/Tougizyou_YouLose", typeof(GameObject)) as GameObject);
		// Unity's UnloadUnusedAssets releases assets that nothing references any more once the new
		// map is in place.
		Resources.UnloadUnusedAssets();
		this.isFinishedLoadMap = true;
		yield break;
	}

	/// <summary>
	/// Loads MapInfo for one slot. The callback writes mapInfos[i] using the captured i, which is
	/// right only because the loop waits for LoadMapInfo to finish before i is incremented.
	/// </summary>
	private IEnumerator LoadAllArenaMap()
	{
		this.mapInfos = new MapInfo[1];
		int i = 0;
		while (i < 1)
		{
			int mapId = this.GetArenaMapId(Manager.ArenaMapType.Normal);
			yield return base.StartCoroutine(this.go.LoadMapInfo(mapId, delegate(MapInfo x)
			{
				this.mapInfos[i] = x;
			}));
			i++;
		}
		yield break;
	}

	/// <summary>
	/// Drops the panel prefab references that LoadArenaMap set, so those assets are no longer held
	/// by this manager.
	/// </summary>
	private void DeleteArenaMap()
	{
		this.arenaGameStartPrefab = null;
		this.arenaWinPrefab = null;
		this.arenaWinLoopPrefab = null;
		this.arenaLosePrefab = null;
	}

	/// <summary>
	/// Each stage adds loadingDelta or half of it to loadingPercent and names itself in loadingJob.
	/// Half steps are added for every slot, filled or empty, so the total progress does not depend
	/// on how many slots hold a member.
	/// </summary>
	private IEnumerator StartArena()
	{
		this.loadingPercent += this.loadingDelta;
		this.eggsSeed = Rnd.Range(0, 65536);
		// The match clock is kept in frames: 99 seconds at, for example, 30 frames per second
		// gives 2970.
		this.arenaTime = 99 * this.go.arenaParamData.arenaFramesPerSecond;
		MemberInfo[] srcDeck = this.go.playerInfo.CreateArenaEditDeck();
		MemberInfo[] defenderDeck = new MemberInfo[srcDeck.Length];
		// The copy keeps every slot except index 5, which is set to null, so no Defender is built
		// for it below.
		for (int i = 0; i < defenderDeck.Length; i++)
		{
			defenderDeck[i] = ((i != 5) ? srcDeck[i] : null);
		}
		for (int i = 0; i < defenderDeck.Length; i++)
		{
			this.loadingJob = "Load Chara Images " + i;
			if (defenderDeck[i] != null)
			{
				int imageId = 0;
				// A double character sub takes its image from its pair unit, and every other
				// member takes it from its own unit.
				if (defenderDeck[i].IsDoubleCharacterSub())
				{
					imageId = this.go.GetPairUnit(defenderDeck[i].selfPairId).imageId;
				}
				else
				{
					imageId = this.go.GetUnit(defenderDeck[i].unitId).imageId;
				}
				// The empty callback is intentional, because this pass only waits for each chara
				// texture to be present before any Defender is made.
				yield return base.StartCoroutine(this.go.AddCharaTextureCorouitne(imageId, delegate
				{
				}));
			}
			this.loadingPercent += this.loadingDelta * 0.5f;
		}
		// Second pass over the player deck. Each Defender is added to defenders before its card
		// texture is loaded, and the texture callback writes into the captured defender.
		int j = 0;
		while (j < defenderDeck.Length)
		{
			this.loadingJob = "Load Card Images " + j;
			if (defenderDeck[j] != null)
			{
				Defender defender = null;
				yield return base.StartCoroutine(this.CreateArenaDefender(j, defenderDeck[j], delegate(Defender x)
				{
					defender = x;
				}));
				this.defenders.Add(defender);
				yield return base.StartCoroutine(this.go.LoadCardTextureCoroutine(defender.unit.cardImageId, delegate(Texture2D x)
				{
					defender.cardTexture = x;
				}));
			}
			this.loadingPercent += this.loadingDelta * 0.5f;
			j++;
		}
		MemberInfo[] src = this.go.CreateOpponentDeck();
		MemberInfo[] opponentDeck = new MemberInfo[src.Length];
		// opponentLoaded records which texture callbacks actually ran, so the check pass can tell
		// finished loads from ones that never reported.
		bool[] opponentLoaded = new bool[src.Length];
		for (int k = 0; k < opponentDeck.Length; k++)
		{
			opponentDeck[k] = src[k];
			opponentLoaded[k] = false;
		}
		for (int k = 0; k < opponentDeck.Length; k++)
		{
			this.loadingJob = "Load Chara Images " + k;
			if (opponentDeck[k] != null)
			{
				int imageId = 0;
				if (opponentDeck[k].IsDoubleCharacterSub())
				{
					imageId = this.go.GetPairUnit(opponentDeck[k].selfPairId).imageId;
				}
				else
				{
					imageId = this.go.GetUnit(opponentDeck[k].unitId).imageId;
				}
				yield return base.StartCoroutine(this.go.AddCharaTextureCorouitne(imageId, delegate
				{
					// Reads k when the callback runs. Because the loop waits for the coroutine
					// before advancing k, this marks the current slot as long as the callback
					// fires before the coroutine ends.
					opponentLoaded[k] = true;
				}));
			}
			this.loadingPercent += this.loadingDelta * 0.5f;
		}
		// Check pass. A slot whose callback never ran only pauses one frame here and keeps its
		// entry. A loaded slot whose texture is not found in the cache is cleared, so no opponent
		// is built from it.
		for (int k = 0; k < opponentDeck.Length; k++)
		{
			if (opponentDeck[k] != null)
			{
				if (!opponentLoaded[k])
				{
					yield return false;
				}
				else
				{
					int imageId2 = 0;
					if (opponentDeck[k].IsDoubleCharacterSub())
					{
						imageId2 = this.go.GetPairUnit(opponentDeck[k].selfPairId).imageId;
					}
					else
					{
						imageId2 = this.go.GetUnit(opponentDeck[k].unitId).imageId;
					}
					if (!this.go.ExistCharaTexture(imageId2))
					{
						opponentDeck[k] = null;
					}
				}
			}
		}
		// Opponents are created without a card texture, unlike the player's defenders.
		int l = 0;
		while (l < opponentDeck.Length)
		{
			this.loadingJob = "Load Card Images " + l;
			if (opponentDeck[l] != null)
			{
				Defender opponent = null;
				yield return base.StartCoroutine(this.CreateArenaOpponent(l, opponentDeck[l], delegate(Defender x)
				{
					opponent = x;
				}));
				this.opponents.Add(opponent);
			}
			this.loadingPercent += this.loadingDelta * 0.5f;
			l++;
		}
		// Both creation methods already applied assists to each member on its own. Once both lists
		// are complete, every member is reset, has assists applied again, and has its HP refilled
		// to the resulting InitialHp.
		foreach (Defender defender2 in this.defenders)
		{
			defender2.ResetAssists();
			this.ApplyDefenderAssist(defender2);
			defender2.maxHp = defender2.InitialHp;
			defender2.hp = defender2.maxHp;
		}
		foreach (Defender opponent2 in this.opponents)
		{
			opponent2.ResetAssists();
			this.ApplyDefenderAssist(opponent2);
			opponent2.maxHp = opponent2.InitialHp;
			opponent2.hp = opponent2.maxHp;
		}
		this.vip = this.CreateVIP();
		this.loadingJob = "RestoreBattleMilestone";
		// Each yield of null hands one frame back to the engine between stages, so the loading
		// screen can redraw before the next step runs.
		yield return null;
		this.RestoreBattleMilestone(this.go.battleMilestone);
		this.stageId = 0;
		this.tutorialPanel.Close(BattleTutorial.CloseType.CloseAll);
		this.loadingPercent += this.loadingDelta;
		this.loadingJob = "LoadSkillCombo";
		yield return base.StartCoroutine(this.LoadSkillComboTextures());
		this.loadingPercent += this.loadingDelta;
		this.stageInfo = null;
		this.loadingJob = "LoadAllArenaMap";
		yield return base.StartCoroutine(this.LoadAllArenaMap());
		this.loadingPercent += this.loadingDelta;
		this.loadingJob = "DistributeMapRings";
		yield return null;
		// No map rings are handed out in the arena, so the ring list is left empty rather than
		// null.
		this.mapRings = new int[0];
		this.loadingJob = "InitializeArenaUIs";
		yield return null;
		// UI objects must exist before the map roots are set up and before the cut-in roots are
		// moved, and battle settings are applied last.
		this.InitializeArenaUIs();
		this.InitializeMapRoots();
		this.AdjustArenaUIsPosition();
		this.SetBattleSetting();
		yield break;
	}

	/// <summary>
	/// Never yields before calling callback, so StartCoroutine runs it to completion at once. Every
	/// value that depends on assists is set only after the unit, levels and boosts are known.
	/// </summary>
	private IEnumerator CreateArenaDefender(int deckIndex, MemberInfo memberInfo, Action<Defender> callback)
	{
		Defender defender = this.defenderPrefab.Instantiate<Defender>(this.charaRoot);
		defender.deckIndex = deckIndex;
		defender.isOnMap = true;
		// Exit points are spread 100 pixels apart around x = 320: slot 0 gives 70 and slot 5 gives
		// 570, all at y = 850.
		defender.exitPosition = new Vector2(320f + ((float)deckIndex - 2.5f) * 100f, 850f);
		defender.ChangePhase(Chara.Phase.Idle);
		// Parks the new chara at (1000, 1000) until it is placed on the map.
		defender.mapPosition = new Vector2(1000f, 1000f);
		// A placeholder HP of 1 keeps hp valid until InitialHp can be computed after the assists
		// are applied below.
		defender.maxHp = 1;
		defender.hp = defender.maxHp;
		int charaId = 0;
		if (memberInfo.IsDoubleCharacterSub())
		{
			charaId = memberInfo.selfPairId;
		}
		else
		{
			charaId = memberInfo.unitId;
		}
		// Sets the chara type first, because leaderSkill, type, attr and the range used further
		// down are all read from the defender after this call.
		defender.SetCharaType(memberInfo.IsDoubleCharacterSub(), charaId);
		defender.level = memberInfo.level;
		defender.skillLevel = memberInfo.skillLevel;
		defender.abilityLevel = memberInfo.abilityLevel;
		defender.limitedAuraPoint = memberInfo.lpt;
		defender.paramBoost = memberInfo.boost.Clone();
		defender.assists = LeaderSkillAssist.CreateAssists(defender.leaderSkill.script, defender.leaderSkill.condition, defender.leaderSkill.conditionParam, defender.leaderSkill.conditionParam2, defender.leaderSkill.limited);
		defender.abilityAssists = AbilitySkillAssist.CreateAssists(defender);
		defender.limitedAuraAssists = LimitedAuraAssist.CreateAssistsArena(defender);
		defender.limitedAuraCommands = LimitedAuraExecute.CreateCommands(defender.limitedAuraAssists);
		defender.isCreateLimitedAuraEffectInField = defender.isOnMap;
		defender.ResetAssists();
		this.ApplyDefenderAssist(defender);
		defender.maxHp = defender.InitialHp;
		defender.hp = defender.maxHp;
		defender.stunHp = defender.maxStunHp;
		// Starting skill points are skillLimit scaled by assistBoostSP percent, with the fraction
		// dropped: a limit of 300 and a boost of 20 give 60.
		defender.skillPoint = (int)((float)defender.skillLimit * defender.assistBoostSP / 100f);
		defender.escapeFromDeathCount = 0;
		defender.defenderType = Chara.DefenderType.ArenaDefender;
		// type and attr count from 1 while the AI enums count from 0, so type 1 maps to the first
		// AIType.
		defender.aiType = (Defender.AIType)(defender.type - 1);
		defender.aiAttr = (Defender.AIAttr)(defender.attr - 1);
		defender.charaShadow = this.charaShadowPrefab.Instantiate<CharaShadow>(this.shadowRoot);
		// Ten markers are created, all with the defender's range, but only the first one is
		// visible.
		int i = 0;
		while (i < 10)
		{
			Marker marker = this.markerPrefab.Instantiate<Marker>(this.markerRoot);
			if (i != 0)
			{
				marker.markerSprite.enabled = false;
			}
			marker.range = defender.RangeDistance;
			defender.markers.Add(marker);
			i++;
		}
		defender.hpBar = this.hpBarPrefab.Instantiate<HpBar>(this.hpBarRoot);
		defender.deckIcon = this.CreateArenaDefenderDeckIcon(deckIndex);
		defender.deckIcon.defender = defender;
		defender.deckIcon.SetCharaType(memberInfo.IsDoubleCharacterSub(), defender.charaType);
		defender.deckIcon.attributeSprite.spriteName = defender.attrSpriteName;
		defender.deckIcon.nameLabel.text = defender.name;
		this.deckIcons.Add(defender.deckIcon);
		this.deckIconOrders.Add(defender.deckIcon);
		defender.markIcon = this.markIconPrefab.Instantiate<MarkIcon>(this.markRoot);
		// The mark icon type is offset by 6 from the zero-based chara type, so type 1 gives 6 and
		// type 3 gives 8.
		defender.markIcon.type = (MarkIcon.Type)(6 + (defender.type - 1));
		defender.auraEffect = this.CreateCharaAnimEffect(defender.mapPosition, 5031, new Color(0f, 0f, 0f, 0f), 15f);
		// Unity's bool test on the effect is false when none was created, and in that case the
		// aura setup is skipped.
		if (defender.auraEffect)
		{
			defender.auraEffect.SetRandomFrame();
			// Turning off auto removal keeps the aura alive for the whole match.
			defender.auraEffect.isAutoRemove = false;
		}
		defender.skillEffectRestTime = this.skillEffectRestTimePrefab.Instantiate<SkillEffectRestTime>(this.markRoot);
		defender.skillExecCount = 0;
		int spHeal = 0;
		// A limited aura that heals SP on map clear is granted once here, when the member is
		// created.
		if (LimitedAuraExecute.CommandSpHealAtClearMap(defender.limitedAuraAssists, out spHeal))
		{
			defender.AddSkillPoint(spHeal);
		}
		callback(defender);
		yield break;
	}

	/// <summary>
	/// Mirrors CreateArenaDefender with a few differences. The member gets defenderType
	/// ArenaOpponent, a red ENEMY ArenaStatus instead of an HpBar, and a deck icon from the
	/// opponent prefab. It has no mark icon, and its escapeFromDeathCount is not reset.
	/// </summary>
	private IEnumerator CreateArenaOpponent(int deckIndex, MemberInfo memberInfo, Action<Defender> callback)
	{
		Defender opponent = this.defenderPrefab.Instantiate<Defender>(this.charaRoot);
		opponent.deckIndex = deckIndex;
		opponent.isOnMap = true;
		opponent.exitPosition = new Vector2(320f + ((float)deckIndex - 2.5f) * 100f, 850f);
		opponent.ChangePhase(Chara.Phase.Idle);
		opponent.mapPosition = new Vector2(1000f, 1000f);
		opponent.maxHp = 1;
		opponent.hp = opponent.maxHp;
		int charaId = 0;
		if (memberInfo.IsDoubleCharacterSub())
		{
			charaId = memberInfo.selfPairId;
		}
		else
		{
			charaId = memberInfo.unitId;
		}
		opponent.SetCharaType(memberInfo.IsDoubleCharacterSub(), charaId);
		opponent.level = memberInfo.level;
		opponent.skillLevel = memberInfo.skillLevel;
		opponent.abilityLevel = memberInfo.abilityLevel;
		opponent.limitedAuraPoint = memberInfo.lpt;
		opponent.paramBoost = memberInfo.boost.Clone();
		opponent.assists = LeaderSkillAssist.CreateAssists(opponent.leaderSkill.script, opponent.leaderSkill.condition, opponent.leaderSkill.conditionParam, opponent.leaderSkill.conditionParam2, opponent.leaderSkill.limited);
		opponent.abilityAssists = AbilitySkillAssist.CreateAssists(opponent);
		opponent.limitedAuraAssists = LimitedAuraAssist.CreateAssistsArena(opponent);
		opponent.limitedAuraCommands = LimitedAuraExecute.CreateCommands(opponent.limitedAuraAssists);
		opponent.isCreateLimitedAuraEffectInField = opponent.isOnMap;
		opponent.ResetAssists();
		this.ApplyDefenderAssist(opponent);
		opponent.maxHp = opponent.InitialHp;
		opponent.hp = opponent.maxHp;
		opponent.stunHp = opponent.maxStunHp;
		opponent.skillPoint = (int)((float)opponent.skillLimit * opponent.assistBoostSP / 100f);
		opponent.defenderType = Chara.DefenderType.ArenaOpponent;
		opponent.aiType = (Defender.AIType)(opponent.type - 1);
		opponent.aiAttr = (Defender.AIAttr)(opponent.attr - 1);
		opponent.charaShadow = this.charaShadowPrefab.Instantiate<CharaShadow>(this.shadowRoot);
		int i = 0;
		while (i < 10)
		{
			Marker marker = this.markerPrefab.Instantiate<Marker>(this.markerRoot);
			if (i != 0)
			{
				marker.markerSprite.enabled = false;
			}
			marker.range = opponent.RangeDistance;
			opponent.markers.Add(marker);
			i++;
		}
		opponent.arenaStatus = this.ao.arenaStatusPrefab.Instantiate<ArenaStatus>(this.hpBarRoot);
		opponent.arenaStatus.attackPriorityLabel.text = "ENEMY";
		opponent.arenaStatus.attackPriorityLabel.color = Color.red;
		opponent.deckIcon = this.CreateArenaOpponentDeckIcon(deckIndex);
		opponent.deckIcon.defender = opponent;
		opponent.deckIcon.SetCharaType(memberInfo.IsDoubleCharacterSub(), opponent.charaType);
		opponent.deckIcon.attributeSprite.spriteName = opponent.attrSpriteName;
		opponent.deckIcon.nameLabel.text = opponent.name;
		this.deckIcons.Add(opponent.deckIcon);
		this.deckIconOrders.Add(opponent.deckIcon);
		opponent.auraEffect = this.CreateCharaAnimEffect(opponent.mapPosition, 5031, new Color(0f, 0f, 0f, 0f), 15f);
		if (opponent.auraEffect)
		{
			opponent.auraEffect.SetRandomFrame();
			opponent.auraEffect.isAutoRemove = false;
		}
		opponent.skillEffectRestTime = this.skillEffectRestTimePrefab.Instantiate<SkillEffectRestTime>(this.markRoot);
		opponent.skillExecCount = 0;
		int spHeal = 0;
		if (LimitedAuraExecute.CommandSpHealAtClearMap(opponent.limitedAuraAssists, out spHeal))
		{
			opponent.AddSkillPoint(spHeal);
		}
		callback(opponent);
		yield break;
	}

	/// <summary>
	/// Passes each cut-in root's current local position and -44 to ArenaApi.PosY and stores the
	/// result, which moves all eleven cut-in roots by the same vertical amount.
	/// </summary>
	private void AdjustArenaUIsPosition()
	{
		float adjustHeight = -44f;
		this.ao.cutIn2PanelRoot.localPosition = ArenaApi.PosY(this.ao.cutIn2PanelRoot.localPosition, adjustHeight);
		this.ao.cutInCoopPanel1Root.localPosition = ArenaApi.PosY(this.ao.cutInCoopPanel1Root.localPosition, adjustHeight);
		this.ao.cutInCoopPanel2Root.localPosition = ArenaApi.PosY(this.ao.cutInCoopPanel2Root.localPosition, adjustHeight);
		this.ao.cutInCoopPanel3Root.localPosition = ArenaApi.PosY(this.ao.cutInCoopPanel3Root.localPosition, adjustHeight);
		this.ao.cutInCoopPanel4Root.localPosition = ArenaApi.PosY(this.ao.cutInCoopPanel4Root.localPosition, adjustHeight);
		this.ao.cutInCoopPanel5Root.localPosition = ArenaApi.PosY(this.ao.cutInCoopPanel5Root.localPosition, adjustHeight);
		this.ao.cutInCoopFrontRoot.localPosition = ArenaApi.PosY(this.ao.cutInCoopFrontRoot.localPosition, adjustHeight);
		this.ao.cutInSkillComboRoot.localPosition = ArenaApi.PosY(this.ao.cutInSkillComboRoot.localPosition, adjustHeight);
		this.ao.cutInPanelRoot.localPosition = ArenaApi.PosY(this.ao.cutInPanelRoot.localPosition, adjustHeight);
		this.ao.cutInWordsRoot.localPosition = ArenaApi.PosY(this.ao.cutInWordsRoot.localPosition, adjustHeight);
		this.ao.cutInFrontRoot.localPosition = ArenaApi.PosY(this.ao.cutInFrontRoot.localPosition, adjustHeight);
	}

	/// <summary>
	/// Linear scan that compares by reference. A chara counts as a player-side defender only if it
	/// is in the defenders list.
	/// </summary>
	private bool IsArenaDefender(Defender defender)
	{
		foreach (Defender x in this.defenders)
		{
			if (x == defender)
			{
				return true;
			}
		}
		return false;
	}

	private bool IsArenaOpponent(Defender opponent)
	{
		foreach (Defender x in this.opponents)
		{
			if (x == opponent)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns true when the defender and its aim chara are both in defenders or both not in it,
	/// with a null aim counted as not in defenders. For example, a player defender aiming at an
	/// opponent gives false.
	/// </summary>
	private bool IsAimCharaArenaDefender(Defender defender)
	{
		bool flag = this.IsArenaDefender(defender);
		if (defender.aimChara != null)
		{
			foreach (Defender x in this.defenders)
			{
				if (x == defender.aimChara)
				{
					return flag;
				}
			}
		}
		return !flag;
	}

	/// <summary>
	/// The side of the defender comes from IsArenaDefender, while the aim is looked up in
	/// opponents. The result is true when both are found or neither is, so a player defender aiming
	/// at an opponent gives true, and a null aim counts as not found.
	/// </summary>
	private bool IsAimCharaArenaOpponent(Defender defender)
	{
		bool flag = this.IsArenaDefender(defender);
		if (defender.aimChara != null)
		{
			foreach (Defender x in this.opponents)
			{
				if (x == defender.aimChara)
				{
					return flag;
				}
			}
		}
		return !flag;
	}

	/// <summary>
	/// With simultaneous attacks allowed, every defender may attack. Otherwise each chara in both
	/// lists is checked, and the first one that blocks stops the attack. The defender itself sits
	/// in one of these lists and goes through the same check.
	/// </summary>
	private bool EnableAttackOpponent(Defender defender)
	{
		if (this.go.arenaSimultaneousAttack)
		{
			return true;
		}
		foreach (Defender opponent in this.defenders)
		{
			if (!this.EnableAttackOpponent(defender, opponent))
			{
				return false;
			}
		}
		foreach (Defender opponent2 in this.opponents)
		{
			if (!this.EnableAttackOpponent(defender, opponent2))
			{
				return false;
			}
		}
		return true;
	}

	private bool EnableAttackOpponent(Defender defender, Defender opponent)
	{
		// A chara off the map, dead, a VIP, or without a target in range never blocks anyone.
		if (!opponent.isOnMap || !opponent.isAlive || opponent.isVip || opponent.targetChara == null || !this.IsOpponentInRange(opponent, opponent.targetChara))
		{
			return true;
		}
		if (opponent.phase == Chara.Phase.Attack)
		{
			return false;
		}
		// A chara in the default phase blocks only while it is on an attack frame and has a longer
		// aspMaxKeepFrame: 12 against the defender's 10 blocks, while equal values do not.
		if (opponent.phase == default(Chara.Phase) && opponent.IsAttackFrame && opponent.aspMaxKeepFrame > defender.aspMaxKeepFrame)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Hides the normal deck, header and footer roots and shows the arena ones. It also builds the
	/// placement cursor and marker, the ten egg slots of the item dialog, and the list of dialogs,
	/// then fills in the player and opponent name and title labels.
	/// </summary>
	private void InitializeArenaUIs()
	{
		this.deckRoot.gameObject.SetActive(false);
		this.headerRoot.gameObject.SetActive(false);
		this.footerRoot.gameObject.SetActive(false);
		this.ao.deckRoot.gameObject.SetActive(true);
		this.ao.headerRoot.gameObject.SetActive(true);
		this.ao.footerRoot.gameObject.SetActive(true);
		this.cutIn2.gameObject.SetActive(true);
		foreach (CutInCoop cutInCoop in this.cutInCoops)
		{
			cutInCoop.gameObject.SetActive(true);
			cutInCoop.isOn = false;
		}
		this.selectConfirmDialog.gameObject.SetActive(true);
		this.defenderCursor = this.defenderPrefab.Instantiate<Defender>(this.overMapRoot);
		this.defenderCursor.dir = Dir16.Down;
		this.allocateMarker = this.markerPrefab.Instantiate<Marker>(this.markerRoot);
		this.allocateMarker.SetAimLine(0f, 0);
		// The allocation marker starts fully transparent, with an aim line of length zero.
		this.allocateMarker.markerColor = new Color(0f, 0f, 0f, 0f);
		this.getItemDialog.gameObject.SetActive(true);
		for (int i = 0; i < 10; i++)
		{
			// Lays the eggs out in two rows of five: x = (i % 5 - 2) * 90 runs from -180 to 180,
			// and y is 0 for the first row and -120 for the second.
			DropEgg dropEgg = this.dropEggPrefab.Instantiate<DropEgg>(this.getItemEggRoot, new Vector3(((float)(i % 5) - 2f) * 90f, (float)(-(float)(i / 5) * 120)), new Vector3(1.5f, 1.5f, 1f));
			dropEgg.sprite.enabled = false;
			this.dialogDropEggs.Add(dropEgg);
		}
		this.bossGauge.OnInitialize();
		this.dropIconDisableFadeTween.WriteOrgScaleY(arenaDeckH);
		this.dialogs.Add(this.menuDialog);
		this.dialogs.Add(this.optionDialog);
		this.dialogs.Add(this.getItemDialog);
		this.dialogs.Add(this.exitDialog);
		this.dialogs.Add(this.connectingPlateTween);
		this.dialogs.Add(this.genericDialog.tween);
		this.dialogs.Add(this.errorDungeonDialog.tween);
		this.dialogs.Add(this.transitDialog.tween);
		this.infoDialog.gameObject.SetActive(false);
		this.shopJewelBonusDialog.gameObject.SetActive(false);
		this.defenderHpBar.type = DefenderHpBar.Type.None;
		this.nameTabSprite.enabled = false;
		this.stageLabel.text = "MAP";
		this.InitializeAuraBookButton();
		this.UpdateArenaTimeUI();
		this.UpdateArenaInfluenceUI();
		this.ao.playerNameLabel.text = this.go.playerInfo.name;
		this.ao.playerTitleLabel.text = this.arenaApi.GetArenaTitle(this.go.arenaFloor);
		this.ao.opponentNameLabel.text = this.go.arenaOpponents[this.go.arenaSelectedOpponent].name;
		// The opponent's title comes from the floor that ArenaApi derives from the selected
		// opponent's apt, while the player's title uses arenaFloor directly.
		this.ao.opponentTitleLabel.text = this.arenaApi.GetArenaTitle(this.arenaApi.GetArenaFloorFromPoint(this.go.arenaOpponents[this.go.arenaSelectedOpponent].apt));
	}

	/// <summary>
	/// Creates a player deck icon at 85% scale under the arena deck root. Setting position and
	/// targetPosition to the same flipped slot position makes the icon start at rest in its slot.
	/// </summary>
	private DeckIcon CreateArenaDefenderDeckIcon(int i)
	{
		DeckIcon deckIcon = this.ao.deckIconLeftPrefab.Instantiate<DeckIcon>(this.ao.deckRoot, Vector3.zero, new Vector3(0.85f, 0.85f, 1f));
		deckIcon.slotIndex = i;
		deckIcon.position = (deckIcon.targetPosition = DeckIcon.GetArenaPositionLeft(deckIcon.slotIndex).FlipY());
		deckIcon.target = base.gameObject;
		deckIcon.gaugeScale = 0.8934f;
		return deckIcon;
	}
}
