/*
 * One gem price cell: a sprite plus a number label whose text starts with a color tag, white
 * normally and yellow for sale prices.
 */
using UnityEngine;
using System;

[Serializable()]
public class BiscuitGemIcon {
    private const string COLOR_WHITE = "[ffffff]";
    private const string COLOR_SALE = "[ffff00]";
    [SerializeField]
    private UISprite m_Icon;
    [SerializeField]
    private UILabel m_NumLabel;


    public void Set (int num , string colorTag = COLOR_WHITE) {
        m_NumLabel.text = HomeCRL.GetBiscuitGemNum (num , colorTag );
    }

    public void SetWithoutZero (int num , bool isSale = false ) {
        string colorTag = isSale ? COLOR_SALE : COLOR_WHITE;
        if (num > 0) {
            Set (num , colorTag );
        } else {
            // Zero or negative amounts show dashes after the color tag instead of a number.
            m_NumLabel.text = string.Format ("{0} - - -" , colorTag );
        }
    }
}
