/*
 * Serialized drop item rows; ParamInfo.CreateMapItemData casts the three type fields to MapItem
 * enums and reads m_DropRate.
 */
using System.Collections.Generic;

namespace TreasureHunter {
	/// <summary>
	/// ドロップアイテムパラメータ
	/// </summary>
	[System.Serializable]
	public class ParamDropItem {

		/// <summary>
		/// TreasureHunterDropItem.xml
		/// </summary>
		[System.Serializable]
		public class Contents {

			public Contents() { }

			public Contents( int seqId ) {
				m_SeqId = seqId;
			}

			public int				m_SeqId;				// シーケンス
			public int				m_DropMainType;			// アイテムのメインタイプ
			public int				m_DropSubType;			// アイテムのサブタイプ
			public int				m_DropItem;				// アイテム
			public int				m_DropValue;			// アイテムの値
			/// <summary>
			/// Initialized so a row built in code always has a rate object.
			/// </summary>
			public ExponentParam	m_DropRate = new ExponentParam();	// 値

		}

		public List<Contents> m_Contents = new List<Contents>();

	}

}
