/*
 * Rebuilds the owned aura book list, updates the owned/slot count label and the scroll height, and
 * clears new marks with a save.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Home
{
	public partial class PageViewAuraBook : PageBase
	{
		/// <summary>
		/// 所持オーラの一覧を作り直す。選択時は装備中のオーラを外す項目 (-2) を先頭に置き、
		/// 所持オーラは AuraBookComparison で並べる。スクロールの高さは枠数まで取る
		/// </summary>
		public void ArrangeView()
		{
			ReloadAuraBook();

			this.auraBookItems = new List<SortUnit.AuraBookItem>();
			if (this.type == Type.Select && this.currentAuraBook != null && this.currentAuraBook.IsValid())
			{
				// The -2 entry stands for removing the equipped aura; it is in auraBookItems but
				// not counted in itemCount.
				this.auraBookItems.Add(new SortUnit.AuraBookItem(-2));
			}

			List<SortUnit.AuraBookItem> items = new List<SortUnit.AuraBookItem>();
			foreach (AuraBookInfo auraBookInfo in this.auraBookInfos)
			{
				// Null entries and auras with possess 0 or less are skipped, so only owned auras
				// are listed and counted.
				if (auraBookInfo == null || auraBookInfo.possess <= 0) continue;

				SortUnit.AuraBookItem item = new SortUnit.AuraBookItem(auraBookInfo);
				item.possess = auraBookInfo.possess;
				item.isUsing = this.currentAuraBook != null && IsUsing(auraBookInfo);
				items.Add(item);
			}
			items.Sort(SortUnit.SortArg.AuraBookComparison);
			this.auraBookItems.AddRange(items);
			this.itemCount = items.Count;
			this.isSelectFull = false;

			// 所持数 / 枠数 (枠を超えていたら赤)
			string color = (this.itemCount <= this.auraBookSlotCounts) ? string.Empty : "[ff0000]";
			this._DataPageViewAuraBook.viewAuraBookMemberCountLabel.text = string.Format("{0}{1}[ffffff]/{2}", color, this.itemCount, this.auraBookSlotCounts);

			// Rows of 5 icons, 120 high, at least up to the slot count.
			int count = Mathf.Max(this.auraBookItems.Count, this.auraBookSlotCounts + (this.auraBookItems.Count - this.itemCount));
			// Example: one extra entry, 8 owned and 20 slots give count max(9, 21) = 21, rows
			// max(25 / 5, 5) = 5 and height 660 minus viewHeight, never below 0.
			int rows = Mathf.Max((count + 4) / 5, 5);
			this.scrollView.height = Mathf.Max(0, 120 * rows + 60 - this.scrollView.viewHeight);
			if (!this.scrollView.isEnable)
			{
				this.hm.viewAuraBookImageScrollPanel.ResetClipRange();
			}
		}

		/// <summary>
		/// 新着マークをすべて消す
		/// </summary>
		private void RemoveNewAll()
		{
			// With nothing new, the save and the badge refresh are skipped.
			if (this.newAuraBooks.Count == 0) return;

			this.newAuraBooks.Clear();
			go.playerInfo.Save();
			this.hm.UpdateAllNewCount();
		}
	}
}
