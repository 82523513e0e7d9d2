/*
 * Holds the phase list and helpers of the mission reward page. ChangePhase sets the current phase,
 * zeroes phaseTimer and runs that phase's entry action: opening windows or dialogs, starting bonus
 * tweens with their sound and percentage, resetting counting state, or playing rank-up and
 * first-clear effects. Bonus percentages accumulate through AddBonus and are counted up by
 * UpdateBonus. For hunter missions, a pool of item and unit icons is built once on hm.mo and
 * reused; each reward slot shows one icon of its pair and parks the other under a cache root.
 * OnBack and CheckBack map the back button to the current phase's button.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class HomeManager : CYSAREX.Singleton<HomeManager>
{
  public partial class PageMissionReward : Home.PageBase
  {
    public enum Phase
    {
      None,
      RewardJewel,
      Reward,
      BonusPerfect,
      BonusTime,
      BonusSkillFinish,
      Money,
      Exp,
      Rankup,
      Unit,
      UnitStartFlash,
      UnitEndFlash,
      UnitDetail,
      DrawGem,
      LilleGem,
      HxMRewardWindowReload,
      HxMReward,
      LimitedAuraResult
    }

    /// <summary>
    /// Builds the icon pool only while one of the two arrays is still null; after that the arrays
    /// on hm.mo are reused across showings. Each array gets REWARD_ICON_MAX_NUM instances under the
    /// cache root.
    /// </summary>
    private void CreateRewardIcons()
    {
      if (!IsCreateRewardIcons())
      {
        return;
      }
      if (hm.mo.hxmRewardItemIcons == null)
      {
        List<HunterMissionRewardItemIcon> iconList = new List<HunterMissionRewardItemIcon>();
        Transform trans = hm.mo.hxmRewardWindowIconCacheRoot;
        for (int i = 0; i < REWARD_ICON_MAX_NUM; i++)
        {
          GameObject obj = NGUITools.AddChild(trans.gameObject, hm.mo.hxmRewardItemIcon.gameObject);
          iconList.Add(obj.GetComponent<HunterMissionRewardItemIcon>());
        }
        hm.mo.hxmRewardItemIcons = iconList.ToArray();
      }
      if (hm.mo.hxmRewardUnitIcons == null)
      {
        List<HunterMissionRewardUnitIcon> iconList = new List<HunterMissionRewardUnitIcon>();
        Transform trans = hm.mo.hxmRewardWindowIconCacheRoot;
        for (int i = 0; i < REWARD_ICON_MAX_NUM; i++)
        {
          GameObject obj = NGUITools.AddChild(trans.gameObject, hm.mo.hxmRewardUnitIcon.gameObject);
          iconList.Add(obj.GetComponent<HunterMissionRewardUnitIcon>());
        }
        hm.mo.hxmRewardUnitIcons = iconList.ToArray();
      }
    }

    private bool IsCreateRewardIcons()
    {
      return hm.mo.hxmRewardItemIcons == null || hm.mo.hxmRewardUnitIcons == null;
    }

    /// <summary>
    /// Lays out the hunter-mission rewards. Slot i shows either its unit icon or its item icon
    /// under the visible root and parks the other under the cache root; slots beyond the reward
    /// count park both. Needs CreateRewardIcons to have filled both arrays, and the callback, if
    /// any, runs after layout.
    /// </summary>
    private void HxMRewardItemIconCreate(HunterMissionRewardItem reward, string condInfo, System.Action callback)
    {
      hm.mo.hxmRewardConditionInfoLabel.text = condInfo;

      List<RewardItemInfo> iconDataList = GetHxMRewards(reward);
      // Rewards beyond REWARD_ICON_MAX_NUM are not shown, and the clamp keeps the row centred on
      // the slots that are.
      int rewardCnt = Mathf.Clamp(iconDataList.Count, 0, REWARD_ICON_MAX_NUM);
      for (int i = 0; i < REWARD_ICON_MAX_NUM; i++)
      {
        if (iconDataList.Count <= i)
        {
          hm.mo.hxmRewardItemIcons[i].transform.parent = hm.mo.hxmRewardWindowIconCacheRoot;
          hm.mo.hxmRewardUnitIcons[i].transform.parent = hm.mo.hxmRewardWindowIconCacheRoot;
          continue;
        }
        var data = iconDataList[i];

        GameObject obj = null;
        if (data.Type == HxMType.RewardType.Unit)
        {
          hm.mo.hxmRewardItemIcons[i].transform.parent = hm.mo.hxmRewardWindowIconCacheRoot;
          hm.mo.hxmRewardUnitIcons[i].transform.parent = hm.mo.hxmRewardWindowIconRoot;
          hm.mo.hxmRewardUnitIcons[i].SetCharaType(false, data.Unit.unitId);
          hm.mo.hxmRewardUnitIcons[i].level = data.Unit.unitLv;
          obj = hm.mo.hxmRewardUnitIcons[i].gameObject;
        }
        else
        {
          hm.mo.hxmRewardUnitIcons[i].transform.parent = hm.mo.hxmRewardWindowIconCacheRoot;
          hm.mo.hxmRewardItemIcons[i].transform.parent = hm.mo.hxmRewardWindowIconRoot;
          hm.mo.hxmRewardItemIcons[i].SetIconData((int)data.Type, data.Value);
          obj = hm.mo.hxmRewardItemIcons[i].gameObject;
        }
        // Centres the row on x = 0 with 110 units between icons, so three rewards sit at -110, 0
        // and 110.
        obj.transform.localPosition = new Vector3((rewardCnt - 1) * -55 + i * 110, 0, 0);
      }
      if (callback != null) callback();
    }

    /// <summary>
    /// The order is fixed: each unit with a positive unitId comes first, then jewel, jenny, fp and
    /// the three gem kinds. Zero or negative amounts are left out, so an empty reward gives an
    /// empty list.
    /// </summary>
    private List<RewardItemInfo> GetHxMRewards(HunterMissionRewardItem reward)
    {
      List<RewardItemInfo> ret = new List<RewardItemInfo>();
      foreach (HunterMissionRewardItem.Unit rUnit in reward.rUnits)
      {
        if (rUnit.unitId > 0)
        {
          ret.Add(new RewardItemInfo(rUnit));
        }
      }
      if (reward.jewel > 0) ret.Add(new RewardItemInfo(HxMType.RewardType.Jewel, reward.jewel));
      if (reward.jenny > 0) ret.Add(new RewardItemInfo(HxMType.RewardType.Jenny, reward.jenny));
      if (reward.fp > 0) ret.Add(new RewardItemInfo(HxMType.RewardType.Fp, reward.fp));
      if (reward.gemNormal > 0) ret.Add(new RewardItemInfo(HxMType.RewardType.GemNormal, reward.gemNormal));
      if (reward.gemRare > 0) ret.Add(new RewardItemInfo(HxMType.RewardType.GemRare, reward.gemRare));
      if (reward.gemSpecial > 0) ret.Add(new RewardItemInfo(HxMType.RewardType.GemSpecial, reward.gemSpecial));
      return ret;
    }

    public void OnBack()
    {
      if (!CheckBack())
      {
        return;
      }
      // Each accepted phase forwards to the handler of the button visible in it; Money, Exp,
      // DrawGem and LilleGem all count as skipping.
      switch (phase)
      {
        case Phase.RewardJewel:   //!< 初回報酬のジュエル
          hm.OnPressRewardJewelOk();
          break;
        case Phase.Rankup:    //!< ランクアップ
          hm.OnPressRankupOk();
          break;
        case Phase.Money:
        case Phase.Exp:
        case Phase.DrawGem:
        case Phase.LilleGem:
          hm.OnPressRewardSkip();
          break;
        case Phase.HxMReward:
          //報酬獲得
          hm.OnPressHxMRewardOk();
          break;
        case Phase.LimitedAuraResult:
          hm.mo.limitedAuraDialog.OnPressEnter();
          break;
        // Of the remaining phases, only None, where the OK button is shown, closes through OK.
        default:
          if (phase == Phase.None)
          {
            hm.OnPressRewardOk();
            break;
          }
          break;
      }
    }

    /// <summary>
    /// The phases accepted here are the same nine that OnBack acts on. Reward, the three bonus
    /// phases, the four unit phases and the reload phase ignore back.
    /// </summary>
    public bool CheckBack()
    {
      switch (phase)
      {
        case Phase.None:
        case Phase.RewardJewel:   //!< 初回報酬のジュエル
        case Phase.Money:
        case Phase.Exp:
        case Phase.Rankup:    //!< ランクアップ
        case Phase.DrawGem:
        case Phase.LilleGem:
          return true;
        case Phase.HxMReward:
          return true;
        case Phase.LimitedAuraResult:
          return true;
      }
      return false;
    }

    /// <summary>
    /// Entry actions run on every call, even when the phase is unchanged; phases with an empty case
    /// only reset the timer.
    /// </summary>
    private void ChangePhase(Phase phase)
    {
      this.phase = phase;
      phaseTimer = 0f;

      switch (phase)
      {
        case Phase.RewardJewel:   //!< 初回報酬のジュエル
          EnableRewerdJewel(true);
          StartRewardJewel();
          break;

        case Phase.Reward:        //!< 報酬表示
          hm.mo.rewardWindowTween.isOn = true;
          break;

        // Each bonus phase plays its tween and sound only when that bonus was earned; otherwise
        // entering it changes nothing but the phase and timer.
        case Phase.BonusPerfect:  //!< パーフェクトクリア報酬
          if (go.battleBonusPerfect)
          {
            hm.mo.rewardPerfectTween.ResetStart();
            hm.mo.rewardPerfectTween.Reset();
            hm.mo.rewardPerfectTween.Play(true);
            go.PlaySe(SeName.add_mission);
            // A perfect clear raises only the money percentage, by maxDeleteCount. The time bonus
            // below raises only experience, and skill finish adds 10 to each.
            AddBonus(0, go.battleBonusPerfect ? maxDeleteCount : 0);
          }
          break;

        case Phase.BonusTime:     //!< 制限時間ボーナス
          if (go.battleBonusTime)
          {
            hm.mo.rewardTimeBounsTween.ResetStart();
            hm.mo.rewardTimeBounsTween.Reset();
            hm.mo.rewardTimeBounsTween.Play(true);
            go.PlaySe(SeName.add_mission);
            AddBonus(go.battleBonusTime ? maxDeleteCount : 0, 0);
          }
          break;

        case Phase.BonusSkillFinish:  //!< スキルフィニッシュ達成ボーナス
          if (go.battleBonusSkillFinish)
          {
            hm.mo.rewardSkillFinishTween.ResetStart();
            hm.mo.rewardSkillFinishTween.Reset();
            hm.mo.rewardSkillFinishTween.Play(true);
            go.PlaySe(SeName.add_mission);
            AddBonus(go.battleBonusSkillFinish ? 10 : 0, go.battleBonusSkillFinish ? 10 : 0);
          }
          break;

        // The counting phases clear the skip flag and their elapsed time so the count restarts.
        // LilleGem resets only the time and keeps any skip.
        case Phase.Money:   //!< お金獲得
          isRewardSkip = false;
          rewardTime = 0;
          break;

        case Phase.Exp: //!< 経験値獲得
          isRewardSkip = false;
          rewardTime = 0;
          break;

        case Phase.Rankup:        //!< ランクアップ
          EnableRankup(true);
          StartRankup();
          break;

        case Phase.Unit:
        case Phase.UnitStartFlash:
        case Phase.UnitEndFlash:
        case Phase.UnitDetail:
          break;
        case Phase.DrawGem:
          isRewardSkip = false;
          rewardTime = 0;
          // DrawGem re-enables the skip collider that SetCanTransit and the None phase disable.
          hm.mo.rewardSkipCollider.enabled = true;
          break;
        case Phase.LilleGem:
          rewardTime = 0;
          break;
        case Phase.HxMRewardWindowReload:
          break;
        case Phase.HxMReward:
          EnableHxMGetReward(true);
          break;

        // The dialog receives copies of the old deck and the gained points. When ready it plays,
        // and when it finishes the page enters None, which shows the OK button.
        case Phase.LimitedAuraResult:
          hm.mo.limitedAuraDialog.SetInfo(
            new List<MemberInfo>(go.rewardOldDeck),
            new List<int>(go.rewardGetLpts),
            () =>
            {
              hm.mo.limitedAuraDialog.Play(() =>
              {
                ChangePhase(Phase.None);
              });
            });
          break;

        // Final state: skipping is turned off and only the OK button remains.
        case Phase.None:
          hm.mo.rewardSkipCollider.enabled = false;
          hm.mo.rewardOkButtonCollider.SetActive(true);
          break;
      }
    }

    public bool IsUnitDetail()
    {
      return phase == Phase.UnitDetail;
    }

    /// <summary>
    /// Blocks input while transiting by disabling the dialog collider, the tabs and the skip
    /// collider.
    /// </summary>
    private void SetCanTransit()
    {
      hm.dialogCollider.enabled = false;
      hm.isTabEnabled = false;
      hm.mo.rewardSkipCollider.enabled = false;
    }

    /// <summary>
    /// Raises the target percentages and restarts the count-up from the values on screen. With exp
    /// shown at 10 after one bonus, AddBonus(10, 0) makes UpdateBonus count exp from 10 to 20 over
    /// 0.5 s.
    /// </summary>
    private void AddBonus(int bonusExp, int bonusMoney)
    {
      this.bonusExp += bonusExp;
      this.bonusMoney += bonusMoney;
      this.bonusExpFrom = this.bonusExpCurrent;
      this.bonusMoneyFrom = this.bonusMoneyCurrent;
      this.bonusTime = 0;
    }

    /// <summary>
    /// Advances the bonus count-up each call and returns true once bonusTime reaches
    /// MAX_BONUS_WAIT; a skip jumps straight to that time.
    /// </summary>
    private bool UpdateBonus()
    {
      float old = bonusTime;
      bonusTime += Time.deltaTime;
      if (isRewardSkip)
      {
        bonusTime = MAX_BONUS_WAIT;
      }

      // Labels update only while the previous time was under 0.5 s. The frame that crosses 0.5 s
      // still writes the final value at t = 1, and later frames leave the labels alone. A label is
      // never touched while its target is zero.
      if (old < 0.5f)
      {
        float t = Mathf.Clamp01(bonusTime / 0.5f);
        bonusExpCurrent = (int)Mathf.Lerp(bonusExpFrom, bonusExp, t);
        bonusMoneyCurrent = (int)Mathf.Lerp(bonusMoneyFrom, bonusMoney, t);

        if (bonusExp > 0)
          hm.mo.rewardExpBonusLabel.text = string.Format("{0}%UP!", bonusExpCurrent);
        if (bonusMoney > 0)
          hm.mo.rewardMoneyBonusLabel.text = string.Format("{0}%UP!", bonusMoneyCurrent);
      }

      return bonusTime >= MAX_BONUS_WAIT;
    }

    /// <summary>
    /// Sets the rank-up flag and drives the tween on the rank-up root from it.
    /// </summary>
    public void EnableRankup(bool enable)
    {
      rankupIsOn = enable;
      hm.mo.rootMissionRankup.GetComponent<Tween>().isOn = rankupIsOn;
    }

    /// <summary>
    /// While the reward window's tween reports active, the call is ignored and the flag keeps its
    /// old value.
    /// </summary>
    public void EnableHxMGetReward(bool enable)
    {
      if (hm.mo.hxmRewardWindowTween.IsActive)
      {
        return;
      }
      hxmGetRewardIsOn = enable;
      hm.mo.hxmRewardWindowTween.isOn = hxmGetRewardIsOn;
    }

    private void ResetSeDelay()
    {
      //すぐには鳴らさない
      delay = go.SeLength(SeName.get_exp) * LILLE_TIME;
    }

    /// <summary>
    /// Plays the level-up SE and applies reserved stamina. Then replaces any earlier rank-up effect
    /// with a fresh instance under the rank-up root, and fills the rank-up rows by comparing
    /// lastRank with go.rewardOldPlayerRank.
    /// </summary>
    private void StartRankup()
    {
      go.PlaySe("level_up");

      go.playerInfo.ApplyReservedStamina();

      if (rankupPrefab != null) UnityEngine.Object.Destroy(rankupPrefab);
      rankupPrefab = Object.Instantiate(hm.hunterRankUpPrefab) as GameObject;
      // The prefab's own local position is kept and added back after reparenting, together with
      // the root's position, the configured offset and 10 units along -z.
      var pos = rankupPrefab.transform.localPosition;
      CYSAREX.Utility.SetParentIdentity(hm.mo.rootMissionRankup.gameObject, rankupPrefab);
      rankupPrefab.transform.position = hm.homeAnchor.transform.position;
      rankupPrefab.transform.localPosition =
        rankupPrefab.transform.localPosition +
        hm.mo.rootMissionRankup.transform.localPosition + hm.mo.rankupEffectOffset + pos + Vector3.back * 10;

      int preRank = lastRank;
      int preAura = PlayerInfo.GetStamina(lastRank);
      int preCost = PlayerInfo.GetDeckCost(lastRank);

      // ランクアップなのでrewardOldPlayerRankランクの最大スタミナとコスト
      int curRank = go.rewardOldPlayerRank;
      int curAura = PlayerInfo.GetStamina(go.rewardOldPlayerRank);
      int curCost = PlayerInfo.GetDeckCost(go.rewardOldPlayerRank);

      int addAura = curAura - preAura;
      int addCost = curCost - preCost;
      // Rows are packed: rank always takes row 0, aura and cost follow only if they grew, and
      // leftover rows are reset. If only cost rose by 2, row 1 shows cost and every later row is
      // reset.
      int ct = 0;
      hm.mo.rankupCategory[ct].SetRank(preRank,curRank, 1);
      ct++;
      if (addAura > 0)
      {
        hm.mo.rankupCategory[ct].SetAura(preAura,curAura, addAura);
        ct++;
      }
      if (addCost > 0)
      {
        hm.mo.rankupCategory[ct].SetCost(preCost, curCost, addCost);
        ct++;
      }
      for (int i = ct; i < hm.mo.rankupCategory.Length; i++)
      {
        hm.mo.rankupCategory[i].Reset();
      }

    }

    /// <summary>
    /// Places the effect the same way as StartRankup, but under the first-clear root, then writes
    /// the jewel count into the localised JewelGet format.
    /// </summary>
    private void StartRewardJewel()
    {
      go.PlaySe("level_up");

      if (rewardJewelPrefab != null)
      {
        UnityEngine.Object.Destroy(rewardJewelPrefab);
      }

      rewardJewelPrefab = Object.Instantiate(hm.firstClearPrefab) as GameObject;
      var pos = rewardJewelPrefab.transform.localPosition;

      CYSAREX.Utility.SetParentIdentity(hm.mo.rootMissionRewardJewel.gameObject, rewardJewelPrefab);
      rewardJewelPrefab.transform.position = hm.homeAnchor.transform.position;
      rewardJewelPrefab.transform.localPosition =
        rewardJewelPrefab.transform.localPosition +
        hm.mo.rootMissionRewardJewel.transform.localPosition + hm.mo.rewardJewelEffectOffset + pos + Vector3.back * 10;

      hm.mo.rewardJewelLabel.text = string.Format(go.homeStringList.GetString(HomeMissionEnum.JewelGet), hm.go.rewardJewel);
    }

    /// <summary>
    /// Rarity 1 or lower plays the normal sound, 2 and 3 the rare sound, and 4 and above the
    /// special sound.
    /// </summary>
    private void PlaySeByRare(int rare)
    {
      if (rare <= 1)
      {
        go.PlaySe("get_character");
      }
      else if (rare <= 3)
      {
        go.PlaySe("get_rare_character");
      }
      else
      {
        go.PlaySe("get_special_character");
      }
    }

    public void OnPressUnit(MUnit unit)
    {
    }

    public void OnLongPressUnit()
    {
    }

    /// <summary>
    /// Sets the first-clear flag and drives the tween on its root from it.
    /// </summary>
    public void EnableRewerdJewel(bool enable)
    {
      this.rewardJewelIsOn = enable;
      hm.mo.rootMissionRewardJewel.GetComponent<Tween>().isOn = rewardJewelIsOn;
    }
  }
}
