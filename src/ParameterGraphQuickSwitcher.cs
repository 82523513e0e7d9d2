/*
 * Switches a parameter panel between two graph objects. Init stores the material flag, resets to
 * General and applies visibility. SwitchParameter advances the phase, wrapping between General and
 * Hidden, then applies visibility and plays a button sound. When the material flag is set, both
 * graphs, the graph sprite and the switch icon are hidden, and switching is ignored.
 */
using UnityEngine;

// パラメータグラフ表示用クラス
public class ParameterGraphQuickSwitcher : MonoBehaviour
{
    private enum DrawPhase
    {
        General,    //  パラメータ
        Hidden,     //  かくしパラメータ
        Length

    }

    DrawPhase m_phase;             // 切り替え状態
    bool m_material;             // 素材フラグ

    [SerializeField]
    GameObject m_graphFirst;       // 元のグラフオブジェクト1
    [SerializeField]
    GameObject m_graphSecond;       // 元のグラフオブジェクト2
    [SerializeField]
    UISprite m_parameterGraph;      // パラメータグラフ表示用
    [SerializeField]
    UISprite m_changeIcon;      // パラメータ切替アイコン用

    // パラメータ切替
    void SwitchParameter()
    {

        // Returning here leaves the phase unchanged, so a material panel stays on General.
        if (m_material)
        {
            return;
        }

        // 切り替え判定 ++ && Repeat
        m_phase = (DrawPhase)Mathf.Repeat((int)m_phase + 1, (int)DrawPhase.Length);

        // 切り替え
        ChangeActive(m_phase);

        // Reached only after a switch. Mathf.Repeat wraps the phase: General (0) + 1 gives Hidden,
        // and Hidden (1) + 1 mod 2 gives General.
        GlobalObject.instance.PlaySe(SeName.button_select);
    }


    // 初期化
    public void Init(bool material)
    {
        m_material = material;

        // 表示切り替えフェーズ
        m_phase = DrawPhase.General;

        // 初期表示状態の切り替え
        ChangeActive(m_phase);
    }


    // グラフの表示
    void ChangeActive(DrawPhase phase)
    {
        // The first graph shows only in General and the second only in Hidden, and neither shows
        // for material.
        var general = phase == DrawPhase.General;

        // 基本情報を表示状態で素材でないなら表示
        if (m_graphFirst)
        {
            m_graphFirst.SetActive(general && !m_material);
        }
        // 二つ目を表示状態で素材でないなら表示
        if (m_graphSecond)
        {
            m_graphSecond.SetActive(!general && !m_material);
        }

        // 素材でないなら表示
        if (m_parameterGraph)
        {
            // Unity's implicit bool check skips any reference left unassigned in the inspector.
            m_parameterGraph.enabled = !m_material;
        }
        // 素材でないなら表示
        if (m_changeIcon)
        {
            m_changeIcon.enabled = !m_material;
        }

    }
}
