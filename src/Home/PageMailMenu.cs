/*
 * Runs the mail list page. PageMailCommon gives subclasses the shared mail data and looks up mail
 * type names in the string list. PageMailViewer places seven plates, each with a new-icon sprite,
 * on a looping scroll view and refills them as it scrolls. It also shows the received count
 * against the slot limit and manages the all-get button, the all-get warning dialog and the filter
 * dialog. The two dialogs open and close through bool properties, and back closes the warning
 * dialog first, then the filter, then returns Home.
 */
namespace Home
{
	using System.Collections.Generic;
	using System.Text;
	using UnityEngine;
	
	[System.Serializable]
	public class DataPageMailCommon
	{
		
		public GameObject presentPlatePrefab;
		public Tween allGetWarningDialogTween;
		public UILabel allgetWarningDialogMessage;
		
		public UIButtonMessage allGetButton;
		public UISprite allGetButtonBackGround;
		public UISprite allGetButtonLabelSprite;
		
		public HomeMailFilter homeMailFilter;
		
	}
	
	public abstract class PageMailCommon : PageBase
	{

		public DataPageMailCommon _DataPageMailCommon
		{
			get
			{
				return hm.dataMailCommon;
			}
		}

		/// <summary>
		/// for default filter
		/// </summary>
		/// <param name="from">From.</param>
		protected string GetMailInfoTypeName (int from)
		{
			// Mail type names sit at an offset of 100 in the enum, so a value of 3 looks up entry
			// 103.
			return GetMailInfoTypeName((HomeMailViewerEnum)(100 + from));
		}

		/// <summary>
		/// For default filter
		/// </summary>
		/// <returns>The mail info type name.</returns>
		/// <param name="id">Identifier.</param>
		protected string GetMailInfoTypeName (HomeMailViewerEnum id)
		{
			return go.homeStringList.GetString(id);
		}


		public PageMailCommon(HomeManager hm, Transform root) : base(hm, root)
		{
			
		}
		
	}
	
	[System.Serializable]
	public class DataPageMailViewer
	{
		public UILabel receiveMailLabel;
		
	}
		
	public partial class PageMailViewer : PageMailCommon
	{
		const string string10 = "0123456789";
		
		public List<ScrollPanel> scrollPanels;

		public MailPlate[] mailPlates;
		public UISprite[] newIcons;

	
		public DataPageMailViewer _DataPageMailViewer
		{
			get
			{
				return hm.dataMailViewer;
			}
		}
	
		public PageMailViewer(HomeManager hm, Transform root) : base(hm, root)
		{
			scrollPanels = new List<ScrollPanel>();
			scrollPanels.Add(hm.mailScrollPanel);

			
			int mailCount = 7;
			this.mailPlates = new MailPlate[mailCount];
			this.newIcons = new UISprite[mailCount];
			
			for (int i = 0; i < mailCount; i++)
			{
				// Plates sit 120 apart starting at y -70, so plate 6 is at -790. Each new icon is
				// offset by (165, -10, -2) from its plate.
				Vector3 localPosition = new Vector3(0, -70 - i * 120, 0);
				this.mailPlates[i] = _DataPageMailCommon.presentPlatePrefab.Instantiate<MailPlate>(hm.mailScrollPanel.objectRoot, localPosition);
				this.newIcons[i] = hm.unitNewPrefab.Instantiate<UISprite>(hm.mailScrollPanel.objectRoot, localPosition + new Vector3(165,-10,-2));
				
				mailPlates[i].target = hm.gameObject;
			}
			
			
			this.scrollView = hm.mailScrollPanel.CreateScrollView();
			this.scrollView.barOffset = -110;
			this.scrollView.barHeightOffset = -120;
			this.scrollView.isLoop = true;
			this.scrollView.loopHeight = 120;
			this.scrollView.loopTop = 20;

			// This tween-out handler is set once here and clears itself after running.
			// CloseDialog_AllGetWarningDialog replaces it with a fuller handler each time it
			// closes the dialog.
			_DataPageMailCommon.allGetWarningDialogTween.callWhenTweenOut = delegate {
				_DataPageMailCommon.allGetWarningDialogTween.callWhenTweenOut = null;
				_DataPageMailCommon.allGetWarningDialogTween.gameObject.SetActive(false);
				
				//コリジョンを無効にする
				hm.dialogCollider.enabled = false;
				hm.isTabEnableInMailFilter = true;
				
			};

			
		}
		
		public ResMails this[int index]
		{
			get
			{
				return go.GetMessage(index);
			}
		}
		
		public IList<ResMails> SystemMails {
			get {
				return go.GetMails();
			}
		}
		
		public int SystemMailCount {
			get {
				return go.GetMailCount();
			}
		}

		

		public override bool isOnTransitMode(TransitMode transitMode)
		{
			return transitMode == TransitMode.MailView;
		}
		
		public override string GetMessage()
		{
			// The mail slot limit fills the first placeholder of the header text.
			return string.Format(go.homeStringList.GetString(HomeMailViewerEnum.Telop), go.playerParamInfo.maxMailSolt);
		}
		
		public override void Start()
		{
			base.Start();

			hm.dataMailCommon.homeMailFilter.StartPageInit();
			
			InitMail();
			
			// With no mail and no filter active, a generic dialog is opened that leads back to
			// Home. When a filter is active, an empty list stays on the page.
			if (SystemMailCount == 0 && !go.homeMailFilter.IsAnyFilter()) {
				hm.OpenGenericDialog(TransitMode.Home,
				          go.homeStringList.GetString(HomeGenericDialogEnum.Title_NoMail),
				          go.homeStringList.GetString(HomeGenericDialogEnum.Mes_NoMail), Color.white);
			}

			SetAllGetButton(SystemMailCount == 0 ? false : true);

			InitHaveMailCount();
		}
		
		public void InitMail()
		{
			// The height always allows for at least five rows of 120. Example: 12 mails with a
			// viewHeight of 700 give 120*12+60-700 = 800.
			int mailCount = Mathf.Max(SystemMailCount, 5);
			scrollView.height = Mathf.Max(0, 120 * mailCount + 60 - scrollView.viewHeight);
			
			if (!scrollView.isEnable)
			{
				hm.mailScrollPanel.ResetClipRange();
			}
		}
		
		public void UpdateFilter()
		{
			InitMail();
			InitHaveMailCount();
		}

		private void InitHaveMailCount()
		{
			
			// ※ 変更する場合 all get buttonでも変更する事。
			string color = (SystemMailCount < go.playerParamInfo.maxMailSolt) ? string.Empty : "[ff0000]";
			_DataPageMailViewer.receiveMailLabel.text = string.Format("{0}{1}[ffffff]/{2}", new object[]{color, SystemMailCount, go.playerParamInfo.maxMailSolt});
			
		}
		
		
		
		public void UpdateAllGetButton(bool isEnable = true)
		{
			// The button is enabled only when the caller allows it and at least one mail is
			// counted.
			SetAllGetButton (isEnable && SystemMailCount != 0);
		}
		
		private void SetAllGetButton(bool isEnabled)
		{
			_DataPageMailCommon.allGetButton.enabled = isEnabled;
			_DataPageMailCommon.allGetButtonBackGround.color = (isEnabled) ? Color.white : Color.gray;
		}

		public override void Update ()
		{
			base.Update ();
			
			// On each change of isOn, the scroll panels tween to match and the warning dialog is
			// forced closed. The filter dialog is closed only when the page turns off.
			if (isOnChanged)
			{
				foreach (var s in scrollPanels)
				{
					s.tween.isOn = this.isOn;
				}
				
				IsOpenAllGetWarningDialog = false;
				
				if (!isOn && IsOpenFilterDialog) {
					IsOpenFilterDialog = false;
				}

			}
			
			if (isOn)
			{
				SetViewUnitScroll();
			}
			
			foreach (var scr in scrollPanels)
			{
				scr.UpdateEnable();
			}
		}

		/// <summary>
		/// Bonus ids below 10000 map to None; others are shifted down, so 10005 becomes the BonusId
		/// value 5.
		/// </summary>
		private HomeCRL.BonusId GetIcon(int bonusId)
		{
			int margin = 10000;
			if (bonusId < margin) {
				return HomeCRL.BonusId.None;
			}
			return (HomeCRL.BonusId) (bonusId - margin);
		}
		
		/// Viewerプレートで使用している
		private static string GetNoString(int id)
		{
			// Only the last three decimal digits are kept, zero-padded: 7 gives "No. 007" and 1234
			// gives "No. 234".
			StringBuilder sb = new StringBuilder("No. ");
			sb.Append(string10[(id / 100) % 10]);
			sb.Append(string10[(id / 10) % 10]);
			sb.Append(string10[(id / 1) % 10]);
			return sb.ToString();
		}
		
		public void ClickMail(int index)
		{
			// Negative indexes are ignored. Otherwise the chosen mail is stored on the manager
			// before moving to the FriendMail page.
			if (index < 0)
				return;
			hm.selectMail = this[index];
			hm.TransitTo(TransitMode.FriendMail);

		}
		
		public void OnPressBack()
		{
			if (IsOpenAllGetWarningDialog)
			{
				IsOpenAllGetWarningDialog = false;
				return;
			}
			
			if (IsOpenFilterDialog) {
				IsOpenFilterDialog = false;
				return;
			}
			
			hm.BackTo(TransitMode.Home);
		}
		
		
		// 全受け取りの確認ダイアログが開いているかどうかのスイッチ
		// ※ isOpnDialog・・・共通確認ダイアログ、またはボタン入力を無視する場合のダイアログを開く為のフラグ
		public bool IsOpenAllGetWarningDialog
		{
			get
			{
				return _DataPageMailCommon.allGetWarningDialogTween.isOn;
			}
			set
			{
				// The setter acts only on a real change, so repeated sets, such as the one in
				// Update, do not reopen or re-close the dialog.
				if (IsOpenAllGetWarningDialog != value)
				{
					if (value)
					{
						OpenDialog_AllGetWarningDialog();
					}
					else
					{
						CloseDialog_AllGetWarningDialog();
					}
				}
			}
		}
		
		/// <summary>
		/// 全受取との確認ダイアログを表示するメソッド
		/// </summary>
		private void OpenDialog_AllGetWarningDialog()
		{
			_DataPageMailCommon.allGetWarningDialogTween.gameObject.SetActive(true);
			_DataPageMailCommon.allGetWarningDialogTween.isOn = true;
			// isEvent stays set until the tween-in callback below clears it.
			hm.isEvent = true;
			
			//Colliderを有効にする
			hm.dialogCollider.enabled = true;
			hm.isTabEnableInMailFilter = false;

			hm.UpdateBackButtonEnable();
			SetAllGetButton (false);
			
			//マスクの表示を設定する
			_DataPageMailCommon.homeMailFilter.SetMask(true);

			// コールバックを設定する
			_DataPageMailCommon.allGetWarningDialogTween.callWhenTweenIn = delegate {
				_DataPageMailCommon.allGetWarningDialogTween.callWhenTweenIn = null;
				hm.isEvent = false;
			};
		}
		
		/// <summary>
		/// 全受取りの確認ダイアログを閉じるメソッド
		/// </summary>
		private void CloseDialog_AllGetWarningDialog()
		{
			_DataPageMailCommon.allGetWarningDialogTween.isOn = false;
			// The collider, tab access, back button, all-get button and filter mask stay as they
			// are until the tween-out finishes. Only then are they restored.
			hm.isEvent = false;
			
			// コールバックを設定する
			_DataPageMailCommon.allGetWarningDialogTween.callWhenTweenOut = delegate {
				_DataPageMailCommon.allGetWarningDialogTween.callWhenTweenOut = null;
				_DataPageMailCommon.allGetWarningDialogTween.gameObject.SetActive(false);
				
				//コリジョンを無効にする
				hm.dialogCollider.enabled = false;
				hm.isTabEnableInMailFilter = true;
				
				hm.UpdateBackButtonEnable();
				SetAllGetButton (true);

				//マスクの表示を設定する
				_DataPageMailCommon.homeMailFilter.SetMask(false);
			};
		}
		
		
		// 絞込みダイアログが開いているかどうかのスイッチ
		// ※ isOpnDialog・・・共通確認ダイアログ、またはボタン入力を無視する場合のダイアログを開く為のフラグ
		public bool IsOpenFilterDialog
		{
			get
			{
				return _DataPageMailCommon.homeMailFilter.IsOpen;
			}
			set
			{
				if(value){
					_DataPageMailCommon.homeMailFilter.OpenDialog();
				}else{
					// Closing goes through the filter's own back handling rather than a direct
					// close.
					_DataPageMailCommon.homeMailFilter.OnPressBack();
				}
			}
		}

		public void SetAllGetWarningDialogMessage()
		{
			bool isAnyFilter = go.homeMailFilter.IsAnyFilter();
			// The filtered or unfiltered wording is chosen, and the current mail count fills its
			// first placeholder.
			string format = isAnyFilter ? go.homeStringList.GetString(HomeMailViewerEnum.Mes_WarningDialog_EnableFilter) : go.homeStringList.GetString(HomeMailViewerEnum.Mes_WarningDialog_DisableFilter);
			
			hm.dataMailCommon.allgetWarningDialogMessage.text = string.Format(format, SystemMailCount);
		}
	
	}

}
