/*
 * Builds and sends the game client's signed HTTP POST requests and turns each response into a
 * typed result. Most Start methods record the request kind in phase, build a parameter map with
 * one of the CreatePostParam helpers (which add a time stamp and a CRC32 key over the sorted
 * fields, plus app_key or akey and uid), and hand it to the inherited connection methods. Update
 * polls each frame while phase names a request; once the connection is done, Finished parses the
 * body for that phase through JsonToRes, applies the phase's rules on which return codes count as
 * normal, stores the result in resData for the typed accessors, and moves phase to Finished or
 * Error. An expired akey is handled out of band: the failing phase is cached, the updater chain
 * fetches notices and a fresh akey, and the cached request is re-signed and retried. Purchase
 * dialogs are routed by scene name, and DebugAPIStream builds ad-hoc debug calls that report back
 * through callbackOnDebug.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;

using System.Security.Cryptography;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Extends Net, whose members isDone, isError, akey, authckey, text, cachePostParam and the
/// Connecting, StartConnecting, Retry and OnDispose calls are inherited and used throughout; phase
/// is the single piece of state tying a request to the branch of Finished that parses its reply.
/// </summary>
public class AppNet : Net
{
    public const string supportUrl = "http://support.example/contact";
    /// <summary>
    /// Copied into rulesURL when a StartUp response arrives; StartEula with Phase.Eula then loads
    /// its text from rulesURL, so the Eula request only has a target after StartUp has finished.
    /// </summary>
    public const string rulesUrl = "http://legal.example/terms/";
    /// <summary>
    /// Copied into policyURL by the same StartUp branch that copies rulesUrl.
    /// </summary>
    public const string policyUrl = "http://legal.example/privacy/";
    public const ConnectTarget defaultConnect = AppNet.ConnectTarget.Final;
    /// <summary>
    /// Sent as the app_key field by CreatePostParamAppKey and CreatePostParamInfoLinks; in the
    /// app-key builder it is added before time and key, so it is part of the text MakeKey signs.
    /// </summary>
    public const string app_key = "YOUR_APP_KEY";
    public const string app_secret = "YOUR_APP_SECRET";
    /// <summary>
    /// Platform path segment used when the runtime is neither iPhonePlayer nor Android, for example
    /// in the editor; GetDevice, CreatePostParamInfoAssets, CreatePostParamInheritDataSelect,
    /// CreatePostParamInfoLinks and GetInfoLinksURL all start from it.
    /// </summary>
    private const string DEFAULT_TARGET = "android";

    /// <summary>
    /// Only index 3 is read here, as the value passed alongside GAME_BASE_URL when defaultBaseUrl
    /// is initialised; reordering the array changes which server a fresh install talks to.
    /// </summary>
    public static readonly string[] URL_LIST = new string[]{
        "http://api-dev.example/hnt/",
        "http://test-server.example/hnt_l/",
        "http://api-stg.example/hnt/",
        "http://api.example/hnt/",
        "http://test-server.example:10080/hnt_l/",
        "http://api-judge.example/hnt/"
    };

    /**
     * 各エラーコード.
     */
    public enum ReturnCode
    {
        /// <summary>
        /// Not sent by the server: JsonToRes reports this code itself when the response body cannot
        /// be turned into an object, for instance when decryption or JSON parsing fails.
        /// </summary>
        Decrypt = -1,
        // 成功
        Succeess = 0,
        // 汎用
        Error = 1,
        // ユーザーが存在しない
        UserNotExist = 2,
        // アクセスキーが有効期限切れ
        AkeyExpired = 3,
        // ゲームバージョンの差異
        VersionMismatch = 5,
        // プレ認証時に、serverDBにckeyが存在しない。
        PreAuthNull = 6,
        // プレ認証時 前回プレイのserverDB鍵とDBに存在する鍵が一致しない
        PreAuthUserMissing = 7,
        // プレ認証時 userIdがDB内に存在しない
        PreAuthFailed = 8,
        // プレ認証時 転送コードが存在しない
        NeedSignup = 9,
        // プレ認証時 データを引き継ごうとしたユーザーID(DB鍵が一致するものではなく転送コードで引き継いだuid)のckeyが空だった時のコード
        PreAuthNextNeedSignup = 10,
        // メンテナンス中
        Maintenance = 99,
        // 名前 ダブり NGワード
        RenameError = 101,
        /// <summary>
        /// The SaveDeck and SaveArenaDeck handler accepts this and DeckNoneLeader as normal
        /// outcomes: the response is stored in resData and phase becomes Finished, leaving the
        /// caller to inspect res.
        /// </summary>
        DeckCostError = 102,
        // デッキ設定エラー
        DeckNoneLeader = 103,
        //誕生日の日付設定エラー
        NonValidBirthDay = 120,
        //誕生日読み込みエラー
        RegisteredBirthDay = 121,
        //誕生日未設定
        NonRegisteredBirthDay = 122,

        /// <summary>
        /// MailDetail treats this code like success, so a full present box still yields a stored
        /// ResMailDetails instead of Phase.Error.
        /// </summary>
        PresentOver = 110,		// プレゼント一時保存上限

        /// <summary>
        /// The Friend handler accepts this code for Request and Accept calls, together with
        /// FriendAlreadyRequest and FriendMyListFull; for other friend calls it is an error.
        /// </summary>
        FriendFull = 201,					// 自分のフレンド最大数
        FriendAlreadyRequest = 202,			// フレンド申請済み
        /// <summary>
        /// Accepted by the Friend handler only when friendApi is Remove.
        /// </summary>
        FriendAlreadyRemove = 203,			// フレンドリクエストが存在しない
        FriendApplyListOver = 204,			// フレンドへの最大リクエスト送信数オーバー
        FriendRequestListOver = 205,		// 申請来すぎ
        FriendMyListFull = 206,				// フレンド自体はいるが申請フレンド数がいっぱい
        FriendApplyToCancelRequest = 207,	// フレンドがリクエストキャンセル

        /// <summary>
        /// Let through, not turned into an error, by the dungeon and treasure-hunter sneak,
        /// continue and clear handlers and by the hunter-mission sneak handler, so the caller
        /// receives it in resData with phase Finished.
        /// </summary>
        RetryDungeonToken = 600,
        FailedSneakDungeon = 601,
        StaminaError = 602,
        /// <summary>
        /// Accepted by the BattleMilestone handler alongside success.
        /// </summary>
        BMHashExpired = 603,
        LimitedDungeonError = 604,			// 期限切れ
        JennyError = 605,					// ジェニーが枚数オーバー
        FinishOnlyOnceDungeon = 606,		// 初回クリアダンジョンでクリア済み

        /// <summary>
        /// Raised locally by the Eula handlers when the body does not deserialize into EulaText;
        /// the server does not send it in the shown flow.
        /// </summary>
        JsonDeserializeError = 700,

        // ショップ
        ShopMax = 800,
        /// <summary>
        /// NotEnoughGem, ExpireTerm, MaxFp, MaxUnits and OverTrade are all accepted by the
        /// TradeBiscuitGemShop handler as normal replies.
        /// </summary>
        NotEnoughGem = 801,
        ExpireTerm = 802,
        MaxFp = 803,		// UnitMax超え
        MaxUnits = 804,		// unitの所持数がそれ以上買えない個数ある
        OverTrade = 805,	// 交換上限

        /// <summary>
        /// JsonToRes stops on this code for any response it parses, before the per-phase rules run,
        /// by way of CheckInheritBan.
        /// </summary>
        InheritBan = 999,	// 引継ぎ垢凍結

        FailedInheritOver = 1001,
        FailedInheritPlatform = 1002,
        FailedInheritOwner = 1003,

        /// <summary>
        /// Accepted by both the InvitePublish and InviteEntry handlers.
        /// </summary>
        FailedInviteOver = 1100,
        FailedInviteUse = 1101,
        FailedInviteToken = 1102,
        FailedInviteOwnCode = 1103,
        FailedInviteUnNCode = 1104,

        /// <summary>
        /// All six FailedSerial codes are accepted by the SerialEntry handler, which then stores
        /// the response and finishes normally.
        /// </summary>
        FailedSerialUnUseCode = 1200,
        FailedSerialLimitInput = 1201,
        FailedSerialToken = 1202,
        FailedSerialUse = 1203,
        FailedSerialMaintenance = 1204,
        FailedSerialSystemError = 1205,
        /// <summary>
        /// The Gacha handler treats this like success, splitting the response text into newsTexts
        /// as well.
        /// </summary>
        GachaNotTableError = 1300,
        /// <summary>
        /// ArenaStartBattle accepts this and ArenaFailedSneak as normal outcomes.
        /// </summary>
        ArenaTicketError = 1400,
        ArenaFailedSneak = 1401,
        ArenaAlreadyClear = 1402,
        /// <summary>
        /// AlreadySkillMax is accepted only for SkillUp, AlreadyAbilityMax only for AbilityUp and
        /// AlreadyBoostMax only for ParameterBoost; DisableMixPattern is accepted for all three but
        /// not for a plain PowerUp.
        /// </summary>
        AlreadySkillMax = 1500,
        AlreadyAbilityMax = 1501,
        DisableMixPattern = 1502,
        AlreadyBoostMax = 1503,

        AuraBookUsedNotHaving = 1600,
        AuraBookUsedNotSetting = 1601,

        /// <summary>
        /// Accepted by the TreasureHunterSneak handler together with RetryDungeonToken and
        /// FailedSneakDungeon.
        /// </summary>
        TreasureSneakLayerError = 1700,			//不正なフロアが指定された
        TreasureNonPeriodicUnLock = 1701,		//定期宝箱ではないダンジョンのダンジョンクリア
        TreasureClearClosed = 1702,				//非開催中の状態でクリアした
        
        /// <summary>
        /// Accepted by the HunterReportGetList handler, so an empty report list is not an error.
        /// </summary>
        HunterReportNotSubjectList = 1800,

        /// <summary>
        /// Like InheritBan, stopped inside JsonToRes for every phase, through CheckAccountBan, with
        /// the same account-stop message.
        /// </summary>
        AccountBan = 2000,	// BAN

        NotWorkJalriviaId = 2100,
    }

    public enum ConnectTarget
    {
        // おもちゃ箱
        GarrirexDebug,
        TrDebug,
        // おもちゃ箱
        GarrirexStg,
        // サーバー運行時
        Final,
        //　API開発検証
        APIDebug,

        Judge,
    }

    /** API.. */
    public enum FriendApi
    {
        /** フレンド候補に申請中. */
        Request,
        /** フレンドに同意. */
        Accept,
        /** フレンド候補に拒否. */
        Reject,
        /** フレンド剥奪. */
        Remove,
        /** id検索. */
        Search,
        /** ID検索リストから申請を取り消す. */
        ReqCancel
    }

    /// <summary>
    /// CreatePostParamDungeonSneak casts playerInfo.dungeonTypeIndex to this enum, so the member
    /// order fixes which stored index selects which sneak endpoint; Arena and values outside the
    /// enum produce a null parameter set there.
    /// </summary>
    public enum SneakDungeonType
    {
        Normal,
        Arena,
        Special,
        Hard,
    }

    /** トークンタイプ. */
    public enum DungeonTokenType
    {
        SneakToken,
        ContinueToken,
        GiveUpToken,
        ClearToken,
        None = -1,
    }

    /// <summary>
    /// StartDungeonList stores the chosen value in _dungeonType, and the DungeonList branch of
    /// Finished reads it back to pick the response class; None has no endpoint and yields null from
    /// CreatePostParamDungeonList.
    /// </summary>
    public enum DungeonType
    {
        None = 0,
        All,
        Normal,
        Special
    }

    /// <summary>
    /// The values 0 to 3 line up with the order of apiList in CreatePostParamTreasureHunterToken,
    /// which indexes that list with the integer it receives.
    /// </summary>
    public enum TreasureHunterTokenType
    {
        SneakToken = 0,
        ContinueToken,
        GiveUpToken,
        ClearToken,
        None = -1,
    }

    /// <summary>
    /// The numbers are sent to the server: Point1 and Point10 go out as mode 1 and 2, Rare and
    /// RareMulti are shifted down by two to 1 and 2, and Event sends no mode at all.
    /// </summary>
    public enum GachaMode
    {
        Point1 = 1,
        Point10,
        Rare,
        RareMulti,
        Event
    }

    /// <summary>
    /// CreatePostParamShop appends the member name to shop/, so each name here is a literal URL
    /// segment; renaming a member, including recoverBattleTicket with its lower-case start, changes
    /// the endpoint.
    /// </summary>
    public enum ShopType
    {
        Recover,
        ExtendUnitList,
        ExtendFriendList,
        recoverBattleTicket,
        ExtendAuraBookList,
    }

    public enum HelperType
    {
        Normal,
        Limited
    }

    /// <summary>
    /// Chooses the mix endpoint in CreatePostParamJobChange; any other value falls back to the
    /// normal job change.
    /// </summary>
    public enum JobType
    {
        Normal,
        Ultimate,
        Degeneracy
    }

    /// <summary>
    /// Chooses the mix endpoint in CreatePostParamPowerUp; Null, and any value outside the cases,
    /// falls back to the normal power-up endpoint.
    /// </summary>
    public enum PowerUpType
    {
        Normal,
        Skill,
        Ability,
        Param,
        Null,   // 未選択
    }

    /// <summary>
    /// Names the request in flight and therefore the branch of Finished that will parse its reply;
    /// Finished and Error are the two idle states in which Update returns without doing anything.
    /// </summary>
    public enum Phase
    {
        /// <summary>
        /// The negative values keep the two idle states apart from the request phases, which count
        /// up from zero.
        /// </summary>
        Finished = -2,
        Error = -1,

        StartUp,

        PreUserData,
        PreAccount,
        PreAuth,
        Auth,
        UserBackUpData,

        Akey,

        SignUp,

        SearchId,

        LoginCampaign,
        GetPlayerData,
        CampaignHomeBanner,
        CampaignBanner,

        SaveDeck,
        SaveArenaDeck,
        SellUnit,
        PowerUp,
        SkillUp,
        AbilityUp,
        ParameterBoost,
        JobChange,
        UltJobChange,
        DegJobChange,

        Gacha,
        GachaBanner,

        Shop,

        Friend,

        FriendRequestGetList,

        FriendRequestCancel,

        FriendRejectAll,

        Mails,
        MailDetail,
        MailGetAll,

        Helpers,

        DungeonList,
        DungeonToken,
        DungeonSneak,
        DungeonContinue,
        DugeonGiveUp,
        DungeonClear,

        TreasureHunterInfo,         //普通に引いた場合
        TreasureHunterUnLock,       //解放ガチャ
        TreasureHunterToken,        //トークン取得
        TreasureHunterSneak,        //潜入（挑戦開始）
        TreasureHunterContinue,     //継続
        TreasureHunterGiveup,       //リタイヤ
        TreasureHunterClear,        //クリア

        ArenaInfo,
        ArenaRecord,
        ArenaRankingAll,
        ArenaRankingFriend,
        ArenaExhibition,
        ArenaMatching,
        ArenaStartBattle,
        ArenaStartExhibition,
        ArenaEndBattle,

        HxMOpenInfo,
        HxMInfo,
        HxMToken,
        HxMDungeonSneak,
        HxMDungeonClear,

        UserRename,

        Debug,
        DebugDelete,
        LoginBaseInfo,
        InfoAssets,
        BirthDayCheck,
        SetBirthDay,
        GetProductIdsServer,
        GetProductIdsShop,
        PurchaseProduct,
        purchaseLANDALIN,
        DebugJSON,

        Banner,
       
        LoginUpdateParam,//ログイン情報更新
        ResetSelectData,//データ選択リセット
        InheritSelectData,
        Inherit,//引き継ぎコード発行
        LoginInherit,//引き継ぐ

        CheckInherit,//引き継いだかの判定を取る

        InvitePublish,//招待コード発行
        InviteAckEntry,//招待成功時の報酬受け取り
        InviteEntry,//招待コード入力

        InviteGetData,//招待情報取得

        SerialPreEntry, //シリアルコードトークン取得
        SerialEntry, //シリアルコード入力

        Eula,
        EulaCredit,
        EulaCopy,
        EulaSettle, //決済法に基づく表記
        Eulacommerce,//電子商取引法に基づく表記

        BattleMilestone,

        InfoLinks,
        UserNameCheck,
        PurchaseHistory,
        Loginbonus,
        LoginBonusInfo,
        LoginInfo,
        InfoBiscuitGemShop,
        TradeBiscuitGemShop,
        //チュートリアル
        TutorialMain,
        /// <summary>
        /// Progress numbers 1 to 8 here are the tutorialPhase values handed to
        /// TutorialController.GetPhaseMainAPIName by the Start methods that choose these phases; 2
        /// and 5 come from dungeon clears, 3 and 7 from gacha, 4 from deck saving and 6 from
        /// power-up.
        /// </summary>
        TutorialMainProgress1,
        TutorialMainProgress2,
        TutorialMainProgress3,
        TutorialMainProgress4,
        TutorialMainProgress5,
        TutorialMainProgress6,
        TutorialMainProgress7,
        TutorialMainProgress8,

        //アップデータ
        UpdaterInfo,

        AuraBookSell,
        AuraBookSet,
        HunterReportGetList,
    }

    /// <summary>
    /// Set by Error just before phase becomes Error, so it describes the most recent failure; it is
    /// not cleared when a later request succeeds.
    /// </summary>
    public string errorMessage = string.Empty;

    /// <summary>
    /// Backing field of lockAppNet; this class only stores and returns it.
    /// </summary>
    object mLockAppNet;
    /// <summary>
    /// Recorded by StartFriend so the Friend branch of Finished knows which extra return codes
    /// count as normal for the call that was sent.
    /// </summary>
    private FriendApi friendApi = FriendApi.Search;

    /// <summary>
    /// Filled with rulesUrl by the StartUp handler; StartEula connects to it for Phase.Eula.
    /// </summary>
    public string rulesURL = string.Empty;
    public string policyURL = string.Empty;
    /// <summary>
    /// Set from the StartUp response's banner field and fetched by StartBanner.
    /// </summary>
    public string bannerURL = string.Empty;
    public string bannerWeb = string.Empty;
    /// <summary>
    /// Return code of the last Auth reply; the Auth handler lets NeedSignup (9) through, so a value
    /// of 9 here tells the caller that sign-up is needed.
    /// </summary>
    public int signUpRes = 0;
    /// <summary>
    /// Set from the Auth reply's uid and sent as uid by most requests; it stays 0 until an Auth
    /// reply arrives.
    /// </summary>
    public int userId = 0;
    /// <summary>
    /// Battle session hash copied from the dungeon, treasure-hunter and hunter-mission sneak
    /// replies and the treasure-hunter clear reply; the give-up and clear Start methods send this
    /// field back, so they depend on a sneak having succeeded first.
    /// </summary>
    public string hash = string.Empty;

    /// <summary>
    /// Filled from the InviteAckEntry reply.
    /// </summary>
    public string inviteToken = string.Empty;
    /// <summary>
    /// Sent as secret_code by StartLoginInherit.
    /// </summary>
    public string inheritCode = string.Empty;
    /// <summary>
    /// Filled from the SerialPreEntry reply; a caller passes it back through StartSerialEntry.
    /// </summary>
    public string serialToken = string.Empty;

    //for gacha api
    public string[] newsTexts = new string[0];

    //for global error by res
    public int resErrorCode = 0;

    /// <summary>
    /// One-shot callback for debug replies: the Debug and DebugJSON branches invoke it and then
    /// reset it to null, so each registered callback runs at most once.
    /// </summary>
    public Action<ResBase> callbackOnDebug;

    /// <summary>
    /// Holds the reply of the last request that the current phase's handler accepted; the typed
    /// accessors below cast it, so only the accessor matching the phase that produced it is valid.
    /// </summary>
    private ResBase resData;
    /// <summary>
    /// Static so the LoginBaseInfo reply stays available to GetInfoLinksURL after resData has been
    /// replaced by later requests.
    /// </summary>
    private static ResLoginBaseInfo resDataBase;
    /// <summary>
    /// Kept apart from resData, and static, so resLoginbonus survives any number of later requests.
    /// </summary>
    private static ResLoginbonus resDataBonus;
    private static ResLoginBonusInfo resDataBonusInfo;
    /// <summary>
    /// Eula texts keyed by the phase that fetched them; the Phase.Eula handler clears every entry
    /// before adding its own, while the other text phases only replace their own entry.
    /// </summary>
    public Dictionary<Phase, EulaText> eText = new Dictionary<Phase, EulaText>();
    /// <summary>
    /// Set by StartDungeonList before sending so the DungeonList handler knows which response type
    /// to parse.
    /// </summary>
    private DungeonType _dungeonType;
    /// <summary>
    /// Filled by crateUdid from DeviceOptions.getDeviceID.
    /// </summary>
    public static string app_udid = string.Empty;

    /// <summary>
    /// Bit flags that StartDungeonClear ORs into the bonus parameter: 1 for perfect, 2 for time and
    /// 4 for skill finish.
    /// </summary>
    private int DUNGEON_CLEAR_BONUS_PERFECT = 0x0001;
    private int DUNGEON_CLEAR_BONUS_TIME = 0x0002;
    private int DUNGEON_CLEAR_BONUS_SKILL_FINISH = 0x0004;

    /// <summary>
    /// Both filled from the InvitePublish reply, which also succeeds with FailedInviteOver.
    /// </summary>
    public int InviteCode;
    public int InviteCount;


    /// <summary>
    /// Copies DeviceOptions.getDeviceID into the static app_udid shared by all instances.
    /// </summary>
    public static void crateUdid()
    {
        app_udid = DeviceOptions.getDeviceID();
    }

    /// <summary>
    /// Evaluated once, at type initialisation: read from GameSettings under GAME_BASE_URL, with
    /// URL_LIST[3] passed as the fallback value.
    /// </summary>
    private static readonly string defaultBaseUrl = GameSettings.Get("GAME_BASE_URL", URL_LIST[3]);
    /// <summary>
    /// Prefix of every request URL built in this class; the StartUp and LoginBaseInfo handlers
    /// overwrite it with the server-supplied base plus a slash, so requests built afterwards go to
    /// that host.
    /// </summary>
    private static string baseUrl = defaultBaseUrl;
    public static string BaseURL { get { return baseUrl; } }

    /// <summary>
    /// Shortcut to the GlobalObject singleton; the static builders that use it can only run once
    /// that singleton exists.
    /// </summary>
    private static GlobalObject go { get { return GlobalObject.instance; } }
    /// <summary>
    /// Falls back to 1.0.0 when GlobalObject.instance is null, so the static builders can still
    /// send ver before the singleton is set up.
    /// </summary>
    public static string clientVersion { get { return go != null ? go.versionInfo.Version : "1.0.0"; } }
    /// <summary>
    /// Phase of the request that received AkeyExpired; CheckExpireAkey saves it and the Akey branch
    /// of Finished restores it before retrying.
    /// </summary>
    private Phase cachePhase { get; set; }
    /// <summary>
    /// Only this class and its nested DebugAPIStream can assign phase, since a nested class may use
    /// the private setter.
    /// </summary>
    public Phase phase { get; private set; }

    /// <summary>
    /// Thirty-six characters; generatePassword reduces each random value modulo this length.
    /// </summary>
    private static readonly string passwordChars = "0123456789abcdefghijklmnopqrstuvwxyz";

    public object lockAppNet
    {
        get { return mLockAppNet; }
        set { mLockAppNet = value; }
    }

    /// <summary>
    /// Like most accessors below this is a direct cast of resData, so reading it after a different
    /// phase's reply throws InvalidCastException rather than returning null.
    /// </summary>
    public ResStartUp resStartUp { get { return (ResStartUp)resData; } }

    public ResAuth resAuth { get { return (ResAuth)resData; } }

    public ResUserBackUpData resUserBackUpData { get { return (ResUserBackUpData)resData; } }

    public ResPreUserData resPreUserData { get { return (ResPreUserData)resData; } }

    public ResPreAccount resPreAccount { get { return (ResPreAccount)resData; } }
    
    public ResPreAuth resPreAuth { get { return (ResPreAuth)resData; } }

    public ResCampaignMissions resCampaignMissions { get { return (ResCampaignMissions)resData; } }

    public ResCampaignGachas resCampaignGachas { get { return (ResCampaignGachas)resData; } }

    public ResCampaignGachaBanner resCampaignGachaBanner { get { return (ResCampaignGachaBanner)resData; } }

    public ResCampaignHomeBanner resCampaignHomeBanner { get { return (ResCampaignHomeBanner)resData; } }

    public ResSearchId resSearchId { get { return (ResSearchId)resData; } }

    public ResGetPlayerData resGetPlayerData { get { return (ResGetPlayerData)resData; } }

    public ResSell resSell { get { return (ResSell)resData; } }

    public ResSellAuraBook resSellAuraBook { get { return (ResSellAuraBook)resData; } }

    public ResPowerUp resPowerUp { get { return (ResPowerUp)resData; } }

    public ResJobChange resJobChange { get { return (ResJobChange)resData; } }

    public ResGacha resGacha { get { return (ResGacha)resData; } }

    public ResShop resShop { get { return (ResShop)resData; } }

    public ResFriendAll resFriend { get { return (ResFriendAll)resData; } }

    public ResFriendRequestGetList resFriendRequestGetList { get { return (ResFriendRequestGetList)resData; } }

    public ResFriendRequestCancel resFriendRequestCancel { get { return (ResFriendRequestCancel)resData; } }

    public ResFriendRejectAll resFriendRejectAll { get { return (ResFriendRejectAll)resData; } }

    public ResMailsList resMails { get { return (ResMailsList)resData; } }

    public ResMailDetails resMailDetail { get { return (ResMailDetails)resData; } }

    public ResMailGetAll resMailGetAll { get { return (ResMailGetAll)resData; } }

    public ResArenaInfo resArenaInfo { get { return (ResArenaInfo)resData; } }

    public ResArenaRecord resArenaRecord { get { return (ResArenaRecord)resData; } }

    public ResArenaRankingAll resArenaRankingAll { get { return (ResArenaRankingAll)resData; } }

    public ResArenaRankingFriend resArenaRankingFriend { get { return (ResArenaRankingFriend)resData; } }

    public ResArenaExbition resArenaExhibition { get { return (ResArenaExbition)resData; } }

    public ResArenaMatching resArenaMatching { get { return (ResArenaMatching)resData; } }

    public ResArenaStartBattle resArenaStartBattle { get { return (ResArenaStartBattle)resData; } }

    public ResArenaEndBattle resArenaEndBattle { get { return (ResArenaEndBattle)resData; } }

    public ResHxMOpenInfo resHxMOpenInfo { get { return (ResHxMOpenInfo)resData; } }

    public ResHxMInfo resHxMInfo { get { return (ResHxMInfo)resData; } }

    public ResHxMMissionInfo resHxMMissionInfo { get { return (ResHxMMissionInfo)resData; } }

    public ResHxMDungeonSneak resHxMDungeonSneak { get { return (ResHxMDungeonSneak)resData; } }

    public ResHxMDungeonClear resHxMDungeonClear { get { return (ResHxMDungeonClear)resData; } }

    public ResHelpers resHelpers { get { return (ResHelpers)resData; } }

    public ResDungeonListAll resDungeonListAll { get { return (ResDungeonListAll)resData; } }

    public ResDungeonListNormal resDungeonListNormal { get { return (ResDungeonListNormal)resData; } }

    public ResDungeonListSpecial resDungeonListSpecial { get { return (ResDungeonListSpecial)resData; } }

    public ResDungeonToken resDungeonToken { get { return (ResDungeonToken)resData; } }

    public ResDungeonSneak resDungeonSneak { get { return (ResDungeonSneak)resData; } }

    public ResDungeonContinue resDungeonContinue { get { return (ResDungeonContinue)resData; } }

    public ResDungeonGiveUp resResDungeonGiveUp { get { return (ResDungeonGiveUp)resData; } }

    public ResDungeonClear resDungeonClear { get { return (ResDungeonClear)resData; } }

    public ResTreasureHunterInfo resTreasureHunterInfo{ get { return (ResTreasureHunterInfo)resData; } }

    public ResTreasureHunterUnLock ResTreasureHunterUnLock { get { return (ResTreasureHunterUnLock)resData; } }

    public ResTreasureHunterSneak resTreasureHunterSneak { get { return (ResTreasureHunterSneak)resData; } }

    public ResTreasureHunterContinue resTreasureHunterContinue { get { return (ResTreasureHunterContinue)resData; } }

    public ResTreasureHunterGiveUp resTreasureHunterGiveUp { get { return (ResTreasureHunterGiveUp)resData; } }

    public ResTreasureHunterClear resTreasureHunterClear { get { return (ResTreasureHunterClear)resData; } }

    public ResNameChange resNameChange { get { return (ResNameChange)resData; } }

    public ResLoginBaseInfo resLoginBaseInfo { get { return (ResLoginBaseInfo)resData; } }

    public ResInfoAssets resInfoAssets { get { return (ResInfoAssets)resData; } }

    public ResBirthDayCheck resBirthDayCheck { get { return (ResBirthDayCheck)resData; } }

    public ResSetBirth resSetBirth { get { return (ResSetBirth)resData; } }

    public ResPurchaseProduct resPurchaseProduct { get { return (ResPurchaseProduct)resData; } }
    public ResInfoLinks resInfoLinks { get { return (ResInfoLinks)resData; } }
    public ResNameCheck resNameCheck { get { return (ResNameCheck)resData; } }
    public ResPurchaseHistory resPurchaseHistory { get { return (ResPurchaseHistory)resData; } }
    /// <summary>
    /// Returns the static field set by the Loginbonus handler, not resData, so it still holds the
    /// bonus reply after other requests.
    /// </summary>
    public ResLoginbonus resLoginbonus { get { return resDataBonus; } }
    /// <summary>
    /// Same pattern as resLoginbonus, backed by the static field the LoginBonusInfo handler fills.
    /// </summary>
    public ResLoginBonusInfo resLoginBonusInfo { get { return resDataBonusInfo; } }
    public ResLoginInfo resLoginInfo { get { return (ResLoginInfo)resData; } }
    public ResInfoBiscuitShop resInfoBiscuitShop { get { return (ResInfoBiscuitShop)resData; } }
    public ResTradeBiscuitShop resTradeBiscuitShop { get { return (ResTradeBiscuitShop)resData; } }

    /// <summary>
    /// Returns resData without any cast; the BattleMilestone handler stores a plain ResBase.
    /// </summary>
    public ResBase resBattleMilestone { get { return resData; } }

    /// <summary>
    /// Uses as instead of a cast, so it yields null rather than throwing when resData holds another
    /// type; resTutorialMainProgress below behaves the same way.
    /// </summary>
    public ResTutorialMain resTutorialMain { get { return resData as ResTutorialMain; } }

    public ResTutorialMainProgress resTutorialMainProgress { get { return resData as ResTutorialMainProgress; } }

    public ResBanner resBanner { get { return (ResBanner)resData; } }

    public ResResetSelectData resResetSelectData { get { return (ResResetSelectData)resData; } }

    public ResLoginUpdateParam resLoginUpdateParam { get { return (ResLoginUpdateParam)resData; } }

    public ResInherit resInherit { get { return (ResInherit)resData; } }

    public ResLoginInherit resLoginInherit { get { return (ResLoginInherit)resData; } }

    public ResCheckInherit resCheckInherit { get { return (ResCheckInherit)resData; } }

    public ResCampaignMakeInvite resCampaignMakeInvite { get { return (ResCampaignMakeInvite)resData; } }

    public ResCampaignCheckInvite resCampaignCheckInvite { get { return (ResCampaignCheckInvite)resData; } }

    public ResCampaignInviteEntry resCampaignInviteEntry { get { return (ResCampaignInviteEntry)resData; } }

    public ResInviteGetData resInviteGetData { get { return (ResInviteGetData)resData; } }

    public ResHunterReportGetList resHunterReportGetList { get { return (ResHunterReportGetList)resData; } }

    /// <summary>
    /// SaveDeck replies are parsed as plain ResBase, so no cast is applied.
    /// </summary>
    public ResBase resSaveDeck { get { return resData; } }

    public ResSerialPreEntry resSerialPreEntry { get { return (ResSerialPreEntry)resData; } }

    public ResSerialEntry resSerialEntry { get { return (ResSerialEntry)resData; } }

    public ResUpdaterInfo resUpdaterInfo { get { return (ResUpdaterInfo)resData; } }

    public ResProductReceipt resResProductReceipt { get { return (ResProductReceipt)resData; } }

    public ResBase resPurchaseLANDALIN { get { return resData; } }

    /// <summary>
    /// Draws each character from a fresh four-byte value of a RandomNumberGenerator, read as an
    /// unsigned integer and reduced modulo 36; for example a value of 100 gives 100 % 36 = 28,
    /// which picks 's' from passwordChars. A length of 0 returns an empty string.
    /// </summary>
    static public string generatePassword(int length)
    {
        StringBuilder sb = new StringBuilder(length);
        using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
        {
            // One buffer is reused for every character; each GetBytes call overwrites all four
            // bytes before they are read.
            byte[] buffer = new byte[4];
            for (int i = 0; i < length; i++)
            {
                rng.GetBytes(buffer);
                int rangeIndex = (int)(BitConverter.ToUInt32(buffer, 0) % (uint)passwordChars.Length);
                char randomchar = passwordChars[rangeIndex];
                sb.Append(randomchar);
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// Only builds the consume key; StartAuth, StartSignUp, StartPreAuth and the inherit requests
    /// send authckey, so they see the value produced here.
    /// </summary>
    public void Initialize()
    {
        createConsumeKey();
    }

    /// <summary>
    /// Derives authckey from the Android id joined with the UUID, then hashed and hyphenated by
    /// consumeKeyFormat, and persists it through playerInfo.
    /// </summary>
    public void createConsumeKey()
    {
        string androidId = DeviceOptions.getAndroidId();
        string uuid = DeviceOptions.getUUID();
        authckey = androidId + uuid;

        // If either part is missing the key is cleared and nothing is saved, so later requests
        // send an empty consume_key.
        if(string.IsNullOrEmpty(androidId) || string.IsNullOrEmpty(uuid))
        {
            authckey = string.Empty;
            return;
        }

        if(string.IsNullOrEmpty(authckey))
        {
            return;
        }

        // Replaces the raw concatenation with its formatted SHA-256 digest before anything is
        // stored.
        authckey = consumeKeyFormat(authckey);

        // Saving is skipped when playerInfo already holds a non-empty ckey equal to go.authckey.
        if (!string.IsNullOrEmpty(go.playerInfo.ckey) && go.playerInfo.ckey == go.authckey)
        {
            return;
        }

        // Stores the new key in the player's system data and then writes the player data out; both
        // calls are needed for the key to be kept.
        go.playerInfo.SavePlayerSystemData(authckey);
        go.playerInfo.Save();
    }

    /// <summary>
    /// Hashes the UTF-8 bytes with SHA-256 and renders the 32 bytes as 64 upper-case hex digits,
    /// then inserts hyphens. Each Insert index already counts the hyphens added before it, so 8,
    /// 13, 18 and 23 give groups of 8, 4, 4, 4 and the remaining 44 digits, 68 characters in all.
    /// </summary>
    private static string consumeKeyFormat(string deviceId)
    {

        Byte[] bytes = Encoding.UTF8.GetBytes(deviceId);
        bytes = SHA256.Create().ComputeHash(bytes);
        var result = AppNet.ByteToString(bytes, "X2");

        result = result.Insert(8, "-");//ハイフン sha256をC#にダンクコーディング
        result = result.Insert(13, "-");
        result = result.Insert(18, "-");
        result = result.Insert(23, "-");

        return result;
    }

    /// <summary>
    /// Recomputed on every read: an HMAC-SHA256 of the serialized inherit data, returned as 64
    /// lower-case hex digits. LoginUpdateParam and Inherit send it next to the same serialization
    /// under info, so both values must come from playerInfo in the same state.
    /// </summary>
    public static string createInheritHashPlayerInfo
    {
        get
        {
            Encoding enc = Encoding.UTF8;
            String body = GlobalObject.instance.playerInfo.SerializeInheritData();
            string secret = string.Empty;
            byte[] bkey = enc.GetBytes(secret);
            string strReturn;
            using (System.Security.Cryptography.HMACSHA256 hmac =
                           new System.Security.Cryptography.HMACSHA256(bkey))
            {
                // ComputeHash also fills hmac.Hash, which the next line reads; the returned array
                // is not used directly.
                hmac.ComputeHash(enc.GetBytes(body));
                strReturn = AppNet.ByteToString(hmac.Hash, "x2");
            }

            return strReturn;
        }
    }

    /// <summary>
    /// Appends each byte formatted with the given format string: X2 gives two upper-case digits per
    /// byte and x2 two lower-case ones, so byte 10 becomes 0A or 0a. An empty array returns an
    /// empty string.
    /// </summary>
    public static string ByteToString(byte[] buff, string _format){
        string sbinary = string.Empty;
        for (int i=0; i< buff.Length; i++)
        {
            sbinary += buff[i].ToString(_format); // hex format
        }
        return sbinary;
    }

    /// <summary>
    /// Sends nothing; it only sets phase to Finished so a caller waiting for phase to settle
    /// continues at once.
    /// </summary>
    public void StartServerAlive()
    {
        phase = Phase.Finished;
    }

    /// <summary>
    /// Signs up with the player's current name; the SignUp handler resets playerInfo and the
    /// tutorial controller once a reply deserializes.
    /// </summary>
    public void StartSignUp()
    {
        phase = Phase.SignUp;
        StartConnecting(CreatePostParamSignUp(go.playerInfo.name), true);
    }

    /// <summary>
    /// The StartUp reply sets rulesURL, policyURL, banner URLs and, importantly, baseUrl, so
    /// everything sent after it goes to the server the reply names.
    /// </summary>
    public void StartStartUp()
    {
        phase = Phase.StartUp;
        StartConnecting(CreatePostParamStartUp(), true);
    }

    /// <summary>
    /// Builds an auth request with reauth 0 and the given code as consume key; an empty code falls
    /// back to playerInfo.ckey inside CreatePostParamAuth.
    /// </summary>
    public Net.PostParam CreatePostParamGetCkey(string _code)
    {
        return CreatePostParamAuth(0, _code);
    }

    /**
	 * スタートアップパラメータ生成
	 * @return
	 */
    public static Net.PostParam CreatePostParamStartUp()
    {
        // Platform suffix: android on Android and ios on every other platform, including the
        // editor.
        string api = "login/startup";
        if (Application.platform == RuntimePlatform.Android)
        {
            api += "/android";
        }
        else
        {
            api += "/ios";
        }
        Dictionary<string, string> paramList = new Dictionary<string, string>();

		GlobalObject go = GlobalObject.instance;
		// consume_key is only sent when GlobalObject exists; ver still has a value in that case
		// because clientVersion falls back on its own.
		if (go != null)
			paramList.Add("consume_key", go.playerInfo.ckey);
		paramList.Add("ver", clientVersion);
        paramList.Add("country_code", DeviceOptions.getCountrycode());
        paramList.Add("currency_code", DeviceOptions.getCurrencycode());

        // Signed with the app key rather than akey, since no user session exists yet at start-up.
        return CreatePostParamAppKey(api, paramList);
    }

    /**
     * 認証時のパラメータを生成.
     * @param reauth	リダウンロードフラグの明示的設定.cast
     * 					0:通常（データベースに保存されたckeyを利用する）
     * 					1:サーバーに送るckeyを明示的に入力し、利用する。
     * @param ckey 		クライアント醗行認証キー
     * @return			作成したパラメータ
     */
    public static Net.PostParam CreatePostParamAuth(int reauth, string ckey = null)
    {
        // Same platform suffix rule as StartUp: anything that is not Android is treated as ios.
        string api = "login/auth";
        if (Application.platform == RuntimePlatform.Android)
        {
            api += "/android";
        }
        else
        {
            api += "/ios";
        }
        // A null or empty ckey falls back to the stored playerInfo.ckey; if that is empty too, the
        // consume_key field is left out of the request below.
        if (string.IsNullOrEmpty(ckey))
        {
			ckey = go.playerInfo.ckey;
        }
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("ver", clientVersion);
        paramList.Add("dev", SystemInfo.deviceModel);
        paramList.Add("osv", SystemInfo.operatingSystem);

        //端末IDを送信する
        paramList.Add("device_id", GetDeviceId());

        paramList.Add("reauth", reauth.ToString());
        paramList.Add("country_code", DeviceOptions.getCountrycode());
        paramList.Add("currency_code", DeviceOptions.getCurrencycode());

        if (!string.IsNullOrEmpty(ckey))
        {
            paramList.Add("consume_key", ckey);
        }
        return CreatePostParamAppKey(api, paramList);
    }

    /**
     * バックアップデータを取る.
     * @param akey			ユーザー認証キー
     * @param userId		ユーザーID
     * @return				作成したパラメータ
     */
    public static Net.PostParam CreatePostParamUserBackUpData(string akey, int userId)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();

        // Sends no fields of its own; akey, uid, time and key are all added by
        // CreatePostParamAKey.
        return CreatePostParamAKey("login/auth/userbackupdata", akey, userId, paramList);
    }

    /**
	 * サインアップパラメータ生成
	 * @return
	 */
    public Net.PostParam CreatePostParamSignUp(string playerName)
    {
        string api = "login/signup";
        if (Application.platform == RuntimePlatform.Android)
        {
            api += "/android";
        }
        else
        {
            api += "/ios";
        }
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        // go.token is set by the Auth and LoginInherit handlers, so sign-up after either of them
        // carries the token it returned.
        paramList.Add("token", go.token);
        // Uses the authckey built by createConsumeKey, not playerInfo.ckey.
        paramList.Add("consume_key", authckey);
        paramList.Add("name", playerName);
        paramList.Add("ver", clientVersion);
        paramList.Add("dev", SystemInfo.deviceModel);
        paramList.Add("osv", SystemInfo.operatingSystem);

        //端末IDを送信する
        paramList.Add("device_id", GetDeviceId());

        paramList.Add("country_code", DeviceOptions.getCountrycode());
        paramList.Add("currency_code", DeviceOptions.getCurrencycode());

        return CreatePostParamAppKey(api, paramList);
    }

    public static Net.PostParam CreatePostParamPreUserData(int userId)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        // Signed with the app key; the uid is passed explicitly because no akey exists yet at this
        // point.
        paramList.Add("uid", userId.ToString());
        return CreatePostParamAppKey("login/pre/userdata", paramList);
    }

    public static Net.PostParam CreatePostParamPreAccount(string _ckey)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("ckey", _ckey);
        return CreatePostParamAppKey("login/pre/account", paramList);
    }

    public Net.PostParam CreatePostParamPreAuth(int userId, string ckey)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("ckey", authckey);
        paramList.Add("uid", go.playerInfo.userId.ToString());
        return CreatePostParamAppKey("login/pre/auth", paramList);
    }

    /**
	 * ログインキャンペーン一覧をロードするパラメータ生成
	 * @return
	 */
    public static Net.PostParam CreatePostParamGetLoginCampaigns(string akey, int userId)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        // Same platform choice as elsewhere: android on Android, ios otherwise.
        paramList.Add("platform", (Application.platform == RuntimePlatform.Android) ? "android" : "ios");
        return CreatePostParamAKey("login/campaign", akey, userId, paramList);
    }

    /**
	 * プレイヤー情報をロードするパラメータ生成
	 * @return
	 */
    public static Net.PostParam CreatePostParamGetPlayerData(string akey, int userId)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        return CreatePostParamAKey("player/getdata", akey, userId, paramList);
    }

    /// <summary>
    /// Requires akey and userId from a finished Auth; the reply resets playerInfo in the
    /// UserBackUpData branch.
    /// </summary>
    public void StartUserBackUpData()
    {
        phase = Phase.UserBackUpData;
        StartConnecting(CreatePostParamUserBackUpData(akey, userId), true);
    }

    /// <summary>
    /// Re-authenticates with reauth 1 and an explicit ckey; its reply goes to the Akey branch of
    /// Finished, which restores cachePhase and retries the request that got AkeyExpired. It uses
    /// Connecting, not StartConnecting.
    /// </summary>
    public void StartAkey(string ckey)
    {
        phase = Phase.Akey;
        Connecting(CreatePostParamAuth(1, ckey), true);
    }

    public void StartPreUserData(int _userId)
    {
        phase = Phase.PreUserData;
        StartConnecting(CreatePostParamPreUserData(_userId), true);
    }

    public void StartPreAccount(string ckey)
    {
        phase = Phase.PreAccount;
        StartConnecting(CreatePostParamPreAccount(ckey), true);
    }

    public void StartPreAuth(int _userId, string ckey)
    {
        phase = Phase.PreAuth;
        // The request built by CreatePostParamPreAuth carries authckey and the stored
        // playerInfo.userId.
        StartConnecting(CreatePostParamPreAuth(_userId, ckey), true);
    }

    public void StartAuth()
    {
        phase = Phase.Auth;
        // Authenticates with the locally built authckey and reauth 0.
        Net.PostParam cpp = CreatePostParamAuth(0, authckey);

        // The hkey field is attached only when go.hackData.CheckSend() is false; the Auth handler
        // calls hackData.OnSend after a successful reply.
        if (!go.hackData.CheckSend())
        {
            cpp.paramList.Add("hkey", go.hackData.GetHack().ToString());
        }

        StartConnecting(cpp, true);
    }

    /// <summary>
    /// Step of the akey-renewal chain started at the end of Finished; its reply goes through
    /// NextUpdater, which moves on to the next updater content.
    /// </summary>
    private void StartUpdaterInfo()
    {
        phase = Phase.UpdaterInfo;
        Connecting(CreatePostParamUpdaterInfo(userId), true);
    }

    /// <summary>
    /// Maps iPhonePlayer to ios and Android to android; every other platform keeps DEFAULT_TARGET.
    /// </summary>
    public static string GetDevice()
    {
        var target = DEFAULT_TARGET;
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                target = "ios";
                break;
            case RuntimePlatform.Android:
                target = "android";
                break;
            default:
                break;
        }
        return target;
    }

    public static Net.PostParam CreatePostParamUpdaterInfo(int uid)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("uid", uid.ToString());
        string platform = AppNet.GetDevice();
        // Example: on iPhone the path is info/attention/ios, signed with the app key.
        return CreatePostParamAppKey("info/attention/" + platform, paramList);
    }

    /// <summary>
    /// Resets every updater content once a fresh akey has arrived, so the next expiry starts the
    /// chain from the beginning.
    /// </summary>
    private void EndUpdater()
    {
        go.updater.ResetContent(CYSAREX.Updater.Content.All);
    }

    /// <summary>
    /// Clears the content just handled before asking for the next one, so GetNext does not return
    /// it again.
    /// </summary>
    private void NextUpdater(CYSAREX.Updater.Content current)
    {
        go.updater.ResetContent(current);
        StartUpdater();
    }


    /// <summary>
    /// Only the Info content has a request of its own; any other value from GetNext leads straight
    /// to StartAkey with the stored ckey, which ends the chain with a fresh akey.
    /// </summary>
    private void StartUpdater()
    {
        CYSAREX.Updater.Content content = go.updater.GetNext();
        switch (content)
        {
            case CYSAREX.Updater.Content.Info:
                StartUpdaterInfo();
                break;
            default:
                StartAkey(go.playerInfo.ckey);
                break;
        }
    }

    /// <summary>
    /// Loads banner images one per request: each CampaignBanner reply stores a texture and calls
    /// this method again, until CheckLoadComplete reports everything is loaded; then unused assets
    /// are unloaded and phase becomes Finished.
    /// </summary>
    public void StartGetCampaignBanner()
    {
        GlobalObject go = GlobalObject.instance;
        if (go.campaignBanner.CheckLoadComplete())
        {
            Resources.UnloadUnusedAssets();
            phase = Phase.Finished;
            return;
        }

        phase = Phase.CampaignBanner;
        // A plain fetch of the next banner URL, with no signed parameters.
        Connecting(go.campaignBanner.GetUrl());
    }

    public void StartLoginCampaigns()
    {
        phase = Phase.LoginCampaign;
        StartConnecting(CreatePostParamGetLoginCampaigns(akey, userId), true);
    }

    public void StartGetPlayerData()
    {
        phase = Phase.GetPlayerData;
        StartConnecting(CreatePostParamGetPlayerData(akey, userId), true);
    }

    /**
	 * デッキ更新パラメータ生成
	 * @return
	 */
    public static Net.PostParam CreatePostParamSaveDeck(string akey, int userId, int curDeck, int[][] decks)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("curdeck", curDeck.ToString());
        // decks is serialized with LitJson, so a jagged array {{1,2},{3}} is sent as [[1,2],[3]].
        string json = LitJson.JsonMapper.ToJson(decks);
        paramList.Add("decks", json);
        return CreatePostParamAKey("player/savedeck", akey, userId, paramList);
    }

    /**
	 * デッキ更新パラメータ生成
	 * @return
	 */
    public static Net.PostParam CreatePostParamSaveArenaDeck(string akey, int userId, int curDeck, int[][] decks)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("curdeck", curDeck.ToString());
        string json = LitJson.JsonMapper.ToJson(decks);
        paramList.Add("decks", json);
        return CreatePostParamAKey("player/savearenadeck", akey, userId, paramList);
    }

    public static Net.PostParam CreatePostParamSaveAuraBook(string akey, int userId, int bid)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();

        paramList.Add("bid", bid.ToString());

        return CreatePostParamAKey("player/saveaurabook", akey, userId, paramList);
    }

    // 待ち受け覚醒済みのオーラブックを入れ替える
    public static Net.PostParam CreatePostParamEjectAuraBook(string akey, int userId)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();

        // Same endpoint as CreatePostParamSaveAuraBook but without bid.
        return CreatePostParamAKey("player/saveaurabook", akey, userId, paramList);
    }

    public void StartSaveDeck(int curDeck, int[][] decks)
    {
        // While the main tutorial expects DeckSetupComplete next, the deck is saved through
        // tutorial progress 4 instead of player/savedeck, and the reply goes to that progress
        // phase.
        if (TutorialController.isReady && TutorialController.instance.IsNextPhaseMain(TutorialController.PhaseMain.DeckSetupComplete))
        {
            phase = Phase.TutorialMainProgress4;
            StartConnecting(CreatePostParamTutorialMainSaveDeck(akey, userId, curDeck, decks, 4), true);
        }
        else
        {
            phase = Phase.SaveDeck;
            StartConnecting(CreatePostParamSaveDeck(akey, userId, curDeck, decks), true);
        }
    }

    public void StartSaveArenaDeck(int curDeck, int[][] decks)
    {
        phase = Phase.SaveArenaDeck;
        StartConnecting(CreatePostParamSaveArenaDeck(akey, userId, curDeck, decks), true);
    }

    public void StartSaveAuraBook(int bid)
    {
        phase = Phase.AuraBookSet;
        // StartSaveAuraBook and EjectSaveAuraDeck share Phase.AuraBookSet, so the same handler
        // parses both replies.
        StartConnecting(CreatePostParamSaveAuraBook(akey, userId, bid), true);
    }

    public void EjectSaveAuraDeck()
    {
        phase = Phase.AuraBookSet;
        StartConnecting(CreatePostParamEjectAuraBook(akey, userId), true);
    }

    /**
	 * ユニット売却パラメータ生成
	 * @return
	 */
    public static Net.PostParam CreatePostParamSellUnit(string akey, int userId, int[] unitNoList)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();

        List<string> unitCsvList = new List<string>();
        foreach (int unitNo in unitNoList)
        {
            unitCsvList.Add(unitNo.ToString());
        }

        // Unit numbers are joined with commas, so {12, 40} is sent as 12,40; an empty array sends
        // an empty string.
        paramList.Add("units", string.Join(",", unitCsvList.ToArray()));

        return CreatePostParamAKey("mix/sell", akey, userId, paramList);
    }

    /**
	 * オーラ本売却パラメータ生成
	 * @return
	 */
    public static Net.PostParam CreatePostParamSellAuraBook(string akey, int userId, int bid, int amount)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();

        paramList.Add("bid", bid.ToString());
        paramList.Add("amount", amount.ToString());

        return CreatePostParamAKey("mix/aurabooksell", akey, userId, paramList);
    }

    /**
	 * ユニット強化パラメータ生成
	 * @return
	 */
    public static Net.PostParam CreatePostParamPowerUp(string akey, int userId, int baseUnitNo, int[] sozaiUnitNoList, PowerUpType type)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();

        List<string> sozaiUnitNoCsvList = new List<string>();
        foreach (int sozaiUnitNo in sozaiUnitNoList)
        {
            sozaiUnitNoCsvList.Add(sozaiUnitNo.ToString());
        }

        paramList.Add("base", baseUnitNo.ToString());
        // Material units go out as a comma list under add; the job-change builder uses materials
        // for the same kind of list.
        paramList.Add("add", string.Join(",", sozaiUnitNoCsvList.ToArray()));

        string api = string.Empty;
        // Normal, Skill, Ability and Param each pick their own mix endpoint; Null and other values
        // fall back to mix/powerup.
        switch (type)
        {
            case PowerUpType.Normal:    api = "mix/powerup";     break;
            case PowerUpType.Skill:     api = "mix/skillup";     break;
            case PowerUpType.Ability:   api = "mix/abilityup";   break;
            case PowerUpType.Param:     api = "mix/boost";       break;
            default:                    api = "mix/powerup";     break;
        }

        return CreatePostParamAKey(api, akey, userId, paramList);
    }

    /// <summary>
    /// Same base and add fields as a normal power-up, but the endpoint name comes from
    /// TutorialController for the given tutorial phase.
    /// </summary>
    public static Net.PostParam CreatePostParamTutorialMainPowerUp(string akey, int userId, int baseUnitNo, int[] sozaiUnitNoList, int tutorialPhase)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();

        List<string> sozaiUnitNoCsvList = new List<string>();
        foreach (int sozaiUnitNo in sozaiUnitNoList)
        {
            sozaiUnitNoCsvList.Add(sozaiUnitNo.ToString());
        }

        paramList.Add("base", baseUnitNo.ToString());
        paramList.Add("add", string.Join(",", sozaiUnitNoCsvList.ToArray()));

        string api = TutorialController.GetPhaseMainAPIName(tutorialPhase);

        return CreatePostParamAKey(api, akey, userId, paramList);
    }

    /**
	 * ジョブチェンジパラメータ生成
	 * @return
	 */
    public static Net.PostParam CreatePostParamJobChange(string akey, int userId, int baseUnitNo, int[] sozaiUnitNoList, JobType type)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();

        List<string> sozaiUnitNoCsvList = new List<string>();
        foreach (int sozaiUnitNo in sozaiUnitNoList)
        {
            sozaiUnitNoCsvList.Add(sozaiUnitNo.ToString());
        }

        paramList.Add("base", baseUnitNo.ToString());
        // Materials are sent under materials, not add as in the power-up builders.
        paramList.Add("materials", string.Join(",", sozaiUnitNoCsvList.ToArray()));

        string api = string.Empty;

        // Normal, Ultimate and Degeneracy map to three mix endpoints, and any other value falls
        // back to the normal job change.
        switch (type)
        {
            case JobType.Normal:        api = "mix/jobchange";     break;
            case JobType.Ultimate:      api = "mix/exjobchange";   break;
            case JobType.Degeneracy:    api = "mix/degjobchenge";  break;
            default:                    api = "mix/jobchange";     break;
        }

        return CreatePostParamAKey(api, akey, userId, paramList);
    }

    /**
	 * ガチャパラメータ生成
	 * @return
	 */
    public static Net.PostParam CreatePostParamGacha(string akey, int userId, GachaMode mode)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();

        string api = string.Empty;
        switch (mode)
        {
            case GachaMode.Point1:
            case GachaMode.Point10:
                api = "gacha/normal";
                // Point1 and Point10 are 1 and 2 in GachaMode and are sent unchanged.
                paramList.Add("mode", ((int)mode).ToString());
                break;
            case GachaMode.Rare:
            case GachaMode.RareMulti:
                api = "gacha/rare";
                // Rare is 3 and RareMulti is 4, so subtracting 2 sends 1 and 2 to the rare
                // endpoint.
                paramList.Add("mode", ((int)mode - 2).ToString());
                break;
            case GachaMode.Event:
                // Event sends no mode field.
                api = "gacha/event";
                break;
        }

        return CreatePostParamAKey(api, akey, userId, paramList);
    }

    public static Net.PostParam CreatePostParamTutorialMainGacha(string akey, int userId, int tutorialPhase)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();

        // No fields besides the auth ones; the tutorial phase alone decides the endpoint.
        string api = TutorialController.GetPhaseMainAPIName(tutorialPhase);

        return CreatePostParamAKey(api, akey, userId, paramList);
    }

    public void StartSellUnit(int[] unitNoList)
    {
        phase = Phase.SellUnit;
        StartConnecting(CreatePostParamSellUnit(akey, userId, unitNoList), true);
    }

    public void StartSellAuraBook(int bid, int amount)
    {
        phase = Phase.AuraBookSell;
        StartConnecting(CreatePostParamSellAuraBook(akey, userId, bid, amount), true);
    }

    public void StartPowerUp(int baseUnitNo, int[] sozaiUnitNoList)
    {
        // While the tutorial expects MixComplete next, the power-up goes through tutorial progress
        // 6 instead of mix/powerup.
        if (TutorialController.isReady && TutorialController.instance.IsNextPhaseMain(TutorialController.PhaseMain.MixComplete))
        {
            phase = Phase.TutorialMainProgress6;
            StartConnecting(CreatePostParamTutorialMainPowerUp(akey, userId, baseUnitNo, sozaiUnitNoList, 6), true);
        }
        else
        {
            phase = Phase.PowerUp;
            StartConnecting(CreatePostParamPowerUp(akey, userId, baseUnitNo, sozaiUnitNoList, PowerUpType.Normal), true);
        }
    }

    public void StartSkillUp(int baseUnitNo, int[] sozaiUnitNoList)
    {
        phase = Phase.SkillUp;
        StartConnecting(CreatePostParamPowerUp(akey, userId, baseUnitNo, sozaiUnitNoList, PowerUpType.Skill),true);
    }

    public void StartAbilityUp(int baseUnitNo, int[] sozaiUnitNoList)
    {
        phase = Phase.AbilityUp;
        StartConnecting(CreatePostParamPowerUp(akey, userId, baseUnitNo, sozaiUnitNoList, PowerUpType.Ability), true);
    }

    public void StartParameterBoost(int baseUnitNo, int[] sozaiUnitNoList)
    {
        phase = Phase.ParameterBoost;
        StartConnecting(CreatePostParamPowerUp(akey, userId, baseUnitNo, sozaiUnitNoList, PowerUpType.Param), true);
    }

    public void StartJobChange(int baseUnitNo, int[] sozaiUnitNoList)
    {
        phase = Phase.JobChange;
        StartConnecting(CreatePostParamJobChange(akey, userId, baseUnitNo, sozaiUnitNoList, JobType.Normal), true);
    }

    public void StartUltJobChange(int baseUnitNo, int[] sozai2UnitNoList)
    {
        phase = Phase.UltJobChange;
        StartConnecting(CreatePostParamJobChange(akey, userId, baseUnitNo, sozai2UnitNoList, JobType.Ultimate), true);
    }

    public void StartDegJobChange(int baseUnitNo, int[] sozai3UnitNoList)
    {
        phase = Phase.DegJobChange;
        StartConnecting(CreatePostParamJobChange(akey, userId, baseUnitNo, sozai3UnitNoList, JobType.Degeneracy), true);
    }

    public void StartGacha(GachaMode mode)
    {
        // In the tutorial, ScoutGachaComplete routes to progress 3 and RareGachaComplete to
        // progress 7, and both ignore mode; any other case draws from the normal gacha endpoint.
        if (TutorialController.isReady)
        {
            TutorialController tutorial = TutorialController.instance;
            if (tutorial.IsNextPhaseMain(TutorialController.PhaseMain.ScoutGachaComplete))
            {
                phase = Phase.TutorialMainProgress3;
                StartConnecting(CreatePostParamTutorialMainGacha(akey, userId, 3), true);
            }
            else if (tutorial.IsNextPhaseMain(TutorialController.PhaseMain.RareGachaComplete))
            {
                phase = Phase.TutorialMainProgress7;
                StartConnecting(CreatePostParamTutorialMainGacha(akey, userId, 7), true);
            }
            else
            {
                phase = Phase.Gacha;
                StartConnecting(CreatePostParamGacha(akey, userId, mode), true);
            }
        }
        else
        {
            phase = Phase.Gacha;
            StartConnecting(CreatePostParamGacha(akey, userId, mode), true);
        }
    }

    /// <summary>
    /// Loads gacha banner contents one per request in the same loop style as
    /// StartGetCampaignBanner; once all are loaded, textures are equipped before unused assets are
    /// unloaded.
    /// </summary>
    public void StartGetGachaBanner()
    {
        GlobalObject go = GlobalObject.instance;
        if (go.campaignGachaBanner.ComplateLoadContents())
        {
            go.campaignGachaBanner.EquipLoadTextures();
            Resources.UnloadUnusedAssets();
            phase = Phase.Finished;
            return;
        }

        phase = Phase.GachaBanner;
        Connecting(go.campaignGachaBanner.GetURL());
    }

    /**
     * ショップ情報取得パラメータ生成
     * @return
     */
    public static Net.PostParam CreatePostParamShop(string akey, int userId, ShopType type)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();        
        // Example: ShopType.Recover gives the path shop/Recover.
        return CreatePostParamAKey("shop/" + type.ToString(), akey, userId, paramList);
    }

    public void StartShop(ShopType type)
    {
        phase = Phase.Shop;
        StartConnecting(CreatePostParamShop(akey, userId, type),true);
    }

    /**
     * フレンドパラメータ生成
     * @return
     */
    public static Net.PostParam CreatePostParamFriend(string akey, int userId, FriendApi api, int fid)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("fid", fid.ToString());
        // Example: FriendApi.Accept gives the path friend/Accept; fid is sent for every call.
        return CreatePostParamAKey("friend/" + api.ToString(), akey, userId, paramList);
    }

    public void StartFriend(FriendApi api, int fid)
    {
        // ReqCancel sends nothing here and finishes immediately; every other call records
        // friendApi before sending so the Friend handler accepts the right extra codes.
        if (api == FriendApi.ReqCancel)
        {
            phase = Phase.Finished;
            return;
        }

        phase = Phase.Friend;
        friendApi = api;
        StartConnecting(CreatePostParamFriend(akey, userId, api, fid),true);
    }

    public void StartSearchId(int searchUserId)
    {
        phase = Phase.SearchId;
        // Uses the Search friend call but its own phase, so the SearchId handler, which also
        // accepts UserNotExist, parses the reply.
        StartConnecting(CreatePostParamFriend(akey, userId, FriendApi.Search, searchUserId), true);
    }


    public static Net.PostParam CreatePostParamFriendRequestGetList(string akey, int userId)
    {
        var paramList = new Dictionary<string, string>();
        return CreatePostParamAKey("friend/request/getlist", akey, userId, paramList);
    }

    public void StartRequestGetList(bool isApi)
    {
        // With isApi false nothing is sent and phase goes straight to Finished; StartRequestCancel
        // and StartRejectAll follow the same pattern.
        if (isApi)
        {
            phase = Phase.FriendRequestGetList;
            StartConnecting(CreatePostParamFriendRequestGetList(akey, userId), true);
        }
        else
        {
            phase = Phase.Finished;
        }
    }


    public static Net.PostParam CreatePostParamFriendRequestCancel(string akey, int userId, int fid)
    {
        var paramList = new Dictionary<string, string>();
        paramList.Add("fid", fid.ToString());
        return CreatePostParamAKey("friend/request/cancel", akey, userId, paramList);
    }

    public void StartRequestCancel(int fid, bool isApi)
    {
        if (isApi)
        {
            phase = Phase.FriendRequestCancel;
            StartConnecting(CreatePostParamFriendRequestCancel(akey, userId, fid), true);
        }
        else
        {
            phase = Phase.Finished;
        }
    }

    public static Net.PostParam CreatePostParamFriendRejectAll(string akey, int userId)
    {
        var paramList = new Dictionary<string, string>();
        return CreatePostParamAKey("friend/reject/all", akey, userId, paramList);
    }
    
    public void StartRejectAll(bool isApi)
    {
        if (isApi)
        {
            phase = Phase.FriendRejectAll;
            StartConnecting(CreatePostParamFriendRejectAll(akey, userId), true);
        }
        else
        {
            phase = Phase.Finished;
        }
    }

    public static Net.PostParam CreatePostParamHelpers(string akey, int userId, int stageId)
    {
        var paramList = new Dictionary<string, string>();
        paramList.Add("stage", stageId.ToString());
        return CreatePostParamAKey("friend/helpers", akey, userId, paramList);
    }

    public static Net.PostParam CreatePostParamMails(string akey, int userId)
    {
        var paramList = new Dictionary<string, string>();
        return CreatePostParamAKey("player/mails/list", akey, userId, paramList);
    }

    public void StartMails()
    {
        phase = Phase.Mails;
        StartConnecting(CreatePostParamMails(akey, userId),true);
    }


    public static Net.PostParam CreatePostParamMailDetail(string akey, int userId, int mailId)
    {
        var paramList = new Dictionary<string, string>();
        paramList.Add("mailid", mailId.ToString());
        return CreatePostParamAKey("player/mails/view", akey, userId, paramList);
    }

    public void StartMailDetail(int mailId)
    {
        phase = Phase.MailDetail;
        StartConnecting(CreatePostParamMailDetail(akey, userId, mailId), true);
    }

    public void StartMailGetAll()
    {
        phase = Phase.MailGetAll;
        // Sends no getmailnum or mailfilter fields; the overload below supplies them.
        var param = CreatePostParamAKey("player/mails/getallmail", akey, userId, new Dictionary<string, string> { });
        StartConnecting(param, true);
    }

    public static Net.PostParam CreatePostParamMailGetAll(string akey, int userId, int mailCount, int filterBit)
    {
        var paramList = new Dictionary<string, string>();
        paramList.Add("getmailnum", mailCount.ToString());
        paramList.Add("mailfilter", filterBit.ToString());

        return CreatePostParamAKey("player/mails/getallmail", akey, userId, paramList);
    }

    public void StartMailGetAll(int mailCount, int filterBit)
    {
        phase = Phase.MailGetAll;
        StartConnecting(CreatePostParamMailGetAll(akey, userId, mailCount, filterBit), true);
    }


    public static Net.PostParam CreatePostParamBirthDayCheck(string akey, int userId)
    {
        var paramList = new Dictionary<string, string>();
        return CreatePostParamAKey("player/setbirth/check", akey, userId, paramList);
    }

    public void StartBirthDayCheck()
    {
        phase = Phase.BirthDayCheck;
        StartConnecting(CreatePostParamBirthDayCheck(akey, userId), true);
    }

    public static Net.PostParam CreatePostParamSetBirthDay(string akey, int userId, string birthDay)
    {
        var paramList = new Dictionary<string, string>();
        paramList.Add("birth", birthDay);
        return CreatePostParamAKey("player/setbirth", akey, userId, paramList);
    }

    public void StartSetBirthDay(string birthDay)
    {
        phase = Phase.SetBirthDay;
        StartConnecting(CreatePostParamSetBirthDay(akey, userId, birthDay), true);
    }

    public static Net.PostParam CreatePostParamGetProductIdsServer(string akey, int userId)
    {
        var paramList = new Dictionary<string, string>();
        // Every platform that is not Android asks for the appstore list.
        var platform = Application.platform != RuntimePlatform.Android ? "appstore" : "googleplay";
        var api = "shop/purchaseitemlist/" + platform;
        return CreatePostParamAKey(api, akey, userId, paramList);
    }

    public void StartGetProductIdsServer()
    {
        phase = Phase.GetProductIdsServer;
        StartConnecting(CreatePostParamGetProductIdsServer(akey, userId), true);
     
    }

    /// <summary>
    /// Builds the same request as CreatePostParamGetProductIdsServer; only the phase differs, and
    /// GetProductIdsShop is ended by SendPurchaseSucceededEvent or SendPurchaseNotSupported rather
    /// than by Finished.
    /// </summary>
    public static Net.PostParam CreatePostParamGetProductIdsShop(string akey, int userId)
    {
        var paramList = new Dictionary<string, string>();
        var platform = Application.platform != RuntimePlatform.Android ? "appstore" : "googleplay";
        var api = "shop/purchaseitemlist/" + platform;
        return CreatePostParamAKey(api, akey, userId, paramList);
    }

    public void StartGetProductIdsShop()
    {
        phase = Phase.GetProductIdsShop;
        StartConnecting(CreatePostParamGetProductIdsShop(akey, userId), true);
    }

    public static Net.PostParam CreatePostParamPurchaseProduct(string akey, int userId, string OrderId, string Receipt, string Signature, string productId, string currencycode)
    {
        var paramList = new Dictionary<string, string>();
        paramList.Add("order", OrderId);
        paramList.Add("receipt", Receipt);
        paramList.Add("signature", Signature);
        paramList.Add("product", productId);
        paramList.Add("currencycode", currencycode);

        // The store segment is appstore on every platform that is not Android and googleplay on
        // Android.
        var platform = Application.platform != RuntimePlatform.Android ? "appstore" : "googleplay";
        var api = "shop/purchase/" + platform;
        return CreatePostParamAKey(api, akey, userId, paramList);
    }

    public void StartPurchaseProduct(SendPurchaseProduct sendPurchaseProduct)
    {
        // Stores the purchase data in PurchaseManager before sending, so it is available there
        // while the request is running.
        PurchaseManager.instance.purchaseParam = sendPurchaseProduct;
        phase = Phase.PurchaseProduct;
        StartConnecting(CreatePostParamPurchaseProduct(akey, userId, sendPurchaseProduct.OrderId, sendPurchaseProduct.Receipt, sendPurchaseProduct.Signature, sendPurchaseProduct.ProductId, sendPurchaseProduct.currencyCode), true);
    }

    public static Net.PostParam CreatePostParamPurchaseLANDALIN(string akey, int userId, string productId)
    {
        var paramList = new Dictionary<string, string>();
        paramList.Add("order", productId);
        // Platform is sent as 100 on every platform that is not Android and 200 on Android.
        paramList.Add("platform", (Application.platform != RuntimePlatform.Android ? 100 : 200).ToString());

        var api = "shop/paymentinfo/getstatus";//購入の可否を問う
        return CreatePostParamAKey(api, akey, userId, paramList);
    }

    public void StartPurchaseLANDALIN(string productId)
    {
        phase = Phase.purchaseLANDALIN;
        // The product id is Base64-encoded through PurchaseManager before it becomes the order
        // field.
        StartConnecting(CreatePostParamPurchaseLANDALIN(akey, userId, PurchaseManager.Base64Encode(productId)), true);
    }

    public static Net.PostParam CreatePostParamDungeonList(string akey, int userId, DungeonType dungeonType)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();

        // Normal, Special and All have endpoints; None and any other value return null.
        switch (dungeonType)
        {
            case DungeonType.Normal:
                return CreatePostParamAKey("player/dungeonlist/normal", akey, userId, paramList);
            case DungeonType.Special:
                return CreatePostParamAKey("player/dungeonlist/special", akey, userId, paramList);
            case DungeonType.All:
                return CreatePostParamAKey("player/dungeonlist", akey, userId, paramList);
        }
        return null;
    }

    public void SkipDungeonList()
    {
        phase = Phase.Finished;
    }

    public void StartDungeonList(DungeonType dungeonType)
    {
        phase = Phase.DungeonList;
        _dungeonType = dungeonType;
        // _dungeonType must be set before the reply arrives, because the DungeonList handler reads
        // it to choose the response type.
        StartConnecting(CreatePostParamDungeonList(akey, userId, dungeonType), true);
    }

    public static Net.PostParam CreatePostParamDungeonToken(string akey, int userId, int type)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("type", type.ToString());
        // The current battle hash is sent only when the one held by go.net is non-empty.
        if (!string.IsNullOrEmpty(go.net.hash))
            paramList.Add("hash", go.net.hash);

        return CreatePostParamAKey("dungeon/token/create", akey, userId, paramList);
    }

    public void StartDungeonToken(int type)
    {
        phase = Phase.DungeonToken;
        StartConnecting(CreatePostParamDungeonToken(akey, userId, type), true);
    }

    public static Net.PostParam CreatePostParamDungeonSneak(string akey, int userId, int dungeonId, int stageId, int fid)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("dungeon", dungeonId.ToString());
        paramList.Add("stage", stageId.ToString());
        // go.retryToken is the token stored by the DungeonToken handler, so a token request
        // normally comes first.
        paramList.Add("token", go.retryToken);
        // A negative fid means no helper: fid, unit and ablv are all left out; unit and ablv also
        // need playerInfo.friend to be set.
        if (fid >= 0)
        {
            paramList.Add("fid", fid.ToString());
            MemberInfo friend = go.playerInfo.friend;
            if (friend != null)
            {
                paramList.Add("unit", friend.unitId.ToString());
                paramList.Add("ablv", friend.abilityLevel.ToString());
            }
        }

        // The endpoint follows the stored dungeonTypeIndex rather than a parameter; Arena and
        // values outside the enum return null.
        switch ((SneakDungeonType)GlobalObject.instance.playerInfo.dungeonTypeIndex)
        {
            case SneakDungeonType.Normal:
                return CreatePostParamAKey("dungeon/sneakdungeon", akey, userId, paramList);
            case SneakDungeonType.Special:
                return CreatePostParamAKey("dungeon/specialdungeon", akey, userId, paramList);
            case SneakDungeonType.Hard:
                return CreatePostParamAKey("dungeon/harddungeon", akey, userId, paramList);
        }
        return null;
    }

    public void StartDungeonSneak(int dungeonId, int stageId, int fid)
    {
        phase = Phase.DungeonSneak;
        StartConnecting(CreatePostParamDungeonSneak(akey, userId, dungeonId, stageId, fid), true);
    }

    public static Net.PostParam CreatePostParamDungeonContinue(string akey, int userId, int dungeonId, int stageId, string hash)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("dungeon", dungeonId.ToString());
        paramList.Add("stage", stageId.ToString());
        // The hash is passed in by the caller here, while give-up uses the hash field directly.
        paramList.Add("hash", hash);
        paramList.Add("token", go.retryToken);
        return CreatePostParamAKey("dungeon/continue", akey, userId, paramList);
    }

    public void StartDungeonContinue(int dungeonId, int stageId, string hash)
    {
        phase = Phase.DungeonContinue;
        StartConnecting(CreatePostParamDungeonContinue(akey, userId, dungeonId, stageId, hash), true);
    }

    public static Net.PostParam CreatePostParamDungeonGiveUp(string akey, int userId, int dungeonId, int stageId, string hash)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("dungeon", dungeonId.ToString());
        paramList.Add("stage", stageId.ToString());
        paramList.Add("hash", hash);
        paramList.Add("token", go.retryToken);
        return CreatePostParamAKey("dungeon/giveupdungeon", akey, userId, paramList);
    }

    public void StartResDungeonGiveUp(int dungeonId, int stageId)
    {
        phase = Phase.DugeonGiveUp;
        // Sends the hash field, which is set by the last successful sneak reply.
        StartConnecting(CreatePostParamDungeonGiveUp(akey, userId, dungeonId, stageId, hash), true);
    }

    public static Net.PostParam CreatePostParamDungeonClear(string akey, int userId, int dungeonId, int stageId, string hash, int ring, ResUnit[] units, int[] gems, int[] auraBooks, int bonus)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("dungeon", dungeonId.ToString());
        paramList.Add("stage", stageId.ToString());
        paramList.Add("hash", hash);
        paramList.Add("ring", ring.ToString());

        List<string> unitCsvList = new List<string>();
        // Only each unit's uid is sent, joined with commas; gems are joined the same way.
        foreach (ResUnit unit in units)
        {
            unitCsvList.Add(unit.uid.ToString());
        }

        List<string> gemsCsvList = new List<string>();
        foreach (int gem in gems)
        {
            gemsCsvList.Add(gem.ToString());
        }

        paramList.Add("units", string.Join(",", unitCsvList.ToArray()));
        paramList.Add("gems", string.Join(",", gemsCsvList.ToArray()));


        // books is added only when there is at least one aura book; an empty array leaves the
        // field out.
        if (auraBooks.Length > 0)
        {
            List<string> auraBooksCsvList = new List<string>();
            foreach (int auraBook in auraBooks)
            {
                auraBooksCsvList.Add(auraBook.ToString());
            }
            paramList.Add("books", string.Join(",", auraBooksCsvList.ToArray()));
        }

        paramList.Add("bonus", bonus.ToString());
        paramList.Add("token", go.retryToken);
        return CreatePostParamAKey("dungeon/cleardungeon", akey, userId, paramList);
    }

    public void StartDungeonClear(int dungeonId, int stageId, int ring, ResUnit[] units, int[] gems, int[] auraBooks, bool bonusPerfect, bool bonusTime, bool bonusSkillFinish)
    {
        // Example: a perfect clear with a skill finish but no time bonus gives 1 | 4 = 5.
        int bonus = (bonusPerfect ? DUNGEON_CLEAR_BONUS_PERFECT : 0) | (bonusTime ? DUNGEON_CLEAR_BONUS_TIME : 0) | (bonusSkillFinish ? DUNGEON_CLEAR_BONUS_SKILL_FINISH : 0);
        if (TutorialController.isReady)
        {
            TutorialController tutorial = TutorialController.instance;
            // Mission1Complete routes the clear through tutorial progress 2 and Mission2Complete
            // through progress 5; both use the tutorial builder, which sends no auraBooks or
            // token.
            if (tutorial.IsNextPhaseMain(TutorialController.PhaseMain.Mission1Complete))
            {
                phase = Phase.TutorialMainProgress2;
                StartConnecting(CreatePostParamTutorialMainDungeonClear(akey, userId, dungeonId, stageId, hash, ring, units, gems, 2, bonus), true);
            }
            else if (tutorial.IsNextPhaseMain(TutorialController.PhaseMain.Mission2Complete))
            {
                phase = Phase.TutorialMainProgress5;
                StartConnecting(CreatePostParamTutorialMainDungeonClear(akey, userId, dungeonId, stageId, hash, ring, units, gems, 5, bonus), true);
            }
            else
            {
                phase = Phase.DungeonClear;
                StartConnecting(CreatePostParamDungeonClear(akey, userId, dungeonId, stageId, hash, ring, units, gems, auraBooks, bonus), true);
            }
        }
        else
        {
            phase = Phase.DungeonClear;
            StartConnecting(CreatePostParamDungeonClear(akey, userId, dungeonId, stageId, hash, ring, units, gems, auraBooks, bonus), true);
        }
    }

    public static Net.PostParam CreatePostParamTutorialMainDungeonClear(string akey, int userId, int dungeonId, int stageId, string hash, int ring, ResUnit[] units, int[] gems, int tutorialPhase, int bonus)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("dungeon", dungeonId.ToString());
        paramList.Add("stage", stageId.ToString());
        paramList.Add("hash", hash);
        paramList.Add("ring", ring.ToString());
        paramList.Add("bonus", bonus.ToString());

        // The endpoint comes from TutorialController for the given progress number instead of
        // dungeon/cleardungeon.
        string api = TutorialController.GetPhaseMainAPIName(tutorialPhase);

        return CreatePostParamAKey(api, akey, userId, paramList);
    }

    public static Net.PostParam CreatePostParamTreasureHunterToken(string akey, int userId, int type)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        if (!string.IsNullOrEmpty(go.net.hash))
            paramList.Add("hash", go.net.hash);

        var apiList = new string[]{ "treasurehunter/sneak/token",
                                    "treasurehunter/continue/token",
                                    "treasurehunter/giveup/token",
                                    "treasurehunter/clear/token"
                                  };
        // Mathf.Min clamps the index from above, so a type of 5 uses min(5, 3) = 3, the clear
        // token endpoint.
        var api = apiList[Mathf.Min(type, apiList.Length - 1)];

        return CreatePostParamAKey(api, akey, userId, paramList);
    }

    public void StartTreasureHunterToken(int type)
    {
        phase = Phase.TreasureHunterToken;
        StartConnecting(CreatePostParamTreasureHunterToken(akey, userId, type), true);
    }

    public static Net.PostParam CreatePostParamTreasureHunterSneak(string akey, int userId, int dungeonId, int stageId, int[] main, int[] sub)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("dungeon", dungeonId.ToString());
        // The stage number travels as floor in all treasure-hunter requests.
        paramList.Add("floor", stageId.ToString());
        // main and sub are serialized as JSON arrays, so {1, 2} goes out as [1,2].
        string mainstr = LitJson.JsonMapper.ToJson(main);
        paramList.Add("main", mainstr);
        string substr = LitJson.JsonMapper.ToJson(sub);
        paramList.Add("sub", substr);
        paramList.Add("token", go.retryToken);

        return CreatePostParamAKey("treasurehunter/sneak", akey, userId, paramList);
    }

    public void StartTreasureHunterSneak(int dungeonId, int stageId, int[] main, int[] sub)
    {
        phase = Phase.TreasureHunterSneak;
        StartConnecting(CreatePostParamTreasureHunterSneak(akey, userId, dungeonId, stageId, main, sub), true);
    }

    public static Net.PostParam CreatePostParamTreasureHunterContinue(string akey, int userId, int dungeonId, int stageId, string hash)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("dungeon", dungeonId.ToString());
        paramList.Add("floor", stageId.ToString());
        paramList.Add("hash", hash);
        paramList.Add("token", go.retryToken);

        return CreatePostParamAKey("treasurehunter/continue", akey, userId, paramList);
    }

    public void StartTreasureHunterContinue(int dungeonId, int stageId, string hash)
    {
        phase = Phase.TreasureHunterContinue;
        StartConnecting(CreatePostParamTreasureHunterContinue(akey, userId, dungeonId, stageId, hash), true);
    }

    public static Net.PostParam CreatePostParamTreasureHunterGiveUp(string akey, int userId, int dungeonId, int stageId, string hash)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("dungeon", dungeonId.ToString());
        paramList.Add("floor", stageId.ToString());
        paramList.Add("hash", hash);
        paramList.Add("token", go.retryToken);

        return CreatePostParamAKey("treasurehunter/giveup", akey, userId, paramList);
    }

    public void StartTreasureHunterGiveUp(int dungeonId, int stageId)
    {
        phase = Phase.TreasureHunterGiveup;
        // Sends the hash field from the last successful treasure-hunter sneak or clear.
        StartConnecting(CreatePostParamTreasureHunterGiveUp(akey, userId, dungeonId, stageId, hash), true);
    }

    public static Net.PostParam CreatePostParamTreasureHunterClear(string akey, int userId, int dungeonId, int stageId, string hash, int[] main, int[] sub, int[] dead, int[] auraBooks)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("dungeon", dungeonId.ToString());
        paramList.Add("floor", stageId.ToString());
        paramList.Add("hash", hash);

        // books is only sent when at least one aura book is given.
        if (auraBooks.Length > 0)
        {
            List<string> auraBooksCsvList = new List<string>();
            foreach (int auraBook in auraBooks)
            {
                auraBooksCsvList.Add(auraBook.ToString());
            }
            paramList.Add("books", string.Join(",", auraBooksCsvList.ToArray()));
        }

        {
            string mainstr = LitJson.JsonMapper.ToJson(main);
            paramList.Add("main", mainstr);
        }
        {
            string substr = LitJson.JsonMapper.ToJson(sub);
            paramList.Add("sub", substr);
        }
        {
            string deadstr = LitJson.JsonMapper.ToJson(dead);
            paramList.Add("dead", deadstr);
        }

        paramList.Add("token", go.retryToken);
        return CreatePostParamAKey("treasurehunter/clear", akey, userId, paramList);
    }

    public void StartTreasureHunterClear(int dungeonId, int stageId, int[] main, int[] sub, int[] dead, int[] auraBooks)
    {
        phase = Phase.TreasureHunterClear;
        // The clear reply replaces the hash field, so a later request reuses the new value.
        StartConnecting(CreatePostParamTreasureHunterClear(akey, userId, dungeonId, stageId, hash, main, sub, dead, auraBooks), true);
    }

    public static Net.PostParam CreatePostParamTreasureHunterInfo(string akey, int userId)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        // An empty string is sent when go.retryToken is null or empty, so the token field is
        // always present.
        paramList.Add("token",  !string.IsNullOrEmpty(go.retryToken) ? go.retryToken : string.Empty );

        return CreatePostParamAKey("treasurehunter/info", akey, userId, paramList);
    }

    public void StartTxHInfo()
    {
        phase = Phase.TreasureHunterInfo;
        StartConnecting(CreatePostParamTreasureHunterInfo(akey, userId), true);
    }

    public static Net.PostParam CreatePostParamTreasureHunterUnLock(string akey, int userId, int dungeonId)//ガチャ引くよー
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("dungeon",   dungeonId.ToString());

        return CreatePostParamAKey("shop/treasurehunter/recover", akey, userId, paramList);
    }

    public void StartTreasureHunterUnLock(int dungeonId)
    {
        phase = Phase.TreasureHunterUnLock;
        StartConnecting(CreatePostParamTreasureHunterUnLock(akey, userId, dungeonId), true);
    }




    public static Net.PostParam CreatePostParamArenaList(string akey, int userId)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();

        return CreatePostParamAKey("arena/list", akey, userId, paramList);
    }

    public static Net.PostParam CreatePostParamArenaInfo(string akey, int userId)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();

        return CreatePostParamAKey("arena/info", akey, userId, paramList);
    }

    public void StartArenaInfo()
    {
        phase = Phase.ArenaInfo;
        StartConnecting(CreatePostParamArenaInfo(akey, userId), true);
    }

    public void SkipArenaInfo()
    {
        // Skip methods send nothing and move phase straight to Finished, letting a caller bypass a
        // request without changing its wait logic.
        phase = Phase.Finished;
    }

    public static Net.PostParam CreatePostParamArenaRecord(string akey, int userId)
    {
        var paramList = new Dictionary<string, string>();
        return CreatePostParamAKey("arena/ranking/record", akey, userId, paramList);
    }

    public void StartArenaRecord()
    {
        phase = Phase.ArenaRecord;
        StartConnecting(CreatePostParamArenaRecord(akey, userId), true);
    }

    public void SkipArenaRecord()
    {
        phase = Phase.Finished;
    }

    public static Net.PostParam CreatePostParamArenaRankingAll(string akey, int userId, int arenaId)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("aid", arenaId.ToString());

        return CreatePostParamAKey("arena/ranking/all", akey, userId, paramList);
    }

    public void StartArenaRankingAll(int arenaId)
    {
        phase = Phase.ArenaRankingAll;
        StartConnecting(CreatePostParamArenaRankingAll(akey, userId, arenaId), true);
    }

    public void SkipArenaRankingAll()
    {
        phase = Phase.Finished;
    }

    public static Net.PostParam CreatePostParamArenaRankingFriend(string akey, int userId, int arenaId)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("aid", arenaId.ToString());

        return CreatePostParamAKey("arena/ranking/friend", akey, userId, paramList);
    }

    public void StartArenaRankingFriend(int arenaId)
    {
        phase = Phase.ArenaRankingFriend;
        StartConnecting(CreatePostParamArenaRankingFriend(akey, userId, arenaId), true);
    }

    public void SkipArenaRankingFriend()
    {
        phase = Phase.Finished;
    }

    public static Net.PostParam CreatePostParamArenaExhibition(string akey, int userId, int arenaId, int ouid)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("aid", arenaId.ToString());
        // The opponent id is sent as oid here, while the battle request uses ouid.
        paramList.Add("oid", ouid.ToString());

        return CreatePostParamAKey("arena/getdeck", akey, userId, paramList);
    }

    public void StartArenaExhibition(int arenaId, int ouid)
    {
        phase = Phase.ArenaExhibition;
        StartConnecting(CreatePostParamArenaExhibition(akey, userId, arenaId, ouid), true);
    }

    public static Net.PostParam CreatePostParamArenaMatching(string akey, int userId)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();

        return CreatePostParamAKey("arena/matching", akey, userId, paramList);
    }

    public void StartArenaMatching()
    {
        phase = Phase.ArenaMatching;
        StartConnecting(CreatePostParamArenaMatching(akey, userId), true);
    }

    public void SkipArenaMatching()
    {
        phase = Phase.Finished;
    }

    public static Net.PostParam CreatePostParamArenaStartBattle(string akey, int userId, int arenaId, int opponentUserId)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("aid", arenaId.ToString());
        // The ranked battle sends the opponent as ouid; the exhibition start below uses oid.
        paramList.Add("ouid", opponentUserId.ToString());

        return CreatePostParamAKey("arena/startbattle", akey, userId, paramList);
    }

    public void StartArenaStartBattle(int arenaId, int opponentUserId)
    {
        phase = Phase.ArenaStartBattle;
        StartConnecting(CreatePostParamArenaStartBattle(akey, userId, arenaId, opponentUserId), true);
    }

    public static Net.PostParam CreatePostParamArenaStartExhibition(string akey, int userId, int arenaId, int opponentUserId)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("aid", arenaId.ToString());
        paramList.Add("oid", opponentUserId.ToString());

        return CreatePostParamAKey("arena/startexhibition", akey, userId, paramList);
    }

    public void StartArenaStartExhibition(int arenaId, int opponentUserId)
    {
        phase = Phase.ArenaStartExhibition;
        StartConnecting(CreatePostParamArenaStartExhibition(akey, userId, arenaId, opponentUserId), true);
    }

    public static Net.PostParam CreatePostParamArenaEndBattle(string akey, int userId, int arenaId, string hash)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("aid", arenaId.ToString());
        paramList.Add("hash", hash);

        return CreatePostParamAKey("arena/endbattle", akey, userId, paramList);
    }

    public void StartArenaEndBattle(int arenaId, string hash)
    {
        phase = Phase.ArenaEndBattle;
        StartConnecting(CreatePostParamArenaEndBattle(akey, userId, arenaId, hash), true);
    }

    public static Net.PostParam CreatePostParamHxMOpenInfo(string akey, int userId)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();

        return CreatePostParamAKey("huntermission/info" , akey, userId, paramList);
    }


    public void StartHxMOpenInfo()
    {
        phase = Phase.HxMOpenInfo;
        StartConnecting(CreatePostParamHxMOpenInfo(akey, userId), true);
    }

    public static Net.PostParam CreatePostParamHxMInfo(string akey, int userId)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();

        return CreatePostParamAKey("player/huntermissionlist", akey, userId, paramList);
    }

    public void StartHxMInfo()
    {
        phase = Phase.HxMInfo;
        StartConnecting(CreatePostParamHxMInfo(akey, userId), true);
    }

    public void SkipHxMInfo()
    {
        phase = Phase.Finished;
    }

    public static Net.PostParam CreatePostParamHxMMissionInfo(string akey, int userId)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();

        return CreatePostParamAKey(string.Empty, akey, userId, paramList);
    }

    public static Net.PostParam CreatePostParamHxMHelpers(string akey, int userId, int stageId)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("stage", stageId.ToString());

        return CreatePostParamAKey(string.Empty, akey, userId, paramList);
    }

    public static Net.PostParam CreatePostParamHxMDungeonToken(string akey, int userId, int type)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        // Same token request as the normal dungeon one, including the optional hash from go.net,
        // but on the hunter-mission path.
        paramList.Add("type", type.ToString());
        if (!string.IsNullOrEmpty(go.net.hash))
            paramList.Add("hash", go.net.hash);

        return CreatePostParamAKey("huntermission/token/create", akey, userId, paramList);
    }

    public void StartHxMDungeonToken(int type)
    {
        phase = Phase.HxMToken;
        StartConnecting(CreatePostParamHxMDungeonToken(akey, userId, type), true);
    }

    public static Net.PostParam CreatePostParamHxMDungeonSneak(
            string akey, int userId, int dungeonType, int dungeonId, int stageId, int fid)
    {
        var paramList = new Dictionary<string, string>();
        paramList.Add("dungeon", dungeonId.ToString());
        paramList.Add("stage", stageId.ToString());
        paramList.Add("token", go.retryToken);
        // Same helper rule as the normal sneak: a negative fid sends no helper fields.
        if (fid >= 0)
        {
            paramList.Add("fid", fid.ToString());
            var friend = go.playerInfo.friend;
            if (friend != null)
            {
                paramList.Add("unit", friend.unitId.ToString());
                paramList.Add("ablv", friend.abilityLevel.ToString());
            }
        }

        // The int is cast to HunterMissionType; Subdue, Defense, BodyGuard and Limited have
        // endpoints and anything else returns null.
        switch ((HunterMissionType)dungeonType)
        {
        case HunterMissionType.Subdue:
            return CreatePostParamAKey("huntermission/sneak/subdue",
                                    akey, userId, paramList);
        case HunterMissionType.Defense:
            return CreatePostParamAKey("huntermission/sneak/defense",
                                    akey, userId, paramList);
        case HunterMissionType.BodyGuard:
            return CreatePostParamAKey("huntermission/sneak/bodyguard",
                                    akey, userId, paramList);
        case HunterMissionType.Limited:
            return CreatePostParamAKey("huntermission/sneak/limited", akey, userId, paramList);
        default:
            return null;
        }
    }

    public void StartHxMDungeonSneak(int dungeonType, int dungeonId, int stageId, int fid)
    {
        phase = Phase.HxMDungeonSneak;
        StartConnecting(CreatePostParamHxMDungeonSneak(akey, userId, dungeonType, dungeonId, stageId, fid), true);
    }

    public void StartHxMDungeonClear(int getJenny, int clearMapIndex, int rewardClear, int[] auraBooks)
    {
        // Fills in dungeon type, dungeon and stage from GlobalObject and forwards the rest to the
        // full overload.
        StartHxMDungeonClear(go.dungeonTypeIndex, go.dungeonIndex, go.stageIndex, getJenny, clearMapIndex, rewardClear, auraBooks);

    }

    public void StartHxMDungeonClear(int dungeonType, int dungeonId, int stageId, int getJenny, int clearMapIndex, int rewardClear, int[] auraBooks)
    {
        phase = Phase.HxMDungeonClear;
        // getJenny travels in the ring field of the clear request, and the hash field from the
        // last sneak is sent back.
        StartConnecting(CreatePostParamHxMDungeonClear(akey, userId, dungeonId, stageId, hash, getJenny, clearMapIndex, rewardClear, auraBooks), true);
    }

    public static Net.PostParam CreatePostParamHxMDungeonClear(string akey, int userId, int dungeonId, int stageId, string hash, int ring, int clearMapIndex, int clearRewards, int[] auraBooks)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("dungeon", dungeonId.ToString());
        paramList.Add("stage", stageId.ToString());
        paramList.Add("hash", hash);
        paramList.Add("ring", ring.ToString());
        paramList.Add("token", go.retryToken);
        // clearMapIndex is sent as prog and the reward value as achieve.
        paramList.Add("prog", clearMapIndex.ToString());
        paramList.Add("achieve", clearRewards.ToString());

        if (auraBooks.Length > 0)
        {
            List<string> auraBooksCsvList = new List<string>();
            foreach (int auraBook in auraBooks)
            {
                auraBooksCsvList.Add(auraBook.ToString());
            }
            paramList.Add("books", string.Join(",", auraBooksCsvList.ToArray()));
        }
        return CreatePostParamAKey("huntermission/clear", akey, userId, paramList);
    }

    public void StartHelpers(int stageId)
    {
        phase = Phase.Helpers;
        StartConnecting(CreatePostParamHelpers(akey, userId, stageId), true);
    }

    public static Net.PostParam CreatePostParamHunterReportGetList(
        string akey, int userId)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        return CreatePostParamAKey("player/subject/getlist", akey, userId, paramList);
    }

    public void StartHunterReportGetList()
    {
        phase = Phase.HunterReportGetList;
        StartConnecting(CreatePostParamHunterReportGetList(akey, userId), true);
    }

    private IEnumerator DebugLoadEnemySetList(List<int> mapList
                                                , System.Action<List<int> > callback)
    {
        List<int> enemySetList = new List<int>();
        foreach (var mapId in mapList)
        {
            MapInfo mInfo = null;
            System.Action<MapInfo> mapWait = (info) =>
            {
                mInfo = info;
            };
            StartCoroutine(go.LoadMapInfo(mapId, mapWait));
            while (mInfo == null)
            {
                yield return null;
            }
            int select = UnityEngine.Random.Range(0, mInfo.enemySetList.Count);
            enemySetList.Add(mInfo.enemySetList[select].enemySetId);
        }
        callback(enemySetList);
    }

    protected override void Start()
    {
        base.Start();
        // Starting in Finished keeps Update idle until a Start method sets a request phase.
        phase = Phase.Finished;
    }

    protected override void Update()
    {
        base.Update();
        // Nothing is polled in the idle states, so a finished or failed request is not parsed
        // twice.
        if (phase == Phase.Finished || phase == Phase.Error)
        {
            return;
        }
        if (isDone)
        {
            if (isError)
            {
                // An HTTP status other than -1 is shown with its number; any other failure gets
                // the retry message.
                int httpStatus = GetHttpStatus();
                // Transport failures all report the generic Error code, whatever the HTTP status.
                resErrorCode = (int)ReturnCode.Error;
                if (httpStatus != -1)
                {
                    Error(string.Format(go.homeStringList.GetString(HomeGenericDialogEnum.AppNet_ErrorNumber), httpStatus));
                }
                else if (IsTimeOut())
                {
                    Error(go.homeStringList.GetString(HomeGenericDialogEnum.AppNet_Retry));
                }
                else
                {
                    Error(go.homeStringList.GetString(HomeGenericDialogEnum.AppNet_Retry));
                }

                // Releases the connection after a transport failure; phase is already Error at
                // this point.
                OnDispose();
            }
            else
            {
                // Finished can start a follow-up request (banner loading, the updater chain,
                // Retry), so isDone is read again and the connection is disposed only if it is
                // still the completed one.
                Finished();
                if (isDone)
                {
                    OnDispose();
                }
            }
        }
    }

    public static Net.PostParam CreatePostParamAssetBundle(string device, int term)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("device", device);
        paramList.Add("term", term.ToString());
        // Signed with time and key only; no app_key, akey or uid is added.
        return CreatePostParam("info/assets", paramList);
    }


    /**
     * ログイン基本情報
     * ＠return
     */
    public static Net.PostParam CreatePostParamLoginBaseInfo(string ver)
    {
        var paramList = new Dictionary<string, string>();
        paramList.Add("ver", ver);

        string api = "login/baseinfo";
        if (Application.platform == RuntimePlatform.Android)
        {
            api += "/android";
        }
        else
        {
            api += "/ios";
        }
        GlobalObject go = GlobalObject.instance;
        // consume_key is added only when GlobalObject exists.
        if (go != null)
            paramList.Add("consume_key", go.playerInfo.ckey);

        return CreatePostParamAppKey(api, paramList);
    }

    public void StartLoginBaseInfo(string version)
    {
        phase = Phase.LoginBaseInfo;
        StartConnecting(CreatePostParamLoginBaseInfo(version), true);
    }

    /// <summary>
    /// An instance method because it reads the userId field; it signs with time and key only,
    /// without app_key.
    /// </summary>
    public Net.PostParam CreatePostParamInfoAssets(int term)
    {
        var paramList = new Dictionary<string, string>();
        var target = DEFAULT_TARGET;
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                target = "ios";
                break;
            case RuntimePlatform.Android:
                target = "android";
                break;
            default:
                break;
        }
        paramList.Add("term", term.ToString());
        paramList.Add("uid", userId.ToString());
        paramList.Add("ver", clientVersion);

        return CreatePostParam("info/assetlist/" + target, paramList);
    }


    /**
     * ユーザー名変更
     * @param akey
     * @param userId
     * @param userName
     * @return
     */
    public static Net.PostParam CreatePostParamUserRename(string akey, int userId, string userName)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("name", userName);
        return CreatePostParamAKey("player/namechange", akey, userId, paramList);
    }

    public void StartUserRename(string userName)
    {
        phase = Phase.UserRename;
        StartConnecting(CreatePostParamUserRename(akey, userId, userName), true);
    }

    public static Net.PostParam CreatePostParamDebug(string akey, int userId, string apiName, Dictionary<string, string> debugParamList)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();

        // A null debugParamList is allowed and yields a request with only the auth fields.
        if (debugParamList != null)
        {
            foreach (KeyValuePair<string,string> kvp in debugParamList)
            {
                paramList.Add(kvp.Key, kvp.Value);
            }
        }



        // The API name is appended after debug/, so apiName must not start with that prefix.
        return CreatePostParamAKey("debug/" + apiName, akey, userId, paramList);
    }

    public void StartDebug(string apiName, Dictionary<string, string> paramList = null)
    {
        phase = Phase.Debug;
        StartConnecting(CreatePostParamDebug(akey, userId, apiName, paramList), false);
    }

    public void StartDebugDelete(string apiName, Dictionary<string, string> paramList = null)
    {
        phase = Phase.DebugDelete;
        StartConnecting(CreatePostParamDebug(akey, userId, apiName, paramList), false);
    }

    public void StartDebugJSON(string apiName, Dictionary<string, string> paramList = null)
    {
        phase = Phase.DebugJSON;
        StartConnecting(CreatePostParamDebug(akey, userId, apiName, paramList), false);
    }

    public DebugAPIStream ReadyDebug(string apiName)
    {
        // Returns a builder; nothing is sent until Run, RunByJson, RunByString or RunBy is called
        // on it.
        return new DebugAPIStream(this, false, apiName);
    }

    public DebugAPIStream ReadyDebug(string apiName, bool useDebugAPIHeader)
    {
        return new DebugAPIStream(this, false, apiName, useDebugAPIHeader);
    }

    public DebugAPIStream ReadyDebugJSON(string apiName)
    {
        return new DebugAPIStream(this, true, apiName);
    }

    public DebugAPIStream ReadyDebugJSON(string apiName, bool useDebugAPIHeader)
    {
        return new DebugAPIStream(this, true, apiName, useDebugAPIHeader);
    }

    private static Net.PostParam CreatePostParam(string api, Dictionary<string, string> srcParamList)
    {
        // Copies the caller's map so the fields added here do not end up in it; time is added
        // before key, so the signature covers it too.
        Dictionary<string, string> paramList = new Dictionary<string, string>(srcParamList);
        paramList.Add("time", TimeUtil.GetNowTime().ToString());
        paramList.Add("key", MakeKey(paramList));
        return new Net.PostParam(baseUrl + api, paramList);
    }


    private static Net.PostParam CreatePostParamAppKey(string api, Dictionary<string, string> srcParamList)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>(srcParamList);
        // The app-key form of the request: app_key, time and key are added in that order, so the
        // key covers app_key and time.
        paramList.Add("app_key", app_key);
        paramList.Add("time", TimeUtil.GetNowTime().ToString());
        paramList.Add("key", MakeKey(paramList));
        return new Net.PostParam(baseUrl + api, paramList);
    }


    private static Net.PostParam CreatePostParamAKey(string api, string akey, int userId, Dictionary<string, string> srcParamList)
    {
        // Adds akey and uid before time and key; a caller map that already holds any of these
        // names makes Dictionary.Add throw ArgumentException.
        Dictionary<string, string> paramList = new Dictionary<string, string>(srcParamList);
        paramList.Add("akey", akey);
        paramList.Add("uid", userId.ToString());
        paramList.Add("time", TimeUtil.GetNowTime().ToString());
        paramList.Add("key", MakeKey(paramList));
        return new Net.PostParam(baseUrl + api, paramList);
    }

    /// <summary>
    /// Concatenates name=value for every entry in key order with no separator and returns the CRC32
    /// of its ASCII bytes as upper-case hex. Example: akey=ab, time=100 and uid=5 give the source
    /// text akey=abtime=100uid=5. Any entry changed after signing, including an old key entry,
    /// changes the result, which is why the Akey handler removes key before re-signing.
    /// </summary>
    public static string MakeKey(Dictionary<string, string> paramList)
    {
        string source = string.Empty;
        List<string> keys = new List<string>(paramList.Keys);
        // Sorted with the default string comparer, so the order does not depend on the order in
        // which fields were added.
        keys.Sort();
        foreach (string key in keys)
        {
            source = source + key + "=" + paramList[key];
        }

        CRC32 crc = new CRC32();
        // Encoding.ASCII turns characters outside ASCII into '?', so names or values with such
        // characters are signed in that replaced form.
        byte[] hashBytes = crc.ComputeHash(Encoding.ASCII.GetBytes(source));
        string result = string.Empty;
        foreach (byte b in hashBytes)
        {
            result += b.ToString("X2");
        }
        return result;
    }

    private static string GetDeviceId()
    {
        // Uses the Android id regardless of platform.
        return DeviceOptions.getAndroidId();
    }

    public static Net.PostParam CreatePostParamLoginInherit(string _ckey,string _secretCode)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("ver", clientVersion);
        paramList.Add("dev", SystemInfo.deviceModel);
        paramList.Add("osv", SystemInfo.operatingSystem);
        paramList.Add("secret_code", _secretCode);
        paramList.Add("consume_key", _ckey);

        var platform = Application.platform != RuntimePlatform.Android ? "ios" : "android";
        // The platform is joined directly to inherit with no slash, giving
        // login/auth/androidinherit on Android and login/auth/iosinherit elsewhere.
        return CreatePostParamAppKey("login/auth/" + platform + "inherit", paramList);
    }

    public void StartInfoAssets(int term)
    {
        phase = Phase.InfoAssets;
        StartConnecting(CreatePostParamInfoAssets(term), true);
    }

    public void StartBanner()
    {
        phase = Phase.Banner;
        // Fetches bannerURL unsigned; it only has a value after a StartUp reply.
        Connecting(bannerURL);
    }

    /// <summary>
    /// Signed by hand over name and time only, without app_key or akey, because it runs before the
    /// player has an account.
    /// </summary>
    public static Net.PostParam CreatePostParamNameCheck(string name)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("name", name);
        paramList.Add("time", TimeUtil.GetNowTime().ToString());
        paramList.Add("key", MakeKey(paramList));

        return new Net.PostParam(baseUrl + "login/signup/namecheck", paramList);
    }

    public void StartUserNameCheck()
    {
        phase = Phase.UserNameCheck;
        StartConnecting(CreatePostParamNameCheck(GlobalObject.instance.playerInfo.name), true);
    }

    /// <summary>
    /// Builds the same uid, time, akey and key set as CreatePostParamAKey, but by hand;
    /// LoginBonusInfo and LoginInfo below repeat the pattern.
    /// </summary>
    public static Net.PostParam CreatePostParamLoginbonus(int userId, string akey)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("uid", userId.ToString());
        paramList.Add("time", TimeUtil.GetNowTime().ToString());
        paramList.Add("akey", akey);
        paramList.Add("key", MakeKey(paramList));

        return new Net.PostParam(baseUrl + "login/loginbonus", paramList);
    }

    public void StartLoginbonus()
    {
        phase = Phase.Loginbonus;
        StartConnecting(CreatePostParamLoginbonus(userId, akey), true);
    }

    public static Net.PostParam CreatePostParamLoginBonusInfo(int userId, string akey)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("uid", userId.ToString());
        paramList.Add("time", TimeUtil.GetNowTime().ToString());
        paramList.Add("akey", akey);
        paramList.Add("key", MakeKey(paramList));

        return new Net.PostParam(baseUrl + "login/loginbonus/bonusinfo", paramList);
    }

    public void StartLoginBonusInfo()
    {
        phase = Phase.LoginBonusInfo;
        StartConnecting(CreatePostParamLoginBonusInfo(userId, akey), true);
    }

    public static Net.PostParam CreatePostParamLoginInfo(int userId, string akey)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("uid", userId.ToString());
        paramList.Add("time", TimeUtil.GetNowTime().ToString());
        paramList.Add("akey", akey);
        paramList.Add("key", MakeKey(paramList));

        return new Net.PostParam(baseUrl + "login/loginbonus/info", paramList);
    }

    public void StartLoginInfo()
    {
        phase = Phase.LoginInfo;
        StartConnecting(CreatePostParamLoginInfo(userId, akey), true);
    }

    public static Net.PostParam CreatePostParamInfoBiscuitShop(string akey, int userId)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        return CreatePostParamAKey("gem/exchange/getlist", akey, userId, paramList);
    }

    public void StartInfoBiscuitShop()
    {
        phase = Phase.InfoBiscuitGemShop;
        StartConnecting(CreatePostParamInfoBiscuitShop(akey, userId), true);
    }

    public static Net.PostParam CreatePostParamTradeBiscuitShop(int no, int num, string akey, int userId)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("no", no.ToString());
        paramList.Add("num", num.ToString());
        return CreatePostParamAKey("gem/exchange", akey, userId, paramList);
    }

    public void StartTradeBiscuitShop(int no, int num)
    {
        phase = Phase.TradeBiscuitGemShop;
        StartConnecting(CreatePostParamTradeBiscuitShop(no, num, akey, userId), true);
    }

    public static Net.PostParam CreatePostParamHomeBanner(int userId, string akey)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("uid", userId.ToString());
        paramList.Add("time", TimeUtil.GetNowTime().ToString());
        // Adds the platform from GetDevice before signing, so it is covered by the key.
        paramList.Add("platform", GetDevice());
        paramList.Add("akey", akey);
        paramList.Add("key", MakeKey(paramList));

        return new Net.PostParam(baseUrl + "campaign/banner/homebanner", paramList);
    }

    public void StartHomeBanner()
    {
        phase = Phase.CampaignHomeBanner;
        StartConnecting(CreatePostParamHomeBanner(userId, akey), true);
    }



    /**
     * 認証時のデータ更新パラメータ生成
     * @return
     */
    public static Net.PostParam CreatePostParamLoginUpdateParam(string akey, int userId)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        // info and hash must come from the same playerInfo state, because hash is an HMAC of the
        // serialization sent under info.
        paramList.Add("info", go.playerInfo.SerializeInheritData());
        paramList.Add("hash", createInheritHashPlayerInfo);

        return CreatePostParamAKey("inherit/updateparam", akey, userId, paramList);
    }


    public void StartLoginUpdateParam()
    {
        phase = Phase.LoginUpdateParam;
        StartConnecting(CreatePostParamLoginUpdateParam(akey, userId), true);
    }

    public static Net.PostParam CreatePostParamResetSelectData(string akey, int _userId, string ckey)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
       paramList.Add("ckey", ckey);
    
        return CreatePostParamAKey("inherit/resetselectdata", akey, _userId, paramList);
    }

    public void StartResetSelectData()
    {
        phase = Phase.ResetSelectData;
        // Sends playerInfo.userId and authckey instead of the userId field and stored ckey.
        StartConnecting(CreatePostParamResetSelectData(akey, go.playerInfo.userId, authckey), true);
    }

    /// <summary>
    /// An instance method because it sends authckey; the platform is sent as os, with
    /// DEFAULT_TARGET for platforms that are neither iPhone nor Android.
    /// </summary>
    public Net.PostParam CreatePostParamInheritDataSelect(string akey, int userId, int tUserId)
    {
        var target = DEFAULT_TARGET;
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                target = "ios";
                break;
            case RuntimePlatform.Android:
                target = "android";
                break;
            default:
                break;
        }
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("tuid", tUserId.ToString());
        paramList.Add("consume_key", authckey);
        paramList.Add("os", target);
        paramList.Add("ver", clientVersion);
        paramList.Add("dev", SystemInfo.deviceModel);
        paramList.Add("osv", SystemInfo.operatingSystem);

        return CreatePostParamAKey("inherit/dataselect", akey, userId, paramList);
    }

    public void StartInheritDataSelect()
    {
        phase = Phase.InheritSelectData;
        // The request is signed for go.selectUser, while go.deleteUser goes out as tuid.
        StartConnecting(CreatePostParamInheritDataSelect(akey, go.selectUser,go.deleteUser), true);
    }

    public void StartLoginInherit()
    {
        phase = Phase.LoginInherit;
        // Sends authckey as consume_key and inheritCode as secret_code; the reply's token is
        // stored in go.token.
        StartConnecting(CreatePostParamLoginInherit(authckey, inheritCode), true);
    }

    public static Net.PostParam CreatePostParamCheckInherit()
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();

        // App-key signed with no fields of its own.
        return CreatePostParamAppKey("login/auth/checkinherit", paramList);
    }

    public void StartCheckInherit()
    {
        phase = Phase.CheckInherit;
        StartConnecting(CreatePostParamCheckInherit(), true);
    }

    /**
     * 引き継ぎ時のパラメータ生成
     * @return
     */
    public static Net.PostParam CreatePostParamInherit(string akey, int userId)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        // Sends the stored ckey together with the inherit data and its HMAC, using the akey and
        // uid given by the caller.
        paramList.Add("ckey", go.playerInfo.ckey);
        paramList.Add("info", go.playerInfo.SerializeInheritData());
        paramList.Add("hash", createInheritHashPlayerInfo);

        return CreatePostParamAKey("inherit/secretcode", akey, userId, paramList);
    }


    public void StartInherit(string _akey, int _uid)
    {
        phase = Phase.Inherit;
        StartConnecting(CreatePostParamInherit(_akey, _uid), true);
    }

    // 招待発行
    public static Net.PostParam CreatePostParamInvitePublish(string akey, int userId)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        // The invite requests all send playerInfo.ckey and use the akey and uid the caller passes
        // in.
        paramList.Add("ckey", go.playerInfo.ckey);

        return CreatePostParamAKey("campaign/invite/publish", akey, userId, paramList);
    }

    public void StartInvitePublish(string _akey, int _uid)
    {
        phase = Phase.InvitePublish;
        StartConnecting(CreatePostParamInvitePublish(_akey, _uid), true);
    }

    // 招待報酬受け取り
    public static Net.PostParam CreatePostParamInviteAckEntry(string akey, int userId)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("ckey", GlobalObject.instance.playerInfo.ckey);

        return CreatePostParamAKey("campaign/invite/ackentry", akey, userId, paramList);
    }

    public void StartInviteAckEntry(string _akey, int _uid)
    {
        phase = Phase.InviteAckEntry;
        StartConnecting(CreatePostParamInviteAckEntry(_akey, _uid), true);
    }

    // 招待コード入力
    public static Net.PostParam CreatePostParamInviteEntry(string akey, int userId, int code, string token)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("ckey", GlobalObject.instance.playerInfo.ckey);
        paramList.Add("code", code.ToString());
        // token is normally the inviteToken stored by the InviteAckEntry handler.
        paramList.Add("token", token);

        return CreatePostParamAKey("campaign/invite/entry", akey, userId, paramList);
    }

    public void StartInviteEntry(string _akey, int _uid, int _code, string _token)
    {
        phase = Phase.InviteEntry;
        StartConnecting(CreatePostParamInviteEntry(_akey, _uid, _code, _token), true);
    }

    // 招待情報取得
    public static Net.PostParam CreatePostParamInviteGetData(string akey, int userId)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();

        return CreatePostParamAKey("campaign/privilege/getlist", akey, userId, paramList);
    }

    public void StartInviteGetData()
    {
        phase = Phase.InviteGetData;
        StartConnecting(CreatePostParamInviteGetData(akey, userId), true);
    }

    // シリアルコードトークン取得
    public static Net.PostParam CreatePostParamSerialPreEntry(string akey, int userId)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();

        return CreatePostParamAKey("campaign/serialcode/preentry", akey, userId, paramList);
    }

    public void StartSerialPreEntry()
    {
        phase = Phase.SerialPreEntry;
        StartConnecting(CreatePostParamSerialPreEntry(akey, userId), true);
    }

    // シリアルコード入力
    public static Net.PostParam CreatePostParamSerialEntry(string akey, int userId, string code, string token)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        paramList.Add("code", code);
        // token is normally the serialToken stored by the SerialPreEntry handler.
        paramList.Add("token", token);

        return CreatePostParamAKey("campaign/serialcode/entry", akey, userId, paramList);
    }

    public void StartSerialEntry(string code, string token)
    {
        phase = Phase.SerialEntry;
        StartConnecting(CreatePostParamSerialEntry(akey, userId, code, token), true);
    }

    // eula
    public void StartEula(Phase _phase = Phase.Eula)
    {
        // The previous phase is kept so an unsupported value can restore it without sending
        // anything.
        Phase reserv = phase;
        phase = _phase;

        switch (phase)
        {

            case Phase.Eula:
                // Each case fetches a text from a plain URL; rulesURL for the main Eula and
                // InfoLinks entries for the others, so InfoLinks must have been converted first.
                Connecting(rulesURL);
                break;
            case Phase.EulaSettle:
                Connecting(GlobalObject.instance.infoLinks.GetLinks(InfoLinks.Key.settle));
                break;
            case Phase.Eulacommerce:
                Connecting(GlobalObject.instance.infoLinks.GetLinks(InfoLinks.Key.commerce));
                break;

            case Phase.EulaCopy:
                Connecting(GlobalObject.instance.infoLinks.GetLinks(InfoLinks.Key.copyright));
                break;
            case Phase.EulaCredit:
                Connecting(GlobalObject.instance.infoLinks.GetLinks(InfoLinks.Key.credit));
                break;
            default:
                // Any other phase is not an Eula text, so phase is put back and no connection
                // starts.
                phase = reserv;
                break;
        }
    }


    #region for PurchaseHistory

    public void StartPurchaseHistory()
    {
        phase = Phase.PurchaseHistory;
        var paramList = new Dictionary<string, string>();
        StartConnecting(CreatePostParamAKey("player/purchasehistory", akey, userId, paramList), true);
    }

    #endregion

    #region for InfoLinks

    public static Net.PostParam CreatePostParamInfoLinks(
       int userId)
    {
        Dictionary<string, string> paramList = new Dictionary<string, string>();
        var target = DEFAULT_TARGET;
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                target = "ios";
                break;
            case RuntimePlatform.Android:
                target = "android";
                break;
            default:
                break;
        }
        // Sends app_key, uid and time to info/links/{platform}.
        paramList.Add("app_key", app_key);
        paramList.Add("uid", userId.ToString());
        paramList.Add("time", TimeUtil.GetNowTime().ToString());

        return new Net.PostParam(baseUrl + "info/links/" + target, paramList);
    }

    public void StartInfoLinks()
    {
        phase = Phase.InfoLinks;
        StartConnecting(CreatePostParamInfoLinks(userId), true);
    }

    public static string GetInfoLinksURL()
    {
        var target = DEFAULT_TARGET;
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                target = "ios";
                break;
            case RuntimePlatform.Android:
                target = "android";
                break;
            default:
                break;
        }
        // Reads the static LoginBaseInfo reply and swaps @PLATFORM for the platform name, so it
        // must only be called after a LoginBaseInfo request has finished.
        return resDataBase.links.Replace("@PLATFORM", target);
    }

    #endregion

    #region for BattleMilestone(バトルマイルストーン)

    // 互換性報酬サーバー通信

    private static Net.PostParam CreatePostParamBattleMilestone(string akey, int userId, string hash)
    {
        var paramList = new Dictionary<string, string>();
        paramList.Add("hash", hash);

        return CreatePostParamAKey("dungeon/battlemilestone", akey, userId, paramList);
    }

    private static Net.PostParam CreatePostParamBattleMilestoneHxM(string akey, int userId, string hash)
    {
        var paramList = new Dictionary<string, string>();
        paramList.Add("hash", hash);

        return CreatePostParamAKey("huntermission/battlemilestone", akey, userId, paramList);
    }
    
    private static Net.PostParam CreatePostParamBattleMilestoneTreasureHunter(string akey, int userId, string hash)
    {
        var paramList = new Dictionary<string, string>();
        paramList.Add("hash", hash);

        return CreatePostParamAKey("treasurehunter/battlemilestone", akey, userId, paramList);
    }
    

    public void StartBattleMilestone(string hash)
    {
        phase = Phase.BattleMilestone;
        // The endpoint follows the player's current battle type: hunter missions and treasure
        // hunts have their own paths and anything else uses the dungeon path.
        if (go.playerInfo.IsBattleType(BattleType.HxM))
        {
            StartConnecting(CreatePostParamBattleMilestoneHxM(akey, userId, hash), true);
        }
        else if (go.playerInfo.IsBattleType(BattleType.Treasure))
        {
            StartConnecting(CreatePostParamBattleMilestoneTreasureHunter(akey, userId, hash), true);
        }
        else
        {
            StartConnecting(CreatePostParamBattleMilestone(akey, userId, hash), true);
        }
    }

    #endregion

    #region for Tutorial  チュートリアル

    public static Net.PostParam CreatePostParamTutorialMain(string akey, int userId)
    {
        var paramList  = new Dictionary<string, string>();
        return CreatePostParamAKey("tutorial", akey, userId, paramList);
    }

    public void StartTutorialMain()
    {
        phase = Phase.TutorialMain;
        StartConnecting(CreatePostParamTutorialMain(akey, userId), true);
    }

    public static Net.PostParam CreatePostParamTutorialMainProgress(string akey, int userId, int progress)
    {
        var paramList  = new Dictionary<string, string>();
        // Progress-only calls send nothing beyond the auth fields; the endpoint name comes from
        // TutorialController.
        return CreatePostParamAKey(TutorialController.GetPhaseMainAPIName(progress), akey, userId, paramList);
    }

    public static Net.PostParam CreatePostParamTutorialMainSaveDeck(string akey, int userId, int curDeck, int[][] decks, int tutorialPhase)
    {
        var paramList = new Dictionary<string, string>();
        paramList.Add("curdeck", curDeck.ToString());
        string json = LitJson.JsonMapper.ToJson(decks);
        paramList.Add("decks", json);

        // Same curdeck and decks fields as CreatePostParamSaveDeck, but sent to the tutorial
        // endpoint for the given phase.
        string api = TutorialController.GetPhaseMainAPIName(tutorialPhase);

        return CreatePostParamAKey(api, akey, userId, paramList);
    }

    public void StartTutorialMainProgress1()
    {
        phase = Phase.TutorialMainProgress1;
        StartConnecting(CreatePostParamTutorialMainProgress(akey, userId, 1), true);
    }

    public void StartTutorialMainProgress8()
    {
        phase = Phase.TutorialMainProgress8;
        StartConnecting(CreatePostParamTutorialMainProgress(akey, userId, 8), true);
    }



    #endregion



    public void SkipConnect()
    {
        phase = Phase.Finished;
    }

    private void Finished()
    {
        // Kept because the handlers below overwrite phase; the tutorial notification at the end
        // needs the phase that was actually answered.
        Phase startPhase = phase;
        switch (phase)
        {
            case Phase.StartUp:
                {
                    // Parsed with the default checks, so any non-success code ends in Error inside
                    // JsonToRes.
                    var res = JsonToRes<ResStartUp>();
                    if (res != null)
                    {
                        resData = res;

                        rulesURL = rulesUrl;
                        bannerURL = res.banner;
                        bannerWeb = res.url;
                        // Switches all later requests to the base URL the server returns.
                        baseUrl = res.info.@base + "/";

                        policyURL = policyUrl;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.SignUp:
                {
                    // Parsed with JsonToObject rather than JsonToRes, so no return code is
                    // examined; any body that deserializes ends the phase.
                    var res = JsonToObject<ResSignup>(true);
                    if (res != null)
                    {
                        go.playerInfo.Reset();
                        TutorialController.instance.Reset();
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.Auth:
                {
                    ResAuth res = JsonToRes<ResAuth>(false);
                    if (res != null)
                    {
						// NeedSignup (9) is let through like success and recorded in signUpRes;
						// every other non-success code ends in Error here.
						if (res.res==9)
							signUpRes = res.res;
						else if (res.res != (int)ReturnCode.Succeess)
						{
							ReturnCodeError(res.res);
							break;
						}

                        resData = res;

                        // Marks the hack data as sent only after a reply has been accepted.
                        go.hackData.OnSend();

                        signUpRes = res.res;
                        // userId, akey and the token are the session values that all later signed
                        // requests depend on.
                        userId = res.uid;
                        akey = res.akey;
                        go.token = res.token;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.UserBackUpData:
                {
                    ResUserBackUpData res = JsonToRes<ResUserBackUpData>();

                    if (res != null)
                    {
                        resData = res;
                        go.playerInfo.Reset();
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.PreUserData:
                {
                    // Only the generic Error code is rejected here; any other code JsonToRes lets
                    // through is stored, and a null parse sets Error explicitly.
                    var res = JsonToRes<ResPreUserData>(false);
                    if (res != null)
                    {
                        if (res.res == (int)ReturnCode.Error)
                        {
                            ReturnCodeError(res.res);
                        } 
                        else 
                        {
                            resData = res;
                            phase = Phase.Finished;
                        }
                    }
                    else
                    {
                        phase = Phase.Error;
                    }
                }
                break;
            case Phase.PreAccount:
                {
                    var res = JsonToRes<ResPreAccount>(false);
                    if (res != null)
                    {
                        if (res.res == (int)ReturnCode.Error)
                        {
                            ReturnCodeError(res.res);
                        }
                        else
                        {
                            resData = res;
                            phase = Phase.Finished;
                        }
                    }
                    else
                    {
                        phase = Phase.Error;
                    }
                }
                break;
            case Phase.PreAuth:
                {
                    var res = JsonToRes<ResPreAuth>(false);
                    if (res != null)
                    {
                        if (res.res == (int)ReturnCode.Error)
                        {
                            ReturnCodeError(res.res);
                        }
                        else
                        {
                            resData = res;
                            // Copies the sim value from the pre-auth reply into GlobalObject.
                            go.sim = res.sim;
                            phase = Phase.Finished;
                        }
                    }
                    else
                    {
                        phase = Phase.Error;
                    }
                }
                break;
            case Phase.Akey:
                {
                    ResAuth res = JsonToRes<ResAuth>();

                    if (res != null)
                    {
                        // The new akey replaces the expired one for every request built from now
                        // on.
                        akey = res.akey;

                        // Restores the phase of the request that failed, so its reply is parsed by
                        // the right branch once it is sent again.
                        phase = cachePhase;

                        EndUpdater();

                        // The cached parameters still carry the expired akey; patching them here
                        // keeps the resend consistent with the new session.
                        if (cachePostParam.paramList.ContainsKey("akey"))
                        {
                            cachePostParam.paramList["akey"] = akey;
                        }
                        // key must be removed before MakeKey runs, because MakeKey signs every
                        // entry and would otherwise include the old signature.
                        if (cachePostParam.paramList.ContainsKey("key"))
                        {
                            cachePostParam.paramList.Remove("key");
                            cachePostParam.paramList.Add("key", MakeKey(cachePostParam.paramList));
                        }
                        // Resends the patched request; phase is already back to cachePhase at this
                        // point.
                        Retry();
                    }
                }
                break;
            case Phase.LoginCampaign:
                {
                    var res = JsonToRes<ResLoginCampaigns>();
                    if (res != null)
                    {
                        if (res.res != (int)ReturnCode.Succeess)
                        {
                            ReturnCodeError(res.res);
                        }
                        else
                        {
                            resData = res;
                            var go = GlobalObject.instance;
                            // Every campaign section of the reply is pushed into GlobalObject
                            // before banner loading starts.
                            go.ApplyCampaignMix(res);
                            go.ApplyCampaignMission(res);
                            go.ApplyCampaignGemShop(res);
                            go.gachaNews.info = res.info;
                            go.snsMessage.info = res.sns;
                            go.ApplyCampaignHunterMission(res.huntermission);
                            go.ApplyCampaignGachaBanner(res.gachas);
                            go.ApplyCampaignGachaFree(res);
                            go.ApplyCampaignGachaOmake(res);
                            go.ApplyCampaignComeback(res.comeback);
                            go.ApplyCampaignGemShop(res);
                            go.ApplyCampaignJewelShop(res);
                            //契約リミテッドアウラブック
                            go.ApplyCampaignLimitedAura(res);
                            // Instead of finishing, the login campaign flow continues into gacha
                            // banner loading, and phase reaches Finished only when all gacha
                            // banners are loaded.
                            StartGetGachaBanner();
                        }

                    }
                }
                break;
            case Phase.CampaignHomeBanner:
                {
                    var res = JsonToRes<ResCampaignHomeBanner>();
                    if (res != null)
                    {
                        resData = res;
                        go.ApplyCampaignBanner(res);
                        // Banner loading follows straight after the banner list is applied.
                        StartGetCampaignBanner();
                    }
                }
                break;
            case Phase.CampaignBanner:
                {
                    // The body is read as a texture, not JSON, and the connection is disposed
                    // before the next banner request.
                    Texture2D texture = WWWToTexture();
                    go.campaignBanner.SetBannerTexture(texture);
                    OnDispose();
                    StartGetCampaignBanner();
                }
                break;
            case Phase.GetPlayerData:
                {
                    var res = JsonToRes<ResGetPlayerData>();
                    if (res != null)
                    {
                        // The raw response text is split into lines after removing carriage
                        // returns, so "a\r\nb" becomes ["a", "b"].
                        newsTexts = text.Replace("\r", string.Empty).Split('\n');

                        resData = res;
                        go.ApplyPlayerData(res);
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.SaveDeck:
            case Phase.SaveArenaDeck:
                {
                    var res = JsonToRes<ResBase>(false);
                    if (res != null)
                    {
                        // Missing leader and cost errors are kept as normal results so the caller
                        // can read the code; other failures end in Error.
                        if (res.res == (int)ReturnCode.DeckNoneLeader ||
                           res.res == (int)ReturnCode.DeckCostError)
                        {
                        }
                        else
                            if (res.res != (int)ReturnCode.Succeess)
                            {
                                ReturnCodeError(res.res);
                                break;
                            }
                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.AuraBookSet:
                {
                    var res = JsonToRes<ResBase>();
                    if (res != null)
                    {
                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.SellUnit:
                {
                    var res = JsonToRes<ResSell>();
                    if (res != null)
                    {
                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.AuraBookSell:
                {
                    var res = JsonToRes<ResSellAuraBook>();
                    if (res != null)
                    {
                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.PowerUp:
            case Phase.SkillUp:
            case Phase.AbilityUp:
            case Phase.ParameterBoost:
                {
                    // Success is always accepted; SkillUp, AbilityUp and ParameterBoost each add
                    // DisableMixPattern and their own maximum code.
                    List<int> resCodes = new List<int> { };
                    resCodes.Add((int)ReturnCode.Succeess);

                    switch (phase)
                    {
                        case Phase.SkillUp:
                            resCodes.Add((int)ReturnCode.DisableMixPattern);
                            resCodes.Add((int)ReturnCode.AlreadySkillMax);
                            break;
                        case Phase.AbilityUp:
                            resCodes.Add((int)ReturnCode.DisableMixPattern);
                            resCodes.Add((int)ReturnCode.AlreadyAbilityMax);
                            break;
                        case Phase.ParameterBoost:
                            resCodes.Add((int)ReturnCode.DisableMixPattern);
                            resCodes.Add((int)ReturnCode.AlreadyBoostMax);
                            break;
                    }

                    var res = JsonToRes<ResPowerUp>(false);
                    if (res != null)
                    {
                        if (!resCodes.Contains(res.res))
                        {
                            ReturnCodeError(res.res);
                            break;
                        }

                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.JobChange:
                {
                    var res = JsonToRes<ResJobChange>();
                    if (res != null)
                    {
                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.UltJobChange:
                {
                    var res = JsonToRes<ResJobChange>();
                    if (res != null)
                    {
                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.DegJobChange:
                {
                    var res = JsonToRes<ResJobChange>();
                    if (res != null)
                    {
                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.SearchId:
                {
                    var res = JsonToRes<ResSearchId>(false);
                    // UserNotExist is a normal outcome of a search, so the caller sees it in
                    // resSearchId.
                    if (res != null && res.res != (int)ReturnCode.AkeyExpired)
                    {
                        if (res.res != (int)ReturnCode.UserNotExist &&
                            res.res != (int)ReturnCode.Succeess)
                        {
                            ReturnCodeError(res.res);
                            break;
                        }

                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.Gacha:
                {
                    var res = JsonToRes<ResGacha>(false);
                    if (res != null)
                    {
                        if (res.res == (int)ReturnCode.Succeess || 
                            res.res == (int)ReturnCode.GachaNotTableError)
                        {
                            // The raw response text is split into newsTexts the same way as for
                            // player data.
                            newsTexts = text.Replace("\r", string.Empty).Split('\n');

                            resData = res;
                            phase = Phase.Finished;
                        } 
                        else 
                        {
                            ReturnCodeError(res.res);
                        }
                    }
                }
                break;
            case Phase.GachaBanner:
                {
                    // The body is read as raw bytes and handed to the gacha banner store before
                    // the next banner is requested.
                    byte[] data = WWWToBytes();
                    go.campaignGachaBanner.SetLoadTexture(data);
                    OnDispose();
                    StartGetGachaBanner();
                }
                break;
            case Phase.Shop:
                {
                    var res = JsonToRes<ResShop>(false);
                    if (res != null)
                    {
                        if (res.res != (int)ReturnCode.ShopMax &&
                            res.res != (int)ReturnCode.Succeess)
                        {
                            ReturnCodeError(res.res);
                            break;
                        }
                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.Friend:
                {
                    List<int> resCodes = new List<int> { };
                    resCodes.Add((int)ReturnCode.Succeess);

                    // Request and Accept accept three list-full or already-requested codes, Remove
                    // accepts FriendAlreadyRemove, and the other calls accept only success.
                    switch (friendApi)
                    {
                        case FriendApi.Request:
                        case FriendApi.Accept:
                            resCodes.Add((int)ReturnCode.FriendFull);
                            resCodes.Add((int)ReturnCode.FriendAlreadyRequest);
                            resCodes.Add((int)ReturnCode.FriendMyListFull);
                            break;
                        case FriendApi.Remove:
                            resCodes.Add((int)ReturnCode.FriendAlreadyRemove);
                            break;
                    }

                    var res = JsonToRes<ResFriendAll>(false);
                    if (res != null)
                    {
                        if (!resCodes.Contains(res.res))
                        {
                            ReturnCodeError(res.res);
                            break;
                        }

                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.FriendRequestGetList:
                {
                    var res = JsonToRes<ResFriendRequestGetList>();
                    if (res != null)
                    {
                        resData = res;
                        // The pending request list is pushed into GlobalObject as well as stored
                        // in resData.
                        go.ApplyFriendRequestGetList(res);
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.FriendRequestCancel:
                {
                    var res = JsonToRes<ResFriendRequestCancel>();
                    if (res != null)
                    {
                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.FriendRejectAll:
                {
                    var res = JsonToRes<ResFriendRejectAll>();
                    if (res != null)
                    {
                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.Mails:
                {
                    var res = JsonToRes<ResMailsList>();
                    if (res != null)
                    {
                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.MailDetail:
                {
                    var res = JsonToRes<ResMailDetails>(false);
                    if (res != null)
                    {
                        if (res.res != (int)ReturnCode.PresentOver &&
                            res.res != (int)ReturnCode.Succeess)
                        {
                            ReturnCodeError(res.res);
                            break;
                        }

                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.MailGetAll:
                {
                    var res = JsonToRes<ResMailGetAll>();
                    if (res != null)
                    {
                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.Helpers:
                {
                    var res = JsonToRes<ResHelpers>();
                    if (res != null)
                    {
                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.HunterReportGetList:
                {
                    var res = JsonToRes<ResHunterReportGetList>(false);
                    if (res != null)
                    {
                        if (res.res != (int)ReturnCode.HunterReportNotSubjectList &&
                            res.res != (int)ReturnCode.Succeess)
                        {
                            ReturnCodeError(res.res);
                            break;
                        }

                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.DungeonList:
                // The response type depends on the dungeon list kind remembered at send time.
                switch (_dungeonType)
                {
                    case DungeonType.All:
                        {
                            var res = JsonToRes<ResDungeonListAll>();
                            if (res != null)
                            {
                                resData = res;
                                GlobalObject.instance.ApplyDungeonListAll(res);
                                phase = Phase.Finished;
                            }
                        }
                        break;
                    case DungeonType.Normal:
                        {
                            var res = JsonToRes<ResDungeonListNormal>();
                            if (res != null)
                            {
                                resData = res;
                                GlobalObject.instance.ApplyDungeonListNormal(res);
                                phase = Phase.Finished;
                            }
                        }
                        break;
                    case DungeonType.Special:
                        {
                            var res = JsonToRes<ResDungeonListSpecial>();
                            if (res != null)
                            {
                                resData = res;
                                GlobalObject.instance.ApplyDungeonListSpecial(res);
                                phase = Phase.Finished;
                            }
                        }
                        break;
                }
                break;
            case Phase.DungeonToken:
                {
                    var res = JsonToRes<ResDungeonToken>();
                    if (res != null)
                    {
                        resData = res;
                        // Stores the dungeon token that sneak, continue and clear requests send
                        // back.
                        go.retryToken = res.token;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.DungeonSneak:
                {
                    var res = JsonToRes<ResDungeonSneak>(false);
                    if (res != null)
                    {
                        if (res.res != (int)ReturnCode.RetryDungeonToken &&
                            res.res != (int)ReturnCode.FailedSneakDungeon &&
                            res.res != (int)ReturnCode.StaminaError &&
                            res.res != (int)ReturnCode.LimitedDungeonError &&
                            res.res != (int)ReturnCode.Succeess)
                        {
                            ReturnCodeError(res.res);
                            break;
                        }

                        resData = res;
                        // Stores the battle hash that give-up and clear requests send back later.
                        hash = res.hash;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.DungeonContinue:
                {
                    var res = JsonToRes<ResDungeonContinue>(false);
                    if (res != null)
                    {
                        if (res.res != (int)ReturnCode.RetryDungeonToken &&
                            res.res != (int)ReturnCode.Succeess)
                        {
                            ReturnCodeError(res.res);
                            break;
                        }

                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.DugeonGiveUp:
                {
                    var res = JsonToRes<ResDungeonGiveUp>();
                    if (res != null)
                    {
                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.DungeonClear:
                {
                    var res = JsonToRes<ResDungeonClear>(false);
                    if (res != null)
                    {
                        if (res.res != (int)ReturnCode.RetryDungeonToken &&
                            res.res != (int)ReturnCode.Succeess)
                        {
                            ReturnCodeError(res.res);
                            break;
                        }

                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.TreasureHunterToken:
                {
                    // Treasure-hunter tokens are parsed with the dungeon token class and stored in
                    // the same retryToken.
                    var res = JsonToRes<ResDungeonToken>();
                    if (res != null)
                    {
                        resData = res;
                        go.retryToken = res.token;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.TreasureHunterSneak:
                {
                    var res = JsonToRes<ResTreasureHunterSneak>(false);
                    if (res != null)
                    {
                        if (res.res != (int)ReturnCode.RetryDungeonToken &&
                            res.res != (int)ReturnCode.FailedSneakDungeon &&
                            res.res != (int)ReturnCode.TreasureSneakLayerError &&
                            res.res != (int)ReturnCode.Succeess)
                        {
                            ReturnCodeError(res.res);
                            break;
                        }

                        resData = res;
                        hash = res.hash;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.TreasureHunterContinue:
                {
                    var res = JsonToRes<ResTreasureHunterContinue>(false);
                    if (res != null)
                    {
                        if (res.res != (int)ReturnCode.RetryDungeonToken &&
                            res.res != (int)ReturnCode.Succeess)
                        {
                            ReturnCodeError(res.res);
                            break;
                        }

                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.TreasureHunterGiveup:
                {
                    var res = JsonToRes<ResTreasureHunterGiveUp>();
                    if (res != null)
                    {
                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.TreasureHunterClear:
                {
                    var res = JsonToRes<ResTreasureHunterClear>(false);
                    if (res != null)
                    {
                        if (res.res != (int)ReturnCode.RetryDungeonToken &&
                            res.res != (int)ReturnCode.TreasureClearClosed &&
                            res.res != (int)ReturnCode.Succeess)
                        {
                            ReturnCodeError(res.res);
                            break;
                        }

                        resData = res;
                        // The clear reply provides the next hash.
                        hash = res.hash;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.TreasureHunterInfo:
                {
                    var res = JsonToRes<ResTreasureHunterInfo>();
                    if (res != null)
                    {
                        resData = res;
                        go.ApplyTreasureHunterInfo(res);
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.TreasureHunterUnLock:
                {
                    List<int> resCodes = new List<int> { };
                    resCodes.Add((int)ReturnCode.Succeess);
                    // TreasureNonPeriodicUnLock is accepted alongside success.
                    resCodes.Add((int)ReturnCode.TreasureNonPeriodicUnLock);

                    var res = JsonToRes<ResTreasureHunterUnLock>(false);
                    if (res != null)
                    {
                        if (!resCodes.Contains(res.res))
                        {
                            ReturnCodeError(res.res);
                            break;
                        }
                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.ArenaInfo:
                {
                    var res = JsonToRes<ResArenaInfo>();
                    if (res != null)
                    {
                        if (res.res != (int)ReturnCode.Succeess)
                        {
                            ReturnCodeError(res.res);
                            break;
                        }

                        resData = res;
                        // Arena info also enables matching and resets both ranking timers, so
                        // later ranking requests are treated as due.
                        go.ApplyArenaInfo(res);
                        go.arenaConnectMatching = true;
                        go.ResetArenaRankingAllUpdateTimer();
                        go.ResetArenaRankingFriendUpdateTimer();
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.ArenaRecord:
                {
                    var res = JsonToRes<ResArenaRecord>();
                    if (res != null)
                    {
                        if (res.res != (int)ReturnCode.Succeess)
                        {
                            ReturnCodeError(res.res);
                            break;
                        }

                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.ArenaRankingAll:
                {
                    var res = JsonToRes<ResArenaRankingAll>();
                    if (res != null)
                    {
                        if (res.res != (int)ReturnCode.Succeess)
                        {
                            ReturnCodeError(res.res);
                            break;
                        }

                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.ArenaRankingFriend:
                {
                    var res = JsonToRes<ResArenaRankingFriend>();
                    if (res != null)
                    {
                        if (res.res != (int)ReturnCode.Succeess)
                        {
                            ReturnCodeError(res.res);
                            break;
                        }

                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.ArenaExhibition:
                {
                    var res = JsonToRes<ResArenaExbition>();
                    if (res != null)
                    {
                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.ArenaMatching:
                {
                    var res = JsonToRes<ResArenaMatching>(false);
                    if (res != null)
                    {
                        // ArenaFailedSneak is a normal outcome of matching.
                        if (res.res != (int)ReturnCode.ArenaFailedSneak &&
                            res.res != (int)ReturnCode.Succeess)
                        {
                            ReturnCodeError(res.res);
                            break;
                        }

                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.ArenaStartBattle:
                {
                    var res = JsonToRes<ResArenaStartBattle>(false);
                    if (res != null)
                    {
                        if (res.res != (int)ReturnCode.ArenaTicketError &&
                            res.res != (int)ReturnCode.ArenaFailedSneak &&
                            res.res != (int)ReturnCode.Succeess)
                        {
                            ReturnCodeError(res.res);
                            break;
                        }

                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.ArenaStartExhibition:
                {
                    var res = JsonToRes<ResBase>();
                    if (res != null)
                    {
                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.ArenaEndBattle:
                {
                    var res = JsonToRes<ResArenaEndBattle>(false);
                    if (res != null)
                    {
                        // ArenaFailedSneak and ArenaAlreadyClear are normal outcomes of ending a
                        // battle.
                        if (res.res != (int)ReturnCode.ArenaFailedSneak &&
                            res.res != (int)ReturnCode.ArenaAlreadyClear &&
                            res.res != (int)ReturnCode.Succeess)
                        {
                            ReturnCodeError(res.res);
                            break;
                        }

                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.HxMOpenInfo:
                {
                    var res = JsonToRes<ResHxMOpenInfo>(false);
                    if (res != null)
                    {
                        // FailedSneakDungeon is accepted when hunter-mission open info is read.
                        if (res.res != (int)ReturnCode.FailedSneakDungeon &&
                            res.res != (int)ReturnCode.Succeess)
                        {
                            ReturnCodeError(res.res);
                            break;
                        }

                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.HxMInfo:
                {
                    var res = JsonToRes<ResHxMInfo>();
                    if (res != null)
                    {
                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.HxMToken:
                {
                    var res = JsonToRes<ResDungeonToken>();
                    if (res != null)
                    {
                        resData = res;
                        // Hunter-mission tokens share go.retryToken with the other battle types.
                        go.retryToken = res.token;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.HxMDungeonSneak:
                {
                    var res = JsonToRes<ResHxMDungeonSneak>(false);
                    if (res != null)
                    {
                        // Besides the normal sneak codes, hunter missions also accept JennyError.
                        if (res.res != (int)ReturnCode.RetryDungeonToken &&
                            res.res != (int)ReturnCode.FailedSneakDungeon &&
                            res.res != (int)ReturnCode.StaminaError &&
                            res.res != (int)ReturnCode.JennyError &&
                            res.res != (int)ReturnCode.LimitedDungeonError &&
                            res.res != (int)ReturnCode.Succeess)
                        {
                            ReturnCodeError(res.res);
                            break;
                        }

                        resData = res;
                        hash = res.hash;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.HxMDungeonClear:
                {
                    var res = JsonToRes<ResHxMDungeonClear>();
                    if (res != null)
                    {
                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.UserRename:
                {
                    var res = JsonToRes<ResNameChange>(false);
                    if (res != null && res.res != (int)ReturnCode.AkeyExpired)
                    {
                        if (res.res != (int)ReturnCode.Succeess &&
                            res.res != (int)ReturnCode.RenameError)
                        {
                            ReturnCodeError(res.res);
                            break;
                        }
                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.Debug:
                {
                    // The debug reply is parsed without decryption but with the default
                    // return-code check.
                    var res = JsonToRes<ResDebug>(true, false);
                    if (res != null)
                    {
                        // The player data is refreshed after a debug call, and that request sets
                        // the next phase before the callback runs.
                        StartGetPlayerData();
                        if (callbackOnDebug != null)
                        {
                            callbackOnDebug(res);
                            callbackOnDebug = null;
                        }
                    }
                }
                break;
            case Phase.DebugDelete:
                {
                    var res = JsonToRes<ResDebugDelete>(true, false);
                    if (res != null)
                    {
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.DebugJSON:
                {
                    // The body is not parsed here; it is wrapped as raw JSON for the
                    // DebugAPIStream callback to decode.
                    var res = new ResDebugJSON(GetJson());
                    if (callbackOnDebug != null)
                    {
                        phase = Phase.Finished;
                        callbackOnDebug(res);
                        callbackOnDebug = null;
                    }
                }
                break;
            case Phase.LoginBaseInfo:
                {
                    var res = JsonToRes<ResLoginBaseInfo>();
                    if (res != null)
                    {
                        // Like StartUp, switches all later requests to the base URL from the
                        // reply, and keeps the reply in the static field for GetInfoLinksURL.
                        baseUrl = res.@base + "/";
                        resData = res;
                        resDataBase = res;

						// 引き継ぎに伴う停止
						GlobalObject.instance.openInherit = res.inherit;
                        phase = Phase.Finished;
                    }
                    else
                    {
                        phase = Phase.Error;
                    }
                }
                break;
            case Phase.InfoAssets:
                {
                    var res = JsonToRes<ResInfoAssets>();
                    if (res != null)
                    {
                        resData = res;
                        // Publishes the asset download site for LocalFile.
                        LocalFile.downloadSiteURL = res.site;
                        phase = Phase.Finished;
                    }
                    else
                    {
                        phase = Phase.Error;
                    }
                }
                break;
            case Phase.BirthDayCheck:
                {
                    var res = JsonToRes<ResBirthDayCheck>(false);
                    // Success, RegisteredBirthDay and NonRegisteredBirthDay are all normal results
                    // of the check.
                    var resCodes = new List<int> { (int)ReturnCode.Succeess, (int)ReturnCode.RegisteredBirthDay, (int)ReturnCode.NonRegisteredBirthDay };

                    if (res != null)
                    {
                        if (!resCodes.Contains(res.res))
                        {
                            ReturnCodeError(res.res);
                            break;
                        }

                        resData = res;
                        phase = Phase.Finished;

                    }
                }
                break;
            case Phase.SetBirthDay:
                {
                    var res = JsonToRes<ResSetBirth>(false);
                    var resCodes = new List<int> { (int)ReturnCode.Succeess, (int)ReturnCode.NonValidBirthDay, (int)ReturnCode.RegisteredBirthDay };
                    if (res != null)
                    {
                        if (!resCodes.Contains(res.res))
                        {
                            ReturnCodeError(res.res);
                            return;
                        }

                        resData = res;
                        phase = Phase.Finished;

                    }
                }
                break;
            case Phase.PurchaseProduct:
                {
                    var res = JsonToRes<ResProductReceipt>(false);
                    if (res != null)
                    {
                        // A failed receipt still finishes the phase but leaves resData as it was,
                        // so resResProductReceipt does not hold this reply.
                        if (res.res != (int)ReturnCode.Succeess)
                        {
                            phase = Phase.Finished;
                            break;
                        }

                        resData = res;

                        phase = Phase.Finished;

                    }
                    break;
                }
            // Left unchanged here; phase stays GetProductIdsShop until SendPurchaseSucceededEvent
            // or SendPurchaseNotSupported ends it.
            case Phase.GetProductIdsShop:
                break;

            case Phase.GetProductIdsServer:
                {
                    var res = JsonToRes<ResPurchaseProduct>();

                    if (res != null)
                    {
                        resData = res;
                        // Applies the shop bonus and overwrites the player's gem count with the
                        // jewel value from the reply, then saves the player data.
                        go.ApplyJewelShopBonus(res);
                        var jewel = res.jewel;
                        GlobalObject.instance.playerInfo.gem = jewel;
                        GlobalObject.instance.playerInfo.Save();
                        phase = Phase.Finished;

                    }
                    break;
                }
            case Phase.purchaseLANDALIN:
                {
                    // Success and the raw code 50005 are accepted.
                    var resCodes = new List<int> { (int)ReturnCode.Succeess, 50005 };

                    var res = JsonToRes<ResBase>(false);

                    if (res != null)
                    {
                        if (!resCodes.Contains(res.res))
                        {
                            ReturnCodeError(res.res);
                            return;
                        }
                        resData = res;
                        phase = Phase.Finished;
                    }
                    break;
                }
            case Phase.Banner:
                {
                    var res = JsonToRes<ResBanner>();

                    if (res != null)
                    {
                        resData = res;
                        phase = Phase.Finished;
                    }
                    else
                    {
                        phase = Phase.Error;
                    }
                }
                break;
            case Phase.LoginUpdateParam:
                {
                    var res = JsonToRes<ResLoginUpdateParam>();

                    if (res != null)
                    {
                        resData = res;
                        phase = Phase.Finished;
                    }
                    else
                    {
                        phase = Phase.Error;
                    }
                }
                break;
            case Phase.ResetSelectData:
                {
                    var res = JsonToRes<ResResetSelectData>();

                    if (res != null)
                    {
                        resData = res;
                        phase = Phase.Finished;
                    }
                    phase = Phase.Finished;
                }
                break;
            case Phase.InheritSelectData:
                {
                    var res = JsonToRes<ResLoginInherit>();

                    if (res != null)
                    {
                        // playerInfo is reset before the selected data is stored, so the previous
                        // local data is dropped.
                        go.playerInfo.Reset();
                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;

            case Phase.LoginInherit:
                {
                    var res = JsonToRes<ResLoginInherit>(false);

                    if (res != null)
                    {
                        GlobalObject go = GlobalObject.instance;
                        resData = res;
                        // The token from an inherited login replaces go.token, which sign-up sends
                        // later.
                        go.token = res.token;
                        phase = Phase.Finished;
                    }
                    else
                    {
                        phase = Phase.Error;
                    }
                }
                break;
            case Phase.CheckInherit:
                {
                    var res = JsonToRes<ResCheckInherit>();

                    if (res != null)
                    {
                        resData = res;
                        // Mirrors the LoginBaseInfo handler in updating openInherit.
                        go.openInherit = res.inherit;
                        phase = Phase.Finished;
                    }
                    else
                    {
                        phase = Phase.Error;
                    }
                }
                break;
            case Phase.Inherit:
                {
                    var res = JsonToRes<ResInherit>(false);

                    if (res != null)
                    {
                        resData = res;
                        phase = Phase.Finished;
                    }
                    else
                    {
                        phase = Phase.Error;
                    }
                }
                break;

            case Phase.InvitePublish:
                {
                    var res = JsonToRes<ResCampaignMakeInvite>(false);

                    if (res != null)
                    {
                        if (res.res != (int)ReturnCode.FailedInviteOver &&
                            res.res != (int)ReturnCode.Succeess)
                        {
                            ReturnCodeError(res.res);
                            break;
                        }

                        // Invite code and count are updated for both accepted codes, including
                        // FailedInviteOver.
                        InviteCode = res.code;
                        InviteCount = res.cnt;

                        resData = res;
                        phase = Phase.Finished;
                    }
                    else
                    {
                        phase = Phase.Error;
                    }
                }
                break;
            case Phase.InviteAckEntry:
                {
                    var res = JsonToRes<ResCampaignCheckInvite>(false);

                    if (res != null)
                    {
                        if (res.res != (int)ReturnCode.FailedInviteUse &&
                            res.res != (int)ReturnCode.Succeess)
                        {
                            ReturnCodeError(res.res);
                            break;
                        }

                        resData = res;
                        // Stored for a later InviteEntry call.
                        inviteToken = res.token;
                        phase = Phase.Finished;
                    }
                    else
                    {
                        phase = Phase.Error;
                    }
                }
                break;
            case Phase.InviteEntry:
                {
                    var res = JsonToRes<ResCampaignInviteEntry>(false);

                    if (res != null)
                    {
                        if (res.res != (int)ReturnCode.FailedInviteOwnCode &&
                            res.res != (int)ReturnCode.FailedInviteOver &&
                            res.res != (int)ReturnCode.FailedInviteToken &&
                            res.res != (int)ReturnCode.FailedInviteUnNCode &&
                            res.res != (int)ReturnCode.FailedInviteUse &&
                            res.res != (int)ReturnCode.Succeess)
                        {
                            ReturnCodeError(res.res);
                            break;
                        }

                        resData = res;
                        phase = Phase.Finished;
                    }
                    else
                    {
                        phase = Phase.Error;
                    }
                }
                break;
            case Phase.InviteGetData:
                {
                    var res = JsonToRes<ResInviteGetData>();

                    if (res != null)
                    {
                        resData = res;
                        phase = Phase.Finished;
                    }
                    else
                    {
                        phase = Phase.Error;
                    }
                }
                break;

            case Phase.SerialPreEntry:
                {
                    var res = JsonToRes<ResSerialPreEntry>();

                    if (res != null)
                    {
                        resData = res;
                        // Stored for a later SerialEntry call.
                        serialToken = res.token;
                        phase = Phase.Finished;
                    }
                    else
                    {
                        phase = Phase.Error;
                    }
                }
                break;

            case Phase.SerialEntry:
                {
                    var res = JsonToRes<ResSerialEntry>(false);

                    if (res != null)
                    {
                        if (res.res != (int)ReturnCode.FailedSerialUnUseCode &&
                            res.res != (int)ReturnCode.FailedSerialLimitInput &&
                            res.res != (int)ReturnCode.FailedSerialToken &&
                            res.res != (int)ReturnCode.FailedSerialUse &&
                            res.res != (int)ReturnCode.FailedSerialMaintenance &&
                            res.res != (int)ReturnCode.FailedSerialSystemError &&
                            res.res != (int)ReturnCode.Succeess)
                        {
                            ReturnCodeError(res.res);
                            break;
                        }

                        resData = res;
                        phase = Phase.Finished;
                    }
                    else
                    {
                        phase = Phase.Error;
                    }
                }
                break;

            case Phase.Eula:
                {
                    var res = JsonToObject<EulaText>(false);
                    if (res != null)
                    {
                        // The main Eula clears every stored text before adding its own, so
                        // fetching it discards the other text phases' entries.
                        eText.Clear();
                        eText.Add(Phase.Eula, res);
                        phase = Phase.Finished;
                    }
                    else
                    {
                        ReturnCodeError((int)ReturnCode.JsonDeserializeError);
                    }
                }
                break;

            case Phase.EulaCredit:
            case Phase.EulaCopy:
            case Phase.EulaSettle: //決済法に基づく表記
            case Phase.Eulacommerce:// 電子商取引法
                // The other text phases add or replace only their own entry.
                UpdateEula();
                break;

            case Phase.BattleMilestone:
                {
                    // Success and BMHashExpired are both normal results.
                    var resCodes = new List<int> { (int)ReturnCode.Succeess, (int)ReturnCode.BMHashExpired };

                    var res = JsonToRes<ResBase>(false);

                    if (res != null)
                    {
                        if (!resCodes.Contains(res.res))
                        {
                            ReturnCodeError(res.res);
                            break;
                        }

                        resData = res;
                        phase = Phase.Finished;
                    }
                    break;

                }

            case Phase.InfoLinks:
                {
                    var res = JsonToRes<ResInfoLinks>();
                    if (res != null)
                    {
                        resData = res;
                        if (res.res != (int)ReturnCode.Succeess)
                        {
                            ReturnCodeError(res.res);
                            break;
                        }
                        GlobalObject.instance.infoLinks.Conversion(res);
                        phase = Phase.Finished;
                    }
                    else
                    {
                        phase = Phase.Error;
                    }
                }
                break;
            case Phase.UserNameCheck:
                {
                    var res = JsonToRes<ResNameCheck>(false);

                    if (res != null)
                    {
                        if (res.res != (int)ReturnCode.Succeess &&
                            res.res != (int)ReturnCode.RenameError)
                        {
                            ReturnCodeError(res.res);
                            break;
                        }

                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.PurchaseHistory:
                {
                    var res = JsonToRes<ResPurchaseHistory>();

                    if (res != null)
                    {
                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;

            case Phase.Loginbonus:
                {
                    var res = JsonToRes<ResLoginbonus>();
                    if (res != null)
                    {
                        resDataBonus = res;
                        // Both login-bonus replies reset the last-date marker in GlobalObject.
                        GlobalObject.instance.ResetLastDate();
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.LoginBonusInfo:
                {
                    var res = JsonToRes<ResLoginBonusInfo>();
                    if (res != null)
                    {
                        resDataBonusInfo = res;
                        GlobalObject.instance.ResetLastDate();
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.LoginInfo:
                {
                    var res = JsonToRes<ResLoginInfo>();
                    if (res != null)
                    {
                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.InfoBiscuitGemShop:
                {
                    var res = JsonToRes<ResInfoBiscuitShop>();
                    if (res != null)
                    {
                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.TradeBiscuitGemShop:
                {
                    var res = JsonToRes<ResTradeBiscuitShop>(false);
                    if (res != null)
                    {
                        if (res.res != (int)ReturnCode.ExpireTerm &&
                            res.res != (int)ReturnCode.MaxFp &&
                            res.res != (int)ReturnCode.MaxUnits &&
                            res.res != (int)ReturnCode.NotEnoughGem &&
                            res.res != (int)ReturnCode.OverTrade &&
                            res.res != (int)ReturnCode.Succeess)
                        {
                            ReturnCodeError(res.res);
                            break;
                        }
                        resData = res;
                        phase = Phase.Finished;
                    }
                }
                break;
            case Phase.TutorialMain:
                {
                    var res = JsonToRes<ResTutorialMain>();
                    if (res != null)
                    {
                        resData = res;
                        phase = Phase.Finished;
                    }
                    else
                    {
                        phase = Phase.Error;
                    }
                }
                break;
            case Phase.TutorialMainProgress1:
            case Phase.TutorialMainProgress4:
            case Phase.TutorialMainProgress8:
                {
                    var res = JsonToRes<ResTutorialMainProgress>();
                    if (res != null)
                    {
                        // Reports the finished tutorial through PartyTrackProxy once the last
                        // progress step is acknowledged.
                        if (phase == Phase.TutorialMainProgress8)
                        {
                            PartyTrackProxy.SendTutorialFinished();
                        }
                        resData = res;
                        phase = Phase.Finished;
                    }
                    else
                    {
                        phase = Phase.Error;
                    }
                }
                break;
            case Phase.TutorialMainProgress2:
            case Phase.TutorialMainProgress5:
                {
                    var res = JsonToRes<ResTutorialMainProgress>();
                    if (res != null && res.tutorial.clear != null)
                    {
                        // The nested clear result becomes resData, and the outer return code is
                        // copied into it so callers checking res see the real outcome.
                        resData = res.tutorial.clear;
                        resData.res = res.res;
                        phase = Phase.Finished;
                    }
                    else
                    {
                        phase = Phase.Error;
                    }
                }
                break;
            case Phase.TutorialMainProgress3:
            case Phase.TutorialMainProgress7:
                {
                    var res = JsonToRes<ResTutorialMainProgress>();
                    if (res != null && res.tutorial.gacha != null)
                    {
                        resData = res.tutorial.gacha;
                        resData.res = res.res;
                        phase = Phase.Finished;
                        // callbackTutorialGacha defaults to IgnoreTutorialGacha, so this check
                        // passes unless someone set it to null; it receives true only for a
                        // success code.
                        if (callbackTutorialGacha != null)
                        {
                            callbackTutorialGacha(res.res == (int)ReturnCode.Succeess);
                        }
                    }
                    else
                    {
                        phase = Phase.Error;
                    }
                }
                break;
            case Phase.TutorialMainProgress6:
                {
                    var res = JsonToRes<ResTutorialMainProgress>();
                    if (res != null && res.tutorial.mix != null)
                    {
                        resData = res.tutorial.mix;
                        resData.res = res.res;
                        phase = Phase.Finished;
                    }
                    else
                    {
                        phase = Phase.Error;
                    }
                }
                break;
            case Phase.UpdaterInfo:
                {
    
                    var res = JsonToRes<ResUpdaterInfo>();
                    if (res != null)
                    {
                        resData = res;
                        // The news URL is handed to the updater before moving to its next content.
                        go.updater.SetNewsInfo(res.url);
                        NextUpdater(CYSAREX.Updater.Content.Info);
                    }

                }
                break;
        }

        // CheckExpireAkey set this code without changing phase, so whatever handler ran above
        // returned early; here the updater chain restarts from its beginning unless it is already
        // running.
        if (resErrorCode == (int)ReturnCode.AkeyExpired)
        {
            if (!go.updater.CheckContinue())
            {
                go.updater.SetStart();
            }
            // Cleared before StartUpdater so the next pass through Finished does not start the
            // chain again.
            resErrorCode = 0;
            StartUpdater();

        }

        // The tutorial controller receives the phase that was answered, not the one left after the
        // handlers ran.
        if (TutorialController.isReady && TutorialController.instance.IsSyncWithServer() && TutorialController.instance.isTutorial)
        {
            TutorialController.instance.AcceptNetworkResult(this, startPhase);
        }
	}

	private void UpdateEula()
	{

		// Stores the text under the current phase, adding or replacing, and reports
		// JsonDeserializeError when the body does not deserialize.
		var res = JsonToObject<EulaText>(false);
		if (res != null)
		{
			if (!eText.ContainsKey(phase))
			{
				eText.Add(phase, res);
			}
			else
			{
				eText[phase] = res;
			}

			phase = Phase.Finished;
		}
		else
		{
			ReturnCodeError((int)ReturnCode.JsonDeserializeError);
		}
	}

    /// <summary>
    /// Parses the body, decrypting when isDecrypt is true; a null result is reported as Decrypt.
    /// For non-success codes the global cases are checked first, and each returns null. With
    /// isCheckRes false any other code is returned so the caller can accept it; with true it
    /// becomes an error.
    /// </summary>
    private T JsonToRes<T>(bool isCheckRes = true, bool isDecrypt = true) where T : ResBase
    {
        T res = JsonToObject<T>(isDecrypt);

        if (res == null)
        {
            ReturnCodeError((int)ReturnCode.Decrypt);
            return null;
        }


        if (res.res != (int)ReturnCode.Succeess)
        {
            // The global codes are tested before the per-phase rules, so a handler cannot accept
            // maintenance, bans, expired akeys or version mismatches.
            if (CheckMaintenance(res))
                return null;
            else if (CheckInheritBan(res))
                return null;
            else if (CheckExpireAkey(res))
                return null;
            else if( CheckAccountBan( res ) )
                return null;
			else if( CheckVersionMismatch( res ) )
				return null;

            // Handlers that accept extra codes pass false here and compare res.res themselves.
            if (isCheckRes)
            {
                ReturnCodeError(res.res);
                return null;
            }
        }
        return res;

    }

    private bool CheckJalriviaId(ResBase res)
    {
        if (res.res != (int)ReturnCode.NotWorkJalriviaId)
        {
            return false;
        }
        resErrorCode = res.res;
        Error("現在緊急メンテナンス中です。");
        return true;
    }

    private bool CheckMaintenance(ResBase res)
    {
        if (res.res != (int)ReturnCode.Maintenance)
        {
            return false;
        }

        // The body is parsed again as ResMaintenance to obtain the server's message; without one,
        // Error receives an empty string.
        var err = JsonToObject<ResMaintenance>(true);

        resErrorCode = res.res;

        string message = string.Empty;

        if (err != null && !string.IsNullOrEmpty(err.message))
        {
            message += err.message;
        }

        Error(message);
        return true;
    }

    private bool CheckInheritBan(ResBase res)
    {
        if (res.res != (int)ReturnCode.InheritBan)
        {
            return false;
        }

        resErrorCode = res.res;

		// Uses the same account-stop message as CheckAccountBan.
		Error(go.homeStringList.GetString(HomeErrorEnum.Error_AccountStop));
        return true;
    }

    private bool CheckAccountBan(ResBase res)
    {
        if (res.res != (int)ReturnCode.AccountBan)
        {
            return false;
        }

        resErrorCode = res.res;

		Error(go.homeStringList.GetString(HomeErrorEnum.Error_AccountStop));
        return true;
    }

    private bool CheckVersionMismatch(ResBase res)
    {
        if( res.res != (int)ReturnCode.VersionMismatch )
        {
            return false;
        }
        // The body is parsed again as ResVersionMismatch; a store link in it is saved into
        // InfoLinks before the latest-app message is raised.
        var err = JsonToObject<ResVersionMismatch>(true);

        resErrorCode = res.res;

        if( err != null && !string.IsNullOrEmpty( err.store ) )
        {
            GlobalObject.instance.infoLinks.SetLinks(
                    InfoLinks.Key.store , err.store );
		}
		Error(go.homeStringList.GetString(HomeErrorEnum.Error_ThereLatestApp));
        return true;
    }

    private bool CheckExpireAkey(ResBase res)
    {
        if (res.res != (int)ReturnCode.AkeyExpired)
        {
            return false;
        }

        // Remembers the failing phase and sets resErrorCode without calling Error, so phase does
        // not become Error and the tail of Finished can start the akey renewal.
        cachePhase = phase;
        resErrorCode = res.res;
        return true;
    }

    private void Error(string message = "")
    {
        // The tutorial is notified while phase still names the failed request; only then does
        // phase become Error.
        errorMessage = message;

        if(TutorialController.isReady && TutorialController.instance.isTutorial)
        {
            TutorialController.instance.AcceptNetworkResult(this, phase);
        }

        phase = Phase.Error;
    }

    /**
     * ReturnCodeのエラーメッセージを設定.
     */
    private void ReturnCodeError(int res)
    {
        // Stores the code for CheckError and shows the generic numbered message for it.
        resErrorCode = res;
        Error(CreateErrorString(res));
    }

    /**
     * エラー文字列を取得.
     */
    public static string CreateErrorString(int res)
    {
		// Inserts the code into the generic error-number text from homeStringList.
		return string.Format(go.homeStringList.GetString(HomeGenericDialogEnum.AppNet_ErrorNumber), res);
    }

    public bool CheckError(ReturnCode code)
    {
        // Compares the last recorded error code; resErrorCode is reset only by the akey renewal
        // path.
        return resErrorCode == (int)code;
    }

    private delegate void PurchaseEvent(bool _isEvent);
    private delegate void PurchaseEventCallback(bool _isEvent, PurchaseEvent callback);

    // callback は必ず渡すこと！
    static private void InvokePurchaseDialog(string _title, string _info, PurchaseDel callback)
    {
        callback.Invoke(_title, _info);
    }

    /// <summary>
    /// Uses the purchase message registered for the code in PurchaseManager, or the generic error
    /// title and sentence when none is registered.
    /// </summary>
    public void SendErrorWindow(int res)
    {
        string title = string.Empty;
        string info = string.Empty;

        PurchaseManager manager = PurchaseManager.instance;
        if (manager.MessageContainer.ContainsKey(res))
        {
            title = manager.MessageContainer[res].header;
            info = manager.MessageContainer[res].body;
        }
        else
        {
			title = go.homeStringList.GetString(HomeGenericDialogEnum.AppNet_ErrorTitle);
			info = go.homeStringList.GetString(HomeGenericDialogEnum.AppNet_ErrorSentence);
        }

        // The dialog is raised through the static window method of the manager for the loaded
        // scene; scenes other than Home and Main show nothing.
        switch (Application.loadedLevelName)
        {
            case "Home":
                purchaseCallback(title, info, HomeManagerDelegate);
                break;
            case "Main":
                purchaseCallback(title, info, ManagerDelegate);
                break;
            default:
                break;
        }
    }

    static private void InvokePurchaseEvent(bool _isEvent, PurchaseEvent callback)
    {
        // Invokes the given callback with the flag; SendPurchaseEvent supplies the scene's manager
        // method.
        callback(_isEvent);
    }

    public void SendPurchaseEvent(bool _isEvent)
    {
        // Routes the purchase event to HomeManager or Manager by scene name, like SendErrorWindow;
        // other scenes are ignored.
        switch (Application.loadedLevelName)
        {
            case "Home":
                purchaseEventCallback(_isEvent, HomeManagerEventDel);
                break;
            case "Main":
                purchaseEventCallback(_isEvent, ManagerEventDel);

                break;
            default:
                break;
        }
    }

    public void SendPurchaseSucceededEvent()
    {
        // Only ends the GetProductIdsShop phase, which Finished leaves open; any other phase is
        // left alone.
        if (phase == Phase.GetProductIdsShop)
        {
            phase = Phase.Finished;
        }
    }

    public void SendPurchaseNotSupported()
    {
        CYSAREX.DebugUtility.Log("[AppNet] SendPurchaseNotSupported call", true);

        // Logs the call and ends GetProductIdsShop the same way as a success would.
        if (phase == Phase.GetProductIdsShop)
        {
            phase = Phase.Finished;
        }
    }

    private delegate void PurchaseDel(string _title, string _info);
    private delegate void PurchaseCallback(string _title, string _info, PurchaseDel callback);

    /// <summary>
    /// Bound once per instance to the static dialog methods of the two managers.
    /// </summary>
    PurchaseDel HomeManagerDelegate = new PurchaseDel(HomeManager.PurchaseDialogWindow);
    PurchaseDel ManagerDelegate = new PurchaseDel(Manager.PurchaseDialogWindow);

    PurchaseCallback purchaseCallback = new PurchaseCallback(InvokePurchaseDialog);

    private PurchaseEvent HomeManagerEventDel = new PurchaseEvent(HomeManager.PurchaseEvent);
    private PurchaseEvent ManagerEventDel = new PurchaseEvent(Manager.PurchaseEvent);

    PurchaseEventCallback purchaseEventCallback = new PurchaseEventCallback(InvokePurchaseEvent);

    /// <summary>
    /// Fluent builder for ad-hoc debug calls: AddParam and Use configure it, and Run sends it
    /// through the owning AppNet and registers a one-shot callback in callbackOnDebug.
    /// </summary>
    public class DebugAPIStream
    {
        AppNet appNet;
        bool isJson;
        bool decrypt;

        string apiName;
        /// <summary>
        /// By default akey, uid, time, key and the debug/ prefix are all added by Run.
        /// </summary>
        bool useAkey = true;
        bool useUid = true;
        bool useTime = true;
        bool useKey = true;
        bool useDebugAPIHeader = true;
        Dictionary<string, string> paramList = new Dictionary<string, string>();

        public DebugAPIStream(AppNet appNet, bool isJson, string apiName)
        {
            this.appNet = appNet;
            this.isJson = isJson;
            this.apiName = apiName;
        }
        public DebugAPIStream(AppNet appNet, bool isJson, string apiName, bool useDebugAPIHeader)
        {
            this.appNet = appNet;
            this.isJson = isJson;
            this.apiName = apiName;
            this.useDebugAPIHeader = useDebugAPIHeader;
        }

        public DebugAPIStream AddParam(string keyName, object keyValue)
        {
            // keyValue is converted with ToString; Dictionary.Add throws ArgumentException for a
            // repeated name, including akey, uid, time or key added again by Run when their
            // switches are on.
            this.paramList.Add(keyName, keyValue.ToString());

            return this;
        }

        public DebugAPIStream Use(bool useAkey, bool useUid, bool useTime, bool useKey)
        {
            this.useAkey = useAkey;
            this.useUid = useUid;
            this.useTime = useTime;
            this.useKey = useKey;

            return this;
        }
        /// <summary>
        /// The default parameters are uid, time and key. There is no separate player data
        /// parameter in this stream, so requirePlayerData adds nothing of its own.
        /// </summary>
        public DebugAPIStream Use(bool requireAuthKey, bool requireDefaults, bool requirePlayerData)
        {
            // Here requireDefaults turns uid, time and key on or off together.
            return Use(requireAuthKey, requireDefaults, requireDefaults, requireDefaults);
        }
        public DebugAPIStream SetJsonDecrypt(bool enable)
        {
            // Makes the JSON wrapper decrypt the body before reading res.
            this.decrypt = enable;

            return this;
        }

        public void RunBy<T>(Action<T> onResponce) where T : class
        {
            // Only available for JSON streams; other streams throw InvalidOperationException.
            if (isJson)
            {
                RunByString((json) =>
                {
                    // The raw body is mapped straight to T, without the decryption the wrapper can
                    // apply when reading res.
                    onResponce(JsonMapper.ToObject<T>(json));
                });
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        public void RunByJson(Action<LitJson.JsonData> onResponce)
        {
            // A stream that is not JSON does nothing here and sends no request.
            if (isJson)
            {
                Run((res) =>
                {
                    onResponce(LitJson.JsonMapper.ToObject(((ResDebugJSON)res).json));
                });
            }
        }

        public void RunByString(Action<string> onResponce)
        {
            if (isJson)
            {
                Run((res) =>
                {
                    onResponce(((ResDebugJSON)res).json);
                });
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        public DebugAPIStream HackUserId(int userId)
        {
            // Sets uid explicitly; with useUid left on, Run's own uid would then collide in
            // Dictionary.Add.
            AddParam("uid", userId);
            return this;
        }

        /// <summary>
        /// JSON streams build the request here and send it as DebugJSON; other streams go through
        /// StartDebug with the collected parameters.
        /// </summary>
        public void Run(Action<ResBase> onResponce)
        {
            if (isJson)
            {
                if (useAkey)
                {
                    this.paramList.Add("akey", this.appNet.akey);
                }

                if (useUid)
                {
                    this.paramList.Add("uid", appNet.userId.ToString());
                }

                if (useTime)
                {
                    this.paramList.Add("time", TimeUtil.GetNowTime().ToString());
                }

                // key is added last so the signature covers akey, uid and time when they are
                // present.
                if (useKey)
                {
                    this.paramList.Add("key", AppNet.MakeKey(this.paramList));
                }
                if (useDebugAPIHeader)
                {
                    // The prefix is added to the stored apiName, so every Run on the same stream
                    // prefixes it again.
                    apiName = "debug/" + apiName;
                }
                Net.PostParam cpp = new Net.PostParam(AppNet.baseUrl + apiName, this.paramList);
                // Sets the phase directly, so the reply is handled by the DebugJSON branch of
                // Finished.
                appNet.phase = AppNet.Phase.DebugJSON;
                appNet.StartConnecting(cpp, false);

            }
            else
            {
                appNet.phase = AppNet.Phase.Debug;
                appNet.StartDebug(apiName, this.paramList);
        
            }
            // The callback is registered right after the request starts; the reply is read in a
            // later Update, when callbackOnDebug is already set.
            appNet.callbackOnDebug = ResponceWrapper(onResponce);
        }

        /// <summary>
        /// For JSON streams, wraps the callback so res is filled from the body first; other streams
        /// pass the callback through unchanged.
        /// </summary>
        private Action<ResBase> ResponceWrapper(Action<ResBase> onResponce)
        {
            if (isJson)
            {
                Action<ResBase> wrapper = (resBase) =>
                {
                    var debugJson = (ResDebugJSON)resBase;
                    var responseJson = debugJson.json;
                    try
                    {
                        if (decrypt)
                        {

                            // Strips surrounding single quotes, decrypts with RJ128, then trims
                            // trailing NUL padding before the JSON is read.
                            responseJson = responseJson.Trim(new char[] { '\'' });
                            responseJson = GameStateXML.DecryptRJ128(responseJson, "YOUR_DECRYPT_KEY", "YOUR_DECRYPT_IV_");
                            responseJson = responseJson.TrimEnd('\0');
                        }
                        // If decryption or parsing throws, the exception is caught and res keeps
                        // its previous value.
                        resBase.res = (int)JsonMapper.ToObject(responseJson)["res"];
                    }
                    catch (Exception)
                    {

                    }
                    if (resBase.res != (int)ReturnCode.Succeess)
                    {

                    }

                    // The callback receives the ResDebugJSON holding the body as it came from the
                    // server, not the decrypted text.
                    onResponce(debugJson);
                };

                return wrapper;
            }
            else
            {
                return onResponce;
            }
        }
    }

    /// <summary>
    /// Receives true when the tutorial gacha reply carried the success code.
    /// </summary>
    public delegate void TutorialGachaCallback(bool isSuccess);
    /// <summary>
    /// Starts out as a method that does nothing, so the gacha handler can call it without a caller
    /// registering one.
    /// </summary>
    public TutorialGachaCallback callbackTutorialGacha = IgnoreTutorialGacha;

    static private void IgnoreTutorialGacha(bool dummy)
    {
        return;
    }


}
