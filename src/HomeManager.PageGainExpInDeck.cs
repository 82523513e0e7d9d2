/*
 * Shows the deck's characters gaining experience after a mission, then hands off to the reward
 * page. Start lays out up to five pooled GainExpUnit slots for the non-null entries of
 * go.rewardOldDeck and begins loading each distinct character texture. Update then drives a phase
 * machine: Loading waits for every texture, Creating waits for each active unit to be set up,
 * Start pauses briefly, GainExp waits for every unit to finish, an optional limited-aura dialog
 * follows, and End waits for ClosePage. Destory waits for the window tween to stop, then tears
 * down the characters and transits to the reward page. phase and phaseTimer are shared by Update,
 * OnBack, CheckBack and ClosePage.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public partial class HomeManager
{
  public class PageGainExpInDeck : Home.PageBase
  {
    /// <summary>
    /// Horizontal spacing between unit slots, also used to centre the row in Start.
    /// </summary>
    private const float WIDTH_GAIN_EXP_UNIT = 120f;
    /// <summary>
    /// Seconds spent in the Start phase before every active unit begins gaining experience.
    /// </summary>
    private const float MAX_GAIN_EXP_WAIT = 0.5f;
    /// <summary>
    /// Size of the unit pool; deck entries at this index or beyond are never shown.
    /// </summary>
    private const int MAX_GAIN_EXP_UNITS = 5;

    enum Phase
    {
      None,             //!< なし
      Loading,          //!< 記録読込
      Creating,         //!< 生成中
      Start,            //!< 開始直前
      GainExp,          //!< 経験値獲得中
      End,              //!< 経験値獲得終了
      LimitedAuraResult,//!< 限定オーラ
      Destory,          //!< 破棄中
      Closed,           //!< 終了
    }
    /// <summary>
    /// Current step of the page; set only through ChangePhase, which also zeroes phaseTimer.
    /// </summary>
    private Phase phase;
    /// <summary>
    /// Seconds since the last ChangePhase, accumulated in Update only while the page is on.
    /// </summary>
    private float phaseTimer;

    /*** private変数 ***/
    private GainExpUnit[] units = new GainExpUnit[MAX_GAIN_EXP_UNITS]; //!< キャラクター
    private float delayLevelUpSe; //!< レベルアップSEが多重再生で音割れしないように

    enum ImageIdStatus
    {
      None,
      Loading,
      Loaded,
    }
    /// <summary>
    /// Load state per distinct character image id; duplicate ids in the deck share one entry and
    /// one texture load. Cleared in DestroyChara.
    /// </summary>
    private Dictionary<int, ImageIdStatus> dicImageId = new Dictionary<int, ImageIdStatus>();

    public PageGainExpInDeck(HomeManager hm, UnityEngine.Transform root)
      : base(hm, root)
    {
      // Builds the pool once with default x positions 80, 200, 320, 440 and 560; Start repositions
      // the shown slots each time the page opens.
      for (int i = 0; i < MAX_GAIN_EXP_UNITS; ++i)
      {
        units[i] = hm.InstantiateObject<GainExpUnit>(
          hm.mo.gainExpUnitPrefab,
          hm.mo.gainExpInDeckUnitAnchor,
          new UnityEngine.Vector3(80f + ((i % 5) * WIDTH_GAIN_EXP_UNIT), -550, -10f)
        );
      }
    }

    //遷移
    public override bool isOnTransitMode(TransitMode transitMode)
    {
      return transitMode == TransitMode.GainExpInDeck;
    }

    //メッセージ
    public override string GetMessage()
    {
      return go.homeStringList.GetString(HomeMissionEnum.ConfirmMissionClearReward);
    }

    //!< 開始
    public override void Start()
    {
      base.Start();

      // Clears characters and textures left from a previous showing before new ones are loaded.
      DestroyChara();

      StageInfo stageInfo = go.GetStageInfo(go.playerInfo.battleType, go.dungeonTypeIndex, go.dungeonIndex, go.stageIndex);

      // Hunter missions take the dungeon title from the hunter-mission table, with
      // dungeonTypeIndex cast to the mission type; other battles index the regular dungeon table.
      if (go.playerInfo.isHunterMission)
      {
        hm.mo.selectedDungeonLabel.text = go.hxmDungeonInfo.GetDungeonData((HunterMissionType)go.dungeonTypeIndex, go.dungeonIndex).title;
      }
      else
      {
        hm.mo.selectedDungeonLabel.text = go.dungeonInfo[go.dungeonTypeIndex][go.dungeonIndex].title;
      }
      hm.mo.selectedStageLabel.text = stageInfo.title;

      hm.mo.selectedAuraLabel.text = string.Empty;

      // The window and OK button start hidden; the window opens after Creating and the button
      // appears on reaching End.
      hm.mo.gainExpInDeckWindowTween.isOn = false;
      hm.mo.gainExpInDeckOkButtonCollider.SetActive(false);
      if (go.playerInfo.isHunterMission)
      {//獲得報酬数が進行度で違う場合はスキップ
        if (go.rewardResultMapIndex < stageInfo.mapCount)
        {
          ChangePhase(Phase.Closed);
          TransitToNextPage();
        }
      }

      // Packs the shown units to the front of the pool: count is the next free slot, so a null
      // deck entry leaves no gap. For a deck [A, null, B], units 0 and 1 show A and B.
      int count = 0;
      for (int i = 0; i < MAX_GAIN_EXP_UNITS; ++i)
      {
        units[i].SetActive(false);
        if (i >= go.rewardOldDeck.Length || go.rewardOldDeck[i] == null)
          continue;
        int imageId = go.GetDoubleCharacterUnit(go.rewardOldDeck[i]).imageId;
        if (!dicImageId.ContainsKey(imageId))
        {
          dicImageId.Add(imageId, ImageIdStatus.Loading);
        }
        units[count].SetActive(true);
        units[count].SetMemberInfo(go.rewardOldDeck[i]);
        count++;
      }

      // Starts one texture load per distinct image id; its callback marks the id Loaded, which the
      // Loading phase polls.
      foreach (var imageId in dicImageId.Keys)
      {
        hm.StartCoroutine(go.AddCharaTextureCorouitne(imageId, () =>
        {
          dicImageId[imageId] = ImageIdStatus.Loaded;
        }));
      }

      // Centres the row on x = 320, with the first slot at (640 - 120 * (count - 1)) / 2. With
      // three units this gives 200, 320 and 440.
      for (int i = 0; i < count; ++i)
      {
        units[i].transform.localPosition = new UnityEngine.Vector3
          (
            (640f - WIDTH_GAIN_EXP_UNIT * (count - 1)) / 2f + ((i % count) * WIDTH_GAIN_EXP_UNIT), -550f, -10f
          );
      }

      delayLevelUpSe = 0;

      // Update takes over from here, and the Loading phase creates characters once every image id
      // is Loaded.
      ChangePhase(Phase.Loading);
    }

    /// <summary>
    /// Coroutine that attaches an idle, down-facing character to one unit and hands it the
    /// experience to gain. The Creating phase waits until each active unit reports IsSetuped.
    /// </summary>
    private IEnumerator CreateChara(GainExpUnit unit, int gainExp)
    {
      int imageId = go.GetDoubleCharacterUnit(unit.GetMemberInfo()).imageId;

      //キャラ画像が読み込み終わるのまで少し待つ
      if (dicImageId[imageId] != ImageIdStatus.Loaded)
      {
        // Yields a single frame at most, not a loop; the Loading phase starts this coroutine only
        // after every id is Loaded.
        yield return null;
      }

      var attacker = GameObjectExtension.Instantiate<Attacker>(hm.attackerPrefab, unit.characterAnchor);
      attacker.ChangePhase(Chara.Phase.Idle);
      attacker.SetCharaType(unit.IsDoubleCharacterSub, unit.GetUnitId());
      attacker.dispDir = Dir16.Down;  //!< 表示方向
      attacker.SetIdleAnim(0);

      unit.Setup(gainExp, attacker);

      yield break;
    }

    /// <summary>
    /// Destroys the character of every pooled unit, unloads all character textures and forgets the
    /// image-id states, so the next Start reloads from scratch.
    /// </summary>
    private void DestroyChara()
    {
      foreach (var unit in units)
      {
        unit.Destroy();
      }
      go.UnloadCharaTextureAll();
      dicImageId.Clear();
    }

    //!< 毎フレーム
    public override void Update()
    {
      base.Update();

      if (!isAlivePanel) return;
      // On the frame the page turns off, hides the window and OK button.
      if (isOnChanged && !isOn)
      {
        hm.mo.gainExpInDeckWindowTween.isOn = false;
        hm.mo.gainExpInDeckOkButtonCollider.SetActive(false);
      }
      if (isOn)
      {

        // The limited-aura dialog root is shown only while in the LimitedAuraResult phase.
        SetActive(hm.mo.rootLimitedAuraDialog.gameObject, phase == Phase.LimitedAuraResult);

        // 毎フレーム
        phaseTimer += UnityEngine.Time.deltaTime;

        // Counts down the level-up SE throttle; PlayLevelUpSe plays again only once this reaches
        // zero or below.
        if (delayLevelUpSe > 0)
        {
          delayLevelUpSe -= UnityEngine.Time.deltaTime;
        }

        // The rank label and experience bar show the pre-reward rank. The bar is the old
        // experience divided by that rank's required experience, so 300 of 1200 gives 0.25.
        hm.rankLabel.text = go.rewardOldPlayerRank.ToString();
        hm.expHBar.value = (float)go.rewardOldPlayerExp / ((float)PlayerInfo.GetNeedExp(go.rewardOldPlayerRank));

        switch (phase)
        {
          case Phase.Loading:
            {

              // Waits until every requested texture is Loaded, then starts one CreateChara
              // coroutine per active unit, each with the stage's charaExp.
              bool isEnd = true;

              foreach (var imageId in dicImageId.Keys)
              {
                if (dicImageId[imageId] != ImageIdStatus.Loaded)
                {
                  isEnd = false;
                }
              }

              if (isEnd)
              {
                StageInfo stageInfo = go.GetStageInfo(go.playerInfo.battleType, go.dungeonTypeIndex, go.dungeonIndex, go.stageIndex);
                int gainExp = stageInfo.charaExp;

                for (int i = 0; i < units.Length; i++)
                {
                  if (units[i].IsActive())
                  {
                    hm.StartCoroutine(CreateChara(units[i], gainExp));
                  }
                }

                ChangePhase(Phase.Creating);
              }

              break;
            }
          case Phase.Creating:
            {
              // Stays here until each active unit is set up, then opens the window tween.
              bool isEnd = true;

              foreach (var unit in units)
              {
                if (unit.IsActive() && !unit.IsSetuped())
                {
                  isEnd = false;
                  break;
                }
              }

              if (isEnd)
              {
                hm.mo.gainExpInDeckWindowTween.isOn = true;
                ChangePhase(Phase.Start);
              }
            }
            break;

          case Phase.Start:
            // Pauses 0.5 seconds after the window opens before experience starts filling.
            if (phaseTimer >= MAX_GAIN_EXP_WAIT)
            {
              foreach (var unit in units)
              {
                if (unit.IsActive())
                {
                  unit.StartGainExp();
                }
              }
              ChangePhase(Phase.GainExp);
            }
            break;

          case Phase.GainExp:     //!< 経験値獲得中
            {
              bool isEnd = true;

              // When every active unit has finished, the OK button and End phase come either at
              // once or after the limited-aura dialog.
              foreach (var unit in units)
              {
                if (unit.IsActive() && !unit.IsEnd())
                {
                  isEnd = false;
                  break;
                }
              }

              if (isEnd)
              {
                System.Action changePhase = () =>
                      {
                        hm.mo.gainExpInDeckOkButtonCollider.SetActive(true);
                        ChangePhase(Phase.End);
                      };

                // Hunter missions and the tutorial skip the limited-aura dialog.
                bool isTutoral = TutorialController.isReady && TutorialController.instance.isTutorial;

                if (IsHunterMission || isTutoral)
                {
                  changePhase();
                }
                else
                {
                  ChangePhase(Phase.LimitedAuraResult);

                  // The dialog gets copies of the old deck and the gained points. Once set up it
                  // plays, and its completion callback runs changePhase.
                  hm.mo.limitedAuraDialog.SetInfo(
                    new List<MemberInfo>(go.rewardOldDeck),
                    new List<int>(go.rewardGetLpts),
                    () =>
                    {
                      hm.mo.limitedAuraDialog.Play(changePhase);
                    });

                }
              }
            }
            break;

          case Phase.End:         //!< 経験値獲得終了
            break;
          case Phase.LimitedAuraResult: break;        //!< 限定オーラ

          case Phase.Destory:     //!< 破棄中
            // Waits for the window's closing tween, started in ClosePage, to stop before tearing
            // down.
            if (!hm.mo.gainExpInDeckWindowTween.IsActive)
            {
              DestroyChara();
              TransitToNextPage();
              ChangePhase(Phase.Closed);
            }
            break;

          case Phase.Closed:      //!< 終了
            break;
        }
      }
    }

    //!< 前に戻る
    public void OnBack()
    {
      if (!CheckBack())
      {
        return;
      }
      // Back maps to the button for the current phase: skip during GainExp, OK at End, and enter
      // on the aura dialog.
      switch (phase)
      {
        case Phase.GainExp:    //!< 獲得経験値
          hm.OnPressGainExpInDeckSkip();
          break;

        case Phase.End:     //!< 終了
          hm.OnPressGainExpInDeckOk();
          break;
        case Phase.LimitedAuraResult:
          hm.mo.limitedAuraDialog.OnPressEnter();
          break;
      }
    }
    /// <summary>
    /// Back is accepted only in GainExp, End and LimitedAuraResult, matching the cases OnBack
    /// handles.
    /// </summary>
    public bool CheckBack()
    {
      switch (phase)
      {
        case Phase.GainExp:
        case Phase.End:
          return true;
        case Phase.LimitedAuraResult:
          return true;
      }
      return false;
    }

    /// <summary>
    /// フェーズを変更する
    /// </summary>
    /// <param name="phase">フェーズ</param>
    private void ChangePhase(Phase phase)
    {
      this.phase = phase;
      this.phaseTimer = 0;
    }

    /// <summary>
    /// Forwards a skip to each active unit; the GainExp phase then moves on once every active unit
    /// reports IsEnd.
    /// </summary>
    public void SkipGainExp()
    {
      foreach (GainExpUnit unit in units)
      {
        if (unit.IsActive())
        {
          unit.SkipGainExp();
        }
      }
    }

    /// <summary>
    /// Acts only in End, hiding the window and button and moving to Destory; calls in any other
    /// phase are ignored.
    /// </summary>
    public void ClosePage()
    {
      if (this.phase == Phase.End)
      {
        hm.mo.gainExpInDeckWindowTween.isOn = false;
        hm.mo.gainExpInDeckOkButtonCollider.SetActive(false);
        ChangePhase(Phase.Destory);
      }
    }

    /// <summary>
    /// Reward画面に遷移
    /// </summary>
    private void TransitToNextPage()
    {
      hm.TransitTo(TransitMode.Reward);
    }

    /// <summary>
    /// Plays the level-up SE and blocks replays for its length, so units levelling up together play
    /// it once. With a 1.2 s SE, a second call 0.5 s later is ignored.
    /// </summary>
    public void PlayLevelUpSe()
    {
      if (delayLevelUpSe <= 0)
      {
        delayLevelUpSe = go.SeLength("level_up");
        go.PlaySe("level_up");
      }
    }

    private bool IsHunterMission { get { return go.playerInfo.isHunterMission; } }
  }
}
