/*
 * Plays the mission-clear reward sequence as a phase machine that Update steps once per frame. In
 * Reward mode, Start copies the reward amounts from the shared game object, lays out the reward
 * unit icons and enters RewardJewel or Reward. RewardContinue, the mode used to come back from a
 * unit detail page, only re-shows the window. The phases then run money and EXP with rank-ups,
 * followed by unit card reveals and gem reveal and count-up for normal missions, or by
 * hunter-mission map and achievement reward windows. Count-ups last a fixed time, and isRewardSkip
 * jumps them to the end.
 */
using UnityEngine;

public partial class HomeManager : CYSAREX.Singleton<HomeManager>
{
	public partial class PageMissionReward : Home.PageBase
	{
		const float MAX_BONUS_TIME = 0.5f;		// ボーナスの加算時間（秒）.
		const float MAX_BONUS_WAIT = 0.7f;		// ボーナスの表示ウエイト（秒）.
		const float MAX_REWARD_TIME = 1.0f;		// 報酬の加算時間（秒）.
		Phase phase;							// 報酬フェーズ.
		float phaseTimer;						// フェーズタイマー.
		public bool isRewardWait;				// ウィンドウ表示後のウエイト中かどうか.
		public bool isRewardSkip;				// 報酬スキップのフラグ.
		public bool isRewardJewelWait;
		int bonusExp;							// ボーナスEXP.
		int bonusExpFrom;						// ボーナス前のEXP.
		int bonusExpCurrent;					// 現在のボーナスEXP.
		int bonusMoney;							// ボーナスお金.
		int bonusMoneyFrom;						// ボーナス前のお金.
		int bonusMoneyCurrent;					// 現在のボーナスお金.
		float bonusTime;						// 加算経過時間.
		GameObject rankupPrefab;				// ランクアッププレファブ.
		GameObject rewardJewelPrefab;
		int rewardExp;							// 報酬EXP.
		int rewardTotalExp;						// 報酬で獲得したEXP合計.
		int rewardMoney;						// 報酬お金.
		bool rankupIsOn;						// ランクアップフラグ.
		bool rewardJewelIsOn;
		int lastRank;							// ランクアップ前のランク.
		float delay;							// SE用ディレイ.
		/// <summary>
		/// units and cards share an index: card n overlays unit n and is filled from the same
		/// reward entry.
		/// </summary>
		MUnit[] units = new MUnit[MAX_UNITS];	// ユニット.
		RewardSprite[] cards = new RewardSprite[MAX_UNITS];  // カード.
		int rewardUnitIndex;					// 報酬ユニットのインデックス.
		const int MAX_UNITS = 10;				// 最大ユニット数.
		float rewardTime;						// 報酬経過時間（秒）.
		bool isDrawRoot;						// リトルジェル表示フラグ.
		const string GEM_VALUE_FORMAT = "× {0:D3}";	// リトルジェル表示フォーマット.
		int drawGem;							// リトルジェル表示間隔.
		int rewardNormalGem;					// 報酬ノーマルリトルジェル.
		int rewardRareGem;						// 報酬レアリトルジェル.
		int rewardSpecialGem;					// 報酬スペシャルリトルジェル.
		/// <summary>
		/// Index 0 (white) marks a battle bonus that was earned, and index 1 (grey) one that was
		/// not.
		/// </summary>
		Color[] bonusColor = new Color[] { new Color(1, 1, 1), new Color(0.375f, 0.375f, 0.375f) };
		static readonly int REWARD_ICON_MAX_NUM = 5;
		const float DRAW_SPACE_TIME = 0.3f;		// リトルジェル一個表示ごとの時間.
		const float LILLE_TIME = 0.6f;			// リトルジェル増加の時間.
		bool hxmGetRewardIsOn;					// ハンターミッションのアイテム獲得フラグ.
		int hxmGetRewardIndex;					// ハンターミッションのアイテム獲得数.
		/// <summary>
		/// Set at the end of the EXP phase in hunter missions from the result map index and present
		/// bits. Each flag is cleared once its kind of reward has been handled.
		/// </summary>
		bool isAnyToHxMMapReward;
		bool isAnyToHxMAchieveReward;
		public bool IsPhase(Phase phase)
		{
			return this.phase == phase;
		}
		private bool IsHunterMission
		{
			get
			{
				return go.playerInfo.isHunterMission;
			}
		}

		public PageMissionReward(HomeManager hm, Transform root) : base(hm, root)
		{
			// Ten unit icons go in a grid of five per row, 110 apart. For example, n = 7 lands at
			// (320, -690). Each press is routed to OnPressRewardUnit on the manager.
			for(int n = 0; n < units.Length; n++) {
				units[n] = hm.InstantiateObject<MUnit>(hm.sUnitPrefab, hm.mo.rewardUnitsRoot, new Vector3(100 + (n % 5 * 110), -580 - (n / 5 * 110), 0));

				UIButtonMessage button = units[n].GetComponent<UIButtonMessage>();
				button.target = hm.gameObject;
				button.functionName = "OnPressRewardUnit";
			}

			for(int n = 0; n < cards.Length; n++) {
				// Cards use the same grid positions as the units, offset to z -12.
				cards[n] = hm.InstantiateObject<RewardSprite>(hm.mo.rewardCardSpritePrefab, hm.mo.rewardUnitsRoot, new Vector3(100 + (n % 5 * 110), -580 - (n / 5 * 110), -12));
			}
		}

		public override bool isOnTransitMode(TransitMode transitMode)
		{
			return transitMode == TransitMode.Reward || transitMode == TransitMode.RewardContinue || transitMode == TransitMode.RewardResult;
		}
		public override string GetMessage()
		{
			return go.homeStringList.GetString(HomeMissionEnum.Telop_ManagerMission_MissionClearReward);
		}

		public override void Start()
		{
			base.Start();
			// Any rank-up or jewel prefab left over from an earlier run is destroyed before the
			// sequence restarts.
			if(rankupPrefab != null) {
				GameObject.Destroy(rankupPrefab);
				rankupPrefab = null;
			}
			if(rewardJewelPrefab != null) {
				GameObject.Destroy(rewardJewelPrefab);
				rewardJewelPrefab = null;
			}
			if(go.transitMode == TransitMode.Reward) {
				rewardExp = go.rewardExp;
				rewardTotalExp = 0;
				hm.mo.rewardExpLabel.text = "0";
				// The bar starts at the old EXP's share of the amount the old rank needs.
				hm.mo.rewardExpHBar.value = (float)go.rewardOldPlayerExp / (float)PlayerInfo.GetNeedExp(go.rewardOldPlayerRank);

				// The money gain is the new total minus the old, floored at zero. For example,
				// ring 1500 with old money 1200 gives 300.
				rewardMoney = Mathf.Max(0, go.rewardRing - go.rewardOldPlayerMoney);
				hm.mo.rewardMoneyLabel.text = "0";
				hm.mo.rewardMissionRoot.SetActive(!IsHunterMission);

				hm.mo.rewardExpBonusLabel.text = string.Empty;
				hm.mo.rewardMoneyBonusLabel.text = string.Empty;
				bonusExp = bonusExpFrom = bonusExpCurrent = 0;
				bonusMoney = bonusMoneyFrom = bonusMoneyCurrent = 0;

				hm.mo.rewardPerfectSprite.color = go.battleBonusPerfect ? bonusColor[0] : bonusColor[1];
				hm.mo.rewardTimeBounsSprite.color = go.battleBonusTime ? bonusColor[0] : bonusColor[1];
				hm.mo.rewardSkillFinishSprite.color = go.battleBonusSkillFinish ? bonusColor[0] : bonusColor[1];

				rewardUnitIndex = 0;
				// A null unit list becomes an empty array so that the Unit phase can read its
				// Length.
				if(go.rewardUnits == null) {
					go.rewardUnits = new global::ResRewardUnit[0];
				}
				// Slots beyond the reward list are hidden and cleared so that nothing from an
				// earlier run shows. A shown unit whose CanStrMix is false stores level -1.
				for(var n = 0; n < units.Length; n++) {
					if(n < go.rewardUnits.Length) {
						units[n].gameObject.SetActive(true);
						units[n].SetCharaType(false, go.rewardUnits[n].uid);
						units[n].level = go.GetUnit(go.rewardUnits[n].uid).CanStrMix ? go.rewardUnits[n].ulv : -1;
						units[n].SetNew(!go.rewardUnits[n].isKnownUnit, -15);

						cards[n].IsKnownUnit = go.rewardUnits[n].isKnownUnit;
						cards[n].gameObject.SetActive(true);
						cards[n].SetRank(go.GetUnit(units[n].charaType).rare);

						cards[n].ResetFlash();
					} else {
						units[n].gameObject.SetActive(false);
						units[n].ClearCharaType();
						units[n].level = -1;

						cards[n].gameObject.SetActive(false);
					}
				}

				rewardNormalGem = go.rewardNormalGem;
				rewardRareGem = go.rewardRareGem;
				rewardSpecialGem = go.rewardSpecialGem;

				hm.mo.rewardOkButtonCollider.SetActive(false);
				hm.mo.rewardSkipCollider.enabled = true;
				hm.mo.rewardNextExpLabel.text = string.Empty;
				isRewardWait = true;
				isRewardJewelWait = go.rewardJewel > 0;
				isRewardSkip = false;

				// When jewels were won, the reward window is held off and the jewel phase plays
				// first. Update moves on to Reward once the jewel tween ends.
				if(go.rewardJewel > 0) {
					hm.mo.rewardWindowTween.isOn = false;
					ChangePhase(Phase.RewardJewel);
				}
				else {
					ChangePhase(Phase.Reward);
				}
			} else if(go.transitMode == TransitMode.RewardContinue) {
				// Coming back from a unit detail page only reopens the window. Phase, counters and
				// rewardUnitIndex are kept, so the sequence picks up where it left off.
				hm.mo.rewardWindowTween.isOn = true;
			}
		}

		public override void Update()
		{
			base.Update();
			SetActive(hm.mo.rootMissionRankup.gameObject, hm.mo.rootMissionRankup.GetComponent<Tween>().isAlive);
			SetActive(hm.mo.rootMissionRewardJewel.gameObject, hm.mo.rootMissionRewardJewel.GetComponent<Tween>().isAlive);
			SetActive(hm.mo.rootHxMRewardWindow.gameObject, hm.mo.hxmRewardWindowTween.isAlive);
			if(!isAlivePanel) {
				return;
			}
			// On the frame the page turns off, the window and OK button are hidden and any spawned
			// prefab is destroyed.
			if(isOnChanged && !isOn) {
				hm.mo.rewardWindowTween.isOn = false;
				hm.mo.rewardOkButtonCollider.SetActive(false);
				if(rankupPrefab != null) {
					GameObject.Destroy(rankupPrefab);
					rankupPrefab = null;
				}
				if(rewardJewelPrefab != null) {
					GameObject.Destroy(rewardJewelPrefab);
					rewardJewelPrefab = null;
				}
			}
			if(isOn) {
				SetActive(hm.mo.rootLimitedAuraDialog.gameObject, (phase == Phase.LimitedAuraResult));
				phaseTimer += Time.deltaTime;
				// The header rank and EXP bar mirror the animated reward values every frame.
				hm.rankLabel.text = go.rewardOldPlayerRank.ToString();
				hm.expHBar.value = hm.mo.rewardExpHBar.value;

				switch(phase) {
				case Phase.RewardJewel:
					if(!hm.mo.rewardJewelTween.isAlive) {
						ChangePhase(Phase.Reward);
					}
					break;
				case Phase.Reward:
					// Waits for the window tween to settle. Hunter missions skip the three battle
					// bonus phases and go straight to money.
					if(!hm.mo.rewardWindowTween.IsActive) {
						if(IsHunterMission == false) {
							ChangePhase(Phase.BonusPerfect);
						}
						else {
							ChangePhase(Phase.Money);
						}
					}
					break;
				case Phase.BonusPerfect:
					// Each bonus phase moves on when UpdateBonus returns true.
					if(UpdateBonus()) {
						ChangePhase(Phase.BonusTime);
					}
					break;
				case Phase.BonusTime:
					if(UpdateBonus()) {
						ChangePhase(Phase.BonusSkillFinish);
					}
					break;
				case Phase.BonusSkillFinish:
					if(UpdateBonus()) {
						ChangePhase(Phase.Money);
					}
					break;
				case Phase.Money:
					if(!hm.mo.rewardWindowTween.IsActive) {
						float rt;
						// A skip sets the elapsed time to the full duration, so the label jumps to
						// the final amount in this frame.
						if(isRewardSkip) {
							rewardTime = MAX_REWARD_TIME;
							isRewardSkip = false;
						}
						else {
							rewardTime += Time.deltaTime;
							// delay spaces out the coin sound: the sound plays when delay drops
							// below zero, and ResetSeDelay sets the next gap.
							delay -= Time.deltaTime;
							if(delay < 0) {
								if(rewardMoney > 0) {
									go.PlaySe(SeName.get_jenny);
								}
								ResetSeDelay();
							}
						}
						rt = Mathf.Clamp01(rewardTime / MAX_REWARD_TIME);
						// The shown amount grows linearly. For example, 300 money at half of
						// MAX_REWARD_TIME shows 150.
						hm.mo.rewardMoneyLabel.text = (rewardMoney * rt).ToString("#,0");
						if(rewardTime >= MAX_REWARD_TIME) {
							ChangePhase(Phase.Exp);
						}
					}
					break;
				case Phase.Exp:
					var rankMax = go.playerParamInfo.maxRank;
					int needExp = PlayerInfo.GetNeedExp(go.rewardOldPlayerRank);
					var nextExp = needExp - go.rewardOldPlayerExp;
					// pt is the EXP applied in this step, capped at what the current rank still
					// needs. With needExp 100, old EXP 80 and reward 50, pt is 20. After the step
					// the rank rises and 30 EXP remain, and Rankup plays before Exp runs again for
					// the next rank.
					var pt = (rewardExp < nextExp) ? rewardExp : nextExp;
					var expcd = pt;
					var exprt = (float)go.rewardOldPlayerExp / (float)needExp;

                    if (rewardExp > 0)
                    {
                        float rt;
                        if (isRewardSkip) {
                            rewardTime = MAX_REWARD_TIME; isRewardSkip = false;
                        } else {
                            rewardTime += Time.deltaTime;
                            delay -= Time.deltaTime;
                            if (delay < 0) {
                                go.PlaySe(SeName.get_exp);
                                ResetSeDelay();
                            }
                        }
                        rt = Mathf.Clamp01(rewardTime / MAX_REWARD_TIME);
                        // expcd is the part of pt animated so far. The label and bar add it on top
                        // of the totals already applied.
                        expcd = (int)(pt * rt);
                        exprt = (float)(go.rewardOldPlayerExp + expcd) / (float)needExp;
                        if (rewardTime >= MAX_REWARD_TIME)
                        {
                            rewardExp -= pt;
                            rewardTotalExp += pt;
                            go.rewardOldPlayerExp += pt;
                            if (go.rewardOldPlayerExp >= needExp)
                            {
                                // At the max rank, any remaining reward EXP is dropped so that the
                                // loop ends.
                                if (go.rewardOldPlayerRank == rankMax)
                                {
                                    rewardExp = 0;
                                }
                                else
                                {
                                    lastRank = go.rewardOldPlayerRank;
                                    go.rewardOldPlayerRank++;
                                    go.rewardOldPlayerExp -= needExp;
                                    ChangePhase(Phase.Rankup);
                                }
                                nextExp = 0;
                                expcd = 0;
                            }
                            else
                            {
                                nextExp = needExp - go.rewardOldPlayerExp;
                                expcd = 0;
                            }
                        }
                    }
                    else if (IsHunterMission) {
                        // All EXP has been applied. A hunter mission opens its reward windows if a
                        // map or achievement reward was earned, or goes to None if not.
                        isAnyToHxMAchieveReward = go.rewardHxMPresentBits > 0;
                        isAnyToHxMMapReward = go.rewardResultMapIndex > 0;
                        hxmGetRewardIndex = 0;

                        if (!(isAnyToHxMAchieveReward || isAnyToHxMMapReward)) {
                            ChangePhase(Phase.None);
                        } else {
                            CreateRewardIcons();
                            ChangePhase( Phase.HxMRewardWindowReload );
                        }
                    }
                    else {
                        ChangePhase(Phase.Unit);
                    }
					hm.mo.rewardExpLabel.text = (rewardTotalExp + expcd).ToString("#,0");
					// At the max rank the bar is emptied and the max-rank text replaces the
					// remaining amount.
					if(go.rewardOldPlayerRank == rankMax) {
						hm.mo.rewardExpHBar.value = 0;
						hm.mo.rewardNextExpLabel.text = go.homeStringList.GetString(HomeMissionEnum.MaxRankAlready);
					} else {
						hm.mo.rewardExpHBar.value = exprt;
						hm.mo.rewardNextExpLabel.text = go.homeStringList.GetString(HomeMissionEnum.UntilNextRank) + (nextExp - expcd).ToString("#,0");
					}
					break;
				case Phase.Rankup:
					if(!hm.mo.rewardRankupTween.isAlive) {
						ChangePhase(Phase.Exp);
					}
					break;
				case Phase.Unit:
					// Units are revealed one per pass: the flash starts, the flash end hides the
					// card and icon, and then the next unit follows or a new unit's detail page
					// opens.
					if(rewardUnitIndex >= go.rewardUnits.Length) {
						SetCanTransit();
						ChangePhase(Phase.DrawGem);
					} else {
						cards[rewardUnitIndex].StartFlash();
						ChangePhase( Phase.UnitStartFlash );
					}
					break;
				case Phase.UnitStartFlash:
					if(!cards[rewardUnitIndex].IsFlashing) {
						cards[rewardUnitIndex].EnableCard( false );
						cards[rewardUnitIndex].EnableIcon( false );
						cards[rewardUnitIndex].EndFlash();

						ChangePhase( Phase.UnitEndFlash );
					}
					break;
				case Phase.UnitEndFlash:
					if(!cards[rewardUnitIndex].IsFlashing) {
						// A known unit only plays a sound. A new unit opens its detail page with
						// RewardContinue as the way back, and rewardUnitIndex is advanced first so
						// that the return goes on with the next unit.
						if(cards[rewardUnitIndex].IsKnownUnit) {
							go.PlaySe("add_cutin05");
							rewardUnitIndex ++;
							ChangePhase(Phase.Unit);
						} else {
							PlaySeByRare(units[rewardUnitIndex].unit.rare);

							var m = units[rewardUnitIndex];
							var info = new MemberInfo(m.charaType, go.GetUnit(m.charaType).CanStrMix ? m.level : 1);
							info.selfPairId = m.GetSelfPairId;
							info.skillLevel = go.rewardUnits[rewardUnitIndex].uslv;
							info.abilityLevel = go.rewardUnits[rewardUnitIndex].ablv;
							hm.unitDetailMemberInfo = info;
							hm.unitDetailBackTransitMode = TransitMode.RewardContinue;
							rewardUnitIndex ++;
							ChangePhase(Phase.UnitDetail);
							hm.TransitTo(TransitMode.UnitDetail);
						}
					}
					break;
				case Phase.UnitDetail:
					// Returns to unit reveals once the reward window tween is no longer active,
					// after the detail page.
					if(!hm.mo.rewardWindowTween.IsActive) {
						ChangePhase(Phase.Unit);
					}
					break;
				case Phase.DrawGem:
					// A skip reveals every gem row at once. The flag is not cleared here, so
					// LilleGem also jumps to its end on its first frame.
					if(isRewardSkip) {
						if(!hm.mo.rewardNormalGem.root.activeSelf) { DrawRewardGem(hm.mo.rewardNormalGem.root, hm.mo.rewardNormalGem.label); }
						if(!hm.mo.rewardRareGem.root.activeSelf) { DrawRewardGem(hm.mo.rewardRareGem.root, hm.mo.rewardRareGem.label); }
						if(!hm.mo.rewardSpecialGem.root.activeSelf) { DrawRewardGem(hm.mo.rewardSpecialGem.root, hm.mo.rewardSpecialGem.label); }
						ChangePhase(Phase.LilleGem);
					}
					// Otherwise the rows appear in the order normal, rare, special. Each reveal
					// resets rewardTime to DRAW_SPACE_TIME, so the next one waits that long.
					if(rewardTime > 0) {
						rewardTime -= Time.deltaTime;
					} else {
						if(!hm.mo.rewardNormalGem.root.activeSelf) { DrawRewardGem(hm.mo.rewardNormalGem.root, hm.mo.rewardNormalGem.label); } else
							if(!hm.mo.rewardRareGem.root.activeSelf) { DrawRewardGem(hm.mo.rewardRareGem.root, hm.mo.rewardRareGem.label); } else
								if(!hm.mo.rewardSpecialGem.root.activeSelf) { DrawRewardGem(hm.mo.rewardSpecialGem.root, hm.mo.rewardSpecialGem.label); } else
									ChangePhase(Phase.LilleGem);
					}
					break;
				case Phase.LilleGem:
					if(isRewardSkip) {
						rewardTime = LILLE_TIME;
						isRewardSkip = false;
					}
					else {
						rewardTime += Time.deltaTime;
						delay -= Time.deltaTime;
						if(delay < 0) {
							go.PlaySe(SeName.get_jenny);
							ResetSeDelay();
						}
					}

					// Counts grow with floor. For example, 7 normal gems at r = 0.5 show 3,
					// printed with three digits as 003.
					var r = Mathf.Clamp01((float)rewardTime / LILLE_TIME);
					int n = (int)Mathf.FloorToInt((float)rewardNormalGem * r);
					int ra = (int)Mathf.FloorToInt((float)rewardRareGem * r);
					int s = (int)Mathf.FloorToInt((float)rewardSpecialGem * r);

					// The labels are still written on the finishing frame so that they show the
					// full counts.
					if(rewardTime >= LILLE_TIME) { ChangePhase(Phase.None); }

					hm.mo.rewardNormalGem.label.text = string.Format(GEM_VALUE_FORMAT, n);
					hm.mo.rewardRareGem.label.text = string.Format(GEM_VALUE_FORMAT, ra);
					hm.mo.rewardSpecialGem.label.text = string.Format(GEM_VALUE_FORMAT, s);

					break;
                case Phase.HxMRewardWindowReload:

                    // nextAction is passed to HxMRewardItemIconCreate and moves the phase to
                    // HxMReward. Each reward kind adds its own sound to it.
                    System.Action nextAction = () =>
                    {
                        ChangePhase( Phase.HxMReward );
                    };

                    // The map reward is handled at most once because its flag is cleared before
                    // the lookup. If no entry matches the result map index, control falls through
                    // to the achievement rewards.
                    if ( isAnyToHxMMapReward ) {
                        //  マップ報酬取得.
                        HunterMissionData hdata = go.hxmDungeonInfo.GetDungeonData(
                            (HunterMissionType)go.dungeonTypeIndex, go.dungeonIndex
                        );

                        HunterMissionRewardMap rmap = hdata.mapReward.rewards.Find(
                            ( HunterMissionRewardMap obj ) => obj.mapIndex == go.rewardResultMapIndex
                        );

                        isAnyToHxMMapReward = false;

                        if ( rmap != null ) {
                            nextAction += () =>
                            {
                                go.PlaySe( "get_character" );
                            };
                            HxMRewardItemIconCreate( rmap.reward, rmap.condInfo, nextAction );

                            hxmGetRewardIndex = 0;

                            break;
                        }
                    }

                    if ( isAnyToHxMAchieveReward ) {
                        //  達成報酬取得.
                        HunterMissionRewardAchieveList haList = go.hxmDungeonInfo.GetDungeonData(
                            (HunterMissionType)go.dungeonTypeIndex, go.dungeonIndex
                        ).achieveReward;

                        bool reloadFlag = false;

                        // Scans from the resume index for the next achievement whose bit (id - 1)
                        // is set. Only one reward is shown per pass, and hxmGetRewardIndex keeps i
                        // + 1 for the next pass. For example, with bits 5, the achievements with
                        // ids 1 and 3 are shown in list order.
                        for ( int i = hxmGetRewardIndex; i < haList.rewards.Count; ++i ) {
                            HunterMissionRewardAchieve achieve = haList.rewards[i];

                            if ( !IsCheckRewardBit( go.rewardHxMPresentBits, achieve.id - 1 ) ) {
                                continue;
                            }

                            reloadFlag = true;

                            hxmGetRewardIndex = i + 1;
                            break;
                        }

                        if ( reloadFlag ) {
                            nextAction += () =>
                            {
                                go.PlaySe( "get_rare_character" );
                            };
                            HxMRewardItemIconCreate(
                                haList.rewards[hxmGetRewardIndex-1].reward,
                                haList.rewards[hxmGetRewardIndex-1].condInfo,
                                nextAction
                            );

                            break;
                        }

                        // No set bit is left, so the achievement rewards are done.
                        isAnyToHxMAchieveReward = false;
                    }

                    // Once every hunter reward has been shown, the limited aura phase starts, and
                    // Update shows the limited aura dialog while in it.
                    ChangePhase( Phase.LimitedAuraResult );

				break;
				case Phase.HxMReward:
	                // Each reward window that closes sends control back to the reload step for the
	                // next reward.
	                if ( !hm.mo.hxmRewardWindowTween.isAlive ) {
	                    ChangePhase( Phase.HxMRewardWindowReload );
	                }
				break;
                case Phase.LimitedAuraResult:
                    // 各々で遷移を行うためここでの処理はなし
                    break;
				}
			}
		}

		/// <summary>
		/// Shows a gem row at zero and restarts the spacing timer that DrawGem counts down.
		/// </summary>
		private void DrawRewardGem(GameObject root, UILabel label)
		{
			root.SetActive(true);
			label.text = string.Format(GEM_VALUE_FORMAT, 0);
			rewardTime = DRAW_SPACE_TIME;
		}

		/// <summary> 表示ビットチェック . </summary>
		private bool IsCheckRewardBit( int bits, int index ) {
			// Tests a single bit. Index 2 gives mask 4, so bits 5 (binary 101) returns true and
			// bits 2 returns false.
			int chkBits = 1 << index;

			return ( bits & chkBits ) == chkBits;
		}

	}
}
