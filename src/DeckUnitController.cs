/*
 * Drives one deck slot's unit card. SetMember passes a member and its deck slot to the unit view,
 * the parameter panel and the skill panel. The Mode cycle swaps which of the two panels is shown,
 * either at once through InitMode or animated through UpdateMode(callback). ChangeConfig switches
 * between Normal and Arrange: Arrange caches the card's world position, turns off skill touches,
 * enables the collider and starts the random shake that LateUpdate writes to m_SRT each frame.
 * Swipe moves the card from a target back to that cached position, so ChangeConfig(Arrange) should
 * run first.
 */
using UnityEngine;
using System.Collections;

public class DeckUnitController : MonoBehaviour
{
    [SerializeField]
    private MUnit m_Unit;
    [SerializeField]
    private DeckUnitParam m_Param;
    [SerializeField]
    private DeckUnitSkill m_Skill;
    [SerializeField]
    private Transform m_SRT;
    [SerializeField]
    private UISprite m_Mask;
    /// <summary>
    /// Both shake structs are value types held in fields, so calling Reset and Update on them
    /// mutates the stored field and keeps its progress between frames.
    /// </summary>
    private QuakePosition m_SmoothQuakeT;
    private QuakeRotation m_SmoothQuakeR;

    public enum Mode
    {
        Param,
        Skill,

        Max
    }

    void Start()
    {
    }

    public MemberInfo Member { get; private set; }
    public int DeckId { get; private set; }
    public HomeCRL.DeckType DeckType { get; private set; }

    /// <summary>
    /// World position captured on entering Arrange; OnSwipe brings the card back here and ends
    /// exactly on it.
    /// </summary>
    Vector3 CachePosition { get; set; }

    /// <summary>
    /// Index into Mode; IncrementMode wraps it so it cycles between Param and Skill.
    /// </summary>
    int DisplayMode { get; set; }
    /// <summary>
    /// Last ChangeConfig value, read by LateUpdate to decide whether the shake runs.
    /// </summary>
    int ActiveMode { get; set; }

    public void SetMember(MemberInfo member, int deckId, HomeCRL.DeckType deckType)
    {
        Member = member;
        DeckId = deckId;
        DeckType = deckType;

        m_Unit.SetMember(member);
        m_Param.SetUnit(member, deckId, deckType);
        m_Skill.SetUnit(member, deckId, deckType);
    }

    public void SetMember(MemberInfo member)
    {
        // Reuses the stored slot, so the three-argument overload must have run first; otherwise
        // DeckId is 0 and DeckType is its default.
        SetMember(member, DeckId, DeckType);
    }

    public void CopyDragObject(DeckUnitController target)
    {
        Copy(target);
        // Copy brings over the member and the parameter display type; the skill collider is then
        // reset on this dragged copy.
        m_Skill.ResetCollider();
    }

    public void Copy(DeckUnitController target)
    {
        SetMember(target.Member, target.DeckId, target.DeckType);
        m_Param.Copy(target.m_Param);
    }

    public void InitMode(Mode mode)
    {
        DisplayMode = (int)mode;
        // Snaps both tweens to their end state with no animation, one panel on and the other off;
        // Max matches no case and changes only DisplayMode.
        switch (mode)
        {
            case Mode.Param:
                m_Param.TweenImmediate(true);
                m_Skill.TweenImmediate(false);
                break;
            case Mode.Skill:
                m_Skill.TweenImmediate(true);
                m_Param.TweenImmediate(false);
                break;
        }
    }

    void IncrementMode()
    {
        DisplayMode++;
        // Example: Param(0) becomes Skill(1); Skill(1) becomes 2, which equals Max, so it wraps
        // back to Param(0).
        if (Mode.Max <= (Mode)DisplayMode) DisplayMode = 0;
    }

    /// <summary>
    /// 画面のタッチ等で使用
    /// </summary>
    public void UpdateMode()
    {
        IncrementMode();
        InitMode((Mode)DisplayMode);
    }

    /// <summary>
    /// 左右の長押し等で使用
    /// </summary>
    public void ChangeParam()
    {
        m_Param.ChangeParam();
    }

    public void ChangeConfig(HomeManager.PageEditDeck.Config config)
    {
        ActiveMode = (int)config;
        switch (config)
        {
            case HomeManager.PageEditDeck.Config.Arrange:
                // Cached before the shake starts; OnSwipe later returns the card to this position.
                CachePosition = transform.position;
                m_Skill.SetTouchEnable(false);
                ResetQuakeAnimation();
                // NGUI sends OnPress only to objects whose collider is hit, so this card takes
                // presses only while arranging.
                GetComponent<Collider>().enabled = true;
                break;
            case HomeManager.PageEditDeck.Config.Normal:
            default:
                // Any config other than Arrange lands here: the shake offset is cleared, skill
                // touches come back and presses stop reaching the card.
                ResetSrt();
                m_Skill.SetTouchEnable(true);
                GetComponent<Collider>().enabled = false;
                break;
        }
    }

    void ResetQuakeAnimation()
    {
        // Start is taken from the current pose so the first shake step continues smoothly from
        // wherever m_SRT is.
        m_SmoothQuakeT.Reset(this.m_SRT.transform.localPosition);
        m_SmoothQuakeR.Reset(this.m_SRT.transform.localRotation);
    }

    public void ResetSrt()
    {
        m_SRT.transform.localPosition = Vector3.zero;
        m_SRT.transform.localRotation = Quaternion.identity;
    }

    void SetSrt(Vector3 localPosition, Quaternion localRotation)
    {
        m_SRT.transform.localPosition = localPosition;
        m_SRT.transform.localRotation = localRotation;
    }

    void LateUpdate()
    {
        // LateUpdate writes the shake pose after the frame's Update calls; in Normal, m_SRT stays
        // where ResetSrt left it.
        switch ((HomeManager.PageEditDeck.Config)ActiveMode)
        {
            case HomeManager.PageEditDeck.Config.Arrange:
                SetSrt(m_SmoothQuakeT.Update(), m_SmoothQuakeR.Update());
                break;
            case HomeManager.PageEditDeck.Config.Normal:
                break;
        }
    }

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            EventTarget.OnPressSwipeDeck(this);
        }
    }

    public HomeManager EventTarget
    {
        get
        {
            return CYSAREX.Singleton<HomeManager>.Instance;
        }
    }

    public MUnit UnitView
    {
        get { return m_Unit; }
    }

    public UISprite MaskSprite
    {
        get { return m_Mask; }
    }

    const float SWIPE_MOVE_TIME = 0.08f;
    const float SWIPE_MOVE_INTERVAL = 0.32f;

    public void Swipe(Vector3 position, System.Action onEnd)
    {
        StartCoroutine(OnSwipe(position, onEnd));
    }

    public IEnumerator OnSwipe(Vector3 position, System.Action onEnd)
    {
        // The sign of offsetY picks the depth nudge: a target above the card gets +0.1, a target
        // level with or below it gets -0.1.
        float offsetY = position.y - this.transform.position.y;
        var zOffset = offsetY > 0 ? +0.1f : -0.1f;

        position = position.SetZ(position.z + zOffset);
        // startPos is the cached position with z set to the already shifted target depth plus the
        // same offset again, so the card stays off its resting depth while it moves.
        var startPos = this.CachePosition.SetZ(position.z + zOffset);

        // The card jumps to the target at once and waits one frame before sliding back.
        this.transform.position = position;

        yield return null;

        // Duration grows with vertical distance: an offsetY of 0.64 gives timeRate 2, so the timer
        // is asked for 0.08 × (1 + 1) = 0.16.
        var timeRate = Mathf.Abs(offsetY) / SWIPE_MOVE_INTERVAL;

        CYSAREX.InternalTimer timer = new CYSAREX.InternalTimer();
        while (true)
        {
            timer.Update();
            var rate = Mathf.Min(1, timer.GetRateTime(SWIPE_MOVE_TIME * (1f + timeRate * 0.5f)));

            this.transform.position = position + (startPos - position) * rate;

            // Mathf.Min clamps rate to exactly 1, so this equality is reached and the loop ends.
            if (rate == 1) break;
            yield return null;
        }

        // Snaps to CachePosition, dropping the depth offset, before onEnd runs.
        this.transform.position = this.CachePosition;

        onEnd();
    }

    public void UpdateMode(System.Action callback)
    {
        IncrementMode();
        // Starts animated tweens for the new mode; the same callback is handed to both the in
        // tween and the out tween.
        switch ((Mode)DisplayMode)
        {
            case Mode.Param:
                m_Param.InTween(callback);
                m_Skill.OutTween(callback);
                // Returning to Param also restarts the alpha tweens of its value and boost labels.
                m_Param.ChangeDisplayAndResetAlpha();
                break;
            case Mode.Skill:
                m_Skill.InTween(callback);
                m_Param.OutTween(callback);

                break;
        }
    }
    public void ResetParamAlpha()
    {
        m_Param.ChangeDisplayAndResetAlpha();
    }


    private struct QuakePosition
    {
        public CYSAREX.InternalTimer Timer;
        public Vector3 Start { get; set; }
        public Vector3 End { get; set; }

        public void Reset(Vector3 trans)
        {
            Timer.Reset();
            Start = trans;
            // End is a random x and y in [-0.8, 0.8] with z zero, measured in m_SRT's local space
            // rather than around Start.
            End = new Vector3(Random.Range(-0.8f, 0.8f), Random.Range(-0.8f, 0.8f));
        }

        public Vector3 Update()
        {
            Timer.Update();
            const int frame = 5;
            var rate = Mathf.Min(1, Timer.GetRateFrame(frame));
            var result = Vector3.Lerp(Start, End, rate);

            // On reaching End, Reset starts the next cycle from it, so the shake keeps going for
            // as long as Arrange is active.
            if (rate == 1)
                Reset(End);
            return result;
        }
    }

    private struct QuakeRotation
    {
        public CYSAREX.InternalTimer Timer;
        public Quaternion Start { get; set; }
        public Quaternion End { get; set; }

        public void Reset(Quaternion trans)
        {
            Timer.Reset();
            Start = trans;
            // Random tilt about z only, within ±0.25 degrees, because Quaternion.Euler takes
            // degrees.
            End = Quaternion.Euler(0, 0, Random.Range(-0.25f, 0.25f));
        }

        public Quaternion Update()
        {
            Timer.Update();
            // The rotation cycle lasts four frames against five for position, so the two motions
            // drift out of step.
            var frame = 4;
            var rate = Mathf.Min(1, Timer.GetRateFrame(frame));
            var result = Quaternion.Lerp(Start, End, rate);

            if (rate == 1)
                Reset(End);
            return result;
        }
    }
}
