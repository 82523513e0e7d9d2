/*
 * Holds the labels and background of a yes/no dialog and forwards a yes or no press to m_Target by
 * message name. Set fills the title, body and background colour, and the getters give callers
 * direct access to each part.
 */
using System;
using UnityEngine;


[System.Serializable]
public class GenericConfirmDialog : MonoBehaviour
{
    [SerializeField]
    private Tween m_Tween;
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_InfoLabel;
    [SerializeField]
    private UISprite m_BgSprite;
    [SerializeField]
    private UILabel m_YesLabel;
    [SerializeField]
    private UILabel m_NoLabel;
    [SerializeField]
    private GameObject m_Target;


    /// <summary>
    /// These handlers are private, so they are reachable only by message name. Unity's SendMessage
    /// reports an error when m_Target has no receiver of that name.
    /// </summary>
    private void OnPressGenericDialogYes()
    {
        m_Target.SendMessage("OnPressGenericConfirmDialogYes");
    }

    private void OnPressGenericDialogNo()
    {
        m_Target.SendMessage("OnPressGenericConfirmDialogNo");
    }
    #region property
    public void Set(string title, string info, Color _color)
    {
        m_TitleLabel.text = title;
        m_InfoLabel.text = info;
        m_BgSprite.color = _color;
    }

    public Tween _Tween
    {
        get { return m_Tween; }
    }

    public UILabel TitleLabel
    {
        get { return m_TitleLabel; }
    }


    public UILabel InfoLabel
    {
        get { return m_InfoLabel; }
    }

    public UISprite BgSprite
    {
        get { return m_BgSprite; }
    }

    public UILabel YesLabel
    {
        get { return m_YesLabel; }
    }

    public UILabel NoLabel
    {
        get { return m_NoLabel; }
    }
    #endregion
}
