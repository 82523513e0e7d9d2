/*
 * Mail detail window. Awake captures the panel's starting position and clip range. Reset refills
 * the offer and body text, restores that captured state, and turns scrolling on only when the body
 * is taller than the visible area.
 */
using UnityEngine;

public class MailWindow : MonoBehaviour
{
    [SerializeField]
    private UILabel                 offerLabel;
    [SerializeField]
    private UILabel                 infoLabel;
    [SerializeField]
    private BoxCollider             scrollCollider;
    [SerializeField]
    private UIPanel                 panel;
    [SerializeField]
    private UIDraggablePanel        draggablePanel;
    [SerializeField]
    private UILabel                 warningLabel;

    private Vector3                 cachePos;
    private Vector4                 cacheClip;

    void Awake()
    {
        cachePos = panel.transform.localPosition;
        cacheClip = panel.clipRange;
    }

    public void Reset( string offer,string info )
    {
        SetOffer( offer );
        SetInfo( info );

        // Restoring the cached clip and position undoes any scrolling left from the previous mail
        // before the height check runs.
        panel.clipRange = cacheClip;
        panel.transform.localPosition = cachePos;

        var InfoHeight = 0f;
        InfoHeight = infoLabel.relativeSize.y * infoLabel.transform.localScale.y;

        if ( panel.clipping == UIDrawCall.Clipping.SoftClip )
        {
            // Padding from both sides
            InfoHeight += panel.clipSoftness.y * 2f;
        }
        
        // Example: a body height of 300 plus soft-clip padding of 2 × 4 gives 308, which is above
        // a clip height of 280, so the collider and scroll bar are enabled.
        if ( InfoHeight > panel.clipRange.w )
        {
            scrollCollider.enabled = true;
            draggablePanel.verticalScrollBar.alpha = 1f;
        }
        else
        {
            scrollCollider.enabled = false;
            draggablePanel.verticalScrollBar.alpha = 0f;
        }
    }

    public void SetWarning( bool isDisp )
    {
        warningLabel.enabled = isDisp;
    }

    private void SetOffer( string offer )
    {
        offerLabel.text = offer;
    }

    private void SetInfo( string info )
    {
        infoLabel.SetFillSpace(false);
        infoLabel.text = info;
    }
}
