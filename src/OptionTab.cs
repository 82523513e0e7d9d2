/*
 * One page of the options dialog. It shows or hides its panel and switches the child box colliders
 * with it, so hidden pages take no input. It also marks its tab button, and a press on the tab
 * reports the index given in Initialize to the dialog.
 */
using CYSAREX;
using UnityEngine;

/// <summary>
/// オプションタブ.
/// </summary>
public class OptionTab : MonoBehaviour
{
	[SerializeField]
	UIPanel m_Panel;

	[SerializeField]
	TweenAlpha m_TweenAlpha;

	[SerializeField]
	OptionTabButton m_OptionButton;

	public int Index
	{
		get;
		set;
	}

	GameObject EventTarget
	{
		get;
		set;
	}

	#region   Method


	public void Initialize(GameObject eventTarget, int index)
	{
		EventTarget = eventTarget;
		Index = index;
	}


	/// <summary>
	/// ダイアログ表示時に使用します.
	/// </summary>
	public void OnShow(GameObject gobj, string funcName)
	{
		SetCallback(gobj, funcName);
		SetCollider(true);
		m_Panel.enabled = true;

		// Restarting the alpha tween fades the page in from the start each time; the callback set
		// above fires when it ends.
		m_TweenAlpha.Reset();
		m_TweenAlpha.ResetStart();
		m_TweenAlpha.Play(true);

		m_OptionButton.Select(true);
	}

	public void OnShow()
	{
		SetCollider(true);
		m_Panel.enabled = true;

		// The immediate path skips the tween and sets full alpha directly.
		m_Panel.alpha = 1;

		m_OptionButton.Select(true);
	}
	public void SetHilight(GameObject gobj)
	{
		m_OptionButton.SetHilight(gobj);
	}

	/// <summary>
	/// ダイアログ非表示時に使用します.
	/// </summary>
	public void OnHide()
	{
		SetCollider(false);

		m_Panel.alpha = 0;
		m_Panel.enabled = false;

		m_OptionButton.Select(false);
	}


	/// <summary>
	/// コリジョンのON/OFFを行います.
	/// </summary>
	/// <param name="enable">trueで有効化, falseで無効化 します.</param>
	void SetCollider(bool enable)
	{
		// GetComponentsInChildren without arguments skips inactive children, so colliders under
		// inactive objects keep their state.
		BoxCollider[] cols = m_Panel.GetComponentsInChildren<BoxCollider>();
		foreach(BoxCollider col in cols)
		{
			col.enabled = enable;
		}
	}

	/// <summary>Tweenのコールバックを設定します. </summary>
	void SetCallback(GameObject gobj, string funcName)
	{
		m_TweenAlpha.eventReceiver = gobj;
		m_TweenAlpha.callWhenFinished = funcName;
	}

	/// <summary>押下. </summary>
	void OnPressTab()
	{
		// EventTarget is set in Initialize, and the dialog's OnPressTab receives Index.
		EventTarget.SendMessage("OnPressTab", Index);
	}


	#endregion
}
