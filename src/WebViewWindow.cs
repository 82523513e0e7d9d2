/*
 * Shows a page in a native web view framed by UI sprites: a background, an optional header, an
 * optional back button and a full-screen mask collider, all sized to a requested window size.
 * Opening starts the tween in. Only when the tween finishes is the window marked open and the page
 * loaded at x -2000. After loading ends, an Update-driven chain waits frames, moves the view to
 * its computed rectangle, hides the loading icon and enables the back button. CloseURL shuts the
 * view and tweens out, then hides the frame and fires the caller's end callback once.
 */
using UnityEngine;

public class WebViewWindow : MonoBehaviour
{
    private const float m_defaultScreenRate = 0.0017605633f;
    Vector2 m_defaultHeaderSize = new Vector2(0f, 92f);
    Vector2 m_defaultSize = new Vector2(480f, 640f);

    private const float DEFAULT_SIDE_SPACE = 25f;
    private const float DEFAULT_BOTTOM_SPACE = 40f;


    //--------------------------------------------
    [SerializeField]
    Transform m_setDirectory;
    [SerializeField]
    Tween m_tween;
    [SerializeField]
    GameObject m_posTarget;
    [SerializeField]
    GameObject m_webViewPrefab;
    [SerializeField]
    UISprite m_backGround;
    [SerializeField]
    GameObject m_backButton;
    [SerializeField]
    UILabel m_headerLabel;
    [SerializeField]
    GameObject m_headerObject;

    WWebViewCallBack m_webView;
    [SerializeField]
    BoxCollider m_maskCollider;
    bool m_isOpen;
    float m_baseZLine;

    //--------------------------------
    //コールバックで送る用
    System.Action m_endCallBack;

    Vector2 m_drawSize;
    Vector2 m_drawPos;
    Vector2 m_screenRate;
    int m_drawWait;

    System.Action m_action;
    [SerializeField] UISprite m_isLoadingIcon;
    [SerializeField] UISprite m_screenBG;

    //--------------------------------------------
    //シングルトン
    static WebViewWindow _instance;
    public static WebViewWindow Instance
    {
        get
        {
            if (_instance == null) { _instance = FindObjectOfType(typeof(WebViewWindow)) as WebViewWindow; }
            return _instance;
        }
    }
    /// <summary>
    /// Reports only the cached instance, so it stays false until Instance has found one.
    /// </summary>
    public static bool IsExist
    {
        get { return _instance != null; }
    }
    //--------------------------------------------
	private void Update() {
        // m_action holds the current step of the post-load chain; it pauses while the window is
        // closed, and CloseURL does not clear it.
        if (m_action == null || !m_isOpen)
        {
            return;
        }
        m_action();
    }

    BoxCollider CreateMaskCollider()
	{
		var m_maskObject = m_setDirectory.gameObject.AddChild();
		var collider = m_maskObject.AddComponent<BoxCollider>();
		collider.enabled = true;
		collider.size = new Vector3(2000, 2000, 1);
		return collider;
	}

    //--------------------------------
    //リンク部分
    //--------------------------------
    //お知らせ
    public void OpenInfoURL(string url, bool isBackButton = true)
    { OpenInfoURL(url, Vector2.zero, m_defaultSize, null, null, isBackButton); }
    public void OpenInfoURL(string url, System.Action endCallback, bool isBackButton = true)
    { OpenInfoURL(url, Vector2.zero, m_defaultSize, null, endCallback, isBackButton); }
    public void OpenInfoURL(string url, System.Action startCallback, System.Action endCallback, bool isBackButton = true)
    { OpenInfoURL(url, Vector2.zero, m_defaultSize, startCallback, endCallback, isBackButton); }
    public void OpenInfoURL(string url, Vector2 size, System.Action endCallback, bool isBackButton = true)
    { OpenInfoURL(url, Vector2.zero, size, null, endCallback, isBackButton); }
    public void OpenInfoURL(string url, Vector2 size, System.Action startCallback, System.Action endCallback, bool isBackButton = true)
    { OpenInfoURL(url, Vector2.zero, size, startCallback, endCallback, isBackButton); }
    /// <summary>
    /// Unlike its neighbours, this overload defaults isBackButton to false.
    /// </summary>
    public void OpenInfoURL(string url, Vector2 pos, Vector2 size, System.Action endCallback, bool isBackButton = false)
    { OpenInfoURL(url, pos, size, null, endCallback, isBackButton); }
    /// <summary>
    /// Overloads without a title still show the header, with the text "No Head Title".
    /// </summary>
    public void OpenInfoURL(string url, Vector2 pos, Vector2 size, System.Action startCallback, System.Action endCallback, bool isBackButton = true)
    { OpenInfoURL(true, "No Head Title", url, pos, size, startCallback, endCallback, isBackButton); }
    public void OpenInfoURL(string headerTitle, string url, Vector2 pos, Vector2 size, System.Action startCallback, System.Action endCallback, bool isBackButton = true)
    { OpenInfoURL(true, headerTitle, url, pos, size, startCallback, endCallback, isBackButton); }
    public void OpenInfoURL(bool isHeader, string headerTitle, string url, Vector2 pos, Vector2 size, System.Action startCallback, System.Action endCallback, bool isBackButton = true)
    {
        // The OpenInfoURL overloads differ from OpenURL only by calling GlobalObject.ResetNewInfo
        // before opening.
        GlobalObject.ResetNewInfo();
        OpenURL(isHeader,headerTitle, url, pos, size, startCallback, endCallback, isBackButton);
    }

    /// <summary>URLを開く(デフォルトサイズ、デフォルト位置、正式パラメータ、ボタンOK)</summary>
    public void OpenURL(string url, bool isBackButton = true)
    { OpenURL(url, Vector2.zero, m_defaultSize, null, null, isBackButton); }
    /// <summary>URLを開く(デフォルトサイズ、デフォルト位置、１パラメータ、ボタンOK)</summary>
    public void OpenURL(string url, System.Action endCallBack, bool isBackButton = true)
    { OpenURL(url, Vector2.zero, m_defaultSize, null, endCallBack, isBackButton); }
    /// <summary>URLを開く(デフォルトサイズ、デフォルト位置、２パラメータ、ボタンOK)</summary>
    public void OpenURL(string url, System.Action startCallBack, System.Action endCallBack, bool isBackButton = true)
    { OpenURL(url, Vector2.zero, m_defaultSize, startCallBack, endCallBack, isBackButton); }
    /// <summary>URLを開く(サイズ指定、デフォルト位置、１パラメータ、ボタンOK)</summary>
    public void OpenURL(string url, Vector2 size, System.Action endCallBack, bool isBackButton = true)
    { OpenURL(url, Vector2.zero, size, null, endCallBack, isBackButton); }
    public void OpenURL(string url, Vector2 size, System.Action startCallBack, System.Action endCallBack, bool isBackButton = true)
    { OpenURL(url, Vector2.zero, size, startCallBack, endCallBack, isBackButton); }
    /// <summary>URLを開く(サイズ指定、位置指定、１パラメータ、ボタンOK)</summary>
    public void OpenURL(string url, Vector2 pos, Vector2 size, System.Action endCallBack, bool isBackButton = true)
    { OpenURL(url, pos, size, null, endCallBack, isBackButton); }
    public void OpenURL(string url, Vector2 pos, Vector2 size, System.Action startCallBack, System.Action endCallBack, bool isBackButton = true)
    { OpenURL(true, "No Head Title", url, pos, size, startCallBack, endCallBack, isBackButton); }
    public void OpenURL(string headerTitle, string url, Vector2 pos, Vector2 size, System.Action startCallBack, System.Action endCallBack, bool isBackButton = true)
    { OpenURL(true, headerTitle, url, pos, size, startCallBack, endCallBack, isBackButton); }

	public void OpenURL(bool isHeader, string headerTitle, string url, Vector2 pos, Vector2 size, System.Action startCallBack, System.Action endCallBack, bool isBackButton = true)
	{
		// m_isOpen turns true only inside the tween-in callback, so a second call before then
		// replaces the pending callback instead of being refused.
		if (!m_isOpen)
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				// On iPhone the window is placed 20 units further down.
				pos.y -= 20;
			}
			// Every "@UID" in the URL becomes the player's user id.
			url = url.Replace("@UID", GlobalObject.instance.playerInfo.userId.ToString());
			// The mask collider is on only when a back button is shown.
			m_maskCollider.enabled = (isBackButton);
			m_posTarget.transform.localPosition = new Vector3(pos.x, pos.y, m_baseZLine);
			if (isBackButton) ButtonEnable(size);
			BackGroundEnable(size);
			if (isHeader) HeaderEnable(headerTitle, size);
			m_tween.isOn = true;

			// Runs when the tween-in ends and clears itself so it runs once.
			m_tween.callWhenTweenIn = () =>
			{
				//web画像が真っ新の状態だとエラーを吐くから、ローディングを表示。透明にしてurlの描画
				m_isOpen = true;
				m_endCallBack = endCallBack;

				// DrawWindow is the load-end callback, so the move-into-place chain starts when
				// loading ends, including after retries run out.
				m_webView = new WWebViewCallBack(startCallBack, DrawWindow, null);
				// rateX is the window's x scale relative to m_defaultScreenRate and scales both
				// axes of the native rectangle.
				float rateX = this.gameObject.FindInParents<WebViewWindow>().transform.localScale.x / m_defaultScreenRate;
				// Example with the default 480x640 size and rateX 1: width 480 - 2*25 = 430,
				// height 640 - 92 - 40 = 508.
				Vector2 nsize = new Vector2((size.x - (DEFAULT_SIDE_SPACE*2)) * rateX, (size.y - m_defaultHeaderSize.y - DEFAULT_BOTTOM_SPACE) * rateX);
				// Continuing with pos (0,0): y = (0 + 320 - 40 - 508/2) * 1 = 26, while x is pos.x
				// unscaled since the header x offset is 0.
				Vector2 npos = new Vector2(pos.x + m_defaultHeaderSize.x, ((-pos.y) + ((size.y / 2f) - DEFAULT_BOTTOM_SPACE - nsize.y / rateX / 2f)) * rateX);

				m_drawPos = npos;
				m_drawSize = nsize;
				m_isLoadingIcon.gameObject.SetActive(true);
				// The page loads at x -2000 with its final size, and retries reuse that spot;
				// DrawFieldMove moves it to m_drawPos later.
				m_webView.OpenURL(url, new Vector2(-2000, 0), nsize);
				m_tween.callWhenTweenIn = null;
			};
		}
	}

    /// <summary>
    /// Ignored if the window closed before loading finished.
    /// </summary>
    void DrawWindow()
    {
        if (!m_isOpen) { return; }
        // Two frames pass before the move, and two more before the back button is enabled.
        m_drawWait = 2;
        m_action = DrawFieldMove;
    }
    void DrawFieldMove()
    {
        if (m_drawWait > 0)
        {
            m_drawWait--;
            return;
        }
        //描画位置の変更
        if (m_webView != null)
        {
            m_webView.SetMarginPosition(m_drawPos, m_drawSize);
        }
        m_action = ActiveBackButton;
        m_isLoadingIcon.gameObject.SetActive(false);
        //更新ができるまで待つ
        m_drawWait = 2;
    }
    void ActiveBackButton()
    {
        if (m_drawWait > 0)
        {
            m_drawWait--; return;
        }
        ButtonActive(true);
        m_action = null;
    }

    void ButtonEnable(Vector2 size)
    {
        m_backButton.SetActive(true);
        m_backButton.GetComponent<BoxCollider>().enabled = true;
        float x = 0f;
        // Puts the button centre below the window's bottom edge: for size.y 640 and a 60-high
        // sprite, y = -(320 + 30 + 10) = -360.
        float y = -((size.y / 2) + (m_backButton.GetComponentInChildren<UISprite>().transform.localScale.y / 2) + 10f);
        m_backButton.transform.localPosition = new Vector3(x, y, m_backButton.transform.localPosition.z);
        m_backButton.GetComponentInChildren<UISprite>().panel.Refresh();
    }
    void ButtonActive(bool isActive)
    {
        m_backButton.GetComponent<BoxCollider>().enabled = isActive;
        // Inactive greys the sprite to half brightness; active restores white.
        m_backButton.GetComponentInChildren<UISprite>().color = (!isActive ? new Color(0.5f, 0.5f, 0.5f, 1f) : Color.white);
    }

    void BackGroundEnable(Vector2 size)
    {
        m_backGround.gameObject.SetActive(true);
        m_backGround.transform.localScale = size;
        m_backGround.panel.Refresh();
    }
    void HeaderEnable(string title, Vector2 size)
    {
        m_headerObject.SetActive(true);
        // y uses the sprite's height before it is rescaled to m_defaultHeaderSize.y below; with
        // height 92 and size.y 640 it is 320 - 46 = 274, putting the header's top at the window's
        // top edge.
        float y = size.y / 2 - m_headerObject.GetComponentInChildren<UISprite>().transform.localScale.y / 2;
        m_headerObject.transform.localPosition = new Vector3(0, y, -2);
        m_headerObject.GetComponentInChildren<UISprite>().transform.localScale = new Vector3(size.x, m_defaultHeaderSize.y, 1f);
        m_headerLabel.text = title;
        m_headerObject.GetComponentInChildren<UISprite>().panel.Refresh();
    }

    //---------------------------------------------------------
    public bool CloseURL()
    {
        // Also returns false while a load is still tweening in, since m_isOpen is set only after
        // the tween-in.
        if (!m_isOpen)
            return false;

        m_isOpen = false;
        // This drops the session's start and end callbacks, so DrawWindow never runs for this load
        // afterwards.
        m_webView.CloseURL();
        m_webView = null;
        m_tween.isOn = false;

        // The frame is hidden and the stored end callback fired only once the tween-out finishes.
        m_tween.callWhenTweenOut = () =>
        {
            m_backGround.gameObject.SetActive(false);
            m_backButton.gameObject.SetActive(false);
            m_headerObject.SetActive(false);
            m_backButton.GetComponent<BoxCollider>().enabled = false;
            m_maskCollider.enabled = false;
            m_headerLabel.text = string.Empty;
            m_tween.callWhenTweenOut = null;

			if (m_endCallBack != null)
				m_endCallBack();
			m_endCallBack = null;
		};

        return true;
    }

    public bool isActive() { return m_tween.IsActive; }
    public bool isAlive() { return m_tween.isAlive; }

    public void ZPosition(float z)
    {
        // Stored so the next OpenURL places m_posTarget at this depth.
        m_baseZLine = z;
        Vector3 pos = m_posTarget.transform.localPosition;
        pos.z = z;
        m_posTarget.transform.localPosition = pos;
    }
    public bool MaskEnable { get { return m_maskCollider.enabled; } set { m_maskCollider.enabled = value; } }

    /// <summary>
    /// Returns pos with x and y replaced by _pos and its z kept.
    /// </summary>
    Vector3 CompPosition(Vector3 pos, Vector2 _pos)
    {
        pos = new Vector3(_pos.x, _pos.y, pos.z);
        return pos;
    }
    Vector3 CompPosition(Vector3 pos, float z)
    {
        pos.z = z;
        return pos;
    }
}
