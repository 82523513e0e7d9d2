/*
 * A detail panel built on AuraBookInfoPanel that adds a category label and a display mode. SetView
 * clamps the requested mode and looks up that mode's flag bits in the Mask table. It then shows or
 * hides the possess labels and shows or hides the decide button. The back button moves to its edit
 * position when the decide button is shown, and to its view position otherwise. Because m_Mode
 * starts as Edit, calling SetView(Edit) on a fresh instance returns early and leaves the layout
 * the scene set up.
 */
using System;
using UnityEngine;

[Serializable]
public class AuraBookDetail : AuraBookInfoPanel
{
	public enum Mode
	{
		View,
		Edit,
		Zukan,	//ディスプレイ武器での誓約の書図鑑
		OnlyInfo,
		Max
	}

	[Serializable]
	public class BackButtonLayout
	{
		public GameObject m_Root;
		public Vector3 m_ViewPosition;
		public Vector3 m_EditPosition;
	}

	/// <summary>
	/// Flag bits combined per mode in Mask.
	/// </summary>
	public enum AttrBit
	{
		None = 0,
		InfoPossess = 0x0001,
		ButtonDecide = 0x0400,
		ButtonPageChange = 0x0800
	}

	[SerializeField]
	private UILabel m_CategoryLabel;
	[SerializeField]
	private UILabel m_PossessTitleLabel;
	[SerializeField]
	private BackButtonLayout m_BackButtonLayout;
	[SerializeField]
	private GameObject m_SetButtonRoot;	//決定ボタン、戻るボタン

	/// <summary>
	/// The mode starts as Edit, so the first SetView(Edit) changes nothing.
	/// </summary>
	private Mode m_Mode = Mode.Edit;

	/// <summary>
	/// Indexed by (int)Mode, with one entry per mode before Max, so the order must match the enum.
	/// Zukan sets only page change, and OnlyInfo sets nothing.
	/// </summary>
	public static AttrBit[] Mask = new AttrBit[]
	{
		/*Mode.View*/AttrBit.InfoPossess | AttrBit.ButtonPageChange,
		/*Mode.Edit*/AttrBit.InfoPossess | AttrBit.ButtonDecide | AttrBit.ButtonPageChange,
		AttrBit.ButtonPageChange,
		AttrBit.None
	};

	public void SetView(Mode mode)
	{
		// Out-of-range values are clamped. For example, Mode.Max (4) becomes 3 (OnlyInfo).
		mode = (Mode)Mathf.Clamp((int)mode, 0, (int)Mode.Max - 1);
		if(mode == m_Mode)
		{
			return;
		}
		m_Mode = mode;
		SetEnablePossess(IsMask(AttrBit.InfoPossess));
		SetEnableDecide(IsMask(AttrBit.ButtonDecide));
	}

	private bool IsMask(AttrBit bit)
	{
		// For example, in View the mask is 0x0801; ANDed with ButtonDecide 0x0400 it gives 0, so
		// the decide button is hidden.
		return (Mask[(int)m_Mode] & bit) > 0;
	}

	public void SetEnablePossess(bool enable)
	{
        float a = enable ? 1f : 0f;
		m_PossessTitleLabel.alpha = a;
		m_PossessLabel.alpha = a;
	}

	public void SetEnableDecide(bool enable)
	{
		SetEnableSetButton(enable);
		if(enable)
		{
			SetBackButtonLayout(m_BackButtonLayout.m_EditPosition);
		}
		else
		{
			SetBackButtonLayout(m_BackButtonLayout.m_ViewPosition);
		}
	}

	protected override void OnSetAuraBookInfo(AuraBookInfo auraBook, AuraBook.IAuraBookData auraBookData, Skill skill)
	{
		base.OnSetAuraBookInfo(auraBook, auraBookData, skill);
		// The base class fills the icon, title, explanation and possess count first. Only the
		// category name is added here.
		m_CategoryLabel.text = AuraBook.Config.GetNameCategory(auraBookData.GetCategory());
	}

	protected override void ResetAuraBookInfo()
	{
		base.ResetAuraBookInfo();
		m_CategoryLabel.text = string.Empty;
	}

	private void SetBackButtonLayout(Vector3 localPosition)
	{
		m_BackButtonLayout.m_Root.transform.localPosition = localPosition;
	}

	private void SetEnableSetButton(bool isEnable)
	{
		// SetActive is skipped when the object is already in the requested state.
		if (m_SetButtonRoot.activeSelf == isEnable)
		{
			return;
		}
		m_SetButtonRoot.SetActive(isEnable);
	}
}
