using System.Text;
using UnityEngine;

namespace Arena
{
	/// <summary>
	/// 戦わずして勝つデータ群
	/// </summary>
	public static class Subject
	{
		/// <summary>報酬ユニットの最大枠
		/// </summary>
		public const int MAX_REWARD_DATA = 5;

		#region enumデッキ条件カテゴリ
		/// <summary>デッキ条件種別（パラメータ別に利用）
		/// </summary>
		public enum DeckCondition
		{
			/// <summary>レア
			/// </summary>
			Rare,

			/// <summary>単一キャラクター
			/// </summary>
			CharaID,

			/// <summary>タイプ
			/// </summary>
			Type,

			/// <summary>念系統
			/// </summary>
			Attr,

			/// <summary>コスト
			/// </summary>
			Cost,

			/// <summary>レベル
			/// </summary>
			Level,

			/// <summary>アビリティ
			/// </summary>
			Ability,

			/// <summary>スキル所有数
			/// </summary>
			Skill,

			/// <summary>ダブルキャラクタ
			/// </summary>
			DoubleCharacter,

			/// <summary>条件数
			/// </summary>
			Max,
		}
		#endregion

		#region enum条件カテゴリ
		/// <summary>カテゴリ
		/// </summary>
		public enum Category
		{
			/// <summary>デッキ条件
			/// </summary>
			Deck = 0,
		}
		#endregion

		#region enum条件度合い
		/// <summary>条件度合い
		/// </summary>
		public enum Sign
		{
			Equal = 0,
			AndLess,
			AndOver,
			Max,
		}
		#endregion

		#region 文字列取得処理系
		/// <summary>
		/// Indexed in DeckCondition order; a new condition needs its entry at the same position.
		/// The last entry has no {0}, so its parameter and sign never appear.
		/// </summary>
		private static readonly string[] EXP_SUBJECT_DECKCONDITON =
		{
				"★{0}",			// レア
				"図鑑ナンバー：{0}", //   単一キャラクター
				"タイプ：{0}",	// タイプ
				"念系統：{0}",	// 念系統
				"コスト：{0}",	// コスト
				"レベル：{0}",	// レベル
				"アビリティを{0}発現済み",// アビリティ
				"スキルレベルが{0}", // スキルレベル
				"ダブルキャラクタを" // ダブルキャラクタ
		};

		/// <summary>
		/// Indexed by Sign; Sign.Max has no entry and would throw.
		/// </summary>
		public static readonly string[] EXP_SUBJECT_SIGN =
		{
				string.Empty,	// 〇〇に指定
				"以下",	//〇〇以下
				"以上",	//○○以上
		};

		/// <summary>
		/// 戦わずして勝つの条件説明文の取得
		/// </summary>
		/// <param name="smd">マスターデータ</param>
		/// <param name="paramInfo">パラメータインフォ</param>
		/// <returns>説明文</returns>
		public static string GetExplanation(SubjectMasterData smd, PlayerParamInfo paramInfo)
		{
			// Text from master data wins; generated text is used only when that is empty.
			if (!string.IsNullOrEmpty(smd.m_Explanation))
			{
				return smd.m_Explanation;
			}

			return CreateExplanation(smd, paramInfo);
		}

		/// <summary>
		/// 戦わずして勝つの条件説明文を作り出す.
		/// デフォルトを入力されていない場合は こちらを使用してください。
		/// </summary>
		/// <param name="subjectMasterData">マスターデータ</param>
		/// <param name="paramInfo">パラメータインフォ</param>
		/// <returns>説明文</returns>
		public static string CreateExplanation(SubjectMasterData subjectMasterData, PlayerParamInfo paramInfo)
		{
			StringBuilder sb = new StringBuilder();

			// テーマ
			DeckCondition cond = (DeckCondition)subjectMasterData.m_Condition;
			// ★〇以上
			string theme = CreateExplanationTheme(cond);
			string param = CreateExplanationParam(cond, subjectMasterData.m_ConditionParam, paramInfo);
			string sign = CreateExplanationSign((Sign)subjectMasterData.m_ConditionSign);
			// The theme's {0} receives the parameter followed by the sign, e.g. Cost, 10, AndLess
			// gives "コスト：10以下".
			sb.Append(string.Format(theme, param + sign));

			// の系統のキャラクターを
			// チームに4体入れて
			// チームに入れずに
			sb.Append(string.Format("のキャラクターを\n{0}勝とう！", CreateExplanationNeedNumber(subjectMasterData.m_NeedNumber)));

			return sb.ToString();
		}

		/// <summary>
		/// 戦わずして勝つのデッキ条件文章だけを取得する（調整で使う可能性があるので外出し）
		/// 書式
		/// テーマ　×　条件種別　×　条件パラメータ　×　条件度合い　の文章を指定場所は ”{0}" で指定します。
		/// </summary>
		/// <param name="condition">デッキ条件</param>
		public static string GetExpSubjectDeckCondition(int condition)
		{
			// Out-of-range conditions clamp to the first or last entry instead of throwing.
			int index = Mathf.Clamp(condition , 0 , EXP_SUBJECT_DECKCONDITON.Length - 1);

			return EXP_SUBJECT_DECKCONDITON[index];
		}
		#endregion

		#region ローカルメソッド

		private static string CreateExplanationTheme(DeckCondition condition)
		{
			return GetExpSubjectDeckCondition((int)condition);
		}

		private static string CreateExplanationParam(DeckCondition condition, int param, PlayerParamInfo paramInfo)
		{
			switch (condition)
			{
				case DeckCondition.Type:
					// param is used as an index into the name table, so it must be in range.
					return paramInfo.typeNamesJP[param];

				case DeckCondition.Attr:
					return paramInfo.attrNamesJP[param];

				case DeckCondition.Rare:
					// Rare shows one less than the stored value, e.g. stored 4 shows ★3.
					return (param - 1).ToString();    //字面直値を扱うとかなわんので

				default:
					return param.ToString();
			}
		}

		private static string CreateExplanationSign(Sign sign)
		{
			return EXP_SUBJECT_SIGN[(int)sign];
		}

		private static string CreateExplanationNeedNumber(int needNumber)
		{
			// Zero means the characters must be kept out of the team.
			if (needNumber == 0)
			{
				// チームに入れずに
				return "チームに入れずに";
			}
			else
			{
				// チームに4体入れて
				return string.Format("チームに{0}体入れて", needNumber);
			}
		}
		#endregion

	}


}
