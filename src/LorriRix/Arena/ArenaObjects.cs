/*
 * Holds the scene references the arena screens need, grouped by screen: shared roots, the top
 * page, reward and ranking lists, the team confirmation versus view, the match result, and the
 * floor-up, reward and subject-reward dialogs. The class has no behaviour of its own. Because it
 * is serializable, Unity stores each public field with the scene or prefab that embeds it, and
 * those fields are assigned in the inspector. Renaming a field drops its stored assignment unless
 * the old name is mapped to the new one.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LorriRix.Arena {

/// <summary>
/// This attribute lets Unity save this plain class as a nested block inside the component that
/// declares a field of it. Without it, none of these references would persist between editor
/// sessions or builds.
/// </summary>
[System.Serializable]
public class ArenaObjects
{
	// root
	public Transform rootArenaCommon;
	public Transform rootArenaTop;
	public Transform rootArenaReward;
	public Transform rootArenaRanking;
	public Transform rootArenaConfirm;
	public Transform rootArenaResult;
	public Transform rootArenaSubject;

	/// <summary>
	/// Unity replaces this null initializer with whatever value it deserializes, so the initializer
	/// only matters before anything is assigned.
	/// </summary>
	public UILabel commonFloorLabel = null;

	public ArenaSpriteNumber topFloorSpriteNumber;
	public Transform topFloorMarker;
	public Transform topFloor1Anchor;
	public Transform topFloor251Anchor;
	public UILabel topFloorLabel;
	public UILabel topTitleLabel;
	public UILabel topRecrordLabel;
	public UILabel topArenaPointLabel;
	public UILabel topArenaPointNextLabel;
	public HBar topArenaPointHBar;
	public BoxCollider topRewardCollider;
	public UISprite topRewardButtonLabelSprite;
	public UISprite topRewardButtonSprite;

	public ArenaRewardTabManager arenaRewardTabManager;
	public ArenaRewardYourInfoPanel arenaYourInfoPanel;
	public GameObject arenaRankingHilight;
	
	//プレイヤーランキング
	public BoxCollider topRankingCollider;
	public UISprite topRankingButtonLabelSprite;
	public UISprite topRankingButtonSprite;
	
	// チーム編成ボタン
	public BoxCollider topEditDeckCollider;
	public UISprite topEditDeckButtonLabel;
	public UISprite topEditDeckButtonSprite;
	
	public GameObject topOkButton;
	public UILabel topRemainingTimeLabel;
	
	public GameObject topMessage;
	public UILabel topMessageLabel;

    // ナビゲーター
	public HomeNavigator topNavigator;
	public UISprite topNavigatorSprite;
	
	public MissionTokkouWindow tokkouMissionWindow;
	
	public MissionConditionButtons missionConditionButtons;
	
	public GameObject rewardItemPrefab;
	public GameObject rewardRankingItemPrefab;
	/// <summary>
	/// HideInInspector keeps this field out of the inspector, so it cannot be wired by hand there.
	/// Unity still serializes it, however, so any value comes from code or from data saved earlier.
	/// </summary>
	[HideInInspector] public Transform rewardObjectRoot;
	
	public GameObject subjectItemPrefab;
	[HideInInspector] public Transform subjectObjectRoot;
	
	public GameObject rankingItemPrefab;
	public GameObject recordItemPrefab;
	/// <summary>
	/// Like the other hidden roots, this is public but not editable in the inspector. It stays null
	/// until code sets it.
	/// </summary>
	[HideInInspector] public Transform rankingObjectRoot;
	public BoxCollider rankingAllCollider;
	public BoxCollider rankingFriendCollider;
	public BoxCollider rankingHistoryCollider;
	public UISprite rankingAllSprite;
	public UISprite rankingFriendSprite;
	public UISprite rankingHistorySprite;
	public Tween rankingCategoryTween;
	
	public GameObject rankingHistory;
	
	public UILabel rankingMessageLabel;
	public Tween rankingWindowTween;
	public ArenaRankingYourInfoPanel arenaRankingYourInfoPanel;

    // 編成確認
	public Transform confirmAnchor;
	public GameObject confirmVs;
	public GameObject confirmV;
	public GameObject confirmS;
	
	public GameObject confirmPlayerRankRoot;
	public ArenaSpriteNumber confirmPlayerRankSpriteNumber;
	public UILabel confirmPlayerArenaRankLabel;
	public UILabel confirmPlayerNameLabel;
	public UILabel confirmPlayerArenaPointLabel;
	public UILabel confirmPlayerRankLabel;
	public UILabel confirmPayerRecodeLabel;
	public UILabel confirmPlayerTeamLabel;
	public GameObject confirmChangePlayer;
	public GameObject confirmChangeOpponent;
	public MUnit confirmPlayerMUnit;
	/// <summary>
	/// When nothing is assigned, Unity deserializes a serialized List as an empty list rather than
	/// null. Counting entries is therefore safe without a null guard, but individual entries can
	/// still be empty references.
	/// </summary>
	public List<MUnit> confirmPlayerMUnits;
	public Tween confirmOpponentTween;
	
	public GameObject confirmOpponentRankRoot;
	public ArenaSpriteNumber confirmOpponentRankSpriteNumber;
	public UILabel confirmOpponentArenaRankLabel;
	public UILabel confirmOpponentNameLabel;
	public UILabel confirmOpponentArenaPointLabel;
	public UILabel confirmOpponentRankLabel;
	public UILabel confirmOpponentRecodeLabel;
	public MUnit confirmOpponentMUnit;
	public List<MUnit> confirmOpponentMUnits;
	
	public GameObject confirmVsEffectPrefab;
	/// <summary>
	/// Vector3 is a struct, so an offset left unset in the inspector reads as (0, 0, 0) and the
	/// effect appears exactly at its anchor.
	/// </summary>
	public Vector3 confirmVsEffectOffset;
	public GameObject confirmVsLoopEffectPrefab;
	public Vector3 confirmVsLoopEffectOffset;
	
	public ArenaRuleUI arenaRuleUI;
	public ArenaRuleWindow arenaRuleWindow;

    // 試合結果
	public Tween resultTween;
	public GameObject resultFloorUpEffectPrefab;
	public Vector3 resultFloorUpEffectOffset;
	public GameObject resultWindow;
	public UISprite resultSprite;
	
	/// <summary>
	/// A serialized array with no entries deserializes as zero length, not null, so indexing past
	/// its configured length throws.
	/// </summary>
	public Transform[] resultIconAnchor;
	public UIPanel resultArenaGetPointPanel;
	public UIPanel resultArenaBonusPointPanel;
	public UIPanel resultArenaCurrentPointPanel;
	public UIPanel resultArenaNextRewardPanel;
	public UILabel resultArenaPointLabel;
	public UILabel resultArenaBonusPointLabel;
	public UILabel resultArenaGetPointLabel;
	// 次の報酬
	public UILabel resultArenaNextRewardLabel;
	public HBar resultArenaPointHBar;
	public UILabel resultArenaPointNextLabel;
	
	
	public Transform resultFloorAnchor;
	public ArenaSpriteNumber resultFloorOldSpriteNumber;
	public ArenaSpriteNumber resultFloorNewSpriteNumber;
	public UISprite resultFloorArrowSprite;
	public UISprite resultClearSprite;
	public UILabel resultTitleLabel;
	public GameObject resultOkButton;

    // フロアアップダイアログ
	public Tween floorUpDialogTween;
	public UILabel floorUpDialogFloorLabel;
	public UILabel floorUpDialogTitleLabel;
	public GameObject floorUpDialogOkButton;
	public GameObject floorUpEffectPrefab;
	public Vector3 floorUpEffectOffset;

    // 報酬ダイアログ
	public Tween rewardDialogTween;
	public UILabel rewardDialogRewardNameLabel;
	public GameObject rewardDialogRewardAnchor;
	public MUnit rewardDialogRewardMUnit;
	public UISprite rewardDialogRewardHomeSprite;
	public UILabel rewardDialogRewardLabel;
	public GameObject rewardDialogOkButton;
	public GameObject rewardEffectPrefab;
	public Vector3 rewardEffectOffset;


    // 課題報酬ダイアログ
	public Tween subjectRewardDialogTween;
	public GameObject subjectRewardDialogOkButton;
	public GameObject subjectRewardEffectPrefab;
	public GameObject subjectAchieveEffectPrefab;
	public Vector3 subjectRewardEffectOffset;
	public ArenaSubjectItem subjectItem;
	public Transform subjectItemAnchor;
	public UISprite telopSprite;
	public UILabel subjectClearLabel;


	/// <summary>
	/// Like every reference here, this stays null if left unassigned in the inspector. Nothing in
	/// this class checks for that.
	/// </summary>
	public LimitedAuraDialog limitedAuraDialog;
}
} // namespace
