/*
 * Base for one gacha page and its page-indicator marker: it instantiates the page prefab and a
 * marker under a cache root, moves both between display roots and the cache root, and reads
 * campaign data from GlobalObject to build countdown text and the free or bonus panel. Subclasses
 * supply the page ID, validity and campaign lookup, and use the stored m_isValid and m_openIds to
 * detect campaign changes. SetPage and SetMarker must run before any member touches GachaPageData,
 * MarkerObject or MarkerSprite, since those stay null until then.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public abstract class GachaPageBase
{
    /// <summary>
    /// Values are distinct bits, so the IDs of several pages can be OR-ed into one mask and
    /// compared as a set.
    /// </summary>
    [FlagsAttribute]
    protected enum InternalId
    {
        Point = 1,
        Rare = 2,
        Event = 4
    }

    /// <summary>
    /// Values double as indexes into MarkerName, so None picks entry 0 and Equip entry 1; a new
    /// value needs a matching entry.
    /// </summary>
    protected enum MarkerType
    {
        None = 0,
        Equip
    }

    /// <summary>
    /// Result of a campaign lookup: whether a campaign is running, when it ends in UTC, and the
    /// event ids that belong to it.
    /// </summary>
    public class CampaignCheckData
    {
        public bool isValid;
        public DateTime closeTime;
        public int[] eventIds;

        /// <summary>
        /// The no-campaign default: not valid, closing now, and a single id of -1.
        /// </summary>
        public CampaignCheckData()
        {
            isValid = false;
            closeTime = DateTime.UtcNow;
            eventIds = new int[] { -1 };
        }

        public CampaignCheckData(bool _isValid , DateTime _closeTime , int[] extras_id)
        {
            isValid = _isValid;
            closeTime = _closeTime;
            eventIds = extras_id;
        }
    }

    private const string PAGE_NAME = "";
    /// <summary>
    /// Indexed by MarkerType through SetMarkerName.
    /// </summary>
    protected string[] MarkerName = new string[]
        {
            "未選択時のマーカー名",
            "選択時のマーカー名"
        };

    /// <summary>
    /// Sprite names chosen by UpdateMarkerSpriteName: MARKER_NONE_NAME when not selected,
    /// MARKER_EQUIP_NAME when selected.
    /// </summary>
    private const string MARKER_NONE_NAME = "MarkerEmpty";
    private const string MARKER_EQUIP_NAME = "Marker";

    public delegate void Operation(CampaignExtrasId id);

    /// <summary>
    /// Parent that holds the page and marker while the page is disabled; it is also the Instantiate
    /// parent in SetPage.
    /// </summary>
    protected Transform m_cacheRoot = null;

    protected string m_PageMarkerName = null;           // ページのマーカー.(プレハブ名と同じ)

    protected GachaPage m_gachaPageData = null;            // ガチャ情報.

    protected GameObject m_markerObject = null;         // マーカー格納変数.
    protected string m_functionName = null;             // 呼び出し実行される関数名.
    protected UISprite m_markerSprite = null;           // マーカー画像格納変数.
    protected float m_selectScale = 0f;                 // スケール拡大時の値.


    protected bool m_isEnable = false;                  // ガチャページの有効。

    protected Action m_reloadCallback = null;           // リロード処理。

    /// <summary>
    /// Event id set stored by NewsReloading or by a change-triggered OnUpdate; IsChangeEvent
    /// compares against it. Starts as an empty array.
    /// </summary>
    protected int[] m_openIds = new int[]{};            // 現在開放されているイベントのつがいデータ。

    /// <summary>
    /// Campaign state last seen by the subclass; OnUpdate compares the current state against it to
    /// decide whether to call the reload callback.
    /// </summary>
    protected bool m_isValid;
    public abstract void OnUpdate();

    public abstract bool CheckValid();
    /// <summary>
    /// イベント情報を取得.
    /// </summary>
    /// <returns>The event.</returns>
    public abstract CampaignCheckData CheckEvent();
    /// <summary>
    /// 継承ガチャIDを取得.
    /// </summary>
    /// <value>継承ガチャID.</value>
    public abstract int ID { get; }

    protected GachaPageBase()
    {
    }

    public GachaPageBase(Transform cacheTransform)
    {
        m_cacheRoot = cacheTransform;
    }

    public Transform CacheRoot
    {
        get
        {
            return m_cacheRoot;
        }
        set
        {
            m_cacheRoot = value;
        }
    }

    public string PageMarkerName
    {
        get
        {
            return m_PageMarkerName;
        }
        set
        {
            m_PageMarkerName = value;
        }
    }

    public GachaPage GachaPageData
    {
        get
        {
            return m_gachaPageData;
        }
        set
        {
            m_gachaPageData = value;
        }
    }

    public GameObject MarkerObject
    {
        get
        {
            return m_markerObject;
        }
        set
        {
            m_markerObject = value;
        }
    }

    public string FunctionName
    {
        get
        {
            return m_functionName;
        }
        set
        {
            m_functionName = value;
        }
    }

    public UISprite MarkerSprite
    {
        get
        {
            return m_markerSprite;
        }
        set
        {
            m_markerSprite = value;
        }
    }

    public float SelectScale
    {
        get
        {
            return m_selectScale;
        }
        set
        {
            m_selectScale = value;
        }
    }

    public bool IsEnable
    {
        get
        {
            return m_isEnable;
        }
        set
        {
            m_isEnable = value;
        }
    }

    public Action ReloadFunction
    {
        get
        {
            return m_reloadCallback;
        }
        set
        {
            m_reloadCallback = value;
        }
    }

    /// <summary>
    /// Instantiates the page prefab under the cache root and points its gacha button at
    /// eventTarget, calling the function name that the page component itself carries.
    /// </summary>
    public void SetPage(GameObject eventTarget, GameObject pagePrefab)
    {
        GachaPageData = pagePrefab.Instantiate<GachaPage>(m_cacheRoot);
        GachaPageData.GachaButton.target = eventTarget;
        GachaPageData.GachaButton.functionName = GachaPageData.FunctionName;
    }

    /// <summary>
    /// Builds the clickable marker: a 60 by 60 box collider left disabled, a button message that
    /// sends OnPressMarker to the marker itself, and a GachaMarkerButton carrying mIndex and
    /// eventTarget. mIndex is the page's position in the manager's full page list, not in the list
    /// of shown pages.
    /// </summary>
    public void SetMarker(GameObject eventTarget, GameObject markerPrefab, int mIndex)
    {
        MarkerObject = UnityEngine.Object.Instantiate(markerPrefab) as GameObject;
        MarkerObject.transform.parent = m_cacheRoot;
        MarkerSprite = MarkerObject.GetComponentInChildren<UISprite>();
        var collider = MarkerObject.AddComponent<BoxCollider>();
        collider.enabled = false;
        collider.size = new Vector3(60f, 60f, 1f);

        var messageComponent = MarkerObject.AddComponent<UIButtonMessage>();
        messageComponent.target = MarkerObject;
        messageComponent.functionName = "OnPressMarker";
        messageComponent.seName = SeName.button_select;

        var gachaMarkerComponent = MarkerObject.AddComponent<GachaMarkerButton>();
        gachaMarkerComponent.markerIndex = mIndex;
        gachaMarkerComponent.callTarget = eventTarget;
        gachaMarkerComponent.callFunction = "OnPressMoveIndex";
    }

    protected void SetMarkerName(MarkerType type)
    {
        // Casts the enum to an index into MarkerName; a value outside its bounds throws
        // IndexOutOfRangeException.
        PageMarkerName = MarkerName[(int)type];
    }

    /// <summary>
    /// Starts the page fully selected with SelectScale 1 and moves page and marker from the cache
    /// root into the display roots; Disable moves them back.
    /// </summary>
    public void Enable(Transform rootPage, Transform rootMarker)
    {
        SelectScale = 1.0f;
        SetPageParent(rootPage);
        SetMarkerParent(rootMarker);
    }

    public void Disable()
    {
        // Parks page and marker under the cache root so they leave the displayed hierarchy but
        // keep their instances.
        GachaPageData.gameObject.transform.parent = CacheRoot;
        MarkerObject.transform.parent = CacheRoot;
    }

    protected void SetPageParent(Transform rootObject)
    {
        CYSAREX.Utility.SetParentIdentity(rootObject.gameObject, GachaPageData.gameObject);
    }

    public void SetPagePosition(Vector3 localPosition)
    {
        GachaPageData.gameObject.transform.localPosition = localPosition;
    }

    public void SetPageScale(Vector3 localScale)
    {
        GachaPageData.gameObject.transform.localScale = localScale;
    }

    protected void SetMarkerParent(Transform rootObject)
    {
        CYSAREX.Utility.SetParentIdentity(rootObject.gameObject, MarkerObject);
    }

    public void SetMarkerPosition(Vector3 localPosition)
    {
        MarkerObject.transform.localPosition = localPosition;
    }

    public void UpdateMarkerSpriteName(bool isSelect)
    {
        MarkerSprite.spriteName = (isSelect) ? MARKER_EQUIP_NAME : MARKER_NONE_NAME;
    }
    /// <summary>
    /// キャッシュをクリアする。
    /// </summary>
    public void ClearCache()
    {
        // Releases the page Effecter's cache; NewsReloading refills the Effecter through
        // SetDrawTextures and Initialize.
        GachaPageData.Effecter.CacheUnload();
    }
    /// <summary>
    /// カウントダウンの文字データ
    /// </summary>
    /// <returns>The time text.</returns>
    /// <param name="closeTime">Close time.</param>
    protected string LimitTimeText(DateTime closeTime)
    {
        // The four format strings come from the shared home string list; each receives its count
        // as argument 0.
        var stringList = GlobalObject.instance.homeStringList;
        var dayDescription = stringList.GetString(HomeGachaEnum.Format_RestDay);
        var hourDescription = stringList.GetString(HomeGachaEnum.Format_RestHour);
        var minuteDescription = stringList.GetString(HomeGachaEnum.Format_RestMinute);
        var secondDescription = stringList.GetString(HomeGachaEnum.Format_RestSecond);

        // Only the largest nonzero unit is shown. With 1 day 5 hours left the day format gets 1;
        // with 2 hours 40 minutes the hour format gets 2; once closeTime has passed no larger unit
        // is positive, so the seconds format is used.
        TimeSpan time = closeTime - DateTime.UtcNow;

        var labelText = string.Empty;
        if (time.Days > 0)
        {
            labelText = string.Format(dayDescription, time.Days);
        }
        else if (time.Hours > 0)
        {
            labelText = string.Format(hourDescription, time.Hours);
        }
        else if (time.Minutes > 0)
        {
            labelText = string.Format(minuteDescription, time.Minutes);
        }
        else
        {
            labelText = string.Format(secondDescription, time.Seconds);
        }

        return labelText;
    }
    /// <summary>
    /// 指定したガチャのイベントの有無を調べる。 (開催中は一部データの取得が可能)
    /// </summary>
    /// <returns>イベントの確認結果.</returns>
    /// <param name="extrasId">イベントID.</param>
    protected CampaignCheckData CheckCampaign(CampaignExtrasId extrasId)
    {
        // Returns the first campaignGacha entry with this extrasId that is valid now, skipping
        // expired entries with the same id. With no match the default CampaignCheckData is
        // returned, so eventIds is {-1}.
        var instance = GlobalObject.instance;
        CampaignCheckData checkData = new CampaignCheckData();
        foreach (var item in instance.campaignGacha)
        {
            if (item.extrasId == extrasId)
            {
                if (item.IsValid(TimeUtil.GetNowTime()) == false)
                {
                    continue;
                }
            
                checkData.isValid = item.IsValid(TimeUtil.GetNowTime());
                checkData.closeTime = TimeUtil.GetDateTimeUTC(item.endDate);
                checkData.eventIds = item.gachasIds;
                break;
            }
        }
        return checkData;
    }
    /// <summary>
    /// イベントを確認する。(ガチャページ内部処理向け)
    /// </summary>
    /// <returns>The campaign.</returns>
    /// <param name="category">Category.</param>
    protected CampaignCheckData CheckCampaign(CampaignGachaBannerData.GachaCategory category)
    {
        // Unlike the extrasId overload, every content valid now in the category is collected:
        // eventIds holds all their EventIDs in list order and closeTime comes from the last valid
        // one. With none valid, isValid stays false and eventIds is an empty array, not {-1}.
        var instance = GlobalObject.instance;
        CampaignCheckData checkData = new CampaignCheckData();
        List<int> eventIds = new List<int>();
        foreach (var content in instance.campaignGachaBanner.GetContents(category))
        {
            if (content.isValid(TimeUtil.GetNowTime()) == false)
            {
                continue;
            }
            checkData.isValid = true;
            checkData.closeTime = TimeUtil.GetDateTimeUTC(content.CloseTime);
            eventIds.Add(content.EventID);
        }
        checkData.eventIds = eventIds.ToArray();
        return checkData;
    }
    /// <summary>
    /// おみくじ無料キャンペーンを取得.
    /// </summary>
    /// <returns>おみくじ無料キャンペーンのデータ.</returns>
    protected CampaignGachaFree GetCampaignFree(InternalId id)
    {
        // BonusGachaFreeReloading passes the page's ID cast to InternalId, which is turned into an
        // extras id before the lookup.
        var extrasId = CreateCampaignFreeCode(id);
        return GlobalObject.instance.GetCampaignFree(extrasId);
    }

    /// <summary>
    /// Maps a page ID to a free-campaign extras id; Point has no case and, like any unlisted value,
    /// yields -1.
    /// </summary>
    private int CreateCampaignFreeCode(InternalId id)
    {
        switch (id)
        {
            case InternalId.Rare:
        		return 212;
            case InternalId.Event:
            	return 213;
        }
        return -1;
    }

    protected CampaignGachaOmake GetCampaignOmake(InternalId id)
    {
        var extrasId = CreateCampaignOmakeCode(id);
        return GlobalObject.instance.GetCampaignGachaOmake(extrasId);
    }

    /// <summary>
    /// Same mapping for bonus campaigns, with a case for each of the three IDs.
    /// </summary>
    private int CreateCampaignOmakeCode(InternalId id)
    {
        switch (id)
        {
			case InternalId.Point:
				return 221;
            case InternalId.Rare:
                return 222;
            case InternalId.Event:
                return 223;
        }
        return -1;
    }

    /// <summary>
    /// 現在開催中のイベントの配列がイベントに変更が有るのかを確認する.
    /// </summary>
    /// <returns><c>true</c>, if change event was ised, <c>false</c> otherwise.</returns>
    /// <param name="eventIds">イベントID移管配列</param>
    protected bool IsChangeEvent(int[] eventIds)
    {
        // A change means a different length or any element differing at the same position, so the
        // same ids in another order count as a change. Both arrays must be non-null.
        bool isChange = !(isArrayEquals(eventIds, m_openIds));
        return isChange;
    }

    private bool isArrayEquals(int[] array1 , int[] array2)
    {
        if (array1.Length != array2.Length)
        {
            return false;
        }
        for(int i = 0 ; i < array1.Length ; i++)
        {
            if (array1[i] != array2[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Each number is followed by " , ", the last one included: {1, 2} gives "1 , 2 , ".
    /// </summary>
    protected string IntArrayToString(int[] array)
    {
        string value = string.Empty;
        foreach (int n in array)
        {
            value += n.ToString();
            value += " , ";
        }

        return value;
    }
    /// <summary>
    /// ボタンの表示を変更.
    /// </summary>
    /// <param name="isEnable">true:表示, false:非表示.</param>
    public void EnableButton(bool isEnable)
    {
        if(isEnable)
        {
            GachaPageData.Enable();
        }
        else
        {
            GachaPageData.Disable();
        }
    }
    /// <summary>
    /// ニュース情報の更新
    /// </summary>
    public virtual void NewsReloading()
    {
    }
    /// <summary>
    /// ボーナス情報の更新.
    /// </summary>
    public void BonusReloading()
    {
        // Pages whose prefab has no FreeUI skip the bonus panel entirely.
        if (GachaPageData.FreeUI == null)
        {
            return;
        }

        // A free campaign takes precedence over a bonus campaign; with neither present the panel
        // is hidden.
        if (BonusGachaFreeReloading())
        {
            return;
        }

        if (BonusGachaOmakeReloading())
        {
            return;
        }
        GachaPageData.FreeUI.SetDisable();
    }

    /// <summary>
    /// Fills the panel from the free campaign for this page's ID and reports whether one exists.
    /// The count shown is mean - (count % mean): with mean 10 and count 3 it is 7, with count 9 it
    /// is 1, which sets the second SetEnableFree argument, and with count 10 it is 10. mean must be
    /// nonzero.
    /// </summary>
    private bool BonusGachaFreeReloading()
    {
        var extrasData = GetCampaignFree((InternalId)ID);
        if (extrasData == null)
        {
            return false;
        }

        GlobalObject instance = GlobalObject.instance;

        // 表示データ.
        int count = extrasData.mean - (extrasData.count % extrasData.mean);
        // The end date is converted from UTC and shifted by GlobalObject.LOCALE_TIME hours before
        // it is formatted.
        DateTime time = TimeUtil.GetDateTimeUTC(extrasData.endDate).AddHours(GlobalObject.LOCALE_TIME);
        // The weekday key is 400 plus DayOfWeek, so it runs over seven consecutive values from 400
        // for Sunday to 406 for Saturday.
        string dayText = instance.homeStringList.GetString((HomeBiscuitGemShopEnum)(400 + (int)time.DayOfWeek));
        string freeText = instance.homeStringList.GetString(HomeGachaEnum.GachaFree);

        // Slots: 0 remaining count, 1 end time, 2 weekday text, 3 end time again.
        freeText = string.Format(freeText, count, time, dayText, time);

        GachaPageData.FreeUI.SetEnableFree(freeText, count == 1);
        return true;
    }

    private bool BonusGachaOmakeReloading()
    {
        // Runs only when no free campaign applies; end time and weekday are built as in
        // BonusGachaFreeReloading.
        var extrasData = GetCampaignOmake((InternalId)ID);
        if (extrasData == null)
        {
            return false;
        }
        GlobalObject instance = GlobalObject.instance;

        DateTime time = TimeUtil.GetDateTimeUTC(extrasData.endDate).AddHours(GlobalObject.LOCALE_TIME);
        string dayText = instance.homeStringList.GetString((HomeBiscuitGemShopEnum)(400 + (int)time.DayOfWeek));

        string descriptionText = string.Empty;
        // A null or empty item name selects the secret format, which has no item slot, so its
        // arguments shift down by one: time, weekday, time.
        string itemName = instance.GetCampaignGachaOmakeString(extrasData.bonusId , extrasData.amount);
       	if (string.IsNullOrEmpty(itemName))
       	{
       		// シークレット.
       		descriptionText = instance.homeStringList.GetString(HomeGachaEnum.GachaOmakeSecret);
       		descriptionText = string.Format(descriptionText, time, dayText, time);
       	}
       	else
       	{
       		// 表示データ.
       		descriptionText = instance.homeStringList.GetString(HomeGachaEnum.GachaOmake);
       		descriptionText = string.Format(descriptionText, itemName, time, dayText, time);
       	}

        GachaPageData.FreeUI.SetEnableOmake(descriptionText);
        return true;
    }
}
