/*
 * Runs the search-by-id friend page. The constructor clears the id input and disables the search
 * button, and Start shows the player's own user id, formatted with periods, each time the page
 * opens.
 */
namespace Home {

	using UnityEngine;

	[System.Serializable]
	public class DataPageFriendSearchId {
	
		
		public UILabel myUserId;
		public UIInput searchIdInput;
		public UISprite searchIdField;
		public HomeCommonButton searchIdButton;

	}

	class PageFriendSearchId : PageBase {
	
		public DataPageFriendSearchId _DataPageFriendSearchId {
			get {
				return hm.dataFriendSearchId;
			}
		}

		public PageFriendSearchId (HomeManager hm, Transform root) : base (hm, root)
		{
			// Init 
			_DataPageFriendSearchId.searchIdInput.text = string.Empty;
			// These resets run only at construction; Start does not repeat them, so text typed
			// earlier remains when the page is reopened.
			_DataPageFriendSearchId.searchIdButton.SetEnable(false);
		}
		
		public override bool isOnTransitMode(TransitMode transitMode) {
			return transitMode == TransitMode.FriendSearchId;
		}
		
		public override string GetMessage(){
			return go.homeStringList.GetString(HomeFriendSearchIdEnum.Telop);
		}
		
		public override void Start ()
		{
			base.Start ();
			
			_DataPageFriendSearchId.myUserId.text = PlayerInfo.ToUserId(go.playerInfo.userId).AddUserIdPeriod();

		}

		public override void Update ()
		{
			base.Update ();
			
		}
	}

}
