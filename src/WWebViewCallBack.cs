/*
 * Wraps one native web view session run through WebViewObject.instance. It keeps the URL and
 * margins it last opened with, so a failed load can reopen them a limited number of times. Native
 * load events become caller callbacks. Each start and end callback fires at most once and is then
 * dropped. CloseURL drops both before firing the close callback, so events that arrive later do
 * nothing.
 */
using Kogarasi.WebView;
using UnityEngine;

public class WWebViewCallBack : IWebViewCallback
{
    /// <summary>リトライカウント</summary>
    int m_retry;
    /// <summary>リトライ回数</summary>
    int m_maxRetry;
    bool m_open;

    string m_url;
    Vector2 m_pos;
    Vector2 m_size;

    System.Action m_startCallBack;
    System.Action m_endCallBack;
    System.Action m_closeCallBack;

    /// <summary>
    /// retry counts reopens after failures, not total attempts: with the default of 3, the fourth
    /// failure goes to onLoadFinish instead.
    /// </summary>
    public WWebViewCallBack(System.Action startCallBack, System.Action endCallBack, System.Action closeCallBack,  int retry = 3)
    {
        m_retry = 0;
        m_maxRetry = retry;
        m_open = true;

        m_startCallBack = startCallBack;
        m_endCallBack = endCallBack;
        m_closeCallBack = closeCallBack;
    }

    public void OpenURL(string url, Vector2 pos, Vector2 size)
    {
        m_url = url;
        m_pos = pos;
        m_size = size;

        WebViewObject.instance.SetMarginsPosition((int)pos.x, (int)pos.y, (int)size.x, (int)size.y);
        WebViewObject.instance.OpenWeb(url, this);
    }

    public void SetMarginPosition(Vector2 pos, Vector2 size)
    {
        m_pos = pos;
        m_size = size;
        WebViewObject.instance.SetMarginsPosition((int)pos.x, (int)pos.y, (int)size.x, (int)size.y);
    }

    public void CloseURL()
    {
        DeviceOptions.closeSoftwareKeyboard();
        WebViewObject.instance.CloseWeb();
        m_open = false;

        m_startCallBack = null;
        m_endCallBack = null;
        if (m_closeCallBack != null) { m_closeCallBack(); m_closeCallBack = null; }
    }

    #region コールバック処理
    public void onLoadStart(string url)
    {
        if (m_startCallBack != null)
        {
            m_startCallBack();
            m_startCallBack = null;
        }
    }

    public void onLoadFinish(string url)
    {
        // Any loaded URL containing "close" shuts the native view directly, not through CloseURL,
        // so the close callback does not fire here.
        if (url.IndexOf("close") != -1) { WebViewObject.instance.CloseWeb(); }
        if (m_endCallBack != null)
        {
            m_endCallBack();
            m_endCallBack = null;
        }
    }

    public void onLoadFail(string url)
    {
        // m_retry is never reset, so the limit covers every OpenURL on this object, and m_open
        // turning false in CloseURL stops further reopening.
        if (m_retry < m_maxRetry && m_open)
        {
            m_retry++;
            OpenURL(m_url, m_pos, m_size);
        }
        else
        {
            onLoadFinish(url);
        }
    }
    #endregion

}
