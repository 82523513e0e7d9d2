/*
 * Summon friend parameters: gauge point values, a flag and three select values, plus int-returning
 * queries: DieEnemy taking an Attacker, the max select for a call count, and a select number for a
 * weight.
 */
namespace TreasureHunter
{
	public interface IParamSummonFriend
	{
		int GaugePoint { get; }

		int NumGauge { get; }

		int MaxGaugePoint { get; }

		bool OnlyAbilityHolder { get; }

		int SelectOnePreb { get; }

		int SelectTwoPreb { get; }

		int SelectThreePreb { get; }

		int DieEnemy(Attacker attacker);

		int GetMaxSelectPreb(int maxCall);

		int GetSelectNumber(int weight);
	}
}
