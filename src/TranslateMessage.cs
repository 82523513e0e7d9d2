/// <summary>
/// Message text for the error dialogs. The project holds no translation table, so the text comes
/// back as given.
/// </summary>
public static class TranslateMessage
{
	public static string GetString(string message)
	{
		return message;
	}
}
