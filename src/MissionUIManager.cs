/*
 * Manages the mission-selection screen of the home world map. It keeps a pool of
 * HMWorldMapSelectUI entries, tracks which mission is selected, and coordinates the stage manager,
 * page markers, condition buttons, level-select button and the navigator. Each frame it refreshes
 * the remaining-time label of the selected mission and, every 8 seconds, rotates the navigator's
 * campaign message. Messages are built by scanning active CampaignMission entries and counting
 * which of their target missions the player can currently reach. Selection state lives in
 * m_CurrentSelectedId, with INVALID_MISSON_ID meaning nothing is selected, and page-transition
 * methods reset it along with the date label.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// ミッション画面のUI管理クラス
/// </summary>
/// <description>
/// 「MissionSelectUI」で画面最下部を含む部分の表示を担当
/// </description>
public class MissionUIManager : CYSAREX.Singleton<MissionUIManager>
{
  #region Define
  /// <summary>
  /// 衝突判定の用途
  /// </summary>
  public enum CollideType
  {
    /// <summary>
    /// Tells which part of a select UI a collide entry measures: the mission icon or its campaign
    /// badge.
    /// </summary>
    Icon,
    Campaign,
  }

  /// <summary>
  /// クラス化してみるテスト
  /// </summary>
  private class CollideBase
  {
    /// <summary>
    /// 方向
    /// </summary>
    public enum CollideDirection
    {
      /// <summary>
      /// Per-axis direction flag; None is the value the subclass constructors start with.
      /// </summary>
      None,
      Plus,
      Minus
    }

    /// <summary>
    /// min and max hold an axis-aligned rectangle that subclasses fill in CalcRect. The base
    /// virtual methods are no-op defaults, so a subclass only overrides the parts it supports.
    /// </summary>
    protected int                 seqId;
    protected CollideType         collideType;
    protected HMWorldMapSelectUI  selectUI;
    protected Vector2             min;
    protected Vector2             max;
    protected CollideDirection    dirX;
    protected CollideDirection    dirY;

    public CollideBase()
    {
    }

    /// <summary>
    /// This constructor sets only the type and the UI; seqId stays 0 and both directions keep their
    /// default, None.
    /// </summary>
    public CollideBase(CollideType collideType, HMWorldMapSelectUI selectUI)
    {
      this.collideType  = collideType;
      this.selectUI     = selectUI;
    }

    public int SeqId
    {
      get { return seqId; }
    }
    
    public CollideType CollideType
    {
      get { return collideType; }
    }

    public Vector2 Min
    {
      get { return min; }
    }

    public Vector2 Max
    {
      get { return max; }
    }

    public CollideDirection DirX
    {
      get { return dirX; }
      set { dirX = value; }
    }

    public CollideDirection DirY
    {
      get { return dirY; }
      set { dirY = value; }
    }

    /// <summary>
    /// CalcRect must run before Min and Max are read, because the fields stay at zero until a
    /// subclass fills them.
    /// </summary>
    public virtual void CalcRect()
    {
    }

    public virtual void UpdateRect(Vector2 offset)
    {
    }

    public virtual Vector2 GetOffset()
    {
      return Vector2.zero;
    }

    public virtual void SetOffset(Vector2 offset)
    {
    }

    public virtual Vector3 GetCenter()
    {
      return Vector3.zero;
    }

    public virtual void MovePosition(Vector3 localPosition)
    {
    }
  };

  /// <summary>
  /// Collision entry for a select UI's campaign badge; its rectangle and center come from the badge
  /// values on HMWorldMapSelectUI.
  /// </summary>
  private class CollideCampaign : CollideBase
  {
    public CollideCampaign()
    {
    }

    public CollideCampaign(HMWorldMapSelectUI selectUI)
    {
      // The sequence id is copied when the entry is built, so a later change to selectUI.SeqId is
      // not reflected here.
      this.seqId        = selectUI.SeqId;
      this.collideType  = CollideType.Campaign;
      this.selectUI     = selectUI;
      this.dirX         = CollideDirection.None;
      this.dirY         = CollideDirection.None;
    }

    public override void CalcRect()
    {
      // Builds the rectangle from the badge's center and size. Example: center (10,20), width 40,
      // height 10 gives min (-10,15) and max (30,25).
      Vector3 center  = selectUI.CampaignCenter;
      float   w       = selectUI.CampaignWidth;
      float   h       = selectUI.CampaignHeight;

      min.x = center.x - w * 0.5f;
      max.x = center.x + w * 0.5f;
      min.y = center.y - h * 0.5f;
      max.y = center.y + h * 0.5f;
    }

    public override void UpdateRect(Vector2 offset)
    {
      // Unlike CalcRect, this collapses the rectangle to a single point at offset, with min equal
      // to max.
      min.x = offset.x;
      max.x = offset.x;
      min.y = offset.y;
      max.y = offset.y;
    }

    /// <summary>
    /// キャンペーンアイコンの中心座標を取得
    /// </summary>
    /// <returns>当たり判定計算用のワールド座標値</returns>
    public override Vector3 GetCenter()
    {
      return selectUI.CampaignCenter;
    }

    /// <summary>
    /// キャンペーンアイコンを移動させる
    /// </summary>
    /// <param name="localPosition">衝突判定用の座標値</param>
    public override void MovePosition(Vector3 localPosition)
    {
      // The cast to Vector2 drops z, so the UI is moved only in the x/y plane.
      selectUI.MovePosition((Vector2)localPosition);
    }
  };

  /// <summary>
  /// Collision entry for a mission icon; it does not override MovePosition, so moving it is a
  /// no-op.
  /// </summary>
  private class CollideIcon : CollideBase
  {
    public CollideIcon()
    {
    }

    public CollideIcon(HMWorldMapSelectUI selectUI)
    {
      this.seqId        = selectUI.SeqId;
      this.collideType  = CollideType.Icon;
      this.selectUI     = selectUI;
      this.dirX         = CollideDirection.None;
      this.dirY         = CollideDirection.None;
    }

    public override void CalcRect()
    {
      Vector3 center  = selectUI.IconCenter;
      float   w       = selectUI.IconWidth;
      float   h       = selectUI.IconHeight;

      min.x = center.x - w * 0.5f;
      max.x = center.x + w * 0.5f;
      min.y = center.y - h * 0.5f;
      max.y = center.y + h * 0.5f;
    }

    /// <summary>
    /// アイコンの中心座標を取得
    /// </summary>
    /// <returns>当たり判定計算用のワールド座標値</returns>
    public override Vector3 GetCenter()
    {
      return selectUI.IconCenter;
    }
  };

  /// <summary>
  /// 特典記載
  /// </summary>
  private class ExistMission
  {
    /// <summary>
    /// Result of GetExistMission: the title and remaining-time text of the first matching mission,
    /// and how many matching missions were found in total.
    /// </summary>
    public string missionName;
    public string campaignDate;
    public int    count;

    public ExistMission()
    {
    }

    public ExistMission(string missionName, string campaignDate, int count)
    {
      this.missionName    = missionName;
      this.campaignDate   = campaignDate;
      this.count          = count;
    }
  }
  #endregion  // Define

  #region Variables
  // 各Node名
  private const string PATH_MISSION_SELECTUI        = "Mission/MissionWorldMapSelectUI";

  // 大きさ情報
  private const int INVALID_MISSON_ID               = -1;
  /// <summary>
  /// Capacity passed to the select UI pool list in OnAwake.
  /// </summary>
  private const int MAX_DISP_MISSON                 = 15;

  // 衝突判定定義
  private const float COLLIDE_ADJUSTER              = 1.0f;
  /// <summary>
  /// Weights applied per axis when resolving overlaps, with x weighted at a quarter of y.
  /// </summary>
  private const float COLLIDE_COEFF_X               = 0.25f;
  private const float COLLIDE_COEFF_Y               = 1.0f;

  // メンバ変数
  [SerializeField]
  private HMWorldMapUIManager           m_WorldMapMgr;
  [SerializeField]
  private GameObject                    m_ObjectPool;

  [SerializeField]
  private GameObject                    m_MissionNode;
  [SerializeField]
  private GameObject                    m_MisssionWorldSelectUI;

  [SerializeField]
  private HomeNavigator                 m_Navigator;
  /// <summary>
  /// Seconds since the navigator text last changed; UpdateNavigator compares it with 8. The index
  /// selects which campaign sentence GetNavigatorText returns and persists between calls so the
  /// messages rotate.
  /// </summary>
  private float                         navigatorMessageTime      = 0f;
  private int                           navigatorMessageIndex     = 0;

  [SerializeField]
  private HMWorldMarkerManager          m_MarkerMgr;

  [SerializeField]
  private UISprite                      m_PlateBgSprite;

  /// <summary>
  /// End time of the selected mission, in TimeUtil's integer time units; 0 is written whenever the
  /// selection or page is cleared.
  /// </summary>
  private int                           m_EndDate;

  /// <summary>
  /// Indexed by dungeonTypeIndex in SetDungeonPlate, so only indices 0 to 3 are valid, and 0 and 1
  /// share the same sprite.
  /// </summary>
  private string[]                      m_PlateBgNames    = new string[]
  {
    "NormalMissionTitleBar",
    "NormalMissionTitleBar",
    "EventMissionTitleBar",
    "HardMissionTitleBar"
  };

  [SerializeField]
  private HMStageManager                m_StageManager;

  /// <summary>
  /// Pool of select UIs created in OnAwake; entries are taken with FindEntityPool and released by
  /// RemoveWorldMapSelector.
  /// </summary>
  private CYSAREX.DataObjectPoolList<HMWorldMapSelectUI> m_MissionWorldSelectUIList;

  [SerializeField]
  private MissionPlate                  m_MissionPlate;
  [SerializeField]
  private MissionConditionButtons       m_MissionConditionButtons;
  [SerializeField]
  private MissionUILevelSelectButton    m_MissionLevelSelectButton;

  /// <summary>
  /// Sequence id of the selected mission, or INVALID_MISSON_ID when none is selected;
  /// IsSelectedMission reads this.
  /// </summary>
  private int                           m_CurrentSelectedId       = INVALID_MISSON_ID;

  /// <summary>
  /// Collision entries for icon and badge placement; ResetCampaignPosition empties it.
  /// </summary>
  private List<CollideBase>             m_collideList             = new List<CollideBase>();
  #endregion // Variables

  /// <summary>
  /// 初期化
  /// </summary>
  protected override void OnAwake()
  {
    // The pool is built in the world map manager's object from PATH_MISSION_SELECTUI and holds up
    // to MAX_DISP_MISSON entries, so m_WorldMapMgr must be assigned before Awake.
    m_MissionWorldSelectUIList   = new CYSAREX.DataObjectPoolList<HMWorldMapSelectUI>(m_WorldMapMgr.gameObject, PATH_MISSION_SELECTUI, MAX_DISP_MISSON);
  }

  /// <summary>
  /// リリース時処理
  /// </summary>
  protected override void OnDestroyFunc()
  {
    // 処理なし
  }

  /// <summary>
  /// フレーム更新
  /// </summary>
  public void Update()
  {
    // 残り日数の更新
    UpdateEndDate();
    // ナビゲータの更新
    UpdateNavigator();
  }

  /// <summary>
  /// キャンペーンアイコンの配置判定をリセットする
  /// </summary>
  public void ResetCampaignPosition()
  {
    // Clearing the list discards every stored placement, so the next placement pass starts from no
    // known rectangles.
    m_collideList.Clear();
  }

  /// <summary>
  /// 終了日時を計算する
  /// </summary>
  void UpdateEndDate()
  {
    // Refreshes the label only while the end time has not passed; once now exceeds m_EndDate the
    // label keeps its last text.
    GlobalObject  globalobj   = GlobalObject.instance;
    int           now         = TimeUtil.GetNowTime();

    if (now <= m_EndDate)
    {
      // Each unit is truncated, and the largest non-zero unit wins. Example: 1.9 days shows 1 day,
      // while 0.5 days falls through to 12 hours.
      TimeSpan span = TimeUtil.GetDateTimeUTC(m_EndDate) - TimeUtil.GetDateTimeUTC(now);
      if ((int)span.TotalDays > 0)
      {
        m_StageManager.SetDateLabel(string.Format(globalobj.homeStringList.GetString(HomeMissionEnum.Button_RestDay), (int)span.TotalDays));
      }
      else if ((int)span.TotalHours > 0)
      {
        m_StageManager.SetDateLabel(string.Format(globalobj.homeStringList.GetString(HomeMissionEnum.Button_RestHour), (int)span.TotalHours));
      }
      else if ((int)span.TotalMinutes > 0)
      {
        m_StageManager.SetDateLabel(string.Format(globalobj.homeStringList.GetString(HomeMissionEnum.Button_RestMinute), (int)span.TotalMinutes));
      }
      else if ((int)span.TotalSeconds > 0)
      {
        m_StageManager.SetDateLabel(string.Format(globalobj.homeStringList.GetString(HomeMissionEnum.Button_RestSecond), (int)span.TotalSeconds));
      }
      else
      {
        // Reached when less than a second remains, including now equal to the end time.
        m_StageManager.SetDateLabel(string.Empty);
      }
    }
  }

  /// <summary>
  /// ナビゲータの表示
  /// </summary>
  void OnShowNavigator()
  {
    // The text is chosen before the panel shows, and the timer restarts so the first message stays
    // up a full 8 seconds.
    m_Navigator.SetText(GetNavigatorText());
    navigatorMessageTime = 0f;
    m_Navigator.OnShow();
  }

  /// <summary>
  /// ナビゲータの非表示
  /// </summary>
  void OnHideNavigator()
  {
    m_Navigator.OnHide();
  }

  /// <summary>
  /// ナビゲータ更新
  /// </summary>
  void UpdateNavigator()
  {
    // Time accumulates only while the navigator tween is idle, so the rotation pauses during panel
    // transitions.
    if (m_Navigator.tween != null)
    {
      if (m_Navigator.tween.IsActive == false)
      {
        navigatorMessageTime += Time.deltaTime;
        // Every 8 idle seconds the next campaign message is set and the balloon tweens in again
        // without re-showing the panel.
        if (navigatorMessageTime >= 8f)
        {
          navigatorMessageTime = 0f;
          m_Navigator.SetText(GetNavigatorText());
          m_Navigator.TweenInBalloon();
        }
      }
    }
  }

  /// <summary>
  /// ナビゲータテキスト取得
  /// </summary>
  string GetNavigatorText()
  {
    // Scans campaigns valid at the current time and groups them by bonus kind: aura down, exp up,
    // money up, drop up, half gem drop up, gem drop up and limit point up, each covering the
    // normal, special and hard variants. Each group keeps the total number of reachable target
    // missions plus the title and remaining time of the first one found. The result is either a
    // "nothing" text or one formatted sentence per active group, and each call returns the next
    // one in rotation.
    bool    isNormalMission         = false;
    bool    isSpecialMission        = false;
    bool    isMoney                 = false;
    bool    isDrop                  = false;
    bool    isHalfGem               = false;
    bool    isGem                   = false;
    bool    isLimit                 = false;

    int     normalMissionCount      = 0;
    int     specialMissionCount     = 0;
    int     moneyCount              = 0;
    int     dropCount               = 0;
    int     halfGemCount            = 0;
    int     gemCount                = 0;
    int     limitCount              = 0;

    string  normalMissionText       = string.Empty;
    string  specialMissionText      = string.Empty;
    string  moneyText               = string.Empty;
    string  dropText                = string.Empty;
    string  halfGemText             = string.Empty;
    string  gemText                 = string.Empty;
    string  limitText               = string.Empty;

    string  normalMissionDate       = string.Empty;
    string  specialMissionDate      = string.Empty;
    string  moneyDate               = string.Empty;
    string  dropDate                = string.Empty;
    string  halfGemDate             = string.Empty;
    string  gemDate                 = string.Empty;
    string  limitDate               = string.Empty;

    // 現在日時
    int nowDate = TimeUtil.GetNowTime();

    // ゲーム内キャンペーン情報
    foreach (CampaignMission campaign in GlobalObject.instance.campaignMission)
    {
      // IsValid filters by the current time before any mission lookup; GetExistMission then checks
      // the campaign's start and end dates again.
      if (campaign.IsValid(nowDate) == false)
      {
        continue;
      }

      switch (campaign.extrasId)
      {
      case CampaignExtrasId.NormalMissionAuraDown:
      case CampaignExtrasId.SpecialMissionAuraDown:
      case CampaignExtrasId.HardMissionAuraDown:
      {
        // The title and date are taken while the group's count is still 0, so a campaign that
        // matches no missions can be overwritten by the next campaign in the same group; in effect
        // the text comes from the first campaign with a match.
        ExistMission  missionData   = GetExistMission(campaign, nowDate);
        if (normalMissionCount == 0)
        {
          normalMissionText = missionData.missionName;
          normalMissionDate = missionData.campaignDate;
        }

        // A campaign that matches no reachable missions leaves its group inactive.
        int           temp          = missionData.count;
        if (temp > 0)
        {
          isNormalMission   = true;
          normalMissionCount += temp;
        }
      }
        break;
      case CampaignExtrasId.NormalMissionExpUp:
      case CampaignExtrasId.SpecialMissionExpUp:
      case CampaignExtrasId.HardMissionExpUp:
      {
        ExistMission  missionData   = GetExistMission(campaign, nowDate);
        if (specialMissionCount == 0)
        {
          specialMissionText = missionData.missionName;
          specialMissionDate = missionData.campaignDate;
        }

        int           temp          = missionData.count;
        if (temp > 0)
        {
          isSpecialMission  = true;
          specialMissionCount += temp;
        }
      }
        break;
      case CampaignExtrasId.NormalMissionMoneyUp:
      case CampaignExtrasId.SpecialMissionMoneyUp:
      case CampaignExtrasId.HardMissionMoneyUp:
      {
        ExistMission  missionData   = GetExistMission(campaign, nowDate);
        if (moneyCount == 0)
        {
          moneyText = missionData.missionName;
          moneyDate = missionData.campaignDate;
        }

        int           temp          = missionData.count;
        if (temp > 0)
        {
          isMoney           = true;
          moneyCount += temp;
        }
      }
        break;
      case CampaignExtrasId.NormalMissionDropUp:
      case CampaignExtrasId.SpecialMissionDropUp:
      case CampaignExtrasId.HardMissionDropUp:
      {
        ExistMission  missionData   = GetExistMission(campaign, nowDate);
        if (dropCount == 0)
        {
          dropText = missionData.missionName;
          dropDate = missionData.campaignDate;
        }

        int           temp          = missionData.count;
        if (temp > 0)
        {
          isDrop            = true;
          dropCount += temp;
        }
      }
        break;
      case CampaignExtrasId.NormalMissionGemDropHalfUp:
      case CampaignExtrasId.SpecialMissionGemDropHalfUp:
      case CampaignExtrasId.HardMissionGemDropHalfUp:
      {
        ExistMission  missionData   = GetExistMission(campaign, nowDate);
        if (halfGemCount == 0)
        {
          halfGemText = missionData.missionName;
          halfGemDate = missionData.campaignDate;
        }

        int           temp          = missionData.count;
        if (temp > 0)
        {
          isHalfGem         = true;
          halfGemCount += temp;
        }
      }
        break;
      case CampaignExtrasId.NormalMissionGemDropUp:
      case CampaignExtrasId.SpecialMissionGemDropUp:
      case CampaignExtrasId.HardMissionGemDropUp:
      {
        ExistMission  missionData   = GetExistMission(campaign, nowDate);
        if (gemCount == 0)
        {
          gemText = missionData.missionName;
          gemDate = missionData.campaignDate;
        }

        int           temp          = missionData.count;
        if (temp > 0)
        {
          isGem             = true;
          gemCount += temp;
        }
      }
        break;
      case CampaignExtrasId.NMissionLimitPointUp:
      case CampaignExtrasId.SpMissionLimitPointUp:
      case CampaignExtrasId.HMissionLimitPointUp:
      {
        ExistMission  missionData   = GetExistMission(campaign, nowDate);
        if (limitCount == 0)
        {
          limitText = missionData.missionName;
          limitDate = missionData.campaignDate;
        }

        int           temp          = missionData.count;
        if (temp > 0)
        {
          isLimit           = true;
          limitCount += temp;
        }
      }
        break;
      default:
        break;
      }
    }

    // キャンペーン情報がない場合
    if (!isNormalMission && !isSpecialMission && !isMoney && !isDrop && !isHalfGem && !isGem && !isLimit)
    {
      // Returned whenever no group found a reachable mission, including when campaignMission has
      // no valid entries.
      return MissionStringWrapper.GetString(MissionStringWrapper.TEXT_ID.Mission_Campaign_Nothing);
    }

    List<string> navigatorTexts = new List<string>();

    // 表示する文章を作る
    if (isNormalMission)
    {
      // Format arguments are the mission title, a plural suffix used only when more than one
      // mission matched (for example a count of 3 adds it, 1 does not), and the remaining-time
      // text.
      string navigatorText = string.Format(MissionStringWrapper.GetString(MissionStringWrapper.TEXT_ID.Mission_Campaign_AuraDown),
                                           normalMissionText,
                                          (normalMissionCount <= 1) ? string.Empty : MissionStringWrapper.GetString(MissionStringWrapper.TEXT_ID.Mission_Campaign_Plural),
                                           normalMissionDate);

      navigatorTexts.Add(navigatorText);
    }
    if (isSpecialMission)
    {
      string navigatorText = string.Format(MissionStringWrapper.GetString(MissionStringWrapper.TEXT_ID.Mission_Campaign_ExpUp),
                                           specialMissionText,
                                          (specialMissionCount <= 1) ? string.Empty : MissionStringWrapper.GetString(MissionStringWrapper.TEXT_ID.Mission_Campaign_Plural),
                                           specialMissionDate);

      navigatorTexts.Add(navigatorText);
    }
    if (isMoney)
    {
      string navigatorText = string.Format(MissionStringWrapper.GetString(MissionStringWrapper.TEXT_ID.Mission_Campaign_MoneyUp),
                                           moneyText,
                                          (moneyCount <= 1) ? string.Empty : MissionStringWrapper.GetString(MissionStringWrapper.TEXT_ID.Mission_Campaign_Plural),
                                           moneyDate);

      navigatorTexts.Add(navigatorText);
    }
    if (isDrop)
    {
      string navigatorText = string.Format(MissionStringWrapper.GetString(MissionStringWrapper.TEXT_ID.Mission_Campaign_DropUp),
                                           dropText,
                                          (dropCount <= 1) ? string.Empty : MissionStringWrapper.GetString(MissionStringWrapper.TEXT_ID.Mission_Campaign_Plural),
                                           dropDate);

      navigatorTexts.Add(navigatorText);
    }
    if (isHalfGem)
    {
      string navigatorText = string.Format(MissionStringWrapper.GetString(MissionStringWrapper.TEXT_ID.Mission_Campaign_GemDropHalfUp),
                                           halfGemText,
                                          (halfGemCount <= 1) ? string.Empty : MissionStringWrapper.GetString(MissionStringWrapper.TEXT_ID.Mission_Campaign_Plural),
                                           halfGemDate);

      navigatorTexts.Add(navigatorText);
    }
    if (isGem)
    {
      string navigatorText = string.Format(MissionStringWrapper.GetString(MissionStringWrapper.TEXT_ID.Mission_Campaign_GemDropUp),
                                           gemText,
                                          (gemCount <= 1) ? string.Empty : MissionStringWrapper.GetString(MissionStringWrapper.TEXT_ID.Mission_Campaign_Plural),
                                           gemDate);

      navigatorTexts.Add(navigatorText);
    }
    if (isLimit)
    {
      string navigatorText = string.Format(MissionStringWrapper.GetString(MissionStringWrapper.TEXT_ID.Mission_Campaign_LimitPUp),
                                           limitText,
                                          (limitCount <= 1) ? string.Empty : MissionStringWrapper.GetString(MissionStringWrapper.TEXT_ID.Mission_Campaign_Plural),
                                           limitDate);

      navigatorTexts.Add(navigatorText);
    }

    // 文章数の保険
    // ありえないけど
    if (++navigatorMessageIndex >= navigatorTexts.Count)
    {
      navigatorMessageIndex = 0;
    }

    // The index is advanced before it is used and wraps to 0 at the count. Example: with three
    // sentences and the index starting at 0, calls return sentences 1, 2, 0, 1 and so on; with one
    // sentence every call returns index 0.
    return navigatorTexts[navigatorMessageIndex];
  }

  /// <summary>
  /// キャンペーン対象のミッションか判定して値を取得する
  /// </summary>
  ExistMission GetExistMission(CampaignMission campaign, int nowDate)
  {
    // Counts the campaign's target missions that the player can reach, in the order normal,
    // special, then hard, and records the title and remaining time of the first match only.
    // Returns empty strings and a count of 0 when the current time lies outside the campaign's
    // start and end dates.
    string  missionText = string.Empty;
    string  missionDate = string.Empty;
    int     missionCount = 0;
    
    // キャンペーン適用判定
    if (nowDate >= campaign.startDate && nowDate <= campaign.endDate)
    {
      GlobalObject  globalobj = GlobalObject.instance;
      MissionInfo   missionInfo = globalobj.missionInfo;
      // The remaining time runs to the campaign's end, not the mission's, and is the same for
      // every match.
      TimeSpan      end             = TimeUtil.GetDateTimeUTC(campaign.endDate) - TimeUtil.GetDateTimeUTC(nowDate);

      // 通常ミッション
      int normalMission = (missionInfo.normalDungeonCurrent.clear != 0) ? missionInfo.normalDungeonNext.dungeonId : missionInfo.normalDungeonCurrent.dungeonId;
      // The reachable limit is the next dungeon's id when the current normal dungeon is cleared,
      // otherwise the current dungeon's id. Example: current id 5 cleared and next id 6 means ids
      // 0 to 6 count; negative ids are skipped.
      foreach (int missionId in campaign.missionNormalIndices)
      {
        if (missionId >= 0 && missionId <= normalMission)
        {
          if (missionCount == 0)
          {
            // The mission id is used directly as an index into the normal dungeon list.
            List<DungeonData> missions    = GlobalObject.instance.dungeonInfo[(int)DungeonInfo.Type.Normal].dungeonList;
            missionText   = missions[missionId].title;
            missionDate   = GetDateFromTimeSpan(end);
          }
          ++missionCount;
        }
      }

      // 特別ミッション
      {
        // Collects the distinct special dungeon ids whose open window contains the current time; a
        // campaign's special targets count only if they appear in this list.
        List<int>   userOpenMission = new List<int>();
        foreach (MissionInfo.DungeonStage open in missionInfo.specialDungeon)
        {
          if (nowDate >= open.openDate && nowDate <= open.closeDate && !userOpenMission.Contains(open.dungeonId))
          {
            userOpenMission.Add(open.dungeonId);
          }
        }

        foreach (int missionId in campaign.missionSpecialIndices)
        {
          if (userOpenMission.Contains(missionId))
          {
            if (missionCount == 0)
            {
              List<DungeonData> missions    = GlobalObject.instance.dungeonInfo[(int)DungeonInfo.Type.Events].dungeonList;
              missionText   = missions[missionId].title;
              missionDate   = GetDateFromTimeSpan(end);
            }
            ++missionCount;
          }
        }
      }

      // ハードミッション
      if (globalobj.dungeonInfo.IsOpen(DungeonInfo.Type.Hard) && missionInfo.IsOpen(DungeonInfo.Type.Hard))
      {
        // Hard targets are considered only when both the dungeon data and the player's mission
        // info report hard as open, and they use the same cleared-means-next rule as normal
        // missions.
        int missionHard = (missionInfo.hardDungeonCurrent.clear != 0) ? missionInfo.hardDungeonNext.dungeonId : missionInfo.hardDungeonCurrent.dungeonId;
        List<DungeonData> missions = globalobj.dungeonInfo[(int)DungeonInfo.Type.Hard].dungeonList;
        foreach (int missionId in campaign.missionHardIndices)
        {
          // Ids beyond the hard list are skipped before indexing, which the normal and special
          // loops do not check.
          if (missions.Count <= missionId)
          {
            continue;    // ないかもね
          }
          if (missionId >= 0 && missionId <= missionHard)
          {
            if (missionCount == 0)
            {
              missionText = missions[missionId].title;
              missionDate = GetDateFromTimeSpan(end);
            }
            ++missionCount;
          }
        }
      }
    }

    // A count of 0 marks the campaign as not applicable for this player.
    return new ExistMission(missionText, missionDate, missionCount);
  }

  /// <summary>
  /// Formats a remaining time using its largest non-zero whole unit, as in UpdateEndDate, and
  /// returns an empty string when less than one second remains or the span is negative.
  /// </summary>
  string GetDateFromTimeSpan(TimeSpan span)
  {
    GlobalObject globalobj = GlobalObject.instance;
    if ((int)span.TotalDays > 0)
    {
      return string.Format(globalobj.homeStringList.GetString(HomeMissionEnum.Button_RestDay), (int)span.TotalDays);
    }
    else if ((int)span.TotalHours > 0)
    {
      return string.Format(globalobj.homeStringList.GetString(HomeMissionEnum.Button_RestHour), (int)span.TotalHours);
    }
    else if ((int)span.TotalMinutes > 0)
    {
      return string.Format(globalobj.homeStringList.GetString(HomeMissionEnum.Button_RestMinute), (int)span.TotalMinutes);
    }
    else if ((int)span.TotalSeconds > 0)
    {
      return string.Format(globalobj.homeStringList.GetString(HomeMissionEnum.Button_RestSecond), (int)span.TotalSeconds);
    }

    return string.Empty;
  }

  /// <summary>
  /// ミッションページに遷移し始める時の処理
  /// </summary>
  public void StartMissionPage()
  {
    // Entering the mission page brings up the navigator and hides the stage board.
    OnShowNavigator();
    m_StageManager.OnHide();
  }

  /// <summary>
  /// ステージ選択ページに遷移し始める時の処理
  /// </summary>
  public void StartStagePage()
  {
    m_MarkerMgr.OnShow();
  }

  /// <summary>
  /// ミッションページに復帰し始める時の処理
  /// </summary>
  public void ResumeMissionPage()
  {
    OnShowNavigator();
    m_StageManager.OnHide();
  }

  /// <summary>
  /// ステージ選択ページに復帰し始める時の処理
  /// </summary>
  public void ResumeStagePage()
  {
    // Returning to stage selection hides the navigator instead of showing it.
    OnHideNavigator();
    m_StageManager.OnHide();
  }

  /// <summary>
  /// Is disable missionUIManager if the mission page closes.
  /// </summary>
  void OnDisable()
  {
    // Releases every pooled select UI and clears the selection, so the next time the screen is
    // enabled the pool starts empty.
    ResetMissionSelect();
    m_CurrentSelectedId = INVALID_MISSON_ID;
    m_WorldMapMgr.HideSelectCursor();
  }

  /// <summary>
  /// ステージボード非表示
  /// </summary>
  public void ResetStageBoard()
  {
    // do nothing.
  }

  /// <summary>
  /// ステージボードを表示
  /// </summary>
  public void OnShowStageBoard(int index)
  {
    // The stage button is selected before the board shows, so it opens with that stage active.
    m_StageManager.SelectStageButton(index);
    m_StageManager.OnShow();
  }

  /// <summary>
  /// ミッション選択解除
  /// </summary>
  public void OnUnSelectMission()
  {
    // Undoes the selected entry's highlight tween, then clears the selection, the end time and the
    // date label; with m_EndDate at 0, UpdateEndDate stops rewriting the label.
    if (m_CurrentSelectedId != INVALID_MISSON_ID)
    {
      m_MissionWorldSelectUIList.FindSeqId(m_CurrentSelectedId).UnSelectTween();
    }

    m_CurrentSelectedId   = INVALID_MISSON_ID;
    m_StageManager.SetDateLabel(string.Empty);
    m_EndDate             = 0;

    m_MissionConditionButtons.OnHide();
    OnShowNavigator();
    m_StageManager.OnHide();
    m_WorldMapMgr.HideSelectCursor();
  }

  /// <summary>
  /// ミッション選択 (OnUnSelectMission の逆)。選んだUIを強調してカーソルを付け、条件ボタンを出して終了日時を表示する
  /// </summary>
  /// <param name="seqId">選んだミッションのシーケンスID</param>
  /// <param name="closeDate">終了日時 (UTC)</param>
  public void OnSelectMission(int seqId, int closeDate)
  {
    // A previous selection is released first so only one entry stays highlighted.
    if (m_CurrentSelectedId != INVALID_MISSON_ID && m_CurrentSelectedId != seqId)
    {
      // FindSeqId may return null here, for example after the pool was released, and that case is
      // skipped.
      HMWorldMapSelectUI prev = m_MissionWorldSelectUIList.FindSeqId(m_CurrentSelectedId);
      if (prev != null)
      {
        prev.UnSelectTween();
      }
    }

    m_CurrentSelectedId   = seqId;
    // Storing closeDate lets Update keep the remaining-time label current every frame.
    m_EndDate             = closeDate;

    HMWorldMapSelectUI ui = m_MissionWorldSelectUIList.FindSeqId(seqId);
    if (ui != null)
    {
      ui.SelectTween();
      m_WorldMapMgr.ShowSelectCursor(ui.transform);
    }

    // Condition buttons replace the navigator while a mission is selected, and UpdateEndDate fills
    // the label at once instead of waiting for the next frame.
    m_MissionConditionButtons.OnShow();
    OnHideNavigator();
    UpdateEndDate();
  }

  /// <summary>
  /// WorldMapSelectをもとに戻す
  /// </summary>
  /// <param name="ui">もとに戻すUI</param>
  public void RemoveWorldMapSelector(HMWorldMapSelectUI ui)
  {
    // Marks the entry free so FindEntityPool can hand it out again, and clears its id so FindSeqId
    // no longer matches it.
    ui.IsUse = false;
    ui.SeqId = INVALID_MISSON_ID;
  }

  /// <summary>
  /// リストに登録されているUI情報を破棄
  /// </summary>
  void ResetMissionSelect()
  {
    foreach (HMWorldMapSelectUI ui in m_MissionWorldSelectUIList.ObjectPoolList)
    {
      RemoveWorldMapSelector(ui);
    }
  }

  /// <summary>
  /// 正面のカバーの出没制御
  /// </summary>
  public void OnChangeFrontCollider(bool isOn, bool isCollider)
  {
    if (isCollider)
    {
      // The navigator is shown only when isOn is true and the mission top page does not ask to
      // skip it. The whole block runs only when isCollider is true, and it clears the date label
      // and end time.
      bool isOnNavigator = isOn ? !CYSAREX.Singleton<HomeManager>.Instance.pageMissionTop.IsSkipNavigator() : false;
      m_Navigator.OnChangeDisplay(isOnNavigator);
      m_StageManager.SetDateLabel(string.Empty);
      m_EndDate = 0;
      // The stage board and condition buttons are hidden only when a mission is selected; the
      // selection id itself stays unchanged.
      if (m_CurrentSelectedId != INVALID_MISSON_ID)
      {
        m_StageManager.OnHide();
        m_MissionConditionButtons.OnHide();
      }
      if (isCollider)
      {
        m_MarkerMgr.OnHide();
      }
    }
  }

  /// <summary>
  /// ミッションセレクトUIの表示
  /// </summary>
  public HMWorldMapSelectUI ShowNormalMissionSelectUI(int openDate, int closeDate, int mapId, int[] stageIds, string missionName, List<HMWorldMapCampaign.CampaignType> campaignTypes, Vector2 uv, int numberIndex)
  {
    // Normal missions get a number badge and no dungeon icon; the level-select button is synced to
    // the current dungeon type after each entry is shown.
    HMWorldMapSelectUI ui = ShowMissionSelectUI(openDate, closeDate, mapId, stageIds, missionName, campaignTypes, uv, numberIndex, DungeonIcon.None);
    ui.SetNumber(numberIndex);
    ui.OnShow();
    m_MissionLevelSelectButton.SetDungeonType(GlobalObject.instance.dungeonTypeIndex);
    return ui;
  }

  /// <summary>
  /// ミッションセレクトUIの表示
  /// </summary>
  public HMWorldMapSelectUI ShowEventMissionSelectUI(int openDate, int closeDate, int mapId, int[] stageIds, string missionName, List<HMWorldMapCampaign.CampaignType> campaignTypes, Vector2 uv, DungeonIcon iconType)
  {
    // Event missions pass -1 as the number and show an icon type instead.
    HMWorldMapSelectUI ui = ShowMissionSelectUI(openDate, closeDate, mapId, stageIds, missionName, campaignTypes, uv, -1, iconType);
    ui.SetIconType(iconType);
    ui.OnShow();
    m_MissionLevelSelectButton.SetDungeonType(GlobalObject.instance.dungeonTypeIndex);
    return ui;
  }

  /// <summary>
  /// ミッションセレクトUIの表示
  /// </summary>
  private HMWorldMapSelectUI ShowMissionSelectUI(int openDate, int closeDate, int mapId, int[] stageIds, string missionName, List<HMWorldMapCampaign.CampaignType> campaignTypes, Vector2 uv, int numberIndex, DungeonIcon iconType)
  {
    // ワールドマップのサイズを取得
    Vector3 mapSize = m_WorldMapMgr.WorldMapSize;

    // Takes a free entry from the pool; the returned UI is used without a null check.
    HMWorldMapSelectUI ui = m_MissionWorldSelectUIList.FindEntityPool();
    HMWorldMapSelectUI.InfoAnchor infoAnchor = HMWorldMapSelectUI.InfoAnchor.Center;
    // The info panel sits on the side facing the map center. Example: uv.x -0.5 gives Right, 0.5
    // gives Left, and anything from -0.4 to 0.4 gives Center.
    if (uv.x < -0.4f)
    {
      infoAnchor = HMWorldMapSelectUI.InfoAnchor.Right;
    }
    else if(uv.x > 0.4f)
    {
      infoAnchor = HMWorldMapSelectUI.InfoAnchor.Left;
    }

    // uv is scaled by the world map size. Example: uv (0.5, -0.2) on a 1000 by 600 map places the
    // UI at (500, -120).
    ui.Initialize(missionName, campaignTypes, new Vector2(uv.x * mapSize.x, uv.y * mapSize.y), infoAnchor);
    ui.OpenDate = openDate;
    ui.CloseDate = closeDate;
    ui.SeqId = mapId;
    ui.StageIds = stageIds;
    ui.Number = numberIndex;
    ui.IconType = iconType;
    bool isNew = false;
    PlayerInfo playerInfo = GlobalObject.instance.playerInfo;
    // The entry is marked new as soon as one of its stages has no clear record; an empty stageIds
    // array leaves it not new.
    for (int i = 0; i < stageIds.Length; ++i)
    {
      PlayerInfo.StageClearInfo stageClear = playerInfo.GetStageClearInfo(stageIds[i]);
      if (stageClear == null)
      {
        isNew = true;
        break;
      }
    }

    ui.SetNew(isNew);
    return ui;
  }

  /// <summary>
  /// ミッションセレクトUIのトグル
  /// </summary>
  public void TweenInMissionSelectUI()
  {
    // Only entries in use are tweened; free pool entries stay hidden.
    foreach (HMWorldMapSelectUI selectUI in m_MissionWorldSelectUIList.ObjectPoolList)
    {
      if (selectUI.IsUse)
      {
        selectUI.OnShow();
      }
    }
  }

  public void TweenOutMissionSelectUI()
  {
    foreach (HMWorldMapSelectUI selectUI in m_MissionWorldSelectUIList.ObjectPoolList)
    {
      if (selectUI.IsUse)
      {
        selectUI.OnHide();
      }
    }
  }

  /// <summary>
  /// ステージを選択
  /// </summary>
  /// <param name="slotIndex">選択されたステージ番号</param>
  public void OnSelectStage(int slotIndex)
  {
    m_StageManager.SelectStageButton(slotIndex);
  }

  /// <summary>
  /// オーラを消費して冒険するか判定
  /// </summary>
  public bool IsDecideStage(int slotIndex, int playerMaxAura)
  {
    // Reads the stage button for slotIndex and lets it decide against the player's maximum aura.
    return m_StageManager.GetStageButton(slotIndex).IsDecide(playerMaxAura);
  }

  public void SetDungeonPlate(int dungeonTypeIndex)
  {
    m_PlateBgSprite.spriteName = m_PlateBgNames[dungeonTypeIndex];
  }

  /// <summary>
  /// ワールドの変更時処理
  /// </summary>
  /// <param name="numPages">ワールドページ数</param>
  public void OnChangeWorld(int numPages)
  {
    // Changing world drops any stage selection and rebuilds the page markers for the new page
    // count.
    UnBindStageSelection();
    m_MarkerMgr.OnShow(numPages);
  }

  /// <summary>
  /// ミッションの変更時処理
  /// </summary>
  /// <param name="pageId">新規に選択したページ情報</param>
  public void OnChangeMission(int pageId, string worldName)
  {
    // Changing mission clears the selection, the date label and the end time, and moves the marker
    // to the new page; worldName is not used.
    UnBindStageSelection();
    m_StageManager.SetDateLabel(string.Empty);
    m_EndDate = 0;
    m_MarkerMgr.Select(pageId);
    m_CurrentSelectedId   = INVALID_MISSON_ID;
  }

  /// <summary>
  /// ステージセレクトの解除
  /// </summary>
  public void UnBindStageSelection()
  {
    // The navigator is restored and the board and cursor are hidden only when something was
    // selected; the id is cleared in either case.
    if (m_CurrentSelectedId != INVALID_MISSON_ID)
    {
      OnShowNavigator();
      m_StageManager.OnHide();
      m_WorldMapMgr.HideSelectCursor();
    }

    m_CurrentSelectedId = INVALID_MISSON_ID;
  }

  /// <summary>
  /// ページインジケータを初期化
  /// </summary>
  public void OnResetMarker(int numPages)
  {
    m_MarkerMgr.OnShow(numPages);
  }

  // プロパティ
  public Rect WorldMapRect
  {
    get { return m_WorldMapMgr.WorldMapRect; }
  }

  public Vector2 WorldMapSize
  {
    get { return m_WorldMapMgr.WorldMapSize; }
  }

  /// <summary>
  /// 現在選択中のミッションキー
  /// </summary>
  public int CurrentSelectedId
  {
    get { return m_CurrentSelectedId; }
  }

  /// <summary>
  /// ミッションを選択中
  /// </summary>
  public bool IsSelectedMission
  {
    get { return m_CurrentSelectedId != INVALID_MISSON_ID; }
  }

  public float MarkerOffsetSize
  {
    get { return m_MarkerMgr.MarkerOffsetSize; }
  }

  public Rect MarkerBgRect
  {
    get { return m_MarkerMgr.MarkerBgRect; }
  }

  public List<HMWorldMarker> MarkerList
  {
    get { return m_MarkerMgr.MarkerList; }
  }

  public HMStageManager StageManager
  {
    get { return m_StageManager; }
  }
  
  /// <summary>
  /// グラデーションを表示
  /// </summary>
  public void ShowWorldMapGradation()
  {
    m_WorldMapMgr.ShowGradation();
  }

  /// <summary>
  /// グラデーションを非表示
  /// </summary>
  public void HideWorldMapGradation()
  {
    m_WorldMapMgr.HideGradation();
  }

  /// <summary>
  /// グラデーションを設定
  /// </summary>
  public void SetWorldMapGradation()
  {
    m_WorldMapMgr.SetGradation();
  }

  public void OnChangePage(bool isOn)
  {
    if (isOn)
    {
      // The level-select button is hidden unless hard dungeons are open in both the player's
      // mission info and the dungeon data.
      if (!GlobalObject.instance.missionInfo.IsOpen(DungeonInfo.Type.Hard) || !GlobalObject.instance.dungeonInfo.IsOpen(DungeonInfo.Type.Hard))
      {
        m_MissionLevelSelectButton.OnHide();
      }
      else
      {
        // Even when hard is open, the button appears only if the hard dungeon list has entries.
        if (GlobalObject.instance.dungeonInfo[(int)DungeonInfo.Type.Hard].Length > 0)
        {
          m_MissionLevelSelectButton.OnShow();
          // During the tutorial the button is shown but disabled, so its dungeon type is not
          // synced.
          if (TutorialController.instance.isTutorial)
          {
            m_MissionLevelSelectButton.DisableButton();
          }
          else
          {
            m_MissionLevelSelectButton.SetDungeonType(GlobalObject.instance.dungeonTypeIndex);
          }
        }
        else
        {
          m_MissionLevelSelectButton.OnHide();
        }
      }
    }
    else
    {
      m_MissionLevelSelectButton.OnHide();
    }

  }
}
