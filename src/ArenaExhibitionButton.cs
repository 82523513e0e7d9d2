/*
 * Toggles an exhibition button by setting its sprite and label alpha to 1 or 0 and switching its
 * collider, so a hidden button also stops taking touches.
 */
using UnityEngine;

public class ArenaExhibitionButton : MonoBehaviour
{
#pragma warning disable 0649
    [SerializeField]
    private UISprite m_ButtonSprite;
    [SerializeField]
    private UILabel m_ButtonLabel;
#pragma warning restore 0649
    
    public void SetEnable(bool isEnable)
    {
        var alpha = isEnable ? 1f : 0f;
        m_ButtonSprite.alpha = alpha;
        m_ButtonLabel.alpha = alpha;

        GetComponent<Collider>().enabled = isEnable;
    }
}
