/*
 * Holds the dungeon list and item master table and answers lookups by dungeon id. Both are
 * assigned through their setters, and Unload clears them, so queries made before the setters or
 * after Unload throw. Item queries fetch item ids from the dungeon's drop table and map each one
 * to its bonus id through the item table. An unknown dungeon id yields null from every public
 * query.
 */
using System.Collections.Generic;

namespace TreasureHunter
{
	public class DungeonInfo
	{
		// ダンジョンリスト
		private DungeonList m_DungeonList;

        // アイテムテーブル
        private TreasureHunterItemMasterTable m_ItemTable;

		public void Unload()
		{
			// Drops both references; later queries need fresh Set calls.
			m_DungeonList = null;
            m_ItemTable = null;
		}

        // ダンジョン一覧をセット
        public void SetDungeonList( DungeonList dungeonList )
        {
            m_DungeonList = dungeonList;
        }

        // アイテムテーブルをセット
        public void SetItemMasterTable( TreasureHunterItemMasterTable itemTable )
        {
            m_ItemTable = itemTable;
        }

        // ダンジョンを取得
		private DungeonData FindDungeon (int dungeonId)
		{
			// Null when no dungeon has the id.
			var data = m_DungeonList.FindDungeon(dungeonId);

			return data;
		}

        // ステージ情報を取得
		public StageInfo GetStageInfo (
				int dungeonId,
				int layer
			)
		{
            var dungeonData = FindDungeon(dungeonId);
            if (dungeonData==null)
            {
                // Callers get null, not an exception, for an unknown dungeon.
                return null;
            }
			return new StageInfo(dungeonData, layer);
		}

        public IDungeonData GetDungeonData(int dungeonId)
        {
            return FindDungeon (dungeonId);
        }

		// 指定IDのアイテム情報を取得
		private ItemMasterData FindItem (int itemId)
		{
			var data = m_ItemTable.FindDB(itemId);

			return data;
		}

        // 話題のアイテムリストを取得
        public List<int> GetTopicItemList(int dungeonId)
        {
            var dungeonData = GetDungeonData(dungeonId);
            if (dungeonData==null)
            {
                return null;
            }

            var itemIds = dungeonData.FindAllTopicItemIds();

            // Keeps the topic list's order and any duplicates.
            List<int> bonusIds = ConvertFromItemIdToBonusId(itemIds);

            return bonusIds;
        }

        // 出現アイテムリストを取得
        public List<int> GetItemList(int dungeonId)
        {
            var dungeonData = GetDungeonData(dungeonId);
            if (dungeonData==null)
            {
                return null;
            }

            // Already deduplicated across all layers by DropTable.FindAllItemIds.
            var allItemIds = dungeonData.FindAllItemIds();

            var allBonusIds = ConvertFromItemIdToBonusId(allItemIds);

            return allBonusIds;
        }

        // 出現アイテムリストを取得
        public List<int> GetItemList(int dungeonId, int layer)
        {
            var dungeonData = GetDungeonData(dungeonId);
            if (dungeonData==null)
            {
                return null;
            }

            // The layer is clamped to the drop table's range.
            var itemIds = dungeonData.FindItemIds(layer);

            List<int> bonusIds = ConvertFromItemIdToBonusId(itemIds);

            return bonusIds;
        }

        // 指定IDのアイテム情報を取得
        public IItemMasterData GetItemData(int itemId)
        {
            return FindItem(itemId);
        }

        private List<int> ConvertFromItemIdToBonusId(IEnumerable<int> itemIds)
        {
            List<int> bonusIds = new List<int>();
            foreach( var itemId in itemIds )
            {
                // An id missing from the item table makes FindDB return null, so GetBonusId throws
                // here.
                bonusIds.Add( GetItemData(itemId).GetBonusId() );
            }
            return bonusIds;
        }

        public List<TokkouInfo> GetTokkouList(int dungeonId)
        {
            var dungeonData = GetDungeonData(dungeonId);
            if (dungeonData==null)
            {
                return null;
            }

            return dungeonData.GetTokkouList();
        }
    }
}
