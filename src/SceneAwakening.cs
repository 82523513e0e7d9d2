/*
 * Runs the awakening scene. AwakeningPlay reactivates the UI root and waits until the end of the
 * frame. It then looks up the result unit's rarity, sets the rank, flow, play data and character
 * IDs on the effect manager, starts it and stores the completion callback. AwakeningEnd runs that
 * callback once, turns off the skip and enter colliders that OnSuccessorAwake switched on, and
 * plays the OK sound. GetFlowName maps the job type to one of three flow names.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Awakening = LorriRix.Awakening;

using static AppNet;

/// <summary>
/// 覚醒シーンクラス.
/// </summary>
public class SceneAwakening : EffectSceneBase<SceneAwakening>
{
    #region 変数
    /// <summary>
    /// 演出フロー名.
    /// </summary>
    private const string AWAKENING_PLAY_FLOW = "Normal";

    private const string ULTIMATE_AWAKENING_FLOW = "Ultimate";
    private const string DEG_AWAKENING_PLAY_FLOW = "Degeneracy";

    /// <summary>
    /// 演出管理クラス.
    /// </summary>
    [SerializeField]
    private Awakening.AwakeningEffectManager m_manager;

    /// <summary>
    /// キャラクター管理クラス.
    /// </summary>
    [SerializeField]
    private Awakening.AwakeningCharacterManager m_mngCharactor;

    /// <summary>
    /// UIカメラの大きさを調整するクラスです.
    /// </summary>
    [SerializeField]
    private UIRoot m_root;

    [SerializeField]
    private BoxCollider m_skipCollider;

    [SerializeField]
    private BoxCollider m_enterCollider;

    /// <summary>
    /// 覚醒・進化の素材のIDを入れておくための変数.
    /// </summary>
    [SerializeField]
    private int m_baseID;
    [SerializeField]
    private int m_resultID;

    [SerializeField]
    private bool m_isUltimate;

    [SerializeField]
    private AppNet.JobType m_evoType;

    [SerializeField]
    private List<int> m_materialsID = new List<int>(5);
    #endregion

    protected override void OnSuccessorAwake()
    {
        m_skipCollider.gameObject.SetActive(true);
        m_enterCollider.gameObject.SetActive(true);
    }

    protected override void OnStart()
    {
    }

    private void Update ()
    {
    }
	
	/// <summary>
	/// エフェクトリセット処理.
	/// </summary>
	protected override void EffectReset()
	{
	}
	
	/// <summary>
	/// キャラクター画像の設定.
	/// </summary>
	/// <param name="setIDList">設定するIDのリスト.</param>
	public void SetIcon(List<int> setIDList)
	{
		m_mngCharactor.SetIcon(setIDList);
	}
	
	/// <summary>
	/// 覚醒の演出再生処理.
	/// </summary>
	public void AwakeningPlay(int baseID, int[] materialsID,
	                          int resultID, AppNet.JobType type, System.Action callBack)
	{
		StartCoroutine(AwakeningSetAndPlay( () => {
			// The rank comes from the result unit's rarity, not from the base unit.
			int rare = GlobalObject.instance.GetUnit(resultID).rare;
			
			m_manager.SetRank(GetRank(rare));
			
			m_manager.SetFlow(GetFlowName(type));
			
			m_manager.SetPlayData(GetFlowName(type));
			
			m_manager.SetMixData(baseID, materialsID, resultID);
			m_manager.StartPlay();
			// The callback is stored inside the deferred step, so it is set only after the
			// end-of-frame wait.
			m_callback = callBack;
		}));
	}
	
	private IEnumerator AwakeningSetAndPlay(System.Action callPlay)
	{
		//---- UIRootのActiveの状態を元に戻す ----//
		if(m_root)
		{
			m_root.gameObject.SetActive(true);
		}
		
		//---- 次へのセットとして生成をまつ ----//
		yield return new WaitForEndOfFrame();
		
		// A null action just leaves the root active without playing.
		if(callPlay != null)
		{
			callPlay();
		}
	}
	
	/// <summary>
	/// シーン開放処理の呼び出しを管理する関数.
	/// </summary>
	protected override void CallUnload()
	{
	}
	
	/// <summary>
	/// 演出の有効化と演出フローの設定.
	/// </summary>
	public void EffectActiveTrue(AppNet.JobType type)
	{
		EffectActiveTrue( () => {
			m_manager.SetFlow(GetFlowName(type));
		});
	}

	private string GetFlowName(AppNet.JobType type)
	{
		switch(type)
		{
			case AppNet.JobType.Ultimate:
				return ULTIMATE_AWAKENING_FLOW;
			case AppNet.JobType.Degeneracy:
				return DEG_AWAKENING_PLAY_FLOW;
			// Normal and any other type use the Normal flow.
			default:
				return AWAKENING_PLAY_FLOW;
		}
	}

	private void AwakeningEnd()
	{
		// The null check makes repeat calls do nothing, because the callback is cleared after its
		// first run.
		if(m_callback != null)
		{
			m_callback();
			m_callback = null;

			m_skipCollider.enabled = false;
			m_skipCollider.gameObject.SetActive(false);
			m_enterCollider.enabled = false;
			m_enterCollider.gameObject.SetActive(false);
			GlobalObject.instance.PlaySe(SeName.button_ok);
		}
	}
}
