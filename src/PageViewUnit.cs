/*
 * Runs the unit list page, whose behaviour depends on type. The modes are viewing, Select and
 * MultiSelect (which return to EditDeck), Sell, the mix types and the treasure hunter selectors.
 * The constructor builds three looping scroll views over the same image panel. Start validates the
 * sort type, refreshes the change buttons, keeps or clears the multi-selection depending on the
 * previous page, arranges the list and sets up the selection footer. ChangeNenStr and
 * ChangeEvolution switch type at runtime and repeat that refresh along with the telop. For mix
 * types, GetMixMask supplies a routine that fills fields on each SortUnit.UnitInfo; the evolution
 * routines check required materials against unitCounts through CheckEvoEnable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYSAREX;

public partial class HomeManager : Singleton<HomeManager>
{
	/**
	 * ユニット一覧ページ
	 *  - 外部からtypeを切り替えると素材選択に
	 */
	public partial class PageViewUnit : Home.PageBase {
		private const string string10 = "0123456789";
		private readonly float FILTER_SCALE    = 20.0f;
		private readonly float NONFILTER_SCALE = 24.8f;
		private readonly float FILTER_POSY;
		/// <summary>
		/// The mode of the page. The predicates below, the telop text, the back target and the mix
		/// routine are all derived from it.
		/// </summary>
		public Type type;
		private bool isFilter;
		private bool isMask;
		private int totalCost;
		private int multiTotalCost;
		private int maxCost;
		private int maxMaterial;
		private List<SortUnit.UnitInfo> unitInfos;
		/// <summary>
		/// Owned count per unit id. CheckEvoEnable reads it to decide whether the required
		/// materials are present.
		/// </summary>
		private Dictionary<int,int> unitCounts;
		public List<ScrollPanel> scrollPanels;
		public ScrollView scrollViewFull;
		public ScrollView scrollViewShort;
		public ScrollView scrollViewTreasureReserve;
		public EditDeckIcon[] viewUnits;
		private bool isSelectFull = false;
		private int selectIndex = 0;
		public ParameterBoostData resultBoosts = new ParameterBoostData();
		/// <summary>
		/// Filled once in Start. The slot index fixes which status message each entry holds, and
		/// the ten slots match the ten assignments there.
		/// </summary>
		private string[] statStringList = new string[10];

		public PageViewUnit(HomeManager hm, Transform root) : base(hm, root) {
			// The list order is full, image, icon, ground.
			scrollPanels = new List<ScrollPanel>();
			scrollPanels.Add(hm.viewUnitFullScrollPanel);
			scrollPanels.Add(hm.viewUnitImageScrollPanel);
			scrollPanels.Add(hm.viewUnitIconScrollPanel);
			scrollPanels.Add(hm.viewUnitGroundScrollPanel);
			// スクロールビュー
			scrollViewFull = hm.viewUnitImageScrollPanel.CreateScrollView();
			scrollViewFull.AddFollow(new Transform[]{ hm.viewUnitIconScrollPanel.transform, hm.viewUnitGroundScrollPanel.transform });
			scrollViewFull.barOffset = -140f;
			scrollViewFull.barHeightOffset = -120f;
			scrollViewFull.isLoop = true;
			scrollViewFull.loopHeight = 120;
			scrollViewFull.loopTop = maxDeleteCount;
			scrollViewShort = hm.viewUnitImageScrollPanel.CreateScrollView(0,-120);
			scrollViewShort.AddFollow(new Transform[]{ hm.viewUnitIconScrollPanel.transform, hm.viewUnitGroundScrollPanel.transform });
			scrollViewShort.barOffset = -140f;
			scrollViewShort.barHeightOffset = -100f;
			scrollViewShort.isLoop = true;
			scrollViewShort.loopHeight = 120;
			scrollViewShort.loopTop = maxDeleteCount;
			scrollViewTreasureReserve = hm.viewUnitImageScrollPanel.CreateScrollView(0,-210);
			scrollViewTreasureReserve.AddFollow(new Transform[]{ hm.viewUnitIconScrollPanel.transform, hm.viewUnitGroundScrollPanel.transform });
			scrollViewTreasureReserve.barOffset = -140f;
			scrollViewTreasureReserve.barHeightOffset = -100f;
			scrollViewTreasureReserve.isLoop = true;
			scrollViewTreasureReserve.loopHeight = 120;
			scrollViewTreasureReserve.loopTop = maxDeleteCount;
		}
		public bool isTreasureHunterMultiSelector{get{return type == Type.TreasureHunterRegular || type == Type.TreasureHunterReserve;}}
		/// <summary>
		/// These are the types that get the selection footer set up at the end of Start.
		/// </summary>
		private bool isShortScroll{get{return type == Type.Sell || isStrMixMaterial || type == Type.MultiSelect || isTreasureHunterMultiSelector;}}
		private bool isNeedMask{get{return type == Type.NenRenMix2 || type == Type.NenHatsuMix2 || type == Type.NenTenMix2;}}
		public bool isStrMixBase{get{return type == Type.StrMix || type == Type.NenRenMix || type == Type.NenHatsuMix || type == Type.NenTenMix;}}
		public bool isStrMixMaterial {get{return type == Type.StrMix2 || type == Type.NenRenMix2 || type == Type.NenHatsuMix2 || type == Type.NenTenMix2;}}
		public bool isStrMix{get{return type == Type.StrMix || type == Type.StrMix2;}}
		public bool isNenTenMix {get {return type == Type.NenTenMix || type == Type.NenTenMix2;}}
		public bool isNenRenMix {get {return type == Type.NenRenMix || type == Type.NenRenMix2;}}
		public bool isNenHatsuMix {get {return type == Type.NenHatsuMix || type == Type.NenHatsuMix2;}}
		private bool isAnyMix{get{return isStrMix || isNenRenMix || isNenHatsuMix || isNenTenMix;}}
		/// <summary>
		/// The setter saves the value on playerInfo together with the current reverse flag and also
		/// updates the sort panel's mask.
		/// </summary>
		public SortUnit.SortArg.SortType sortType {
			get { return (SortUnit.SortArg.SortType)go.playerInfo.unitSortNo; }
			set {
				go.playerInfo.SetUnitSortNo((int)value, sortOrderReverse);
				hm.sortPanel.MaskSortType(value);
			}
		}
		public bool sortOrderReverse {get {return go.playerInfo.unitSortOrderReverse;}}
		public DataHomeSortFilter dataSortfilter {
			get { return go.homeSortfilter; }
		}
		public void InitBoostResult(){
			resultBoosts = new ParameterBoostData();
		}

		public override bool isOnTransitMode(TransitMode transitMode) {
			return transitMode == TransitMode.ViewUnit;
		}
		public override string GetMessage() {
			switch(type){
			case Type.View:
				return go.homeStringList.GetString(HomeUnitViewEnum.Telop_View);
			case Type.Select:
			case Type.MultiSelect:
				return go.homeStringList.GetString(HomeUnitViewEnum.Telop_Select);
			case Type.Sell:
				return go.homeStringList.GetString(HomeUnitViewEnum.Telop_Sell);
			case Type.StrMix:
				return go.homeStringList.GetString(HomeUnitViewEnum.Telop_StrMix);
			case Type.EvoMix:
				return go.homeStringList.GetString(HomeUnitViewEnum.Telop_Evo);
			case Type.StrMix2:
				return go.homeStringList.GetString(HomeUnitViewEnum.Telop_StrMix2);
			case Type.DegMix:
				return go.homeStringList.GetString(HomeUnitViewEnum.Telop_Degeneracy);
			case Type.EvoLimitedMix:
				return go.homeStringList.GetString(HomeUnitViewEnum.Telop_LimitedMix);
			case Type.NenRenMix:
				return go.homeStringList.GetString(HomeUnitViewEnum.Telop_NenRenMix);
			case Type.NenHatsuMix:
				return go.homeStringList.GetString(HomeUnitViewEnum.Telop_NenHatsuMix);
			case Type.NenRenMix2:
				return go.homeStringList.GetString(HomeUnitViewEnum.Telop_NenRenMix2);
			case Type.NenHatsuMix2:
				return go.homeStringList.GetString(HomeUnitViewEnum.Telop_NenHatsuMix2);
			case Type.NenTenMix:
				return go.homeStringList.GetString(HomeUnitViewEnum.Telop_NenTenMix);
			case Type.NenTenMix2:
				return go.homeStringList.GetString(HomeUnitViewEnum.Telop_NenTenMix2);
			case Type.TreasureHunterSelect:
			case Type.TreasureHunterRegular:
			case Type.TreasureHunterReserve:
				return go.homeStringList.GetString(HomeUnitViewEnum.Telop_TreasureHunterViewUnit);
			}
			// Any type not listed returns null, so the telop gets no text.
			return null;
		}
		/// <summary>
		/// Compares by reference, not by unit id, and returns -1 when memberInfo is not in deck.
		/// </summary>
		private int GetDeckIndex(MemberInfo memberInfo) {
			for(int i=0 ; i<deck.Length ; ++i) {
				if(deck[i] != memberInfo) { continue; }
				return i;
			}
			return -1;
		}

		private bool isStart;
		private MemberInfo[] deck;

		public override void Start() {
			base.Start();
			// Runs the stored sort type through CheckSortUnit and writes it back through the
			// setter, so the checked value is saved and masked.
			sortType = SortUnit.SortArg.CheckSortUnit(sortType);
			ResetUI();

			// The multi-selection survives only when returning from one of the pages that
			// IsLockMultiSelect lists; otherwise it is cleared before the list is arranged.
			if(!IsLockMultiSelect()){
				hm.OnPressMultiSelectClear();
			}
			ArrangeView();

			if(!isStart) {
				isStart = true;
				statStringList[0] = go.homeStringList.GetString(HomeUnitViewEnum.Mes_Stat_CostOver);
				statStringList[1] = go.homeStringList.GetString(HomeUnitViewEnum.Mes_Stat_StrOnly);
				statStringList[2] = go.homeStringList.GetString(HomeUnitViewEnum.Mes_Stat_EvoOnly);
				statStringList[3] = go.homeStringList.GetString(HomeUnitViewEnum.Mes_Stat_Evo2Only);
				statStringList[4] = go.homeStringList.GetString(HomeUnitViewEnum.Mes_Stat_AbilityUp);
				statStringList[5] = go.homeStringList.GetString(HomeUnitViewEnum.Mes_Stat_SkillMax);
				statStringList[6] = go.homeStringList.GetString(HomeUnitViewEnum.Mes_Stat_AbilityMax);
				statStringList[7] = go.homeStringList.GetString(HomeUnitViewEnum.Mes_Stat_BoostMax);
				statStringList[8] = go.homeStringList.GetString(HomeUnitViewEnum.Mes_Stat_Disable);
				statStringList[9] = go.homeStringList.GetString(HomeUnitViewEnum.Mes_Stat_NotEnoughRare);
			}
			// MultiSelect and the two treasure hunter multi-selector types each show exactly one
			// of the three unit roots. Sell and the material types hide all three and relabel the
			// parameter names instead.
			if(isShortScroll) {
				MultiSelector ms = hm.multiSelector;
				TreasureHunterSelector ts = hm.treasureHunterRegularSelector;
				TreasureHunterSelector tr = hm.treasureHunterReserveSelector;
				switch(type) {
				case Type.MultiSelect:
					Home.PageBase.SetActive(ms.costRoot.gameObject, true);
					ms.param1NameLabel.text = ms.param2NameLabel.text = ms.param1ValueLabel.text = ms.param2ValueLabel.text = string.Empty;
					ms.unitRoot.SetActive(true);
					ts.unitRoot.SetActive(false);
					tr.unitRoot.SetActive(false);
					break;
				case Type.Sell:
					Home.PageBase.SetActive(ms.costRoot.gameObject, false);
					ms.unitRoot.SetActive(false);
					ms.param1NameLabel.text = go.homeStringList.GetString(HomeUnitViewEnum.Mes_SelecSell);
					ms.param2NameLabel.text = go.homeStringList.GetString(HomeUnitViewEnum.Mes_SumSell);
					ts.unitRoot.SetActive(false);
					tr.unitRoot.SetActive(false);
					break;
				case Type.NenRenMix2:
				case Type.NenHatsuMix2:
				case Type.NenTenMix2:
				case Type.StrMix2:
					Home.PageBase.SetActive(ms.costRoot.gameObject, false);
					ms.unitRoot.SetActive(false);
					ms.param1NameLabel.text = go.homeStringList.GetString(HomeUnitViewEnum.Mes_SelectStrMix);
					ts.unitRoot.SetActive(false);
					tr.unitRoot.SetActive(false);
					break;
				case Type.TreasureHunterRegular:
					Home.PageBase.SetActive(ms.costRoot.gameObject, false);
					ms.param1NameLabel.text = ms.param2NameLabel.text = ms.param1ValueLabel.text = ms.param2ValueLabel.text = string.Empty;
					ms.unitRoot.SetActive(false);
					ts.unitRoot.SetActive(true);
					tr.unitRoot.SetActive(false);
					break;
				case Type.TreasureHunterReserve:
					Home.PageBase.SetActive(ms.costRoot.gameObject, false);
					ms.param1NameLabel.text = ms.param2NameLabel.text = ms.param1ValueLabel.text = ms.param2ValueLabel.text = string.Empty;
					ms.unitRoot.SetActive(false);
					ts.unitRoot.SetActive(false);
					tr.unitRoot.SetActive(true);
					break;
				}
			}
		}

		public void ChangeNenStr(Type _type) {
			if(type == _type) { return; }

			// Clears the multi-selection before switching, so materials picked under the previous
			// type are dropped; ChangeEvolution does not clear it.
			hm.OnPressMultiSelectClear();

			// type must be set first, because ResetUI, ArrangeView and GetMessage all read it.
			type = _type;
			ResetUI();
			ArrangeView();
			hm.telop.SetMessage(GetMessage());
		}

		public void ChangeEvolution(Type _type) {
			if(type == _type) { return; }
			type = _type;
			ResetUI();
			ArrangeView();
			hm.telop.SetMessage(GetMessage());
		}

		private void ResetUI() {

			hm.viewUnitChangeEvoButton.UpdateDisplay(type);
			hm.viewUnitChangeNenButton.UpdateDisplay(type);
		}

		public void OnBack() {
			// While tabs are disabled, back does not navigate. It only calls OnPressChangeSortUnit
			// when the sort panel is enabled.
			if(!hm.isTabEnabled) {
				if(hm.sortPanel.IsEnable()) {
					hm.OnPressChangeSortUnit();
				}
				return;
			}

			if(type == Type.Select || type == Type.MultiSelect) {
				hm.BackTo(TransitMode.EditDeck);
			} else if(type == Type.TreasureHunterSelect) {
				if(go.RegularPageDisp) {
					hm.BackTo(TransitMode.TreasureHunterConfirm);
				} else {
					hm.BackTo(TransitMode.TreasureHunterReserveConfirm);
				}
			} else if(type == Type.TreasureHunterRegular) {
				hm.BackTo(TransitMode.TreasureHunterConfirm);
			} else if(type == Type.TreasureHunterReserve) {
				hm.BackTo(TransitMode.TreasureHunterReserveConfirm);
			} else if(isAnyMix) {
				// Mix types go back to EditStrMix only when pageEditStrMix says so; otherwise they
				// go to Unit.
				if(hm.pageEditStrMix.IsBackStrMix()){
					hm.BackTo(TransitMode.EditStrMix);
				}else{
					hm.BackTo(TransitMode.Unit);
				}
			} else {
				hm.BackTo(TransitMode.Unit);
			}
		}

		/**
		 * マルチ素材選択を初期化しつつ来たか(素材選択からきたか)
		 */
		private bool IsLockMultiSelect() {
			// Previous pages that count as a return trip. Any other page makes Start clear the
			// selection.
			switch(hm.previousTransitMode){
			case TransitMode.UnitDetail:		return true;
			case TransitMode.ConfirmSell:		return true;
			case TransitMode.Warning:			return true;
			case TransitMode.EditStrMix:		return true;
			case TransitMode.GenericConfirmDialog:	return true;
			default:	return false;
			}
		}

		/// <summary>
		/// Returns the per-unit routine for the current type. Base and material variants of a nen
		/// type share one routine, and any type not listed, such as StrMix or View, gets null.
		/// </summary>
		private System.Action<SortUnit.UnitInfo> GetMixMask() {
			switch(type) {
				case Type.EvoMix: return SetEvoEnable; 
				case Type.EvoLimitedMix: return SetEvoLimitedEnable; 
				case Type.DegMix: return SetDegEnable; 
				case Type.NenRenMix:
				case Type.NenRenMix2:
					return SetRenEnable;
				case Type.NenHatsuMix:
				case Type.NenHatsuMix2:
					return SetHatsuEnable;
				case Type.NenTenMix2:
				case Type.NenTenMix:
					return SetTenEnable;
			}
			return null;
		}

		private void SetEvoEnable(SortUnit.UnitInfo unitInfo){
			Unit wUnit = go.GetUnit(unitInfo.mi.unitId);
			// The flag is written only when the unit allows this mix; otherwise it keeps its
			// earlier value.
			if( wUnit.IsEvoMixEnabled ){
				unitInfo.isEvoEnabled = CheckEvoEnable(unitInfo, wUnit, wUnit.GetSozaiUnitId);	
			}
		}

		private void SetEvoLimitedEnable(SortUnit.UnitInfo unitInfo){
			Unit wUnit = go.GetUnit(unitInfo.mi.unitId);
			if( wUnit.IsEvo2MixEnabled ){
				unitInfo.isEvo2Enabled = CheckEvoEnable(unitInfo, wUnit, wUnit.GetSozai2UnitId);
			}
		}

		private void SetDegEnable(SortUnit.UnitInfo unitInfo){
			Unit wUnit = go.GetUnit(unitInfo.mi.unitId);
			if( wUnit.IsDegMixEnabled ){
				// Checks the GetSozai3UnitId materials and stores the result in isEvo2Enabled, the
				// same field SetEvoLimitedEnable writes.
				unitInfo.isEvo2Enabled = CheckEvoEnable(unitInfo, wUnit, wUnit.GetSozai3UnitId);
			}
		}

		private void SetRenEnable(SortUnit.UnitInfo unitInfo){
			Unit wUnit = go.GetUnit(unitInfo.mi.unitId);
			// Gives the ability levels still open; a unit with abilityCount 5 at level 3 gets
			// abiUp 2.
			unitInfo.abiUp = (wUnit.abilityCount - unitInfo.mi.abilityLevel);
		}

		private void SetHatsuEnable(SortUnit.UnitInfo unitInfo){
			// When the skill id is not found, skillUp is left as it was. Otherwise it holds the
			// levels left; a maxLevel of 10 at level 7 gives 3.
			if(!go.IsExistSkill(unitInfo.skillId)){
				return;
			}
			Skill wSkill = go.GetSkill(unitInfo.skillId);
			unitInfo.skillUp = (wSkill.maxLevel - unitInfo.mi.skillLevel);
		}

		private void SetTenEnable(SortUnit.UnitInfo unitInfo){
			Unit wUnit = go.GetUnit(unitInfo.mi.unitId);
			// paramUp is 1 when IsParamBoostLimited returns true for the member's boost, and 0
			// otherwise.
			unitInfo.paramUp = (!wUnit.IsParamBoostLimited(unitInfo.mi.boost) ? 0 : 1);
		}

		private bool CheckEvoEnable(SortUnit.UnitInfo unitInfo, Unit unit, Func<int, int> func){
			// Counts how often func returns each unit id across the MAX_EDIT_MEMBER material
			// slots, skipping negative ids as empty slots.
			Dictionary<int, int> dic = new Dictionary<int, int>();
			int i, unitId;
			for(i = 0 ; i < PlayerInfo.MAX_EDIT_MEMBER ; i ++ ){
				unitId = func(i);
				if(unitId < 0){
					continue;
				}
				if(!dic.ContainsKey(unitId)){
					dic.Add(unitId, 0);
				}
				dic[unitId]++;
			}
			// Fails when any required id is owned fewer times than needed. Slots returning 12, 12
			// and -1 need two of id 12, so unitCounts[12] = 1 gives false. With no required ids
			// the result is true.
			foreach(KeyValuePair<int, int> kv in dic){
				if( !unitCounts.ContainsKey(kv.Key) ||
					unitCounts[kv.Key] < kv.Value)
				{
					return false;
				}
			}
			return true;
		}
	}
}
