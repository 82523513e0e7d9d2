/*
 * Holds the home scene's shared state in one Singleton<HomeManager> component: serialized
 * references to page roots, scroll panels, labels, tweens, prefabs and data objects, plus private
 * page controller fields and the selection, gacha, mix and mission values the home screens keep
 * between calls. The methods here are small helpers. A bit-flag set records which connection waits
 * are pending. A wrapper toggles a GameObject only when its state really changes. Button handlers
 * either switch to the "Main" scene or hand a request to StartConnecting. A press/release pair
 * shows the total-EXP popup beside the finger. One tab flag, isTabEnabled, is reached through
 * three alias properties, so the arena, treasure and mail filter screens all read and write the
 * same value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using CYSAREX;
using static AppNet;
using LorriRix;
using LorriRix.Mission;
using static HomeCRL;
using TreasureHunter;

public partial class HomeManager : Singleton<HomeManager>
{
    // 各種定数
    const int SELECTION_DECK_NUM = 6;
    const int WAIT_DECK_NUM = 12;
    const int maxDeleteCount = 20;
    const int maxSozaiCount = 5;
    
    /// <summary>
    /// As a public const, 105 is copied into each reading call site at compile time rather than
    /// looked up at runtime, so callers built against an older value keep that old value until they
    /// are recompiled.
    /// </summary>
    public const int MENU_BUTTON_SPACE = 105;

    public HomeManager.PageArenaLoading pageArenaLoading;	//! 闘技場ロードページ.

    public GameObject firstClearPrefab;
    public GameObject hunterRankUpPrefab;
    public UIAnchor homeAnchor;
    public GameObject normalHeadPanel;	//!表示物. HomeManagerからも参照されているのでpublicに
    public BattleHeadPanel battleHeadPanel;
    public TelopManager telopManager;
    public HomeBackButton backButton;
    public HomeSortPanel sortPanel;
    public HomeAbilityDetailWindow abilityWindow;
    public HomeLimitedAuraDetail limitedWindow;

    /// <summary>
    /// Like the other public fields of this component, these Transforms are serialized by Unity, so
    /// their values can be wired in the editor on the scene or prefab. They stay null if left empty
    /// there.
    /// </summary>
    public Transform bgRoot;
    public Transform headerRoot;
    public Transform footerRoot;
    public Transform homeRoot;
    public Transform errorDungeonRoot;
    public Transform stageRoot;
    public Transform rankUpRoot;
    public Transform unitRoot;
    public Transform editDeckRoot;
    public Transform viewUnitRoot;
    public Transform viewUnitMultiSelectorRoot;
    public Transform viewUnitTreasureHunterSelectorRegularRoot;
    public Transform viewUnitTreasureHunterSelectorReserveRoot;
    public Transform editAuraBookRoot;
    public Transform viewAuraBookRoot;
    public Transform auraBookDetailRoot;
    public Transform auraBookSellTradeRoot;
    public Transform unitDetailRoot;
    public Transform confirmUnitRoot;
    public Transform confirmSellRoot;
    public Transform warningRoot;
    public Transform errorRoot;
    public Transform editStrMixRoot;
    public Transform editEvoMixRoot;
    public Transform strMixUnitDetailRoot;
    public Transform eventMixRoot;
    public Transform resultStrMixRoot;
    public Transform resultEvoMixRoot;
    public Transform shopRoot;
    public Transform shopConfirmAgeRoot;
    public Transform gemShopRoot;
    public Transform gemBonusDialogRoot;
    public Transform shopDialogRoot;
    public Transform staminaShopRoot;
    public Transform unitSlotShopRoot;
    public Transform friendSlotShopRoot;
    public Transform auraBookSlotShopRoot;
    public Transform arenaTicketShopRoot;
    public Transform biscuitGemShopRoot;
    public Transform biscuitGemShopSetNumRoot;
    public Transform gachaRoot;
    public Transform confirmGachaRoot;
    public Transform eventGachaRoot;
    public Transform resultGachaRoot;
    public Transform friendRoot;
    public Transform friendListRoot;
    public Transform friendDetailRoot;
    public Transform friendSearchIdRoot;
    public Transform friendConfirmRoot;
    public Transform friendDialogRoot;
    public Transform systemMailRoot;
    public Transform systemMailDetailRoot;
    public Transform genericDialogRoot;
    public Transform genericConfirmDialogRoot;
    public Transform deckCostOverRoot;
    public Transform unitOverRoot;
    public Transform auraBookOverRoot;
    public Transform etcRoot;
    public Transform newsRoot;
    public Transform helpRoot;
    public Transform serialRoot;
    public Transform bookRoot;
    public Transform transferRoot;
    public Transform userRenameRoot;
    public Transform optionRoot;
    public Transform viewTextRoot;
    public Transform possessJewelDialogRoot;
    public Transform loginCountViewerRoot;
    public Transform hunterReportRoot;
    public Transform dailyUpdateRoot;
    public AndroidDialog androidDialog;

    public Transform shopScroll;
    public Transform biscuitGemShopScroll;
    public Transform etcScroll;
    public Transform helpScroll;
    public Transform serialScroll;
    public Transform hunterReportScroll;

    public ScrollPanel arenaRankingScrollPanel;
    public ScrollPanel arenaRecordScrollPanel;
    public ScrollPanel arenaRewardScrollPanel;
    public ScrollPanel arenaRewardRankingScrollPanel;
    public ScrollPanel arenaSubjectScrollPanel;
    public ScrollPanel hunterMissionScrollPanel;
    public ScrollPanel hunterMissionBannerPanel;
    public ScrollPanel hunterMissionMapRewardPanel;
    public ScrollPanel hunterMissionMapRewardItemPanel;
    public ScrollPanel hunterMissionAchieveRewardPanel;
    public ScrollPanel hunterMissionAchieveRewardItemPanel;
    public ScrollPanel viewUnitFullScrollPanel;
    public ScrollPanel viewUnitGroundScrollPanel;
    public ScrollPanel viewUnitIconScrollPanel;
    public ScrollPanel viewUnitImageScrollPanel;
    public ScrollPanel viewAuraBookGroundScrollPanel;
    public ScrollPanel viewAuraBookIconScrollPanel;
    public ScrollPanel viewAuraBookImageScrollPanel;
    public ScrollPanel friendListScrollPanel;
    public ScrollPanel viewTextScrollPanel;
    public ScrollPanel newsScrollPanel;
    public ScrollPanel mailScrollPanel;
    public ScrollPanel biscuitGemShopScrollPanel;
    public ScrollPanel treasureHunterReservePanel;
    public ScrollPanel hunterReportScrollPanel;
    public ScrollPanel dailySubjectScrollPanel;
    public Transform dailySubjectObjectRoot;
    
    public BoxCollider upperScrollCollider;
    public BoxCollider lowerScrollCollider;
    public ScrollBar scrollBar;

    public UISprite fadeSprite;

    public Transform rewardObjectRoot;
    public Transform rankingObjectRoot;
    public Transform subjectObjectRoot;

    public UILabel nameLabel;
    public UILabel rankLabel;
    public UILabel staminaTimeLabel;
    public UILabel staminaValueLabel;
    public UILabel staminaAtoLabel;
    public UILabel gemLabel;
    public UILabel moneyLabel;
    public HBar expHBar;
    public HBar staminaHBar;
    public HBar overStaminaHBar;
    public TweenAlpha overStaminaHBarAlpha;
    public Tween totalExpTween;
    public UILabel totalExpLabel;
    public NoticeIcon[] tabNoticeIcons;
    public Telop telop;

    public FlickBase flickView;
    /// <summary>
    /// flickInertia and longPressTime are public serialized floats. A value saved in the scene
    /// replaces the 12 and 0.8 written here, so changing the initializer alone may not change the
    /// running behavior.
    /// </summary>
    public float flickInertia = 12;

    /// <summary>
    /// NonSerialized stops Unity from saving or restoring this public list. It therefore always
    /// starts as the empty list made by the initializer each time the component is created, never
    /// as a saved copy.
    /// </summary>
    [System.NonSerialized]
    public List<Home.PageBase> pages = new List<Home.PageBase>();
    /// <summary>
    /// Plain backing field with a pass-through property. The wrapper adds no checks, so any caller
    /// with access can replace the view, including with null.
    /// </summary>
    private ScrollView _scrollView;
    public ScrollView scrollView
    {
        get { return _scrollView; }
        set { _scrollView = value; }
    }

    bool m_sortButtonCanceller;

    /// <summary>
    /// Bit flags of pending connection waits, combined by the Set, Reset and Is methods below. The
    /// default value 0 means no wait is pending.
    /// </summary>
    private HomeManager.ConnectWaitStatus connectWaitStatus;

    string touchMode = string.Empty;
    bool isFlick = true;
    public float longPressTime = 0.8f;
    TransitMode _previousTransitMode;
    TransitMode backTransitMode;

    public TransitMode previousTransitMode
    {
        get { return _previousTransitMode; }
        set { _previousTransitMode = value; }
    }

	private TransitMode _transitModeBeforeViewUnit;
    public TransitMode TransitModeBeforeViewUnit
    {
        get { return _transitModeBeforeViewUnit; }
        set { _transitModeBeforeViewUnit = value; }
    }

    /// <summary>
    /// isReady can be read from anywhere but is set only from inside HomeManager. mIsReady starts
    /// false, so the manager reports not ready until its own code sets it.
    /// </summary>
    bool mIsReady;

    public bool isReady
    {
        get { return mIsReady; }
        private set { mIsReady = value; }
    }

    int _modeFrame;

    public int modeFrame
    {
        get { return _modeFrame; }
        set { _modeFrame = value; }
    }

    public string bgmName;
    public HomeFooter footer;
    public BoxCollider frontCollider;
    public BoxCollider dialogCollider;   //!ダイアログを出した時に上書き出来ないようにするコライダ.
    public GameObject attackerPrefab;
    public GameObject sUnitPrefab;
    public GameObject unitEditDeckIcon;
    public GameObject unitEditDeckIconIcon;
    public GameObject unitEditDeckIconGround;
    public GameObject unitNewPrefab;
    public GameObject auraBookEditDeckIcon;
    public GameObject auraBookEditDeckIconIcon;
    public GameObject auraBookEditDeckIconGround;
    int transitFrame;

    private Vector3 _startMousePosition;
    /// <summary>
    /// Readable by other code but writable only inside HomeManager, so the recorded touch start
    /// cannot be moved from outside.
    /// </summary>
    public Vector3 startMousePosition
    {
        get { return _startMousePosition; }
        private set { _startMousePosition = value; }
    }
    private Vector3 lastMousePosition;
    Vector2 inertia;
    private float touchTime;
    bool isFullScreen;

    public float targetFade;
    public float fade;

    /// <summary>
    /// The setter is private, yet isTabEnabledInArena, isTabEnabledInTreasure and
    /// isTabEnableInMailFilter all expose it with public setters. Outside code can therefore still
    /// change it through any of them.
    /// </summary>
    public bool isTabEnabled { get; private set; }

    private bool _isConnecting;
	public bool isConnecting
    {
        get { return _isConnecting; }
        set { _isConnecting = value; }
    }

    private bool _isEvent;
    public bool isEvent
    {
        get { return _isEvent; }
        set { _isEvent = value; }
    }
    /// <summary>
    /// Always returns 0 and has no backing field, so every read gives the same value whatever else
    /// has changed.
    /// </summary>
    private int headquarterId
    {
        get
        {
            return 0;
        }
    }

    /// <summary>
    /// Only HomeManager can assign go. OnPressToGame calls through it, so it must be set before
    /// that handler runs.
    /// </summary>
    private GlobalObject _go;
    public GlobalObject go
    {
        get { return _go; }
        private set { _go = value; }
    }
    
    private ArenaApi _arenaApi;

    public ArenaApi arenaApi
    {
        get { return _arenaApi; }
        private set { _arenaApi = value; }
    }

    /// <summary>
    /// Unlike go and arenaApi, hma, hmhm and hmth have public setters, so other classes can attach
    /// or replace these arena, mission and treasure helpers.
    /// </summary>
    private HomeManagerArena _hma;
    public HomeManagerArena hma
    {
        get { return _hma; }
        set { _hma = value; }
    }

    /* ギルド対抗戦のタブを制御する */
    public bool isTabEnabledInArena
    {
        get { return isTabEnabled; }
        set { isTabEnabled = value; }
    }

    private HomeManagerHunterMission _hmhm;
    public HomeManagerHunterMission hmhm
    {
        get { return _hmhm; }
        set { _hmhm = value; }
    }

    private HomeManagerTreasureHunter _hmth;
    public HomeManagerTreasureHunter hmth
    {
        get { return _hmth; }
        set { _hmth = value; }
    }

    /// <summary>
    /// Another alias of isTabEnabled. Setting it for the treasure screen also changes what the
    /// arena and mail filter aliases return, so a screen that changes it affects the others until
    /// it is set again.
    /// </summary>
    public bool isTabEnabledInTreasure
    {
        get { return isTabEnabled; }
        set { isTabEnabled = value; }
    }

    public bool isTabEnableInMailFilter
    {
        get { return isTabEnabled; }
        set { isTabEnabled = value; }
    }

    /// <summary>
    /// Maps slot indices to partner slots in pairs: 0 and 2 point at each other, as do 1 and 3.
    /// Indices 4 and 5 map to -1, meaning they have no partner. An index of 6 or above throws
    /// IndexOutOfRangeException.
    /// </summary>
    static readonly int[] m_partnerIndex = new int[] { 2, 3, 0, 1, -1, -1 };
    static string DISABLE_URL_PATH = "disable";
    bool _isStoreDeck;
    int lastTeamIndex;
    /// <summary>
    /// lastDeck starts as an empty list rather than null, so it can be read or added to before any
    /// deck is stored.
    /// </summary>
    List<Deck> lastDeck = new List<Deck>();
    
    //編集対象のデッキ
    HomeCRL.DeckType _editDeckType;
    /// <summary>
    /// One EditDeckController per deck type. Reading a type that was never added through the
    /// indexer throws KeyNotFoundException, so lookups need a prior Add or a TryGetValue.
    /// </summary>
    Dictionary<HomeCRL.DeckType, EditDeckController> editDeckController = new Dictionary<HomeCRL.DeckType, EditDeckController>();

    /// <summary>
    /// Four BGM names. Index 0 and index 3 both give "quest", so those two indices play the same
    /// track.
    /// </summary>
    public static readonly string[] BgmList = {"quest", "arena", "special", "quest"};

    /// <summary>
    /// Empty override. This class does no work in the base class's awake hook and does not call the
    /// base version.
    /// </summary>
    protected override void OnAwake()
    {
    }

    /// <summary>
    /// Calls GameObject.SetActive only when the object's own flag differs from the requested one,
    /// so repeated calls with the same value do nothing. It compares activeSelf, not
    /// activeInHierarchy, so an object under an inactive parent still counts as active here. A null
    /// argument fails on the activeSelf read.
    /// </summary>
    public static void SetActive(GameObject go, bool active)
    {
        if (go.activeSelf != active)
        {
            go.SetActive(active);
        }
    }

    /// <summary>
    /// Sets the given flags with bitwise OR and leaves the others alone. If A is already set,
    /// passing B leaves A|B. Setting a flag twice has no further effect, so calls need no counting.
    /// </summary>
    public void SetConnectWaitStatus(ConnectWaitStatus connectStats)
    {
        connectWaitStatus |= connectStats;
    }

    /// <summary>
    /// Clears only the given flags by ANDing with their complement. With A|B set, passing A leaves
    /// B. Clearing a flag that is not set changes nothing, so a reset need not follow a matching
    /// set.
    /// </summary>
    public void ResetConnectWaitStatus(ConnectWaitStatus connectStats)
    {
        connectWaitStatus &= ~connectStats;
    }

    /// <summary>
    /// True when any one of the passed flags is set, not all of them. With only A set, asking about
    /// A|B gives true. Passing no flags (0) always gives false.
    /// </summary>
    public bool IsConnectWaitStatus(ConnectWaitStatus connectStats)
    {
        return (connectWaitStatus & connectStats) > 0;
    }

    /// <summary>
    /// True when at least one wait flag of any kind is set, checked through the enum's int value.
    /// It starts false because connectWaitStatus starts at 0.
    /// </summary>
    private bool IsAnyConnectWaitStatus()
    {
        return (int)connectWaitStatus > 0;
    }

    /// <summary>
    /// Switches to the "Main" scene through the GlobalObject held in go. The call fails if go was
    /// never assigned.
    /// </summary>
    void OnPressToGame()
    {
        go.RunSceneConnector("Main");
    }

    /// <summary>
    /// Starts as a new instance, so it is not null before anything else assigns it.
    /// </summary>
    NewCounts _newCounts = new NewCounts();

    /// <summary>
    /// Hands a ConnectTypeMails request to StartConnecting with the ReadToBackPage dialog flow.
    /// OnPressHunterReport below follows the same pattern and differs only in the request type it
    /// passes.
    /// </summary>
    void OnPressPresent()
    {
        StartConnecting(new ConnectTypeMails(), Home.DialogFlowData.ReadToBackPage);
    }

    void OnPressHunterReport()
    {
        StartConnecting(new ConnectTypeHunterReportGetList(), Home.DialogFlowData.ReadToBackPage);
    }

    /// <summary>
    /// Press and release form a pair: pressing shows the total-EXP popup beside the touch, and
    /// releasing hides it. No timer is involved, so the popup stays up for as long as the press
    /// lasts.
    /// </summary>
    void OnPressExpButton()
    {
        ShowExpButton(true);
    }

    void OnReleaseExpButton()
    {
        ShowExpButton(false);
    }

    //! 累計経験値の表示をタッチ位置の横に出す
    void ShowExpButton(bool isShow)
    {
        // Only the show path moves the popup. Hiding keeps the last X position and just turns the
        // tween off.
        if (isShow)
        {
            // The raw mouse position is converted with the VirtualResolution component on this
            // same GameObject and then flipped on Y. The checks below work in that space, taking
            // its width as 640 with the middle at 320.
            VirtualResolution resolution = GetComponent<VirtualResolution>();
            Vector3 touchPosition = Vector3Extensions.FlipY(resolution.GetMousePosition(Input.mousePosition));
            // Half of the popup's width as assumed here. Together with the clamps below, the
            // popup's center X always ends up between 150 and 490, so the whole popup fits within
            // the 640-wide space.
            float halfWidth = 150f;
            // A touch on the right half places the popup 250 units to the left of the finger,
            // clamped at 150. For example, x=500 gives 250, while x=350 gives 100, which is raised
            // to 150.
            if (touchPosition.x > 320f)
            {
                totalExpTween.WriteOrgPositionX(Mathf.Max(halfWidth, touchPosition.x - (halfWidth + 100f)));
            }
            else
            {
                // A touch on the left half (x up to and including 320) places it 250 units to the
                // right, clamped at 490. For example, x=100 gives 350, while x=300 gives 550,
                // which is lowered to 490.
                totalExpTween.WriteOrgPositionX(Mathf.Min(640f - halfWidth, touchPosition.x + (halfWidth + 100f)));
            }
        }
        // This runs in both the show and hide paths, so a release always hides the popup even if
        // no position was written.
        totalExpTween.isOn = isShow;
    }

    public Tutorial tutorial = new Tutorial();

    //!========================================================================================
    //デッキ編成制御情報
    public DataPageEditDeck dataPageEditDeck;
    PageEditDeck pageEditDeck;
    public Home.DataPageUnit dataUnit;

    int _editDeckSelectedIndex; //!< 選択例.
    int editDeckSelectedUnitId; //!< 選択ユニットのID.
    int editDeckSelectedCost;   //!< 選択時の消費コスト.
    int editDeckSelectedNeighborCost;	//!< 選択下への移動時の消費コスト.
    public DeckWindowNew deckWindowNew;
    public DeckWindowNew treasureDeckWindow;

    MemberInfo selectedUnitInfo;

    /// <summary>
    /// Valid indices are 0 through 4. Each slot starts null until a controller is stored in it.
    /// </summary>
    DeckUnitController[] m_deckUnitController = new DeckUnitController[5]; //Deckのパーティ数が可変でなく5固定前提

    public bool isLongPressStart;

    public LongPressCallBack longPressCallBack;

    /// <summary>
    /// The two int lists and the name checker are created up front, so they can be filled and
    /// queried without null checks.
    /// </summary>
    List<int> occupiedMembersSecondNameList = new List<int>();
    List<int> selectingMembersSecondNameList = new List<int>();
    TreasureHunter.UnitNameChecker m_secondNameChecker = new TreasureHunter.UnitNameChecker();
    List<MemberInfo> selectedUnits = new List<MemberInfo>();

    //!ユニット選択画面に使うラベル
    public UILabel viewUnitFilterLabel;
    public TweenColor viewUnitFilterTween;
    public UILabel viewUnitSortLabel;
    public UILabel viewUnitMemberCountLabel;  //!<ユニット一覧選択時、残りユニット枠数.
    public GameObject viewUnitLeaveButton;
    public GameObject viewUnitFilterEject;
    public GameObject viewUnitNoMaterial;
    public UILabel viewUnitLeaveButtonLabel;    //!<ユニット/オーラ一覧選択時の左ボタンのラベル. Sceneで登録のこと.
    public ViewUnitChangeEvolutionButton viewUnitChangeEvoButton;
    public ViewUnitChangeNenMixButton viewUnitChangeNenButton;
    public MultiSelector multiSelector; //!< ユニット複数選択画面のセレクタ
    public TreasureHunterSelector treasureHunterRegularSelector; //!< トレジャーハンター枠に入れるユニット選択画面のセレクタ
    public TreasureHunterSelector treasureHunterReserveSelector; //!< トレジャーハンター.

    //!ユニット選択画面制御
    PageViewUnit pageViewUnit;

    //!========================================================================================
    //!<ユニット詳細画面制御
    PageUnitDetail pageUnitDetail;

    Home.PageEditAuraBook pageEditAuraBook;
    Home.PageViewAuraBook pageViewAuraBook;
    Home.PageAuraBookDetail pageAuraBookDetail;
    Home.PageAuraBookTradeSell _pageAuraBookTradeSell;

    /// <summary>
    /// Back mode and member info for the unit detail page are separate fields that start at their
    /// default values until set. The aura-book detail pair further down works the same way.
    /// </summary>
    TransitMode _unitDetailBackTransitMode;
    MemberInfo _unitDetailMemberInfo;

    public UnitDetailBook unitDetail;
    public MUnit confirmUnit;
    public UnitDetail confirmUnitDetail;  //!<ユニット確定画面で使う詳細ウィンドウ
    public UILabel confirmUnitButtonLabel;  //!<ユニット確定画面で使う下のボタンのウィンドウ

    //!========================================================================================
    //!ユニット確定画面
    PageConfirmUnit pageConfirmUnit;

    //!========================================================================================
    //!ユニット売却確認
    PageConfirmSell pageConfirmSell;

    //!< ユニット売却確認画面
    public ConfirmSell confirmSell;

    //!========================================================================================
    //警告ページ制御
    public DataWarning dataWarning;
    PageWarning pageWarning;

    //!===========================================================================
    //エラーページ
    PageError pageError;

    //!========================================================================================
    //
    // ショップページ制御
    //
    public DataPageShop dataPageShop;
    public UILabel shopDialogTitleLabel;
    public UILabel shopDialogMssageLabel;
    public UILabel shopDialogOkLabel;
    public GameObject shopDialogOkButton;
    public GameObject shopDialogBackButton;
    public Tween shopDialogJewelBonusDialog;
    public GameObject buyGemButtonPrefab;

    //ページごとの要素
    PageShopDialog pageShopDialog;

    //!========================================================================================
    // PageShopConfirmAge -- 年齢確認ダイアログ
    //
    public DataPageShopConfirmAge dataPageShopConfirmAge = new DataPageShopConfirmAge();
    PageShopConfirmAge pageShopConfirmAge;

    //!========================================================================================
    // ジェムショップページ制御
    //
    PageGemShop pageGemShop;

    //! ジェム購入ボーナスダイアログのデータ
    public DataGemBonusDialog dataGemBonusDialog;
    /// <summary>
    /// Unlike most page controller fields, which are private, this one is public, so code outside
    /// HomeManager can reach it directly.
    /// </summary>
    public PageGemBonusDialog pageGemBonusDialog;

    //!========================================================================================
    // PageStaminaShop -- スタミナ購入画面
    //
    // データ
    public DataPageStaminaShop dataStaminaShop;
    //! ページ
    PageStaminaShop pageStaminaShop;

    //!========================================================================================
    // PageUnitSlotShop -- ユニット倉庫購入画面
    //
    // データ
    public DataPageUnitSlotShop dataUnitSlotShop;
    //! ページ
    PageUnitSlotShop pageUnitSlotShop;

    //!========================================================================================
    // PageFriendSlotShop -- 友達倉庫購入画面
    //
    // データ
    public DataPageFriendSlotShop dataFriendSlotShop;
    //! ページ
    PageFriendSlotShop pageFriendSlotShop;

	/* オーラブックのスロット購入 */
    public DataPageAuraBookSlotShop dataAuraBookSlotShop;
    PageAuraBookSlotShop pageAuraBookSlotShop;

	/* ランクマッチ回数購入 */
    public DataPageArenaTicketShop dataArenaTicketShop;
    PageArenaTicketShop pageArenaTicketShop;

    //!========================================================================================
    // トレジャーハンター関連
    //
    // データ
    public DataPageBiscuitGemShop dataBiscuitGemShop;
    //! ページ
    PageBiscuitGemShop pageBiscuitGemShop;
    PageBiscuitGemShopSetNum pageBiscuitGemShopSetNum;

    //!========================================================================================
    // 友達・メール関連
    public Home.DataPageFriend dataFriend;
    ResMails _selectMail;
    public Home.DataPageMailCommon dataMailCommon;
    public Home.DataPageMailViewer dataMailViewer;
    public Home.DataPageFriendList dataFriendList;
    public Home.DataPageFriendDetail dataFriendDetail;
    /// <summary>
    /// searchId starts at 0 until a value is stored.
    /// </summary>
    int searchId;
    public Home.DataPageFriendSearchId dataFriendSearchId;
    FriendInfo _friendInfo;
    FriendMailInfo _friendMailInfo;
    public Home.DataPageFriendDialog dataFriendDialog;
    public Home.DataPageFriendConfirm dataFriendConfirm;
    public Home.DataPageConnecting dataConnecting;
    public GenericDialog genericDialog;
    public DataPageGenericConfirmDialog dataGenericConfirmDialog;
    public Home.DataPageUnitOver dataUnitOver;
    public Home.DataPageAuraBookOver dataAuraBookOver;
    public Home.DataPageEditAuraBook dataEditAuraBook;
    public Home.DataPageViewAuraBook dataViewAuraBook;
    public AuraBookDetail auraBookDetail;
    TransitMode _auraBookDetailBackTransitMode;
    AuraBookInfo _auraBookDetailInfo;
    public Home.DataPageAuraBookTradeSell dataAuraBookTradeSell;
    public Home.DataPageHunterReport dataPageHunterReport;
    public GameObject treasureHunterReserveUnitPrefab;

    /// <summary>
    /// Page controller fields like these are private and start at their default values. They are
    /// filled by code inside HomeManager rather than from the scene.
    /// </summary>
    PageGenericDialog _pageGenericDialog;
    PageGenericConfirmDialog pageGenericConfirmDialog;
    Home.PageFriendList _pageFriendList;
    Home.PageFriendDetail _pageFriendDetail;
    Home.PageFriendConfirm _pageFriendConfirm;
    Home.PageFriendDialog _pageFriendDialog;
    public Home.PageMailViewer pageMailViewer;
    Home.PageMailDetail pageMailDetail;
    Home.PageHunterReport pageHunterReport;
    Home.PageUnitOver pageUnitOver;
    Home.PageAuraBookOver pageAuraBookOver;
    Home.PageSceneJump pageSceneJump;
    PageEmpty pageEmpty;

    //!========================================================================================
    // ホーム画面
    public PageHome pageHome;
    public GameObject homePlatePrefab;
    public Transform homePlateRoot;
    public Transform categoryCacheRoot;
    public GameObject categoryButtonPrefab;
    public Transform categoryButtonRoot;
    public GameObject categoryMarkerPrefab;
    public Transform categoryMarkerRoot;
    public Transform presentButton;
    public NoticeIcon presentNoticeIcon;
    public Transform hunterReportButton;
    public NoticeIcon hunterReportNoticeIcon;
    public Tween EulaConfirmationTween;
    public Tween EulaTween;
    public RollingItemControllerSimple rollingController;
    public UILabel errorTitleLabel;
    public UILabel errorMessageLabel;

    //!========================================================================================
    // デイリーごはん配信
    PageDailyUpdate pageDailyUpdate;

    //!========================================================================================
    // ガチャ関連.
    //
    public PageGacha pageGacha;
    //!< 確認.
    public PageConfirmGacha pageConfirmGacha;
    //!< イベントガチャ.
    PageEventGacha pageEventGacha;
    //!< ガチャ結果.
    PageResultGacha pageResultGacha;

    /// <summary>
    /// gachaPhase and gachaType start at their enums' zero values, and gachaCount at 0, until gacha
    /// code sets them.
    /// </summary>
    GachaPhase gachaPhase;
    GachaType gachaType;

    int gachaCount;

    public Transform gachaCacheRoot;    //!< ガチャエフェクトプレハブ用.
    public Transform gachaPageRoot;     //!< Pageと同じ表示優先度.
    public Transform gachaMarkerRoot;   //!< 他の物の上に表示しておきたいマーカー用.

    //!関連シーンのゲームオブジェクトをListに登録しておきます.
    public List<GameObject> gachaPageList;

    private GachaPageManager gachaPageManager;

    public bool isEventGacha;

	public UILabel  gachaNewsLabel;
	public Tween    gachaNewsTween;
	public UIDraggablePanel gachaDraggablePanel;
    public GachaNewsWindowManager gachaNWManager;

    public GameObject eggPrefab;

    //! 結果画面.
    public GachaResultData gachaResultData;
    public Transform resultGachaUnitsRoot;//!< ガチャユニット結果表示物.
    public UILabel resultGachaPointLabel;//!< ガチャ結果、獲得したサポートポイント.
    public UILabel resultGachaTitleLabel;    //!<ガチャ結果画面:獲得ユニット表示タイトル.

    public ConfirmGachaDataList confirmGachaData;

    public GameObject resultGachaNewGetEffectPrefab;    //<! NEW GETマークのエフェクト.

    /// <summary>
    /// Starts as an empty list rather than null, so it can be cleared or filled before any gacha
    /// result arrives.
    /// </summary>
    List<MemberInfo> gachaMemberInfos = new List<MemberInfo>();

    //!========================================================================================
    PageEtc pageEtc;
    public GameObject etcButtonPrefab;

    //!========================================================================================
    PageNews pageNews;
    public UILabel InheritTitle;
    public UILabel InheritBody;
    public GameObject newsButtonPrefab;


    //!========================================================================================
    //!ヘルプページ制御
    PageHelp pageHelp;

    public GameObject helpButtonPrefab;
    public UILabel helpTitleLabel;
    public UILabel helpContentLabel;
    public Tween helpContentTween;
    public GameObject openURLButtonPrefab;

    TransitMode EulaTransitMode;
    public AppNet.Phase EulaPhase;

    /// <summary>
    /// Starts empty, so a tree path can be added to it without a null check.
    /// </summary>
    List<int> helpSelectTreeList = new List<int>();

    //!========================================================================================
    //!プレゼントコード制御
    PageSerial pageSerial;
    public SerialCodeManager serialManager;

    //!========================================================================================
    //!図鑑
    PageBook pageBook;
    public UILabel bookUnitCountLabel;

    //!========================================================================================
    //!引き継ぎ
    PageTransfer pageTransfer;
    public Tween transferWindow;
    public Tween transferConfirm;
    public Tween transferSecretConfirm;
    public UILabel secretCode;

    //!========================================================================================
    //!ユーザー名変更
    PageUserRename pageUserRename;
    public UIInput userRenameInputField;
    public Tween userRenameTop;
    public Tween userRenameConfirm;
    public UILabel userRenameConfirmLabel;
    public Tween userRenameConnecting;
    public Tween userRenameSuccess;
    public Tween userRenameFailed;

    //!========================================================================================
    // Viewer系
    //!========================================================================================
    //!汎用メッセージビューワー.
    PageViewText pageViewText;

    /// <summary>
    /// Starts false, so viewer text is not centered unless this is set first.
    /// </summary>
    bool viewTextIsCentering = false;
    public GameObject viewTextLabelPrefab;

    string viewTextMessage = string.Empty;
    /// <summary>
    /// viewTexts starts as an empty array rather than null, so its Length can be read before any
    /// texts are assigned.
    /// </summary>
    string[] viewTexts = new string[0];

    //!========================================================================================
    //!購入履歴/消費undo
    PagePurchaseHistoryDialog _pagePurchaseHistoryDialog;

    PageLoginCountViewer _pageLoginCountViewer;

	public LoginCountViewerData dataLoginCountViewer;

    //!========================================================================================
    //!オプション
    bool isUIEnable;

    //!========================================================================================
    //!接続中
    Home.PageConnecting pageConnecting;

    //!========================================================================================
    //! 消費・強化コンポーネント
    MixCheck isMixChecker;
    MemberInfo mixBasePrevMemberInfo;
    int editMixSelectedIndex;
    /// <summary>
    /// Created up front, so it is not null before the first mix selection writes into it.
    /// </summary>
    StrMixBaseInfo editMixBaseInfo = new StrMixBaseInfo();

    public StrMixData strMixData;
    public AppNet.PowerUpType powerUpType;

    public EvoMixData evoMixData;    
    public AppNet.JobType evoType;

    PageEditStrMix pageEditStrMix;
    PageEditEvoMix pageEditEvoMix;
    PageResultStrMix pageResultStrMix;
    PageResultEvoMix pageResultEvoMix;
    PageEventMix pageEventMix;

    public UISprite eventMixFadeSprite;
    public Transform eventMixCharaRoot;   //!<ユニット/オーラブックとMenu背景の間に出す布陣.

	//各パネル共通の結果表示
	public UnitMixDetail resultEvoMixDetail;
	public GameObject resultEvoMixFullButtonRoot;
	public UISprite resultEvoMixFadeSprite;

    //!ハンター認定試験

    public PageHunterMissionLoading pageHxMLoading;
    public LorriRix.Mission.MissionObjects missionObjects;
    public PageMissionTop pageMissionTop;
    public PageMissionConfirm pageMissionConfirm;
    public PageMissionConfirmDeckWindow pageMissionConfirmDeckWindow;
    public PageMissionReward pageMissionReward;
    public PageGainExpInDeck pageGainExpInDeck;
    float selectedDungeonPlateT;
    int selectedStageAura;
    int confirmDeckUnitIndex;
    GameObject pressProgressObject; //!<マップ選択時の中断ウィンドウ.
    /// <summary>
    /// selectedDungeonPlatePosition starts at Vector3.zero. The other selection values above start
    /// at 0, and pressProgressObject starts null until set.
    /// </summary>
    Vector3 selectedDungeonPlatePosition = Vector3.zero;

    public PageTreasureHunterLoading pageTreasureHunterLoading; //!< トレジャーハンター.

    public SceneLoadingDialog sceneLoadingDialog;
}
