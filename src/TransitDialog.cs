/*
 * Modal dialog that is opened with a target and a Type, shows the matching title and message, and
 * passes the OK or back-key press to the target through Unity SendMessage. Open stores the target
 * and type, turns the tween and child colliders on, and then fills the labels. OnPressOk later
 * reads the stored type to pick the message name, so Open must come first. Close only hides the
 * tween and disables colliders, and leaves the target and type in place.
 */
using UnityEngine;

public class TransitDialog : MonoBehaviour {
	public enum Type {
		None			= -1,
		AccBan			= 0,
		VersionUp		= 1,
		Maintenance		= 2,
		JalriviaId		= 3,
		InheritBan		= 4,
		Campaign		= 5,
		ClosedTreasureHunter = 6,
	}

	[SerializeField]	protected Tween		m_Tween;
	public Tween		tween		{ get { return m_Tween; } }
	[SerializeField]	protected UILabel	m_TitleLabel;
	public UILabel		titleLabel	{ get { return m_TitleLabel; } }
	[SerializeField]	protected UILabel	m_InfoLabel;
	public UILabel		infoLabel	{ get { return m_InfoLabel; } }

	[SerializeField] protected UISprite m_ButtonSprite;
	[SerializeField] protected UILabel m_ButtonLabel;

	protected MonoBehaviour	m_Target = null;
	protected Type			m_Type = Type.None;

	public void Open(MonoBehaviour target, Type type)
	{
		SetOn(target, type);
		SetString(type);
	}
	public void Close()
	{
		SetOff();
	}
	
	protected void SetOn(MonoBehaviour target, Type type)
	{
		m_Target = target;
		m_Type = type;
		tween.isOn = true;
		
		//コライダーも有効化
		SetCollider(true);
	}

	protected void SetString(Type type)
	{
		GlobalObject global = GlobalObject.instance;
		// Without the global object the labels keep their old text, while the tween and colliders
		// are already on at this point.
		if(global == null)
		{
			return;
		}
		
		HomeStringList list = global.homeStringList;
		string title = string.Empty;
		string info = string.Empty;
		switch(type)
		{
		case Type.AccBan:		// ゲスト除名
			title = list.GetString(HomeGenericDialogEnum.Title_AccBan);
			info  = list.GetString(HomeGenericDialogEnum.Mes_AccBan);
			break;
		case Type.Maintenance:	// メンテナンス中
			title = list.GetString(HomeGenericDialogEnum.Title_Maintenance);
			info  = list.GetString(HomeGenericDialogEnum.Mes_Maintenance);
			
			// The network error message goes after a newline, or stands alone when the localized
			// maintenance text is empty.
			if(string.IsNullOrEmpty(info) == false)
			{
				info += "\n";
			}
			
			info += global.net.errorMessage;
			
			break;
		case Type.VersionUp:	// 古いバージョンか?
			title = list.GetString(HomeGenericDialogEnum.Title_VersionUp);
			info  = list.GetString(HomeGenericDialogEnum.Mes_VersionUp);
			break;
		case Type.JalriviaId:		// 認証エラー
			title = list.GetString(HomeGenericDialogEnum.Title_JalriviaIdNotWork);
			info  = list.GetString(HomeGenericDialogEnum.Mes_JalriviaIdNotWork)
				  + "\n"
				  + AppNet.CreateErrorString( 2100 );
			break;
		case Type.InheritBan:	// 後を絶たない、引継ぎ不正に対して
			title = list.GetString(HomeGenericDialogEnum.Title_InheritBan);
			info  = list.GetString(HomeGenericDialogEnum.Mes_InheritBan);
			break;
		case Type.Campaign:		// 次画面に行くの条件不備
			title = list.GetString(HomeGenericDialogEnum.Title_NeedCampaign);
			info  = list.GetString(HomeGenericDialogEnum.Mes_NeedCampaign);
			break;
		case Type.ClosedTreasureHunter:	// トレジャーハンターがとじている
			title = list.GetString(HomeGenericDialogEnum.Title_ClosedTreasureHunter);
			info  = list.GetString(HomeGenericDialogEnum.Mes_ClosedTreasureHunter);
			break;
		// Type.None or any unlisted value leaves the labels unchanged.
		default:
			return;
		}
		
		SetString(title, info);
	}
	
	protected void SetString(string title, string info)
	{
		m_TitleLabel.text = title;
		m_InfoLabel.text  = info;
	}

	private void SetOff()
	{
		tween.isOn = false;
		
		//コライダーも無効化
		SetCollider(false);
	}

	private void SetCollider(bool _enabled)
	{
		// GetComponentsInChildren without arguments skips inactive children, so colliders under
		// inactive objects keep their state.
		Collider[] colliderList = GetComponentsInChildren<Collider>();
		if(colliderList == null)
		{
			return;
		}
		
		foreach(Collider collider in colliderList)
		{
			collider.enabled = _enabled;
		}
	}
	
	public	bool	OnInputBackKey()
	{
		// Returns false while the dialog is hidden, so the caller can handle the back key
		// elsewhere.
		if(!tween.isOn) { return false; }
		OnPressInputBackKey();
		return true;
	}
	protected virtual void OnPressInputBackKey()
	{
		OnPressOk();
	}

	protected void OnPressOk()
	{
		// Nothing is sent until Open has set a target, and Type.None matches no case.
		if(m_Target == null)
		{
			return;
		}

		switch(m_Type)
		{
		case Type.AccBan:
			m_Target.SendMessage("ToSupport");
			break;
		case Type.VersionUp:
			m_Target.SendMessage("ToStore");
			break;
		case Type.Maintenance:
		case Type.JalriviaId:
		case Type.InheritBan:
		case Type.Campaign:
		case Type.ClosedTreasureHunter:
			// Types that send the player to the title turn this dialog's colliders off before
			// sending; ToSupport and ToStore leave them on.
			SetCollider(false);
			m_Target.SendMessage("ToTitle");
			break;
		}
	}
}
