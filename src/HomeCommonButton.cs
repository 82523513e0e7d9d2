/*
 * Button that can be greyed out or hidden. Awake records the background and label colours.
 * SetEnable swaps between those colours and a light grey, and SetDisplay swaps between them and
 * zero alpha. Both methods also toggle the collider, so a greyed or hidden button takes no clicks.
 */
using UnityEngine;

/// <summary>
/// ホーム画面の共通ボタン
/// </summary>
public class HomeCommonButton : UIButtonMessage
{
	#region SerializeField
	[SerializeField]
	UISprite m_BgSprite;
	[SerializeField]
	UILabel m_TextLabel;
	#endregion SerializeField
	#region 変数
	private Color m_DefaultBgColor;
    private Color m_DefaultTextColor;
	#endregion 変数
	#region 定数
	private static readonly Color DISABLE_COLOR = new Color(0.8f, 0.8f, 0.8f);
	#endregion 定数
	#region MonoBehaviour
	public void Awake()
	{
		// SetEnable(true) and SetDisplay(true) restore these saved colours, so Awake must run
		// before either is called.
		m_DefaultBgColor = m_BgSprite.color;
        m_DefaultTextColor = m_TextLabel.color;
	}
	#endregion MonoBehaviour
	#region public
	public void SetEnable( bool isEnable )
	{
		if( isEnable)
		{
			m_BgSprite.color = m_DefaultBgColor;
            m_TextLabel.color = m_DefaultTextColor;
		}
		else
		{
			m_BgSprite.color = DISABLE_COLOR;
            m_TextLabel.color = DISABLE_COLOR;
		}
        GetComponent<Collider>().enabled = isEnable;
	}
    public void SetDisplay(bool isDisplay)
    {
        if (isDisplay)
        {
            m_BgSprite.color = m_DefaultBgColor;
            m_TextLabel.color = m_DefaultTextColor;
        }
        else
        {
            // Only alpha is zeroed here. SetDisplay(true) brings the alpha back because the saved
            // colours include it.
            m_BgSprite.alpha = 0f;
            m_TextLabel.alpha = 0f;
        }
        GetComponent<Collider>().enabled = isDisplay;
    }
    public void SetText( string btnText )
	{
		m_TextLabel.text = btnText;
	}
	#endregion public
}
