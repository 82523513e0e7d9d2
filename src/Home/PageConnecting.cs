/*
 * Connection-in-progress page and its retry dialog. Start opens the connect window and sets
 * HomeManager.isConnecting. Update then waits for the network request to finish, keeps the window
 * up for a minimum time, closes it and routes the result: Finished goes to the connect type, known
 * return codes open fixed dialogs, and anything else goes to the connect type's InternalError or
 * to Error, which uses DialogFlowData bits to pick the dialog text, destination and callback. The
 * page counts as on while either the connect window or the retry window tween is on, regardless of
 * transit mode. RetryWindow switches to the Connecting transit mode while shown and restores the
 * previous mode when it closes.
 */
using UnityEngine;

namespace Home{
// 通信は全ページで使うのでページ以下の共通クラスとして作ったら良いかもしれないです
[System.Serializable]
public class DataPageConnecting{
	public Tween connectWindow;
    public Tween connectRetryWindow; // 8/6 追加
}

public class RetryWindow
{
    public TransitMode m_backTransitMode;
    public System.Action m_callback;
    public Tween m_window;

    public RetryWindow()
    {
    }

    /// <summary>
    /// Clears callWhenTweenOut so that handlers from an earlier open do not run again; the current
    /// transit mode is saved before switching to Connecting so Close can return to it.
    /// </summary>
    public void Open( System.Action callback )
    {
        m_callback = callback;
        m_backTransitMode = GlobalObject.instance.transitMode;
        CYSAREX.Singleton<HomeManager>.Instance.TransitTo( TransitMode.Connecting );
        m_window = CYSAREX.Singleton<HomeManager>.Instance
            .dataConnecting.connectRetryWindow;
        m_window.SetStartIn(Tween.Type.Right);
        m_window.transform.parent.gameObject.SetActive(true);
        m_window.callWhenTweenOut = null;
    }

    public void OnPressRetry()
    {
        // Added before Close appends its own handler, so the caller's callback runs before the
        // transit mode is restored and the window hidden; Cancel never runs it.
        m_window.callWhenTweenOut += m_callback;
        Close();
    }

    public void OnPressCancel()
    {
        Close();
    }

    private void Close()
    {
        m_window.SetStartOut( Tween.Type.Right );
        m_window.callWhenTweenOut += () => {
            CYSAREX.Singleton<HomeManager>.Instance
                .TransitTo( m_backTransitMode );
            m_window.transform.parent.gameObject
                .SetActive( false );
        };
    }
}

class PageConnecting : PageBase {

	public HomeManager.ConnectTypeBase connectType;

	public float time;
    public float endTime; 
	private float silenceTime=0.5f;
	private float minDispTime=1;
	public DataPageConnecting _DataPageConnecting{
		get{return hm.dataConnecting;}
	}
    private DialogFlowData m_dialogFlow;
    private System.Action m_callback;
	public PageConnecting(HomeManager hm, Transform root)
            : base(hm, root){
        m_retryWindow = new RetryWindow();
	}
	
	// ON/OFF状態の取得
	public override bool isOnTransitMode(TransitMode transitMode) {
		return _DataPageConnecting.connectWindow.isOn ||
            _DataPageConnecting.connectRetryWindow.isOn;
	}
	
	// 状態
	// 通信開始
	public void Start(HomeManager.ConnectTypeBase connectType, 
        DialogFlowData flowData=DialogFlowData.ReadToBackPage){
		base.Start();
		this.connectType = connectType;
		// Setting isConnecting is what lets Update run; DisConnect clears it.
		hm.isConnecting = true;
		time = 0;
        endTime = 0;
        _DataPageConnecting.connectWindow.SetStartIn(Tween.Type.Fix);
        _DataPageConnecting.connectWindow.transform.parent.gameObject.SetActive(true);
        m_dialogFlow = flowData;
        // Cleared so a callback from an earlier connection is not reused; the three-argument
        // overload sets it afterwards.
        m_callback = null;
	}

    public void Start( 
        HomeManager.ConnectTypeBase connectType, 
        DialogFlowData flowData, System.Action callback )
    {
        // Must come first because the two-argument Start clears m_callback.
        Start( connectType, flowData );
        m_callback = callback;
    }

	// 更新
	public override void Update() {
		// Skips base.Update too, so page state only advances while a connection is open.
		if(!hm.isConnecting)return;
		
		base.Update();
		
		time += Time.deltaTime;
		if(!go.net.isDone) return;
        // endTime is the elapsed time on the first frame the request is seen as done.
        if (endTime == 0) endTime = time;
		// A request done within silenceTime (0.5 s) is handled at once; otherwise the window stays
		// until endTime + minDispTime. Example: done at 0.8 s gives endTime 0.8, and the result is
		// handled once time passes 1.8 s; done at 0.3 s, it is handled in that same frame.
		if( time >= silenceTime && time <= endTime+minDispTime) return;
		
		// 復帰
		if (go.net.phase != AppNet.Phase.GetProductIdsShop) {
		  DisConnect();
		}

        switch( go.net.phase )
        {
        case AppNet.Phase.Finished:
            connectType.Finished(hm);
            break;
        case AppNet.Phase.GetProductIdsShop:
            break; // 特になし
        default:

            // Return codes are checked in this order, so the first match picks the dialog.
            if (go.net.CheckError(AppNet.ReturnCode.AccountBan))
            {
                OpenDialog(TransitDialog.Type.AccBan);
            }
            else if (go.net.CheckError(AppNet.ReturnCode.Maintenance))
            {
                OpenDialog(TransitDialog.Type.Maintenance);
            }
            else if (go.net.CheckError(AppNet.ReturnCode.InheritBan))
            {
                OpenDialog(TransitDialog.Type.InheritBan);
            }
            else if (go.net.CheckError(AppNet.ReturnCode.NotWorkJalriviaId))
            {
                OpenDialog(TransitDialog.Type.JalriviaId);
            }
            else if (go.net.CheckError(AppNet.ReturnCode.VersionMismatch))
            {
                OpenDialog( TransitDialog.Type.VersionUp );
            }
            else
            {
                // The connect type may map its own error to a dialog; None falls back to the
                // generic error flow.
                var t = connectType.InternalError(hm);
                if (t != TransitDialog.Type.None)
                {
                    OpenDialog(t);
                }
                else
                {
                    Error();
                }
            }
            break;
        }
	}

	/// <summary>
	/// Assigns rather than adds the tween-out handler, replacing whatever was set, so the window's
	/// parent is hidden once the out-tween ends.
	/// </summary>
	void DisConnect(){
		hm.isConnecting = false;
		_DataPageConnecting.connectWindow.isOn = false;
		_DataPageConnecting.connectWindow.callWhenTweenOut = delegate(){
			_DataPageConnecting.connectWindow.transform.parent.gameObject.SetActive(false);
        };
    }

    void Error()
    {
        // Bits read from the flow: 16 sends the dialog back to Home, 1024 uses the error-to-title
        // texts and reloads the NetSwitcher scene, 2 sets the PlayerInfo wait status, and 32 opens
        // the retry window with the stored callback.
        var flag = (int)m_dialogFlow;
        const int transitHome = 16;
        const int doRetry = 2;
        const int showTitle = 1024;
        const int retry = 32;
        TransitMode mode;
        if ((flag & transitHome) == transitHome)
        {
            mode = TransitMode.Home;
        }
        else
        {
            mode = go.transitMode;
        }
        string title;
        string text;
        if ((flag & showTitle) == showTitle)
        {
            title = go.homeStringList
                .GetString( HomeGenericDialogEnum.ErrorTitle );
        }
        else
        {
            title = go.homeStringList
                .GetString( HomeGenericDialogEnum.Title_ErrorConnecting );
        }
        if ( (flag & showTitle) == showTitle )
        {
            text = go.homeStringList
                .GetString( HomeGenericDialogEnum.ErrorTextToTitle );
        }
        else
        {
            text = go.homeStringList
                .GetString( HomeGenericDialogEnum.Mes_ErrorConnecting ) + 
                "\\n[FFFFFF]" + go.net.errorMessage;
        }

        // Later assignments replace earlier ones, so showTitle wins over doRetry, which wins over
        // the stored callback. Example: flags 32|2 open the retry window, whose Retry sets
        // PlayerInfo, and the stored m_callback is dropped, since it is cleared once taken.
        System.Action callback = null;
        if ((flag & retry) == retry)
        {
            callback += m_callback;
            m_callback = null;
        }

        if ( ( flag & doRetry ) == doRetry)
        {
            //==============================
            // 要リトライ
            callback = () =>
            {
                CYSAREX.Singleton<HomeManager>.Instance.SetConnectWaitStatus(
                    HomeManager.ConnectWaitStatus.PlayerInfo);
            };
        }
        if ( ( flag & showTitle ) == showTitle )
        {
            callback = () => 
            {
                Application.LoadLevel("NetSwitcher");
            };
        }

        // With the retry bit set, the title, text and mode computed above are not used.
        if ((flag & retry) == retry)
        {
            OpenRetry( callback );
        }
        else
        {
            OpenDialog(mode, title, text, callback);
        }
    }

    void OpenDialog( TransitMode mode, string title, string text, System.Action callback )
    {
        hm.pageGenericDialog.Open(mode, title, text, Color.yellow, callback);
    }

    void OpenDialog( TransitDialog.Type type )
    {
        hm.pageGenericDialog.Open( type, Color.yellow );
    }

    void OpenRetry( System.Action callback )
    {
        m_retryWindow.Open( callback );
    }

    public RetryWindow m_retryWindow;
}

}
