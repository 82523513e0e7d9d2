/*
 * Labelled button that sends its click to a target object together with its own GameObject, so one
 * receiver can tell several buttons apart.
 */
using UnityEngine;

public class EtcButton : MonoBehaviour
{
    public    Tween     tween        = null;
    public    UILabel   nameLabel    = null;
    
///////////////////////////////////////////////////////////////////////////////////////
/// @brief <!-- ターゲット -->
///
/// @note ターゲットを EtcButton の親にすると
/// 正しい動作になりません。
/// ScrollView 配下に EtcButton がある場合は直結がよい。
///////////////////////////////////////////////////////////////////////////////////////
    public    GameObject target       = null;

#region Text
    [SerializeField]
    private string _text = null;
    /// <summary>
    /// The setter writes to nameLabel as well as the field; a value set in the Inspector reaches
    /// the label only when the setter runs.
    /// </summary>
    public string text {
        get {
            return _text;
        }
        set {
            _text = value;
            nameLabel.text = _text;
        }
    }
#endregion
    
    
    //コールバック
    private void OnClickEtcButton(){
        // The button's GameObject goes with the message so the receiver knows which button was
        // clicked.
        target.SendMessage("OnClickEtcButton", gameObject);
    }
}
