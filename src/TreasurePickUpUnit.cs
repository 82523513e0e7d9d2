/*
 * Shows one animated unit with a loading indicator. SetUnit records the unit id, creates the
 * Defender child on first use, hides it and enters Loading. If Draw has not been called within
 * half a second of loading, Update shows the loading icon and plays its group-1 tweens. Draw is
 * accepted only while Loading; it hides the indicator, sets the unit's direction from isLeft,
 * assigns the image id and switches to Draw. In Draw, Update advances the idle animation one frame
 * per update and wraps at its total frame count.
 */
using System.Collections.Generic;
using UnityEngine;

public class TreasurePickUpUnit : MonoBehaviour
{
    public enum Stat
    {
        None,
        Loading,
        Draw,
    }

    [SerializeField] private Transform m_unitRoot;
    [SerializeField] private GameObject m_unitPrefab;
    [SerializeField] private UISprite m_loadingIcon;

    private static readonly string ANIMATION_NAME = "idle";
    private static readonly int TWEEN_IN_ID = 1;

    private Defender m_deformUnit;
    private Stat     m_nowState;
    private int      m_animFrame;
    private int      m_drawUnitId = -1; // 描画中のユニットID

    private float    m_loadTime;
    private List<UITweener> m_tweenerList = new List<UITweener>();

    void Start()
    {
        if ((bool)m_loadingIcon)
        {
            m_tweenerList.AddRange(m_loadingIcon.GetComponents<UITweener>());
        }
    }

    void Update()
    {
        if (m_nowState == Stat.None)
            return;
        switch (m_nowState)
        {
        case Stat.Loading:
            // m_loadTime stops growing past 0.5, so SetUILoading fires once per SetUnit.
            if (m_loadTime > 0.5f) break;
            m_loadTime += Time.deltaTime;
            if ( m_loadTime > 0.5f ) { SetUILoading(); }
            break;
        case Stat.Draw:
            ++m_animFrame;
            if (m_animFrame >= m_deformUnit.GetTotalFrame())
                m_animFrame = 0;
            m_deformUnit.SetAction(ANIMATION_NAME, m_animFrame);
            break;
        }
    }

    public void SetUnit(int unitId)
    {
        m_drawUnitId = unitId;
        if (m_deformUnit == null)
            m_deformUnit = ConversionNGUITools.AddChild(m_unitRoot.gameObject, m_unitPrefab).GetComponent<Defender>();
        m_deformUnit.charaType = -1;
        m_deformUnit.gameObject.SetActive(false);
        m_loadTime = 0f;
        m_nowState = Stat.Loading;
    }

    public void Draw(bool isLeft)
    {
        if (m_nowState != Stat.Loading) { return; }
        SetUILoadingEnd();
        m_deformUnit.dir = isLeft ? Dir16._135 : Dir16._315;
        m_deformUnit.directImageId = m_drawUnitId;
        m_deformUnit.gameObject.SetActive(true);
        m_nowState = Stat.Draw;
    }

    private void SetUILoading()
    {
        m_loadingIcon.enabled = true;
        foreach(UITweener i in m_tweenerList)
        {
            if ( i.tweenGroup != TWEEN_IN_ID ) { continue; }
            i.ResetStart();
            i.Reset();
            i.Play( true );
        }
    }

    private void SetUILoadingEnd()
    {
        m_loadingIcon.enabled = false;
        m_loadingIcon.alpha = 0;
    }

    public void ClearUnit()
    {
        if (m_deformUnit == null)
            return;
        // Keeps the created Defender for reuse by the next SetUnit.
        m_deformUnit.charaType = -1;
        m_deformUnit.gameObject.SetActive(false);
    }
}
