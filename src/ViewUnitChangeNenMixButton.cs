/*
 * Highlights the button for the current Ten, Ren or Hatsu mix page and shows the group; for any
 * other page type the whole object is hidden. Each time it is shown, UpdateButton sets the Ren
 * button's visibility from the player's enableRenMix flag. The highlight is moved by passing the
 * chosen root and the highlight object to CYSAREX.Utility.SetParentIdentity.
 */
using UnityEngine;

public class ViewUnitChangeNenMixButton : MonoBehaviour
{
    [SerializeField]
    private GameObject m_NenRenMixRoot;

    [SerializeField]
    private GameObject m_NenTenMixHilightRoot;

    [SerializeField]
    private GameObject m_NenRenMixHilightRoot;

    [SerializeField]
    private GameObject m_NenHatsuMixHilightRoot;

    
    [SerializeField]
    private GameObject m_HilightRoot;
    
    public void UpdateDisplay(HomeManager.PageViewUnit.Type type)
    {
        switch(type)
        {
        case HomeManager.PageViewUnit.Type.NenTenMix:
            SetHilight(m_NenTenMixHilightRoot);
            break;
        case HomeManager.PageViewUnit.Type.NenRenMix:
            SetHilight(m_NenRenMixHilightRoot);
            break;
        case HomeManager.PageViewUnit.Type.NenHatsuMix:
            SetHilight(m_NenHatsuMixHilightRoot);
            break;
        default:
            gameObject.SetActive(false);
            return;
        }
        // The Ren button's visibility is refreshed before the group is shown.
        UpdateButton();
        SetActive(true);
    }

    public void UpdateButton()
    {
        GlobalObject globalObject = GlobalObject.instance;
        // Without a GlobalObject the Ren button keeps whatever state it had.
        if (globalObject == null)
        {
            return;
        }
        m_NenRenMixRoot.SetActive(globalObject.playerParamInfo.enableRenMix);
      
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
        if (gameObject.activeSelf != isActive)
        {
            gameObject.SetActive(isActive);
        }
    }
}
