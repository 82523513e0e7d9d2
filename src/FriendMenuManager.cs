/*
 * Lays out the friend menu buttons: Reload sets which ones show, then OnSort stacks the visible
 * ones and staggers their tweens. The array m_FriendMenu is read by position, and OnSort has to
 * run after the visibility changes because it skips inactive buttons.
 */
using UnityEngine;

public class FriendMenuManager : MonoBehaviour 
{
    [System.Serializable]
    public class FriendMenuButton
    {
		[SerializeField]
        private FriendMenuType m_type;
		[SerializeField]
        private GameObject m_root;
		[SerializeField]
        private Tween m_tween;

        /// <summary>
        /// Only sets the type; the root and tween come from Inspector serialization.
        /// </summary>
        public FriendMenuButton(FriendMenuType type)
        {
            m_type = type;
        }

        public FriendMenuType Type
        {
            get { return m_type; }
        }

        public GameObject Root
        {
            get { return m_root; }
        }

        public Tween MyTween
        {
            get { return m_tween; }
        }

        public void SetPositionY(float y)
        {
            Vector3 pos = m_root.transform.localPosition;
            pos.y = y;
            m_root.transform.localPosition = pos;
        }

        public bool IsEnable()
        {
            return m_root.activeSelf;
        }
    }

    public enum FriendMenuType 
    {
        List,       // フレンド一覧
        Propose,    // フレンド申請状況
        Request,    // 受け取った申請
        Id_Search,   // ID検索
        Count
    }

    /// <summary>
    /// Reload walks indices up to this count, so m_FriendMenu must hold at least this many entries.
    /// </summary>
    public const int MAX_MENU = (int)FriendMenuType.Count;

    [SerializeField]
    private FriendMenuButton[] m_FriendMenu;

    public void Reload()
    {
        for (int i = 0; i < MAX_MENU; i++)
        {
            Reload(this[i]);
        }

        OnSort();
    }

    /// <summary>
    /// Propose is shown with its tween on; Request is hidden with its tween off; any other type is
    /// shown and its tween is left as it is.
    /// </summary>
    private void Reload(FriendMenuButton button)
    {
        bool isActive = true;
        switch (button.Type)
        {
            case FriendMenuType.Propose:
                isActive = true;
                OnTween(button.MyTween, isActive);
                OnActive(button.Root, isActive);
                break;
            case FriendMenuType.Request:
                isActive = false;
                OnTween(button.MyTween, isActive);
                OnActive(button.Root, isActive);
                break;
            default:
                OnActive(button.Root, isActive);
                break;
        }
    }

    public const float POS_BASE_Y = 0.0f;
    public const float POS_SEPARATOR_Y = -105.0f;
    public const float DELAY = 0.1f;
    /// <summary>
    /// Visible buttons are placed from the top down, 105 units apart, each tween starting 0.1
    /// later: the first at y 0 with delay 0, the second at -105 with 0.1, the third at -210 with
    /// 0.2. Hidden buttons take no slot.
    /// </summary>
    public void OnSort()
    {
        int toggleCount = 0;
        foreach (FriendMenuButton toggle in m_FriendMenu)
        {
            if (toggle.IsEnable() == false) continue;

            float posY = POS_BASE_Y + POS_SEPARATOR_Y * toggleCount;
            toggle.SetPositionY(posY);
            // The tween's stored original Y is updated as well, so its animation works from the
            // new slot rather than the old one.
            toggle.MyTween.WriteOrgPositionY(posY);
            toggle.MyTween.delay = toggleCount * DELAY;

            toggleCount++;
        }
    }


    private void OnActive(GameObject root, bool isActive)
    {
        // Calls SetActive only when the state actually changes.
        if (root.activeSelf != isActive)
        {
            root.SetActive(isActive);
        }
    }

    private void OnTween(Tween tween, bool isActive)
    {
        // Switching off always goes through SetOn at once. Switching on, or keeping a tween off,
        // leaves a running tween alone and otherwise just sets isOn.
        if (tween.isOn != isActive && isActive == false)
        {
            tween.SetOn(isActive);
            return;
        }
        if (tween.IsActive) return;
        tween.isOn = isActive;
    }

    public FriendMenuButton this[int index]
    {
        get { return m_FriendMenu[index]; }
        set { m_FriendMenu[index] = value; }
    }
}
