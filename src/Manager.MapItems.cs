/*
 * Runs four groups of battle logic for the manager: rising "bound" labels, the map-reward event
 * layer, looping infinity waves and map items. Gameplay hooks are gated by IsHxMEvent and hand
 * their events to hxmRewardMgr. SetHxMEvent turns the returned state into a result panel, and
 * clears isReward on Success or Failed so later events are ignored. LoadWaveData must finish
 * before CreateAttackersFromWaveData, because it fills infinityList and the enemy-set and AI
 * caches that spawning reads. Map items are built by CreateMapItem into mapItems, picked up
 * through HitCheckMapItem and GetMapItem, and destroyed in FixedUpdateMapItems once their own
 * update reports completion.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;

public partial class Manager : MonoBehaviour
{
    /// <summary>
    /// Starts the label's animated scale at 0.01 and sets targetScale to the requested size, but
    /// also sets the transform to full scale at once. Velocity comes from a four-entry table
    /// indexed by the int value of Dirf.Dir16ToDir(dir16), doubled. An index of 1 gives (2, 2, 0),
    /// and a result outside 0..3 throws IndexOutOfRangeException. The label is added to riseLabels
    /// before it is returned.
    /// </summary>
    RiseLabel CreateBoundLabel(Vector3 position, string text, Color color, Dir16 dir16, float scale, RiseLabel.ScaleType scaleType = RiseLabel.ScaleType.Normal)
    {
        RiseLabel riseLabel = GameObjectExtension.Instantiate<RiseLabel>(riseLabelPrefab, riseLabelRoot, position);
        riseLabel.type = RiseLabel.Type.Bound;
        riseLabel.SetLabel(text, color);
        riseLabel.scale = 0.01f;
        riseLabel.targetScale = scale;
        riseLabel.transform.localScale = new Vector3(scale, scale, 1.0f);
        riseLabel.scaleType = scaleType;
        Vector3[] dirs = new Vector3[] { new Vector3(0.5f, 1.2f, 0.0f), new Vector3(1.0f, 1.0f, 0.0f), new Vector3(-0.5f, 0.8f, 0.0f), new Vector3(-1.0f, 1.0f, 0.0f)};
        riseLabel.velocity = 2.0f * dirs[(int)Dirf.Dir16ToDir(dir16)];
        riseLabels.Add(riseLabel);
        return riseLabel;
    }

    /// <summary>
    /// Ignores the damage amount and returns 2.0 for every input.
    /// </summary>
    float GetDamageScale(int damage)
    {
        return 2.0f;
    }
    
    /// <summary>
    /// True only while isHxM and isReward are both set. SetHxMEvent clears isReward on Success or
    /// Failed, so once one result is shown, every guarded Send/Set method below stops forwarding
    /// events.
    /// </summary>
    bool IsHxMEvent
    {
        get { return (isHxM && isReward); }
    }
    
    /// <summary>
    /// Becomes true after SetHxMEvent has created a Success or Failed panel.
    /// </summary>
    bool IsPlayReward
    {
        get { return (rewardPlayTweenPanel != null); }
    }

    /// <summary>
    /// マップ報酬を読み込む
    /// </summary>
    void LoadMapReward()
    {
        hxmRewardMgr.Load();
    }

    /// <summary>
    /// Enables the reward layer only when the condition check for this map index and map count
    /// returns Keep. Any other state leaves isReward false, and all event forwarding stays off.
    /// </summary>
    void CreateMapReward()
    {
        HxMConditionJudgeState state = hxmRewardMgr.SetCondition(mapIndex, stageInfo.mapCount);
        isReward = ( state == HxMConditionJudgeState.Keep );
    }

    /// <summary>
    /// MapClear is called whether or not the event is still active. Its result is shown only if
    /// IsHxMEvent still holds, meaning no Success or Failed has been shown yet.
    /// </summary>
    void ApplyMapReward()
    {
        HxMConditionJudgeState state = hxmRewardMgr.MapClear();
        if (IsHxMEvent)
        {
            SetHxMEvent(state);
        }
    }

    /// <summary>
    /// Forces a Failed panel, but only while the event is still active, so it cannot replace a
    /// result that was already shown.
    /// </summary>
    void FailedMapReward()
    {
        if( !IsHxMEvent )
        {
            return;
        }
        SetHxMEvent(HxMConditionJudgeState.Failed);
    }

    /// <summary>
    /// Together with SetMapReward, carries the reward manager's state as one int bit set, from
    /// ExportBits and back through ImportBits.
    /// </summary>
    int GetMapReward()
    {
        int rewards = hxmRewardMgr.ExportBits();
        return rewards;
    }

    void SetMapReward(int rewards)
    {
        hxmRewardMgr.ImportBits(rewards);
    }

    /// <summary>
    /// Returns 0 while the event is inactive, so callers cannot tell "no timer" from "zero left".
    /// </summary>
    int GetRewardTimer()
    {
        if( !IsHxMEvent )
        {
            return 0;
        }
        return hxmRewardMgr.GetLimitTimer();
    }

    void SetHxMEvent(HxMConditionJudgeState condition)
    {
        SetHxMEvent(condition, false);
    }

    /// <summary>
    /// Only Success and Failed do anything. Keep, or any other state, returns before isReward is
    /// touched, so the event stays active. The panel is placed at y 330 for in-play results and at
    /// 380 when isStartEvent is set, which only the deck check passes. Each result overwrites
    /// rewardPlayTweenPanel, and only Success plays the "level_up" sound.
    /// </summary>
    void SetHxMEvent(HxMConditionJudgeState condition, bool isStartEvent)
    {
        if ( condition != HxMConditionJudgeState.Success && condition != HxMConditionJudgeState.Failed)
        {
            return;
        }
        isReward = false;

        float y = !isStartEvent
            ? 330.0f
            : 380.0f;

        if (condition == HxMConditionJudgeState.Success)
        {
            rewardPlayTweenPanel = CreateTweenPanel(specialRewardSuccessPrefab, new Vector3(0.0f, y, 0.0f));
            go.PlaySe1Shot("level_up");
        }
        else if (condition == HxMConditionJudgeState.Failed)
        {
            rewardPlayTweenPanel = CreateTweenPanel(specialRewardFailedPrefab, new Vector3(0.0f, y, 0.0f));
        }
    }
    /// <summary>
    /// The character's attack event can be null, and then nothing is sent. Otherwise the manager's
    /// verdict on the attack goes straight to the result display.
    /// </summary>
    void SendEventAttack(Chara attackChara)
    {
        if (!IsHxMEvent)
        {
            return;
        }

        var ent = attackChara.CreateAttackEvent();
        if (ent != null)
        {
            SetHxMEvent(hxmRewardMgr.SetAttack(ent));
        }
        
    }

    //-----------------------------------------
    // スキルイベントを作って送る
    //-----------------------------------------
    void SendEventSkillAttack(Chara skillChara)
    {
        if (!IsHxMEvent)
        {
            return;
        }

        // CreateSkillDamageEvent can return null, and in that case no event is sent.
        var _event = skillChara.CreateSkillDamageEvent();
        if( _event != null )
        {
            SendHunterMission(_event);
        }
    }

  
    //-----------------------------------------
    // この攻撃に伴うダメージをイベントとして送る
    //-----------------------------------------
    void SendEventSkillAttack(Chara targetChara, int damage)
    {
        if (!IsHxMEvent)
        {
            return;
        }

        // Wraps one damage entry for the target in a list and builds a damage skill event with
        // null in place of a skill owner. This lets damage with no skill character still count.
        var list = new List<HunterMission.DataEvent>();
        list.Add(HunterMission.DataEvent.CreateDamage(new HunterMission.DataChara(targetChara), damage));
        var _event = HunterMission.SkillEvent.CreateDamage(null, list);
        SendHunterMission(_event);
    }

    //-----------------------------------------
    // 継続して固有状態異常を与えて送る
    //-----------------------------------------
    void SendEventSkillBadStatus(Chara skillChara, List<SkillTarget> skillTarget, SkillDisease skillDisease)
    {
        if (!IsHxMEvent)
        {
            return;
        }

        // Builds a condition event from the caster, its targets and the disease, and forwards it
        // without a null check.
        SendHunterMission(HunterMission.SkillEvent.CreateCondition(skillChara, skillTarget, skillDisease));
    }

    //-----------------------------------------
    // スキル使用回数増加
    //-----------------------------------------
    void SendEventSkillUse(Chara skillChara, List<SkillTarget> skillTarget)
    {
        if (!IsHxMEvent)
        {
            return;
        }

        // Counts skill uses through the UseSkillCount condition type. A null event is skipped.
        var _event = HunterMission.SkillEvent.Create(HxMType.UnitConditionType.UseSkillCount, skillChara, skillTarget);
        if (_event != null)
        {
            SendHunterMission(_event);
        }
    }

    //-----------------------------------------
    // 狩人クエのイベント送信
    //-----------------------------------------
    void SendHunterMission(HunterMission.SkillEvent _event)
    {
        // Every skill event goes through here: the manager's SetSkill verdict goes directly to
        // SetHxMEvent.
        SetHxMEvent(hxmRewardMgr.SetSkill(_event));
    }

    //-----------------------------------------
    // マップアイテムを取った
    //-----------------------------------------
    void SetEventGetMapItem()
    {
        if (!IsHxMEvent)
        {
            return;
        }
        SetHxMEvent(hxmRewardMgr.SetGetMapItem());
    }

    void SetEventDropDeck()
    {
        if (!IsHxMEvent)
        {
            return;
        }
        if( prevPhase == Phase.Deploy )
        {
            // 配置時はカウントしない
            return;
        }
        SetHxMEvent(hxmRewardMgr.SetDropDeck());
    }

    void SetEventDeadCharacter(Chara chara)
    {
        if (!IsHxMEvent)
        {
            return;
        }
        // The dead character is wrapped in a HunterMission.DataChara before it is passed to the
        // manager.
        SetHxMEvent(hxmRewardMgr.SetDeadCharacter(new HunterMission.DataChara(chara)));
    }

    void OnRewardTimerOver()
    {
        if (!IsHxMEvent)
        {
            return;
        }
        // Asks the manager for its verdict when the limit timer runs out. Usually that verdict is
        // Failed, which SetHxMEvent then displays.
        SetHxMEvent(hxmRewardMgr.OnLimitTimeOver());
    }

    void SendEventDeckCheck()
    {
        if (!IsHxMEvent)
        {
            return;
        }
        // VIP defenders are left out of the deck check list. The verdict is shown with
        // isStartEvent true, so its panel sits at y 380.
        var list = new List<Chara>();
        foreach (var d in defenders)
        {
            if(d.isVip)
            {
                continue;
            }
            list.Add(d);
        }

        SetHxMEvent(hxmRewardMgr.SetDeckCheck(
            HunterMission.DeckCheckEvent.Create(list))
            , isStartEvent: true);
    }

    /// <summary>
    /// Reads the dictionary directly, so a wIndex with no infinity wave throws
    /// KeyNotFoundException. StartWave checks ContainsKey first.
    /// </summary>
    bool IsInfinityFinished(int wIndex)
    {
        return infinityList[wIndex].isFinished;
    }
    void StartWave(int wStartIndex)
    {
        if (infinityList.ContainsKey(wStartIndex))
        {
            infinityList[wStartIndex].Start();
        }
    }
    /// <summary>
    /// Finish and Update are called on every loaded wave list, whether or not it has started.
    /// </summary>
    void FinishWaves()
    {
        foreach (var wave in infinityList.Values)
        {
            wave.Finish();
        }
    }
    void UpdateWaves()
    {
        foreach (var wave in infinityList.Values)
        {
            wave.Update();
        }
    }

    /// <summary>
    /// Coroutine that rebuilds the infinity-wave state. First it records every attackerSet index
    /// whose command is BeginInfinityCount or BeginInfinityFrame, together with that command. Then
    /// it loads each distinct enemy set once. Finally it builds one WaveListData per recorded
    /// index. The command is cast directly to WaveListData.WaveType, so the two enums must share
    /// numeric values.
    /// </summary>
    IEnumerator LoadWaveData()
    {
        infinityList.Clear();
        infinityEnemySets.Clear();      
        infinityAIPatterns.Clear();
        var enemySetIdList = new List<int>();
        var aiidList = new List<int>();

        var wIndexList = new List<int>();
        var commandList = new List<WaveInfo.Command>();
        var attackerCount = map.attackerSet.Count;
        for (var wIndex = 0; wIndex < attackerCount; ++wIndex)
        {
            WaveInfo.Command command = map.attackerSet[wIndex].GetCommand();
            if (command == WaveInfo.Command.BeginInfinityCount ||
                command == WaveInfo.Command.BeginInfinityFrame)
            {
                wIndexList.Add(wIndex);
                commandList.Add(command);
            }
        }
        // AI data is requested only for the wave that first brings in a given enemy set id. Later
        // waves that reuse the id skip the AI lookup, and among those that do load, aiidList
        // prevents loading the same aiid twice.
        for (var i = 0; i < wIndexList.Count; ++i)
        {
            var waveInfo = map.attackerSet[wIndexList[i]];
            var enemySetId = waveInfo.GetInfinityEnemySetId();
            if (!enemySetIdList.Contains(enemySetId))
            {
                enemySetIdList.Add(enemySetId);
                // Yielding on StartCoroutine waits for the load to finish, so the callback has
                // filled the cache before the next step. The enemySetIdList check keeps
                // Dictionary.Add from throwing on a duplicate key.
                yield return StartCoroutine(go.LoadEnemySetData(enemySetId, (enemySetData) =>
                {
                    // エネミーセットをキャッシュ
                    infinityEnemySets.Add(enemySetId, enemySetData);
                }));
                
                // AIPattern 取得
                var unit = go.GetUnit(waveInfo.id);
                if (!aiidList.Contains(unit.aiid))
                {
                    aiidList.Add(unit.aiid);
                    yield return StartCoroutine(go.LoadAIData(unit.aiid, (aiPatternList) =>
                    {
                        infinityAIPatterns.Add(unit.aiid, aiPatternList);
                    }));
                }
            }
        }
        for (var i = 0; i < wIndexList.Count; ++i)
        {
            var wIndex = wIndexList[i];
            var target = map.attackerSet[wIndex];
            var enemySetId = target.GetInfinityEnemySetId();
            // Indexing infinityEnemySets throws if the load callback never stored this enemy set
            // id.
            var newData = new Waves.WaveListData(infinityEnemySets[enemySetId].enemySet, (Waves.WaveListData.WaveType)commandList[i], target.GetInfinityCount());
            infinityList.Add(wIndex, newData);
        }
        yield return null;
    }

    /// <summary>
    /// Counts attackers that have isTarget and isLoop set and whose wStartKey matches. Both waiting
    /// (still entering) and active attackers are counted, so an infinity wave is seen as cleared
    /// only when neither list holds one.
    /// </summary>
    public int GetTargetAttackerCountInfinity(int wStartIndex)
    {
        int count = 0;
        foreach (Attacker attacker in waitAttackers)
        {
            if (attacker.isTarget && attacker.isLoop && attacker.wStartKey == wStartIndex)
            {
                count++;
            }
        }
        foreach (Attacker attacker in attackers)
        {
            if (attacker.isTarget && attacker.isLoop && attacker.wStartKey == wStartIndex)
            {
                count++;
            }
        }
        return count;
    }
    /// <summary>
    /// Runs one spawning step for each loaded infinity wave list, keyed by the attackerSet index
    /// that began it.
    /// </summary>
    void CreateAttackersFromWaveData()
    {
        foreach (var kvp in infinityList)
        {
            int wStartKey = kvp.Key;
            Waves.WaveListData waveData = kvp.Value;
            CreateAttackerFromWaveData(wStartKey, waveData);
        }
    }
    /// <summary>
    /// Advances one infinity wave list by one step. First it drops wait commands whose conditions
    /// are now met. Then, for each enter id, it either ticks a frame wait or spawns attackers at
    /// that id's enter positions. The three arrays taken from waveData are changed in place and
    /// keep their values between calls.
    /// </summary>
    void CreateAttackerFromWaveData(int wStartKey, Waves.WaveListData waveData)
    {
        if (!waveData.isEnabled)
        {
            return;
        }
        List<Wave> waveList = waveData.waveList;
        // An empty list means the current wave list is used up. The call moves to the next list if
        // one exists and spawns nothing this time.
        if (waveList.Count == 0)
        {
            if (waveData.HasNext())
            {
                waveData.Next();   
            }
          return;
        }
        int[] waveAttackerCount = waveData.waveAttackerCount;
        int[] attackerCreateCounts = waveData.attackerCreateCounts;
        int[] waveCreateCount = waveData.waveCreateCount;
        // A leading WaitDestroyAll is removed once no looping target attacker of this start key is
        // left. The flag makes the next successful spawn increase waveIndex.
        if (waveList[0].waveInfo.GetCommand() == WaveInfo.Command.WaitDestroyAll && GetTargetAttackerCountInfinity(wStartKey) == 0)
        {
            waveList.RemoveAt(0);
            waveData.isAfterWaitDestroyAll = true;
        }

        List<Wave> waitDestroyWaveList = new List<Wave>();

        int i;
        // WaitDestroyWave entries whose watched wave has no live attackers are collected first and
        // removed after the loop, so the index walk is not disturbed.
        for (i = 0; i < waveList.Count; i++)
        {
            if (waveList[i].waveInfo.GetCommand() == WaveInfo.Command.WaitDestroyWave &&
                waveAttackerCount[waveList[i].waveInfo.GetWaitDestroyWaveId()] == 0)
            {
                waitDestroyWaveList.Add(waveList[i]);
            }
        }

        foreach (Wave wave in waitDestroyWaveList)
        {
            waveList.Remove(wave);
        }

        // Enter ids run from 1 to attackerCreateCounts.Length. For each id, the first entry that
        // is a WaitDestroyAll, a WaitDestroyWave or has that enterId is chosen. A wait command
        // ahead of the others therefore blocks every id. For example, with [WaitDestroyAll,
        // A(enter 1)], j is 0 for each id and nothing spawns.
        for (i = 1; i <= attackerCreateCounts.Length; ++i)
        {
            int j;
            for (j = 0; j < waveList.Count; ++j)
            {
                if (waveList[j].waveInfo.GetCommand() == WaveInfo.Command.WaitDestroyAll ||
                    waveList[j].waveInfo.GetCommand() == WaveInfo.Command.WaitDestroyWave ||
                    waveList[j].waveInfo.enterId == i)
                {
                    break;
                }
            }
            if (j == waveList.Count) continue;

            Wave wave = waveList[j];
            WaveInfo waveInfo = wave.waveInfo;
            if (waveInfo.isCommand())
            {
                // A WaitFrame entry counts up once per call for its own enter id and is removed
                // when it reaches its wait. With a wait of 30, it is removed on the 30th call. No
                // attacker spawns in the meantime.
                if (waveInfo.GetCommand() == WaveInfo.Command.WaitFrame)
                {
                    if (++wave.frame >= waveInfo.GetWaitFrame()) waveList.RemoveAt(j);
                    continue;
                }
                else if (waveInfo.GetCommand() == WaveInfo.Command.WaitDestroyAll)
                {
                    continue;
                }
                else if (waveInfo.GetCommand() == WaveInfo.Command.WaitDestroyWave)
                {
                    continue;
                }
            }

            // Each enter position of this id is tried in turn, in shuffled order when
            // isShuffleEnter is set. One call can spawn several attackers for the same wave.
            List<IVector2> enterPositions = map.GetEnterPositions(i);
            if (isShuffleEnter) enterPositions.Shuffle();

            for (int p = 0; p < enterPositions.Count; ++p)
            {
                IVector2 enterPosition = enterPositions[p];
                // 侵入者の画像
                int imageId = go.GetUnit(waveInfo.id).imageId;
                // 大型化された画像があった場合は、その大きさを取得する
                IVector2 size = go.deformCharaInfos.ContainsKey(imageId)
                    ? go.deformCharaInfos[imageId].chipSize
                    : new IVector2(1, 1);

                // 出現位置変更の頭

                // 出現位置を変更するか
                bool isChangeEnter = true;
                // Keeps the unshifted edge tile so the enter effect can still be placed on the map
                // when the spawn point is moved off it.
                IVector2 tempBeforeEnterPosition = enterPosition;

                // Edge positions are tested in the order bottom, top, left, right and pushed
                // further out. Bottom moves 1 down, top moves size.y up, left moves size.x left
                // and right moves 1 right. This places an enlarged sprite fully outside the map.
                // For example, a 2x2 unit at (0, 5) becomes (-2, 5). Interior positions stay where
                // they are, and isChangeEnter is false.
                if (enterPosition.y <= 0)
                {
                    // 下
                    enterPosition.y -= 1;
                }
                else if (enterPosition.y >= 10)
                {
                    // 上
                    enterPosition.y += size.y;
                }
                else if (enterPosition.x <= 0)
                {
                    // 左
                    enterPosition.x -= size.x;
                }
                else if (enterPosition.x >= 10)
                {
                    // 右
                    enterPosition.x += 1;
                }
                else
                {
                    isChangeEnter = false;
                }

                // Every tile of the footprint is checked, going +w in x and -h in y from the
                // shifted position. Any wall, any active attacker or any waiting attacker within
                // screenMarginCenter of a tile cancels the spawn at this enter position only.
                bool isCreate = true;

                // マップの外箱
                for (int h = 0; h < size.y; h++)
                {
                    for (int w = 0; w < size.x; w++)
                    {
                        // 対象座標
                        IVector2 p2 = enterPosition + new IVector2(w, -h);
                        // 壁に完全に埋まっている座標なら生成しない
                        if (GetWall(p2) != null)
                        {
                            isCreate = false;
                            break;
                        }
                        // 動き出している侵入者(考慮なしのダミー)と重なっていたら生成しない
                        Attacker attacker = GetNearestAttacker(Map.ToPosition(p2), screenMarginCenter, -1, -1);
                        if (attacker != null)
                        {
                            isCreate = false;
                            break;
                        }
                        // エフェクト出現中(待機中)の侵入者と重なっていたら生成しない
                        Attacker attackerWait = GetNearestWaitAttacker(Map.ToPosition(p2), screenMarginCenter);
                        if (attackerWait != null)
                        {
                            isCreate = false;
                            break;
                        }
                    }

                    if (!isCreate) break;
                }

                // 出現位置変更の尻尾

                // 不適切な座標だったら生成しない
                if (!isCreate) continue;

                // restCount is decreased only for positions that passed the footprint check.
                waveList[j].restCount--;

                Attacker newAttacker = GameObjectExtension.Instantiate<Attacker>(attackerPrefab, charaRoot);
                newAttacker.wIndex = waveList[j].wIndex;
                newAttacker.wStartKey = wStartKey; 
                newAttacker.ChangePhase(Chara.Phase.Idle);
                newAttacker.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                newAttacker.mapPosition = Map.ToPosition(enterPosition);
                newAttacker.area = Attacker.GetArea(newAttacker.mapPosition);
                newAttacker.enterPosition = enterPosition;
                newAttacker.isSpecialScaled = true;
                if (waveInfo.way == (int)Dir8.Chara)
                {
                    if (enterPosition.x <= 0)
                    {
                        newAttacker.dir = Dir16.Right;
                    }
                    else if (enterPosition.x >= 10)
                    {
                        newAttacker.dir = Dir16.Left;
                    }
                    else if (enterPosition.y <= 0)
                    {
                        newAttacker.dir = Dir16.Down;
                    }
                    else if (enterPosition.y >= 10)
                    {
                        newAttacker.dir = Dir16.Up;
                    }
                    else
                    {
                        newAttacker.dir = Dir16.Down;
                    }
                }
                else
                {
                    newAttacker.dir = Dirf.WayToDir16(waveInfo.way);
                }
                newAttacker.isEnter = true;
                newAttacker.enemyType = waveInfo.GetEnemyType();
                newAttacker.charaType = waveInfo.id;
                if (this.isTreasureHunter)
                {
                    newAttacker.level = this.enemySeedLevel;
                }
                else
                {
                    newAttacker.level = waveInfo.level;
                }
                newAttacker.aiType = (Attacker.AiType)waveInfo.aiType;
                newAttacker.abilityLevel = newAttacker.unit.abilityCount;
                newAttacker.abilityAssists = AbilitySkillAssist.CreateAssists(newAttacker);
                newAttacker.ResetAssists();
                ApplyAttackerAssist(newAttacker);
                // A boss gets InitialHp multiplied by its wave's GetBossHp value. Every other
                // attacker keeps InitialHp. HP then starts full.
                newAttacker.maxHp = waveInfo.isBoss() ? newAttacker.InitialHp * waveInfo.GetBossHp() : newAttacker.InitialHp;
                newAttacker.hp = newAttacker.maxHp;
                newAttacker.stunHp = newAttacker.maxStunHp;
                newAttacker.SetAIPattern(GetAIPattern(newAttacker.AIID));
                newAttacker.SetAttackFrame();
                SetAttackerSkill(newAttacker);
                newAttacker.charaShadow = GameObjectExtension.Instantiate<CharaShadow>(charaShadowPrefab, shadowRoot);
                newAttacker.markers.Add(GameObjectExtension.Instantiate<Marker>(markerPrefab, markerRoot));
                newAttacker.markIcon = GameObjectExtension.Instantiate<MarkIcon>(markIconPrefab, markRoot);
                // The mark icon type is offset from the attacker type: type 1 gives icon value 6,
                // type 2 gives 7.
                newAttacker.markIcon.type = (MarkIcon.Type)(6 + (newAttacker.type - 1));
                // The aura and charge effects are created invisible with a random start frame.
                // isAutoRemove is set to false so they stay with the attacker instead of expiring.
                newAttacker.auraEffect = CreateCharaAnimEffect(newAttacker.mapPosition, (int)CharaAnimEffect.ID.Aura, new Color(0.0f, 0.0f, 0.0f, 0.0f), 15.0f);
                if (newAttacker.auraEffect)
                {
                    newAttacker.auraEffect.SetRandomFrame();
                    newAttacker.auraEffect.isAutoRemove = false;
                }
                newAttacker.chargeEffect = CreateCharaAnimEffect(newAttacker.mapPosition, (int)CharaAnimEffect.ID.SkillCharge, new Color(0.0f, 0.0f, 0.0f, 0.0f), 15.0f);
                if (newAttacker.chargeEffect)
                {
                    newAttacker.chargeEffect.SetRandomFrame();
                    newAttacker.chargeEffect.isAutoRemove = false;
                }
                newAttacker.hpBar = HpBar.Instantiate();
                newAttacker.attackBar = HpBar.Instantiate();
                // The second HpBar serves as the attack gauge. It is moved by
                // Chara.AttackBarPosition and tinted with Chara.AttackBarColor.
                newAttacker.attackBar.hpBarTexture.transform.localPosition += Chara.AttackBarPosition;
                newAttacker.attackBar.hpBarTexture.color = Chara.AttackBarColor;
                // A boss gets a new Boss-type icon, which replaces the type icon in markIcon.
                if (newAttacker.isBoss)
                {
                    newAttacker.markIcon = GameObjectExtension.Instantiate<MarkIcon>(markIconPrefab, markRoot);
                    newAttacker.markIcon.type = MarkIcon.Type.Boss;
                }
                newAttacker.skillEffectRestTime = GameObjectExtension.Instantiate<SkillEffectRestTime>(skillEffectRestTimePrefab, markRoot);
                // Live attackers per wave index are counted here. This count is what the
                // WaitDestroyWave check above compares to zero.
                waveAttackerCount[newAttacker.wIndex]++;
                
                
                int waitFrame = 0;

                // アニメのエンターエフェクト表示と壁の有無
                var enterAnimId = waveInfo.enterType == 1 ? CharaAnimEffect.ID.ENTER_SKY_B : CharaAnimEffect.ID.Enter;
                // Enter type 1 uses the ENTER_SKY_B effect with the "idle2" loop. Every other
                // enter type uses Enter with "idle".
                var enterAnimLoop = waveInfo.enterType == 1 ? "idle2" : "idle";

                // For an interior spawn the effect plays on the spawn tile. For a shifted spawn it
                // plays on the original edge tile, moved 32 units toward the map. In both cases
                // the attacker waits for the effect's lifeFrame before it appears.
                if (!isChangeEnter)
                {
                    CharaAnimEffect enterAnim = CreateCharaAnimEffect(Map.ToPosition(enterPosition), (int)enterAnimId, enterAnimLoop, 50f);
                    waitFrame = enterAnim.lifeFrame;
                }
                else
                {
                    Vector2 addPos = new Vector2(0, 0);
                    if (tempBeforeEnterPosition.y <= 0)
                    {
                        // 下
                        addPos = new Vector2(0, 32);
                    }
                    else if (tempBeforeEnterPosition.y >= 10)
                    {
                        // 上
                        addPos = new Vector2(0, -32);
                    }
                    else if (tempBeforeEnterPosition.x <= 0)
                    {
                        // 左
                        addPos = new Vector2(32, 0);
                    }
                    else if (tempBeforeEnterPosition.x >= 10)
                    {
                        // 右
                        addPos = new Vector2(-32, 0);
                    }
                    CharaAnimEffect enterAnim = CreateCharaAnimEffect(Map.ToPosition(tempBeforeEnterPosition) + addPos, (int)enterAnimId, enterAnimLoop, 50f);
                    waitFrame = enterAnim.lifeFrame;
                }


                newAttacker.enterID = waveInfo.enterId;
                newAttacker.isLoop = true;
                newAttacker.isInfinity = waveData.IsInfinity;
                newAttacker.waitFrame = waitFrame;
                newAttacker.isVisible = false;
                newAttacker.UpdatePosition();
                // New attackers start hidden in waitAttackers, not in attackers, until their
                // waitFrame has passed.
                waitAttackers.Add(newAttacker);

                if (newAttacker.isBoss)
                {
                    RequestBossCutIn();
                }

                // Only the first spawn after a cleared WaitDestroyAll increases waveIndex, because
                // the flag is reset here.
                if (waveData.isAfterWaitDestroyAll)
                {
                    waveData.isAfterWaitDestroyAll = false;
                    waveData.waveIndex++;
                }
                waveData.attackerCreateCount++;
                waveCreateCount[i - 1]++;

                // When this enter id's spawn count reaches the wave's GetCount, the wave is
                // removed, the counter resets and the position loop stops. With a count of 3 and
                // four enter positions, the third spawn removes the wave and the fourth position
                // is skipped.
                if (waveCreateCount[i - 1] == waveList[j].waveInfo.GetCount())
                {
                    waveList.RemoveAt(j);
                    waveCreateCount[i - 1] = 0;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// For each item saved in continueTemporary, looks for a live map item (not null, not Open or
    /// Disappear) with the same main type, type, item, value and start position. The saved item is
    /// recreated only when no such match exists, which restores items missing after a continue
    /// without duplicating the others.
    /// </summary>
    void RecoverMapItems()
    {
        if(continueTemporary == null)
        {
            return;
        }

        foreach (var item in continueTemporary.items)
        {
            bool isValid = false;
            foreach (var mapItem in mapItems)
            {
                if (mapItem == null)
                {
                    continue;
                }
                if (mapItem.stat == MapItem.Stat.Open || mapItem.stat == MapItem.Stat.Disappear)
                {
                    continue;
                }
                if (mapItem.mainType != item.mainType)
                {
                    continue;
                }

                if (mapItem.type != item.type)
                {
                    continue;
                }

                if (mapItem.item != item.item)
                {
                    continue;
                }

                if (mapItem.itemValue != item.itemValue)
                {
                    continue;
                }
                if (mapItem.mapStartPosition.x != item.position.x)
                {
                    continue;
                }
                if (mapItem.mapStartPosition.y != item.position.y)
                {
                    continue;
                }
                isValid = true;
                break;
            }
            if (!isValid)
            {
                mapItems.Add(CreateMapItem(item.mainType, item.type, item.item, item.itemValue, new Vector2(item.position.x, item.position.y)));
            }
        }
    }

    /// <summary>
    /// Continue data takes priority: when it exists, only its saved items are created and the map's
    /// own item list is skipped. Otherwise each map entry is optimized and then given a value by
    /// item kind: money for Money, selfHeal for the Self heals, allHeal for the All heals, and 0
    /// for any other kind.
    /// </summary>
    void CreateMapItems()
    {
        if (continueTemporary != null)
        {
            foreach (var item in continueTemporary.items)
            {
                mapItems.Add(CreateMapItem(item.mainType, item.type, item.item, item.itemValue, new Vector2(item.position.x, item.position.y)));
            }
            return;
        }

        foreach (MapItemInfo mapItemInfo in map.mapItemList)
        {
            int itemValue = 0;

            mapItemInfo.Optimize();

            MapItem.MainType mainType = mapItemInfo.mainType;
            MapItem.Type type = (MapItem.Type)mapItemInfo.type;
            MapItem.Item item = mapItemInfo.item;
            switch (item)
            {
                case MapItem.Item.Money:
                    itemValue = mapItemInfo.money;
                    break;
                case MapItem.Item.SelfHealRate:
                    itemValue = mapItemInfo.selfHeal;
                    break;
                case MapItem.Item.AllHealRate:
                    itemValue = mapItemInfo.allHeal;
                    break;
                case MapItem.Item.SelfHealAdd:
                    itemValue = mapItemInfo.selfHeal;
                    break;
                case MapItem.Item.AllHealAdd:
                    itemValue = mapItemInfo.allHeal;
                    break;
            }
            mapItems.Add(CreateMapItem(mainType, type, item, itemValue, new Vector2(mapItemInfo.x, mapItemInfo.y)));
        }
    }

    public void CreateAndAddMapItem(MapItemData mapItemData, Vector2 position)
    {
        mapItems.Add(CreateMapItem(mapItemData.dropMainType, mapItemData.dropSubType, mapItemData.dropItem, mapItemData.dropValue, position));
    }

    public void CreateAndAddMapItem(MapItem.MainType mainType, MapItem.Type type, MapItem.Item item, int itemValue, Vector2 position)
    {
        mapItems.Add(CreateMapItem(mainType, type, item, itemValue, position));
    }

    /// <summary>
    /// Every new item starts in Appear with statFrame 0. Its start position is stored separately
    /// from mapPosition so RecoverMapItems can match it later. effectFrame and vibrationFrame come
    /// from Rnd.Range(0, 60) and Rnd.Range(0, 65536), so items created together start from
    /// different values.
    /// </summary>
    MapItem CreateMapItem(MapItem.MainType mainType, MapItem.Type type, MapItem.Item item, int itemValue, Vector2 position)
    {
        MapItem newItem = GameObjectExtension.Instantiate<MapItem>(mapItemPrefab, charaRoot);
        newItem.mapPosition = position;
        newItem.mapStartPosition = position;
        newItem.mainType = mainType;
        newItem.type = type;
        newItem.item = item;
        newItem.itemValue = itemValue;
        newItem.stat = MapItem.Stat.Appear;
        newItem.statFrame = 0;
        newItem.effectFrame = Rnd.Range(0, 60);
        newItem.vibrationFrame = Rnd.Range(0, 65536);
        return newItem;
    }

    /// <summary>
    /// Uses circle overlap: a pickup happens when the center distance is below the sum of the
    /// radii. With radii 20 and 30 and a distance of 40, the item is picked up. Only items in
    /// Appear count, and GetMapItem moves them to Open, so each item is taken once.
    /// </summary>
    private void HitCheckMapItem(Defender defender)
    {
        foreach (MapItem mapItem in mapItems)
        {
            if (mapItem.stat != MapItem.Stat.Appear) continue;
            float distance = (mapItem.mapPosition - defender.mapPosition).magnitude;
            float radius = mapItem.radius + defender.radius;
            if (distance < radius)
            {
                GetMapItem(defender, mapItem);
            }
        }
    }

    /// <summary>
    /// The value is scaled by the picker's assistBoostItem and truncated. For example, 1.5 × 25 =
    /// 37.5 becomes 37. Money uses the unscaled itemValue. The main type chooses the effect. HealSP
    /// and HealAllSP restore SP. healDefense heals the map, treating Self and All alike, with Rate
    /// and Add as the two modes. healSummonFriend reacts only to the Add kinds. Every other main
    /// type gives money or HP. The All variants skip dead defenders.
    /// </summary>
    private void GetMapItem(Defender getDefender, MapItem mapItem)
    {
        mapItem.stat = MapItem.Stat.Open;
        mapItem.statFrame = 0;

        // アビリティ:アイテム取得量UP等
        float assistRate = getDefender.assistBoostItem;
        int itemValue = (int)(assistRate * mapItem.itemValue);

        if (mapItem.mainType == MapItem.MainType.HealSP || mapItem.mainType == MapItem.MainType.HealAllSP)
        {
            switch (mapItem.item)
            {
                case MapItem.Item.SelfHealRate:
                    HealDefenderSP(getDefender, itemValue);
                    break;
                case MapItem.Item.AllHealRate:
                    foreach (Defender defender in defenders)
                    {
                        if (!defender.isAlive) continue;
                        HealDefenderSP(defender, itemValue);
                    }
                    break;
                case MapItem.Item.SelfHealAdd:
                    HealDefenderAbsSP(getDefender, itemValue);
                    break;
                case MapItem.Item.AllHealAdd:
                    foreach (Defender defender in defenders)
                    {
                        if (!defender.isAlive) continue;
                        HealDefenderAbsSP(defender, itemValue);
                    }
                    break;
            }
        }
        else if (mapItem.mainType == MapItem.MainType.healDefense)
        {
            switch (mapItem.item)
            {
                case MapItem.Item.SelfHealRate:
                case MapItem.Item.AllHealRate:
                    HealMap(getDefender, itemValue);
                    break;
                case MapItem.Item.SelfHealAdd:
                case MapItem.Item.AllHealAdd:
                    HealMapAbs(getDefender, itemValue);
                    break;
            }
        }
        else if (mapItem.mainType == MapItem.MainType.healSummonFriend)
        {
            switch (mapItem.item)
            {
                case MapItem.Item.SelfHealAdd:
                case MapItem.Item.AllHealAdd:
                    HealSummonFriendAbs(getDefender, itemValue);
                    break;
            }
        }

        else
        {
            switch (mapItem.item)
            {
                case MapItem.Item.Money:
                    AddDropRing(mapItem.mapPosition + new Vector2(0.0f, -60.0f), mapItem.itemValue);
                    break;
                case MapItem.Item.SelfHealRate:
                    HealDefender(getDefender, itemValue);
                    break;
                case MapItem.Item.AllHealRate:
                    foreach (Defender defender in defenders)
                    {
                        if (!defender.isAlive) continue;
                        HealDefender(defender, itemValue);
                    }
                    break;
                case MapItem.Item.SelfHealAdd:
                    HealDefenderAbs(getDefender, itemValue);
                    break;
                case MapItem.Item.AllHealAdd:
                    foreach (Defender defender in defenders)
                    {
                        if (!defender.isAlive) continue;
                        HealDefenderAbs(defender, itemValue);
                    }
                    break;
            }
        }

        // Each pickup is also reported to the reward layer, which ignores it when the event is
        // inactive.
        SetEventGetMapItem();
    }

    /// <summary>
    /// Only marks every item as Disappear and restarts its frame. The objects are destroyed later,
    /// once FixedUpdateMapItems sees them finish.
    /// </summary>
    void DisappearMapItems()
    {
        foreach (MapItem mapItem in mapItems)
        {
            mapItem.stat = MapItem.Stat.Disappear;
            mapItem.statFrame = 0;
        }
    }

    /// <summary>
    /// Items whose OnFixedUpdate returns true are collected first and destroyed after the loop.
    /// Removing them from mapItems during the foreach would throw InvalidOperationException.
    /// </summary>
    void FixedUpdateMapItems()
    {
        List<MapItem> destroyItems = new List<MapItem>();

        foreach (MapItem mapItem in mapItems)
        {
            if (mapItem.OnFixedUpdate(this))
            {
                destroyItems.Add(mapItem);
            }
        }
        foreach (MapItem destroyItem in destroyItems)
        {
            DestroyObject(destroyItem.gameObject);
            mapItems.Remove(destroyItem);
        }
    }
}
