/*
 * Achievement reward button that can show a transformed character in addition to the base reward
 * icons. SetRewardData builds the unit manager child and caches the target id. CreateDeformChara
 * later spawns the character into that child, and Destroy tears it down.
 */
using UnityEngine;

/// <summary>
/// ハンター任務 アチーブ報酬ボタンクラス
/// </summary>
public class HunterMissionAchieveRewardButton : HunterMissionRewardButtonBase
{
	[SerializeField]
	protected UISprite m_clearIcon;

	[SerializeField]
	protected Transform m_deformCharaRoot;

	// チーム変身中キャラ表示用アチーブユニットプレハブ
	[SerializeField]
	private GameObject m_achieveUnitManagerPrefab;

	// チーム変身中キャラ表示用アチーブユニット
	private HunterMissionAchieveUnitManager m_achieveUnitManager = null;

	protected bool m_isClear = false;
	public bool IsClear
	{
		get{ return m_isClear; } 
		set
		{ 
			m_clearIcon.enabled = value; 
			m_isClear = value; 
		}
	}

	private int m_cacheCharaId = 0;

	public void SetRewardData(HunterMissionRewardAchieve baseData)
	{
		base.SetRewardData(baseData);

		// Only condition category 1 gets a character display; other categories keep just the base
		// layout.
		if(baseData.conditionalList.category != 1) {
			return;
		}

		CreateTargetDeform(baseData.conditionalList.target, baseData.conditionalList.targetId);
	}

	// チーム変身中キャラ表示用アチーブユニットを作成
	private void CreateTargetDeform(int targetType, int targetId)
	{
		if(targetType == 0) {
			return;
		}

		if(targetId <= 0) {
			return;
		}

		m_achieveUnitManager = NGUITools.AddChild(m_deformCharaRoot.gameObject, m_achieveUnitManagerPrefab).GetComponent<HunterMissionAchieveUnitManager>();
		m_achieveUnitManager.Init(GetComponent<Tween>());

		// Cached so that CreateDeformChara can build the character later.
		m_cacheCharaId = targetId;
	}

	// チーム変身中キャラを作成
	public void CreateDeformChara()
	{
		if(m_achieveUnitManager == null) {
			return;
		}

		m_achieveUnitManager.CreateChara(m_cacheCharaId);
	}

	public void Destroy()
	{
		if(m_achieveUnitManager != null) {
			m_achieveUnitManager.Destroy();
			// This one-argument call resolves to Unity's Object.Destroy, not to this parameterless
			// method.
			Destroy(m_achieveUnitManager.gameObject);
			m_achieveUnitManager = null;
		}
	}

	protected override float OnGetButtonHeightSize()
	{
		return m_backGround.transform.localScale.y;
	}
}
