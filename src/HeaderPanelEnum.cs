/// <summary>
/// Single key, Mes_CurrentExpAndUntilNextRank, which takes the implicit value zero.
/// </summary>
public enum HeaderPanelEnum
{
	Mes_CurrentExpAndUntilNextRank,
}
