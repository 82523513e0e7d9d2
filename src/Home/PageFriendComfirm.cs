/*
 * Shows a confirmation page for a friend action chosen by type. Start fills the unit detail and
 * unit views from user info and sets the OK and back button texts from the string list. The type
 * field must be set before Start runs, because both the source of the user data and the labels
 * depend on it. GetMessage returns header text for Propose, Accept and Reject, and null for Delete
 * and ReqCancel.
 */
namespace Home {

	using UnityEngine;

	[System.Serializable]
	public class DataPageFriendConfirm {
	
		public MUnit confirmFriend;
		public UnitDetail confirmFriendDetail;
		public UILabel friendConfirmOkLabel;
		public UILabel friendConfirmBackLabel;

	}

	public class PageFriendConfirm : PageBase {

		public enum Type {

			Propose,
			Delete,
			Accept,
			Reject,
			ReqCancel

		}

		public Type type;
	
		public DataPageFriendConfirm _DataPageFriendConfirm {
			get {
				return hm.dataFriendConfirm;
			}
		}

		public PageFriendConfirm (HomeManager hm, Transform root) : base (hm, root)
		{
			
		}
		
		public override bool isOnTransitMode(TransitMode transitMode) {
			return transitMode == TransitMode.FriendConfirm;
		}
		
		public override string GetMessage(){
			if (type == Type.Propose)
				return go.homeStringList.GetString(HomeFriendConfirmEnum.Telop_Propose);
			else if (type == Type.Accept)
				return go.homeStringList.GetString(HomeFriendConfirmEnum.Telop_Accept);
			else if (type == Type.Reject)
				return go.homeStringList.GetString(HomeFriendConfirmEnum.Telop_Reject);
			else // Type.Delete || Type.ReqCancel
				return null;
		}

		public TransitMode proposeTransitMode;
		
		public override void Start ()
		{
			base.Start ();

			UserInfo userInfo;
			// Accept and Reject read hm.friendMailInfo. Every other type reads hm.friendInfo, so
			// whichever one the type needs must already be set on the manager.
			if (type == Type.Accept || type == Type.Reject)
				userInfo = hm.friendMailInfo;
			else
				userInfo = hm.friendInfo;

			MemberInfo member = new MemberInfo(userInfo);

			_DataPageFriendConfirm.confirmFriendDetail.SetMember( member, userInfo.userId);
			_DataPageFriendConfirm.confirmFriendDetail.SetUser(userInfo);
			_DataPageFriendConfirm.confirmFriend.SetMember(member);
			hm.unitDetailMemberInfo = member;

			// These defaults are what ReqCancel ends up with, since no branch below changes them.
			// Propose replaces only the OK text and keeps the default back text.
			string okLabelStr = go.homeStringList.GetString(HomeFriendConfirmEnum.Button_Default_Yes);
			string backLabelStr = go.homeStringList.GetString(HomeFriendConfirmEnum.Button_Default_No);

			if (type == Type.Propose)
				okLabelStr = go.homeStringList.GetString(HomeFriendConfirmEnum.Button_Propose_Yes);
			else if (type == Type.Delete) {
				okLabelStr = go.homeStringList.GetString(HomeFriendConfirmEnum.Button_Default_Yes);
				backLabelStr = go.homeStringList.GetString(HomeFriendConfirmEnum.Button_Default_No);
			} else if (type == Type.Accept) {
				okLabelStr = go.homeStringList.GetString(HomeFriendConfirmEnum.Button_Accept_Yes);
				backLabelStr = go.homeStringList.GetString(HomeFriendConfirmEnum.Button_Accept_No);
			} else if (type == Type.Reject) {
				okLabelStr = go.homeStringList.GetString(HomeFriendConfirmEnum.Button_Reject_Yes);
				backLabelStr = go.homeStringList.GetString(HomeFriendConfirmEnum.Button_Reject_No);
			}

			_DataPageFriendConfirm.friendConfirmOkLabel.text = okLabelStr;
			_DataPageFriendConfirm.friendConfirmBackLabel.text = backLabelStr;
		}

	}

}
