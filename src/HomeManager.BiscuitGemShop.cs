/*
 * Passes the biscuit shop's item infos and trend to the page controller and exposes the current
 * filter's item count.
 */
using System.Collections.Generic;
using UnityEngine;
using CYSAREX;
using Home;

public partial class HomeManager : Singleton<HomeManager> {
	// ビスケットショップの商品情報を反映する
	public void ApplyInfoBiscuitGemShop(ResInfoBiscuitShop res) {
		dataBiscuitGemShop.controller.Set(res.infos, res.trend);
	}

	private partial class PageBiscuitGemShop : PageBase {
		// 現在のフィルターの商品数
		public int GemShopItemCount {
			get { return GemShopItemList.Count; }
		}
	}
}
