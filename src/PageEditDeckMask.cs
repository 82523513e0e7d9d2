/*
 * Enables or greys out four parts of the deck edit header according to a
 * HomeManager.PageEditDeck.Config. SetMask converts the config to a bit mask, then for each part
 * turns its child colliders and UITweeners on or off and tints its UIWidgets white or mid-grey.
 * The part array is filled lazily by Start, which SetMask also calls so that it works before Unity
 * has run Start.
 */
using UnityEngine;
using System;

//=============================
// 編成上部の一部UI非表示用
//  HomeNavigatorのConfigのみで対応できるように
//  管理しやすいようにこちらに集約させてください
//=============================
public class PageEditDeckMask : MonoBehaviour
{
    [System.Serializable]
    public class MaskObjRoot
    {
        public GameObject m_ChangeTeamRoot;
        public GameObject m_AddAllRoot;
        public GameObject m_MarkerRoot;
        public GameObject m_ArrowRoot;
    }
    [SerializeField]
    private MaskObjRoot m_MaskObjRoot;

    [Flags]
    public enum DispMask
    {
        Normal      = 0x0F,
        Arrange     = 0x00,
    }

    [Flags]
    public enum MaskFlag
    {
        ChangeTeam = 1,
        AddAll = 2,
        Marker = 4,
        Arrow = 8,
        
        Normal   = ChangeTeam | AddAll | Marker | Arrow,
        Arrange  = 0,
    }

    private enum Mask
    {
        /// <summary>
        /// Start = ChangeTeam is 0, so the loop covers indices 0 to 3, and Max is 4, the array
        /// size.
        /// </summary>
        Start = ChangeTeam,
        
        ChangeTeam = 0,
        AddAll,
        Marker,
        Arrow,

        Max,
    }

    private GameObject[] m_MaskObjs = new GameObject[(int)Mask.Max]; 

    private bool IsStart
    {
        get; set;
    }

    private void Start()
    {
        // The guard makes the call from SetMask and Unity's own Start call fill the array only
        // once.
        if (IsStart) return;
        IsStart = true;
        m_MaskObjs[(int)Mask.ChangeTeam] = m_MaskObjRoot.m_ChangeTeamRoot;
        m_MaskObjs[(int)Mask.AddAll] = m_MaskObjRoot.m_AddAllRoot;
        m_MaskObjs[(int)Mask.Marker] = m_MaskObjRoot.m_MarkerRoot;
        m_MaskObjs[(int)Mask.Arrow] = m_MaskObjRoot.m_ArrowRoot;
    }

    public void SetMask(HomeManager.PageEditDeck.Config config)
    {
        Start();
        var flag = (int)ConvMask(config);
        for (Mask i = Mask.Start; i < Mask.Max; ++i)
        {
            if (m_MaskObjs[(int)i] == null)
            {
                continue;
            }
            // Part i is enabled when bit 1 << i is set, matching the MaskFlag values. Example:
            // Arrange gives 0, so Marker (i = 2) tests 0 & 4 = 0 and is disabled and greyed;
            // Normal gives 0x0F and enables all four.
            var bEnable = ((flag & (1 << (int)i)) > 0);
            var colliders = m_MaskObjs[(int)i].GetComponentsInChildren<Collider>();
            foreach (var collider in colliders)
            {
                collider.enabled = bEnable;
            }
            var tweens = m_MaskObjs[(int)i].GetComponentsInChildren<UITweener>();
            foreach (var tween in tweens)
            {
                tween.enabled = bEnable;
            }
            var widgets = m_MaskObjs[(int)i].GetComponentsInChildren<UIWidget>();
            foreach (var widget in widgets)
            {
                widget.color = !bEnable ? new Color(0.5f, 0.5f, 0.5f) : Color.white;
            }
        }
    }

    /// <summary>
    /// Configs other than Normal and Arrange fall back to Normal, leaving every part enabled.
    /// </summary>
    private DispMask ConvMask(HomeManager.PageEditDeck.Config config)
    {
        switch (config)
        {
        case HomeManager.PageEditDeck.Config.Normal :
            return DispMask.Normal;
        case HomeManager.PageEditDeck.Config.Arrange :
            return DispMask.Arrange;
        }
        return DispMask.Normal;
    }
}
