/*
 * Shop list plate for one listing: Set shows the gem cost (sale prices when the listing's notice
 * is a sale), works out how many trades the player can afford, and enables the button only if at
 * least one. Icon, notice and title are redrawn only when the listing no changes, tracked in
 * SeqId. Clicks go to the event target with the plate itself, whose gem costs and MaxTrade the
 * trade panel reads through IBiscuitGemShopTrade.
 */
using UnityEngine;
using System;

public class BiscuitGemShopPlate : MonoBehaviour , IBiscuitGemShopTrade {

    #region define variable
    private const int INVALID_ID = -1;
    public int Index { get; set; }
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private BoxCollider m_ButtonCollider;
    [SerializeField]
    private BiscuitDeckIcon m_DeckIcon;
    [SerializeField]
    private BiscuitGemAttentPanel m_AttentPanel;
    private GameObject m_EventTarget;
    [SerializeField]
    private BiscuitGemIcon[] m_GemIcons = new BiscuitGemIcon[(int)HomeCRL.BiscuitGemType.Special + 1];

    public int NormalGem { get; private set; }
    public int RareGem { get; private set; }
    public int SpGem { get; private set; }
    public int MaxTrade { get; private set; }
    #endregion

    #region public interface
    public int SeqId { get; private set; }
    public GlobalObject Go {
        get {
            return GlobalObject.instance;
        }
    }
    #endregion

    #region public method
    /// <summary>
    /// Costs and affordability refresh on every call since the player's gem counts can change; the
    /// rest only when the listing differs.
    /// </summary>
    public void Set (DataBiscuitGemItem dataItem) {
        DataGemShop dataGemShop = dataItem.DataItem;
        DataGemShopAttent dataAttent = dataItem.DataAttent;
        if (IsSale (dataAttent)) {
            SetNeedGem (dataGemShop, dataAttent);
        } else {
            SetNeedGem (dataGemShop);
        }
        if (!IsChange (dataGemShop.no))
            return;
        SeqId = dataGemShop.no;
        SetDeckIcon (dataGemShop);
        SetAttent (dataAttent);
        SetTitle (BiscuitGemResList.CreateTitle (dataGemShop, 1));
    }
    public void Reset () {
        // Forces the next Set to redraw the icon, notice and title.
        SeqId = INVALID_ID;
    }
    public BiscuitGemIcon this[HomeCRL.BiscuitGemType indexer] {
        get {
            return m_GemIcons [(int)indexer];
        }
    }

    public string Title {
        get { return m_TitleLabel.text; }
    }
    #endregion
    #region private method
    private void SetTitle (string title) {
        m_TitleLabel.text = title;
    }
    private void SetNeedGem (DataGemShop dataGemShop) {
        NormalGem = dataGemShop.nor_gem;
        RareGem = dataGemShop.rare_gem;
        SpGem = dataGemShop.sp_gem;
        this [HomeCRL.BiscuitGemType.Normal].SetWithoutZero (NormalGem);
        this [HomeCRL.BiscuitGemType.Rare].SetWithoutZero (RareGem);
        this [HomeCRL.BiscuitGemType.Special].SetWithoutZero (SpGem);

        SetMaxTrade (NormalGem, RareGem, SpGem);
        SetCollider (IsTrade);
    }
    /// <summary>
    /// Sale prices come from the notice; each icon turns yellow only if its price differs from the
    /// base, e.g. a base normal cost of 10 against a sale cost of 8.
    /// </summary>
    private void SetNeedGem (DataGemShop dataGemShop, DataGemShopAttent dataAttent) {
        NormalGem = dataAttent.nor_gem;
        RareGem = dataAttent.rare_gem;
        SpGem = dataAttent.sp_gem;
        bool isSale = (dataGemShop.nor_gem != NormalGem);
        bool isRare = (dataGemShop.rare_gem != RareGem);
        bool isSp = (dataGemShop.sp_gem != SpGem);
        this [HomeCRL.BiscuitGemType.Normal].SetWithoutZero (NormalGem, isSale);
        this [HomeCRL.BiscuitGemType.Rare].SetWithoutZero (RareGem, isRare);
        this [HomeCRL.BiscuitGemType.Special].SetWithoutZero (SpGem, isSp);

        SetMaxTrade (NormalGem, RareGem, SpGem);
        SetCollider (IsTrade);
    }
    /// <summary>
    /// Caps at 99 and takes, over each nonzero cost, the floor of owned gems divided by cost: 25
    /// normal gems at cost 10 and 7 rare at cost 3 give min(99, 2, 2) = 2. All costs zero leave 99.
    /// </summary>
    private void SetMaxTrade (int norGem, int rareGem, int spGem) {
        MaxTrade = 99;
        if (norGem > 0) {
            MaxTrade = Mathf.Min (MaxTrade, Mathf.FloorToInt ((float)Go.playerInfo.normalGem / norGem));
        }
        if (rareGem > 0) {
            MaxTrade = Mathf.Min (MaxTrade, Mathf.FloorToInt ((float)Go.playerInfo.rareGem / rareGem));
        }
        if (spGem > 0) {
            MaxTrade = Mathf.Min (MaxTrade, Mathf.FloorToInt ((float)Go.playerInfo.specialGem / spGem));
        }
    }

    private bool IsTrade {
        get {
            return MaxTrade >= 1;
        }
    }
    private bool IsSale (DataGemShopAttent attent) {
        if (attent == null)
            return false;
        // Only the Sale notice kind changes prices; a missing notice or any other kind uses the
        // base cost.
        HomeCRL.BisuictGemAttent attentCategory = (HomeCRL.BisuictGemAttent)attent.attent;
        switch (attentCategory) {
        case HomeCRL.BisuictGemAttent.Sale:
            return true;
        default:
            break;
        }
        return false;
    }
    private void SetDeckIcon (DataGemShop dataGemShop) {
        m_DeckIcon.SetInfo (dataGemShop);
    }
    private void SetAttent (DataGemShopAttent dataAttent) {
        if (dataAttent == null) {
            m_AttentPanel.ResetAttent ();
        } else {
            m_AttentPanel.SetAttent (dataAttent);
        }
    }
    private void SetCollider (bool isEnable) {
        // Returns early when the state is unchanged, so the tint is only rewritten on a switch.
        if (m_ButtonCollider.enabled == isEnable)
            return;
        m_ButtonCollider.enabled = isEnable;
        Color color = isEnable ? Color.white : Color.gray;
        // Every widget under the button collider gets the tint, white when tradable and gray
        // otherwise.
        UIWidget[] widgets = m_ButtonCollider.GetComponentsInChildren<UIWidget>();
        foreach (UIWidget widget in widgets) {
            widget.color = color;
        }
    }

    private bool IsChange (int seqId) {
        return (SeqId != seqId);
    }
    #endregion
    #region EventTarget
    public void SetEventTarget (GameObject gobj) {
        // Passes the target on to the deck icon so its events reach the same object.
        m_EventTarget = gobj;
        m_DeckIcon.SetEventTarget (gobj);
    }
	
    private void OnClickGemButton () {
        if (m_EventTarget != null) {
            // Sends the plate itself so the receiver can read its costs, MaxTrade and title.
            m_EventTarget.SendMessage ("OnClickBiscuitGemButton", this);
        }
    }
    #endregion
}
