/*
 * Fills up to five bonus icons from a bonus data set, units first and then items, and shows or
 * hides a window through a tween and a mask collider. Open stores a callback and a target object.
 * OnPressBack acts only while the window tween is on: it runs the callback, then calls Close.
 * Close hides the window and sends "OnPressJewelBonusDialogBack" to the stored target, so Open
 * must be called before Close.
 */
using System.Collections.Generic;
using UnityEngine;

public class JewelBonusDialog : MonoBehaviour
{
	[SerializeField]
	private Tween m_myWindowTween;
	public Tween MyWindowTween { get { return m_myWindowTween; } }

	[SerializeField]
	private BoxCollider m_maskCollider;
	public BoxCollider MaskCollider { get { return m_maskCollider; } }

	[SerializeField]
	private Transform m_iconRoot;
	[SerializeField]
	private List<JewelBonusIcon> m_iconList;
	/// <summary>
	/// Units and items share this cap, so m_iconList needs at least this many entries.
	/// </summary>
	private static readonly int MAX_ICON_COUNT = 5;

	[SerializeField]
	private UILabel m_titleLabel;
	[SerializeField]
	private UILabel m_infoLabel;

	private System.Action m_returnCallback;
	private GameObject m_sendTarget;

	private GlobalObject globalObject;
	/// <summary>
	/// Looks up GlobalObject.instance on first use and caches it.
	/// </summary>
	private GlobalObject GlobalObjectInstance
	{
		get
		{
			if (null == globalObject)
			{
				globalObject = GlobalObject.instance;
			}
			return globalObject;
		}
	}


	/// <summary>
	/// ボーナス情報を適用.
	/// </summary>
	/// <param name="data">適用データ</param>
	public void SettingIcons(JewelBonusSetData data)
	{
		// Every icon is hidden first. A null data set therefore leaves all of them hidden, and
		// icons filled by an earlier call are cleared.
		foreach(var icon in m_iconList)
		{
			icon.Enabled(false);
		}
		if (null == data)
		{
			return;
		}
		int index = 0;
		// キャラ情報
		foreach(var unit in data.unitList)
		{
			// Both loops share index, so units take slots first. For example, four units leave one
			// slot for the first item.
			if (index >= MAX_ICON_COUNT)
			{
				break;
			}

			var icon = m_iconList[index];
			icon.Enabled(true);
			icon.SetDrawType(JewelBonusIcon.DrawType.Unit);
			icon.CharaType = unit.unitId;
			icon.Level = unit.unitLv;
			var sampleUnit = GlobalObject.instance.GetUnit(unit.unitId);
			icon.Info = string.Format("{0}×{1}", sampleUnit.GetName(), unit.amount);
			++index;
		}
		// アイテム情報
		foreach(var item in data.itemList)
		{
			if (index >= MAX_ICON_COUNT)
			{
				break;
			}
			
			var icon = m_iconList[index];
			icon.Enabled(true);
			icon.SetDrawType(JewelBonusIcon.DrawType.Item);
			// NOTE:保存されてるのは生成情報のID
			//		canilla情報Mater.bin -> Info -> bonus_id
			//		このままだと画像選択の分岐が増えるため、変換を作る
			//		Asset/BuiltInfo/Item/Master.bin参照
			int ItemType = item.bonusId - 10000;
			icon.ItemType = ItemType;
			switch (ItemType)
			{
				case 1:
					// "{0}" is placed in front of the localized name, so the count comes first; a
					// count of 500 gives "500" followed by the name.
					icon.Info = string.Format("{0}" + GlobalObjectInstance.homeStringList.GetString(JewelBonusDialogEnum.BonusItemName_Jenny), item.bonusCount);
					break;
				case 2:
					// Here the localized string itself is the format and holds the count
					// placeholder.
					icon.Info = string.Format(GlobalObjectInstance.homeStringList.GetString(JewelBonusDialogEnum.BonusItemName_SecondOfFp), item.bonusCount);
					break;
				default:
					// Other types are clamped to 0..6 before the enum cast, so a type of 9 looks
					// up entry 6.
					var type = (JewelBonusDialogEnum)Mathf.Clamp(ItemType, 0, 6);
					var sampleItem = GlobalObjectInstance.homeStringList.GetString(type);
					icon.Info = string.Format("{0}×{1}", sampleItem, item.bonusCount);
					break;
			}
			++index;
		}
	}

	/// <summary>
	/// 表示開始.
	/// </summary>
	/// <param name="callback">表示待ち</param>
	public void Open(GameObject target, System.Action callback = null)
	{
		m_myWindowTween.isOn = true;
		m_maskCollider.enabled = true;
		m_returnCallback = callback;
		m_sendTarget = target;
	}

	/// <summary>
	/// 閉じる.
	/// </summary>
	public void Close()
	{
		m_myWindowTween.isOn = false;
		m_maskCollider.enabled = false;
		m_sendTarget.SendMessage("OnPressJewelBonusDialogBack");
	}
	
	private void OnPressBack()
	{
		if (!m_myWindowTween.isOn)
		{
			return;
		}
		if (null != m_returnCallback)
		{
			m_returnCallback();
		}
		Close();
	}
}
