/// <summary>
/// Telop keys take 0 to 2, and the button label keys take 100 to 108.
/// </summary>
public enum HomeFriendConfirmEnum
{
	Telop_Propose = 0,
	Telop_Accept,
	Telop_Reject,
		
	Button_Default_Yes = 100,
	Button_Default_No,
	Button_Propose_Yes,
	Button_Delete_Yes,
	Button_Delete_No,
	Button_Accept_Yes,
	Button_Accept_No,
	Button_Reject_Yes,
	Button_Reject_No,

}
