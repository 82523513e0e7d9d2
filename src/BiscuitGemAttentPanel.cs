using UnityEngine;
using System;

/// <summary>
/// Biscuit gem attent panel.
/// ビスケットショッププレートのアイキャッチ
/// </summary>
[Serializable()]
public class BiscuitGemAttentPanel : MonoBehaviour {

    [SerializeField]
    private UISprite m_Bg;
    [SerializeField]
    private UILabel m_AttentLabel;
    [SerializeField]
    private UISprite m_AttentIcon;

    public void ResetAttent () {
        m_Bg.color = Color.grey;
        m_AttentLabel.text = string.Empty;
        m_AttentIcon.alpha = 0;
    }
    public void SetAttent (DataGemShopAttent attent) {
        m_Bg.color = Color.white;
        // The UTC time is shifted by the fixed LOCALE_TIME hours before the weekday is taken.
        DateTime date = TimeUtil.GetDateTimeUTC (attent.utc).AddHours (GlobalObject.LOCALE_TIME);
        // The weekday key is an offset from Attent_Sunday, so the string list must hold the
        // days in DayOfWeek order starting at Sunday.
        string week = StringList.GetString (HomeBiscuitGemShopEnum.Attent_Sunday + (int)date.DayOfWeek);
        // The format string is picked by notice kind offset from Attent_Start and gets the date,
        // weekday and date again as arguments.
        m_AttentLabel.text = string.Format (StringList.GetString ( (HomeBiscuitGemShopEnum)(HomeBiscuitGemShopEnum.Attent_Start + attent.attent)),
            date,
            week,
            date
        );
        m_AttentIcon.alpha = 1;
        m_AttentIcon.spriteName = HomeCRL.GetBiscuitAttentSpriteName (attent.attent);
    }

    public HomeStringList StringList {
        get { return GlobalObject.instance.homeStringList; }
    }
}
