/*
 * Runs the battle scene's map and phase bookkeeping: target selection for unit AI, stage and map
 * loading, the boss cut-in, the map timer, and the snapshot used to continue a battle. The loading
 * coroutines set isFinishedLoadMap to false, load map data, AI patterns and character textures
 * through go and the MapLoader, and then set the flag to true once everything is in memory. Most
 * behaviour is driven by the current phase: ChangePhase records the previous phase, and the many
 * isPhase… properties read it to decide whether timers advance, auras apply or menus may open.
 * Unity drives Awake, OnApplicationPause and the coroutines, and the Update methods are meant to
 * be called once per frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public partial class
Manager:
	MonoBehaviour
{

private Defender
GetFarestDefenderToOpponents(
	List<Defender> defenders,
	List<Defender> opponents,
	float maxDist
)
{
	// Returns the defender from the defender–opponent pair with the greatest distance, counting
	// only pairs farther apart than maxDist. Units that are off the map, dead or VIP are skipped
	// on both sides. The result is null if no pair exceeds maxDist.
	Defender maxDistDefender = null;
	// Squared distances are compared, so the threshold is squared once here and no square roots
	// are needed.
	float maxDistSqr = maxDist * maxDist;

	foreach (Defender defender in defenders)
	{
		if (!defender.isOnMap || !defender.isAlive || defender.isVip)
			continue;

		foreach (Defender opponent in opponents)
		{
			if (!opponent.isOnMap || !opponent.isAlive || opponent.isVip)
				continue;

			float distSqr = GetSqrDistance(defender.mapPosition, opponent.mapPosition);
			if (distSqr > maxDistSqr)
			{
				maxDistSqr = distSqr;
				maxDistDefender = defender;
			}
		}
	}

	return maxDistDefender;
}

private Defender
GetLowestHpOpponent(
	List<Defender> opponents,
	Defender self,
	int minHp
)
{
	Defender lowestHpOpponent = null;
	// minHp is an exclusive upper bound: only an opponent with hp strictly below it can be chosen,
	// and a tie keeps the earlier opponent in the list.
	int lowestHp = minHp;
	foreach (Defender opponent in opponents)
	{
		// self may be null when the caller is not in the opponent list itself; a non-null self is
		// never returned.
		if (self != null && self == opponent)
			continue;

		if (!opponent.isOnMap || !opponent.isAlive || opponent.isVip)
			continue;

		var hp = opponent.hp;
		if (hp < lowestHp)
		{
			lowestHp = hp;
			lowestHpOpponent = opponent;
		}
	}

	return lowestHpOpponent;
}

private Defender
GetHighestDamageOpponent(
	List<Defender> opponents,
	Defender self,
	int maxDamage
)
{
	Defender highestDamageOpponent = null;
	// maxDamage is an exclusive lower bound on missing HP. For example, with maxDamage 0, an
	// opponent at 80 of 100 HP (damage 20) beats one at 90 of 100 (damage 10), and unhurt
	// opponents are never picked.
	int highestDamage = maxDamage;
	foreach (var opponent in opponents)
	{
		if (self != null && self == opponent)
			continue;

		if (!opponent.isOnMap || !opponent.isAlive || opponent.isVip)
			continue;

		var damage = opponent.maxHp - opponent.hp;
		if (damage > highestDamage)
		{
			highestDamage = damage;
			highestDamageOpponent = opponent;
		}
	}

	return highestDamageOpponent;
}

private Defender
GetRandomOpponent(
	List<Defender> opponents
)
{
	// Collects the indices of eligible opponents and draws one uniformly. Random.Range with int
	// arguments excludes the upper bound, so every collected index can be drawn. An empty or fully
	// ineligible list returns null.
	Defender randomHp = null;
	List<int> indexList = new List<int>();
	for (var i = 0; i < opponents.Count; i++)
	{
		var opponent = opponents[i];
		if (!opponent.isOnMap || !opponent.isAlive || opponent.isVip)
			continue;

		indexList.Add(i);
	}

	if (indexList.Count > 0)
		randomHp = opponents[indexList[UnityEngine.Random.Range(0, indexList.Count)]];

	return randomHp;
}

private Defender
GetOneAttackKillOpponent(
		Defender defender,
		List<Defender> opponents,
		Vector2 position
)
{
	Defender nearestOneAttackKillOpponent = null;
	// Starts at int.MaxValue, so any finite distance to a killable opponent wins the first
	// comparison.
	float nearestMagnitude = int.MaxValue;
	// Estimated damage for one attack is attack power times the unit's hit count, for example Atk
	// 120 with hit 3 gives 360. Any opponent with hp of 360 or less counts as killable, and the
	// nearest of these to position is returned.
	int damage = defender.Atk * defender.unit.hit;
	foreach (Defender opponent in opponents)
	{
		if (!opponent.isOnMap || !opponent.isAlive || opponent.isVip)
			continue;

		if (opponent.hp > damage)
			continue;

		Vector2 distance = opponent.mapPosition - position;
		float mag = distance.magnitude;

		if (mag < nearestMagnitude)
		{
			nearestMagnitude = mag;
			nearestOneAttackKillOpponent = opponent;
		}
	}

	return nearestOneAttackKillOpponent;
}

private float
GetTacticsChargeCoeff(
		Defender defender
)
{
	if (defender.tacticsType == Chara.TacticsType.Charge)
	{
		// The factor falls along a quarter sine wave as tacticsFrames grows: at 0 frames t is 1
		// and the result is 1.0; at half the maximum, sin(π/4) ≈ 0.707 gives t ≈ 0.293 and a
		// result ≈ 0.36; at the maximum, t is 0 and the result is 0.1. Any tactics type other than
		// Charge always gets 1.
		float t = 1f - Mathf.Sin(defender.tacticsFrames / (float)go.arenaParamData.arenaParam_MaxTacticsFrame * Mathf.PI * 0.5f);
		return Mathf.Lerp(0.1f, 1.0f, t);
	}

	return 1f;
}

private int
GetFirstAttackingDefenders(
	Chara.DefenderType defenderType
)
{
	// Counts only the leading run of sortedDefendersToAttack that has the given type. The loop
	// stops at the first defender of another type, so later matches are not counted and the result
	// relies on the list already being sorted.
	var SortedDefenders = this.sortedDefendersToAttack;
	int defenderCount = 0;
	foreach (Defender defender in SortedDefenders)
	{
		if (defender.defenderType != defenderType)
			break;

		defenderCount++;
	}

	return defenderCount;
}

public bool
isEnableMenuOpen
{
	get
	{
		// The menu never opens in arena battles or while the boss cut-in is playing, and otherwise
		// only in the Start, Boss and Game phases.
		if (isArena)
			return false;

		if (IsBossCutin)
			return false;

		switch (phase)
		{
		case Phase.Start:
		case Phase.Boss:
		case Phase.Game:
			return true;
		}

		return false;
	}
}

///////////////////////////////////////////////////////////////////////////////////////////////////
//	Logic
//

private void OnApplicationPause(bool status)
{
	// Unity calls this with true when the app goes to the background and with false when it
	// returns. isPauseIn records that a pause really happened, so the resume branch runs only once
	// per background trip.
	if (status)
	{
		//
		// pause on
		//
		isPauseIn = true;
	} else {
		//
		// pause off
		//
		if (isPauseIn && !dialogsIsOn)
		{
			// On resume, any half-finished touch or drag is cancelled and the selection is
			// cleared, because the touch that started it was lost while the app was away.
			switch (touchMode)
			{
			case TouchMode.TouchDeck:
			case TouchMode.TouchDeckSkill:
			case TouchMode.TouchDefender:
			case TouchMode.MoveDefender:
			case TouchMode.MoveAim:
				touchMode = TouchMode.None;
				isTouchPause = false;
				selectDefender = null;
				break;
			}

			// Opens the pause menu after the return, unless a dialog is already up or the current
			// phase does not allow the menu.
			if (isEnableMenuOpen)
				OnPressMenu();
		}

		isPauseIn = false;
	}

	// The purchase manager is told about both pause and resume, even when the battle itself
	// ignores the event.
	PurchaseManager.instance.ApplicationPause(status);
}

///////////////////////////////////////////////////////////////////////////////////////////////
//	Debug
//
///////////////////////////////////////////////////////////////////////////////////////////////


private UILabel
debugSkillLabel
{
	// These debug properties forward straight to skillDebug, so reading them requires skillDebug
	// to be assigned.
	get { return skillDebug.debugSkillLabel;}
}

private UISprite
debugSkillPrevSprite
{
	get { return skillDebug.debugSkillPrevSprite;}
}

private UISprite
debugSkillEnabledSprite
{
	get { return skillDebug.debugSkillEnabledSprite;}
}

private UISprite
debugSkillNextSprite
{
	get { return skillDebug.debugSkillNextSprite;}
}



public Vector3
mapRootOrgPosition
{
	get { return _mapRootOrgPosition;}
	set { _mapRootOrgPosition = value;}
}

private float
deckH
{
	// Arena battles use their own deck layout values, and every other battle uses the battle ones.
	get { return isArena ? arenaDeckH : battleDeckH; }
}

private float
deckY
{
	get { return isArena ? arenaDeckY : battleDeckY; }
}

private float
fieldY
{
	get { return isArena ? 605 : 640; }
}



private void
Awake()
{
	dialogRoot.gameObject.SetActive(true);
	dialogInstance = genericDialog;

	isEvent = false;

	// Publishes this Manager through the field inctance once the dialog root is active and the
	// default dialog is set.
	inctance = this;
}



Vector3
MapToScreen(Vector3 mapPosition)
{
	return mapScrollManager.MapToScreen(mapPosition);
}

Vector3
ScreenToMap(Vector3 screenPosition)
{
	return mapScrollManager.ScreenToMap(screenPosition);
}



private static void
ReflectDecks(MemberInfo[] decks, ref List<MemberInfo> gameDecks, bool includePair = true)
 {
	// The target list is always cleared first, so a null or empty source leaves it empty:
	// CloneMembers returns null in both cases.
	gameDecks.Clear();

	var cloneDecks = CloneMembers(decks);

	if (cloneDecks != null)
	{
		if (includePair)
		{
			// Slots 0–2 and 3–5 pair up in order (0↔3, 1↔4, 2↔5). Slot indices are turned into
			// battle indices before the cloned array is indexed. A double-character main deck
			// whose paired slot is empty gets a sub member created from it in that slot.
			for (int i = 0; i < cloneDecks.Length; i++)
			{
				int iPair;
				if (i < 3)
					iPair = i + 3;
				else
					iPair = i - 3;

				var deck = cloneDecks[DeckIcon.ConvFromSlotIndexToBattleIndex(i)];
				var pairDeck = cloneDecks[DeckIcon.ConvFromSlotIndexToBattleIndex(iPair)];

				if (deck != null && deck.IsDoubleCharacterMain())
				{
					if (pairDeck == null)
					{
						var deckSub = deck.CreateSub();

						// サブデッキに補完するわ
						cloneDecks[DeckIcon.ConvFromSlotIndexToBattleIndex(iPair)] = deckSub;
					}
				}
			}
		}
		gameDecks.AddRange(cloneDecks);
	}
}

private void 
ReflectDecks(BattleMilestone.SortieMember decks)
{
	// Only the main decks get their paired sub members filled in; the sub and dead lists are
	// copied as they are.
	Manager.ReflectDecks(decks.main,	ref mainDecks,	includePair: true);
	Manager.ReflectDecks(decks.sub,		ref subDecks,	includePair: false);
	Manager.ReflectDecks(decks.dead,	ref deadDecks,	includePair: false);
}

public static MemberInfo[]
CloneMembers(List<MemberInfo> decks)
{
	return CloneMembers(decks.ToArray());
}

public static MemberInfo[]
CloneMembers(MemberInfo[] decks)
{
	// Both null and zero-length input give null, not an empty array, so callers must handle null.
	// Null entries stay null, and every other entry is replaced by its own Clone(), so the
	// snapshot does not share MemberInfo objects with the source array.
	if (decks == null)
		return null;

	int length = decks.Length;

	if (length == 0)
		return null;

	var cloneDecks = new MemberInfo[length];
	for (var i = 0; i < length; i++)
		cloneDecks[i] = decks[i] == null ? null : decks[i].Clone();

	return cloneDecks;
}



///////////////////////////////////////////////////////////////////////////////////////////////////
//	Life
//

public int
hp
{
	// This hp is the Manager's own life value, which MakeContinueTemporary saves as marutaiHP; it
	// is not a defender's hp.
	get { return _hp;}
	set { _hp = value;}
}

public int
maxHp
{
	get { return _maxHp; }
	private set { _maxHp = value; }
}

public int summonFriendPoint
{
	get { return _summonFriendPoint; }
	set { _summonFriendPoint = value; }
}

public int
prevMapBgId
{
	get { return _prevMapBgId; }
	set { _prevMapBgId = value; }
}

/////////////////////////////////////////////////////////////////////////////////////////////////
//	Domain
//
private AIPattern.AIPatternList
GetAIPattern(int id)
{
	// An unknown AI id falls back to the pattern stored under id 0, and the result is null only if
	// that is missing too.
	if (aiPatterns.ContainsKey(id))
		return aiPatterns[id];
	else if (aiPatterns.ContainsKey(0))
		return aiPatterns[0];

	return null;
}

public Defender
leader
{
	// The leader is always the first defender, so reading it with an empty defenders list throws.
	get { return defenders[0]; }
}

public Defender
friend
{
	get { return null; }
}

IEnumerator
LoadMap()
{
	isFinishedLoadMap = false;

	// Selects the map for the current mapIndex before the loader runs. The old attacker list,
	// marutai type and VIP unit are captured first because loading replaces them on map.
	map.mapId = stageInfo.mapList[mapIndex];

	List<WaveInfo>	oldAttackerSet = new List<WaveInfo>(map.attackerSet);
	foreach (var data in infinityEnemySets.Values)
		oldAttackerSet.AddRange(data.enemySet);

	MapInfo.Marutai	oldMarutai = map.marutai;
	int				oldVipUnitId = map.vipUnitId;

	mapLoader = new MapLoader(new MapLoaderAdaptor(this));
	// The loader coroutine must finish before the old and new attacker sets are compared, so this
	// waits for it.
	yield return StartCoroutine(mapLoader.Load(this));

	Dictionary<int, int> loadList = new Dictionary<int, int>();
	List<int>			removeList = new List<int>();

	// An old attacker's texture is freed only if no attacker in the new map.attackerSet and no
	// defender shares its image id. Command entries carry no unit and are skipped.
	foreach (WaveInfo oldAttacker in oldAttackerSet)
	{
		if (oldAttacker.isCommand())
			continue;

		int imageID = go.GetUnit(oldAttacker.id).imageId;

		WaveInfo next = map.attackerSet.Find(x => go.GetUnit(x.id).imageId == imageID);
		if (next == null)
		{
			Defender d = defenders.Find(x => x.unit.imageId == imageID);
			if (d == null)
			{
				removeList.Add(imageID);
			}
		}
	}

	// When the map leaves VIP mode, the previous VIP's texture is queued for deletion as well.
	if (oldMarutai != map.marutai && oldMarutai == MapInfo.Marutai.Vip)
	{
		Unit u = go.GetUnit(oldVipUnitId);
		if (u != null)
		{
			int imageID = u.imageId;
			removeList.Add(imageID);
		}
	}

	foreach (int removeID in removeList)
	{
		// Deleting the texture and removing it from cacheAttackerImage together keep the cache in
		// step with what is actually loaded.
		go.DeleteCharaTexture(removeID);
		cacheAttackerImage.Remove(removeID);
	}

	yield return StartCoroutine(LoadWaveData());

	List<WaveInfo> enemySet = new List<WaveInfo>();
	enemySet.AddRange(map.attackerSet);
	foreach (var data in infinityEnemySets.Values)
		enemySet.AddRange(data.enemySet);

	// The new enemy list includes the infinity enemy sets. An image is loaded only if it is not
	// cached and no defender already uses it. The dictionary keys remove duplicates, so three
	// attackers sharing one image id cause a single load.
	foreach (WaveInfo nextAttacker in enemySet)
	{
		if (nextAttacker.isCommand())
			continue;

		Unit u = go.GetUnit(nextAttacker.id);
		if (u == null)
			continue;

		int imageID = u.imageId;
		if (cacheAttackerImage.Contains(imageID))
			continue;

		Defender d = defenders.Find(x => x.unit.imageId == imageID);
		if (d == null)
		{
			if (!loadList.ContainsKey(imageID))
				loadList.Add(imageID, imageID);
		}
	}

	// A map that has just switched into VIP mode also needs the VIP's texture loaded.
	if (oldMarutai != map.marutai && map.marutai == MapInfo.Marutai.Vip)
	{
		Unit u = go.GetUnit(map.vipUnitId);
		if (u != null)
		{
			int imageID = u.imageId;
			if (!cacheAttackerImage.Contains(imageID))
			{
				Defender d = defenders.Find(x => x.unit.imageId == imageID);
				if (d == null)
				{
					if (!loadList.ContainsKey(imageID))
						loadList.Add(imageID, imageID);
				}
			}
		}
	}

	foreach (var loadID in loadList.Keys)
	{
		// Textures load one at a time, and each id is added to the cache only after its coroutine
		// ends, so a load that is interrupted is not treated as cached.
		yield return StartCoroutine(go.AddCharaTextureCorouitne(loadID, delegate() {}));
		cacheAttackerImage.Add(loadID);
	}

	// Frees the memory of the textures deleted above now that no references remain.
	Resources.UnloadUnusedAssets();

	isFinishedLoadMap = true;

	yield break;
}

IEnumerator
LoadAllMap()
{
	// Preloads every map of the stage in order, using mapIndex as the loop cursor, and then
	// rewinds it to 0 for the first map.
	mapIndex = 0;
	mapLoader = new MapLoader(new MapLoaderAdaptor(this));
	isFinishedLoadMap = false;
	HashSet<MapInfo.Marutai> marutaiSet = new HashSet<MapInfo.Marutai>();
	mapInfos = new MapInfo[stageInfo.mapList.Count];
	aiPatterns = new Dictionary<int, AIPattern.AIPatternList>();
	enemySets = new EnemySetData[stageInfo.mapList.Count];
	foreach (var mapId in stageInfo.mapList)
	{
		MapInfo mapInfo = null;
		yield return StartCoroutine(go.LoadMapInfo(mapId, m => mapInfo = m));
		if (mapInfo == null)
		{
			// A map whose info cannot be fetched is skipped with a warning, and no data is loaded
			// for it.
			Debug.LogWarning("マップ情報の取得に失敗しています。マップID=" + mapId);
			continue;
		}
		// Each map fights the enemy set the sortie's answer fixed for it.
		mapInfos[mapIndex] = mapInfo;
		yield return StartCoroutine(go.LoadEnemySetData(go.enemySetIds[mapIndex], x => enemySets[mapIndex] = x));
		// and the AI pattern of each kind of enemy in it (GetAIPattern)
		foreach (WaveInfo wave in enemySets[mapIndex].enemySet)
		{
			Unit unit = go.GetUnit(wave.id);
			// Each AI id is loaded at most once across the whole stage, because the dictionary is
			// checked before every load.
			if (unit != null && !aiPatterns.ContainsKey(unit.aiid))
				yield return StartCoroutine(go.LoadAIData(unit.aiid, x => aiPatterns[unit.aiid] = x));
		}

		var marutai = mapInfo.GetMarutaiType();
		// Marutai assets are shared by type, so each distinct type is loaded only once, while
		// location sequences and cut-ins are loaded for every map.
		if (!marutaiSet.Contains(marutai))
		{
			marutaiSet.Add(marutai);
			yield return StartCoroutine(mapLoader.LoadMarutai(this, mapInfo.GetMarutaiType()));
		}
		yield return StartCoroutine(mapLoader.LoadLocationSequence(this, mapInfo));
		yield return StartCoroutine(mapLoader.LoadCutin(this, mapInfo));
		mapIndex++;
	}

	mapIndex = 0;

	Dictionary<int, int> loadList = new Dictionary<int, int>();

	// From here the code mirrors the texture preloading in LoadMap for the first map. Nothing was
	// loaded before, so nothing is removed, and the VIP check depends only on the current marutai
	// type.
	map.mapId = stageInfo.mapList[mapIndex];

	List<WaveInfo>	enemySet = new List<WaveInfo>();
	enemySet.AddRange(map.attackerSet);
	foreach (var data in infinityEnemySets.Values)
		enemySet.AddRange(data.enemySet);

	foreach (WaveInfo nextAttacker in enemySet)
	{
		if (nextAttacker.isCommand())
			continue;

		Unit u = go.GetUnit(nextAttacker.id);
		if (u == null)
			continue;

		int imageID = u.imageId;
		if (cacheAttackerImage.Contains(imageID))
			continue;

		Defender d = defenders.Find(x => x.unit.imageId == imageID);
		if (d == null)
		{
			if (!loadList.ContainsKey(imageID))
				loadList.Add(imageID, imageID);
		}
	}

	if (map.marutai == MapInfo.Marutai.Vip)
	{
		Unit u = go.GetUnit(map.vipUnitId);
		if (u != null)
		{
			int imageID = u.imageId;
			if (!cacheAttackerImage.Contains(imageID))
			{
				Defender d = defenders.Find(x => x.unit.imageId == imageID);
				if (d == null)
				{
					if (!loadList.ContainsKey(imageID))
						loadList.Add(imageID, imageID);
				}
			}
		}
	}

	foreach (var loadID in loadList.Keys)
	{
		yield return StartCoroutine(go.AddCharaTextureCorouitne(loadID, delegate() {}));
		cacheAttackerImage.Add(loadID);
	}

	Resources.UnloadUnusedAssets();
	isFinishedLoadMap = true;

	yield break;
}

private void
ChangePhase(Phase newPhase)
{
	// prevPhase is read by isPhaseUpdateTimer, so all phase changes must go through this method.
	// phaseFrame restarts at 0 for the new phase.
	prevPhase = phase;
	phase = newPhase;
	phaseFrame = 0;
}

void
UpdateBossCutIn()
{
	switch (bossCutInState)
	{
	case BossCutInState.Start:
		// bossCutInCount advances once per call. The three sound effects fire when the count
		// reaches 12, 72 and 145, and each flag makes sure its sound plays only once per cut-in.
		switch (bossCutInCount)
		{
		case 12:					// 0.2f
			if (!firstBossCutinSE) {
				go.PlaySe("special_cutin");
				firstBossCutinSE = true;
			}
			break;

		case 72:
			if (!secondBossCutinSE)
			{
				go.PlaySe("add_cutin01");
				secondBossCutinSE = true;
			}
			break;

		case 145:
			if (!thirdBossCutinSE)
			{
				go.PlaySe("skillcombo");
				thirdBossCutinSE = true;
			}
			break;
		}

		// The count is incremented before the comparison, so cleanup happens on the call that
		// raises it to 201. The panel is destroyed and the cut-in pause is lifted together, which
		// lets isPause become false again.
		if (++bossCutInCount > 200)
		{
			bossCutInState = BossCutInState.Idle;
			Destroy(bossCutinTweenPanel.gameObject);
			bossCutinTweenPanel      = null;
			isCutinPause = false;
		}
		break;

	case BossCutInState.Idle:
		break;
	}
}

public bool RequestBossCutIn()
{
	// A request is refused if the texture or prefab is missing, a cut-in is already running, or
	// the game is paused. In each case false is returned and nothing changes.
	if(bossCutinTexture == null)
		return false;

	if (bossCutInState !=  BossCutInState.Idle)
		return false;

	if(bossCutinPrefab == null)
		return false;

	if (isPause)
		return false;

	CreateBossCutinTweenPanel(bossCutinPrefab);

	bossCutinTweenPanel.SetTexture(bossCutinTexture);
	bossCutinTweenPanel.SetName(bossCutinName);

	bossCutInState = BossCutInState.Start;
	bossCutInCount = 0;

	// Setting isCutinPause makes isPause true until UpdateBossCutIn finishes the cut-in, and the
	// reset flags let all three sounds play again.
	isCutinPause = true;

	firstBossCutinSE	= false;
	secondBossCutinSE	= false;
	thirdBossCutinSE	= false;

	return true;
}

public bool IsBossCutin { get { return bossCutInState == BossCutInState.Start; } }
///////////////////////////////////////////////////////////////////////////////////////////////////
//	Logic
//

private void
UpdateMapTimer()
{
	if (!mapTimer.IsEnable())
	{
		// 貼まっているがタイマーが無効になっている

		if (!mapTimer.IsActive())
		{
			// タイマーが貼まっていないので何もしない
			return;
		}

		// When the timer is disabled but still active, it is removed, except in HxM events or
		// reward play, where it stays.
		if (!IsHxMEvent && !IsPlayReward)
		{
			// MissionBattleではないのでタイマーを除去する
			mapTimer.ResetTimer();
		}
	}

	if (isPhaseDisplayTimer)
	{
		// タイマーを表示するフェイズ

		if (!isPauseTimer && isPhaseUpdateTimer)
		{
			// タイマーを進めるフェイズ
			int loopCount = Mathf.Clamp(fastForwardTimes, 1, 4);
			for (int loop = 0; loop < loopCount; loop++)
			{
				mapTimer.OnFixedUpdate();
			}
		}

		mapTimer.UpdateDisplay();
	}
}

private void
RemoveMapTimer()
{
	// The timer is reset only while it is enabled; otherwise nothing happens.
	if (!mapTimer.IsEnable())
		return;

	mapTimer.ResetTimer();
}

bool isPause
{
	get
	{
		if (isTouchPause)
			return true;
		if (dialogsIsAlive)
			return true;
		if (isCutinPause)
			return true;
		return false;
	}
}

bool isPauseTimer
{
	get
	{
		// Only open dialogs stop the map timer, so it keeps running during touch pauses and boss
		// cut-ins, which do set isPause.
		if (dialogsIsAlive)
			return true;

		return false;
	}
}

public bool isArena { get { return go.playerInfo.isArenaBattle; } }

public bool isHxM
{
	get { return go.playerInfo.isHunterMission; }
}

public bool isTreasureHunter
{
	get { return go.playerInfo.IsTreasureHunter; }
}

/// <summary>
/// Treasure hunter battles turn on sub deck changes, random enemy levels and shuffled entry
/// together.
/// </summary>
public bool isChangeSubDeck { get { return isTreasureHunter; } }

public bool isRandomEnemyLevel { get { return isTreasureHunter; } }

/// <summary>
/// Wave milestones are saved in every battle type except hunter missions and treasure hunter
/// battles.
/// </summary>
public bool isSaveWaveMilestone { get { return !(isHxM || isTreasureHunter); } }

public bool isShuffleEnter { get { return isTreasureHunter; } }

public List<int>
GetUnitIds { get { return getUnitIds; } }


public ArenaApi
arenaApi
{
	get { return _arenaApi; }
	private set { _arenaApi = value; }
}

public bool
isPhaseResurrected
{
	// Counts as resurrected only while mapIndex equals the stage's map count.
	get { return phase == Phase.Resurrected && mapIndex == stageInfo.mapCount; }
}

bool
isPhaseOver
{
	get { return phase == Phase.Over || phase == Phase.FadeOut; }
}

public bool
isPhaseClear
{
	get {
		return		phase == Phase.Clear
				 || phase == Phase.ArenaClear
				 || phase == Phase.ArenaResult
				 || phase == Phase.Resurrecting
				 || phase == Phase.Resurrected
				 || phase == Phase.ClearConnect
				 || phase == Phase.FadeOut
			;
	}
}

public bool
isPhaseActive
{
	get {
		return		phase == Phase.Game
				 || phase == Phase.ConfirmSkill
				 || phase == Phase.Deploy
				 || phase == Phase.Over
				 || phase == Phase.Wipe
				 || phase == Phase.ArenaWipe
				 || phase == Phase.Clear
				 || phase == Phase.ArenaClear
				 || phase == Phase.ArenaResult
				 || phase == Phase.Resurrecting
				 || phase == Phase.Resurrected
				 || phase == Phase.ClearConnect
				 || phase == Phase.FadeOut
				 || phase == Phase.Effect
				 || phase == Phase.SummonFriends
			;
	}
}
public bool isPhaseSkill { get { return phase == Phase.ConfirmSkill || phase == Phase.CutIn
		|| phase == Phase.Effect;
	}
}

public bool isPhaseCutIn { get { return phase == Phase.CutIn || phase == Phase.Effect
		|| phase == Phase.SummonFriends;
	}
}

public bool
isPhaseDeploy
{
	get { return phase == Phase.Deploy; }
}

public bool
isPhaseDisplayTimer
{
	get {
		// Deploy shows the timer without advancing it, because Deploy is not listed in
		// isPhaseUpdateTimer.
		return isPhaseUpdateTimer || isPhaseDeploy;
	}
}

public bool
isPhaseUpdateTimer
{
	get {
		// DragDeckIcon and ChangeDeck advance the timer only when they were not entered from
		// Deploy, so handling the deck during deployment does not use up time.
		return     phase == Phase.Game
				|| phase == Phase.EnterExit
				|| phase == Phase.ConfirmSkill
				|| (prevPhase != Phase.Deploy && phase == Phase.DragDeckIcon)
				|| (prevPhase != Phase.Deploy && phase == Phase.ChangeDeck)
				|| phase == Phase.CutIn
				|| phase == Phase.Effect
				|| phase == Phase.SummonFriends
			;
	}
}

public bool
isPhaseLimitedAura
{
	get {
		return		phase == Phase.Game
				 || phase == Phase.ConfirmSkill
				 || phase == Phase.Over
				 || phase == Phase.Clear
				 || phase == Phase.ArenaClear
				 || phase == Phase.ArenaResult
				 || phase == Phase.Resurrecting
				 || phase == Phase.Resurrected
				 || phase == Phase.ClearConnect
				 || phase == Phase.FadeOut
				 || phase == Phase.Effect
				 || phase == Phase.SummonFriends
			;
	}
}

public int
GameFrame
{
	get { return gameFrame; }
}

public bool
CheckAllDeployed()
{
	// Returns false as soon as the integer map position of any alive defender satisfies map.isHit.
	// With no alive defenders the result is true.
	foreach (var d in aliveDefenders)
	{
		if (map.isHit(d.mapIntPosition))
			return false;
	}

	return true;
}

public void OnPressStartButton(GameObject obj)
{
	// In Deploy, the battle starts only if CheckAllDeployed passes; otherwise the press is ignored
	// without a sound. In any other phase the button only plays its sound.
	if (phase == Phase.Deploy)
	{
		if (CheckAllDeployed())
		{
			ChangePhase(Phase.Start);
			tutorialPanel.Close(BattleTutorial.CloseType.CloseAll);
		}
		else
			return;
	}

	go.PlaySe("button_ok");
}

void OnClickProductIds(Tween outPageTween)
{
    connectManager.Start(new ConnectTypeGetProductIds(outPageTween));
}

private void
MakeContinueTemporary()
{
	// Builds a snapshot of the battle that can be restored later. VIP defenders are left out of
	// the defender list and stored separately under vip.
	continueTemporary = new ContinueTemporary();
	continueTemporary.waveIndex = waveIndex;

	continueTemporary.defenders = new List<BattleMilestone.DefenderParam>();
	foreach (Defender defender in defenders)
	{
		if (defender.isVip)
			continue;

		var param = new BattleMilestone.DefenderParam();
		param.dx = defender.deckIndex;
		param.sx = defender.deckIcon.slotIndex;
		param.hp = defender.hp;
		param.sp = defender.skillPoint;
		param.seps = new List<SkillEffectParam>();
		param.asps = new List<AbilitySkillParam>();
		param.isOnMap = defender.isOnMap;
		param.attackFrameRatio = defender.AttackFrameRatio;
		param.copySkillId = defender.copySkillId;
		param.efdc = defender.escapeFromDeathCount;

		// Auto skills are skipped and effects whose Export returns null are dropped, so only
		// exportable manual effects are saved.
		foreach (SkillEffect skillEffect in defender.skillEffects)
		{
			if (skillEffect.isAutoSkill)
				continue;

			SkillEffectParam effectParam = skillEffect.Export();
			if (effectParam != null)
				param.seps.Add(effectParam);
		}

		foreach (AbilitySkillAssist assist in defender.supportAbilityAssists)
			param.asps.Add(assist.Export());

		param.mapPosition = defender.mapPosition;
		param.stunHP = defender.stunHp;
		continueTemporary.defenders.Add(param);
	}

	// The VIP has no deck or slot, which is recorded as -1 in both. The code reads vip without a
	// null check, so it must be set whenever this method runs.
	var vipParam = new BattleMilestone.DefenderParam();
	continueTemporary.vip = vipParam;
	vipParam.dx = -1;
	vipParam.sx = -1;
	vipParam.hp = vip.hp;
	vipParam.sp = vip.skillPoint;
	vipParam.seps = new List<SkillEffectParam>();
	vipParam.asps = new List<AbilitySkillParam>();
	vipParam.isOnMap = vip.isOnMap;
	vipParam.attackFrameRatio = vip.AttackFrameRatio;
	vipParam.copySkillId = vip.copySkillId;
	vipParam.efdc = vip.escapeFromDeathCount;

	foreach (SkillEffect skillEffect in vip.skillEffects)
	{
		if (skillEffect.isAutoSkill)
			continue;

		SkillEffectParam effectParam = skillEffect.Export();
		if (effectParam != null)
			vipParam.seps.Add(effectParam);
	}

	foreach (AbilitySkillAssist assist in vip.supportAbilityAssists)
		vipParam.asps.Add(assist.Export());

	vipParam.mapPosition = vip.mapPosition;
	vipParam.stunHP = vip.stunHp;

	continueTemporary.decks = new BattleMilestone.SortieMember();
	// The decks are cloned so that later changes to the live decks do not affect the snapshot.
	continueTemporary.decks.main = CloneMembers(mainDecks);
	continueTemporary.decks.sub = CloneMembers(subDecks);
	continueTemporary.decks.dead = CloneMembers(deadDecks);

	continueTemporary.items = new List<BattleMilestone.ItemParam>();
	foreach (MapItem mapItem in mapItems)
	{
		if (mapItem == null)
			continue;

		// Items that are already opened or disappearing are not saved, and each saved item keeps
		// its start position, not its current one.
		if (mapItem.stat == MapItem.Stat.Open || mapItem.stat == MapItem.Stat.Disappear)
			continue;

		var itemParam = new BattleMilestone.ItemParam();
		itemParam.item = mapItem.item;
		itemParam.itemValue = mapItem.itemValue;
		itemParam.mainType = mapItem.mainType;
		itemParam.type = mapItem.type;
		itemParam.position = mapItem.mapStartPosition;
		continueTemporary.items.Add(itemParam);
	}

	continueTemporary.marutaiHP = hp;
	// A new list is made, so the saved ids do not change as realGetUnitIds grows.
	continueTemporary.getUnitIds = new List<int>(realGetUnitIds);

	continueTemporary.gems = new List<BattleMilestone.GemParam>();
	foreach (GemDropInfo gemInfo in realGetGemInfo)
	{
		var gemParam = new BattleMilestone.GemParam();
		// Only the rarity of each dropped gem is kept.
		gemParam.rarity = (int)gemInfo.rarity;
		continueTemporary.gems.Add(gemParam);
	}

	continueTemporary.tutorials = new List<BattleMilestone.TutorialParam>();
	foreach (TalkEventEntity entity in talkEvent)
	{
		var tutorialParam = new BattleMilestone.TutorialParam();
		tutorialParam.tutorialId = entity.id;
		tutorialParam.currentTutorialIndex = entity.CurrentTutorialIndex;
		tutorialParam.delayFrame = entity.DelayFrame;
		continueTemporary.tutorials.Add(tutorialParam);
	}

	// The list of destroyed objects always starts empty here.
	continueTemporary.destroyedObjects = new List<BattleMilestone.DestroyObjectParam>();
}
}
