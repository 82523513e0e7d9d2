/*
 * Drives a serial and invite code dialog made of eight screen tweens. dialogEvent moves between
 * screens: an Init event first deactivates every screen and clears the input labels. Then the
 * screen matching the event, if any, is shown, all others are hidden, and the current and previous
 * phases are recorded. The nested serializable classes wrap inspector-assigned labels in
 * write-only properties, which the Set methods fill from GlobalObject's homeStringList. Entered
 * code is read back by joining the InputFields labels, and server result codes select the failure
 * window text.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class SerialCodeManager : MonoBehaviour {

	/// <summary>
	/// Each value except Init selects the tween field of the same name in dialogEvent; Init resets
	/// all eight and leaves them off.
	/// </summary>
	public enum eSerialEvent{
		Init    = 0,
		Branch  = 1,
		InOROut = 2,
		Top     = 3,
		Confirm = 4,
		Success = 5,
		Failed  = 6,
		Invite  = 7,
		Serial  = 8,
	}
	
	/// <summary>
	/// Sentinel passed to SetInviteOutputLayout to leave the code and count labels untouched.
	/// </summary>
	private const int NO_INT_ITEM_ID = -1;

	/// <summary>
	/// Both change only in dialogEvent; before its first call each holds Init, the enum's zero
	/// value.
	/// </summary>
	private eSerialEvent m_phase;
	private eSerialEvent m_backPhase;

	/// <summary>
	/// Only InitTween touches mainTween, activating it; the eight Tween fields below are the
	/// screens that tweenAction switches.
	/// </summary>
	public GameObject mainTween;
	public Tween      branchTween;
	public Tween      InOROutTween;
	public Tween      topTween;
	public Tween      confirmTween;
	public Tween      successTween;
    public Tween      failedTween;
    public Tween      inviteTween;
	public Tween      serialTween;

	/// <summary>
	/// Code segments, in order. getCurrentInputText reads index 0, so the list must not be empty
	/// there, and checkInputLength expects every segment to be at least 4 characters long.
	/// </summary>
	[SerializeField]
	List<UILabel> InputFields;

	/// <summary>
	/// Read by GetInputSerialCode and, unlike InputFields, not cleared by InitTween.
	/// </summary>
	[SerializeField]
	private UILabel serialCodeLabel;
	
    /// <summary>
    /// Each setter writes straight to its label's text, so every label must be assigned in the
    /// inspector before the matching property is set.
    /// </summary>
    [System.Serializable]
    public class InviteLabelData{
        [SerializeField]
        UILabel m_inviteTitle;
        [SerializeField]
        UILabel m_inviteLabel;
        [SerializeField]
        UILabel m_inviteValue;
        [SerializeField]
        UILabel m_inviteNumLabel;
        [SerializeField]
        UILabel m_inviteNumValue;
        [SerializeField]
        UILabel m_messageLabel;
        [SerializeField]
        UILabel m_warningLabel;

        public string InviteTitle{
            set{
                m_inviteTitle.text = value;
            }    
        }
        public string InviteText{
            set{
                m_inviteLabel.text = value;
            }
        }
        public string InviteValue{
            set{
                m_inviteValue.text = value;
            }
        }
        public string InviteNumLabel{
            set{
                m_inviteNumLabel.text = value;
            }
        }
        public string InviteNumValue{
            set{
                m_inviteNumValue.text = value;
            }
        }

        public string MessageLabel{
            set{
                m_messageLabel.text = value;
            }
        }
        public string WarningLabel{
            set{
                m_warningLabel.text = value;
            }
        }
    }

    /// <summary>
    /// Filled by SetInviteOutputLayout for titles, bonus and warning, and by SetInviteOutputWindow
    /// for the code and count values.
    /// </summary>
    public InviteLabelData Invite;

    /// <summary>
    /// Labels of the code input screen, filled by SetInputWindowLayout.
    /// </summary>
    [System.Serializable]
    public class InputWindowData{
        [SerializeField]
        UILabel m_titleLabel;
        [SerializeField]
        UILabel m_bonusLabel;
        [SerializeField]
        UILabel m_label;
        [SerializeField]
        UILabel m_warningLabel;

        public string Title{
            set{
                m_titleLabel.text = value;
            }
        }
        public string BonusText{
            set{
                m_bonusLabel.text = value;
            }
        }
        public string LabelText{
            set{
                m_label.text = value;
            }       
        }
        public string Warning{
            set{
                m_warningLabel.text = value;
            }       
        }
    }

    /// <summary>
    /// シリアル成功・失敗等の告知ウィンドウ表示処理をするクラスの定義
    /// </summary>    
    [System.Serializable]
    public class SerialWindow{
        [SerializeField]
        UILabel m_titlelabel;
        [SerializeField]
        UILabel m_bodyLabel;        
        [SerializeField]
        UISprite m_backGround;

        public string Title{
            set{
                m_titlelabel.text = value;
            }
        }

        public string Body{
            set{
                m_bodyLabel.text = value;
            }
        }
        public UISprite BackGround{
            get{
                return this.m_backGround;
            }
            set{
                m_backGround = value;
            }
        }
    }

    /// <summary>
    /// Filled by SetConnectFailedText from a server result code.
    /// </summary>
    public SerialWindow failedWindow;


     /// <summary>
    /// シリアルコード入力ウィンドウ表示処理をするクラスの定義
    /// </summary>
    [System.Serializable]
    public class SerialInputWindow{
        [SerializeField]
        UILabel m_titleLabel;
        [SerializeField]
        UILabel m_bodyLabel;
        [SerializeField]
        UILabel m_inputTitleLabel;
        [SerializeField]
        UILabel m_warningLabel;

        public string Title{
            set{
                m_titleLabel.text = value;
            }
        }
        public string Body{
            set{
                m_bodyLabel.text = value;
            }
        }

        public string InputTitle{
            set{
                m_inputTitleLabel.text = value;
            }
        }


        public string Warning{
            set{
                m_warningLabel.text = value;
            }
        }
    }


    /// <summary>
    /// serialInputWindow holds an InputWindowData filled by SetInputWindowLayout, while
    /// serialWindow holds a SerialInputWindow filled by SetSerialwindowLayout.
    /// </summary>
    public InputWindowData serialInputWindow;
    public SerialInputWindow serialWindow;

    /// <summary>
    /// Only set and read through IsResErrorReturnTop; no other code in this class changes it.
    /// </summary>
    private bool isConnectErrorReturnTop = false;



	/// <summary>
	/// enum型で現在のコンボーネントが何をやっているか、チェックするとき用
	/// </summary>
	/// <value>The now phase.</value>
	public eSerialEvent NowPhase {
		get {
			return m_phase;
		}
	}
	
	public eSerialEvent BackPhase {
		// The phase that was current before the latest dialogEvent call.
		get {
			return m_backPhase;
		}
	}

    public string GetInputSerialCode
    {
        get
        {
            return serialCodeLabel.text;
        }
    }
	
    public bool IsResErrorReturnTop
    {
        get
        {
            return isConnectErrorReturnTop;
        }set
        {
            isConnectErrorReturnTop = value;
        }
    }
    public bool IsCheckResReturnTop( int res )
    { 
        // True only for the nine listed codes. REWARD_ERROR_1102 and REWARD_ERROR_1202, which
        // SetConnectFailedText also handles, give false, as does any other code.
        return res == SerialManager.REWARD_ERROR_1100 
            || res == SerialManager.REWARD_ERROR_1101
            || res == SerialManager.REWARD_ERROR_1103
            || res == SerialManager.REWARD_ERROR_1104
            || res == SerialManager.REWARD_ERROR_1200
            || res == SerialManager.REWARD_ERROR_1201
            || res == SerialManager.REWARD_ERROR_1203
            || res == SerialManager.REWARD_ERROR_1204
            || res == SerialManager.REWARD_ERROR_1205;
    }

    /// <summary>
    /// 現在入力しているシリアルコードの取得
    /// </summary>
    /// <value>The get current input text.</value>
    public string getCurrentInputText {
		get {
			// Returns only the first segment, not the whole code.
			return InputFields[0].text;
		}
	}

	/// <summary>
	/// シリアルボタン押したときのボタンの活性状態チェック
	/// </summary>
	/// <value>The check input length.</value>
	public string checkInputLength{
		get{
			// Joins all segments only if each has at least 4 characters; otherwise it returns an
			// empty string for the button check. E.g. "ABCD" and "EFGH" give "ABCDEFGH", but "ABC"
			// and "EFGH" give empty, and an empty list also gives empty.
			string inputText = string.Empty;
			foreach(var inputField in InputFields){
				if(inputField.text.Length < 4){
					return string.Empty;
				}
				inputText += inputField.text;
			}
			return inputText;
		}
	}

	/// <summary>
	/// 入力したコードを取得
	/// </summary>
	/// <value>The get input code.</value>
	public string getInputCode{
		get{
			// Joins every segment in order with no length check, so partial input is returned as
			// is.
			string code = string.Empty;
			for(int i = 0;i < InputFields.Count;i++){
				code += InputFields[i].text;
			}
			return code;
		}
	}

	private void clearInputCode(){
		// Called from InitTween, so each Init event starts with blank segments.
		for(int i = 0;i < InputFields.Count;i++){
			InputFields[i].text = string.Empty;
		}
	}

	/// <summary>
	/// 実行中かチェック
	/// </summary>
	/// <returns><c>true</c>, if active tweens was ised, <c>false</c> otherwise.</returns>
	public bool IsActiveTweens(){
		// True while any of the eight screen tweens is active; mainTween is not part of the check.
		return 
		topTween.IsActive ||
		branchTween.IsActive ||
		InOROutTween.IsActive ||
		confirmTween.IsActive ||
		successTween.IsActive ||
		failedTween.IsActive ||
        inviteTween.IsActive ||
        serialTween.IsActive;
    }

    /// <summary>
    /// 各フォーム画面の表示非表示をするメソッド
    /// </summary>
    /// <param name="t">T.</param>
    /// <param name="isOn">If set to <c>true</c> is on.</param>
    public void tweenAction( Tween t , bool isOn ){
		// Showing activates the object at once. Hiding only sets isOn and leaves deactivation to
		// the callWhenTweenOut callback, which each hide replaces, so the object stays active
		// until that callback runs.
		t.isOn = isOn;

		if(isOn){
			t.gameObject.SetActive(isOn);
		}else{
			t.callWhenTweenOut = () =>{
				t.gameObject.SetActive(isOn);
			};
		}

		//非表示のものからタッチイベントを消すようにした
		var btns = t.gameObject.GetComponentsInChildren<UIButtonMessage>();
		// Button colliders switch immediately in both directions, so a screen still tweening out
		// no longer takes touches. Each UIButtonMessage found must have a BoxCollider. Showing
		// calls SetActive first, so the child search can reach the newly active buttons.
		foreach(var btn in btns){
			btn.GetComponent<BoxCollider>().enabled = isOn;
		}
	}

	/// <summary>
	/// 各モードの表示非表示すべてをOFF
	/// </summary>
	public void closeTween(){
		// Hides all eight screens without InitTween and without updating the phase fields, so
		// NowPhase still names the last event.
		tweenAction (branchTween, false);
		tweenAction (InOROutTween, false);
		tweenAction (topTween, false);
		tweenAction (confirmTween, false);
		tweenAction (successTween, false);
		tweenAction (failedTween, false);
        tweenAction(inviteTween, false);
        tweenAction(serialTween, false);
    }

    /// <summary>
    /// 各画面遷移を管理
    /// </summary>
    /// <param name="_Event">_ event.</param>
    public void dialogEvent( eSerialEvent _Event ){
		if(_Event == eSerialEvent.Init){
			// InitTween deactivates every screen at once and clears the input. The tweenAction
			// calls below then hide all of them as well, since no screen matches Init.
			InitTween();
		}

		// Only the screen matching the requested event is turned on; every other screen is turned off.
		tweenAction (branchTween, _Event == eSerialEvent.Branch);
		tweenAction (InOROutTween, _Event == eSerialEvent.InOROut);
		tweenAction (topTween, _Event == eSerialEvent.Top);    
		tweenAction (confirmTween, _Event == eSerialEvent.Confirm);
		tweenAction (successTween, _Event == eSerialEvent.Success);
		tweenAction (failedTween, _Event == eSerialEvent.Failed);
        tweenAction(inviteTween, _Event == eSerialEvent.Invite);
 		tweenAction (serialTween, _Event == eSerialEvent.Serial);

		//お知らせ用に前回のを取っておきたかったので、代入式の変更をした
		m_backPhase = m_phase;
		m_phase = _Event;
	}

	/// <summary>
	/// Unlike tweenAction, deactivation here is immediate and does not wait for a callback.
	/// </summary>
	private void InitTween(){
		mainTween.gameObject.SetActive(true);
		branchTween.gameObject.SetActive(false);
		InOROutTween.gameObject.SetActive(false);
		topTween.gameObject.SetActive(false);  
		confirmTween.gameObject.SetActive(false);
		successTween.gameObject.SetActive(false);
		failedTween.gameObject.SetActive(false);
        inviteTween.gameObject.SetActive(false);
        serialTween.gameObject.SetActive(false);

        clearInputCode();
	}

    /// <summary>
    /// 招待コードを受け取る画面のレイアウト変更処理メソッド
    /// </summary>
    /// <param name="resData">ResJson</param>
    public void SetInviteData(ResInviteGetData resData)
    {
        // Passing the sentinel for code and count leaves those labels as they were. This call sets
        // the titles, obonus in the invite message, the warning, and ibonus in the input window's
        // bonus text.
        SetInviteOutputLayout(NO_INT_ITEM_ID, NO_INT_ITEM_ID, resData.obonus);
        SetInputWindowLayout(resData.ibonus);
    }

    /// <summary>
    /// 招待コードを発行する画面のレイアウト変更処理メソッド
    /// </summary>
    /// <param name="resData"></param>
    public void SetInviteOutputWindow(ResCampaignMakeInvite resData)
    {
        // Writes only the code and count values; the titles and other texts come from
        // SetInviteOutputLayout.
        SetInviteOutputCode(resData.code);
        SetInviteOutputNum(resData.cnt);
    }

    private void SetInviteOutputLayout(int code ,int inviteNum , string bonus)
    {
        var global = GlobalObject.instance;
        Invite.InviteTitle = global.homeStringList.GetString(HomeMenuSerialEnum.Title_InviteWindow);
        Invite.InviteText = global.homeStringList.GetString(HomeMenuSerialEnum.Mes_InviteWindow_InviteTitle);

        if (code != NO_INT_ITEM_ID)
        {
            SetInviteOutputCode(code);
        }

        Invite.InviteNumLabel = global.homeStringList.GetString(HomeMenuSerialEnum.Mes_InviteWindow_InviteNumTitle);
        if (inviteNum != NO_INT_ITEM_ID)
        {
            SetInviteOutputNum(inviteNum);
        }

        SetInviteOutputBonus(bonus);

        // The format argument 10 is fixed, here and in SetInputWindowLayout's warning.
        Invite.WarningLabel = string.Format(global.homeStringList.GetString(HomeMenuSerialEnum.Mes_InviteWindow_WarningLabel), 10);
    }

    private void SetInviteOutputCode(int code)
    {               
        // The code is turned into a string before formatting, while the count is passed as an int.
        Invite.InviteValue = string.Format(GlobalObject.instance.homeStringList.GetString(HomeMenuSerialEnum.Mes_InviteWindow_InviteValue), code.ToString());
    }
    private void SetInviteOutputNum(int inviteNum)
    {
        Invite.InviteNumValue = string.Format(GlobalObject.instance.homeStringList.GetString(HomeMenuSerialEnum.Mes_InviteWindow_InviteNumValue), inviteNum);
    }

    private void SetInviteOutputBonus(string bonus)
    {
        Invite.MessageLabel = string.Format(GlobalObject.instance.homeStringList.GetString(HomeMenuSerialEnum.Mes_InviteWindow_InviteMessageLabel), bonus);
    }

    /// <summary>
    /// 招待コード/シリアルコードを入力する画面のレイアウト変更処理メソッド
    /// </summary>
    /// <param name="bonus"></param>
    private void SetInputWindowLayout(string bonus)
    {
        // Bonus goes into the Mes_InputWindow_Bonus format; a null bonus formats as empty text.
        var global = GlobalObject.instance;
        serialInputWindow.Title = global.homeStringList.GetString(HomeMenuSerialEnum.Title_InputWindow);
        serialInputWindow.BonusText = string.Format(global.homeStringList.GetString(HomeMenuSerialEnum.Mes_InputWindow_Bonus), bonus);
        serialInputWindow.LabelText = global.homeStringList.GetString(HomeMenuSerialEnum.Mes_InputWindow_label);
        serialInputWindow.Warning = string.Format(global.homeStringList.GetString(HomeMenuSerialEnum.Mes_InputWindow_Warning), 10);
    }

    /// <summary>
    /// 失敗時のレイアウト変更処理メソッド
    /// </summary>
    public void SetConnectFailedText(int resCode)
    {
        var global = GlobalObject.instance;

        // Codes with no case leave failedWindow's title and body as the previous call set them.
        switch( resCode ){
        case SerialManager.REWARD_ERROR_1100:
            failedWindow.Title = global.homeStringList.GetString(HomeMenuSerialEnum.Title_InviteEntryFailed_Over);
            failedWindow.Body = global.homeStringList.GetString(HomeMenuSerialEnum.Mes_InviteEntryFailed_Over);
            break;
        case SerialManager.REWARD_ERROR_1101:
            failedWindow.Title = global.homeStringList.GetString(HomeMenuSerialEnum.Title_InviteEntryFailed_Use);
            failedWindow.Body = global.homeStringList.GetString(HomeMenuSerialEnum.Mes_InviteEntryFailed_Use);                             
            break;
        case SerialManager.REWARD_ERROR_1102:
            failedWindow.Title = global.homeStringList.GetString(HomeMenuSerialEnum.Title_InviteEntryFailed_Token);
            failedWindow.Body = global.homeStringList.GetString(HomeMenuSerialEnum.Mes_InviteEntryFailed_Token);
            break;
        case SerialManager.REWARD_ERROR_1103:
            failedWindow.Title = global.homeStringList.GetString(HomeMenuSerialEnum.Title_InviteEntryFailed_OwnCode);
            failedWindow.Body = global.homeStringList.GetString(HomeMenuSerialEnum.Mes_InviteEntryFailed_OwnCode);
            break;
        case SerialManager.REWARD_ERROR_1104:
            failedWindow.Title = global.homeStringList.GetString(HomeMenuSerialEnum.Title_InviteEntryFailed_UnNCode);
            failedWindow.Body = global.homeStringList.GetString(HomeMenuSerialEnum.Mes_InviteEntryFailed_UnNCode);
            break;
       case SerialManager.REWARD_ERROR_1200:
            failedWindow.Title = global.homeStringList.GetString(HomeMenuSerialEnum.Title_SerialEntryFailed_UnUseCode);
            failedWindow.Body = global.homeStringList.GetString(HomeMenuSerialEnum.Mes_SerialEntryFailed_UnUseCode);
            break;
        case SerialManager.REWARD_ERROR_1201:
            failedWindow.Title = global.homeStringList.GetString(HomeMenuSerialEnum.Title_SerialEntryFailed_LimitInput);
            failedWindow.Body = global.homeStringList.GetString(HomeMenuSerialEnum.Mes_SerialEntryFailed_LimitInput);
            break;
        case SerialManager.REWARD_ERROR_1202:
            failedWindow.Title = global.homeStringList.GetString(HomeMenuSerialEnum.Title_SerialEntryFailed_Token);
            failedWindow.Body = global.homeStringList.GetString(HomeMenuSerialEnum.Mes_SerialEntryFailed_Token);
            break;
        case SerialManager.REWARD_ERROR_1203:
            failedWindow.Title = global.homeStringList.GetString(HomeMenuSerialEnum.Title_SerialEntryFailed_Use);
            failedWindow.Body = global.homeStringList.GetString(HomeMenuSerialEnum.Mes_SerialEntryFailed_Use);
            break;
        case SerialManager.REWARD_ERROR_1204:
            failedWindow.Title = global.homeStringList.GetString(HomeMenuSerialEnum.Title_SerialEntryFailed_Maintenance);
            failedWindow.Body = global.homeStringList.GetString(HomeMenuSerialEnum.Mes_SerialEntryFailed_Maintenance);
            break;
        case SerialManager.REWARD_ERROR_1205:
            failedWindow.Title = global.homeStringList.GetString(HomeMenuSerialEnum.Title_SerialEntryFailed_SystemError);
            failedWindow.Body = global.homeStringList.GetString(HomeMenuSerialEnum.Mes_SerialEntryFailed_SystemError);
            break;
        }

        

    }

    /// <summary>
    /// シリアルコード申請TOPのレイアウト変更処理
    /// </summary>
    public void SetSerialwindowLayout()
    {
        // Plain lookups with no format arguments.
        var global = GlobalObject.instance;
        serialWindow.Title = global.homeStringList.GetString(HomeMenuSerialEnum.Title_SerialCode_Title);
        serialWindow.Body = global.homeStringList.GetString(HomeMenuSerialEnum.Mes_SerialCode_Body);
        serialWindow.InputTitle = global.homeStringList.GetString(HomeMenuSerialEnum.Title_SerialCode_InputTitle);
        serialWindow.Warning = global.homeStringList.GetString(HomeMenuSerialEnum.Mes_SerialCode_Warning);
    }
}
