/*
 * Trade quantity picker: SetInfo copies the per-trade costs and affordable count from a plate,
 * limits the count to the smaller of the given maximum and MaxTrade, and the arrows step it with
 * wraparound. Each change redraws the total costs and the title for that count.
 */
using UnityEngine;

public class BiscuitGemShopTradeSetPanel : MonoBehaviour {

    [SerializeField]
    private UILabel m_TradeNumLabel;
    [SerializeField]
    private UILabel m_TradeInfoLabel;
    [SerializeField]
    private UILabel m_MaxTradeNumLabel;
    [SerializeField]
    private BiscuitGemShopTradeArrow m_LeftArrow;
    [SerializeField]
    private BiscuitGemShopTradeArrow m_RightArrow;
	
    [SerializeField]
    private BiscuitGemIcon[] m_GemIcons = new BiscuitGemIcon[(int)HomeCRL.BiscuitGemType.Special + 1];
    BiscuitGemIcon this[HomeCRL.BiscuitGemType indexer] {
        get {
            return m_GemIcons [(int)indexer];
        }
    }

    private DataGemShop m_DataGemShop;
    int m_NormalGem;
    int m_RareGem;
    int m_SpGem;
    int m_Number;
    int m_MaxNumber;
    int m_MaxTrade;
    int m_Max;

    public void SetInfo (IBiscuitGemShopTrade tradeInterface, DataGemShop dataGemShop, int number, int maxNumber) {
        m_DataGemShop = dataGemShop;
        m_NormalGem = tradeInterface.NormalGem;
        m_RareGem = tradeInterface.RareGem;
        m_SpGem = tradeInterface.SpGem;
        m_MaxNumber = maxNumber;
        m_MaxTrade = tradeInterface.MaxTrade;
        // With maxNumber 10 and MaxTrade 3, m_Max is 3.
        m_Max = Mathf.Min (m_MaxNumber, m_MaxTrade);
        m_Number = Mathf.Clamp (number, 1, m_Max);
        // Arrows are enabled only when more than one count is possible.
        m_RightArrow.SetEnable (m_Max > 1);
        m_LeftArrow.SetEnable (m_Max > 1);
        UpdateNumber ();
        // The caption shows the given maximum, not the affordable one.
        m_MaxTradeNumLabel.text = BiscuitGemResList.CreateMaxTradeNum (m_MaxNumber);
    }
    public void IncrementNumber (GameObject gobj) {
        m_Number++;
        // Reaching m_Max stops the arrow's hold repeat so holding does not wrap; stepping past it
        // on a new press wraps to 1, so with m_Max 5 the count goes from 5 to 1.
        if (m_Number == m_Max) {
            BiscuitGemShopTradeArrow arrowButton = gobj.GetComponent<BiscuitGemShopTradeArrow> ();
            if (arrowButton != null) {
                arrowButton.ResetState ();
            }
        } else if (m_Number > m_Max) {
            m_Number = 1;
        }
        UpdateNumber ();
    }
    public void DecrementNumber (GameObject gobj) {
        m_Number--;
        // Reaching 1 stops the hold repeat; going below it wraps to m_Max.
        if (m_Number == 1) {
            BiscuitGemShopTradeArrow arrowButton = gobj.GetComponent<BiscuitGemShopTradeArrow> ();
            if (arrowButton != null) {
                arrowButton.ResetState ();
            }
        } else if (m_Number <= 0) {
            m_Number = m_Max;
        }
        UpdateNumber ();
    }

    void UpdateNumber () {
        m_TradeNumLabel.text = m_Number.ToString ();
        // Totals are per-trade cost times count; a zero cost still shows dashes.
        this [HomeCRL.BiscuitGemType.Normal].SetWithoutZero (m_NormalGem * m_Number);
        this [HomeCRL.BiscuitGemType.Rare].SetWithoutZero (m_RareGem * m_Number);
        this [HomeCRL.BiscuitGemType.Special].SetWithoutZero (m_SpGem * m_Number);
        // The title scales the listing amount by the same count.
        m_TradeInfoLabel.text = BiscuitGemResList.CreateTitle (m_DataGemShop, m_Number);
    }
    public int TradeNumber{
        get {
            return m_Number;
        }
    }
    public string TradeString {
        get {
            return BiscuitGemResList.CreateTitle (m_DataGemShop, m_Number);
        }
    }
    public int TradeNo {
        get {
            return m_DataGemShop.no;
        }
    }
}
