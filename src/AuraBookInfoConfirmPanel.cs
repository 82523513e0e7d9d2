/*
 * A panel for the stage confirm screen. SetStageData first hides the whole panel unless the
 * tutorial controller is ready and no tutorial is running. Then it enables the button and hides
 * the disable mask only when the stage allows items to be brought. The button collider's enabled
 * state serves as the stored "can bring" flag.
 */
using System;
using UnityEngine;

[Serializable]
public class AuraBookInfoConfirmPanel : AuraBookInfoPanel
{
	[SerializeField]
	private Collider m_ButtonCollider;
	[SerializeField]
	private GameObject m_DisableMaskRoot;
	public Tween tween;

	/// <summary>
	/// ステージ情報を表示に反映する
	/// </summary>
	/// <param name="stageData"></param>
	public void SetStageData(StageInfo stageData)
	{
		if(!UpdateActive())
			return;
		if(UpdateBringItem(stageData))
			return;
	}

	/// <summary>
	/// オーラブックの表示有無
	/// </summary>
	/// <returns></returns>
	private bool UpdateActive()
	{
		// Both conditions are required. If the tutorial controller isn't ready, the panel stays
		// hidden.
		bool resutl = TutorialController.isReady && !TutorialController.instance.isTutorial;
		SetActive(resutl);
		return resutl;
	}

	/// <summary>
	/// オーラブック表示の有無
	/// </summary>
	/// <param name="active"></param>
	private void SetActive(bool active)
	{
		if (gameObject.activeSelf == active)
			return;
		gameObject.SetActive(active);
	}

	/// <summary>
	/// オーラブック入力可否を有無
	/// </summary>
	/// <param name="stageData"></param>
	/// <returns></returns>
	private bool UpdateBringItem(StageInfo stageData)
	{
		// A stage with zero, or a negative number of, bringable items disables the button.
		bool result = stageData.numItemBring > 0;
		// The collider state is the current value, so nothing is touched when it already matches.
		if (result == IsNowBring())
			return result;
		m_ButtonCollider.enabled = result;
		m_DisableMaskRoot.SetActive(!result);
		return result;
	}

	/// <summary>
	/// 現在のオーラブック入力可能になっているか
	/// </summary>
	/// <returns></returns>
	private bool IsNowBring()
	{
		return m_ButtonCollider.enabled;
	}
}
