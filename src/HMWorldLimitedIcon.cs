/*
 * Shows and hides a limited-time icon by playing groups of the TweenScale components on the same
 * object: group 1 runs on show and group -1 on hide. Awake gathers the tweens once. OnEnable stops
 * every tween and rewinds the group 1 ones, so each activation starts from the beginning of the in
 * animation.
 */
using System.Collections.Generic;
using UnityEngine;

public class HMWorldLimitedIcon : MonoBehaviour
{
    private const int ID_TWEEN_IN = 1;      // TweenをIN状態にするフラグ
    private const int ID_TWEEN_OUT = -1;    // TweenをOUT状態にするフラグ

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
        // 表示オン
        ActiveOn();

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
    /// HomeUIオブジェクトを表示ONにする
    /// </summary>
    public void ActiveOn()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// HomeUIオブジェクトを表示OFFにする
    /// </summary>
    public void ActiveOff()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// HomeUIオブジェクトがアクティブかどうか返す
    /// </summary>
    public bool IsActive()
    {
        return gameObject.activeSelf;
    }

}
