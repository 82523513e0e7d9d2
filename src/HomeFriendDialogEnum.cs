/// <summary>
/// Button keys at 100–101, then a title at 200 and a message at 300.
/// </summary>
public enum HomeFriendDialogEnum
{
	Button_Default = 100,
	Button_DeleteFriend,
	
	Title_DeleteFriend = 200,
	Mes_DeleteFriend = 300,
}
