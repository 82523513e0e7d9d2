/*
 * A name label and a value label, where the value label shows either a grouped number or free
 * text. Every setter for value, text, isValue, isSeparator and isRelative stores the field and
 * reruns UpdateValue, so the label never lags its state. Awake runs UpdateValue once so values
 * serialized in the inspector show at start. In relative mode the number gets a sign and a colour.
 */
using UnityEngine;

// パラメータ Text 表示用
public class ParamText : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel valueLabel;

    [SerializeField] private bool _isSeparator;
    [SerializeField] private bool _isRelative;

    public Color normalColor = Color.white;
    public Color plusColor = Color.yellow;
    public Color minusColor = Color.red;

    [SerializeField]
    private bool _isAutoWidget = true;
    [SerializeField]
    private UIWidget.Pivot _setWidget = UIWidget.Pivot.BottomRight;

    [SerializeField]
    private bool _isValue = true;
    [SerializeField]
    private int _value = 99999;
    [SerializeField] private string _text = string.Empty;

    public float width
    {
        get
        {
            // The width is read back as the value label's local x position, and is 0 when there is
            // no value label.
            if (valueLabel != null)
            {
                return valueLabel.transform.localPosition.x;
            }
            return 0;
        }
        set
        {
            if (valueLabel != null)
            {
                // Setting the width also resets the value label's local y and z to 0.
                valueLabel.transform.localPosition = new Vector3(value, 0f, 0f);
            }

            if (nameLabel != null)
            {
                // In auto mode numbers are pivoted BottomRight and text BottomLeft; otherwise the
                // pivot chosen in the inspector is used.
                if (_isAutoWidget)
                {
                    valueLabel.SetPivot(_isValue ? UIWidget.Pivot.BottomRight : UIWidget.Pivot.BottomLeft);
                }
                else
                {
                    valueLabel.SetPivot(_setWidget);
                }
            }
        }
    }

    public string nameText
    {
        get { return nameLabel.text; }
        set { nameLabel.text = value; }
    }

    public bool isValue
    {
        get { return _isValue; }
        set 
        {
            _isValue = value;
            UpdateValue();
        }
    }

    public int value
    {
        get { return _value; }
        set
        {
            _value = value;
            UpdateValue();
        }
    }

    public bool isSeparator
    {
        get { return _isSeparator; }
        set
        {
            _isSeparator = value;
            UpdateValue();
        }
    }

    public bool isRelative
    {
        get { return _isRelative; }
        set
        {
            _isRelative = value;
            UpdateValue();
        }
    }

    public string text
    {
        get { return _text; }
        set
        {
            _text = value;
            UpdateValue();
        }
    }

    void Awake()
    {
        UpdateValue();
    }

    public void UpdateValue()
    {
        if (valueLabel != null)
        {
            var color = normalColor;
            var str = string.Empty;

            if (_isValue)
            {
                // The "#,0" format groups thousands and drops decimals, so 12345 becomes "12,345"
                // and -5 becomes "-5".
                str = _value.ToString("#,0");

                // 相対情報
                if (_isRelative)
                {
                    // プラスなら
                    if (_value > 0)
                    {
                        // For example, 300 is shown as "+300" in plusColor, while -40 keeps the
                        // minus sign from the format and uses minusColor; 0 is shown as "±0" in
                        // normalColor.
                        str = "+" + str;
                        color = plusColor;
                    }
                    else if (_value < 0)
                    {
                        // マイナスならなにもしない
                        color = minusColor;
                    }
                    else
                    {
                        // 等しいならプラマイ記号をつける
                        str = "±" + str;
                    }
                }
            }
            else
            {
                // In text mode _text is shown unchanged in normalColor, and the relative setting
                // has no effect.
                str = _text;
            }

            valueLabel.text = str;
            // The colour is written on every call, so a plus or minus colour from an earlier value
            // does not carry over.
            valueLabel.color = color;
        }
    }
}
