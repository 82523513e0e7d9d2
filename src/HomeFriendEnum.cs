/// <summary>
/// Telop at 0; the PageFriend_ keys run from 10 to 15.
/// </summary>
public enum HomeFriendEnum
{
	Telop = 0,
	PageFriend_Reject = 10,
	PageFriend_Rank,
	PageFriend_DoubleCharaIntoCombi3,
	PageFriend_Reject_2,
	PageFriend_Request,
	PageFriend_NameBisca,
}
