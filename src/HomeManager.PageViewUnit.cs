/*
 * Runs the home screen's unit list page. A fixed grid of 35 icons is built once, and while the
 * page is on, each Update repaints it from the sorted unit list, shifted by the scrolled row
 * count. For each visible slot, SetViewUnitScroll uses the page's current mode to decide whether
 * the unit can be picked. It also sets the in-use, dark, evo2, red and purple marks and picks a
 * status label, and a tutorial filter can still veto selection afterwards. Other helpers total the
 * experience, ring cost and limit points of the selected materials, derive the material cap, and
 * step through the list one entry at a time while moving the scroll by whole rows.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Linq;
/*
このスクリプトはHomeManagerの部分クラスです。
*/
using ParameterIndex = System.Int32;

//-----------------------------------------------
public partial class HomeManager
{
	//ユニット図鑑
	public partial class PageViewUnit : Home.PageBase
	{
		//コストオーバークロニクル:セリフ1
		private enum StringType 
		{
			/// <summary>
			/// Each value is cast to int and used as an index into statStringList, so the order of
			/// these values must match the order of that list.
			/// </summary>
			CostOver = 0,
			OnlyStr,
			OnlyEvo,
			OnlyEvo2,
			AbilityUp,
			SkillMax,
			AbiMax,
			ParamMax,
			Disable,
			NotEnoughRare,
			Max,
		};

		//モード
		/// <summary>
		/// Values are compared individually by the properties and switches; their numeric
		/// order is not used in any arithmetic.
		/// </summary>
		public enum Type 
		{ 
			View = 0,		//閲覧
			Select,			//選択
			MultiSelect,	//複数選択
			Sell,			//売却
			StrMix,			//才能開花合成
			EvoMix,			//進化合成
			StrMix2,		//才能開花合成2
			Zukan,			//図鑑
			DegMix,			//限界突破合成 縮退
			EvoLimitedMix,	//進化"限定"合成
			NenRenMix,		//念錬合成
			NenHatsuMix,	//念発合成
			NenRenMix2,		//念錬合成2
			NenHatsuMix2,	//念発合成2
			NenTenMix,		//念転合成
			NenTenMix2,		//念転合成2
			TreasureHunterSelect,	// ランダムダンジョン : 攻略メンバーの編成・変更
			TreasureHunterRegular,	// ランダムダンジョン : メンバー確認画面用の正規枠
			TreasureHunterReserve,	// ランダムダンジョン : メンバー確認画面用の予備枠
			Together,				// OnPressTogetherButton
			TogetherOTEREIS,		// OnPressTogetherButton while go.RegularPageDisp
		};

		//-----------------------------------------------
		//更新
		public override void Update()
		{
			base.Update();

			//開閉
			if (isOnChanged)
			{
				// OnChange runs only on the frame isOnChanged is set. Closing the page while in
				// plain View mode also clears every new mark through RemoveNewAll.
				OnChange(panel, isOn);

				if (type == Type.View && !isOn)
				{
					RemoveNewAll();
				}
			}

			//更新
			if (isOn)
			{
				// Icons are repainted only while the page is on, and SetViewUnitScroll itself
				// returns early until CheckLoad has built the grid.
				SetViewUnitScroll();
			}
			foreach (var temp in scrollPanels)
			{
				temp.UpdateEnable();

				// In the short-scroll layout, UpdateMultiSelect is called inside the loop, once
				// for each scroll panel.
				if (isShortScroll)
				{
					UpdateMultiSelect();
				}
			}

			//切り替え
			hm.multiSelector.tween.isOn = isOn && isShortScroll && !isTreasureHunterMultiSelector;
			SetActive(hm.viewUnitMultiSelectorRoot.gameObject, hm.multiSelector.tween.isAlive);

			// The regular and reserve treasure-hunter selectors test go.RegularPageDisp with
			// opposite signs, so at most one of them is on at a time.
			hm.treasureHunterRegularSelector.tween.isOn = isOn && isTreasureHunterMultiSelector && go.RegularPageDisp;
			SetActive(hm.viewUnitTreasureHunterSelectorRegularRoot.gameObject, hm.treasureHunterRegularSelector.tween.isAlive);

			hm.treasureHunterReserveSelector.tween.isOn = isOn && isTreasureHunterMultiSelector && !go.RegularPageDisp;
			SetActive(hm.viewUnitTreasureHunterSelectorReserveRoot.gameObject, hm.treasureHunterReserveSelector.tween.isAlive);
		}

		//開閉
		public void OnChange(UIPanel panel, bool isOn)
		{
			// Before the icon grid exists, the scroll panels are not switched now. Instead, a
			// callback is hooked to the panel's Tween; on tween-in it builds the grid with
			// CheckLoad and then switches every scroll panel with no delay.
			if (!IsReady())
			{
				Tween t = panel.GetComponent<Tween>();
				t.callWhenTweenIn = delegate()
				{
					// The callback clears itself first, so it runs only on the first tween-in
					// after being set.
					t.callWhenTweenIn = null;
					CheckLoad();

					foreach (var scrollPanel in scrollPanels)
					{
						scrollPanel.tween.delay = 0;
						scrollPanel.tween.isOn = isOn;
					}
				};
			}
			else
			{
				if (isOn)
				{
					// Once the grid exists, opening resets every icon to its plain background
					// before the next repaint. The scroll panels then follow with a 0.45 delay.
					ShowAll();
				}

				foreach (var scrollPanel in scrollPanels)
				{
					scrollPanel.tween.delay = 0.45f;
					scrollPanel.tween.isOn = isOn;
				}
			}
		}

		//--------------------------------------------------------------------
		//ユニット強化情報取得
		//
		public void CreateCrystalMixInfo(Unit baseUnit, out int totalExp, out int totalRing)
		{
			totalExp = 0;
			totalRing = 0;

			CrystalMix crystalMix = go.playerParamInfo.crystalMix;
			// Copies the selection and sorts the copy by unitId so that equal units sit next to
			// each other. hm.selectedUnits itself keeps its order.
			var list = new List<MemberInfo>(hm.selectedUnits);
			list.Sort((x,y) =>
			{
				return x.unitId - y.unitId;
			});

			int count = list.Count;
			// Walks the sorted copy one run of equal unitId at a time. The inner loop sums each
			// copy's mix exp against the base unit's attribute, stops at the first different id,
			// and then i jumps to j, the start of the next run.
			for (int i = 0; i < count; )
			{
				Unit unit = go.GetUnit(list[i].unitId);
				int totalTempExp = 0;
				int j = i;
                for (; j < count; j++)
                {
                    if (list[i].unitId != list[j].unitId) break;

					totalTempExp += unit.GetMixExp(baseUnit.attr, list[j].level);
				}
				// The run's percentage is looked up by rarity (rare 1 maps to row 0) and by run
				// length minus one. Both indices are clamped to expRatio.Length - 1, so larger
				// values reuse the last entry. For example, three rare-2 copies use row 1, column
				// 2.
				int ratioVerticalIndex = Mathf.Clamp(unit.rare - 1, 0, crystalMix.expRatio.Length - 1);
				int ratioHorizontalIndex = Mathf.Clamp(j - i - 1, 0, crystalMix.expRatio.Length - 1);

				// Rounded up per run. For example, 301 exp at a table value of 150 gives 451.5,
				// which becomes 452.
				totalExp += Mathf.CeilToInt((long)totalTempExp * go.playerParamInfo.crystalMix[ratioVerticalIndex][ratioHorizontalIndex] * 0.01f);

				i = j;
			}

			// Ring cost ignores the runs: it is the selection count times the base member's level
			// times mixRingPerLevel. For example, 4 materials on a level-10 base at 100 per level
			// cost 4000.
			totalRing = hm.selectedUnits.Count * hm.editMixBaseMemberInfo.level * go.playerParamInfo.mixRingPerLevel;
		}
		public void CreateMixInfo(Unit baseUnit, out int totalExp, out int totalRing)
		{
			totalExp = 0;
			// Unlike the crystal version, this sums each material's mix exp against the whole base
			// unit, with no per-run percentage. Ring cost uses the same formula.
			foreach (var temp in hm.selectedUnits)
			{
				totalExp += go.GetUnit(temp.unitId).GetMixExp(baseUnit, temp.level);
			}
			totalRing = hm.selectedUnits.Count * hm.editMixBaseMemberInfo.level * go.playerParamInfo.mixRingPerLevel;
		}

		//限界突破
		public void CreateLPInfo(Unit baseUnit, out int totalLp)
		{
			totalLp = 0;
			foreach (var temp in hm.selectedUnits)
			{
				// Only materials sharing the base unit's id add limit points, each adding the
				// fixed limitPointMixSameUnit amount. An empty or unrelated selection leaves
				// totalLp at 0.
				if (temp.unitId != baseUnit.id)
				{
					continue;
				}
				totalLp += go.limitedAuraParamBin.limitedAuraParamData.limitPointMixSameUnit;
			}
		}


		//--------------------------------------------------------------------
		//読み込み
		//
		public void CheckLoad()
		{
			//他ページスライドイン後じゃないと、生成できなかったんだよポ・・・
			if (viewUnits != null)
			{
				// A non-null viewUnits makes this a one-time build; IsReady and every repaint
				// depend on it.
				return;
			}

			//数（5列×7行）
			const int Max = 35;
			viewUnits = new EditDeckIcon[Max];

			for (int i = 0; i < viewUnits.Length; i++)
			{
				// Slot i sits at x = 80 + (i mod 5) × 120 and y = -70 - (i div 5) × 120. For
				// example, slot 7 lands at (320, -190).
				Vector3 localPosition = new Vector3(80 + i % 5 * 120, -70 - i / 5 * 120, 0);
				// Each slot is made of three objects on three separate scroll panels, all at the
				// same local position: the deck icon, an icon texture sized 94, and a ground
				// sprite sized 100. SetViewUnitScroll clips all three panels to the same scroll
				// view.
				viewUnits[i] = hm.unitEditDeckIcon.Instantiate<EditDeckIcon>(hm.viewUnitImageScrollPanel.objectRoot, localPosition);
				viewUnits[i].iconTexture = hm.unitEditDeckIconIcon.Instantiate<UITexture>(hm.viewUnitIconScrollPanel.objectRoot, localPosition, new Vector3(94, 94, 1));
				viewUnits[i].iconBgSprite = hm.unitEditDeckIconGround.Instantiate<UISprite>(hm.viewUnitGroundScrollPanel.objectRoot, localPosition, new Vector3(100, 100, 1));
				foreach (var temp in viewUnits[i].GetComponents<UIButtonMessage>())
				{
					// Every UIButtonMessage on the icon targets hm.gameObject, so presses are
					// handled there rather than on the icon.
					temp.target = hm.gameObject;
				}
			}
		}

		//全て無地表示
		public void ShowAll()
		{
			if (viewUnits == null)
			{
				return;
			}

			for (int i = 0; i < viewUnits.Length; i++)
			{
				viewUnits[i].ShowBg();
			}
		}

		//準備できてる？
		public bool IsReady()
		{
			if (viewUnits == null)
			{
				return false;
			}
			return true;
		}

		//--------------------------------------------------------------------
		//更新
		//
		void SetViewUnitScroll()
		{
			if (!IsReady())
			{
				return;
			}
			// repeatCount counts the 5-unit rows scrolled past, and slot i shows list entry i +
			// repeatCount × 5. For example, with repeatCount 3, slot 0 shows entry 15.
			int repeatCount = scrollView.repeatCount;
			for (int i = 0; i < viewUnits.Length; i++)
			{
				int viewUnitsIndex = i + repeatCount * 5;
				if (0 <= viewUnitsIndex && viewUnitsIndex < unitInfos.Count)
				{
					SetViewUnitScroll(viewUnits[i], viewUnitsIndex);
				}
				else if (viewUnitsIndex < go.playerInfo.memberSlotCount)
				{
					// A slot past the sorted list but within memberSlotCount is hidden while a
					// filter or mask is active, and otherwise drawn as Eject(-1). Slots beyond
					// memberSlotCount get Eject(-3).
					if (isFilter || isMask)
					{
						viewUnits[i].Hide();
					}
					else
					{
                        viewUnits[i].Eject(-1);
					}
				}
				else
				{
                    viewUnits[i].Eject(-3);
				}
			}
			//図鑑のスクロールに合わせる
			{
				ScrollPanel imageScrollPanel = hm.viewUnitImageScrollPanel;
				// The image, icon and ground panels take the same clip range from scrollView,
				// which keeps the three layers of every slot aligned.
				imageScrollPanel.SetClipRange(scrollView);
			}
			{
				ScrollPanel iconScrollPanel = hm.viewUnitIconScrollPanel;
				iconScrollPanel.SetClipRange(scrollView);
			}
			{
				ScrollPanel ground = hm.viewUnitGroundScrollPanel;
				ground.SetClipRange(scrollView);
			}
			{
				ScrollPanel fullScrollPanel = hm.viewUnitFullScrollPanel;
				fullScrollPanel.panel.transform.localPosition = new Vector3(0, scrollView.y, 0);
				fullScrollPanel.SetOffset(new Vector2(0, -scrollView.y));
			}
		}
		void SetViewUnitScroll(EditDeckIcon viewUnit, int index)
		{
			SortUnit.UnitInfo unitInfo = unitInfos[index];
			MemberInfo member = unitInfo.mi;

			// An entry with no MemberInfo is drawn empty using the entry's id, and none of the
			// mode checks below run for it.
			if (member == null)
			{
                viewUnit.Eject(unitInfo.id);
				return;
			}
			Unit unit = go.GetUnit(member.unitId);

			bool isUse = unitInfo.isUseNowDeck;
			bool isUseAnyDeck = unitInfo.isUseAnyDeck;

			bool isFavolite = go.playerInfo.isFavoriteUnit(member.no);

			//State
			bool isNowEditing = false;
			// The mode cases below can only clear isCanSelect or set marks and labels, and the
			// tutorial filter after the switch can still clear isCanSelect.
			bool isCanSelect = true;
			bool isDark = false;
			bool isEvo2 = false;
			bool isRed = false;
			bool isPurple = false;
			string stringUp = string.Empty;
			string boostString = string.Empty;

			int selectedIndex = hm.GetSelectedIndex(member);
			if (selectedIndex >= 0)
			{
				// Selected units show their 1-based position in the selection, so selected index 0
				// shows "1".
				viewUnit.SetSelectNo((selectedIndex + 1).ToString());
			}
			else
			{
				viewUnit.SetSelector(false);
			}

			switch (type)
			{
                case Type.Select:
                    {
                        // Units in the deck being edited are locked and flagged as in use. Units
                        // that cannot battle get the label for the only mix they are good for, and
                        // Nen material reuses the OnlyStr text.
                        if (isUse)
                        {
                            isCanSelect = false;
                            isNowEditing = true;
                        }
                        else if (!unit.CanBattle)
                        {
                            isCanSelect = false;
                            if (unit.IsStrMaterial)
                            {
                                stringUp = statStringList[(int)StringType.OnlyStr];
                            }
                            else if (unit.IsEvoMaterial)
                            {
                                stringUp = statStringList[(int)StringType.OnlyEvo];
                            }
                            else if (unit.IsEvo2Material)
                            {
                                stringUp = statStringList[(int)StringType.OnlyEvo2];
                            }
                            else if (unit.IsNenMaterial)
                            {
                                stringUp = statStringList[(int)StringType.OnlyStr];
                            }
                        }
                        else
                        {
                            //==============================
                            // コスト オーバーフロー計算
                            //==============================
                            int swapEmptyCost = hm.editDeckSelectedCost;
                            // A double-character main counts twice, because CostWithAbility is
                            // added to itself. A cost-12 unit therefore counts as 24.
                            int selectCost = unit.CostWithAbility(member.abilityLevel, unit.IsDoubleCharacterMain);
                            if (unit.IsDoubleCharacterMain)
                            {
                                selectCost += selectCost;
                            }

                            {
                                Unit swapUnit = null;
                                // Works out which unit the pick would replace. When the chosen
                                // slot holds a negative id, the unit in the partner slot is used
                                // instead. If that unit or the picked unit has a pair, the
                                // neighbour slot's cost is freed as well.
                                int selectedDeckIndex = hm.CurrentEditDeck[hm.editDeckSelectedIndex];
                                if (selectedDeckIndex < 0)
                                {
                                    int partnerDeckIndex = go.GetPartnerDeckIndex(hm.editDeckSelectedIndex, false);
                                    if (partnerDeckIndex >= 0)
                                    {
                                        int partnerDeckMemberId = hm.CurrentEditDeck[partnerDeckIndex];
                                        if (partnerDeckMemberId > 0)
                                        {
                                            var member2 = go.playerInfo.GetMember(partnerDeckMemberId);
                                            if (member2 != null)
                                            {
                                                swapUnit = go.GetUnit(member2.unitId);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    var swapMember = go.playerInfo.GetMember(selectedDeckIndex);
                                    if (swapMember != null)
                                    {
                                        swapUnit = go.GetUnit(swapMember.unitId);
                                    }
                                }
                                if ((swapUnit != null && swapUnit.pairUnitId > 0) || unit.pairUnitId > 0)
                                {
                                    swapEmptyCost += hm.editDeckSelectedNeighborCost;
                                }
                            }

                            // Rejects the pick when the deck total, minus the freed cost, plus the
                            // new cost exceeds maxCost. For example, total 80, freed 10 and new 25
                            // give 95, which shows CostOver when maxCost is 90.
                            if (totalCost - swapEmptyCost + selectCost > maxCost)
                            {
                                isCanSelect = false;
                                stringUp = statStringList[(int)StringType.CostOver];
                            }
                            else if (hm.editDeckSelectedIndex >= 2)
                            {
                                // Slots 2 and up check against their partner slot. A non-double
                                // unit cannot go in where the partner is a double-character main,
                                // and a double unit cannot go into a slot that has no partner
                                // index.
                                bool isSelectDoubleCharacter = unit.IsDoubleCharacterMain;
                                bool isDeckMemberDoubleCharacter = false;

                                int partnerDeckIndex = go.GetPartnerDeckIndex(hm.editDeckSelectedIndex, false); // セレクト画面の副メンバー
                                if (partnerDeckIndex >= 0)
                                {
                                    int partnerDeckMemberId = hm.CurrentEditDeck[partnerDeckIndex];
                                    if (partnerDeckMemberId > 0)
                                    {
                                        var member2 = go.playerInfo.GetMember(partnerDeckMemberId);
                                        isDeckMemberDoubleCharacter = member2.IsDoubleCharacterMain();
                                    }
                                }

                                bool isError = false;

                                // デッキを入れ替える前に二人娘センター登録していた場合
                                // タッチしたメンバーが二人娘センター以外の場合、二人娘センター登録不可
                                if (isSelectDoubleCharacter != isDeckMemberDoubleCharacter && isSelectDoubleCharacter == false)
                                {
                                    isError = true;
                                }
                                // スワップする二人娘でないメンバーが存在しない場合
                                // 二人娘センターに登録すると副メンバーを変更する必要があるので、不可にする。
                                else if (partnerDeckIndex < 0)
                                {
                                    if (isSelectDoubleCharacter)
                                    {
                                        isError = true;
                                    }
                                }

                                if (isError)
                                {
                                    isCanSelect = false;
									stringUp = statStringList[(int)StringType.Disable];
                                }
                            }
                        }
                        break;
                    }
				case Type.MultiSelect:
					{
						//選ばれている場合ふぇいど
						if (viewUnit.IsSelect())
						{

						}
						//最大値に達しているか
						else if (isSelectFull)
						{
							isCanSelect = false;
						}
						else
						{
							if (!unit.CanBattle)
							{
								isCanSelect = false;
								if (unit.IsStrMaterial)
								{
									stringUp = statStringList[(int)StringType.OnlyStr];
									// A break inside a switch case leaves the whole switch, so
									// once a material label is set, the pair and cost checks below
									// are skipped.
									break;
								}
								if (unit.IsEvoMaterial)
								{
									stringUp = statStringList[(int)StringType.OnlyEvo];
									break;
								}
								if (unit.IsEvo2Material)
								{
									stringUp = statStringList[(int)StringType.OnlyEvo2];
									break;
								}
								if (unit.IsNenMaterial)
								{
									stringUp = statStringList[(int)StringType.OnlyStr];
									break;
								}
							}

							if (unit.pairUnitId > 0 && !hm.CanSetDoubleCharacter(type))
							{
								isCanSelect = false;
								stringUp = statStringList[(int)StringType.Disable];
								break;
							}
							int cost = unit.CostWithAbility(member.abilityLevel, unit.IsDoubleCharacterMain);
							if (unit.IsDoubleCharacterMain)
							{
								cost += cost;
							}

							// Tests the running multi-selection total, multiTotalCost, instead of
							// the deck total, after the same doubling for double-character mains.
							if (multiTotalCost + cost > maxCost)
							{
								isCanSelect = false;
								stringUp = statStringList[(int)StringType.CostOver];
							}

						}
						break;
					}
				case Type.Sell:
					{
						//使用中
						if (isUseAnyDeck)
						{
							isNowEditing = true;
						}

                        //使用中かお気に入り
                        if (isUseAnyDeck || isFavolite)
						{
							isCanSelect = false;
						}
						else
						{
							//選ばれている場合ふぇいど
							if (viewUnit.IsSelect())
							{

							}
							//最大値に達しているか
							else if (isSelectFull)
							{
								isCanSelect = false;
							}
						}
						break;
					}
				case Type.StrMix:
					{
						//使用中
						if (isUseAnyDeck)
						{
							isNowEditing = true;
						}
                        // A unit that cannot be str-mixed is locked. When one of the material
                        // labels applies, break skips the pattern and max checks; otherwise those
                        // checks still run.
                        if (!unit.CanStrMix)
                        {
                            isCanSelect = false;
							if (unit.IsStrMaterial)
                            {
                                stringUp = statStringList[(int)StringType.OnlyStr];
                                break;
                            }
                            if (unit.IsEvoMaterial)
                            {
                                stringUp = statStringList[(int)StringType.OnlyEvo];
                                break;
                            }
							if (unit.IsNenMaterial)
							{
								stringUp = statStringList[(int)StringType.OnlyStr];
								break;
							}
                        }
						// A failed pattern check against the current selection locks the unit with
						// the OnlyStr label. Otherwise, a unit whose level, ability, skill and
						// limit aura are all at max is locked with no label.
						if (!CheckStrMixPattern(unit, hm.selectedUnits))
						{
							isCanSelect = false;
							stringUp = statStringList[(int)StringType.OnlyStr];
						}
						// 全て最大だったら選べなくする
						else if (CheckMaxMax(unit, member.level, member.skillLevel, member.abilityLevel, member))
                        {
							isCanSelect = false;
						}
						break;
					}
				case Type.NenRenMix:
				{
					//使用中
					if (isUseAnyDeck)
					{
						isNowEditing = true;
					}
					if (unit.CanBattle == false)
					{
						isCanSelect = false;
						stringUp = statStringList[(int)StringType.Disable];
					}
					else if (unitInfo.isAbiUp == false)
					{
						isCanSelect = false;
						stringUp = statStringList[(int)StringType.AbiMax];
					}
					break;
				}
				case Type.NenRenMix2:
				{
					//選ばれている場合ふぇいど
					if (viewUnit.IsSelect())
					{
						break;
					}
					//お気に入り
					if (isFavolite)
					{
						isCanSelect = false;
						break;
					}
					//ベースユニットよりレア度が低い
					Unit baseUnit = go.GetUnit(hm.editMixBaseMemberInfo.unitId);
					// A material must be at least as rare as the base. For example, a rare-4 base
					// rejects a rare-3 material with NotEnoughRare.
					if (baseUnit.rare > unitInfo.rare)
					{
						isCanSelect = false;
						stringUp = statStringList[(int)StringType.NotEnoughRare];
					}
					//最大値に達しているか
					else if (isSelectFull)
					{
						isCanSelect = false;
						// On a full selection, the AbiMax label is shown only when maxMaterial is
						// exactly 5; other caps lock the icon silently. A selection already at or
						// past maxMaterial also locks the icon, this time always with AbiMax.
						if (maxMaterial == 5)
						{
							stringUp = statStringList[(int)StringType.AbiMax];
						}
					}
					else if (hm.selectedUnits.Count >= maxMaterial)
					{
						isCanSelect = false;
						stringUp = statStringList[(int)StringType.AbiMax];
					}
					break;
				}
				case Type.NenHatsuMix:
				{
					//使用中
					if (isUseAnyDeck)
					{
						isNowEditing = true;
					}
					if (unit.CanBattle == false)
					{
						isCanSelect = false;
						stringUp = statStringList[(int)StringType.Disable];
					}
					else if (unitInfo.isSkillUp == false)
					{
						isCanSelect = false;
						stringUp = statStringList[(int)StringType.SkillMax];
					}
					break;
				}
				case Type.NenHatsuMix2:
				{
					//選ばれている場合ふぇいど
					if (viewUnit.IsSelect())
					{
						break;
					}
					//お気に入り
					if (isFavolite)
					{
						isCanSelect = false;
					}
					//最大値に達しているか
					else if (isSelectFull)
					{
						isCanSelect = false;
						if (maxMaterial == 5)
						{
							stringUp = statStringList[(int)StringType.SkillMax];
						}
					}
					else if (hm.selectedUnits.Count >= maxMaterial)
					{
						isCanSelect = false;
						stringUp = statStringList[(int)StringType.SkillMax];
					}
					break;
				}
				case Type.NenTenMix:
				{
					//使用中
					if (isUseAnyDeck)
					{
						isNowEditing = true;
					}
					if (unit.CanBattle == false)
					{
						isCanSelect = false;
						stringUp = statStringList[(int)StringType.Disable];
					}
					else if (unit.boost.IsExistBoost() == false)
					{
						isCanSelect = false;
					}
					else if (unitInfo.isParamUp == false)
					{
						isCanSelect = false;
						stringUp = statStringList[(int)StringType.ParamMax];
					}
					break;
				}
				case Type.NenTenMix2:
				{
					//選ばれている場合ふぇいど
					if (viewUnit.IsSelect())
					{
						break;
					}
					//お気に入り
					if (isFavolite)
					{
						isCanSelect = false;
					}
					//最大値に達しているか
					else if (isSelectFull)
					{
						isCanSelect = false;
						// On a full selection, IsLimitedParamBoost only chooses whether ParamMax
						// is shown. Otherwise it locks the unit. Surviving param-up materials show
						// their single boost with a plus sign, for example "+3".
						if (IsLimitedParamBoost(unit))
						{
							stringUp = statStringList[(int)StringType.ParamMax];
						}
					}
					//入れたら上限を超える
					else if (IsLimitedParamBoost(unit))
					{
						isCanSelect = false;
						stringUp = statStringList[(int)StringType.ParamMax];
					}
					//念転強化値を表示
					else if (unit.IsParamUpMaterial)
					{
						boostString = "+" + hm.GetSingleBoostParam(member);
					}
					break;
				}
				case Type.EvoMix:
					{
						//使用中
						if (isUseAnyDeck)
						{
							isNowEditing = true;
						}
						// These two flags are independent: a unit that is not evo-enabled is
						// locked, while IsEvoMixEnabled being false only darkens the icon.
						if (unitInfo.isEvoEnabled == false)
						{
							isCanSelect = false;
						}
						if (unit.IsEvoMixEnabled == false)
						{
							isDark = true;
						}
						break;
					}
				case Type.EvoLimitedMix:
				{
					// isEvo2 later sets the evo2 look and hides the new badge. DegMix below
					// repeats this pattern with IsDegMixEnabled, yet both modes read
					// unitInfo.isEvo2Enabled for selectability.
					isEvo2 = unit.IsEvo2MixEnabled;
					if (isEvo2)
					{
						viewUnit.SetEvo2Type(type);
					}
					//使用中
					if (isUseAnyDeck)
					{
						isNowEditing = true;
					}
					if (unitInfo.isEvo2Enabled == false)
					{
						isCanSelect = false;
					}
					if (unit.IsEvo2MixEnabled == false)
					{
						isDark = true;
					}
					break;
				}
				case Type.DegMix:
				{
					isEvo2 = unit.IsDegMixEnabled;
					if (isEvo2)
					{
						viewUnit.SetEvo2Type(type);
					}
					//使用中
					if (isUseAnyDeck)
					{
						isNowEditing = true;
					}
					if (unitInfo.isEvo2Enabled == false)
					{
						isCanSelect = false;
					}
					if (unit.IsDegMixEnabled == false)
					{
						isDark = true;
					}
					break;
				}
				case Type.StrMix2:
					{
						// 念ユニットは使用不可
                        if (unit.IsNenMaterial)
                        {
                            isCanSelect = false;
                            stringUp = statStringList[(int)StringType.Disable];
                            break;
                        }

						//ベースユニット
						Unit baseUnit = hm.editMixBaseInfo.unitInfo;

						//特性
						if (CheckMixupAbility(hm.editMixBaseInfo.evoAbilityTree, baseUnit, unit))
						{
							isRed = true;
						}

						//異限界突破
						if (CheckLimitPointUp(baseUnit, unit))
						{
							isPurple = true;
						}

						//除外
						bool equal = member == hm.editMixBaseMemberInfo;
						// The base member itself and any unit in a deck are locked and flagged as
						// in use. The rest go through the favourite, selected, full and pattern
						// checks in that order, and the first match decides.
						if (isUseAnyDeck || equal)
						{
							isNowEditing = true;
							isCanSelect = false;
						}
						//お気に入り
						else if (isFavolite)
						{
							isCanSelect = false;
						}
						//選ばれている場合ふぇいど
						else if (viewUnit.IsSelect())
						{
						}
						//最大値に達しているか
						else if (isSelectFull)
						{
							isCanSelect = false;
						}
						//才能開花合成の場合は、ユニットの条件で使用可能かをチェック
						else if (!CheckStrMixPattern(baseUnit, unit))
						{
							isCanSelect = false;
							stringUp = statStringList[(int)StringType.OnlyStr];
						}
						break;
					}
				case Type.TreasureHunterSelect:
					{
						if (isUseAnyDeck)
						{
							isCanSelect = false;
							isNowEditing = true;
							break;
						}

						// A unit whose second-name id is already occupied is allowed only when it
						// replaces a selected unit with the same name id from m_secondNameChecker.
						// With nothing selected, it is disabled.
						if (hm.occupiedMembersSecondNameList.Contains(unitInfo.SecondNameId))
						{
							if (hm.selectedUnitInfo == null)
							{
								isCanSelect = false;
								stringUp = statStringList[(int)StringType.Disable];
								break;
							}

							// 二つ名重複は、入れ替えの場合許容する。
							int un1 = hm.m_secondNameChecker.GetNameId(hm.selectedUnitInfo);
							int un2 = hm.m_secondNameChecker.GetNameId(unitInfo.mi);
							if (un1 != un2)
							{
								isCanSelect = false;
								stringUp = statStringList[(int)StringType.Disable];
								break;
							}
						}

						if (!unit.CanBattle)
						{
							isCanSelect = false;
							if (unit.IsStrMaterial)
							{
								stringUp = statStringList[(int)StringType.OnlyStr];
							}
							else if (unit.IsEvoMaterial)
							{
								stringUp = statStringList[(int)StringType.OnlyEvo];
							}
							else if (unit.IsEvo2Material)
							{
								stringUp = statStringList[(int)StringType.OnlyEvo2];
							}
							else if (unit.IsNenMaterial)
							{
								stringUp = statStringList[(int)StringType.OnlyStr];
							}
							break;
						}

						// In the treasure-hunter confirm flow, slots 2 to 4 apply the same
						// double-character partner rule as Select. The partner is read from the
						// current dungeon's treasure deck instead of the edit deck.
						if (hm.CallByTransitMode == TransitMode.TreasureHunterConfirm
							&& hm.editDeckSelectedIndex >= 2 && hm.editDeckSelectedIndex <= 4)
						{
							bool isSelectDoubleCharacter = unit.IsDoubleCharacterMain;
							bool isDeckMemberDoubleCharacter = false;

							int partnerDeckIndex = go.GetPartnerDeckIndex(hm.editDeckSelectedIndex, true); // セレクト画面の副メンバー
							if (partnerDeckIndex >= 0)
							{
								var td = go.playerInfo.GetTreasureDeck(go.dungeonIndex);
								if (td.selectionDeckUnits[partnerDeckIndex] > 0)
								{
									var member2 = go.playerInfo.GetMember(td.selectionDeckUnits[partnerDeckIndex]);
									isDeckMemberDoubleCharacter = member2.IsDoubleCharacterMain();
								}
							}

							bool isError = false;

							// デッキを入れ替える前に二人娘センター登録していた場合
							// タッチしたメンバーが二人娘センター以外の場合、二人娘センター登録不可
							if (isSelectDoubleCharacter != isDeckMemberDoubleCharacter && isSelectDoubleCharacter == false)
							{
								isError = true;
							}
							// スワップする二人娘でないメンバーが存在しない場合
							// 二人娘センターに登録すると副メンバーを変更する必要があるので、不可にする。
							else if (partnerDeckIndex < 0)
							{
								if (isSelectDoubleCharacter)
								{
									isError = true;
								}
							}

							if (isError)
							{
								isCanSelect = false;
								stringUp = statStringList[(int)StringType.Disable];
							}
						}

						break;
					}
				case Type.TreasureHunterRegular:
				case Type.TreasureHunterReserve:
                    {
						if (isUseAnyDeck)
						{
							isCanSelect = false;
							isNowEditing = true;
							break;
						}

						//選ばれている場合ふぇいど
						if (viewUnit.IsSelect())
						{
							break;
						}
						//最大値に達しているか
						if (isSelectFull)
						{
							isCanSelect = false;
							break;
						}

						// Name clashes are checked against both the occupied list and the list
						// being selected, and there is no swap exception here.
						if (hm.occupiedMembersSecondNameList.Contains(unitInfo.SecondNameId) || hm.selectingMembersSecondNameList.Contains(unitInfo.SecondNameId))
						{
							isCanSelect = false;
							stringUp = statStringList[(int)StringType.Disable];
							break;
						}

						if (!unit.CanBattle)
						{
							isCanSelect = false;
							if (unit.IsStrMaterial)
							{
								stringUp = statStringList[(int)StringType.OnlyStr];
								break;
							}
							if (unit.IsEvoMaterial)
							{
								stringUp = statStringList[(int)StringType.OnlyEvo];
								break;
							}
							if (unit.IsEvo2Material)
							{
								stringUp = statStringList[(int)StringType.OnlyEvo2];
								break;
							}
							if (unit.IsNenMaterial)
							{
								stringUp = statStringList[(int)StringType.OnlyStr];
								break;
							}
						}

						// The pair check applies only to the regular frame; reserve picks skip it.
						if (type == Type.TreasureHunterRegular && unit.pairUnitId > 0 && !hm.CanSetDoubleCharacter(type))
						{
							isCanSelect = false;
							stringUp = statStringList[(int)StringType.Disable];
						}
						break;
					}
			}//switch

			//----------------------------------------------------------------
			// メイン常設対応のため、ここで最後に弾きを実施

			if (TutorialController.isReady)
			{
				// 汎用ガイダンス対応（押しちゃいけないやつを押すのを禁止)
				TutorialController instance = TutorialController.instance;
				{
					if (instance.homeConfig.unitList.enableSelectFilter)
					{
						// Runs after the switch, so it can only remove selectability. While the
						// filter is enabled, only list indices named in selectFilterNo stay
						// pickable.
						isCanSelect &= instance.homeConfig.unitList.selectFilterNo.Contains(index);
					}
				}
			}



			//----------------------------------------------------------------
			// 後はUIを描写
			// ユニット
			viewUnit.index = index;
            viewUnit.SetCharaType(false, member.unitId);

			// 選択できない
			viewUnit.isDark = isDark;
			// 更新
            viewUnit.isEnabled = isCanSelect;
			// 進化？
			viewUnit.SetEvo2(isEvo2);
			// MaskEvo2 follows isEvo2Enabled in every mode, not only in the evo modes.
			viewUnit.MaskEvo2(!unitInfo.isEvo2Enabled);
			// 新規
			bool isHideNew = isEvo2 || isRed;
			// The new badge is never shown together with the evo2 or ability-up marks.
			viewUnit.SetNew(!isHideNew && go.playerInfo.isNewUnit(member.no));
			// 特性
			viewUnit.SetAbiUp(isRed);
			// 限界突破ラベルを付ける
            viewUnit.SetLPUp(isPurple);
			// 使用中
			viewUnit.SetUsing(isNowEditing);
			// お気に入り
			viewUnit.SetFavorite(isFavolite);
			// ソートによる変化
			viewUnit.SetSortLabel(SortUnit.SortArg.GetString(unitInfo, sortType, type));
			// 満たしていない場合はStatus
			viewUnit.SetStatLabel(stringUp);
			// 念転合成強化値があるならば、ステータスを上書きし
			viewUnit.SetBoostLabel(boostString);
		}

		//レベル・特性・スキル・限界突破が全て最大かチェック
		private bool CheckMaxMax(Unit unit, int level, int skillLevel, int abilityLevel, MemberInfo unitInfo)
		{
			// Returns false at the first value below its max, and level must equal maxLevel
			// exactly. A unit with no skill (skillId of 0 or less) never counts as fully maxed.
			if (level != unit.maxLevel)
			{
				return false;
			}
			if (abilityLevel < unit.abilityCount)
			{
				return false;
			}
			if (unit.skillId <= 0)
			{
				return false;
			}
			Skill skill = go.GetSkill(unit.skillId);
			if (skillLevel < skill.maxLevel)
			{
				return false;
			}

			//限界突破なし
			if (!unit.IsLimitedAuraEnabled)
			{
				return true;
			}

			// The battle aura id is used when it is positive, and the arena id otherwise. The aura
			// level is derived from the member's lpt, and the unit counts as maxed once that level
			// reaches GetLimitedAuraMaxLevel.
			int auraId = unit.limitedAuraIdBattle > 0 ? unit.limitedAuraIdBattle : unit.limitedAuraIdArena;
			int auraLevel;
			int auraPoint;
			go.GetCurrentLimitedAura(auraId, unitInfo.lpt, out auraLevel, out auraPoint);
			return go.GetLimitedAuraMaxLevel(auraId) <= auraLevel;
		}

		//才能開花合成で使えるか
		private bool CheckStrMixPattern(Unit baseUnit, Unit unit)
		{
			// Only an evo2-material base restricts its materials, to units that can battle; any
			// other base accepts every unit.
			if (baseUnit.IsEvo2Material)
			{
				return unit.CanBattle;
			}
			return true;
		}

		//特性が上がるか
		private bool CheckMixupAbility(List<int> abilityTree, Unit baseUnit, Unit unit)
		{
			// A base with no ability never matches. A double-character main matches a material
			// sharing its non-zero doubleEvoTreeId. Any other base matches when the material's id
			// is in abilityTree.
			if (baseUnit.abilityCount == 0)
			{
				return false;
			}
			if (baseUnit.IsDoubleCharacterMain)
			{
				return baseUnit.doubleEvoTreeId != 0 && baseUnit.doubleEvoTreeId == unit.doubleEvoTreeId;
			}
			return abilityTree.Contains(unit.id);
		}

		//限界突破できるか
		private bool CheckLimitPointUp(Unit baseUnit, Unit unit)
		{
			// Only a material with the base's own id counts, and only when the base has its
			// limited aura enabled.
			if (!baseUnit.IsLimitedAuraEnabled)
			{
				return false;
			}
			return baseUnit.id == unit.id;
		}

		//念転強化すでにユニットになり得るかチェック
		private bool IsLimitedParamBoost(Unit unit)
		{
			return CheckMaxParamBoost(unit);
		}

		//念転強化が上限になってるかチェック
		private bool IsAllMaxParamBoost()
		{
			// Passing no unit means only the combined-boost test runs.
			return CheckMaxParamBoost();
		}

		/// <summary>
		/// 念転ステータス上昇値が上限に達しているかチェック
		/// </summary>
		private bool CheckMaxParamBoost(Unit unit = null)
        {
            // Reads resultBoosts, so UpdateParamBoostResult must have run for the current
            // selection. The method returns true when IsParamBoostLimited(resultBoosts) is false.
            // When that call is true, it returns false if no unit is given, and otherwise returns
            // IsMaxParamBoost for the unit's boost type and the current total of that type.
            bool result = true;

            var baseUnit = hm.editMixBaseInfo.unitInfo;

            //かぶっても増えないケース
            result = !baseUnit.IsParamBoostLimited(resultBoosts);

            //相手が増えるケース（結果総上限カウントを踏み越えない場合のみ）
            if (!result && unit != null)
            {
                //そのタイプが
                var paramType = unit.GetBoostType();
                result = baseUnit.IsMaxParamBoost(paramType, resultBoosts.GetBoostParam(paramType));
            }
            return result;
        }

        /// <summary>
        /// No文字列作成
        /// </summary>
        private static string GetNoString(int id)
        {
            // Always emits three digits, taken from the hundreds, tens and ones places of id and
            // each looked up in string10. For example, id 1234 uses 2, 3, 4, and id 7 uses 0, 0,
            // 7.
            var sb = new StringBuilder("No. ");
            sb.Append(string10[(id / 100) % 10]);
            sb.Append(string10[(id / 10) % 10]);
            sb.Append(string10[id % 10]);
            return sb.ToString();
        }

		//フィルターを全てリセット
		public void EjectFilter()
		{
			// Selecting every filter entry and then re-arranging through UpdateSortType leaves the
			// list unfiltered.
			go.homeSortfilter.SelectAll();
			UpdateSortType();
		}
		//ソートを変更した
		public void UpdateSortType()
		{
			ArrangeView();
		}

		//--------------------------------------------------------------------
		//マルチセレクト
		//
		int GetEditDeckPairIndex(int selectedIndex, bool isRemove)
		{
			// Slot 4 never has a pair, and on removal slots 0 and 2 return -1 as well. Otherwise
			// the slot's own member, or its m_partnerIndex partner when the slot is empty,
			// decides: pairUnitId 0 gives -1, and any other value gives the partner index.
			if (selectedIndex == 4)
			{
				return -1;
			}
			if (isRemove)
			{
				if (selectedIndex == 0 || selectedIndex == 2)
				{
					return -1;
				}
			}
			int index = hm.CurrentEditDeck[selectedIndex] > 0 ? selectedIndex : HomeManager.m_partnerIndex[selectedIndex];
			MemberInfo member = go.playerInfo.GetMember(hm.CurrentEditDeck[index]);
			Unit unit = go.GetUnit(member.unitId);
			if (unit.pairUnitId == 0)
			{
				return -1;
			}
			return HomeManager.m_partnerIndex[selectedIndex];
		}

		//--------------------------------------------------------------------
		//個別画面に飛ばす
		//
		void ToEvoMixConfirm(MemberInfo memberInfo, System.Func<Unit, bool> func)
		{
			Unit unit = go.GetUnit(memberInfo.unitId);
			// Opens the confirm page in EvoMix mode only when func accepts the member's unit;
			// otherwise nothing changes.
			if (func(unit))
			{
				hm.unitDetailMemberInfo = memberInfo;
				hm.pageConfirmUnit.type = PageConfirmUnit.Type.EvoMix;
				hm.TransitTo(TransitMode.ConfirmUnit);
			}
		}

		//--------------------------------------------------------------------
		//押した
		//
		public void PressUnit(int index)
		{
			// selectIndex is stored before any check, so a -1 press still overwrites it. A -1
			// press plays no sound, and no negative index starts a long press.
			selectIndex = index;

			//効果音
			if (selectIndex != -1)
			{
				go.PlaySe(SeName.button_select);
			}

			//長押し
			if (selectIndex >= 0)
			{
				hm.isLongPressStart = true;
				// A non-negative press arms the long press and records that row's member in
				// unitDetailMemberInfo, which the detail page reads.
				hm.longPressCallBack = hm.OnLongPressUnit;
				SortUnit.UnitInfo unitInfo = unitInfos[selectIndex];
				hm.unitDetailMemberInfo = unitInfo.mi;
			}
		}

		//--------------------------------------------------------------------
		//スクロール
		//
		//最大合成素材数取得（ユニット一覧から取得）
		public void SetMaxMixMaterial(MemberInfo memberInfo)
		{
			// Builds a fresh row for the member and runs the current mix mask on it, when one
			// exists, so that the cap is read from the masked values.
			var unitInfo = new SortUnit.UnitInfo(memberInfo);
			var maskAction = GetMixMask();
			if (maskAction != null)
			{
				maskAction(unitInfo);
			}

			this.maxMaterial = GetMaxMixMaterial(unitInfo);
		}

		//マスクされた後のUnitInfoから最大合成素材数を取得
		private void SetMaxMixMaterial(SortUnit.UnitInfo unitInfo)
		{
			this.maxMaterial = GetMaxMixMaterial(unitInfo);
		}

		private int GetMaxMixMaterial(SortUnit.UnitInfo unitInfo)
		{
			//念錬・念発合成のみ念の上限値まで
			if (isNenRenMix)
			{
				return unitInfo.abiUp;
			}
			else if (isNenHatsuMix)
			{
				return unitInfo.skillUp;
			}
			return 5;
		}

		
		public MemberInfo GetNext()
		{
			int currentIndex = selectIndex;
			// Wraps around the list: with 12 entries, index 11 moves to 0.
			selectIndex = (selectIndex + 1) % unitInfos.Count;
			OnScrollView(currentIndex, selectIndex);
			return unitInfos[selectIndex].mi;
		}
		public MemberInfo GetBack()
		{
			int currentIndex = selectIndex;
			// Adding Count before the modulo keeps the result non-negative, so index 0 of 12 moves
			// to 11.
			selectIndex = (selectIndex - 1 + unitInfos.Count) % unitInfos.Count;
			OnScrollView(currentIndex, selectIndex);
			return unitInfos[selectIndex].mi;
		}


		void OnScrollView(int currentIndex, int nextIndex)
		{
			if (scrollView == null)
			{
				return;
			}

			// Scrolls only when the row (index / 5) changes, and then by whole loopHeight steps.
			// For example, wrapping from 11 to 0 moves from row 2 to row 0, which changes y by -2
			// × loopHeight.
			int currentRepeatCount = Mathf.FloorToInt(currentIndex / 5f);
			int nextRepeatCount = Mathf.FloorToInt(nextIndex / 5f);
			if (currentRepeatCount == nextRepeatCount)
			{
				return;
			}

			scrollView.y += (nextRepeatCount - currentRepeatCount) * scrollView.loopHeight;
		}

        public void UpdateParamBoostResult()
        {
            if (hm.editMixBaseMemberInfo == null)
            {
                return;
            }
            // Does nothing without a base member. It starts from a clone of the base member's
            // boosts, adds each selected material unit's boosts, and stores a further clone in
            // resultBoosts, which CheckMaxParamBoost reads.
            var boostData = hm.editMixBaseMemberInfo.boost.Clone();
            foreach (var mbi in hm.selectedUnits)
            {
                var materialUnit = go.GetUnit(mbi.unitId);
                boostData.AddBoostParams(materialUnit.boost);
            }
            resultBoosts = boostData.Clone();
        }
	}
}
