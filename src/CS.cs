/*
 * Loads card textures in the background with a delayed spinning indicator and a fade, shows a unit
 * icon's level, favourite and "new" marks, and filters a mail list by bitmask categories chosen in
 * a dialog. A LoadingController subclass starts a load in Load, records a LoadQueue entry keyed by
 * reference name, and gets the texture back through OnLoad, which drops failed or outdated
 * results. DataHomeMailFilter puts each mail in a category by its bonusId range and keeps it only
 * when all of its category bits are selected. HomeMailFilter edits a cloned copy of the global
 * filter while the dialog is open and writes it back on Enter. The icon classes supply the bits
 * and the selected look.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public abstract partial class LoadingController : MonoBehaviour
{
    /// <summary>
    /// Seconds the spinner stays hidden after a load starts; UpdateLoadTask returns early until the
    /// timer passes this value.
    /// </summary>
    private const float TIME_DELAY_LOADING = 0.5f;
    /// <summary>
    /// Length of the spinner fade-in, passed to GetRateTime together with the delay.
    /// </summary>
    private const float TIME_ALPHA_ANIM = 0.25f;

    private enum State
    {
        None = 0,
        Wait,
    }

    /// <summary>
    /// Pending load request; OnLoad finds it by ResName, not by SeqId, so GetReferenceName must
    /// give one name for each id.
    /// </summary>
    public class LoadQueue
    {
        public LoadQueue(int id, string resName)
        {
            SeqId = id;
            ResName = resName;
        }

        public int SeqId { get; set; }
        public string ResName { get; set; }
    }

    private State m_State;

    public int CurrentId { get; set; }
    public LoadQueue CurrentQueue { get; set; }
    public float AlphaRate { get; set; }
    protected float TargetAlpha { get; set; }

    protected UISprite m_LoadingSprite;         // ロード処理中アイコンSprite
    protected UITexture m_TargetTexture;        // 参照Texture
    protected Vector3 m_OrgScale;               // オリジナルのScale
    protected CYSAREX.InternalTimer m_InternalTimer; // ロード情報

    protected List<LoadQueue> m_QueueList = new List<LoadQueue>();

    protected GlobalObject go
    {
        get { return GlobalObject.instance; }
    }

    /// <summary>
    /// Adds the controller to parentObj and wires its sprites; AlphaRate 1 makes UpdateColorTask
    /// reach the target alpha in a single step unless a caller lowers it.
    /// </summary>
    public static T Create<T>(GameObject parentObj, UISprite loadingSprite, UITexture targetTexture)
        where T : LoadingController
    {
        T self = parentObj.AddComponent<T>();
        self.m_LoadingSprite = loadingSprite;
        self.m_TargetTexture = targetTexture;
        self.AlphaRate = 1f;

        return self;
    }

    void Start()
    {
        // Captured in Start, so m_LoadingSprite must be assigned by Create before the first frame.
        m_OrgScale = m_LoadingSprite.transform.localScale;
    }

    /// <summary>
    /// 呼び出した際にローディング情報をリセット
    /// </summary>
    void ResetLoading()
    {
        m_InternalTimer.Reset();
        m_LoadingSprite.alpha = 0f;
        m_LoadingSprite.transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Each fixed step either animates the spinner while IsLoading() reports true, or moves the
    /// texture alpha toward TargetAlpha.
    /// </summary>
    void FixedUpdate()
    {
        if (IsLoading())
        {
            UpdateLoadTask();
        }
        else
        {
            UpdateColorTask();
        }
    }

    void UpdateLoadTask()
    {
        m_InternalTimer.Update();

        // Short loads finish inside this window, so the spinner never appears for them.
        if (m_InternalTimer.Timer < TIME_DELAY_LOADING)
        {
            return;
        }

        // Clamped so the fade stops at full opacity once the fade time has passed.
        float rate = Mathf.Min(m_InternalTimer.GetRateTime(TIME_ALPHA_ANIM, TIME_DELAY_LOADING), 1f);

        // Ease-out curve: rate 0 gives alpha 0, rate 0.5 gives sin(π/4) ≈ 0.71, and rate 1 gives
        // 1.
        m_LoadingSprite.alpha = Mathf.Sin(Mathf.PI * rate * 0.5f);
        // Spins 2 degrees around Z for each FrameCounter tick, so speed depends on how often the
        // timer counts frames.
        m_LoadingSprite.transform.localRotation = Quaternion.Euler(0f, 0f, m_InternalTimer.FrameCounter * 2f);
    }

    void UpdateColorTask()
    {
        // Stops once the value is close enough, so the alpha does not creep forever.
        if (Mathf.Approximately(m_TargetTexture.alpha, TargetAlpha))
        {
            return;
        }

        // Moves a fraction AlphaRate of the remaining gap each step; with AlphaRate 0.5 going from
        // 0 to 1 gives 0.5, 0.75, 0.875, and Clamp01 keeps the result in range if AlphaRate
        // exceeds 1.
        m_TargetTexture.alpha = Mathf.Clamp01(m_TargetTexture.alpha + (TargetAlpha - m_TargetTexture.alpha) * AlphaRate);
    }

    /// <summary>
    /// 描画中か
    /// </summary>
    public bool CheckColorTask()
    {
        // Compares squares to avoid Abs: alpha 0.3 against target 1 gives 0.49 > 0.36, so this
        // returns true; it returns false once the gap is 0.6 or less.
        float diff = m_TargetTexture.alpha - TargetAlpha;
        return diff * diff > 0.6f * 0.6f;
    }

    /// <summary>
    /// 指定 seqId の画像生成
    /// </summary>
    public bool Load(int seqId)
    {
        // Any call clears the Wait state set by WaitLoad, even if no new load starts.
        ResetState();

        // IDが同じであればセットして終了
        if (CurrentId == seqId)
        {
            // Same id: no reload; the texture is shown at full alpha only if one is already
            // assigned, otherwise it stays hidden while the earlier request is still pending.
            SetAlpha((m_TargetTexture.mainTexture != null) ? 1f : 0f, true);
            return false;
        }

        // Releases the previous texture first; Unload also sets CurrentId to -1, which this line
        // then overwrites.
        Unload(CurrentId);

        CurrentId = seqId;
        // Hidden at once so the old image does not show while the new one loads; OnLoad fades it
        // in later.
        SetAlpha(0f, true);

        // Queued before InternalLoad, so a callback that fires at once during InternalLoad still
        // finds its entry.
        m_QueueList.Add(new LoadQueue(CurrentId, GetReferenceName(CurrentId)));
        InternalLoad(CurrentId);

        // True means a new request was issued; false means the id was already current.
        return true;
    }

    /// <summary>
    /// ロード待機
    /// </summary>
    public void WaitLoad()
    {
        // Hides the texture at once and restarts the spinner timer so the delay and fade begin
        // again.
        SetState(State.Wait);

        SetAlpha(0f, true);
        ResetLoading();
    }

    /// <summary>
    /// 指定 id の画像破棄
    /// </summary>
    public void Unload(int id)
    {
        // Only an assigned texture holds a reference to release; with none, only the id, queue and
        // alpha are reset.
        if (m_TargetTexture.mainTexture != null)
        {
            // Releases through InternalUnload only when the shown texture belongs to the given id;
            // otherwise the texture is just detached.
            if (CurrentQueue.SeqId == id)
            {
                InternalUnload(CurrentId);
            }
            m_TargetTexture.mainTexture = null;
        }

        CurrentQueue = null;
        // -1 marks no current image, so the next Load with any non-negative id counts as a change.
        CurrentId = -1;
        SetAlpha(0f, true);
    }

    /// <summary>
    /// ロード完了後処理
    /// </summary>
    protected void OnLoad(int seqId, Texture2D texture)
    {
        // Matches the callback to its request by reference name; results with no pending entry,
        // such as duplicates, are ignored.
        string key = GetReferenceName(seqId);
        LoadQueue info = Find(key);

        if (info == null)
        {
            return;
        }

        // Removed before the checks below, so a failed or outdated result never stays queued.
        m_QueueList.Remove(info);

        // 取得に失敗している
        if (texture == null)
        {
            InternalUnload(info.SeqId);
            return;
        }

        // The user has moved on to another id since this request was made; the loaded texture is
        // released and not shown.
        if (info.SeqId != CurrentId)
        {
            InternalUnload(info.SeqId);
            return;
        }

        // Resets the spinner to hidden before the texture is assigned.
        ResetLoading();
        CurrentQueue = info;
        m_TargetTexture.mainTexture = texture;
        // Not immediate: TargetAlpha becomes 1 and UpdateColorTask fades the texture in on later
        // steps.
        SetAlpha(1f, false);
        // Runs after CurrentQueue and mainTexture are set, since subclasses such as
        // LoadingPlateController read CurrentQueue here.
        SetFunction();
    }

    public LoadQueue Find(string key)
    {
        // Linear search that returns the first entry with a matching name, or null if none
        // matches.
        for (int i = 0; i < m_QueueList.Count; ++i)
        {
            if (m_QueueList[i].ResName == key)
            {
                return m_QueueList[i];
            }
        }

        return null;
    }
    /// <summary>
    /// アルファ値設定
    /// </summary>
    /// <param name="alpha"></param>
    void SetAlpha(float alpha, bool isImmediate)
    {
        // The target always changes; without isImmediate the visible alpha follows it gradually in
        // UpdateColorTask.
        TargetAlpha = alpha;
        if (isImmediate)
        {
            m_TargetTexture.alpha = alpha;
        }
    }

    /// <summary>
    /// 状態リセット
    /// </summary>
    void ResetState()
    {
        m_State = State.None;
    }

    /// <summary>
    /// 状態設定
    /// </summary>
    void SetState(State state)
    {
        m_State = state;
    }

    /// <summary>
    /// 状態チェック
    /// </summary>
    /// <param name="state"></param>
    /// <returns></returns>
    bool IsState(State state)
    {
        return m_State == state;
    }

    protected abstract void InternalLoad(int id);
    protected abstract void InternalUnload(int id);
    protected abstract string GetReferenceName(int id);
    protected abstract void SetFunction();
}
public class LoadingPlateController : LoadingCardController
{
    protected override void InternalLoad(int id)
    {
        // Passes OnLoad as the completion callback, so each finished load goes through the queue
        // check in the base class.
        ReferenceCountManager.LoadCardBin(id, OnLoad);
    }

    protected override void InternalUnload(int id)
    {
        ReferenceCountManager.UnloadCardBin(id);
    }

    protected override string GetReferenceName(int id)
    {
        // Uses the last path segment as the key: "a/b/c" gives "c", and a path with no '/' is
        // returned whole.
        string path = go.GetTextureAssetName(GlobalObject.TextureNamesType.Card, id);
        string[] split = path.Split('/');
        return split[split.Length - 1];
    }

    protected override void SetFunction()
    {
        // Applies UVs for the loaded card; CurrentQueue is the entry OnLoad assigned just before
        // calling this.
        go.SetPlateUV(m_TargetTexture, CurrentQueue.SeqId);
    }
}
public class MUnit : HomeDeckIcon
{
    public UISprite plateSprite;
    public UILabel infoLabel;
    public UILabel levelLabel;
    public UISprite newSprite;
    public UILabel boostLabel;

    private int _level = 0;

    public bool isSelected = false;
    MeshRenderer frameMeshRenderer = null;


    private string _info = string.Empty;
    /// <summary>
    /// Pure green, kept in one field so hiding a level can reuse its RGB with alpha 0.
    /// </summary>
    private Color levelColor = new Color(0f, 1f, 0f);

    public Unit unit
    {
        get { return GetUnit; }
    }

    public int level
    {
        get { return _level; }
        // A negative level hides the label by making it transparent and leaves the old text in
        // place; zero or more shows "Lv.N", for example "Lv.5".
        set
        {
            _level = value;
            if (levelLabel != null)
            {
                if (_level < 0)
                {
                    levelLabel.color = new Color(levelColor.r, levelColor.g, levelColor.b, 0f);
                }
                else
                {
                    levelLabel.color = levelColor;
                    levelLabel.text = string.Format("Lv.{0}", _level);
                }
            }
        }
    }

    public string info
    {
        get { return _info; }
        set
        {
            _info = value;
            if (infoLabel != null)
            {
                infoLabel.text = _info;
            }
        }
    }

    /// <summary>
    /// Null means the card is not owned: the character type is cleared, the level is hidden with -1
    /// and the favourite mark is turned off.
    /// </summary>
    public void SetMember(MemberInfo member)
    {
        if (member != null)
        {
            IsDoubleCharacterSub = member.IsDoubleCharacterSub();
            SetCharaType(IsDoubleCharacterSub, member.unitId);

            level = member.level;

            if (favoriteIcon)
            {
                // Favourite lookup uses the member's no, not its unitId.
                favoriteIcon.alpha = (go.playerInfo.isFavoriteUnit(member.no))
                    ? 1f : 0f;
            }
        }
        else
        {
            ClearCharaType();

            // Cardの未所持
            level = -1;

            if (favoriteIcon)
            {
                favoriteIcon.alpha = 0f;
            }
        }
    }

    /// <summary>
    /// The z value is applied only when it is zero or negative; the default 1 leaves the sprite
    /// position alone.
    /// </summary>
    public void SetNew(bool isNew, float z = 1f)
    {
        // Returns early when there is no new marker, so this call and EjectIcon do nothing to it
        // then.
        if (newSprite == null)
        {
            return;
        }

        newSprite.gameObject.SetActive(isNew);

        if (z <= 0f)
        {
            var pos = newSprite.transform.localPosition;
            newSprite.transform.localPosition = new Vector3(pos.x, pos.y, z);
        }
    }

    /// <summary>
    /// アイコン設定を外す
    /// </summary>
    public void HideIcon()
    {
        ClearCharaType();

        EjectIcon();
    }

    /// <summary>
    /// アイコン設定を外す
    /// </summary>
    public void EjectIcon()
    {
        // Puts the background back and hides the new and favourite marks, but keeps the character
        // type; HideIcon clears that first.
        ShowBg();
        SetNew(false);
        SetFavorite(false);
    }

    public void Unknown()
    {
        // Shows a placeholder icon: type 0 art, both type sprites hidden and the lowest rarity
        // sprite.
        SetCharaType(false, 0);

        EjectIcon();

        iconTypeSprite1.alpha = iconTypeSprite2.alpha = 0f;

        iconBgSprite.spriteName = GetIconBGSpriteName(0);
        iconFrameSprite.spriteName = GetIconFrameSpriteName(0);
        iconRareSprite.spriteName = "IconRare0";
    }

    protected override void OnStart()
    {
        // Clears the info label before the base start logic runs.
        info = string.Empty;
        base.OnStart();
    }

    /// <summary>
    /// Must run before OnHideIcon, which does nothing while frameMeshRenderer is still null.
    /// </summary>
    public void DelayInit()
    {
        if (iconFrameSprite != null)
        {
            frameMeshRenderer = iconFrameSprite.gameObject.GetComponent<MeshRenderer>();
        }
    }

    public void OnHideIcon()
    {
        if (frameMeshRenderer != null)
        {
            frameMeshRenderer.enabled = false;
        }
    }

    public void SetIconColor(bool enable)
    {
        // Disabled icons get a 0.6 grey tint on each part; enabled icons get white, which leaves
        // sprite colours as they are.
        Color color = new Color(0.6f, 0.6f, 0.6f);
        Color desColor = (!enable) ? color : Color.white;
        iconTexture.color = desColor;
        iconRareSprite.color = desColor;
        iconFrameSprite.color = desColor;
        iconTypeSprite1.color = desColor;
        iconTypeSprite2.color = desColor;
        if (iconSubTypeSprite != null)
        {
            iconSubTypeSprite.color = desColor;
            // The sub-type sprite is hidden for icons that are not double characters, whichever
            // way enable is set.
            if (!IsDoubleCharacter)
            {
                iconSubTypeSprite.alpha = 0f;
            }
        }
    }
}
/// <summary>
/// Holds one bitmask per category; a set bit means that kind of mail is shown, and all bits set
/// means the category is not filtered.
/// </summary>
public class DataHomeMailFilter
{
    public static readonly int START_UNIT = 0;
    /// <summary>
    /// Bits 0–6 are units, 7–12 items and 13 the aura book, so each range starts where the last one
    /// ended.
    /// </summary>
    public static readonly int MAX_UNIT = START_UNIT + 7;

    public static readonly int START_ITEM = MAX_UNIT;
    public static readonly int MAX_ITEM = START_ITEM + 6;

    public static readonly int START_AURA_BOOK = MAX_ITEM;
    public static readonly int MAX_AURA_BOOK = START_AURA_BOOK + 1;

    public int BitUnit { get; set; }
    public int BitItem { get; set; }
    public int BitAuraBook { get; set; }

    public GlobalObject go
    {
        get { return GlobalObject.instance; }
    }

    public bool IsAnyFilter()
    {
        // True if any category has at least one kind of mail switched off.
        return IsFilterUnit() || IsFilterItem() || IsFilterAuraBook();
    }

    public bool IsFilterUnit()
    {
        return (BitUnit != BitUnitAll);
    }

    public bool IsFilterItem()
    {
        return (BitItem != BitItemAll);
    }

    public bool IsFilterAuraBook()
    {
        return (BitAuraBook != BitAuraBookAll);
    }

    public void SelectAll()
    {
        BitUnit = BitUnitAll;
        BitItem = BitItemAll;
        BitAuraBook = BitAuraBookAll;
    }

    public void ClearAll()
    {
        BitUnit = 0;
        BitItem = 0;
        BitAuraBook = 0;
    }

    /// <summary>
    /// Clears every mask, then sets again the bits of the given icons; HomeMailFilter passes its
    /// inactive icons, so bits with no visible button stay set and those mails stay shown.
    /// </summary>
    public void ClearAll(List<HomeMailFilterUnitIcon> units, List<HomeMailFilterItemIcon> items, List<HomeMailFilterAuraBookIcon> books)
    {
        ClearAll();
        for (int i = 0; i < units.Count; ++i)
        {
            HomeMailFilterUnitIcon unit = units[i];
            BitUnit |= unit.GetBit();
        }
        for (int i = 0; i < items.Count; ++i)
        {
            HomeMailFilterItemIcon item = items[i];
            BitItem |= item.GetBit();
        }
        for (int i = 0; i < books.Count; ++i)
        {
            HomeMailFilterAuraBookIcon book = books[i];
            BitAuraBook |= book.GetBit();
        }
    }

    public void ClearBitUnit()
    {
        BitUnit = 0;
    }

    public void ClearBitItem()
    {
        BitItem = 0;
    }

    public void ClearBitAuraBook()
    {
        BitAuraBook = 0;
    }

    public void SetBitUnit(int type)
    {
        // Masking with 31 keeps the shift between 0 and 31, so an out-of-range type wraps around,
        // for example 33 becomes bit 1.
        int bit = (1 << (type & 31));
        BitUnit |= bit;
    }

    public void SetBitItem(int type)
    {
        int bit = (1 << (type & 31));
        BitItem |= bit;
    }

    public void SetBitAuraBook(int type)
    {
        int bit = (1 << (type & 31));
        BitAuraBook |= bit;
    }

    /// <summary>
    /// Recomputed on each read: bits 0–6 give 127.
    /// </summary>
    int BitUnitAll
    {
        get
        {
            int ret = 0;
            for (int i = START_UNIT; i < MAX_UNIT; ++i)
            {
                ret |= (1 << (i & 31));
            }
            return ret;
        }
    }

    /// <summary>
    /// Bits 7–12 give 128+256+512+1024+2048+4096 = 8064.
    /// </summary>
    int BitItemAll
    {
        get
        {
            int ret = 0;
            for (int i = START_ITEM; i < MAX_ITEM; ++i)
            {
                ret |= (1 << (i & 31));
            }
            return ret;
        }
    }

    /// <summary>
    /// The single bit 13, which is 8192.
    /// </summary>
    int BitAuraBookAll
    {
        get
        {
            int ret = 0;
            for (int i = START_AURA_BOOK; i < MAX_AURA_BOOK; ++i)
            {
                ret |= (1 << (i & 31));
            }
            return ret;
        }
    }

    public int GetFilterBit()
    {
        return BitUnit | BitItem | BitAuraBook;
    }

    #region Unit
    public List<ResMails> FilterUnit(List<ResMails> list)
    {
        // Mails outside the unit range always pass; unit mails pass only when IsFilterToUnit
        // accepts them. The item and aura-book filters below follow the same pattern.
        return list.FindAll(mail => (IsMailToUnit(mail) && IsFilterToUnit(mail)) || !IsMailToUnit(mail));
    }

    public bool IsFilterToUnit(ResMails mail)
    {
        if (!IsMailToUnit(mail))
        {
            return false;
        }

        Unit unit = go.GetUnit(mail.bonusId);
        int bit = GetUnitBit(unit);

        // Every bit in the unit's mask must be selected; an evo material needs both 4 and 8.
        return ((BitUnit & bit) == bit);
    }

    int GetUnitBit(Unit unit)
    {
        // Checks run in order and the first match wins, so a unit that can battle counts as bit 1
        // even if it is also a material; a unit matching none also gives 1.
        if (unit.CanBattle)
        {
            return 1;
        }
        else if (unit.IsStrMaterial)
        {
            return 2;
        }
        else if (unit.IsEvoMaterial || unit.IsEvo2Material)
        {
            return 4 | 8;
        }
        else if (unit.IsAbilityUpMaterial)
        {
            return 16;
        }
        else if (unit.IsSkillUpMaterial)
        {
            return 32;
        }
        else if (unit.IsParamUpMaterial)
        {
            return 64;
        }

        return 1;
    }

    public bool IsMailToUnit(ResMails mail)
    {
        // Unit mails have bonusId from 1 to 4999; 0 and negative values are in no category.
        return (mail.bonusId > 0 && mail.bonusId < 5000);
    }
    #endregion //Unit

    #region Item
    public List<ResMails> FilterItem(List<ResMails> list)
    {
        return list.FindAll(mail => (IsMailToItem(mail) && IsFilterToItem(mail)) || !IsMailToItem(mail));
    }

    bool IsFilterToItem(ResMails mail)
    {
        if (!IsMailToItem(mail))
        {
            return false;
        }

        // Item ids are stored with an offset of 10000, so bonusId 10002 means item 2.
        int bit = GetItemBit(mail.bonusId - 10000);

        return ((BitItem & bit) == bit);
    }

    int GetItemBit(int itemId)
    {
        // Ids 10 and up, and unlisted ids below, need all of 8064, so they show only when all six
        // item kinds are selected.
        if (itemId >= 10)
        {
            return BitItemAll;
        }

        var bonus = (HomeCRL.BonusId)itemId;
        switch (bonus)
        {
            case HomeCRL.BonusId.Jewel:
                return 128;
            case HomeCRL.BonusId.Jenny:
                return 256;
            case HomeCRL.BonusId.Fp:
                return 512;
            case HomeCRL.BonusId.NorGem:
            case HomeCRL.BonusId.RareGem:
            case HomeCRL.BonusId.SpGem:
                // All three gem kinds share the mask 7168, so hiding any one gem button hides
                // every gem mail.
                return 1024 | 2048 | 4096;
            default:
                return BitItemAll;
        }
    }

    public bool IsMailToItem(ResMails mail)
    {
        // Items cover 10000 to 19999; ids from 5000 to 9999 and exactly 20000 belong to no
        // category and always pass every filter.
        return (mail.bonusId >= 10000 && mail.bonusId < 20000);
    }
    #endregion //Item

    #region AuraBook

    public List<ResMails> FilterAuraBook(List<ResMails> list)
    {
        return list.FindAll(mail => (IsMailToAuraBook(mail) && IsFilterToAuraBook(mail)) || !IsMailToAuraBook(mail));
    }

    bool IsFilterToAuraBook(ResMails mail)
    {
        if (!IsMailToAuraBook(mail))
        {
            return false;
        }

        int bit = GetAuraBookBit(mail.bonusId);

        return ((BitAuraBook & bit) == bit);
    }

    int GetAuraBookBit(int bookId)
    {
        // Every aura book maps to bit 13, whatever its id.
        return 8192;
    }

    public bool IsMailToAuraBook(ResMails mail)
    {
        return (mail.bonusId > 20000);
    }

    #endregion //BonusAuraBook

    public DataHomeMailFilter Clone()
    {
        // Shallow copy; all fields are ints, so the copy's masks can change without touching the
        // original.
        return (DataHomeMailFilter)this.MemberwiseClone();
    }
}
public class HomeMailFilter : MonoBehaviour
{
    [SerializeField]
    public Tween filterDialog = null;
    [SerializeField]
    public UILabel filterDialogTitleLabel = null;
    [SerializeField]
    public UILabel filterDialogOkButtonLabel = null;
    [SerializeField]
    public UILabel filterDialogAllFilterOnButtonLabel = null;
    [SerializeField]
    public UILabel filterDialogAllFilterOffButtonLabel = null;

    [SerializeField]
    public UILabel filterButtonLabel = null;

    [SerializeField]
    public UISprite filterButtonBG = null;
    [SerializeField]
    public BoxCollider filterButtonCollider = null;

    /// <summary> フィルター中のみ付けるアニメ </summary>
    [SerializeField]
    public TweenColor filterButtonTextColorAnim;


    public List<HomeMailFilterUnitIcon> unitIcons = new List<HomeMailFilterUnitIcon>();
    public List<HomeMailFilterItemIcon> itemIcons = new List<HomeMailFilterItemIcon>();
    public List<HomeMailFilterAuraBookIcon> auraBookIcons = new List<HomeMailFilterAuraBookIcon>();

    HomeManager hm;
    GlobalObject go;

    DataHomeMailFilter current;

    List<HomeMailFilterUnitIcon> disableUnitIcons = new List<HomeMailFilterUnitIcon>();
    List<HomeMailFilterItemIcon> disableItemIcons = new List<HomeMailFilterItemIcon>();
    List<HomeMailFilterAuraBookIcon> disableAuraBookIcons = new List<HomeMailFilterAuraBookIcon>();

    bool isMask = false;

    /// <summary>
    /// Init runs first so hm and go are set before the labels are read.
    /// </summary>
    void Start()
    {
        Init();

        filterDialogTitleLabel.text = go.homeStringList.GetString(HomeMailViewerEnum.FilterDialog_TitleLabel);
        filterDialogOkButtonLabel.text = go.homeStringList.GetString(HomeMailViewerEnum.FilterDialog_EnterButton);
        filterDialogAllFilterOnButtonLabel.text = go.homeStringList.GetString(HomeMailViewerEnum.FilterDialog_AllFilterOnButton);
        filterDialogAllFilterOffButtonLabel.text = go.homeStringList.GetString(HomeMailViewerEnum.FilterDialog_AllFilterOffButton);


        // Icons inactive in the scene at start are remembered, so OnPressFilterClearAll can keep
        // their bits set.
        disableUnitIcons.Clear();
        for (int i = 0; i < unitIcons.Count; ++i)
        {
            var unit = unitIcons[i];
            if (unit.gameObject.activeSelf)
            {
                continue;
            }
            disableUnitIcons.Add(unit);
        }
        disableItemIcons.Clear();
        for (int i = 0; i < itemIcons.Count; ++i)
        {
            var item = itemIcons[i];
            if (item.gameObject.activeSelf)
            {
                continue;
            }
            disableItemIcons.Add(item);
        }
        disableAuraBookIcons.Clear();
        for (int i = 0; i < auraBookIcons.Count; ++i)
        {
            var book = auraBookIcons[i];
            if (book.gameObject.activeSelf)
            {
                continue;
            }
            disableAuraBookIcons.Add(book);
        }
    }

    public void StartPageInit()
    {
        UpdateFilterAnim();
    }

    void Update()
    {
    }

    public void OnPressOpenDialog()
    {
        // Ignores the press while the mail viewer's warning dialog is open or the dialog tween is
        // still running.
        if (hm.pageMailViewer.IsOpenAllGetWarningDialog) return;
        if (filterDialog.IsActive)
        {
            return;
        }

        bool isOn = filterDialog.isOn;

        if (isOn)
        {
            OnPressBack();
        }
        else
        {
            OpenDialog();
            // Starts from a fresh copy of the committed filter on each open, so changes from a
            // dialog closed without Enter are dropped.
            current = go.homeMailFilter.Clone();
            UpdateMaskFilterButton();
        }
    }

    void UpdateMaskFilterButton()
    {
        for (int i = 0; i < unitIcons.Count; ++i)
        {
            UpdateMaskFilterButton(unitIcons[i], MailFilter.BitUnit);
        }
        for (int i = 0; i < itemIcons.Count; ++i)
        {
            UpdateMaskFilterButton(itemIcons[i], MailFilter.BitItem);
        }
        for (int i = 0; i < auraBookIcons.Count; ++i)
        {
            UpdateMaskFilterButton(auraBookIcons[i], MailFilter.BitAuraBook);
        }

        UpdateFilterDialogOpenButton();
    }

    /// <summary>
    /// An icon looks selected only when all of its bits are in the mask.
    /// </summary>
    void UpdateMaskFilterButton(HomeMailFilterIconBase filter, int mask)
    {
        int filterBit = filter.GetBit();
        if ((mask & filterBit) == filterBit)
        {
            filter.Select();
        }
        else
        {
            filter.UnSelect();
        }
    }

    void UpdateFilterDialogOpenButton()
    {
        bool isAnyFilter = MailFilter.IsAnyFilter();

        UpdateFilterOpenButton();

        bool anim = filterButtonTextColorAnim.enabled;
        if (isAnyFilter == anim) return;
    }

    public void OnPressUnitFilterButton(GameObject obj)
    {
        HomeMailFilterUnitIcon sele = obj.GetComponent<HomeMailFilterUnitIcon>();
        int filterBit = sele.GetBit();
        // All of the icon's bits are set at this point, so XOR clears exactly those bits.
        if ((MailFilter.BitUnit & filterBit) == filterBit)
        {
            MailFilter.BitUnit ^= filterBit;
            sele.UnSelect();
        }
        else
        {
            // Changes only the working copy; the mail list uses it after OnPressEnter.
            MailFilter.BitUnit |= filterBit;
            sele.Select();
        }
    }

    public void OnPressItemFilterButton(GameObject obj)
    {
        HomeMailFilterItemIcon sele = obj.GetComponent<HomeMailFilterItemIcon>();
        int filterBit = sele.GetBit();
        if ((MailFilter.BitItem & filterBit) == filterBit)
        {
            MailFilter.BitItem ^= filterBit;
            sele.UnSelect();
        }
        else
        {
            MailFilter.BitItem |= filterBit;
            sele.Select();
        }
    }

    public void OnPressAuraBookFilterButton(GameObject obj)
    {
        HomeMailFilterAuraBookIcon sele = obj.GetComponent<HomeMailFilterAuraBookIcon>();
        int filterBit = sele.GetBit();
        if ((MailFilter.BitAuraBook & filterBit) == filterBit)
        {
            MailFilter.BitAuraBook ^= filterBit;
            sele.UnSelect();
        }
        else
        {
            MailFilter.BitAuraBook |= filterBit;
            sele.Select();
        }
    }

    public void OnPressFilterSelectAll()
    {
        MailFilter.SelectAll();
        UpdateMaskFilterButton();
    }

    public void OnPressFilterClearAll()
    {
        // Clears the working copy, keeping the bits of inactive icons as described in
        // DataHomeMailFilter.ClearAll.
        MailFilter.ClearAll(disableUnitIcons, disableItemIcons, disableAuraBookIcons);
        UpdateMaskFilterButton();
    }

    public void OnPressEnter()
    {
        // Stores a clone, so edits made during a later opening do not reach the committed filter
        // before Enter.
        go.homeMailFilter = current.Clone();
        hm.pageMailViewer.UpdateFilter();
        UpdateFilterDialogOpenButton();
        UpdateFilterAnim();
        CloseDialog();
    }

    public void UpdateFilterAnim()
    {
        // current stays null until Init has run, so this call does nothing before then.
        if (MailFilter != null)
        {
            bool isAnyFilter = MailFilter.IsAnyFilter();

            // オンの時は加算するので最初に戻しておく
            filterButtonTextColorAnim.ResetStart();
            filterButtonTextColorAnim.Reset();

            // ONの時はアニメーションさせる
            if (isAnyFilter)
            {
                filterButtonTextColorAnim.Play(true);
            }

            // With no filter active the tween is disabled after the reset, so the label rests at
            // its start colour.
            filterButtonTextColorAnim.enabled = isAnyFilter;
        }
    }

    public void Init()
    {
        hm = CYSAREX.Singleton<HomeManager>.Instance;
        go = GlobalObject.instance;

        // When the mail filter is turned off the whole object is deactivated and the rest of the
        // setup is skipped.
        gameObject.SetActive(IsExistFilter());

        if (!IsExistFilter()) return;

        filterDialog.isOn = false;

        // Runs when the open tween ends, giving input back to the home screen.
        filterDialog.callWhenTweenIn = () =>
        {
            hm.isEvent = false;
        };

        // Runs when the close tween ends: tabs, the back button and the get-all button are turned
        // on again, then the dialog and the blocking collider are turned off.
        filterDialog.callWhenTweenOut = () =>
        {
            hm.isEvent = false;
            hm.isTabEnableInMailFilter = true;
            hm.UpdateBackButtonEnable();
            hm.pageMailViewer.UpdateAllGetButton(true);

            filterDialog.gameObject.SetActive(false);

            hm.dialogCollider.enabled = false;
        };
        current = go.homeMailFilter.Clone();
        UpdateMaskFilterButton();

        // エレメントのプログラム初期設定
        InitFilterButtons();
    }

    /// <summary>
    /// フィルターボタンの初期設定
    /// </summary>
    private void InitFilterButtons()
    {
        for (int i = 0; i < unitIcons.Count; i++)
        {
            unitIcons[i].Initialize();
        }

        for (int i = 0; i < itemIcons.Count; i++)
        {
            itemIcons[i].Initialize();
        }

        for (int i = 0; i < auraBookIcons.Count; i++)
        {
            auraBookIcons[i].Initialize();
        }
    }

    bool IsExistFilter()
    {
        return go.IsEnabledMailFilter;
    }

    DataHomeMailFilter MailFilter { get { return current; } }

    public void OpenDialog()
    {
        // Does nothing when the dialog is already open or a tween is running.
        if (filterDialog.isOn)
        {
            return;
        }

        if (filterDialog.IsActive)
        {
            return;
        }

        filterDialog.gameObject.SetActive(true);
        hm.dialogCollider.enabled = true;
        // isOn is presumed to start the tween-in; hm.isEvent stays true until callWhenTweenIn
        // clears it.
        filterDialog.isOn = true;
        hm.isEvent = true;
        hm.isTabEnableInMailFilter = false;
        hm.pageMailViewer.UpdateAllGetButton(false);
        hm.UpdateBackButtonEnable();
    }

    public void CloseDialog()
    {
        if (!filterDialog.isOn)
        {
            return;
        }

        if (filterDialog.IsActive)
        {
            return;
        }

        // The tween-out callback later clears hm.isEvent and restores the buttons.
        filterDialog.isOn = false;
        hm.isEvent = true;
    }

    public void OnPressBack()
    {
        CloseDialog();
    }

    void UpdateFilterOpenButton()
    {
        // Reads the committed global filter, not the working copy, so the label only changes after
        // Enter.
        filterButtonLabel.text = go.homeMailFilter.IsAnyFilter() ? go.homeStringList.GetString(HomeMailViewerEnum.FilterButton_FilterOn) : go.homeStringList.GetString(HomeMailViewerEnum.FilterButton_FilterOff);
    }

    public bool IsOpen { get { return filterDialog.isOn; } }
    public bool IsMask { get { return isMask; } }

    /// <summary>
    /// A masked button is greyed out and its collider turned off, so it cannot be pressed.
    /// </summary>
    public void SetMask(bool _isMask)
    {
        isMask = _isMask;
        UpdateFilterButton();
    }

    void UpdateFilterButton()
    {
        filterButtonBG.color = IsMask ? Color.gray : Color.white;
        filterButtonCollider.enabled = !IsMask;
    }
}
public class HomeMailFilterAuraBookIcon : HomeMailFilterIconBase
{
    public enum AuraBookFilterType
    {
        AuraBook = 0,
    }

    [SerializeField]
    AuraBookFilterType filterType;

    protected override void OnInitialize()
    {
        // Passes this icon's bit value to GetFilterName as the type to label the button with.
        m_ButtonText.text = GetFilterName(GetBit());
    }

    protected override int OnGetBit()
    {
        // Every path gives 8192, either from the case or from the fallback when no case matches.
        int bit = 0;
        switch (filterType)
        {
            case AuraBookFilterType.AuraBook:
                bit = 8192;
                break;
            default:
                break;
        }
        if (bit == 0)
        {
            bit = 8192;
        }
        return bit;
    }
}
public abstract class HomeMailFilterIconBase : HomeSortFilter
{
    [SerializeField]
    protected UISprite m_iconSprite;

    protected string GetFilterName(int type)
    {
        var go = GlobalObject.instance;
        // Types with no matching case give an empty string.
        var filterType = (HomeMailFilterType.FilterParamType)type;
        string ret = string.Empty;
        switch (filterType)
        {
            case HomeMailFilterType.FilterParamType.Unit:
                ret = go.homeStringList.GetString(HomeMailViewerEnum.FilterIcon_Unit);
                break;
            case HomeMailFilterType.FilterParamType.PowerUp:
                ret = go.homeStringList.GetString(HomeMailViewerEnum.FilterIcon_PowerUp);
                break;
            case HomeMailFilterType.FilterParamType.Evo:
                ret = go.homeStringList.GetString(HomeMailViewerEnum.FilterIcon_Evo);
                break;
            case HomeMailFilterType.FilterParamType.Ability:
                ret = go.homeStringList.GetString(HomeMailViewerEnum.FilterIcon_Ability);
                break;
            case HomeMailFilterType.FilterParamType.Skill:
                ret = go.homeStringList.GetString(HomeMailViewerEnum.FilterIcon_Skill);
                break;
            case HomeMailFilterType.FilterParamType.Boost:
                ret = go.homeStringList.GetString(HomeMailViewerEnum.FilterIcon_Boost);
                break;
            case HomeMailFilterType.FilterParamType.Jewel:
                ret = go.homeStringList.GetString(HomeMailViewerEnum.FilterIcon_Jewel);
                break;
            case HomeMailFilterType.FilterParamType.Jenny:
                ret = go.homeStringList.GetString(HomeMailViewerEnum.FilterIcon_Jenny);
                break;
            case HomeMailFilterType.FilterParamType.Fp:
                ret = go.homeStringList.GetString(HomeMailViewerEnum.FilterIcon_Fp);
                break;
            case HomeMailFilterType.FilterParamType.BiscuitGem:
                ret = go.homeStringList.GetString(HomeMailViewerEnum.FilterIcon_BiscuitGem);
                break;
            case HomeMailFilterType.FilterParamType.AuraBook:
                ret = go.homeStringList.GetString(HomeMailViewerEnum.FilterIcon_AuraBook);
                break;
            default:
                break;
        }
        return ret;
    }

    /// <summary>
    /// 選択状態時の見た目にする
    /// </summary>
    public override void Select()
    {
        // Both sprites are optional; each is recoloured only if assigned. White marks selected,
        // grey marks not selected.
        if (m_Bg)
        {
            m_Bg.color = Color.white;
        }
        if (m_iconSprite)
        {
            m_iconSprite.color = Color.white;
        }
    }

    /// <summary>
    /// 非選択状態時の見た目にする
    /// </summary>
    public override void UnSelect()
    {
        if (m_Bg)
        {
            m_Bg.color = Color.gray;
        }
        if (m_iconSprite)
        {
            m_iconSprite.color = Color.gray;
        }
    }

    /// <summary>
    /// Template methods: subclasses supply the label and bit through OnInitialize and OnGetBit.
    /// </summary>
    public void Initialize()
    {
        OnInitialize();
    }

    public int GetBit()
    {
        return OnGetBit();
    }

    protected abstract void OnInitialize();
    protected abstract int OnGetBit();
}
