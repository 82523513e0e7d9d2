/*
 * Holds helper-summon settings: gauge size, weights for summoning one, two or three helpers, and
 * points earned per defeated enemy type. The two weight methods share one cumulative order: one
 * helper first, then two, then three.
 */
namespace TreasureHunter {
	/// <summary>
	/// 助召喚パラメータ
	/// </summary>
	[System.Serializable]
	public class ParamSummonFriend : IParamSummonFriend {

        // 助っ人ポイントの基礎値
        public int GaugePoint
        {
            get { return m_GaugePoint; }
        }
        public int m_GaugePoint;

        // メーター本数
        public int NumGauge
        {
            get { return m_NumGauge; }
        }
        public int m_NumGauge;

        // 最大助っ人ゲージ量
        public int MaxGaugePoint
        {
            // Gauge size times gauge count: 100 points with 3 gauges gives 300.
            get { return GaugePoint * NumGauge; }
        }

        // 能力者のみの助っ人抽選
        public bool OnlyAbilityHolder
        {
            get { return m_OnlyAbilityHolder; }
        }
        public bool m_OnlyAbilityHolder;

        // 召喚される助っ人の数：１の確率
        public int SelectOnePreb {
            get {
                return m_SelectOnePreb;
            }
        }
        public int m_SelectOnePreb = 1;
        // 召喚される助っ人の数：２の確率
        public int SelectTwoPreb {
            get {
                return m_SelectTwoPreb;
            }
        }
        public int m_SelectTwoPreb = 1;
        // 召喚される助っ人の数：３の確率
        public int SelectThreePreb {
            get {
                return m_SelectThreePreb;
            }
        }
        public int m_SelectThreePreb = 1;

        public int GetMaxSelectPreb( int maxCall ) {
            // Sums the weights of every count up to maxCall: with weights 1, 1, 1 and maxCall 2
            // the total is 2.
            int weight = 0;
            if ( maxCall >= 3) {
                weight += m_SelectThreePreb;
            }
            if( maxCall >= 2 ) {
                weight += m_SelectTwoPreb;            
            }
            if( maxCall >= 1) {
                weight += m_SelectOnePreb;
            }
            // Never returns below 1, even when maxCall is 0 or every counted weight is 0.
            return UnityEngine.Mathf.Max(1, weight);
        }
        /// <summary>
        /// Maps a weight onto cumulative bands: with weights 1, 1, 1, a weight of 1 or less gives
        /// 1, 2 gives 2, and 3 gives 3. With positive weights, a weight no larger than
        /// GetMaxSelectPreb(maxCall) gives at most maxCall.
        /// </summary>
        public int GetSelectNumber( int weight ) {
            int weightPoint = 0;

            weightPoint += m_SelectOnePreb;
            if (weight <= weightPoint) {
                return 1;
            }

            weightPoint += m_SelectTwoPreb;
            if (weight <= weightPoint) {
                return 2;
            }

            weightPoint += m_SelectThreePreb;
            if (weight <= weightPoint) {
                return 3;
            }

            // Any weight beyond the three bands returns 2.
            return 2;
        }

        // 助っ人ポイント加算量(タイプ)
        public int m_GetPointTypeUnit = 1;
        public int m_GetPointTypeMBoss = 5;
        public int m_GetPointTypeBoss = 10;
        /// <summary>
        /// With the defaults, a Unit gives 1 point, an MBoss 5 and a Boss 10; any other enemy type
        /// gives 0.
        /// </summary>
        public int DieEnemy(Attacker attacker) {
            if (attacker.enemyType == WaveInfo.Type.Unit) {
                return m_GetPointTypeUnit;
            } else if (attacker.enemyType == WaveInfo.Type.MBoss) {
                return m_GetPointTypeMBoss;
            } else if (attacker.enemyType == WaveInfo.Type.Boss) {
                return m_GetPointTypeBoss;
            } else {
                return 0;
            }
        }

    }
}
