/*
 * Groups the mission screens' scene references in one serializable object so they can be set in
 * the Unity inspector. The references are arranged by window: mission top and confirm, deck
 * windows, standard rewards, rank-up, jewel, experience, gems, LorriRix rewards and limited aura
 * rewards. Fields marked NonSerialized are not stored by Unity and hold run-time state only: the
 * current selection indices and the reward icon arrays. Two nested classes bundle the treasure
 * hunter controls and each gem's root, sprite and label.
 */
using System;
using UnityEngine;

namespace LorriRix.Mission
{
	[System.Serializable]
	public class MissionObjects 
	{
		public Transform rootMissionTop;
		public Transform rootMissionStageAfter;
		public Transform rootMissionConfirm;
		public Transform rootMissionConfirmDeckWindow;
		public Transform rootMissionReward;
		public Transform rootMissionRankup;
		public Transform rootMissionRewardJewel;
		public Transform rootGainExpInDeck;

		public UISprite spriteChangeDungeonType;

		public MissionTokkouWindow tokkouMissionWindow;
		public MissionLimitedWindow limitedMissionWindow;

		// ミッション選択状態保持用
		[NonSerialized] public int selectBattleType;
		/// <summary>
		/// Because these fields are NonSerialized, they start at 0 for each new instance instead of
		/// keeping an inspector value.
		/// </summary>
		[NonSerialized] public int selectDungeonTypeIndex;
		[NonSerialized] public int selectDungeonIndex;		//!< インデックスでしか見ないのでDungeonData.pageと合わす

		public UILabel selectedDungeonLabel;
		public UISprite selectedDungeonBgSprite;
		public Transform selectedDungeonPlate;
		public UILabel selectedStageLabel;
		public UILabel selectedAuraLabel;

		public BoxCollider decideBoxCollider;
		public UISprite decideLabelSprite;
		public UISprite decidePlateSprite;
		public UISprite decideOnlyOnceSprite;

		public UILabel confirmTeamLabel;
		public GameObject teamMarkerRoot;
		public UISprite[] teamMarkerSprites;
		public DeckWindowNew deckWindow;
		public DeckWindowNew deckWindowOut;
		public DeckWindowNew treasureHunterReserveDeckWindow;
		public TreasureHunterData treasureHunterData;
		/// <summary>
		/// The MissionSneakButton that greys out and shows a reason label when its conditions are
		/// not met.
		/// </summary>
		public MissionSneakButton progressButton;

		public AuraBookInfoConfirmPanel auraBookInfoConfirm;

		// mission reward
		public Tween rewardWindowTween;
		public Tween rewardOkButtonTween;
		public GameObject rewardOkButtonCollider;
		public BoxCollider rewardSkipCollider;
		public UILabel rewardMoneyLabel;
		public UILabel rewardMoneyBonusLabel;
		public UILabel rewardExpLabel;
		public UILabel rewardExpBonusLabel;
		public HBar rewardExpHBar;
		public UILabel rewardNextExpLabel;
		public UISprite rewardPerfectSprite;
		public UISprite rewardTimeBounsSprite;
		public UISprite rewardSkillFinishSprite;
		public TweenScale rewardPerfectTween;
		public TweenScale rewardTimeBounsTween;
		public TweenScale rewardSkillFinishTween;

		public Transform rewardUnitsRoot;
		public GameObject rewardCardSpritePrefab;
		public GameObject rewardMissionRoot;

		public Tween rewardRankupTween;
		public RankupCategory[] rankupCategory; //!< 0:キャラクターのレベルアップ 1:マスターのレベルアップ 2:魔法石の取得数が増えた
		public Vector3 rankupEffectOffset;

		public Tween rewardJewelTween;
		public UILabel rewardJewelLabel;
		public Vector3 rewardJewelEffectOffset;

		public Tween gainExpInDeckWindowTween;
		public Tween gainExpInDeckOkButtonTween;
		public GameObject gainExpInDeckOkButtonCollider;
		public Transform gainExpInDeckUnitAnchor;
		public GameObject gainExpUnitPrefab;

		public UILabel rewardGetGemLabel;

		public RewardGemObjData rewardNormalGem;
		public RewardGemObjData rewardRareGem;
		public RewardGemObjData rewardSpecialGem;

		// LorriRix reward
		public Transform rootHxMRewardWindow;
		public Tween hxmRewardWindowTween;
		public UILabel hxmRewardConditionInfoLabel;
		public Transform hxmRewardWindowIconRoot;
		public Transform hxmRewardWindowIconCacheRoot;
		public HunterMissionRewardItemIcon hxmRewardItemIcon;
		public HunterMissionRewardUnitIcon hxmRewardUnitIcon;
		/// <summary>
		/// These arrays stay null until code assigns them, since Unity does not fill NonSerialized
		/// fields.
		/// </summary>
		[NonSerialized] public HunterMissionRewardItemIcon[] hxmRewardItemIcons;
		[NonSerialized] public HunterMissionRewardUnitIcon[] hxmRewardUnitIcons;

		// limited aura rewards
		public Transform rootLimitedAuraDialog;
		public LimitedAuraDialog limitedAuraDialog;

		/// <summary>
		/// Serialized inline inside MissionObjects and reached through the treasureHunterData
		/// field.
		/// </summary>
		[System.Serializable]
		public class TreasureHunterData
		{
			public Transform progressButtonTransform;						//!< 進み状態表示コリジョン
			public GameObject confirmPage;									//!< 確認ページ
			public GameObject TreasureHunterTitle;							//!< 宝の持ち腐れタイトルのオブジェクト
			public GameObject    ChangeDisplayButton;						//!< 表示編成チェンジボタン;
			public UISprite ChangeDisplayToRegularSprite;					//!< 通常編成表記
			public UISprite ChangeDisplayToReserveSprite;					//!< 宝の持ち腐れ編成表記
			public GameObject    TogetherButton;							//!< いっしょに冒険したい！ボタン
			public GameObject    FriendSprite;								//!< いっしょに冒険ラベル用のスプライト
		}

		/// <summary>
		/// Shared layout for rewardNormalGem, rewardRareGem and rewardSpecialGem.
		/// </summary>
		[System.Serializable]
		public class RewardGemObjData
		{
			public GameObject root;
			public UISprite sprite;
			public UILabel label;
		}
	}
}
