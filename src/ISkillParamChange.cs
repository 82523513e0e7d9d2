/// <summary>
/// Skill parameter change exposing a single query, IsLoss.
/// </summary>
public interface ISkillParamChange
{
	bool IsLoss();
}
