/*
 * Holds the battle manager's nested helper types and a few battle-flow methods. BossGauge draws a
 * two-layer boss HP bar: each frame PreUpdate, Apply and PostUpdate run in that order, Apply
 * records HP changes with the frame they happened on, and PostUpdate lets the back bar trail the
 * front bar from that frame. Each ConnectType class starts a network request in its constructor,
 * and its Finished method reads the matching response from go.net, either ending in a dialog or
 * phase change or starting a follow-up request through m.connectManager. The reserve-multi methods
 * take partner decks from reserveController and raise waitCount once per partner they bring onto
 * the field.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// バトルを司るマネージャークラスです。
/// バトルのプレイに関わるほとんど全てを 
/// このクラスを介して行います。
/// </summary>
public partial class Manager : MonoBehaviour
{
	/// <summary>
	/// Pairs a movement direction with an aim direction; both start at zero.
	/// </summary>
	private class DefenderVector
	{
		public Vector2 moveVector;
		public Vector2 aimVector;

		public DefenderVector()
		{
			moveVector = Vector2.zero;
			aimVector = Vector2.zero;
		}
	}

	// これは、チュートリアルの時の、強制的にドラッグキャンセルする機能
	public void DragCancelFromTutorial()
	{
		// Acts only while a defender is touched or being moved or aimed: the icon is sent back to
		// its slot position (passed through FlipY) and touch mode is cleared. Any other mode is
		// left unchanged.
		switch(touchMode)
		{
		case TouchMode.TouchDefender:
		case TouchMode.MoveAim:
			selectDefender.deckIcon.targetPosition = DeckIcon.GetPosition(selectDefender.deckIcon.slotIndex).FlipY();
			touchMode = TouchMode.None;
			break;
		}
	}
	
	[Serializable]
	public class BossGauge
	{
		/// <summary>
		/// Frame counts measured from the last HP change: the back bar holds for 30 frames, slides
		/// during frames 30 to 49, and matches the front bar from frame 50 on.
		/// </summary>
		const int stayRange = 30;
		const int rollRange = 50;

		public Transform root;
		public Transform charaRoot;
		public UISprite lifeBarMain;
		public UISprite lifeBarBack;

		/// <summary>
		/// Not serialized because CreateBy instantiates it at runtime.
		/// </summary>
		[System.NonSerialized]
		public Chara miniBoss;

		/// <summary>
		/// hpRate is the last HP fraction seen, and lastHpRateUpdateTime is the Time.frameCount
		/// when it changed. Until the first change it stays 0, so GetPhase reports Finish once
		/// frame 50 is reached.
		/// </summary>
		float hpRate;
		int lastHpRateUpdateTime;

		/// <summary>
		/// Both rates are fractions of the full bar. The back bar lags behind the main bar to show
		/// recent damage.
		/// </summary>
		float mainHpBarRate = 1.0f;
		float backHpBarRate = 1.0f;

		public void OnInitialize()
		{
			root.gameObject.SetActive(false);
		}

		/// <summary>
		/// Shows the gauge and creates a miniature from the defender prefab under charaRoot, giving
		/// it the boss's charaType so the same character is drawn.
		/// </summary>
		public void CreateBy(Attacker boss, GameObject defenderPrefab)
		{
			root.gameObject.SetActive(true);
			miniBoss = defenderPrefab.Instantiate<Defender>(charaRoot);
			miniBoss.charaType = boss.charaType;
		}

		/// <summary>
		/// Hides the gauge and destroys the miniature if one exists. The miniBoss field keeps its
		/// reference afterwards.
		/// </summary>
		public void Destroy()
		{
			root.gameObject.SetActive(false);
			if(miniBoss != null)
				UnityEngine.Object.Destroy(miniBoss.gameObject);
		}

		/// <summary>
		/// Zeroing here means that on any frame where Apply is not called, PostUpdate draws the
		/// main bar at its minimum width.
		/// </summary>
		public void PreUpdate()
		{
			mainHpBarRate = 0.0f;
		}

		/// <summary>
		/// Example: hp 300 of maxHp 1000 gives 0.3. A changed value restarts the stay/roll timing
		/// from the current frame.
		/// </summary>
		public void Apply(Attacker boss)
		{
			float curHpRate = (float)boss.hp / (float)boss.maxHp;
			if(curHpRate != hpRate)
			{
				// If HP changes mid-roll, the back bar jumps to the previous rate and then holds
				// there for a fresh stay period. In the Stay phase it keeps its current value. In
				// the Finish phase it already equals the old rate.
				if(GetPhase() == Phase.Roll)
					backHpBarRate = hpRate;
				hpRate = curHpRate;
				lastHpRateUpdateTime = Time.frameCount;
			}

			mainHpBarRate = hpRate;
			// The miniature always faces down and copies the boss's current action and frame, so
			// it mirrors the boss's animation.
			miniBoss.dir = Dir16.Down;
			miniBoss.SetAction(boss.actionName, boss.actionFrame);
		}

		public void PostUpdate()
		{
			switch(GetPhase())
			{
			case Phase.Stay:
				break;
			case Phase.Roll:
				// During Roll, the elapsed time is 30 to 49 frames, so t runs from 20 down to 1
				// and is never 0. Each frame closes 1/t of the remaining gap, which makes the
				// slide linear and lands exactly on the main rate at t = 1. Example: a gap of 0.2
				// at t = 20 shrinks by 0.01 every frame.
				int t = rollRange - (Time.frameCount - lastHpRateUpdateTime);
				backHpBarRate = Mathf.MoveTowards(backHpBarRate, mainHpBarRate, 1.0f / (float)t * Mathf.Abs(backHpBarRate - mainHpBarRate));
				break;
			case Phase.Finish:
				backHpBarRate = mainHpBarRate;
				break;
			}

			// Widths are 396 times the rate, so a rate of 0.5 gives 198. The 0.001 floor keeps the
			// x scale above zero when the rate is 0. The height is fixed at 10.
			const float maxHpBarLength = 396.0f;
			float curHpWidth = Mathf.Max(maxHpBarLength * mainHpBarRate, 0.001f);
			float backHpWidth = Mathf.Max(maxHpBarLength * backHpBarRate, 0.001f);

			lifeBarMain.transform.localScale = new Vector3(curHpWidth, 10f, 1f);
			lifeBarBack.transform.localScale = new Vector3(backHpWidth, 10f, 1f);
		}

		/// <summary>
		/// Example: an HP change at frame 100 gives Stay for frames 100 to 129, Roll for 130 to 149
		/// and Finish from 150 on.
		/// </summary>
		Phase GetPhase()
		{
			int curTime = Time.frameCount;
			if(curTime < lastHpRateUpdateTime + stayRange)
				return Phase.Stay;
			if(curTime < lastHpRateUpdateTime + rollRange)
				return Phase.Roll;
			return Phase.Finish;
		}

		enum Phase
		{
			Stay,
			Roll,
			Finish,
		}

		public void OnBossDead()
		{
			// Greys the miniature to half intensity in every color channel.
			miniBoss.charaColor = new Color(0.5f, 0.5f, 0.5f);
		}
	}

	ContinueTemporary continueVars = new ContinueTemporary();

	/// <summary>
	/// Remembers where on the map a boss died, with a frame counter that starts at 0.
	/// </summary>
	private class BossDeadEffect
	{
		public int frame;
		public Vector3 mapPosition;
		public BossDeadEffect(Vector3 mapPosition)
		{
			this.mapPosition = mapPosition;
		}
	}

	/// <summary>
	/// Wraps a gem rarity. ConnectTypeClear casts it to int before sending.
	/// </summary>
	struct GemDropInfo
	{
		public DropGem.Rarity rarity;
		public GemDropInfo(DropGem.Rarity rarity)
		{
			this.rarity = rarity;
		}
	}

	/// <summary>
	/// Exposes the manager's map fields to MapLoader. Each getter reads the manager's current
	/// field, and each setter writes it back, so the adaptor holds no copies. It reports the Main
	/// driver and no previous adaptor.
	/// </summary>
	public class MapLoaderAdaptor : MapLoader.IDestinationAdaptor
	{
		private Manager manager;
		internal MapLoaderAdaptor(Manager manager)
		{
			this.manager = manager;
		}

		public MapLoader.DriverType driverType { get { return MapLoader.DriverType.Main; } }
		public MapLoader.IDestinationAdaptor prevAdaptor { get { return null; } }

		public GlobalObject go { get { return manager.go; } }
		/// <summary>
		/// Arena battles use the Normal arena map. Otherwise the map comes from the stage's map
		/// list at the current mapIndex.
		/// </summary>
		public int mapId
		{
			get
			{
				if(go.playerInfo.isArenaBattle)
					return manager.GetArenaMapId(Manager.ArenaMapType.Normal);
				else
					return manager.stageInfo.mapList[manager.mapIndex];
			}
		}
		public int prevMapBgId
		{
			get { return manager.prevMapBgId; }
			set { manager.prevMapBgId = value; }
		}

		public MapInfo mapInfo { get { return manager.mapInfos[manager.mapIndex]; } }
		/// <summary>
		/// Returns null when the manager has no enemy sets.
		/// </summary>
		public EnemySetData enemySetData { get { return manager.enemySets == null ? null : manager.enemySets[manager.mapIndex]; } }

		public Map map { get { return manager.map; } }
		public GameObject charaAnimEffectPrefab { get { return manager.charaAnimEffectPrefab; } }
		public Transform charaRoot { get { return manager.charaRoot; } }
		public Transform mapInCharaRoot { get { return manager.mapInCharaRoot; } }
		public GameObject mapObjSortPrefab { get { return manager.mapObjSortPrefab; } }
		public List<EnvEffect> mapEffects { get { return manager.mapEffects; } set { manager.mapEffects = value; } }
		public List<MapObjSort> mapObjSorts { get { return manager.mapObjSorts;} set { manager.mapObjSorts = value; } }
		public Transform blendEffectUnderRoot { get { return manager.blendEffectUnderRoot; } }
		public Transform additiveEffectUnderRoot { get { return manager.additiveEffectUnderRoot; } }
		public Transform blendEffectOverRoot { get { return manager.blendEffectOverRoot; } }
		public Transform additiveEffectOverRoot { get { return manager.additiveEffectOverRoot; } }
		public GameObject mapEffBlendPrefab { get { return manager.mapEffBlendPrefab; } }
		public GameObject mapEffAdditivePrefab { get { return manager.mapEffAdditivePrefab; } }
		public GameObject mapEffSubtractionPrefab { get { return manager.mapEffSubtractionPrefab; } }
		public void AddEffect(EffectBase effect)
		{
			manager.AddEffect(effect);
		}
		public Transform mapEffectBackRoot { get { return manager.mapEffectBackRoot; } }
		public Transform mapEffectFloorRoot { get { return manager.mapEffectFloorRoot; } }
		public Transform mapEffectFrontRoot { get { return manager.mapEffectFrontRoot; } }
		public GameObject mapEffectPrefab { get { return manager.mapEffectPrefab; } }
	}

	private class WaveTemp
	{
		public int waveIndex;
		public WaveInfo waveInfo;
		public WaveTemp() { }
	}

	/// <summary>
	/// Pairs a wave index with a gem rarity stored as an int.
	/// </summary>
	private class GemTemp
	{
		public int waveIndex;
		public int rarity;
		public GemTemp(int waveIndex, int rarity)
		{
			this.waveIndex = waveIndex;
			this.rarity = rarity;
		}
	}

	public struct AttackResult
	{
		[Flags]
		public enum Flags
		{
			Reflected = 1 << 0,
		}

		public int damage;
		public Flags flags;

		/// <summary>
		/// A struct constructor must assign every field before it can call instance methods, so
		/// flags is set to 0 before ResetFlag runs.
		/// </summary>
		public AttackResult(int damage, bool reflected)
		{
			this.damage = damage;
			flags = 0;
			ResetFlag();

			if(reflected)
				SetFlag(Flags.Reflected);
			else
				ResetFlag(Flags.Reflected);
		}

		/// <summary>
		/// IsFlag needs every bit of f to be set, while AnyFlag needs at least one. IsFlag with no
		/// bits is always true.
		/// </summary>
		public bool IsFlag(Flags f) { return (flags & f) == f; }
		public bool AnyFlag(Flags f) { return (flags & f) != 0; }
		public void SetFlag(Flags f) { flags |= f; }
		public void ResetFlag(Flags f) { flags &= ~f; }
		public void ResetFlag() { flags = 0; }
	}
	
	public class CompareSortObject : System.Collections.Generic.IComparer<SortObject>
	{
		/// <summary>
		/// Sorts by y ascending, then by index ascending. When y and index are both equal it
		/// returns 1 rather than 0.
		/// </summary>
		public int Compare(SortObject a, SortObject b)
		{
			if(a.y == b.y)
			{
				return a.index >= b.index ? 1 : -1;
			}
			else
			{
				return a.y >= b.y ? 1 : -1;
			}
		}
	}

	public class SortObject
	{
		public Transform transform;
		public int index;
		public float y;
		public SortObject(int index, float y, Transform transform)
		{
			this.index = index;
			this.y = y;
			this.transform = transform;
		}
	}

	/// <summary>
	/// Pairs an on-field defender with the member info used to build its partner.
	/// </summary>
	private class ReserveMultiDeck
	{
		public Defender defender;
		public MemberInfo subMember;
		public ReserveMultiDeck(Defender defender, MemberInfo subMember)
		{
			this.defender = defender;
			this.subMember = subMember;
		}
	}

	// マルチ ( 多人数 - ０の時 ) のデッキ管理場所
	private class ReserveMultiDeckController
	{
		// 三種類のお約束
		//		ReserveMultiDeckAdd		追加の瞬間しか見ない
		//		ReserveMultiDeckDead	追加、死んだ時だけ見る
		//		ReserveMultiDeckContinue追加、復帰、死んだ時だけ見る

		public List<ReserveMultiDeck> members = new List<ReserveMultiDeck>();

		/// <summary>
		/// Stays 0 until Initialize is called, and in that state IsAttr is false for every
		/// attribute.
		/// </summary>
		Phase phase;

		public enum Phase
		{
			One = 1 << 0,
			Over = 1 << 1,
			Continue = 1 << 2,
		}

		/// <summary>
		/// Each attribute is a mask of phases. For example, in phase Over, DeadCount (One|Over = 3)
		/// &amp; 2 is nonzero, so it is true, while ResetDeckPosition (4) &amp; 2 is 0, so it is
		/// false. ResetDeckPosition and Continue share the same value.
		/// </summary>
		public enum Attr
		{
			//Add	ビット
			DeadCount = (int)(Phase.One | Phase.Over),
			ResetDeckPosition = (int)Phase.Continue,
			//Dead	ビット
			Continue = (int)Phase.Continue,
		}

		public ReserveMultiDeckController()
		{
			
		}

		/// <summary>
		/// Sets the phase and empties the member list. Add appends without checking for duplicates.
		/// </summary>
		public void Initialize(Phase phase)
		{
			this.phase = phase;
			members.Clear();
		}

		public void Add(Defender defender, MemberInfo changeMember)
		{
			members.Add(new ReserveMultiDeck(defender, changeMember));
		}

		public bool IsAttr(Attr attr)
		{
			return ((int)attr & (int)phase) > 0;
		}
	}

	public class ConnectTypeBase
	{
		public ConnectTypeBase()
		{
		}

		public virtual void Finished(Manager m)
		{
		}

		/// <summary>
		/// Looked up from GlobalObject.instance on every access.
		/// </summary>
		public GlobalObject go { get { return GlobalObject.instance; } }
	}

	private class ConnectTypeDebugPurchase : ConnectTypeBase
	{
		public ConnectTypeDebugPurchase(string _api, Dictionary<string, string> _paramList)
		{
			go.net.StartDebug(_api, _paramList);
		}

		public override void Finished(Manager m)
		{
		}
	}

	private class ConnectTypeCreateToken : ConnectTypeBase
	{
		/// <summary>
		/// The type is stored in go.tokenType before the request starts, and Finished later reads
		/// it back from there to choose the follow-up.
		/// </summary>
		public ConnectTypeCreateToken(int type)
		{
			go.tokenType = type;
			go.net.StartDungeonToken(type);
		}

		public override void Finished(Manager m)
		{
			// A nonzero result opens the error dialog. Types 1, 2 and 3 lead to continue, give up
			// and clear. Clear sends the ring, unit ids, gem info and aura book count that the
			// manager has collected.
			var res = go.net.resDungeonToken;
			if(res.res != 0)
			{
				m.OpenErrorDungeonDialog(ErrorDungeonDialog.Type.ErrorContinue);
				return;
			}

			switch(go.tokenType)
			{
			case 1:
				m.connectManager.Start(new ConnectTypeContinue());
				break;
			case 2:
				m.connectManager.Start(new ConnectTypeGiveUp());
				break;
			case 3:
				m.connectManager.Start(new ConnectTypeClear(m.getRing, m.realGetUnitIds, m.realGetGemInfo, m.useAuraBookCount));
				break;
			default:
				m.OpenErrorDungeonDialog(ErrorDungeonDialog.Type.ErrorContinue);
				break;
			}
		}
	}

	private class ConnectTypeTreasureHunterCreateToken : ConnectTypeBase
	{
		public ConnectTypeTreasureHunterCreateToken(int type)
		{
			go.tokenType = type;
			go.net.StartTreasureHunterToken(type);
		}

		public override void Finished(Manager m)
		{
			// Reads resDungeonToken, the same response the dungeon token path reads. The clear
			// follow-up here sends the main, sub and dead decks instead of the collected drops.
			var res = go.net.resDungeonToken;
			if(res.res != 0)
			{
				m.OpenErrorDungeonDialog(ErrorDungeonDialog.Type.ErrorContinue);
				return;
			}

			switch(go.tokenType)
			{
			case 1:
				m.connectManager.Start(new ConnectTypeTreasureHunterContinue());
				break;
			case 2:
				m.connectManager.Start(new ConnectTypeTreasureHunterGiveUp());
				break;
			case 3:
				m.connectManager.Start(new ConnectTypeTreasureHunterClear(m.mainDecks, m.subDecks, m.deadDecks, m.useAuraBookCount));
				break;
			default:
				m.OpenErrorDungeonDialog(ErrorDungeonDialog.Type.ErrorContinue);
				break;
			}
		}
	}

	private class ConnectTypeHxMCreateToken : ConnectTypeBase
	{
		public ConnectTypeHxMCreateToken(int type)
		{
			go.tokenType = type;
			go.net.StartHxMDungeonToken(type);
		}

		public override void Finished(Manager m)
		{
			var res = go.net.resDungeonToken;
			if(res.res != 0)
			{
				m.OpenErrorDungeonDialog(ErrorDungeonDialog.Type.ErrorContinue);
				return;
			}

			// After a successful token, type 1 starts nothing further, types 2 and 3 both start
			// the HxM clear, and any other type opens the error dialog.
			switch(go.tokenType)
			{
			case 1:
				break;
			case 2:
				m.StartConnectHxMClear();
				break;
			case 3:
				m.StartConnectHxMClear();
				break;
			default:
				m.OpenErrorDungeonDialog(ErrorDungeonDialog.Type.ErrorContinue);
				break;
			}
		}
	}

	private class ConnectTypeGiveUp : ConnectTypeBase
	{
		public ConnectTypeGiveUp()
		{
			go.net.StartResDungeonGiveUp(go.dungeonIndex, go.stageIndex);
		}

		/// <summary>
		/// On success it stores the clear-subject count and clears the retry token. It then slides
		/// out any open give-up or exit dialog, switches to the Over phase, shows the game-over
		/// panel, and clears the milestone and the hash.
		/// </summary>
		public override void Finished(Manager m)
		{
			var res = go.net.resResDungeonGiveUp;
			if(res.res != 0)
			{
				m.OpenErrorDungeonDialog(ErrorDungeonDialog.Type.ErrorContinue);
				return;
			}

			go.playerInfo.numHxRClearSubjects = res.hxr_clear_subj;
			go.ClearRetryToken();

			if(m.giveUpDialog.isOn)
			{
				m.giveUpDialog.isOn = false;
				m.giveUpDialog.outType = Tween.Type.Left;
			}
			if(m.exitDialog.isOn)
			{
				m.exitDialog.isOn = false;
				m.exitDialog.outType = Tween.Type.Left;
			}

			m.ChangePhase(Phase.Over);
			m.gameOverTweenPanel = m.CreateTweenPanel(m.gameOverPrefab);
			m.ClearBattleMilestone();
			go.ClearHash();
		}
	}

	private class ConnectTypeTreasureHunterGiveUp : ConnectTypeBase
	{
		public ConnectTypeTreasureHunterGiveUp()
		{
			go.net.StartTreasureHunterGiveUp(go.dungeonIndex, go.floorIndex);
		}

		/// <summary>
		/// Follows the same steps as the dungeon give up, except that the clear-subject count is
		/// stored after the game-over panel is created.
		/// </summary>
		public override void Finished(Manager m)
		{
			var res = go.net.resTreasureHunterGiveUp;
			if(res.res != 0)
			{
				m.OpenErrorDungeonDialog(ErrorDungeonDialog.Type.ErrorContinue);
				return;
			}

			go.ClearRetryToken();

			if(m.giveUpDialog.isOn)
			{
				m.giveUpDialog.isOn = false;
				m.giveUpDialog.outType = Tween.Type.Left;
			}
			if(m.exitDialog.isOn)
			{
				m.exitDialog.isOn = false;
				m.exitDialog.outType = Tween.Type.Left;
			}

			m.ChangePhase(Phase.Over);
			m.gameOverTweenPanel = m.CreateTweenPanel(m.gameOverPrefab);
			go.playerInfo.numHxRClearSubjects = res.hxr_clear_subj;
			m.ClearBattleMilestone();
			go.ClearHash();
		}
	}

	private class ConnectTypeContinue : ConnectTypeBase
	{
		public ConnectTypeContinue()
		{
			go.net.StartDungeonContinue(go.dungeonIndex, go.stageIndex, go.net.hash);
		}

		public override void Finished(Manager m)
		{
			var res = go.net.resDungeonContinue;
			// RetryDungeonToken clears the token and requests a type 1 token, whose Finished
			// starts this continue request again. Any result other than success opens the error
			// dialog.
			switch((AppNet.ReturnCode)res.res)
			{
			case AppNet.ReturnCode.Succeess:
				break;
			case AppNet.ReturnCode.RetryDungeonToken:
				go.ClearRetryToken();
				m.connectManager.Start(new ConnectTypeCreateToken(1));
				return;
			default:
				m.OpenErrorDungeonDialog(ErrorDungeonDialog.Type.ErrorContinue);
				return;
			}

			go.ClearRetryToken();
			m.ContinueGame();
		}
	}

	private class ConnectTypeTreasureHunterContinue : ConnectTypeBase
	{
		public ConnectTypeTreasureHunterContinue()
		{
			go.net.StartTreasureHunterContinue(go.dungeonIndex, go.floorIndex, go.net.hash);
		}

		/// <summary>
		/// Same flow as the dungeon continue, but it uses the treasure hunter token and continue
		/// requests.
		/// </summary>
		public override void Finished(Manager m)
		{
			var res = go.net.resTreasureHunterContinue;
			switch((AppNet.ReturnCode)res.res)
			{
			case AppNet.ReturnCode.Succeess:
				break;
			case AppNet.ReturnCode.RetryDungeonToken:
				go.ClearRetryToken();
				m.connectManager.Start(new ConnectTypeTreasureHunterCreateToken(1));
				return;
			default:
				m.OpenErrorDungeonDialog(ErrorDungeonDialog.Type.ErrorContinue);
				return;
			}

			go.ClearRetryToken();
			m.ContinueGame();
		}
	}

	private partial class ConnectTypeClear : ConnectTypeBase
	{
		/// <summary>
		/// Unit ids become ResUnit entries and gem rarities become ints. The aura book id is
		/// repeated useAuraBook times, so a count of 2 gives [id, id]. A count of zero or less, or
		/// an invalid book, sends an empty list.
		/// </summary>
		public ConnectTypeClear(int getRing, List<int> getUnitIds, List<GemDropInfo> getGemInfo, int useAuraBook)
		{
			var units = new List<ResUnit>();
			foreach(var unitId in getUnitIds)
				units.Add(new ResUnit(unitId));

			var gemRarities = new List<int>();
			foreach(var gem in getGemInfo)
				gemRarities.Add((int)gem.rarity);

			var auraBookIds = new List<int>();
			if(useAuraBook > 0)
			{
				var auraBook = go.playerInfo.auraBookInfo;
				if(auraBook.IsValid())
				{
					for(int i = 0; i < useAuraBook; i++)
						auraBookIds.Add(auraBook.id);
				}
			}

			go.net.StartDungeonClear(go.dungeonIndex, go.stageIndex, getRing, units.ToArray(), gemRarities.ToArray(), auraBookIds.ToArray(), go.battleBonusPerfect, go.battleBonusTime, go.battleBonusSkillFinish);
		}
	}

	// マルチ対戦の別デッキ追加
	// クローゼット原因の複雑さ、ここに隔離
	void AddCharaDeckReserveMultiAdd()
	{
		// ２人同じキャラの時だけ、２人目が登場する
		// キャラが出てきてない時だけ
		var members = reserveController.members.
			Where(deck => deck.subMember.IsDoubleCharacterMain() && GetPartnerDefender(deck.defender) == null).
			ToArray();

		// Each selected deck starts one creation coroutine and adds one to waitCount. The partner
		// slot is three away from the defender's slot: slot 1 in front gives 4, and slot 4 at the
		// back gives 1.
		foreach(var deck in members)
		{
			// キャラを作る（交代する味方と上下に並ぶスロット）
			int partnerSlot = deck.defender.deckIcon.slotIndex + (deck.defender.deckIcon.isFront ? 3 : -3);
			// The callback registers the partner and applies the auto-battle setting. When the
			// phase has the Continue bit, it also fills the partner's skill points to its limit.
			StartCoroutine(CreateDefender(partnerSlot, deck.subMember.CreateSub(), partner => {
			defenders.Add(partner);
			SetCardImage(partner);
			RefreshDefender(partner);

			partner.SetAuto(isAutoBattle);

			// 決められた分だけスキルポイントを消費していなくなる
			if(reserveController.IsAttr(ReserveMultiDeckController.Attr.ResetDeckPosition))
			{
				partner.skillPoint = partner.skillLimit;
			}
			}, partnerSlot));

			// キャラを増やしてウェイトする
			waitCount++;
		}
	}

	/// <summary>
	/// Fills every listed defender's skill points to its limit.
	/// </summary>
	public void RecoverDefenderSP()
	{
		foreach(var i in defenders)
		{
			i.skillPoint = i.skillLimit;
		}
	}

	/// <summary>
	/// Handles decks whose partner object already exists. Nothing is created; each partner is put
	/// back into defenders and revived in place, and waitCount rises once per deck.
	/// </summary>
	void AddCharaDeckReserveMultiDead()
	{
		// ２人同じキャラの時だけ、２人目が登場する
		// 片方しか居ない時だけ
		var members = reserveController.members.
			Where(deck => deck.subMember.IsDoubleCharacterMain() && GetPartnerDefender(deck.defender) != null).
			ToArray();

		// 新規追加キャラは存在しないが、Continueの時蘇生キャラがそのままになる可能性あり → そのまま追加
		foreach(var deck in members)
		{
			// The partner is reset, revived through ReviveHp(1, true), given a playing icon and
			// refreshed, and only then marked not dead.
			var defender = GetPartnerDefender(deck.defender);
			defenders.Add(defender);
			SetCardImage(defender);

			defender.ResetState();
			defender.ReviveHp(1, true);
			defender.deckIcon.ChangeColor(DeckIcon.AnimState.Play);
			defender.ViewHP();
			RefreshDefender(defender);
			defender.SetDead(false);

			// 追加ウェイト、６面対応で暴発する場合がある？！！
			waitCount++;
		}
	}

	/// <summary>
	/// Maps each tutorial event to a check on the current battle state. Counter events hold once
	/// their counter is above 0. Any event type not listed returns false.
	/// </summary>
	bool GetTutorialEventCond(BattleTutorial set)
	{
		var cond = false;
		switch(set.GetEventType())
		{
			case BattleTutorial.EventType.startDeploy:
				cond = phase == Phase.Deploy;
				break;
			case BattleTutorial.EventType.startGame:
				cond = phase == Phase.Game;
				break;
			case BattleTutorial.EventType.enemyAppear:
				cond = attackers.Count > 0;
				break;
			case BattleTutorial.EventType.skillMax:
				cond = GetSomeSkillMaxDefender() != null;
				break;
			case BattleTutorial.EventType.lockon:
				cond = GetLockonDefender() != null;
				break;
			case BattleTutorial.EventType.getMapItem:
				cond = GetSomeMapItem(MapItem.Stat.Open) != null;
				break;
			case BattleTutorial.EventType.moveDeck:
				cond = moveDeckCount > 0;
				break;
			case BattleTutorial.EventType.attackEnemy:
				cond = attackAttackerCount > 0;
				break;
			case BattleTutorial.EventType.attackPlayer:
				cond = attackDefenderCount > 0;
				break;

			case BattleTutorial.EventType.deadEnemy:
				cond = deadAttackerCount > 0;
				break;
			case BattleTutorial.EventType.deadPlayer:
				cond = deadDefenderCount > 0;
				break;
			case BattleTutorial.EventType.openSkill:
				cond = phase == Phase.ConfirmSkill;
				break;
			case BattleTutorial.EventType.cutIn:
				cond = phase == Phase.CutIn;
				break;
			case BattleTutorial.EventType.waitDeadBoss:
				cond = deadBossCount > 0;
				break;
			case BattleTutorial.EventType.waitStageClear:
				cond = isPhaseClear;
				break;
		}
		return cond;
	}

	void FixedUpdateTutorial()
	{
		UpdateTalkEvent();
	}

	/// <summary>
	/// Adds deckY to the slot's y position and drops z through the Vector2 cast. Example: a slot at
	/// (100, 20) with deckY 50 gives (100, 70).
	/// </summary>
	Vector2 GetDeckPositionScreen(int slotIndex)
	{
		return new Vector2(0.0f, deckY)
			+ (Vector2)DeckIcon.GetPosition(slotIndex);
	}
}
