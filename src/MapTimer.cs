using System;
using UnityEngine;

/// <summary>
/// マップ制限時間を管理するクラス
/// </summary>
public class MapTimer : MonoBehaviour
{
    /// <summary>
    /// Ticks play only once the whole seconds remaining drop below this value.
    /// </summary>
    private const int START_TICK_TIME = 10;

    [SerializeField]
    private Transform m_SrtRoot = null;

    [SerializeField]
    private UILabel m_TimeLabel = null;

    /// <summary>
    /// 制限時間(秒)
    /// </summary>
    private EntangledInt m_ObfLimitTime = null;

    /// <summary>
    /// 動作してから経過した時間
    /// </summary>
    private float m_ElapsedTime = 0f;

    /// <summary>
    /// 時間表示用に記録する現在の秒数
    /// </summary>
    private int m_CurrentSec = 0;

    /// <summary>
    /// タイマーが切れた際に実行する処理
    /// </summary>
    private Action m_OnTimeOver = null;

    /// <summary>
    /// タイマーを止める
    /// </summary>
    public void ResetTimer()
    {
        m_ObfLimitTime = null;
        m_ElapsedTime = 0f;
        m_OnTimeOver = null;

        SetActive(false);
    }

    /// <summary>
    /// タイマーをセットする
    /// </summary>
    /// <param name="limitSec"></param>
    /// <param name="onTimerOver"></param>
    public void SetTimer(int limitSec, Action onTimerOver)
    {
        // The limit is held as EntangledInt and read back through Value.
        m_ObfLimitTime = new EntangledInt(limitSec);
        m_ElapsedTime = 0f;
        m_OnTimeOver = onTimerOver;

        SetActive(true);
    }

    /// <summary>
    /// 有効化
    /// </summary>
    /// <param name="enabled"></param>
    private void SetActive(bool enabled)
    {
        gameObject.SetActive(enabled);
    }

    /// <summary>
    /// 有効か
    /// </summary>
    /// <returns></returns>
    public bool IsActive()
    {
        return gameObject.activeSelf;
    }

    /// <summary>
    /// セットされているか
    /// </summary>
    /// <returns></returns>
    public bool IsEnable()
    {
        // Both a limit and a callback are required, so the timer stops after it expires because
        // OnTimeOver clears the callback.
        return m_OnTimeOver != null && m_ObfLimitTime != null;
    }

    /// <summary>
    /// FixedUpdateで処理を呼ぶ
    /// </summary>
    public void OnFixedUpdate()
    {
        if (!IsEnable())
        {
            //未セット
            return;
        }

        //タイマー更新
        UpdateTimer();

        //アラート判定
        if ( CheckTimeOver() )
        {
            //時間切れ時の処理を呼ぶ
            OnTimeOver();
        }
    }

    /// <summary>
    /// タイマーを更新
    /// </summary>
    private void UpdateTimer()
    {
        // Uses the fixed step, so this must only be called from FixedUpdate to stay in real time.
        m_ElapsedTime += Time.fixedDeltaTime;
    }

    /// <summary>
    /// 時間切れしたかをチェック
    /// </summary>
    /// <returns></returns>
    private bool CheckTimeOver()
    {
        return m_ElapsedTime >= m_ObfLimitTime.Value;
    }

    /// <summary>
    /// 難読化タイマーがセットされているか
    /// </summary>
    /// <returns></returns>
    private bool CheckObfTimer()
    {
        return m_ObfLimitTime != null;
    }

    /// <summary>
    /// タイマーの表示更新
    /// </summary>
    public void UpdateDisplay()
    {
        if ( !CheckObfTimer() )
        {
            return;
        }

        //残り時間
        float timeRemaining = m_ObfLimitTime.Value - m_ElapsedTime;

        //秒/ミリ秒を切り出し
        int timeRemainingSec = Mathf.FloorToInt(timeRemaining);
        // The fraction shown is hundredths, not milliseconds; 3.456 seconds displays as "3:45".
        int wkTimeRemainingMsec = Mathf.FloorToInt( (timeRemaining - timeRemainingSec) * 100 );

        //表示を更新
        m_TimeLabel.text = string.Format( "{0}:{1:D2}", timeRemainingSec, wkTimeRemainingMsec );

        //10秒以内だったら警告音を鳴らす
        if ( m_CurrentSec != timeRemainingSec )
        {
            m_CurrentSec = timeRemainingSec;
            if ( m_CurrentSec < START_TICK_TIME )
            {
                OnPlayTick();
            }
        }
    }

    /// <summary>
    /// 警告音を鳴らす
    /// </summary>
    private void OnPlayTick()
    {
        GlobalObject.instance.PlaySe( SeName.page_ejection );
    }

    /// <summary>
    /// タイマー切れ時の処理
    /// </summary>
    private void OnTimeOver()
    {
        // Clamps the elapsed time so the display reads "0:00" instead of a negative value.
        m_ElapsedTime = m_ObfLimitTime.Value;
        m_OnTimeOver.Invoke();

        //すでにセットされていない
        m_OnTimeOver = null;

    }
}
