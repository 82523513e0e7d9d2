/// <summary>
/// Player confirm dialog enum with one member, Stage, at 0.
/// </summary>
public enum PlayerConfirmDialogEnum
{
	Stage
}
