/*
 * Shows or hides a background panel by watching the global transit mode each frame; when the mode
 * changes, ChangeBgPanel maps it to OnShow or OnHide. OnShow plays the tweeners in group 1 and,
 * once they finish, starts the particle effect through the ParticleStart message. OnHide plays the
 * group -1 tweeners and stops and clears the particles at once. The fade state guards both, so
 * repeated calls for the state already reached do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class TreasureHunterBGManager : MonoBehaviour
{
    public enum FadeState
    {
        None,
        On,
        Off,
    }

    [SerializeField] private ParticleSystem m_particle;
    
    private static readonly int ID_TWEEN_IN  = 1;
    private static readonly int ID_TWEEN_OUT = -1;
    
    private List<UITweener> m_tweens = new List<UITweener>();
    /// <summary>
    /// Starts as Off, so a hide before any show is skipped and only a show plays tweens.
    /// </summary>
    private FadeState m_fadeState = FadeState.Off;
    private TransitMode m_previousTransitMode;

    private GlobalObject _go;
    /// <summary>
    /// Caches GlobalObject.instance on first access. Start and Update check the result for null
    /// before using it.
    /// </summary>
    public GlobalObject go
    {
        get
        {
            if (_go == null)
                    _go = GlobalObject.instance;
            return _go;
        }
    }
    private HomeManager _hm;
    public HomeManager hm
    {
        get
        {
            if (_hm == null)
                _hm = CYSAREX.Singleton<HomeManager>.Instance;
            return _hm;
        }
    }
    private HomeManagerTreasureHunter _hmth;
    public HomeManagerTreasureHunter hmth
    {
        get
        {
            if (_hmth == null)
                _hmth = CYSAREX.Singleton<HomeManagerTreasureHunter>.Instance;
            return _hmth;
        }
    }

    void Awake()
    {
        m_tweens.AddRange(GetComponents<UITweener>());
    }

    void Start()
    {
        if (go != null)
            ChangeBgPanel(go.transitMode);
    }

    void Update()
    {
        if (go != null)
        {
	        TransitMode nowTransitMode = go.transitMode;
	        if (m_previousTransitMode != nowTransitMode)
	        {
	            m_previousTransitMode = nowTransitMode;
	            ChangeBgPanel(go.transitMode);
	        }
        }
    }

    public void ChangeBgPanel(TransitMode mode)
    {
        switch(mode)
        {
        case TransitMode.TreasureHunterTop:
        case TransitMode.TreasureHunterPickUpReward:
        case TransitMode.TreasureHunterConfirm:
        case TransitMode.TreasureHunterReserveConfirm:
            OnShow();
            break;
        // Dialog modes leave the panel in its current state, so opening a dialog over a treasure
        // hunter screen does not hide the background.
        case TransitMode.GenericDialog:
        case TransitMode.GenericConfirmDialog:
        case TransitMode.ShopDialog:
            break;
        case TransitMode.ToGame:
            // Entering the game keeps the background only when playerInfo.IsTreasureHunter is set.
            if (go.playerInfo.IsTreasureHunter)
                OnShow();
            else
                OnHide();
            break;
        case TransitMode.AuraBookDetail:
            if (hm.CheckTransitAuraBookDetail(hmth.pageTreasureHunterPickUpReward, mode))
                OnShow();
            else
                OnHide();
            break;
        default:
            OnHide();
            break;
        }
    }

    private void OnShow()
    {
        if (CheckFadeState(FadeState.On))
            return;
        SetFadeState(FadeState.On);
        foreach (UITweener tween in m_tweens)
        {       
            if (tween.tweenGroup != ID_TWEEN_IN)
                continue;
            tween.ResetStart();
            tween.Reset();
            tween.Play(true);
            // The receiver and callback name are set on each group-1 tween, so ParticleStart is
            // sent by name when the tween finishes.
            tween.eventReceiver = gameObject;
            tween.callWhenFinished = "ParticleStart";
        }
    }

    private void ParticleStart()
    {
        m_particle.Play();
    }

    private void OnHide()
    {
        if (CheckFadeState(FadeState.Off))
            return;
        SetFadeState(FadeState.Off);
        foreach (UITweener tween in m_tweens)
        {       
            if (tween.tweenGroup != ID_TWEEN_OUT)
                continue;
            tween.ResetStart();
            tween.Reset();
            tween.Play(true);
        }
        // Particles are stopped and cleared immediately rather than after the fade-out.
        ParticleEnd();
    }

    private void ParticleEnd()
    {
        m_particle.Stop();
        m_particle.Clear();
    }

    private void SetFadeState(FadeState state) { m_fadeState = state; }
    private bool CheckFadeState(FadeState state) { return m_fadeState == state; }
}
