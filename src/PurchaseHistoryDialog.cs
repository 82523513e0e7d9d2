/*
 * A singleton dialog showing the player's jewel total. Open fills the body from a localized format
 * string, arms a one-shot callback that enables the dialog collider once the window tween has come
 * in, and stores the close callback. OnPressDialog runs that callback and disables the collider
 * again, so presses count only after the next tween-in.
 */
using System;
using UnityEngine;

public class PurchaseHistoryDialog : CYSAREX.Singleton<PurchaseHistoryDialog>
{

    [SerializeField]
    private UILabel m_bodyLabel;

    [SerializeField]
    private Tween m_windowTween;

    [SerializeField]
    private BoxCollider m_dialogCollider;


    Action m_closeCallback;


    protected override void OnAwake()
    {

    }

    protected override void OnDestroyFunc()
    {

    }

    public void Open(int purchaseJewel, int otherJewel, Action closeCallback)
    {

        string bodyString = GlobalObject.instance.homeStringList.GetString(HomePurchaseHistoryDialogEnum.Mes_JewelryHistory);

        if (m_bodyLabel)
        {
            // The format receives the sum and a literal 0; for example, 30 purchased and 20 other
            // fill {0} with 50 and {1} with 0.
            m_bodyLabel.text = string.Format(bodyString, purchaseJewel + otherJewel, 0);
        }

        if (m_windowTween)
        {
            m_windowTween.callWhenTweenIn = () =>
            {
                m_dialogCollider.enabled = true;
                // The callback clears itself, so the collider is re-enabled once per tween-in.
                m_windowTween.callWhenTweenIn = null;
            };
        }

        m_closeCallback = closeCallback;

    }

    void OnPressDialog()
    {
        if (m_closeCallback != null)
        {
            m_closeCallback.Invoke();
        }

        // m_dialogCollider is used here with no null check, so it must be assigned in the
        // inspector.
        m_dialogCollider.enabled = false;
    }



}
