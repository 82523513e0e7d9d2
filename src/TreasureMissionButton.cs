/*
 * Button for a mission entry. SetInfo stores the message target and fills the title and map range
 * labels. OnPressEnter sends OnPressTreasureMissionEnter with this button to that target.
 */
using UnityEngine;

public class TreasureMissionButton : MonoBehaviour
{
    [SerializeField] private UILabel m_titleLabel;
    [SerializeField] private UILabel m_mapIndexLabel;
    [SerializeField] private Tween   m_myButtonTween;
    
    private MonoBehaviour m_sendMsgTarget;

    
    
    public void SetInfo(MonoBehaviour sendMsgTarget, int dungeonId, string title, int mapMin, int mapMax)
    {
        m_sendMsgTarget = sendMsgTarget;
        m_titleLabel.text = title;
        // The localized format string receives mapMin and mapMax as its first two arguments.
        m_mapIndexLabel.text = string.Format(GlobalObject.instance.homeStringList.GetString(HomeTreasureHunterEnum.MissionButton), mapMin, mapMax);
    }

    public void OnPressEnter()
    {
        m_sendMsgTarget.SendMessage("OnPressTreasureMissionEnter", this);
    }

    
    public int SelectDungeonId { get { return 0; } }
    public Tween MyTween { get { return m_myButtonTween; } }
}
