/*
 * Button whose text property also updates nameLabel, and whose click handler sends
 * OnClickMailButton with its own GameObject to target via SendMessage.
 */
using UnityEngine;

public class MailButton : MonoBehaviour
{
    public Tween        tween;
    public UILabel      nameLabel;
    public GameObject   target;

    private string _text;
    public string text{
        get{
            return _text;
        }
        set{
            _text = value;
            nameLabel.text = _text;
        }
    }

    void OnClickMailButton()
    {
        target.SendMessage("OnClickMailButton", this.gameObject);
    }
}
