/*
 * Stores a record button's arena id and, when clicked, sends OnClickRecordButton with itself to
 * target if a target is set.
 */
using UnityEngine;

public class ArenaRecordItem : MonoBehaviour
{
    public int arenaId;
    public UILabel buttonLabel;
    public GameObject target;

    private void OnClickRecordButton()
    {
        if (target != null)
        {
            target.SendMessage("OnClickRecordButton", this);            
        }
    }
}
