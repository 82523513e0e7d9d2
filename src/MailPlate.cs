/*
 * Mail list row holding labels and a deck icon set from a bonus id. When clicked it reports itself
 * to target via SendMessage as OnClickMailViewPlate, and does nothing when target is unset.
 */
using UnityEngine;

public class MailPlate : MonoBehaviour
{
    public UILabel                  nameLabel;
    public UILabel                  infoLabel;
    public UILabel                  dateLabel;
    public SelectableDeckIcon       selectableIcon;
    [HideInInspector]
    public int                      index;
    
    public GameObject               target;
    public UIButtonMessage          plateButton;    

    public void SetIcon(int bonusId)
    {
        selectableIcon.SetInfo(bonusId);
    }

    void OnClickPlateButton()
    {
        if ( target != null )
            target.SendMessage("OnClickMailViewPlate", this.gameObject);
    }
}
