/*
 * Draws one campaign label on the world map and cycles it through the campaign types queued for
 * display. Callers clear the queue with ResetDrawIconState, add types with AddDrawIcon, then call
 * SetNextIcon repeatedly. Each call moves to the next queued type in ascending enum order and
 * wraps to the first. Show and hide play TweenScale groups 1 and -1, and the position, alpha and
 * size helpers let a layout place the label, with fixed margins included in the size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYSAREX;
using UnityEngine;

public class HMWorldMapCampaign : MonoBehaviour
{
    /// <summary>
    /// ドロップの種類：開放条件（タップしてもイベント送出がないもの、特別演出がないもの）は残りステート不要（不要判断のために種類を区別しているので削除禁止）
    /// 排除対象：EXP_UP時間帯・GILD_UP時間帯・GIFT_UP時間帯
    /// </summary>
    public enum CampaignType
    {
        None = 0,
        AuraDown,   // オーラダウン時間帯
        ExpUp,      // EXPアップ時間帯　排除候補
        MoneyUp,    // GILDアップ時間帯　排除候補
        DropUp,     // GIFTアップ時間帯　排除候補
        GemDropUp,  // RUNEアップ時間帯:現在はダミーで存在、実質未対応
        LimitPUp,   // 期間限定ガチャアップ時間帯
    }

    private const int ID_TWEEN_IN = 1;      // TweenをIN状態にするフラグ
    private const int ID_TWEEN_OUT = -1;    // TweenをOUT状態にするフラグ
    private const float CAMPAIGN_LABEL_WIDTH_OFFSET = 12.0f; // ラベルキャンペーンの画像横幅マージン
    private const float CAMPAIGN_LABEL_HEIGHT_OFFSET = 4.0f; // ラベルキャンペーンの画像縦幅マージン

    private const float DEFAULT_Y = -30.0f; // 既存の表示座標
    private const float DEFAULT_Z = -13.0f; // 既存の表示座標
	
	// キャンペーンのアイコンスプライト
	[SerializeField] private UISprite m_CampaignSprite;

    /// <summary>
    /// Indexed by CampaignType's numeric value, so its order must follow the enum; None maps to the
    /// empty name.
    /// </summary>
    private string[]	m_campaignSpriteName = 
    {
        string.Empty,
        "MissionFont_5",
        "MissionFont_6",
        "MissionFont_7",
        "MissionFont_8",
        "MissionFont_11",
        "MissionFont_13",
    };

	// Tweenリスト
	private List<UITweener> m_TweenList = new List<UITweener>();


    // 表示するキャンペーン順の保持
    private List<int> drawList = new List<int>();
    // 現在表示しているキャンペーンの種類
    private CampaignType nowPhase = CampaignType.None;

    /// <summary>
    /// 起きたら初期化
    /// </summary>
    private void Awake()
    {
        // Tweenのアニメーション全部のtweenerをリストにセットしておく
        m_TweenList.AddRange(this.GetComponents<TweenScale>());
    }

    /// <summary>
    /// アクティブになったら通る処理
    /// </summary>
    public void OnEnable()
    {
        // 全ツイーンオフ
        foreach (UITweener t_Tween in m_TweenList)
        {
            t_Tween.enabled = false;

            // tweenGroup番目のツイーンのみリセット
            if (t_Tween.tweenGroup == ID_TWEEN_IN)
            {
                CYSAREX.NguiCompatible.ResetTweener(t_Tween);
            }
        }
    }

    /// <summary>
    /// Show開始時
    /// </summary>
    public void OnShow()
    {
        // オーラダウン演出の不具合の為、位置初期化
        this.ResetPosition();

        // 全ツイーンの再生
        foreach (UITweener t_Tween in m_TweenList)
        {
            // tweenGroup番目のツイーンのみリセット
            if (t_Tween.tweenGroup == ID_TWEEN_IN)
            {
                t_Tween.ResetStart();
                t_Tween.Reset();
                t_Tween.Play(true);
            }
        }
    }

    /// <summary>
    /// Hide開始時
    /// </summary>
    public void OnHide()
    {
        // 全ツイーンの再生
        foreach (UITweener t_Tween in m_TweenList)
        {
            // tweenGroup番目のツイーンのみリセット
            if (t_Tween.tweenGroup == ID_TWEEN_OUT)
            {
                t_Tween.ResetStart();
                t_Tween.Reset();
                t_Tween.Play(true);
            }
        }
    }

    /// <summary>
    /// 初期化
    /// anchorに関しては、ステージアンカーを参照（共通モジュールに切り出そうとすると
    /// ステージアンカー関連の型を切り出す必要が出てきそうなので嫌でした・・・）
    /// </summary>
    public void Initialize( Vector2 localPosition, HMWorldMapSelectUI.InfoAnchor anchor )
    {
		// 特に軸毎にオフセット量を変えなくても問題なさそうなので今は以下のコードに。
		m_CampaignSprite.transform.localPosition = new Vector3( localPosition.x, localPosition.y, m_CampaignSprite.transform.localPosition.z );
    }

    /// <summary>
    /// ローカル座標取得
    /// </summary>
    public void SetPosition( Vector3 localPosition )
    {
        // 座標
        this.transform.localPosition = localPosition;
    }

    /// <summary>
    /// ローカル座標初期化
    /// </summary>
    public void ResetPosition()
    {
        this.transform.localPosition = new Vector3( 0, DEFAULT_Y, DEFAULT_Z );
    }

    /// <summary>
    /// Adds the offset to x and y but forces z back to the default; moving by (10, -5) from (0,
    /// -30) lands at (10, -35, -13).
    /// </summary>
    public void MovePosition( Vector2 localPosition )
    {
        // XY座標を加算
        this.transform.localPosition = new Vector3( 
            this.transform.localPosition.x + localPosition.x, 
            this.transform.localPosition.y + localPosition.y, 
            DEFAULT_Z );
    }

    /// <summary>
    /// キャンペーン名（画像名）
    /// </summary>
    public void SetCampaignName( CampaignType campaignType )
    {
        // Throws for a type value outside the name table.
        this.m_CampaignSprite.spriteName = m_campaignSpriteName[ (int)campaignType ];
    }

    /// <summary>
    /// 中央座標
    /// </summary>
    public Vector3 CampaignCenter
    {
        get
        {
            return transform.localPosition;
        }
    }

    /// <summary>
    /// キャンペーンの幅（大きさ）取得
    /// </summary>
    public float CampaignWidth
    {
        get
        {
			// Scale times relative size gives the drawn width, plus a 12-unit margin; scale 100
			// with relative size 1 gives 112.
			return m_CampaignSprite.transform.localScale.x * m_CampaignSprite.relativeSize.x + CAMPAIGN_LABEL_WIDTH_OFFSET;
        }
    }

    /// <summary>
    /// キャンペーンの高さ（大きさ）取得
    /// </summary>
    public float CampaignHeight
    {
        get
        {
			// Same rule with a 4-unit margin, so a drawn height of 30 gives 34.
			return m_CampaignSprite.transform.localScale.y * m_CampaignSprite.relativeSize.y + CAMPAIGN_LABEL_HEIGHT_OFFSET;
        }
    }

    /// <summary>
    /// キャンペーンのアルファ
    /// </summary>
    public void SetCampaignAlpha( float alpha )
    {
        m_CampaignSprite.color = new Color( 1.0f, 1.0f, 1.0f, alpha );
    }

    /// <summary>
    /// 表示する種類の追加。並び順はIntで決める。
    /// 近日実装される、気がしたのでC#でソーティングする。
    /// </summary>
    /// <param name="type"></param>
    public void AddDrawIcon(CampaignType type)
    {
        // 追加。
        drawList.Add((int)type);

        // ソート、一番でかい最後。
        drawList.Sort((int x, int y) =>
        {
            // Ascending comparison, so after each add the list is ordered by enum value whatever
            // order types arrived in; adding a type twice keeps both entries.
            return x - y;
        });
    }
    /// <summary>
    /// 次の画像を出す。
    /// </summary>
    public void SetNextIcon()
    {
        // With nothing queued, the current label is left unchanged.
        if (drawList.Count <= 0)
        {
            return;
        }

        // 0だったら。
        if (nowPhase == CampaignType.None)
        {
            // 先頭の画像を設定して、
            nowPhase = (CampaignType)drawList[0];
        }
        else
        {
            // 現在の検索
            int nowPhaseIndex = drawList.FindIndex((int num) =>
            {
                // If the current type is no longer queued the search gives -1, and the next step
                // starts at index 0. Mathf.Repeat wraps the last index back to 0: with three
                // entries, index 2 steps to 0.
                return num == (int)nowPhase;
            });

            // 次の値。末端弾き。
            int nextPhase = (int)Mathf.Repeat(nowPhaseIndex + 1, drawList.Count);

            // 次の画像を設定
            nowPhase = (CampaignType)drawList[nextPhase];
        }

        // 次のに設定を更新。
        SetCampaignName(nowPhase);
    }

    /// <summary>
    /// 表示順、種類の初期化
    /// </summary>
    public void ResetDrawIconState()
    {
        // 初期化。
        nowPhase = CampaignType.None; 
        // Recreates the list if null, then empties it, so the first SetNextIcon after new adds
        // starts at the lowest type.
        if(drawList == null){
            drawList = new List<int>();
        }

        drawList.Clear();
    }
}
