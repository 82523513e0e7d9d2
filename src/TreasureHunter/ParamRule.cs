/*
 * Holds the rule text that ParamInfo.GetRuleString returns as a copy.
 */
namespace TreasureHunter {
	/// <summary>
	/// ルール：文字列
	/// </summary>
	[System.Serializable]
	public class ParamRule {
		public string m_RuleString = string.Empty;
	}

}
