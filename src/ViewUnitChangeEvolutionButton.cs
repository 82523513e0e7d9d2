/*
 * Highlights the button for the current degrade, evolve or limited evolve page and shows the
 * group; for any other page type the whole object is hidden. The highlight is moved by passing the
 * chosen button root and the highlight object to CYSAREX.Utility.SetParentIdentity.
 */
using UnityEngine;

public class ViewUnitChangeEvolutionButton : MonoBehaviour
{
    [SerializeField]
    private GameObject m_EvoRoot;

    [SerializeField]
    private GameObject m_EvoLimitedRoot;

    [SerializeField]
    private GameObject m_DegRoot;

    [SerializeField]
    private GameObject m_HilightRoot;

    public void UpdateDisplay(HomeManager.PageViewUnit.Type type)
    {
        switch(type)
        {
        case HomeManager.PageViewUnit.Type.DegMix:
            SetHilight(m_DegRoot);
            break;
        case HomeManager.PageViewUnit.Type.EvoMix:
            SetHilight(m_EvoRoot);
            break;
        case HomeManager.PageViewUnit.Type.EvoLimitedMix:
            SetHilight(m_EvoLimitedRoot);
            break;
        default:
            // Returns early, so the SetActive(true) below runs only for the three handled types.
            gameObject.SetActive(false);
            return;
        }

        SetActive(true);
    }
    
    /// <summary>
    /// ハイライトの付け替え.
    /// </summary>
    /// <param name="root"></param>
    private void SetHilight(GameObject root)
    {
        CYSAREX.Utility.SetParentIdentity(root, m_HilightRoot);
    }

    /// <summary>
    /// SetActive.
    /// </summary>
    /// <param name="isActive"></param>
    private void SetActive(bool isActive)
    {
        // Changes the active state only when it differs from the current one.
        if (gameObject.activeSelf != isActive)
        {
            gameObject.SetActive(isActive);
        }
    }
}
