/*
 * Switches the arena header telop sprite between the normal and extra sprite names, skipping the
 * work when the type is unchanged.
 */
using UnityEngine;

public class ArenaHeadPanelController : MonoBehaviour
{
    private const string NAME_TELOP_NORMAL = "ArenaTitle_text1";
    private const string NAME_TELOP_EXTRA = "ArenaTitle_text2";

    public enum TelopType
    {
        Normal,
        Extra,
    }

#pragma warning disable 0649
    [SerializeField]
    private UISprite m_ArenaTelopSprite;
    [SerializeField]
    private Transform m_NormalRoot;
    [SerializeField]
    private Transform m_ExtraRoot;
#pragma warning restore 0649
    
    /// <summary>
    /// Defaults to Normal, so SetTelop(Normal) before any other call returns early and leaves the
    /// sprite as set in the scene.
    /// </summary>
    private TelopType m_TelopType;

    public void SetTelop(TelopType telopType)
    {
        if (m_TelopType == telopType)
        {
            return;
        }

        m_TelopType = telopType;
        m_ArenaTelopSprite.spriteName = m_TelopType == TelopType.Extra ? NAME_TELOP_EXTRA : NAME_TELOP_NORMAL;
    }

    public void OnUpdate(TransitMode transitMode)
    {
    }
}
