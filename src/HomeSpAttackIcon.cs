/*
 * Shows one special-attack badge: Set picks the sprite for an IconType, makes it pixel-perfect,
 * widens the background to the icon width plus SPACE_WIDTH, and records that icon width for the
 * caller's layout.
 */
using UnityEngine;

public class HomeSpAttackIcon : MonoBehaviour
{
    private const int SPACE_WIDTH = 8;

    public enum IconType
    {
        AllAttack,
        Stun,
        Laser,
        AllHeal,
        Explosion,
        Max,
    }

    /// <summary>
    /// Order must follow IconType; Set clamps the index, so Max shows the last name and a negative
    /// value the first.
    /// </summary>
    public static readonly string[] IconName = new string[] 
    {
        "CharaFont_6",
        "CharaFont_7",
        "CharaFont_8",
        "CharaFont_10",
        "CharaFont_11",
    };

    [SerializeField]
    private UISprite m_Icon;
    [SerializeField]
    private UISprite m_Bg;

    private float m_lastIconWidth;

    /// <summary>
    /// Hides both sprites rather than the GameObject; Unity also calls a method with this name in
    /// the editor when the component is added or reset.
    /// </summary>
    public void Reset()
    {
        SetEnable(false);
    }

    public void Set(IconType iconType)
    {
        SetEnable(true);
        m_Icon.spriteName = IconName[Mathf.Clamp((int)iconType, 0, (int)IconType.Max - 1)];
        m_Icon.MakePixelPerfect();
        m_lastIconWidth = m_Icon.transform.localScale.x;

        var width = m_Icon.transform.localScale.x + SPACE_WIDTH;

        m_Bg.transform.localScale = m_Bg.transform.localScale.SetX(width);
    }

    public float GetLastIconWidth()
    {
        return m_lastIconWidth;
    }

    private void SetEnable(bool isEnable)
    {
        m_Icon.enabled = isEnable;
        m_Bg.enabled = isEnable;
    }
}
