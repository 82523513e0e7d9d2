/*
 * Icon showing one reward. SetIcon passes the bonus id to the reward icon and shows the pick-up
 * mark only for positive ids. The four private handlers forward the clicked or pressed object,
 * under the same message name, to the target set by SetTarget. They do nothing until a target is
 * set.
 */
using UnityEngine;

public class TreasurePickUpIcon : MonoBehaviour
{
    [SerializeField] private SelectableDeckIcon m_rewardIcon;
    [SerializeField] private UISprite m_pickUpIcon;

    private GameObject m_sendMsgTarget;

    public void SetIcon(int bonusId)
    {
        m_rewardIcon.SetInfo(bonusId);
        m_pickUpIcon.enabled = bonusId > 0;
    }

    public void SetTarget(GameObject sendTarget)
    {
        m_sendMsgTarget = sendTarget;
    }

    private void OnClickAuraBook(GameObject obj)
    {
        if (m_sendMsgTarget == null)
            return;
        m_sendMsgTarget.SendMessage("OnClickAuraBook", obj);
    }

    private void OnPressAuraBook(GameObject obj)
    {
        if (m_sendMsgTarget == null)
            return;
        m_sendMsgTarget.SendMessage("OnPressAuraBook", obj);
    }

    private void OnClickUnitIcon(GameObject obj)
    {
        if (m_sendMsgTarget == null)
            return;
        m_sendMsgTarget.SendMessage("OnClickUnitIcon", obj);
    }

    private void OnPressUnitIcon(GameObject obj)
    {
        if (m_sendMsgTarget == null)
            return;
        m_sendMsgTarget.SendMessage("OnPressUnitIcon", obj);
    }
}
