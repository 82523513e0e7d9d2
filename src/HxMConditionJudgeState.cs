/// <summary>
/// Judge result with None at -1, so the default 0 is Keep, then Failed 1 and Success 2.
/// </summary>
public enum HxMConditionJudgeState
{
	None = -1,
	Keep,
	Failed,
	Success
}
