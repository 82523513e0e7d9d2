/*
 * Stretches a line sprite between two target objects and plays its show and hide scale tweens.
 * OnShow collapses the sprite at the origin before the group 1 tweens run. UpdateLineSprite then
 * rotates, centres and scales it, using the targets' local positions directly as the sprite's
 * local coordinates.
 */
using System.Collections.Generic;
using UnityEngine;

public class HMWorldMapCampaignLine : MonoBehaviour 
{
    private const int ID_TWEEN_IN = 1;      // TweenをIN状態にするフラグ
    private const int ID_TWEEN_OUT = -1;    // TweenをOUT状態にするフラグ

    [SerializeField]
    private float m_SpriteLineWidth;        // 画像の横幅
    [SerializeField]
    private UISprite m_LineSprite;          // 回転軸含めてのスプライト

    [SerializeField]
    private GameObject m_LineTargetStart;   // 直線始点
    [SerializeField]
    private GameObject m_LineTargetEnd;     // 直線終点

	// Tweenリスト
	private List<UITweener> m_TweenList = new List<UITweener>();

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
		// 一応分離したので、ここで初期化しておく。
		ResetLineSprite();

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

    public void ResetLineSprite()
    {
        m_LineSprite.transform.localRotation = Quaternion.identity;
        m_LineSprite.transform.localPosition = Vector3.zero;
        // A scale of 0.01 on every axis leaves the line nearly invisible until UpdateLineSprite
        // sets its real size.
        m_LineSprite.transform.localScale = new Vector3( 0.01f, 0.01f, 0.01f );
    }

    /// <summary>
    /// ステージを結ぶ線の長さ取得
    /// </summary>
    public void UpdateLineSprite()
    {
        Vector3 origin = m_LineTargetStart.transform.localPosition;
        Vector3 end = m_LineTargetEnd.transform.localPosition;
        // Depth is dropped so length and angle are measured in the XY plane only.
        origin.z = end.z = 0;
        Vector3 diff = end - origin;

        float length = diff.magnitude;          // 長さ
        // Angle is the unsigned angle in degrees from the up axis, 0 to 180, and is negated when
        // the end lies to the right. For an end straight to the right, 90 becomes -90, which turns
        // the sprite's up axis toward +x.
        float cos = Vector3.Angle( new Vector3(0, 1, 0), diff );    // 横と縦は90°単位なので今回は三角比は使わない
        if (diff.x >= 0) { cos = -cos; }

        // 回転
        m_LineSprite.transform.localRotation = Quaternion.Euler( 0, 0, cos );

        // 座標
        m_LineSprite.transform.localPosition = origin + m_LineSprite.transform.up * length * 0.5f;

        // サイズ
        m_LineSprite.transform.localScale = new Vector3( m_SpriteLineWidth, length, 0 );
    }
}
