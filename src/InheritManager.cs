/*
 * Drives a multi-step flow made of five Tween panels: warning, top, confirm, success and failure.
 * dialogEvent records the event, starts a 20-step guard counter and shows or hides panels for that
 * step, turning each panel's colliders on or off with it. Callers poll UpdateTweenCount to ignore
 * input until the counter runs out, and read the code typed into the InputFields labels through
 * checkInputLength or getInputCode.
 */
using UnityEngine;
using System.Collections.Generic;

public class InheritManager : MonoBehaviour {
    /// <summary>
    /// インの列挙型
    /// </summary>
    public enum eInheritEvent
    {
        Init ,                
        warnning ,            
        Top ,                 
        Confirm ,             
        Success ,             
        Failed ,
        Back ,
    }

    #region
    //全体
    public GameObject mainTween;
    public Tween warnningTween;
    public Tween topTween;
    public Tween confirmTween;
    public Tween successTween;
    public Tween feildTween;
    //インポート用
    [SerializeField]
    private UILabel InheritTitle;
    [SerializeField]
    private UILabel InheritBody;
    //フィールド
    [SerializeField]
    private UILabel title;
    [SerializeField]
    private UILabel body;
    [SerializeField]
    private List<UILabel> InputFields;
    //タイマー
    int tweenCount;
    private eInheritEvent currentEvent;
    #endregion
    /// <summary>
    /// 確認時のテキスト
    /// </summary>
    public void Init()
    {
        // Texts already set are kept; only empty labels are filled from the home string list.
        if (string.IsNullOrEmpty(InheritTitle.text))
        {
            InheritTitle.text = GlobalObject.instance.homeStringList.GetString(BootEnum.Title_InheritConfirmTitle);
        }
        if (string.IsNullOrEmpty(InheritBody.text))
        {
            InheritBody.text = GlobalObject.instance.homeStringList.GetString(BootEnum.Title_InheritConfirmBody);
        }

    }
    /// <summary>
    /// 展開時の初期設定
    /// </summary>
    private void Awake()
    {
        // Every panel is switched to non-immediate tweening before any event runs.
        warnningTween.SetOnImmediate(false);
        topTween.SetOnImmediate(false);
        confirmTween.SetOnImmediate(false);
        successTween.SetOnImmediate(false);
        feildTween.SetOnImmediate(false);
    }
    /// <summary>
    /// 文字の合成
    /// </summary>
    public string checkInputLength
    {
        get {
            string value = string.Empty;
            // Returns the joined code only when every field has at least 4 characters; for example
            // ABCD and EFGH give ABCDEFGH, while any shorter field gives an empty string.
            foreach (UILabel input in InputFields)
            {
                if (input.text.Length < 4)
                {
                    return string.Empty;
                }
                value += input.text;
            }
                            
            return value;
        }

    }
    /// <summary>
    /// 引き継ぎコードの生成
    /// </summary>
    public string getInputCode
    {
        get
        {
            string value = string.Empty;
            // Joins all fields as they are, without the length check of checkInputLength.
            for (int i = 0; i < InputFields.Count;i++ )
            {
                value += InputFields[i].text;
            }

            return value;
        }
    }
    private void clearInputCode()
    {
        for (int i = 0; i < InputFields.Count; i++)
        {
            InputFields[i].text = string.Empty;
        }
    }
    /// <summary>
    /// Tween にイベントを投げます。
    /// </summary>
    /// <param name="t">T.</param>
    /// <param name="isOn">If set to <c>true</c> は</param>
    public void tweenAction (Tween t, bool isOn)
    {
        // The object is always activated; isOn and the child colliders change only when the state
        // differs, so a closed panel cannot take taps while it tweens out.
        t.gameObject.SetActive(true);
        if (t.isOn != isOn)
        {
            t.isOn = isOn;
              Collider[] cols = t.GetComponentsInChildren<Collider>();
            foreach (Collider col in cols)
            {
                col.enabled = isOn;
            }
        }
    }
    public void setIsOn(Tween t, bool isOn)
    {
        // Unlike tweenAction this calls SetOn and leaves the colliders as they are.
        t.gameObject.SetActive(true);
        t.SetOn(isOn);
    }
    /// <summary>
    /// 自分のイベントをセットと追従するタイマー
    /// </summary>
    /// <param name="_event">_event.</param>
    private void SetEvent(eInheritEvent _event)
    {
        tweenCount = 20;
        currentEvent = _event;
    }
    /// <summary>
    /// ツイーン中にボタンの連打等で意図しないイベントを防止するメソッド
    /// </summary>
    /// <returns><c>true</c>, if tween count was updated, <c>false</c> otherwise.</returns>
    public bool UpdateTweenCount()
    {
        // After SetEvent the first 20 calls return false and the 21st returns true.
        if (tweenCount > 0)
        {
            tweenCount--;
            return false;
        }
        else
        {
            return true;
        }
        
    }
    /// <summary>
    /// イベントを返す処理
    /// </summary>
    /// <returns>The event.</returns>
    public eInheritEvent GetEvent()
    {
        return currentEvent;
    }
    /// <summary>
    /// 失敗時処理のデフォルト
    /// </summary>
    /// <param name="_Event">_ event.</param>
    public void dialogEvent(eInheritEvent _Event)
    {
        GlobalObject global = GlobalObject.instance;
        // Uses the platform failure title and takeover message as the texts; they are only shown
        // for the Failed event.
        dialogEvent(_Event, global.homeStringList.GetString(BootEnum.Title_InheritPlatformFailed), global.homeStringList.GetString(BootEnum.Mes_Inherit_DataTakeover));
    }
    /// <summary>
    /// 失敗時処理（引数指定型）
    /// </summary>
    /// <param name="_Event">_ event.</param>
    /// <param name="_title">_title.</param>
    /// <param name="_body">_body.</param>
    public void dialogEvent(eInheritEvent _Event, string _title, string _body)
    {
        // The guard restarts and currentEvent changes for every event, including Back.
        SetEvent(_Event);
        switch (_Event)
        {
            case eInheritEvent.Init:
                // Init opens the warning panel and sets every other panel off through setIsOn,
                // leaving their colliders untouched.
                tweenAction(warnningTween, true);
                setIsOn(topTween, false);
                setIsOn(confirmTween, false);
                setIsOn(successTween, false);
                setIsOn(feildTween, false);
                break;
            case eInheritEvent.warnning :
                tweenAction(warnningTween, true);
                // Each step opens its own panel and closes the one it came from.
                tweenAction(topTween, false);
                break;
            case eInheritEvent.Top:
                tweenAction(topTween, true);
                tweenAction(warnningTween, false);
                tweenAction(confirmTween, false);
                break;
            case eInheritEvent.Confirm :
                // Confirm replaces the top panel with the confirm panel.
                tweenAction(topTween, false);
                tweenAction(confirmTween, true);
                break;
            case eInheritEvent.Success :
                tweenAction(successTween, true);
                tweenAction(confirmTween, false);
                break;
            case eInheritEvent.Failed :
                title.text = _title;
                body.text = _body;
                // Failed fills the failure texts, opens that panel and closes only the panels that
                // are currently on.
                tweenAction(feildTween, true);
                if (topTween.isOn)
                {
                    tweenAction(topTween, false);
                }
                if (warnningTween.isOn)
                {
                    tweenAction(warnningTween, false);
                }                
                if (confirmTween.isOn)
                {
                    tweenAction(confirmTween, false);
                }
                if (successTween.isOn)
                {
                    tweenAction(successTween, false);
                }
                break;
            case eInheritEvent.Back:
                // Back closes every panel, the failure panel included.
                tweenAction(warnningTween, false);
                tweenAction(topTween, false);
                tweenAction(confirmTween, false);
                tweenAction(successTween, false);
                tweenAction(feildTween, false);
                break;
        }
   }
}
