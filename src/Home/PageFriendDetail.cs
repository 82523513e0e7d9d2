/*
 * Shows a selected friend's details, built from hm.friendInfo in Start. One of two button groups
 * is slid into view depending on type: List shows the favorite and delete-or-reject buttons, and
 * Select shows the other group. Disable greys out the decide and delete sprites. Start always
 * resets the decide sprite to white, but it resets the delete sprite only on the List path.
 */
namespace Home {

	using UnityEngine;

	[System.Serializable]
	public class DataPageFriendDetail {
	
		// 汎用
		public UnitDetail friendUnitDetail;
		public MUnit friendDetailUnit;
		public UILabel friendDetailFavoriteLabel;
		public UISprite friendDetailDecideSprite;
		public UISprite friendDetailDeleteSprite;
		public UILabel friendDetailDeleteLabe;
		public Transform friendDetailListButtons;
		public Transform friendDetailSelectButtons;

	}

	public class PageFriendDetail : PageBase {

		public enum Type {

			List,
			Select

		}

		public Type type;
	
		public DataPageFriendDetail _DataPageFriendDetail {
			get {
				return hm.dataFriendDetail;
			}
		}

		public PageFriendDetail (HomeManager hm, Transform root) : base (hm, root)
		{
			
		}

		public override bool isOnTransitMode(TransitMode transitMode) {
			// Also counts as on for FriendDialog, but only when that dialog was opened with this
			// page as its parent. This way the page does not turn off underneath its own dialog.
			return transitMode == TransitMode.FriendDetail || (transitMode == TransitMode.FriendDialog && hm.pageFriendDialog.parentPage == this);
		}
		
		public override string GetMessage(){
			return go.homeStringList.GetString(HomeFriendDetailEnum.Telop);
		}
		
		public override void Start ()
		{
			base.Start ();

			FriendInfo userInfo = hm.friendInfo;

			MemberInfo member = new MemberInfo(userInfo);
			hm.unitDetailMemberInfo = member;

			_DataPageFriendDetail.friendUnitDetail.SetMember(member, userInfo.userId);
			_DataPageFriendDetail.friendDetailUnit.SetMember(member);
			_DataPageFriendDetail.friendUnitDetail.SetUser(userInfo);

			_DataPageFriendDetail.friendDetailDecideSprite.color = Color.white;

			// The unused button group is moved 640 units to the right rather than being
			// deactivated. Only the group placed at the origin sits in its normal spot.
			if (type == Type.List) {
				_DataPageFriendDetail.friendDetailListButtons.localPosition = new Vector3(0, 0, 0);
				_DataPageFriendDetail.friendDetailSelectButtons.localPosition = new Vector3(640, 0, 0);
				// Favorite status decides both the favorite button's label and whether the delete
				// sprite is greyed to 0.5 or left white.
				if (go.playerInfo.isFavoriteFriend(userInfo.userId)) {
					_DataPageFriendDetail.friendDetailFavoriteLabel.text = go.homeStringList.GetString(HomeUnitConfirmEnum.Button_Favorite_Off);
					_DataPageFriendDetail.friendDetailDeleteSprite.color = (new Color(0.5f, 0.5f, 0.5f));
				} else {
					_DataPageFriendDetail.friendDetailFavoriteLabel.text = go.homeStringList.GetString(HomeUnitConfirmEnum.Button_Favorite_On);
					_DataPageFriendDetail.friendDetailDeleteSprite.color = Color.white;
				}
				// The delete button's label switches to the reject wording when the friend's
				// isProposing flag is set.
				_DataPageFriendDetail.friendDetailDeleteLabe.text = userInfo.isProposing ? go.homeStringList.GetString(HomeFriendDetailEnum.Mes_RejectFriend) : go.homeStringList.GetString(HomeFriendDetailEnum.Mes_DeleteFriend);


			} else {
				_DataPageFriendDetail.friendDetailListButtons.localPosition = new Vector3(640, 0, 0);
				_DataPageFriendDetail.friendDetailSelectButtons.localPosition = new Vector3(0, 0, 0);

			}

		}
		
		public override void Update ()
		{
			base.Update ();
			
			if (isOn) {

			}
		}

		/// <summary>
		/// Start later restores the decide sprite to white, and restores the delete sprite only on
		/// the List path.
		/// </summary>
		public void Disable() {
			_DataPageFriendDetail.friendDetailDecideSprite.color = (new Color(0.5f, 0.5f, 0.5f));
			_DataPageFriendDetail.friendDetailDeleteSprite.color = (new Color(0.5f, 0.5f, 0.5f));
		}
	
	}

}
