/*
 * Read-only character view used by AI pattern checks: HP ratio, frame, name, status flags, and
 * target and search settings. GetTargetCharaList returns its targets typed as this same interface.
 */
namespace AIPattern
{
	public interface IAIPatternChara
	{
		float _HpRatio { get; }

		int _Frame { get; }

		string _Name { get; }

		Attacker.AiType _DefaultAI { get; }

		bool _IsSkillSeal { get; }

		int AIID { get; }

		TransitType.TargetType _TargetType { get; }

		TransitType.SearchType _SearchType { get; }

		bool _IsNoDamage { get; }

		bool _IsParamUp { get; }

		bool _IsParamDown { get; }

		System.Collections.Generic.List<IAIPatternChara> GetTargetCharaList { get; }
	}
}
