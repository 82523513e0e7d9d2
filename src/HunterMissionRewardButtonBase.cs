/*
 * Fills a reward button with a condition label and one icon for each nonzero reward, then centres
 * the icons. SetRewardData stores the data and rebuilds the icons. Units become unit icons wired
 * to the hunter-mission home manager, and other rewards become item icons. The grid's origin is
 * then shifted so the row sits centred. Subclasses supply only the button height, and
 * RewardItemInfo carries each entry's type together with either a count or a unit.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ハンター任務報酬アイコン管理クラス
/// </summary>
public abstract class HunterMissionRewardButtonBase : MonoBehaviour
{
	[SerializeField]
	protected UISprite m_backGround;
	[SerializeField]
	protected UILabel m_infoLabel;
	[SerializeField]
	protected Transform m_iconRoot;
	[SerializeField]
	protected HunterMissionRewardItemIcon m_itemIcon;
	[SerializeField]
	protected HunterMissionRewardUnitIcon m_unitIcon;

	protected HunterMissionRewardBase m_rewardData = null;

	public virtual void SetRewardData(HunterMissionRewardBase baseData)
	{
		// A null reward leaves the previous label, icons and stored data unchanged.
		if(baseData == null) {
			return;
		}

		m_rewardData = baseData;

		SetInfoText(baseData.condInfo);
		SetRewardIcon(baseData.reward);
	}

	private void SetInfoText(string info)
	{
		m_infoLabel.text = info;
	}

	// 報酬アイコンを設定する
	private void SetRewardIcon(HunterMissionRewardItem item)
	{
		// Old icons are removed first so that repeated calls don't stack them.
		ClearIcon();

		List<RewardItemInfo> list = new List<RewardItemInfo>();
		foreach(HunterMissionRewardItem.Unit unit in item.rUnits) {
			// UnitId == 0は報酬なしの意味
			if(unit.unitId > 0) {
				list.Add(new RewardItemInfo(unit));
			}
		}
		// Currency-like rewards follow the units in this fixed order, and each is added only when
		// above zero.
		if(item.jewel > 0) {
			list.Add(new RewardItemInfo(HxMType.RewardType.Jewel, item.jewel));
		}
		if(item.jenny > 0) {
			list.Add(new RewardItemInfo(HxMType.RewardType.Jenny, item.jenny));
		}
		if(item.fp > 0) {
			list.Add(new RewardItemInfo(HxMType.RewardType.Fp, item.fp));
		}
		if(item.gemNormal > 0) {
			list.Add(new RewardItemInfo(HxMType.RewardType.GemNormal, item.gemNormal));
		}
		if(item.gemRare > 0) {
			list.Add(new RewardItemInfo(HxMType.RewardType.GemRare, item.gemRare));
		}
		if(item.gemSpecial > 0) {
			list.Add(new RewardItemInfo(HxMType.RewardType.GemSpecial, item.gemSpecial));
		}

		int index = 0;
		foreach(RewardItemInfo obj in list) {
			if(obj.Type == HxMType.RewardType.Unit) {
				// Unit icons report presses to the hunter-mission home manager's object.
				CreateUnitIcon(CYSAREX.Singleton<HomeManagerHunterMission>.Instance.gameObject, obj, index);
			} else {
				CreateRewardItemIcon(obj, index);
			}
			index++;
		}

		// アイコン数に応じてレイアウトを変更
		if(list.Count > 0) {
			UIGrid grid = m_iconRoot.GetComponent<UIGrid>();
			Vector3 pos = grid.transform.localPosition;
			// Shifts left by half a cell per extra icon; for example, cellWidth 100 with 3 icons
			// gives -100, which centres a horizontal grid's cells at 0, 100 and 200.
			pos.x = -(grid.cellWidth/2.0f)*(list.Count-1);	// アイコン間引数
			grid.transform.localPosition = pos;
			grid.Reposition();
		}
	}

	private void ClearIcon()
	{
		for (int i = m_iconRoot.childCount-1; i >= 0; i--) {
			Destroy(m_iconRoot.GetChild(i).gameObject);
		}
	}

	private GameObject CreateUnitIcon(GameObject callTarget, RewardItemInfo info, int index)
	{
		// Returns null without creating an icon when no template is assigned; the caller ignores
		// the result.
		if(m_unitIcon == null) {
			return null;
		}

		var obj = NGUITools.AddChild(m_iconRoot.gameObject, m_unitIcon.gameObject);
		// Names follow list position, for example icon_0 and icon_1.
		obj.name = "icon_" + index.ToString();
		var ctrl = obj.GetComponent<HunterMissionRewardUnitIcon>();
		ctrl.SetRewardUnit(info.Unit);
		ctrl.SetCallTarget(callTarget);

		return obj;
	}

	private GameObject CreateRewardItemIcon(RewardItemInfo info, int index)
	{
		if(m_itemIcon == null) {
			return null;
		}

		var obj = NGUITools.AddChild(m_iconRoot.gameObject, m_itemIcon.gameObject);
		obj.name = "icon_" + index.ToString();
		var ctrl = obj.GetComponent<HunterMissionRewardItemIcon>();
		ctrl.SetIconData((int)info.Type, info.Value);

		return obj;
	}

	public float GetButtonHeightSize()
	{
		return OnGetButtonHeightSize();
	}

	protected abstract float OnGetButtonHeightSize();
}

/// <summary>
/// 報酬アイコン情報保持クラス
/// </summary>
public class RewardItemInfo
{
	private int rewardValue;
	private HunterMissionRewardItem.Unit rewardUnit;
	private HxMType.RewardType rewardType;

	/// <summary>
	/// Used for counted rewards; Unit stays at its default.
	/// </summary>
	public RewardItemInfo(HxMType.RewardType type, int value)
	{
		this.rewardType = type;
		this.rewardValue = value;
	}

	/// <summary>
	/// Used for unit rewards; Value stays 0.
	/// </summary>
	public RewardItemInfo(HunterMissionRewardItem.Unit unit)
	{
		this.rewardType = HxMType.RewardType.Unit;
		this.rewardUnit = unit;
	}

	public int Value
	{
		get { return this.rewardValue; }
	}

	public HunterMissionRewardItem.Unit Unit
	{
		get { return this.rewardUnit; }
	}

	public HxMType.RewardType Type
	{
		get { return this.rewardType; }
	}
}
