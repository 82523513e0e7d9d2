/*
 * Drives one jewel shop button: it fills its labels from a GemInfo, greys and locks itself when
 * inactive, and guards purchases through the isBuy flag on PurchaseManager. A click clears isBuy
 * before asking PurchaseManager to buy, which blocks further clicks until setPurchaseStatus(true)
 * runs, for example through SendGemButton. ReloadBonus shows the bonus icon only when the table
 * entry has a bonus and the button is active, so IsActive should be set before it.
 */
using UnityEngine;
using CYSAREX;


public class GemButton : MonoBehaviour
{
	public int tableIndex;
	public Tween tween;
	public UILabel nameLabel;
	public UILabel priceLabel;
	public UILabel quantityLabel;
	public UISprite jewelIcon;
	public GameObject target;
	public UIButtonMessage buyButton;
    public UILabel ageLimitLabel;
    public UISprite maskObject;
    public TweenAlpha ageLimitTweenAlpha;
    public GemBonusIcon bonusIcon;

    private BoxCollider col;
	private GemInfo _gemInfo;
    private bool _isActive;
	
	#region property
	public GemInfo gemInfo
	{
		get { return _gemInfo; }
		set
		{
			_gemInfo = value;
			nameLabel.text = _gemInfo.name;

			// The preset price string wins. Only when strprice is missing is the text built from
			// the numeric price, after a backslash.
			if (_gemInfo.strprice.IsNullOrEmpty()) {
				priceLabel.text = string.Format("\\{0}", _gemInfo.price.ToString());
			} else {
				priceLabel.text = _gemInfo.strprice;
			}

			GlobalObject o = GlobalObject.instance;
			quantityLabel.text = string.Format(
				o.homeStringList.GetString(HomeShopDialogEnum.Mes_ManagerDialog_JewelValueFormat),
				_gemInfo.quantity.ToString()
			);
		}
	}

    public static readonly Color BUTTON_MASK_COLOR = new Color(0.4f, 0.4f, 0.4f);
    public bool IsActive
    {
        get { return _isActive; }
        set
        {
            _isActive = value;
            buyButton.enabled = value;
            // Inactive buttons show the mask and the age-limit label, and the label's alpha tween
            // is reset and replayed each time IsActive is set to false.
            maskObject.enabled = !value;

            ageLimitLabel.gameObject.SetActive(!value);
            if (!value)
            {
                ageLimitLabel.text = GlobalObject.instance.homeStringList.GetString(HomeGemShopEnum.Mes_AgeLimitButton);
                ageLimitTweenAlpha.ResetStart();
                ageLimitTweenAlpha.Reset();

                ageLimitTweenAlpha.Play(true);
            }
        }
    }
	#endregion 
	
	/// <summary>
	/// GemButtonscript上のボタンと、rigidbodyのボタンの当たり判定を変更する
	/// UIButtonMessageを利用していてUIButtonがある場合、実は2つの当たり判定が存在している。
	/// </summary>
	/// <param name="enabled">If set to <c>true</c> enabled.</param>
	public void setPurchaseStatus(bool enabled){
		// The collider is changed only while the button is active, and the first BoxCollider found
		// on this object or its children is cached. isBuy is set either way.
		if(IsActive){
			//BoxColliderをGet
			if(col == null){
				col = GetComponentInChildren<BoxCollider>();
			}
			if(col != null){
				col.enabled = enabled;
			}
		}
		if(PurchaseManager.instance != null){
			PurchaseManager.instance.isBuy = enabled;
        }
	}
	
	public void OnClickGemButton()
	{
		if (PurchaseManager.instance == null) { return; }
		
		if (!PurchaseManager.instance.isBuy) {
            if(PurchaseManager.instance.isPause) {
                GlobalObject.instance.net.SendErrorWindow(50005);
                PurchaseManager.instance.Initialize();
            };
		    return;
		}
		// isBuy is cleared before the branch, so in the not-purchasable branch it stays false
		// until something sets it back.
		setPurchaseStatus(false);

		if (!PurchaseManager.instance.isPurchase)
		{
			if (HomeManager.IsExist()) {
				HomeManager.PurchaseEvent(false);
			} else {
				Manager.PurchaseEvent(false);
			}
			GlobalObject.instance.net.SendErrorWindow(50005);
		}
		else
		{
			PurchaseManager.instance.purchaseProduct(gemInfo);
		}
	}
	
	/// <summary>
	/// GemManager側にジュエルデータを送信
	/// </summary>
	public void SendGemButton()
	{
		setPurchaseStatus(true);
		
		target.SendMessage("OnClickGemButton", _gemInfo);
	}

    public void ReloadBonus() {
        var g = GlobalObject.instance;
        bonusIcon.IsEnabled = g.IsValidJewelBonus(tableIndex) && IsActive;
        bonusIcon.SetTarget(target);
        if (!bonusIcon.IsEnabled) {
            return;
        }
        bonusIcon.SetJewelIndex(tableIndex);
        if (g.jewelBonusInfo.isOpenJewelBonus(JewelBonusType.First, tableIndex)) {
            bonusIcon.SetBonusType(JewelBonusType.First);
        } else {
            bonusIcon.SetBonusType(JewelBonusType.Regular);
        }
    }
}
