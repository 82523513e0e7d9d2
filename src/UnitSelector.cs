/*
 * Shows or hides a selection marker by setting the alpha of its background and number label to 1
 * or 0. SetText makes the marker visible before writing the text, and IsEnable reports visible
 * only when the background alpha is exactly 1.
 */
using UnityEngine;

public class UnitSelector : MonoBehaviour
{

    [SerializeField]
    private UISprite m_Bg;

    [SerializeField]
    private UILabel m_SelectNumber;


    /**
     * セレクト中テキストの設定
     */
    public void SetText(string no)
    {
        SetEnable(true);
        m_SelectNumber.text = no.ToString();
    }

    /**
     * 有効化
     */
    public void SetEnable(bool isEnable)
    {
        float rate = isEnable ? 1f : 0f;
        m_SelectNumber.alpha = rate;
        m_Bg.alpha = rate;
    }

    /**
     * 有効化Get
     */
    public bool IsEnable()
    {
        return m_Bg.alpha == 1f ? true : false;
    }
}
