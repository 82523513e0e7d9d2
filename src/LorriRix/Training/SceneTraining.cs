/*
 * Runs the training presentation scene and hands over to a result page when it ends. TrainingPlay
 * activates the effect and defers setup to the end of a frame. The setup picks a flow, passes the
 * base, material and result ids to TrainingEffectManager, starts playback and stores the finishing
 * callback. TrainingEffectManager lists the ids for TrainingCharacterManager and plays a character
 * effect whenever a connected event effect fires, and TrainingCharacter delays its icon setup and
 * tweens by a frame. TrainingEnd fires the stored callback once and hides the input colliders, and
 * ResultStart then shows the result root and delegates to PageResultTraining.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 育成演出シーン
/// </summary>
public class SceneTraining : EffectSceneBase<SceneTraining>
{
    //========================================================================================
	// Define.
	//----------------------------------------------------------------------------------------
    // 更新タイプ
    public enum UpdateType
    {
        None,
        Effect,
        Result,
    }

    /// <summary>ノーマルルート名</summary>
    private const string NORMAL_FLOW_NAME = "Normal";

    /// <summary>進化ルート名</summary>
    private const string EVOLUTION_FLOW_NAME = "Normal";

	//========================================================================================
	// Publics.
	//----------------------------------------------------------------------------------------
	// Serializeフィールド.
    /// <summary>リザルト演出のルート</summary>
    [SerializeField]
    private Transform m_resultEffectRoot = null;

    /// <summary>リザルト演出管理</summary>
    [SerializeField]
    private ResultEffectManager m_resultEffectManager = null;

    /// <summary>結果報告ページ格納用変数</summary>
    [SerializeField]
    private PageResultTraining m_pageResultTraining = null;

    /// <summary>スキップボタンに貼り付けてあるコライダー</summary>
    [SerializeField]
    private BoxCollider m_skipCollider = null;

    /// <summary>
    /// Companion of the skip collider: both are shown on awake, hidden by ResultStart, and both
    /// disabled and hidden by TrainingEnd.
    /// </summary>
    [SerializeField]
    private BoxCollider m_enterCollider = null;

    /// <summary>育成エフェクト管理クラス</summary>
    [SerializeField]
    private LorriRix.Training.TrainingEffectManager m_manager = null;
    /// <summary>育成キャラエフェクト管理クラス</summary>
    [SerializeField]
    private LorriRix.Training.TrainingCharacterManager m_mngCharactor = null;

    /// <summary>ベースID</summary>
    [SerializeField]
    private int m_baseId = 0;
    /// <summary>リザルトID</summary>
    [SerializeField]
    private int m_resultId = 0;
    /// <summary>育成リザルトID</summary>
    [SerializeField]
    private int m_mixResultID = 0;
    /// <summary>素材リスト</summary>
    [SerializeField]
    private List<int> m_materialList = new List<int>();

	//========================================================================================
	// Unitys.
	//----------------------------------------------------------------------------------------

	//----------------------------------------------------------------------------------------
    // シーン開始時の初期化処理
    //----------------------------------------------------------------------------------------
    protected override void OnSuccessorAwake()
    {
        // Starts in effect mode, with the result root hidden and both input colliders shown;
        // ResultStart later reverses all three.
        m_resultEffectRoot.gameObject.SetActive(false);
        m_skipCollider.gameObject.SetActive(true);
        m_enterCollider.gameObject.SetActive(true);
    }

    protected override void OnStart()
	{
	}

    //----------------------------------------------------------------------------------------
    // 更新処理
    //----------------------------------------------------------------------------------------
    void Update()
    {
    }

	//----------------------------------------------------------------------------------------
    // キャラクターアニメーションリセット関数
    //----------------------------------------------------------------------------------------
    protected override void EffectReset()
    {

    }

    //----------------------------------------------------------------------------------------
    // 育成曲アイコンの設定
    //----------------------------------------------------------------------------------------
    public void SetIcon( List<int> setIDList )
    {
        // Forwards to the character manager, whose loop needs an id for every set character.
        m_mngCharactor.SetIcon( setIDList );
    }

    //----------------------------------------------------------------------------------------
    // 育成演出の開始
    //  arg_baseId          ベースIｄ
    //  arg_materialId      素材で使用したキャラのID配列
    //  arg_resultId        育成後のユニットID
    //  arg_isEvolution     進化をするかどうか
    //  arg_callback        演出終了後に呼ばれるコールバック
    //----------------------------------------------------------------------------------------
    public void TrainingPlay(int baseID, int[] materialsID, int resultID, int mixResult, bool isEvolution, System.Action callback)
    {
        // The setup is passed to EffectActiveTrue and deferred again by TrainingSetAndPlay to the
        // end of a frame, so it never runs inside TrainingPlay itself.
        EffectActiveTrue( () => {
            StartCoroutine(TrainingSetAndPlay(() => {
                string flowName = (isEvolution) ? EVOLUTION_FLOW_NAME : NORMAL_FLOW_NAME;
                // The flow must be set before the ids are applied and playback starts.
                m_manager.SetFlow(flowName);

                m_manager.SetMixData(baseID, materialsID, resultID, mixResult);

                m_manager.StartPlay();

                // The callback is stored last, so a TrainingEnd call that arrives before this
                // point does nothing.
                m_callback = callback;
            }));
        } );
    }

    //----------------------------------------------------------------------------------------
    // 育成演出のセットと演出の開始
    //  CALL : TrainingPlay
    //  arg_callplay        セット終了後に実行するコールバック
    //----------------------------------------------------------------------------------------
    private IEnumerator TrainingSetAndPlay(System.Action callplay)
    {
        // Waits for the current frame to finish rendering before running the setup.
        yield return new WaitForEndOfFrame();

        // A null action just ends the coroutine after the wait.
        if(callplay != null)
        {
            callplay();
        }
    }


    //----------------------------------------------------------------------------------------
    // 育成演出が終了した時に呼ぶ関数
    //----------------------------------------------------------------------------------------
    public void TrainingEnd()
    {
        // Only the first call after play has started does anything; earlier or repeated calls
        // neither invoke a callback nor play the sound.
        if( m_callback != null )
        {
            m_callback();
            // Cleared after invoking so the callback fires at most once per TrainingPlay.
            m_callback = null;

            // Each collider is both disabled and deactivated, so neither takes input until
            // something reactivates its object.
            m_skipCollider.enabled = false;
            m_skipCollider.gameObject.SetActive(false);
            m_enterCollider.enabled = false;
            m_enterCollider.gameObject.SetActive(false);

            GlobalObject.instance.PlaySe(SeName.button_ok);
        }
    }

    //----------------------------------------------------------------------------------------
    // ユニロード時に呼ぶ関数
    //----------------------------------------------------------------------------------------
    protected override void CallUnload()
    {
    }

    //----------------------------------------------------------------------------------------
    // リザルト演出再生
    //----------------------------------------------------------------------------------------
    public void PlayEffect( ResultEffectManager.PlayType type )
    {
        // Forwards to the result effect manager.
        m_resultEffectManager.PlayEffect(type);
    }

    //----------------------------------------------------------------------------------------
    // リザルト画面表示開始
    //----------------------------------------------------------------------------------------
    public void ResultStart( MemberInfo baseInfo, System.Action callback )
    {
        // Reverses the awake setup, showing the result root and hiding both colliders, before the
        // result page starts with the caller's callback.
        m_resultEffectRoot.gameObject.SetActive(true);
        m_skipCollider.gameObject.SetActive(false);
        m_enterCollider.gameObject.SetActive(false);
        m_pageResultTraining.ResultStart( baseInfo, callback );
    }
}

namespace LorriRix.Training
{

/// <summary>
/// 育成のエフェクト用キャラクタのスクリプト
/// </summary>
public class TrainingCharacter : LorriRix.Gacha.EffectCharacterBase
{
    /// <summary>
    /// Hidden one frame after awake, and shown again by OtherPlay only when a character is set.
    /// </summary>
    [SerializeField]
    private GameObject EffectPath = null;

    [SerializeField]
    private MUnit m_iconObject = null;

	/// <summary>
	/// The hide is deferred to the end of the first frame by a coroutine.
	/// </summary>
	protected override void OnAwake()
    {
        StartCoroutine(DelaySettingEffect());
    }

    void Start()
    {
    }

	protected override void OthreDestroy()
    {
        m_iconObject = null;
    }

    //----------------------------------------------------------------------------------------
    // エフェクトを遅らせて設定するコルーチン
    //----------------------------------------------------------------------------------------
    IEnumerator DelaySettingEffect()
    {
        yield return new WaitForEndOfFrame();
        // Unity's bool test is also false for a destroyed object, so a missing or destroyed effect
        // is skipped.
        if(!EffectPath)
        {
            yield break;
        }
        EffectPath.SetActive(false);
    }

    protected override void otherSetChar(int id)
    {
    }

    /// <summary>
    /// The icon is applied one frame later, not during this call.
    /// </summary>
    public void SetIconID(int id)
    {
        StartCoroutine(DelaySetIcon(id));
    }

    private IEnumerator DelaySetIcon( int id )
    {
        yield return null;
        // Stops if the icon was never assigned or was destroyed during the wait frame.
        if (!m_iconObject)
        {
            yield break;
        }
        if (m_iconObject != null)
        {
            // The character type is set before DelayInit runs.
            m_iconObject.SetCharaType( false, id );
            m_iconObject.DelayInit();
        }
    }

    protected override void OnInitialize()
    {
    }

    protected override void OtherPlay(bool isAll, string[] playName, bool isCharaSet)
    {
        // The icon object must carry iTweenEvent and TweenPanel components, or GetComponent
        // returns null and the calls on it throw.
        if(m_iconObject != null)
        {
            // The icon's own tween starts now, and every event found in its hierarchy starts
            // through DelayPlay one frame later.
            m_iconObject.GetComponent<iTweenEvent>().Play();
            iTweenEvent[] ev = m_iconObject.GetComponentsInChildren<iTweenEvent>();
            foreach( iTweenEvent _ev in ev )
            {
                StartCoroutine( DelayPlay( _ev ) );
            }
            m_iconObject.GetComponent<TweenPanel>().enabled = true;
        }
        if (EffectPath != null)
        {
            // When no character is set, the effect keeps whatever active state it already had.
            if (isCharaSet == true)
            {
                EffectPath.SetActive(true);
            }
        }
    }

    private IEnumerator DelayPlay( iTweenEvent ev )
    {
        yield return null;
        // Skips an event destroyed during the wait frame.
        if (!ev)
        {
            yield break;
        }
        ev.Play();
    }

    private void OnActive()
    {
        gameObject.SetActive(true);
    }

    private void OffActive()
    {
        gameObject.SetActive(false);
    }
}

/// <summary>
/// 育成演出用キャラクタのマネージャ
/// </summary>
public class TrainingCharacterManager : LorriRix.Gacha.EffectCharacterManagerBase
{
    protected override void OnInitialize()
    {
    }

	protected override void OnUpdate()
    {
        // Does nothing until flow data exists.
        if(m_playFlowData == null)
        {
            return;
        }

        // Advances the animation of every character in the current flow once per update.
        foreach (LorriRix.Gacha.EffectCharacterData charaData in m_playFlowData.DataList)
        {
            charaData.Character.CharaAnimationUpDate();
        }
    }

    public void SetIcon( List<int> setIDList )
    {
        // setIDList is read at each index of m_setList, so it needs at least that many entries
        // (extra ids are ignored), and every set object needs a TrainingCharacter component.
        for( int i = 0; i < m_setList.Count; i++ )
        {
            m_setList[i].GetComponent<TrainingCharacter>().SetIconID( setIDList[i] );
        }
    }
}

/// <summary>
/// 育成のエフェクトを再生するスクリプト
/// </summary>
public class TrainingEffect : LorriRix.Gacha.EventEffectBase
{
    /// <summary>
    /// Enabled by NextButtonEnable and disabled again by Next.
    /// </summary>
    [SerializeField]
	private UIButtonMessage m_nextButton = null;

	protected override void OnAwake()
	{
	}

    /// <summary>
    /// ボタンを有効化するしかできない
    /// </summary>
    void NextButtonEnable()
    {
        m_nextButton.enabled = true;
    }

    void Next()
    {
        // The button is disabled before End so it sends no further presses.
        m_nextButton.enabled = false;
        End();
    }

	protected override void Initialize()
	{
	}

	protected override void ParallelismPlay()
	{
	}
}

/// <summary>
/// 育成時の演出再生管理クラス
/// </summary>
public class TrainingEffectManager : LorriRix.Gacha.PartialEffect
{
    /// <summary>マネージャ</summary>
    [SerializeField]
    private TrainingCharacterManager m_mngCharactor = null;

    /// <summary>
    /// Maps each triggering event effect to the character effect it should start.
    /// </summary>
    [SerializeField]
    private List<LorriRix.Gacha.ConnectionPlayEffectToCharaAnimation> m_connectionList = null;

    /// <summary>
    /// One object per mix result id; OnPlayAction activates only the entry at m_mixResultID.
    /// </summary>
    [SerializeField]
    private List<GameObject> m_mixResultObjList = null;

    [SerializeField]
    private string m_startSEName = null;

    [SerializeField]
    private string m_resultStartSEName = null;

    /// <summary>
    /// SE names indexed by mix result id; PlayResultSE treats an empty entry as silence.
    /// </summary>
    [SerializeField]
    private List<string> m_resultSENameList = null;

    /// <summary>現在の育成リザルトID</summary>
    private int m_mixResultID = 0;

    /// <summary>
    /// Makes the result objects get chosen only once for each start.
    /// </summary>
    private bool m_mixResultSet = false;

    /// <summary>
    /// Set by the first played action and pushed to SkipActive every update.
    /// </summary>
    private bool m_isSkip = false;

	protected override void OnStart()
	{
        // Resets both flags on each start, so a replay chooses the result objects again and
        // skipping is off until an action plays.
        m_mixResultSet = false;
        m_isSkip = false;
	}

	protected override void OnUpdate()
	{
        // Pushes the current flag on every update.
        SkipActive( m_isSkip );
    }

    //----------------------------------------------------------------------------------------
    // 使用しているキャラの情報を設定する関数
    //  arg_baseId          ベースIｄ
    //  arg_materialId      素材で使用したキャラのID配列
    //  arg_resultId        育成後のユニットID
    //----------------------------------------------------------------------------------------
    public void SetMixData( int _baseId, int[] materialsId, int resultId, int mixResult )
    {
        // The ids are laid out as base, materials in order, then result: for base 10, materials
        // {20, 21} and result 30, the list is [10, 20, 21, 30]. A null materialsId throws in the
        // foreach.
        List<int> id_list = new List<int>();
        id_list.Add( _baseId );
        foreach (int id in materialsId)
        {
            id_list.Add( id );
        }
        id_list.Add( resultId );
        m_mngCharactor.SetCharactor( id_list.ToArray() );

        // The index is kept for OnPlayAction and PlayResultSE.
        m_mixResultID = mixResult;
    }

	protected override void OnPlayAction(LorriRix.Gacha.EventEffectBase playTarget)
	{
        // Skipping is enabled from the first played action onward.
        m_isSkip = true;
        if(!m_mixResultSet)
        {
            // Only the matching index is turned on: with three objects and id 1, objects 0 and 2
            // go inactive and 1 active. An id outside the list turns them all off.
            for( int i = 0; i < m_mixResultObjList.Count; i++ )
            {
                m_mixResultObjList[i].SetActive( i == m_mixResultID );
            }
            m_mixResultSet = true;
        }

        // Every connection whose trigger matches sets and plays its effect in list order, so
        // several matches play one after another.
        foreach (var connection in m_connectionList)
        {
            if (connection.TriggerTarget == playTarget)
            {
                m_mngCharactor.SetEffect( connection.CallEffect );
                m_mngCharactor.Play();
            }
        }
    }

    public void PlayStartSE()
    {
        GlobalObject.instance.PlaySE(m_startSEName, "Training", 1f);
    }

    public void PlayResultStartSE()
    {
        GlobalObject.instance.PlaySE(m_resultStartSEName, "Training", 1f);
    }

    public void PlayResultSE()
    {

        // In-range ids use their own entry. For a three-entry list, id 3 falls to the fixed sound
        // below.
        if (m_mixResultID < m_resultSENameList.Count)
        {
            // An empty entry deliberately plays nothing.
            if (m_resultSENameList[m_mixResultID] == string.Empty)
            {
                // なし
            }
            else
            {
                GlobalObject.instance.PlaySE(m_resultSENameList[m_mixResultID], "Training", 1f);
            }
            
        }
        else
        {
            // Ids beyond the list all share this fixed sound.
            GlobalObject.instance.PlaySE("growth_results", "Training", 1f);
        }
            
    }
}

}
