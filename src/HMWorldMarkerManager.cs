/*
 * Shows a row of page markers over a background, with in and out tween groups and optional scroll
 * arrows. Awake builds a pool of ten markers from a resource and finds the virtual resolution.
 * OnShow(numIndex) frees the previous markers, takes one pooled marker per page and lays them out
 * centered, while Select and MarkerBgRect serve later input. OnHide plays the out group once per
 * show, and OnEnable rewinds the in group so the next show starts from its start values.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ワールドマーカマネージャ
/// </summary>
public class HMWorldMarkerManager : MonoBehaviour
{
    // マーカーの状態
    private enum MarkerState
    {
        None,
        Show,
        Hide,
    };
    #region フィールド定数
    /// <summary>
    /// Tween group numbers that mark the tweens played on show and the tweens played on hide.
    /// </summary>
    private const int ID_TWEEN_IN = 1;
    private const int ID_TWEEN_OUT = -1;
    /// <summary>
    /// Initial pool size; when every marker is in use, FindEntityPool calls AddObjectEntity for
    /// another.
    /// </summary>
    private const int MAX_PAGES = 10;
    private const string PATH_MARKER = "Mission/WorldMarker";
    private const float OFFSET_MARKER = 100.0f;
    private const float DEPTH_MARKER = -1.0f;
    #endregion
    #region フィールド
    [SerializeField] private UIPanel[] m_MarkerPanels;                          // パネル
    [SerializeField] private UISprite m_MarkerBg;                               // マーカーの向こうの背景
    [SerializeField] private GameObject m_MarkerPool;                           // ワールドマーカープール
    [SerializeField] private GameObject m_ArrowLeft;                            // ワールドマーカー矢印左
    [SerializeField] private GameObject m_ArrowRight;                           // ワールドマーカー矢印右
    private CYSAREX.DataObjectPoolList<HMWorldMarker> m_MarkerObjectPoolList;        // ワールドマーカー
    private List<UITweener> m_TweenList = new List<UITweener>();                // アニメーションリスト
    private List<HMWorldMarker> m_MarkerList = new List<HMWorldMarker>();       // ワールドマーカーのリスト
    private VirtualResolution m_VirtualResolution;                              // 仮想解像度クラス
    /// <summary>
    /// Stays None until the first OnShow. OnHide does nothing in that state and plays the out
    /// tweens only once per show.
    /// </summary>
    private MarkerState m_MarkerState;                                          // マーカーの状態
    #endregion

    public float MarkerOffsetSize
    {
        get { return OFFSET_MARKER; }
    }

    public Vector3 MarkerBgSize
    {
        get { return m_MarkerBg.transform.localScale; }
    }

    public Rect MarkerBgRect
    {
        get
        {
            // The background's world position is converted to virtual coordinates with Y flipped,
            // and the rect is centered there with the local scale as its size; a 200x100
            // background centered at (400,300) gives (300,250,200,100).
            var realPos = m_VirtualResolution.TransformToVirtual(m_MarkerBg.transform.position).FlipY();
            return new Rect(
                realPos.x - MarkerBgSize.x * 0.5f,
                realPos.y - MarkerBgSize.y * 0.5f,
                MarkerBgSize.x,
                MarkerBgSize.y
                );
        }
    }

    public List<HMWorldMarker> MarkerList
    {
        get { return m_MarkerList; }
    }

    /// <summary>
    /// インスタンス生成時コール
    /// </summary>
    void Awake()
    {
        m_TweenList.AddRange(GetComponentsInChildren<UITweener>());

        m_MarkerObjectPoolList = new CYSAREX.DataObjectPoolList<HMWorldMarker>(
            m_MarkerPool,
            PATH_MARKER,
            MAX_PAGES
        );

        m_VirtualResolution = m_VirtualResolution ??
            FindObjectOfType(typeof(VirtualResolution)) as VirtualResolution;

        m_MarkerState = MarkerState.None;
    }

    /// <summary>
    /// 毎フレーム処理
    /// </summary>
    void Update()
    {
        // Every frame, the panels go fully transparent while the root's Y scale is at or below
        // 0.01, and opaque otherwise.
        if (transform.localScale.y <= 0.01)
        {
            foreach (var panel in m_MarkerPanels)
            {
                panel.alpha = 0.0f;
            }
        }
        else
        {
            foreach (var panel in m_MarkerPanels)
            {
                panel.alpha = 1.0f;
            }
        }
    }

    /// <summary>
    /// アクティブ有効時コール
    /// </summary>
    void OnEnable()
    {
        foreach (var it in m_TweenList)
        {
            // Every tween is stopped, and tweens in the in group are set back to their start
            // values so the next OnShow plays them from the beginning.
            it.enabled = false;
            // インだけリセットしておく
            if (it.tweenGroup == ID_TWEEN_IN)
            {
                CYSAREX.NguiCompatible.ResetTweener(it);
            }
        }
    }

    /// <summary>
    /// オブジェクトプールを解放
    /// </summary>
    private void UnBindObjectPool()
    {
        foreach (var it in m_MarkerList)
        {
            it.IsUse = false;
        }
        m_MarkerList.Clear();
    }

    /// <summary>
    /// 表示時（簡素）
    /// </summary>
    public void OnShow()
    {
        // Plays the in tweens without touching the markers, the arrows or the root position.
        m_MarkerState = MarkerState.Show;
        m_MarkerBg.alpha = 1.0f;
        foreach (var it in m_TweenList)
        {
            if (it.tweenGroup == ID_TWEEN_IN)
            {
                it.ResetStart();
                it.Reset();
                it.Play(true);
            }
        }
    }

    /// <summary>
    /// 表示時
    /// </summary>
    public void OnShow(int numIndex)
    {
        m_MarkerState = MarkerState.Show;
        bool isUsingArrow = numIndex > 1;
        // More than one page places the root at y -180; a single page moves it to y 1000.
        transform.localPosition = new Vector3(320.0f, isUsingArrow ? -180.0f : 1000.0f, -20.0f);
        m_MarkerBg.alpha = 1.0f;
        foreach (var it in m_TweenList)
        {
            if (it.tweenGroup == ID_TWEEN_IN)
            {
                it.ResetStart();
                it.Reset();
                it.Play(true);
            }
        }
        //-> 使用中のオブジェクトプールを一旦すべて解放しておく
        UnBindObjectPool();

        // Markers are spaced 100 apart and centered on x 0, so three pages give headPos -100 and x
        // positions -100, 0 and 100. Y is half the background's height scale, at depth -1.
        float headPos = (numIndex - 1) * OFFSET_MARKER * -0.5f;
        float offset = m_MarkerBg.transform.localScale.y * 0.5f;
        for (int i = 0; i < numIndex; i++)
        {
            var markPage = m_MarkerObjectPoolList.FindEntityPool();
            var buttonMessage = markPage.GetComponent<UIButtonMessage>();
            // Button messages from each marker go to the HomeManager object.
            buttonMessage.target = HomeManager.Instance.gameObject; // ボタンが押されたら戻す
            markPage.LocalPosition = new Vector3(
                headPos + OFFSET_MARKER * i,
                offset,
                DEPTH_MARKER
                );
            // The page id equals the list index, so Select can index m_MarkerList by the same id.
            markPage.SetPageId(i);          // 対象のページをIDに設定する
            m_MarkerList.Add(markPage);     // リストに含める
        }

        // Arrows appear only when there are more than five pages.
        if (numIndex > 5)
        {
            ShowArrow();
        }
        else
        {
            HideArrow();
        }
    }

    /// <summary>
    /// 非表示時
    /// </summary>
    public void OnHide()
    {
        if (m_MarkerState == MarkerState.None)
        {
            return;
        }
        if (m_MarkerState != MarkerState.Hide)
        {
            m_MarkerState = MarkerState.Hide;
            foreach (var it in m_TweenList)
            {
                if (it.tweenGroup == ID_TWEEN_OUT)
                {
                    it.ResetStart();
                    it.Reset();
                    it.Play(true);
                }
            }
        }
    }

    /// <summary>
    /// 選択したマーカーを最前面に持ってくる
    /// </summary>
    public void Select(int selectId)
    {
        foreach (var it in m_MarkerList)
        {
            it.Deselect();
        }

        // Every marker is deselected first, so only one stays selected; an id outside the current
        // list throws.
        m_MarkerList[selectId].Select();
    }

    /// <summary>
    /// ワールドマーカー矢印を表示
    /// </summary>
    private void ShowArrow()
    {
        m_ArrowLeft.SetActive(true);
        m_ArrowRight.SetActive(true);

        // Both arrow position tweens restart from their start values on every show.
        var anim_l = m_ArrowLeft.GetComponent<TweenPosition>();
        anim_l.ResetStart();
        anim_l.Reset();
        anim_l.Play(true);

        var anim_r = m_ArrowRight.GetComponent<TweenPosition>();
        anim_r.ResetStart();
        anim_r.Reset();
        anim_r.Play(true);
    }

    /// <summary>
    /// ワールドマーカー矢印を非表示
    /// </summary>
    private void HideArrow()
    {
        m_ArrowLeft.SetActive(false);
        m_ArrowRight.SetActive(false);
    }
}
