/*
 * Builds and drives the unit list page. ArrangeView drops members by material mask and filter
 * bits, marks deck use and mix state, sorts with a member-number tie-break, sizes the scroll view
 * and refreshes the selection totals. ClickUnit routes a tap by page type to a detail page, the
 * mix page, an evolve confirmation or ToggleSelect. isSelectFull, set by UpdateMultiSelect, is
 * what stops ToggleSelect from adding more.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/*
このスクリプトはHomeManagerの部分クラスです。
ユニット一覧の並べ替え・絞り込み・選択
*/
public partial class HomeManager
{
	public partial class PageViewUnit : Home.PageBase
	{
		//--------------------------------------------------------------------
		//一覧の作り直し
		//
		/// <summary>
		/// 所持ユニットから一覧を作り直す。絞り込み (タイプ・属性・レア) と念素材のマスクで外し、
		/// 合成の種類ごとの判定 (GetMixMask) を付けてから、選んだソートで並べる。
		/// デッキのコスト、スクロールの高さ、ソート名と所持数の表示もここで更新する
		/// </summary>
		public void ArrangeView()
		{
			// isFilter and isMask later decide whether the scroll length follows the list or the
			// slot count.
			isFilter = dataSortfilter.IsAnyFilter();
			isMask = isNeedMask;

			// 編成中のデッキとコスト (デッキの入れ替え選択のときだけ使う)
			EditDeckController deckCtrl = type == Type.Select ? hm.CurrentEditDeckCtrl : null;
			deck = deckCtrl != null ? deckCtrl.CurrentDeck : new MemberInfo[0];
			totalCost = deckCtrl != null ? deckCtrl.DeckCost : 0;
			maxCost = go.playerInfo.GetDeckCost();

			// 所持数 (進化素材の判定用)
			unitCounts = new Dictionary<int, int>();
			// Counts copies per unit id across all members; three members with unit id 10 give
			// unitCounts[10] = 3.
			foreach (MemberInfo member in go.playerInfo.members.Values)
			{
				if (!unitCounts.ContainsKey(member.unitId))
				{
					unitCounts.Add(member.unitId, 0);
				}
				unitCounts[member.unitId]++;
			}

			System.Action<SortUnit.UnitInfo> maskAction = GetMixMask();
			unitInfos = new List<SortUnit.UnitInfo>();
			foreach (MemberInfo member in go.playerInfo.members.Values)
			{
				Unit unit = go.GetUnit(member.unitId);
				// Members whose unit data is missing, or that the material mask rejects, are
				// dropped before a UnitInfo is built.
				if (unit == null || !IsMaskPass(unit))
				{
					continue;
				}
				SortUnit.UnitInfo unitInfo = new SortUnit.UnitInfo(member);
				if (!IsFilterPass(unitInfo))
				{
					continue;
				}
				unitInfo.isUseNowDeck = GetDeckIndex(member) >= 0;
				// For treasure hunter selection the in-use flag looks at the treasure deck only;
				// otherwise any deck counts.
				unitInfo.isUseAnyDeck = isTreasureHunterMultiSelector || type == Type.TreasureHunterSelect ? go.IsInTreasureDeck(member) : go.IsInAnyDeck(member);
				if (maskAction != null)
				{
					maskAction(unitInfo);
				}
				unitInfos.Add(unitInfo);
			}

			// ソート (同じ値の中は管理番号順)
			sortType = SortUnit.SortArg.CheckSortUnit(sortType);
			Comparison<SortUnit.UnitInfo> comparison = SortUnit.SortArg.UnitComparison[(int)sortType];
			// Ties on the chosen key fall back to ascending member number, so equal units keep the
			// same order between rebuilds.
			unitInfos.Sort((a, b) =>
			{
				int result = comparison(a, b);
				return result != 0 ? result : a.mi.no - b.mi.no;
			});
			// Reversal flips the whole order, tie-break included, so equal units then run by
			// descending member number.
			if (sortOrderReverse)
			{
				unitInfos.Reverse();
			}

			// The clamp keeps the label lookup inside the sort enum's range.
			hm.viewUnitSortLabel.text = go.homeStringList.GetString((HomeSortAlgEnum)Mathf.Clamp((int)sortType, 0, (int)SortUnit.SortArg.SortType.Max - 1));
			int memberCount = go.playerInfo.members.Count;
			// The total turns red when members exceed memberSlotCount; it counts all members, not
			// the filtered list.
			string color = (memberCount <= go.playerInfo.memberSlotCount) ? string.Empty : "[ff0000]";
			hm.viewUnitMemberCountLabel.text = string.Format("{0}{1}[ffffff]/{2}", color, memberCount, go.playerInfo.memberSlotCount);

			// スクロール: 1行5個、120ずつ。絞り込み中は一覧の数、そうでなければ枠数まで
			if (isShortScroll)
			{
				scrollView = type == Type.TreasureHunterReserve ? scrollViewTreasureReserve : scrollViewShort;
			}
			else
			{
				scrollView = scrollViewFull;
			}
			// Example: 7 filtered units give rows max((7 + 4) / 5, 5) = 5; unfiltered, 43 units
			// and 50 slots give count 50, 10 rows and height 1260 minus viewHeight.
			int count = (isFilter || isMask) ? unitInfos.Count : Mathf.Max(unitInfos.Count, go.playerInfo.memberSlotCount);
			int rows = Mathf.Max((count + 4) / 5, 5);
			scrollView.height = Mathf.Max(0, 120 * rows + 60 - scrollView.viewHeight);
			scrollView.y = Mathf.Clamp(scrollView.y, 0, scrollView.height);
			if (!scrollView.isEnable)
			{
				hm.viewUnitImageScrollPanel.ResetClipRange();
			}

			UpdateMultiSelect();
		}

		//念素材の選択では、その念の素材だけを出す
		private bool IsMaskPass(Unit unit)
		{
			// Only the three Nen material selection types narrow the list; every other type passes
			// all units.
			switch (type)
			{
			case Type.NenRenMix2:	return unit.IsAbilityUpMaterial;
			case Type.NenHatsuMix2:	return unit.IsSkillUpMaterial;
			case Type.NenTenMix2:	return unit.IsParamUpMaterial;
			}
			return true;
		}

		//絞り込み。二人娘はどちらかが合えば通す
		private bool IsFilterPass(SortUnit.UnitInfo unitInfo)
		{
			DataHomeSortFilter filter = dataSortfilter;
			// The type filter is a bit mask over type values: type 2 passes when bit 2 (value 4)
			// is set, and a double character also passes on its sub type.
			if (filter.IsFilterType() && !IsBit(filter.BitType, unitInfo.type1) && !(unitInfo.isDouble && IsBit(filter.BitType, unitInfo.subType1)))
			{
				return false;
			}
			if (filter.IsFilterAttr() && !IsBit(filter.BitAttr, unitInfo.attr) && !(unitInfo.isDouble && IsBit(filter.BitAttr, unitInfo.subAttr)))
			{
				return false;
			}
			// Rarity has no sub value, so double characters are checked on their main rarity only.
			if (filter.IsFilterRare() && !IsBit(filter.BitRare, unitInfo.rare))
			{
				return false;
			}
			return true;
		}

		private static bool IsBit(int bits, int value)
		{
			// value & 31 keeps the shift within 0 to 31, so value 33 tests bit 1.
			return (bits & (1 << (value & 31))) != 0;
		}

		//--------------------------------------------------------------------
		//新規マーク
		//
		/// <summary>
		/// 一覧を閉じたときに新規マークをすべて消す
		/// </summary>
		public void RemoveNewAll()
		{
			if (go.playerInfo.newUnits.Count == 0)
			{
				return;
			}
			go.playerInfo.newUnits.Clear();
			go.playerInfo.Save();
			hm.UpdateAllNewCount();
		}

		//--------------------------------------------------------------------
		//マルチセレクト
		//
		/// <summary>
		/// 選んだユニットの表示と、選択数・コスト・売却額・合成費用を更新する。
		/// 上限に達していれば isSelectFull が立ち、一覧の他のユニットは選べなくなる
		/// </summary>
		public void UpdateMultiSelect()
		{
			MultiSelector ms = hm.multiSelector;
			int count = hm.selectedUnits.Count;
			switch (type)
			{
			case Type.MultiSelect:
				{
					multiTotalCost = 0;
					foreach (MemberInfo member in hm.selectedUnits)
					{
						Unit unit = go.GetUnit(member.unitId);
						int cost = unit.CostWithAbility(member.abilityLevel, unit.IsDoubleCharacterMain);
						// A double character's main unit counts its cost twice: cost 12 adds 24 to
						// the total.
						multiTotalCost += unit.IsDoubleCharacterMain ? cost + cost : cost;
					}
					// The total turns red once it passes the player's deck cost, but OK stays
					// enabled for this type.
					ms.costValue.text = string.Format("{0}{1}[ffffff] / {2}", multiTotalCost <= maxCost ? "[ffffff]" : "[ff0000]", multiTotalCost, maxCost);
					ms.ReflectUnits(hm.selectedUnits);
					// The selection is full when it fills every deck icon slot.
					isSelectFull = count >= ms.unitDeckIcon.Length;
					ms.isClearButtonEnabled = count > 0;
					ms.isOkButtonEnabled = true;
				}
				break;
			case Type.Sell:
				{
					int totalPrice = 0;
					foreach (MemberInfo member in hm.selectedUnits)
					{
						totalPrice += go.GetUnit(member.unitId).GetPrice(member);
					}
					ms.param1ValueLabel.text = count.ToString();
					ms.param2ValueLabel.text = totalPrice.ToString();
					// Selling holds at most as many units as the sell confirmation has icons.
					isSelectFull = count >= hm.confirmSell.units.Length;
					ms.isClearButtonEnabled = count > 0;
					ms.isOkButtonEnabled = count > 0;
				}
				break;
			case Type.StrMix2:
			case Type.NenRenMix2:
			case Type.NenHatsuMix2:
			case Type.NenTenMix2:
				{
					ms.param1ValueLabel.text = string.Format("{0} / {1}", count, maxMaterial);
					int totalRing = 0;
					if (hm.editMixBaseMemberInfo != null)
					{
						// Ring cost is materials × base level × mixRingPerLevel: 3 materials on a
						// level 20 base at 50 per level cost 3000; with no base chosen it is 0.
						totalRing = count * hm.editMixBaseMemberInfo.level * go.playerParamInfo.mixRingPerLevel;
					}
					bool isEnoughMoney = totalRing <= go.playerInfo.money;
					ms.param2NameLabel.text = go.homeStringList.GetString(isEnoughMoney ? HomeUnitViewEnum.Mes_SelectStrMoney : HomeUnitViewEnum.Mes_SelectStrNotEnoughMoney);
					ms.param2ValueLabel.text = string.Format("{0}{1}", isEnoughMoney ? string.Empty : "[ff0000]", totalRing);
					isSelectFull = count >= maxMaterial;
					ms.isClearButtonEnabled = count > 0;
					ms.isOkButtonEnabled = count > 0 && isEnoughMoney;
				}
				break;
			case Type.TreasureHunterRegular:
			case Type.TreasureHunterReserve:
				{
					// Regular and reserve lists each reflect into their own selector, and neither
					// blocks OK.
					TreasureHunterSelector ts = type == Type.TreasureHunterRegular ? hm.treasureHunterRegularSelector : hm.treasureHunterReserveSelector;
					ts.ReflectUnits(hm.selectedUnits);
					isSelectFull = count >= ts.unitDeckIcon.Length;
					ts.isClearButtonEnabled = count > 0;
					ts.isOkButtonEnabled = true;
				}
				break;
			}
		}

		//--------------------------------------------------------------------
		//押した
		//
		/// <summary>
		/// 一覧のユニットを押した。閲覧・選択は確認画面へ、素材選択は選択の付け外し、
		/// 合成のベース選択は合成画面へ、進化は進化の確認画面へ
		/// </summary>
		public void ClickUnit(CUnit target)
		{
			// Negative indexes are empty slots; disabled icons take no click.
			if (target == null || target.index < 0 || target.index >= unitInfos.Count || !target.isEnabled)
			{
				return;
			}
			MemberInfo memberInfo = unitInfos[target.index].mi;
			if (memberInfo == null)
			{
				return;
			}

			switch (type)
			{
			case Type.View:
				hm.unitDetailMemberInfo = memberInfo;
				hm.pageConfirmUnit.type = PageConfirmUnit.Type.View;
				hm.TransitTo(TransitMode.ConfirmUnit);
				break;
			case Type.Select:
			case Type.TreasureHunterSelect:
				hm.unitDetailMemberInfo = memberInfo;
				hm.pageConfirmUnit.type = PageConfirmUnit.Type.Edit;
				hm.TransitTo(TransitMode.ConfirmUnit);
				break;
			case Type.StrMix:
			case Type.NenRenMix:
			case Type.NenHatsuMix:
			case Type.NenTenMix:
				hm.editMixBaseMemberInfo = memberInfo;
				SetMaxMixMaterial(unitInfos[target.index]);
				hm.InitMaterialUnits();
				hm.TransitTo(TransitMode.EditStrMix);
				break;
			case Type.EvoMix:
				// Each evolution type hands ToEvoMixConfirm its own test on the unit.
				ToEvoMixConfirm(memberInfo, unit => unit.IsEvoMixEnabled);
				break;
			case Type.EvoLimitedMix:
				ToEvoMixConfirm(memberInfo, unit => unit.IsEvo2MixEnabled);
				break;
			case Type.DegMix:
				ToEvoMixConfirm(memberInfo, unit => unit.IsDegMixEnabled);
				break;
			case Type.MultiSelect:
			case Type.Sell:
			case Type.StrMix2:
			case Type.NenRenMix2:
			case Type.NenHatsuMix2:
			case Type.NenTenMix2:
			case Type.TreasureHunterRegular:
			case Type.TreasureHunterReserve:
				ToggleSelect(unitInfos[target.index]);
				break;
			}
		}

		//素材・複数選択の付け外し
		private void ToggleSelect(SortUnit.UnitInfo unitInfo)
		{
			MemberInfo memberInfo = unitInfo.mi;
			int selectedIndex = hm.GetSelectedIndex(memberInfo);
			// Removal works even when the selection is full; only adding is refused then.
			if (selectedIndex >= 0)
			{
				hm.selectedUnits.RemoveAt(selectedIndex);
				hm.selectingMembersSecondNameList.Remove(unitInfo.SecondNameId);
			}
			else
			{
				if (isSelectFull)
				{
					return;
				}
				hm.selectedUnits.Add(memberInfo);
				// A second name id is recorded only in treasure hunter multi-selection and only
				// when it is 0 or more.
				if (isTreasureHunterMultiSelector && unitInfo.SecondNameId >= 0)
				{
					hm.selectingMembersSecondNameList.Add(unitInfo.SecondNameId);
				}
			}
			// NenTen mix also recomputes the parameter boost before the totals refresh.
			if (isNenTenMix)
			{
				UpdateParamBoostResult();
			}
			UpdateMultiSelect();
		}

		//才能開花合成で使えるか (選択中の素材すべてに対して)
		private bool CheckStrMixPattern(Unit unit, List<MemberInfo> members)
		{
			// Every selected material must pass the check against unit; an empty list returns
			// true.
			foreach (MemberInfo member in members)
			{
				if (!CheckStrMixPattern(go.GetUnit(member.unitId), unit))
				{
					return false;
				}
			}
			return true;
		}
	}
}
