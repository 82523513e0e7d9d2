/*
 * Fills a trade panel for one aura book and lets the player pick how many copies to trade. SetInfo
 * reads the book and skill data from GlobalObject, sets the labels and icon, and derives the upper
 * limit from the copies owned, minus one if a copy is in use. IncrementNumber and DecrementNumber
 * then step the count with wraparound. Every change goes through UpdateNumber, which rewrites the
 * count and price labels and enables or greys the decide control. TradeNumber, TradeSellValue and
 * TradeNo give the caller the chosen count, the formatted total and the book's sequence ID.
 */
using UnityEngine;

public class AuraBookTradeSetPanel : MonoBehaviour
{
	// ============================================================
	#region // メンバー変数の定義
	// ============================================================
	[SerializeField]
	private AuraBookIcon m_AuraBookIcon;
	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_Explanation;
	
	[SerializeField]
	private UILabel m_TradeNumLabel;
	[SerializeField]
	private UILabel m_TradeInfoLabel;
	[SerializeField]
	private UILabel m_PossessNumLabel;
	
	[SerializeField]
	private BiscuitGemShopTradeArrow m_LeftArrow;
	[SerializeField]
	private BiscuitGemShopTradeArrow m_RightArrow;
	
	[SerializeField]
	private UIWidget[] m_DecideWidget;
	
	[SerializeField]
	private BoxCollider m_DecideCollider;
	
	private DataGemShop m_DataGemShop;
	private int m_Number = 0;
	private int m_MaxNumber = 0;
	private int m_BaseSell = 0;
	private int m_No = 0;
	// ============================================================
	#endregion
	// ============================================================
	
	public void SetInfo(SortUnit.AuraBookItem auraBookItem)
	{
		GlobalObject go = GlobalObject.instance;
		
		AuraBook.IAuraBookData auraBook = go.GetAuraBook(auraBookItem.auraBook.id);
		
		// タイトル
		m_TitleLabel.text = auraBook.GetName();
		
		// 説明文
		int skillID = auraBook.GetSkillID();
		// A skill ID with no skill entry leaves the explanation blank instead of reading a missing
		// skill.
		m_Explanation.text = go.IsExistSkill(skillID) ? go.GetSkill(skillID).explanationJP : string.Empty;
		
		
		// アイコン
		m_No = auraBook.GetSeqID();
		m_AuraBookIcon.AuraBookId = auraBook.GetSeqID();
		
		
		// 現在の所持数
		m_PossessNumLabel.text = string.Format(go.homeStringList.GetString(HomeEditAuraBookEnum.Mes_CurrentPossess), auraBookItem.auraBook.possess);
		
		
		// 売却数
		m_Number = 1;
		// Example: owning 3 with one equipped gives a limit of 2; owning 1 that is equipped gives
		// 0, which UpdateDecide turns into a disabled decide control.
		m_MaxNumber = auraBookItem.auraBook.possess;
		if (auraBookItem.isUsing) {
			m_MaxNumber--;
		}
		
		// With a limit of 1 or less there is nothing to choose, so both arrows are disabled.
		m_RightArrow.SetEnable(m_MaxNumber > 1);
		m_LeftArrow.SetEnable(m_MaxNumber > 1);
		
		// 基礎売却値
		m_BaseSell = auraBook.GetSell();
		
		UpdateNumber();
	}
	
	// ============================================================
	#region // 値変更系
	// ============================================================
	public void IncrementNumber(GameObject gobj)
	{
		m_Number += 1;
		
		// Reaching the limit resets the pressed arrow's state, and stepping past it wraps to 1;
		// with limit 2 the count goes 1, then 2 (arrow reset), then back to 1.
		if (m_Number == m_MaxNumber) {
			BiscuitGemShopTradeArrow arrow = gobj.GetComponent<BiscuitGemShopTradeArrow>();
			if (arrow != null) {
				arrow.ResetState();
			}
		}
		else if (m_Number > m_MaxNumber) {
			m_Number = 1;
		}
		
		UpdateNumber();
	}
	
	public void DecrementNumber(GameObject gobj)
	{
		m_Number -= 1;
		
		// Mirrors IncrementNumber: reaching 1 resets the arrow, and going below 1 wraps to the
		// limit.
		if (m_Number == 1) {
			BiscuitGemShopTradeArrow arrow = gobj.GetComponent<BiscuitGemShopTradeArrow>();
			if (arrow != null) {
				arrow.ResetState();
			}
		}
		else if (m_Number <= 0) {
			m_Number = m_MaxNumber;
		}
		
		UpdateNumber();
	}
	// ============================================================
	#endregion
	// ============================================================
	
	// ============================================================
	#region // 画面更新系
	// ============================================================
	private void UpdateNumber ()
	{
		m_TradeNumLabel.text = m_Number.ToString();
		m_TradeInfoLabel.text = TradeSellValue;
		UpdateDecide();
	}
	
	private void UpdateDecide()
	{
		bool isEnable = m_MaxNumber >= 1;
		
		// Widget colors and the collider change only when the enabled state flips, so repeated
		// updates with the same limit do nothing.
		if (m_DecideCollider.enabled == isEnable) return;
		
		var color = isEnable ? Color.white : Color.gray;
		foreach (var w in m_DecideWidget) {
			w.color = color;
		}
		m_DecideCollider.enabled = isEnable;
	}
	// ============================================================
	#endregion
	// ============================================================
	
	// ============================================================
	#region // プロパティ群
	// ============================================================
	public int TradeNumber
	{
		get {
			return m_Number;
		}
	}
	
	public string TradeSellValue
	{
		get {
			// Total price with thousands separators; 3 copies at a base of 1200 gives "3,600".
			return string.Format("{0:#,0}", m_Number * m_BaseSell);
		}
	}
	
	public int TradeNo
	{
		get {
			return m_No;
		}
	}
	// ============================================================
	#endregion
	// ============================================================
}
