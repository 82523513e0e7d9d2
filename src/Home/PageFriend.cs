/*
 * Friend page that turns on when the transit mode is Friend and shows the friend telop. Start
 * copies HomeManager's new friend and mail counts into their notice icons, and each switch is
 * passed to the navigator.
 */
using UnityEngine;

namespace Home{
[System.Serializable]
public class DataPageFriend {
	public HomeNavigator m_Navigator;
	public NoticeIcon friendListNoticeIcon;
	public NoticeIcon friendMailNoticeIcon;
	public NoticeIcon friendRequestNoticeIcon;
	public FriendMenuManager friendMenuManager;
}

class PageFriend : PageBase {
	public DataPageFriend _DataPageFriend{
		get{return hm.dataFriend;}
	}

	public PageFriend( HomeManager hm, Transform root )
            : base( hm, root )
	{
	}
	
	// ON/OFF状態の取得
	public override bool isOnTransitMode(TransitMode transitMode) {
        return transitMode == TransitMode.Friend;
    }

    public override string GetMessage()
    {
		return go.homeStringList.GetString(HomeFriendEnum.Telop);
    }

	public override void Start() {
		base.Start();
		
		// 新規登録のカウント
		_DataPageFriend.friendListNoticeIcon.count = hm.newCounts.friend;
		_DataPageFriend.friendMailNoticeIcon.count = hm.newCounts.mail;
	}
	
	// 更新
	public override void Update() {
		base.Update();
		
		// isOnChanged is only set by base.Update, so the navigator hears each switch once.
		if (isOnChanged) {
			_DataPageFriend.m_Navigator.OnChangeDisplay(isOn);
		}
		
	}
}
}
