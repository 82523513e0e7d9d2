/*
 * Builds a battle scene in stages and advances a loading progress value as it goes. StartBattle is
 * a coroutine. It restores interrupted-battle data, reorders the deck into battle slots, and loads
 * character and card textures. It then creates a Defender with its markers, bars and icons for
 * each filled slot, preloads images for change-team members, adds a hidden VIP, reads stage data,
 * and loads maps, the tutorial and the UI. The methods share the defenders list, the cardAssets
 * cache keyed by card image id, vip and stageInfo. Later helpers keep the progress-map bar and
 * character in step with map progress, and spawn egg, ring and gem pickups.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TreasureHunter;
using static BattleMilestone;

public partial class Manager : MonoBehaviour
{
    private IEnumerator StartBattle()
    {
        // loadingPercent rises by loadingDelta here, once per deck slot in each of the two slot
        // loops, and after the skill combo, map and tutorial loads.
        loadingPercent += loadingDelta;

        // 撃破演出用ランダム値初期化
        eggsSeed = Rnd.Range(0, 65536);

        // 中断データが不正なデータかチェックを行う
        loadingJob = "RestoreBattleMilestone";
        // Yielding one frame lets the new loadingJob text show before the synchronous restore work
        // runs; the later bare yields serve the same purpose.
        yield return null;
        var res = RestoreBattleMilestone(go.battleMilestone);

        MemberInfo[] srcDeck = CreateDeck();
        // deck has srcDeck's length, but only indexes 0–5 are filled below, so srcDeck needs at
        // least six entries; any extra entries stay null and the null checks below skip them.
        MemberInfo[] deck = new MemberInfo[srcDeck.Length];

        // deck[i] takes the source member that the conversion maps slot i to; from here on the
        // deck index becomes the defender's deckIndex, so indexes 0–2 start on the map (see
        // CreateDefender).
        deck[0] = srcDeck[DeckIcon.ConvFromSlotIndexToBattleIndex(0)];
        deck[1] = srcDeck[DeckIcon.ConvFromSlotIndexToBattleIndex(1)];
        deck[2] = srcDeck[DeckIcon.ConvFromSlotIndexToBattleIndex(2)];
        deck[3] = srcDeck[DeckIcon.ConvFromSlotIndexToBattleIndex(3)];
        deck[4] = srcDeck[DeckIcon.ConvFromSlotIndexToBattleIndex(4)];
        deck[5] = srcDeck[DeckIcon.ConvFromSlotIndexToBattleIndex(5)];

        // The first pass only loads character textures; Defender objects are made in the second
        // pass. Empty slots still advance loadingPercent, so the progress total does not depend on
        // how many slots are filled.
        for (int i = 0; i < deck.Length; ++i)
        {
            loadingJob = "Load Chara Images " + i.ToString();
            if (deck[i] != null)
            {
                int imageId = 0;
                // A double-character sub takes its image from the pair unit chosen by selfPairId
                // rather than from unitId; InitDefenderParam picks the id the same way.
                if (deck[i].IsDoubleCharacterSub())
                {
                    imageId = go.GetPairUnit(deck[i].selfPairId).imageId;
                }
                else
                {
                    imageId = go.GetUnit(deck[i].unitId).imageId;
                }

                // The empty callback means the coroutine is waited on only for its loading effect;
                // nothing is stored here.
                yield return StartCoroutine(go.AddCharaTextureCorouitne(imageId, () =>
                {
                    /* do nothing */
                }));
            }

            loadingPercent += loadingDelta;
        }

        for (int i = 0; i < deck.Length; ++i)
        {
            loadingJob = "Load Card Images " + i.ToString();
            if (deck[i] != null)
            {
                Defender defender = null;
                // CreateDefender calls its callback before its yield break, so defender is already
                // set when this yield returns.
                yield return StartCoroutine(CreateDefender(i, deck[i], (x) => { defender = x; }));

                // defenders follows deck order for filled slots only; the VIP is appended after
                // the assist pass below.
                defenders.Add(defender);
                // cardAssets holds one entry per cardImageId, and the check keeps Dictionary.Add
                // from throwing when two members share a card image.
                if (!cardAssets.ContainsKey(defender.unit.cardImageId))
                {
                    yield return StartCoroutine(go.LoadCardTextureCoroutine(defender.unit.cardImageId, (x) =>
                    {
                        cardAssets.Add(defender.unit.cardImageId, x);
                    }));
                }

                // If no entry was added for this card id, SetCardImage returns without touching
                // cardTexture.
                SetCardImage(defender);
            }

            loadingPercent += loadingDelta;
        }

        // チェンジしていたらサブデッキの画像を取得する
        if (isChangeSubDeck)
        {
            // Sub-deck and dead-deck members get no Defender here; only their character and card
            // textures are loaded. The main unit's pairUnitId selects the sub unit, so both halves
            // of each pair are covered.
            for (var i = 0; i < subDecks.Count; ++i)
            {
                if (subDecks[i] != null)
                {
                    var unitId = subDecks[i].unitId;

                    // メインキャラ
                    var unit = go.GetUnit(unitId);
                    yield return StartCoroutine(go.AddCharaTextureCorouitne(unit.imageId, () =>
                    {
                        /* do nothing */
                    }));
                    // This uses the same duplicate-key guard as for the main deck; a card already
                    // cached by the deck loop is not loaded again.
                    if (!cardAssets.ContainsKey(unit.cardImageId))
                    {
                        yield return StartCoroutine(go.LoadCardTextureCoroutine(unit.cardImageId, (x) =>
                        {
                            cardAssets.Add(unit.cardImageId, x);
                        }));
                    }

                    // サブキャラ
                    var subUnit = go.GetPairUnit(unit.pairUnitId);
                    yield return StartCoroutine(go.AddCharaTextureCorouitne(subUnit.imageId, () =>
                    {
                        /* do nothing */
                    }));
                    if (!cardAssets.ContainsKey(subUnit.cardImageId))
                    {
                        yield return StartCoroutine(go.LoadCardTextureCoroutine(subUnit.cardImageId, (x) =>
                        {
                            cardAssets.Add(subUnit.cardImageId, x);
                        }));
                    }
                }
            }

            // 後衛は使用しないのでカードとIllの格納だけ済ませておく
            for (var i = 0; i < deadDecks.Count; ++i)
            {
                // The dead-deck pass mirrors the sub-deck pass above, one main and one pair unit
                // per non-null entry.
                if (deadDecks[i] != null)
                {
                    var unitId = deadDecks[i].unitId;

                    // メインキャラ
                    var unit = go.GetUnit(unitId);
                    yield return StartCoroutine(go.AddCharaTextureCorouitne(unit.imageId, () =>
                    {
                        /* do nothing */
                    }));
                    if (!cardAssets.ContainsKey(unit.cardImageId))
                    {
                        yield return StartCoroutine(go.LoadCardTextureCoroutine(unit.cardImageId, (x) =>
                        {
                            cardAssets.Add(unit.cardImageId, x);
                        }));
                    }

                    // サブキャラ
                    var subUnit = go.GetPairUnit(unit.pairUnitId);
                    yield return StartCoroutine(go.AddCharaTextureCorouitne(subUnit.imageId, () =>
                    {
                        /* do nothing */
                    }));
                    if (!cardAssets.ContainsKey(subUnit.cardImageId))
                    {
                        yield return StartCoroutine(go.LoadCardTextureCoroutine(subUnit.cardImageId, (x) =>
                        {
                            cardAssets.Add(subUnit.cardImageId, x);
                        }));
                    }
                }
            }
        }

        // InitDefenderParam already applied assists to each defender when it was created, while
        // the list held only the earlier members. This pass resets and reapplies them once every
        // deck defender is in the list, then refills HP from InitialHp. The VIP is added
        // afterwards, so it gets none of this.
        foreach (Defender defender in defenders)
        {
            defender.ResetAssists();
            ApplyDefenderAssist(defender);
            defender.maxHp = defender.InitialHp;
            defender.hp = defender.maxHp;
        }

        // CreateVIP assigns vip itself as well; the VIP keeps hp 0 of maxHp 1.
        vip = CreateVIP();
        defenders.Add(vip);

        // 撃破ボーナスを獲得できないようにする
        if (isHxM)
        {
            menuDialogGetItem.gameObject.SetActive(false);
        }

        // 中断データが不正なデータでなかったら、前半デッキのステータスに復元する (ボス戦で撤退して、スキル発動・カード死亡時のステータスから再開されるのを防ぐ)
        RestoreDefenderDeckFromContinueTemporary();

        // stageId and stageInfo below are looked up with the same four indexes.
        stageId = go.GetStageId(go.playerInfo.battleType, go.dungeonTypeIndex, go.dungeonIndex, go.stageIndex);

        loadingJob = "LoadSkillCombo";
        yield return StartCoroutine(LoadSkillComboTextures());

        loadingPercent += loadingDelta;

        // stageInfo may be null. In that case drop setup, friend summon, random enemy level and
        // the boss cut-in are skipped, and mapRings is never assigned further down.
        stageInfo = go.GetStageInfo(go.playerInfo.battleType, go.dungeonTypeIndex, go.dungeonIndex, go.stageIndex);

        if (stageInfo != null)
        {
            // Treasure-hunter battles feed the drop manager a generated random drop instead of the
            // stage's own drop data.
            if (isTreasureHunter)
            {
                dropManager.Set(go.CreateTreasureHunterRandomDrop());
            }
            else
            {
                dropManager.Set(stageInfo);
            }
            if (IsSummonFriend)
            {
                InitSummonFriend();
            }
            if (isRandomEnemyLevel)
            {
                // InitRandomEnemyLevel only changes anything in treasure-hunter battles.
                InitRandomEnemyLevel();
            }
            // The cut-in texture is loaded only for a positive id, and a null bossCutinName is
            // stored as an empty string.
            if (stageInfo.bossCutinImageId > 0)
            {
                yield return StartCoroutine(GlobalObject.instance.LoadCardTextureCoroutine(stageInfo.bossCutinImageId, (Texture2D texture) =>
                {
                    bossCutinTexture = texture;
                }));

                bossCutinName = stageInfo.bossCutinName ?? string.Empty;
            }
        }

        CreateEscapeZone();

        loadingJob = "LoadAllMap";
        yield return StartCoroutine(LoadAllMap());

        loadingPercent += loadingDelta;

        loadingJob = "InitTutorial";
        yield return StartCoroutine(InitTutorialCoroutine());

        loadingPercent += loadingDelta;

        loadingJob = "LoadReward";
        LoadMapReward();

        loadingJob = "CreateProgressMapObjects";
        yield return null;
        CreateProgressMapObjects();

        loadingJob = "DistributeMapRings";
        yield return null;
        // The stageInfo null check matches the one above; without stage data mapRings keeps its
        // previous value.
        if (stageInfo != null)
        {
            mapRings = stageInfo.DistributeMapRings();
        }

        loadingJob = "InitializeUIs";
        yield return null;
        InitializeUIs();

        // This runs after LoadAllMap, so any MapRoot objects present by then are found by the
        // search inside.
        InitializeMapRoots();

        SetDoubleFrame();

        SetBattleSetting();
    }

    // マスターデッキ、もしくは調査隊の最終チェックで登録された
    // 編成を返します
    // 渡される値はIllBattleMilestoneを使用します
    MemberInfo[] CreateDeck()
    {
        // 最終チェック済みデッキ配置での途中中断データが
        // ある場合は、それを返します
        if (go.CheckSaveBattleMilestone() == false)
        {
            // マスターデッキを返却します
            return go.CreateDeck();
        }

        // 完了チェック済みデッキ配置で利用したデッキを返します
        return mainDecks.ToArray();
    }

    // チェンジチームで利用されるサブデッキを返します
    // 渡される値はIllBattleMilestoneを使用します
    MemberInfo[] CreateSubDeck()
    {
        // This mirrors CreateDeck. When the check returns false, the sub deck comes from the
        // shared call; otherwise it comes from the subDecks collected for the saved battle.
        if (go.CheckSaveBattleMilestone() == false)
        {
            return go.CreateSubDeck();
        }

        // ToArray returns a new array, so callers cannot change subDecks through the result.
        return subDecks.ToArray();
    }

    /// <summary>
    /// This builds one Defender with all its attached scene objects and hands it back through
    /// callback within the same frame, since it never yields before finishing. A forceSlotIndex of
    /// -1 means no forced slot.
    /// </summary>
    IEnumerator CreateDefender(int deckIndex, MemberInfo memberInfo, System.Action<Defender> callback, int forceSlotIndex = -1)
    {
        Defender defender = GameObjectExtension.Instantiate<Defender>(defenderPrefab, charaRoot);
        defender.deckIndex = deckIndex;
        // Deck indexes 0–2 start on the map and 3 and above start off it; any forced slot also
        // starts off the map, and visibility follows that.
        defender.isOnMap = defender.deckIndex < 3;

        if (forceSlotIndex != -1)
        {
            defender.isOnMap = false;
        }

        defender.isVisible = defender.isOnMap;
        // The x value is centred on 320 with 100 units per index: index 0 gives 70, index 5 gives
        // 570, and y is 850 for all.
        defender.exitPosition = new Vector2(320 + (deckIndex - 2.5f) * 100, 850);
        defender.mapPosition = new Vector2(1000, 1000);

        // HP is held at 1 until InitDefenderParam computes the real values from InitialHp.
        defender.maxHp = 1;
        defender.hp = defender.maxHp;

        // Parameters are set before the icons below, which read the defender's chara type,
        // attribute sprite name and type.
        InitDefenderParam(defender, memberInfo);

        defender.charaShadow = GameObjectExtension.Instantiate<CharaShadow>(charaShadowPrefab, shadowRoot);
        // Marker.Max markers are created, and only the first one starts with its sprite shown.
        for (int i = 0; i < Marker.Max; ++i)
        {
            Marker marker = GameObjectExtension.Instantiate<Marker>(markerPrefab, markerRoot);
            if (i != 0)
            {
                marker.markerSprite.enabled = false;
            }
            defender.markers.Add(marker);
        }

        defender.hpBar = HpBar.Instantiate();
        // A second HpBar serves as the attack bar, moved by AttackBarPosition and tinted with
        // AttackBarColor.
        defender.attackBar = HpBar.Instantiate();
        defender.attackBar.hpBarTexture.transform.localPosition += Chara.AttackBarPosition;
        defender.attackBar.hpBarTexture.color = Chara.AttackBarColor;

        defender.autoMarker = GameObjectExtension.Instantiate<AutoMarker>(autoMarkerPrefab, markRoot);
        // forceSlotIndex is passed on, but CreateDeckIcon only honours values above 0. The icon is
        // added to both deckIcons and deckIconOrders.
        defender.deckIcon = CreateDeckIcon(deckIndex, forceSlotIndex);
        InitDefenderDeckIcon(defender);
        deckIcons.Add(defender.deckIcon);
        deckIconOrders.Add(defender.deckIcon);
        defender.markIcon = GameObjectExtension.Instantiate<MarkIcon>(markIconPrefab, markRoot);
        // This assumes the MarkIcon types from Type1 onward follow the defender type order, with type
        // 1 mapping to Type1.
        defender.markIcon.type = (MarkIcon.Type)((int)MarkIcon.Type.Type1 + (defender.type - 1));
        defender.actionStatIcon = GameObjectExtension.Instantiate<MarkIcon>(markIconPrefab, markRoot);
        defender.actionStatIcon.type = MarkIcon.Type.Assault;
        defender.actionStatIcon.sprite.transform.localPosition += Chara.ActionStatIconPosition;
        // The aura effect starts fully transparent at mapPosition. The check skips setup when no
        // effect object came back; otherwise it starts on a random frame and is kept instead of
        // removing itself.
        defender.auraEffect = CreateCharaAnimEffect((Vector3)defender.mapPosition, 5031, new Color(0, 0, 0, 0), 15.0f);
        if (defender.auraEffect)
        {
            defender.auraEffect.SetRandomFrame();
            defender.auraEffect.isAutoRemove = false;
        }

        defender.skillEffectRestTime = GameObjectExtension.Instantiate<SkillEffectRestTime>(skillEffectRestTimePrefab, markRoot);

        callback(defender);
        yield break;
    }

    void InitDefenderParam(Defender defender, MemberInfo memberInfo)
    {
        defender.ChangePhase(Defender.Phase.Idle);

        var unitId = 0;
        // For a double-character sub, selfPairId serves as the unit id, and SetCharaType receives
        // the same flag to tell which kind of id it got.
        if (memberInfo.IsDoubleCharacterSub())
        {
            unitId = memberInfo.selfPairId;
        }
        else
        {
            unitId = memberInfo.unitId;
        }

        defender.SetCharaType(memberInfo.IsDoubleCharacterSub(), unitId);
        defender.level = memberInfo.level;
        defender.skillLevel = memberInfo.skillLevel;
        defender.abilityLevel = memberInfo.abilityLevel;
        defender.limitedAuraPoint = memberInfo.lpt;
        defender.paramBoost = memberInfo.boost.Clone();
        defender.assists = LeaderSkillAssist.CreateAssists(defender.leaderSkill.script,
        defender.leaderSkill.condition, defender.leaderSkill.conditionParam, defender.leaderSkill.conditionParam2, defender.leaderSkill.limited);
        defender.abilityAssists = AbilitySkillAssist.CreateAssists(defender);
        defender.limitedAuraAssists = LimitedAuraAssist.CreateAssistsBattle(defender);
        // The commands are built from limitedAuraAssists, so that list must be created first.
        defender.limitedAuraCommands = LimitedAuraExecute.CreateCommands(defender.limitedAuraAssists);
        // Only members that start on the map create their limited aura effect in the field.
        defender.isCreateLimitedAuraEffectInField = defender.isOnMap;
        // Assists are reset and applied before HP is read from InitialHp; StartBattle repeats
        // these steps once all deck defenders exist.
        defender.ResetAssists();
        ApplyDefenderAssist(defender);
        defender.maxHp = defender.InitialHp;
        defender.hp = defender.maxHp;
        defender.stunHp = defender.maxStunHp;
        // Truncated percentage of the skill limit: skillLimit 300 with assistBoostSP 50 gives 150,
        // and skillLimit 7 with 50 gives 3 (3.5 cut down).
        defender.skillPoint = (int)(defender.skillLimit * defender.assistBoostSP / 100f);
        defender.escapeFromDeathCount = 0;
    }

    void InitDefenderDeckIcon(Defender defender)
    {
        // Links icon and defender both ways, copies the chara type and attribute sprite, and marks
        // the icon as changeable.
        defender.deckIcon.defender = defender;
        defender.deckIcon.SetCharaType(defender.isDoubleCharacterSub, defender.charaType);
        defender.deckIcon.attributeSprite.spriteName = defender.attrSpriteName;
        defender.deckIcon.SetChange(DeckIcon.ChangeStatus.OK);
    }

    void SetCardImage(Defender defender)
    {
        // With no cached data for this card id, the current cardTexture is left as it is.
        if (!cardAssets.ContainsKey(defender.unit.cardImageId))
        {
            return;
        }

        // Any existing texture is passed to the unload call before it is replaced, so calling this
        // again does not just drop the old one.
        if (defender.cardTexture != null)
        {
            go.UnloadTextureBinary(defender.cardTexture);
        }

        defender.cardTexture = EncodePngDecoder.Decode(cardAssets[defender.unit.cardImageId]);
    }

    void InitRandomEnemyLevel()
    {
        // This acts only in treasure-hunter battles and writes enemySeedLevel; elsewhere, or when
        // no dungeon data is found, enemySeedLevel keeps its previous value.
        if (isTreasureHunter)
        {
            var dungeonIndex = go.dungeonIndex;
            var stageIndex = go.stageIndex;
            var mapIndex = this.mapIndex + 1;
            var floor = go.floorIndex;
            // Both bounds default to 1, which is the result if GetRandomEnemyLevel leaves them
            // unchanged.
            var minLevel = 1;
            var maxLevel = 1;
            var dungeonData = go.txhDungeonInfo.GetDungeonData(dungeonIndex);
            if (dungeonData == null)
            {
                return;
            }

            dungeonData.GetRandomEnemyLevel(stageIndex, mapIndex, ref minLevel, ref maxLevel);

            // ランダムで敵レベルを決定
            var random = new System.Random(this.enemySeed);
            // Seeding with enemySeed and discarding mapIndex draws makes the level repeatable per
            // map. With field mapIndex 0, the local value is 1, so one draw is dropped before the
            // real one.
            for (var roopCnt = 0; roopCnt < mapIndex; roopCnt++)
            {
                random.Next();
            }

            // The upper bound of System.Random.Next is exclusive, so +1 makes maxLevel reachable:
            // min 3 and max 5 give 3, 4 or 5. Next throws if minLevel exceeds maxLevel + 1.
            enemySeedLevel = random.Next(minLevel, maxLevel + 1);
        }
    }

    void SetActionStatAllDefenders(Defender.ActionStat actionStat)
    {
        // The VIP is in defenders too, so it also receives the new actionStat.
        foreach (Defender defender in defenders)
        {
            defender.actionStat = actionStat;
        }
    }

    void RestoreActionStatAuto()
    {
        foreach (Defender defender in defenders)
        {
            // VIPは対象外
            if (defender.isVip)
            {
                continue;
            }

            defender.RestoreAuto();
        }
    }

    /// <summary>
    /// The VIP is a Defender that is hidden, counted as on the map, specially scaled, and given
    /// deckIndex -1 so it matches no deck slot. It has 10 markers, bars and icons, but no deck
    /// icon, auto marker, aura effect or InitDefenderParam call.
    /// </summary>
    Defender CreateVIP()
    {
        vip = GameObjectExtension.Instantiate<Defender>(defenderPrefab, charaRoot);
        vip.isVisible = false;
        vip.isOnMap = true;
        vip.isSpecialScaled = true;
        vip.isVip = true;
        vip.deckIndex = -1;
        vip.mapPosition = new Vector2(1000, 1000);

        vip.maxHp = 1;
        vip.hp = 0;
        vip.stunHp = vip.maxStunHp;

        for (int i = 0; i < 10; ++i)
        {
            Marker marker = GameObjectExtension.Instantiate<Marker>(markerPrefab, markerRoot);
            if (i != 0)
            {
                marker.markerSprite.enabled = false;
            }
            vip.markers.Add(marker);
        }

        vip.charaShadow = GameObjectExtension.Instantiate<CharaShadow>(charaShadowPrefab, shadowRoot);
        vip.hpBar = HpBar.Instantiate();
        vip.attackBar = HpBar.Instantiate();
        vip.attackBar.hpBarTexture.transform.localPosition += Chara.AttackBarPosition;
        vip.attackBar.hpBarTexture.color = Chara.AttackBarColor;
        vip.markIcon = GameObjectExtension.Instantiate<MarkIcon>(markIconPrefab, markRoot);
        vip.markIcon.type = MarkIcon.Type.Vip;
        vip.actionStatIcon = GameObjectExtension.Instantiate<MarkIcon>(markIconPrefab, markRoot);
        vip.actionStatIcon.type = MarkIcon.Type.Assault;
        vip.actionStatIcon.sprite.transform.localPosition += Chara.ActionStatIconPosition;
        vip.skillEffectRestTime = GameObjectExtension.Instantiate<SkillEffectRestTime>(skillEffectRestTimePrefab, markRoot);

        return vip;
    }

    /// <summary>
    /// ついでにMapRootの取得
    /// </summary>
    void InitializeMapRoots()
    {
        // mapRootの初期位置を取得
        mapRootOrgPosition = mapRoot.parent.localPosition.FlipY();

        // mapRoots[]の作成
        mapRoots = (MapRoot[])FindObjectsOfType(typeof(MapRoot));
        // Inside the loop, the mapRoot variable hides the mapRoot field. Each MapRoot's parent
        // gets the stored origin with FlipY applied again, and each MapRoot gets a local offset of
        // (-32, 32).
        foreach (MapRoot mapRoot in mapRoots)
        {
            mapRoot.transform.parent.localPosition = mapRootOrgPosition.FlipY();
            mapRoot.transform.localPosition = new Vector3(-32, 32, 0);
        }
    }

    void InitializeUIs()
    {
        deckRoot.gameObject.SetActive(true);
        headerRoot.gameObject.SetActive(true);
        footerRoot.gameObject.SetActive(true);
        ao.deckRoot.gameObject.SetActive(false);
        ao.headerRoot.gameObject.SetActive(false);
        ao.footerRoot.gameObject.SetActive(false);

        cutIn2.gameObject.SetActive(true);
        foreach (CutInCoop cutInCoop in cutInCoops)
        {
            cutInCoop.gameObject.SetActive(true);
            cutInCoop.isOn = false;
        }

        selectConfirmDialog.gameObject.SetActive(true);

        tutorialPanel.GetComponent<UIPanel>().enabled = true;

        // A separate Defender under overMapRoot, facing down, serves as the defender cursor.
        defenderCursor = GameObjectExtension.Instantiate<Defender>(defenderPrefab, overMapRoot);
        defenderCursor.dir = Dir16.Down;

        allocateMarker = GameObjectExtension.Instantiate<Marker>(markerPrefab, markerRoot);
        allocateMarker.SetAimLine(0, 0);
        // The allocate marker starts with a zero aim line and a fully transparent colour.
        allocateMarker.markerColor = new Color(0, 0, 0, 0);

        getItemDialog.gameObject.SetActive(true);
        // Ten eggs form two rows of five 90 apart, x from -180 to 180, with the second row 120
        // lower. For example, i = 7 sits at (0, -120). All start hidden.
        for (int i = 0; i < 10; ++i)
        {
            DropEgg dropEgg = GameObjectExtension.Instantiate<DropEgg>(
                dropEggPrefab, getItemEggRoot,
                new Vector3((i % 5 - 2) * 90, -(i / 5) * 120),
                new Vector3(1.5f, 1.5f, 1));
            dropEgg.sprite.enabled = false;
            dialogDropEggs.Add(dropEgg);
        }

        bossGauge.OnInitialize();

        // dialogs receives each dialog's tween, in this fixed order. The sub-deck and
        // friend-summon tweens are appended below only when those features are active.
        dialogs.Add(menuDialog);
        dialogs.Add(optionDialog);
        dialogs.Add(getItemDialog);
        dialogs.Add(exitDialog);
        dialogs.Add(continueDialog);
        dialogs.Add(continueConfirmDialog);
        dialogs.Add(giveUpDialog);
        dialogs.Add(noGemDialog);
        dialogs.Add(shopDialog);
        dialogs.Add(shopJewelBonusDialog.MyWindowTween);
        dialogs.Add(shopResultDialog);
        dialogs.Add(jewelBonusDialog);
        dialogs.Add(connectingPlateTween);
        dialogs.Add(genericDialog.tween);
        dialogs.Add(errorDungeonDialog.tween);
        dialogs.Add(tutorialPanel.GetDialogTween());
        dialogs.Add(tutorialTexturePanel.tween);
        dialogs.Add(shopInputAgeDialog);
        dialogs.Add(shopAgeCheckConfirmDialog);
        dialogs.Add(EulaTween);
        dialogs.Add(shopInputErrorDialog);
        dialogs.Add(shopChargeConsentConfirmDialog);
        dialogs.Add(transitDialog.tween);

        // チェンジチームで利用可能な編成を作成する
        if (isChangeSubDeck)
        {
            // This local list hides the subDecks field, so ReflectDecks fills the local copy and
            // the field is not assigned here.
            List<MemberInfo> subDecks = new List<MemberInfo>();
            ReflectDecks(
                go.CreateBattleMilestoneDeck().sub, ref subDecks,
                // 既に戦闘済みなので
                false);

            subDeckDialog.Initialize(subDecks, this.subDeckPrefab, this.selectedDeckPrefab);
            dialogs.Add(subDeckDialog.tween);
        }

        if (IsSummonFriend)
        {
            dialogs.Add(summonFriendConfirmDialog.tween);
        }

        // The HP bar type is set to None, the name tab is hidden, and the stage label reads "MAP".
        defenderHpBar.type = DefenderHpBar.Type.None;
        nameTabSprite.enabled = false;
        stageLabel.text = "MAP";

        tutorialPanel.Init();

        InitializeAuraBookButton();
        // One gem button is made per shop gem, with its index passed along.
        for (int i = 0; i < go.shopData.gems.Count; ++i)
        {
            gemButtons.Add(CreateGemButton(i, go.shopData.gems[i]));
        }
    }

    void InitializeAuraBookButton()
    {
        AuraBookInfo auraBookInfo = go.playerInfo.auraBookInfo;
        bool possible = auraBookButton.Initialize(
            (BattleType)go.playerInfo.battleType,
            stageInfo,
            auraBookInfo,
            useAuraBookCount);

        // auraBookData is only assigned when the button reports the aura book can be used;
        // otherwise it keeps its previous value.
        if (possible)
        {
            auraBookData = go.GetAuraBook(auraBookInfo.id);
        }
    }

    DeckIcon CreateDeckIcon(int i, int forceSlotIndex = -1)
    {
        int slotIndex = i;
        // Only a positive forceSlotIndex overrides i, so -1 and 0 both leave the slot equal to the
        // deck index.
        if (forceSlotIndex > 0)
        {
            slotIndex = forceSlotIndex;
        }

        var parent = GetDeckIconRoot(DeckIcon.GetPositionEnum(slotIndex));

        DeckIcon deckIcon = GameObjectExtension.Instantiate<DeckIcon>(deckIconPrefab, parent);
        deckIcon.slotIndex = slotIndex;
        // The icon's position and targetPosition start equal, both taken from the slot's position
        // with FlipY applied.
        deckIcon.position = deckIcon.targetPosition = DeckIcon.GetPosition(deckIcon.slotIndex).FlipY();
        deckIcon.target = gameObject;
        return deckIcon;
    }

    Transform GetDeckIconRoot(DeckIcon.Position position)
    {
        switch (position)
        {
            case DeckIcon.Position.Center:
                return deckIconRootC;
            case DeckIcon.Position.Left:
                return deckIconRootL;
            case DeckIcon.Position.Right:
                return deckIconRootR;
            // Any position other than Left or Right falls back to the centre root.
            default:
                return deckIconRootC;
        }
    }

    void CreateProgressMapObjects()
    {
        progressMapRoot.gameObject.SetActive(true);

        // The progress-map character is a separate Defender that starts at x -1111, marked as
        // moving and facing down-right; FixedUpdateProgressMap overwrites its position from
        // progress.
        progressMapChara = GameObjectExtension.Instantiate<Defender>(defenderPrefab, progressMapCharaRoot);
        // leader must be set before this runs, because every branch reads leader.charaType.
        UpdateProgressMapChara();
        progressMapChara.dir = Dir16.DownRight;
        progressMapChara.isMoving = true;
        progressMapChara.transform.localPosition = new Vector3(-1111, 0, 0);
    }

    void UpdateProgressMapChara()
    {
        // Only treasure-hunter battles with a leader deck icon look at front or back rows; other
        // battles copy only charaType and leave isDoubleCharacterSub as it is.
        if (isTreasureHunter && leader.deckIcon)
        {
            if (leader.deckIcon.isFront)
            {
                progressMapChara.isDoubleCharacterSub = leader.isDoubleCharacterSub;
                progressMapChara.charaType = leader.charaType;
            }
            else
            {
                // Find returns null when no defender sits in that slot, and the leader is then
                // shown instead.
                var backLead = defenders.Find((defender) =>
                {
                    // A back-row leader is shown by the defender three slots lower, so slot 4
                    // looks for slot 1.
                    return defender.deckIcon != null &&
                          defender.deckIcon.slotIndex == (leader.deckIcon.slotIndex - 3);
                }) ?? leader;
                progressMapChara.isDoubleCharacterSub = backLead.isDoubleCharacterSub;
                progressMapChara.charaType = backLead.charaType;
            }
        }
        else
        {
            progressMapChara.charaType = leader.charaType;
        }
    }

    void FixedUpdateProgressMap()
    {
        // stageInfo must be non-null here, since its mapCount is read for the title and the rates
        // below.
        progressMapTitleLabel.text = string.Format("MAP {0}/{1}", mapIndex + 1, stageInfo.mapCount);
        if (isTreasureHunter)
        {
            progressMapFloorLabel.text = string.Format(go.homeStringList.GetString(BattleStringEnum.Manager_Hierarchy), go.floorIndex, go.GetNumTreasureHunterFloor(go.dungeonIndex));
        }
        // Progress within a map only moves during the Wipe phase; at other times the frame is 0.
        int currentPhaseFrame = phase == Phase.Wipe ? phaseFrame : 0;
        // The rate is (frame − EffectCutInFrame) / (wipeFrame − 50), clamped to 0..1, so frames
        // before the cut-in point give 0.
        float mapPhaseRate = (float)(currentPhaseFrame - EffectCutInFrame) / (float)(wipeFrame - 50);
        mapPhaseRate = Mathf.Clamp(mapPhaseRate, 0, 1);

        float currentMapRate = mapIndex * (1.0f / stageInfo.mapCount);
        float nextMapRate = (mapIndex + 1) * (1.0f / stageInfo.mapCount);
        float nowMapRate = nextMapRate - currentMapRate;
        // This gives (mapIndex + rate) / mapCount. With mapCount 4, mapIndex 1 and rate 0.5, the
        // value is 0.25 + 0.25 × 0.5 = 0.375.
        float nowRateRate = currentMapRate + (((nowMapRate) * mapPhaseRate));

        // バー
        Vector3 barScale = progressMapBarSprite.transform.localScale;
        // A full bar is 462 wide, so 0.375 gives 173.25. The 0.01 floor keeps the scale above zero
        // on the first map.
        barScale.x = Mathf.Max(0.01f, 462 * nowRateRate);
        progressMapBarSprite.transform.localScale = barScale;

        // 矢印
        {
            Vector3 pos = progressMapArrowSprite.transform.localPosition;

            // The arrow spans x 10 to 472, the same 462 units as the bar, so 0.375 gives 183.25;
            // the character below uses the same mapping.
            pos.x = Mathf.Lerp(10, 472, nowRateRate);
            progressMapArrowSprite.transform.localPosition = pos;
        }

        // キャラの位置
        progressMapChara.transform.localPosition = new Vector3(Mathf.Lerp(10, 472, nowRateRate), 0, 0);
        // The character walks only while the rate is strictly between 0 and 1.
        progressMapChara.isMoving = mapPhaseRate > 0 && mapPhaseRate < 1;
        progressMapChara.SetIdleAnim(currentPhaseFrame);
    }

    void DeleteMap()
    {
        // mapLoader is unloaded only when one exists.
        if (mapLoader != null)
        {
            mapLoader.Unload();
        }
    }

    // マップエフェクトの座標更新
    void FixedUpdateMapEffects()
    {
        foreach (EnvEffect effect in mapEffects)
        {
            // Each map effect advances by one fixed step.
            effect.MyFixedUpdate();
        }
    }

    void SetPurposeText()
    {
        string purposeText = string.Empty;
        // Arena battles always use the defeat-opponent text. Otherwise a non-empty subTitle is
        // shown as it is, and an empty one lets marutai choose among goal, leader, VIP and survive
        // texts.
        if (isArena)
        {
            purposeText = go.homeStringList.GetString(BattleStringEnum.Manager_DefeatYourOpponent);
        }
        else if (map.subTitle == string.Empty)
        {
            if (map.marutai == default(MapInfo.Marutai))
            {
                purposeText = go.homeStringList.GetString(BattleStringEnum.Manager_ProtectGoal);
            }
            else if (map.marutai == MapInfo.Marutai.Leader)
            {
                purposeText = go.homeStringList.GetString(BattleStringEnum.Manager_ProtectLeader);
            }
            else if (map.marutai == MapInfo.Marutai.Vip)
            {
                // The protect text is formatted with the Japanese name of the unit given by
                // vipUnitId.
                purposeText = string.Format(go.homeStringList.GetString(BattleStringEnum.Manager_Protect),
                    go.GetUnit(map.vipUnitId).nameJP);
            }
            else if (map.marutai == MapInfo.Marutai.None)
            {
                purposeText = go.homeStringList.GetString(BattleStringEnum.Manager_Survive);
            }
        }
        else
        {
            purposeText = map.subTitle;
        }

        this.purposeLabel.text = purposeText;
        this.purposeLabelAtMenu.text = purposeText;

        // The start dialog is reset before the optional reward and map-skill entries are set on
        // it.
        startDialog.ResetLayout();
        if (isHxM)
        {
            HxMConditionInfoData conditionInfoData = this.hxmRewardMgr.GetConditionInfoData();
            // The reward line appears only when condition info exists and judge is false.
            if (conditionInfoData != null && conditionInfoData.judge == false)
            {
                startDialog.SetReward(string.Format("{0}", conditionInfoData.info));
            }
            this.exitDialogLabel.text = go.homeStringList.GetString(BattleStringEnum.Manager_TermsOfAvailability);
        }
        else if (isTreasureHunter)
        {
            this.exitDialogLabel.text = go.homeStringList.GetString(BattleStringEnum.Manager_AbandonMission);
            this.giveUpDialogLabel.text = go.homeStringList.GetString(BattleStringEnum.Manager_NotToContinue);
        }

        if (CheckMapSkill())
        {
            startDialog.SetMapSkill(this.CreateMapSkillName());
        }
    }

    void SetRewardUI()
    {
        // Only HxM battles with condition info whose judge is false get reward UI, and only the
        // Timer type starts a timer; other types do nothing.
        if (!isHxM)
        {
            return;
        }

        HxMConditionInfoData conditionInfoData = this.hxmRewardMgr.GetConditionInfoData();
        if (conditionInfoData == null ||
            conditionInfoData.judge)
        {
            return;
        }

        switch (conditionInfoData.type)
        {
            // タイマー表示
            case HxMType.MapConditionType.Timer:
                this.mapTimer.SetTimer(GetRewardTimer(), OnRewardTimerOver);
                break;
        }
    }

    void AddDropEgg(Vector3 mapPosition, int unitId)
    {
        // At most ten eggs exist at once. This matches the ten result-dialog eggs, and an egg
        // refused here is also left out of realGetUnitIds.
        if (dropEggs.Count == 10)
        {
            return;
        }

        DropEgg dropEgg = GameObjectExtension.Instantiate<DropEgg>(dropEggPrefab, dropRingEggRoot);
        // The map position is turned into a position relative to dropRingEggRoot, and z is then
        // forced to 0.
        dropEgg.transform.localPosition = MapToScreen(mapPosition).FlipY() - dropRingEggRoot.localPosition;
        dropEgg.transform.localPosition = new Vector3(dropEgg.transform.localPosition.x, dropEgg.transform.localPosition.y, 0);
        dropEgg.velocity = new Vector3(0, 0, 0);
        dropEgg.scaleVelocity = new Vector3(0.2f, 0.2f, 0);
        // The egg starts at scale 0.01 with scaleVelocity 0.2, and its type is the unit's rarity.
        dropEgg.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        dropEgg.unitId = unitId;
        dropEgg.type = go.GetUnit(unitId).rare;
        dropEggs.Add(dropEgg);
        go.PlaySe1Shot(SeName.get_character);

        realGetUnitIds.Add(unitId);
    }

    void AddDropRing(Vector3 mapPosition, int ring)
    {
        // Rings have no count limit, and each ring amount is added to getRealRing.
        DropRing dropRing = GameObjectExtension.Instantiate<DropRing>(dropRingPrefab, dropRingEggRoot);
        dropRing.transform.localPosition = MapToScreen(mapPosition).FlipY() - dropRingEggRoot.localPosition;
        dropRing.transform.localPosition = new Vector3(dropRing.transform.localPosition.x, dropRing.transform.localPosition.y, 0);
        dropRing.velocity = new Vector3(0, 0, 0);
        dropRing.ring = ring;
        dropRings.Add(dropRing);
        getRealRing += ring;

        // The label sits 20 units off the pickup point and uses a thousands separator, so 12345
        // shows as "12,345".
        RiseLabel label = CreateRiseLabel(
            (mapPosition + new Vector3(0, -20)).FlipY(), string.Format("{0:#,0}", ring),
            new Color(0xfe / 255.0f, 0xe7 / 255.0f, 0), // ヘッダーのフォント
            1.5f,
            RiseLabel.ScaleType.Normal);
        var labelWidth = label.Label.relativeSize.x * label.Label.transform.localScale.x;
        label.iconSprite.enabled = true;
        var pos = label.iconSprite.transform.localPosition;
        // The icon is placed just left of the centred text: a label 100 wide with an icon scale x
        // of 24 puts it at -50 - 12 = -62.
        pos.x = -labelWidth / 2 - label.iconSprite.transform.localScale.x / 2;
        label.iconSprite.transform.localPosition = pos;
    }

    // ジェムドロップマスを入手した場合はこのメソッドが呼ばれる
    void AddDropGem(Vector3 mapPosition, DropGem.Rarity rarity)
    {
        // Gems, unlike eggs, have no count limit.
        DropGem dropGem = GameObjectExtension.Instantiate<DropGem>(dropGemPrefab, dropRingEggRoot); // 親は固定
        dropGem.transform.localPosition = MapToScreen(mapPosition).FlipY() - dropRingEggRoot.localPosition; // 移動はここで
        Vector3 pos = dropGem.transform.localPosition;
        // Gems use z -5, while eggs and rings use z 0.
        pos.z = -5.0f;
        dropGem.transform.localPosition = pos;
        dropGem.velocity = new Vector3(0, 0, 0);
        dropGem.scaleVelocity = new Vector3(0.2f, 0.2f, 0);
        dropGem.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        dropGem.type = rarity;
        dropGems.Add(dropGem);
        go.PlaySe1Shot(SeName.get_character);

        // One GemDropInfo is recorded per gem picked up, holding its rarity.
        realGetGemInfo.Add(new GemDropInfo(rarity));
    }
}
