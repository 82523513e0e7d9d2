/*
 * Provides a reusable friend dialog. Open records the page that opened it and the transit modes
 * for its OK and back buttons, fills in the title, message and OK text, lays out the buttons, and
 * then transits to FriendDialog. Other pages compare parentPage with themselves so they stay on
 * behind it.
 */
namespace Home {

	using UnityEngine;

	[System.Serializable]
	public class DataPageFriendDialog {
	
		// 汎用
		public UILabel friendDialogTitleLabel;
		public UILabel friendDialogMssageLabel;
		public UILabel friendDialogOkLabel;
		public GameObject friendDialogOkButton;
		public GameObject friendDialogBackButton;

	}

	public class PageFriendDialog : PageBase {

		public PageBase parentPage;

		public TransitMode okTransitMode;

		public TransitMode backTransitMode;

		public DataPageFriendDialog _DataPageFriendDialog {
			get {
				return hm.dataFriendDialog;
			}
		}
		
		public PageFriendDialog (HomeManager hm, Transform root) : base (hm, root)
		{
			
		}

		public override bool isOnTransitMode(TransitMode transitMode) {
			return transitMode == TransitMode.FriendDialog;
		}

		public void Open(PageBase parentPage, string title, string message, TransitMode okTransitMode, TransitMode backTransitMode, string okText) {

			this.parentPage = parentPage;
			this.okTransitMode = okTransitMode;
			this.backTransitMode = backTransitMode;

			_DataPageFriendDialog.friendDialogTitleLabel.text = title;
			_DataPageFriendDialog.friendDialogMssageLabel.text = message;
			_DataPageFriendDialog.friendDialogOkLabel.text = okText;

			// Backがbackmodeを持ってないときはend
			if (backTransitMode < 0) {
				_DataPageFriendDialog.friendDialogBackButton.transform.localPosition = new Vector3(-2000, 0, 0);
				_DataPageFriendDialog.friendDialogOkButton.transform.localPosition = new Vector3(0, 0, 0);
			} else {
				_DataPageFriendDialog.friendDialogBackButton.transform.localPosition = new Vector3(-120, 0, 0);
				_DataPageFriendDialog.friendDialogOkButton.transform.localPosition = new Vector3(120, 0, 0);
			}

			hm.TransitTo(TransitMode.FriendDialog);
		}

		public void Open(PageBase parentPage, string title, string message, TransitMode okTransitMode) {
			// Passes -1 as the back mode, so this overload always shows only the OK button, with
			// the default button text.
			Open (parentPage, title, message, okTransitMode, (TransitMode)(-1), go.homeStringList.GetString(HomeFriendDialogEnum.Button_Default));
		}

	}

}
