/*
 * Header panel exposing a toggle for the sort button's collider and the gem icons, indexed by gem
 * type.
 */
using UnityEngine;

public class BiscuitGemShopHeadPanel : MonoBehaviour {
    
    [SerializeField]
    private BoxCollider m_SortCollider;
    /// <summary>
    /// One slot per gem type value up to Special.
    /// </summary>
    [SerializeField]
    private BiscuitGemIcon[] m_GemIcons = new BiscuitGemIcon[(int)HomeCRL.BiscuitGemType.Special + 1];
	
    public void SetSortCollider (bool isEnabled) {
        m_SortCollider.enabled = isEnabled;
    }

    public BiscuitGemIcon this[HomeCRL.BiscuitGemType indexer] {
        get {
            return m_GemIcons [(int)indexer];
        }
    }
}
