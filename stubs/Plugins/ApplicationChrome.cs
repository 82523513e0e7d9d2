// Stand-in for ApplicationChrome (the Android status and navigation bar script): keeps the states it is given.
public static class ApplicationChrome
{
	public enum States
	{
		Unknown,
		Visible,
		VisibleOverContent,
		TranslucentOverContent,
		Hidden
	}

	public static States statusBarState { get; set; }

	public static States navigationBarState { get; set; }
}
