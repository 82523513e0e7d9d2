using System;
using System.Linq;
using Xunit;

// Gacha and the shop: scouting for units, buying gems with real money (refused), spending gems, the friend-point exchange.
// Each job starts with the tap on its button, sent to HomeManager, and goes through HomeManager.StartConnecting, PageConnecting
// and the connect type's Finished to the page that shows the result:
//  gacha       OnPressTab2 -> PageGacha; OnPressPointGacha -> PageConfirmGacha; OnPressPointGachaOne ->
//              ConnectTypeGacha(Point1) -> Finished -> PageEventGacha (Gacha scene; its skip End) -> the unit's detail
//              (OnPressPointGachaMulti: PageResultGacha, its skip and OK back to PageGacha).
//  event draw  the served event campaign (category 3) adds PageEvent to PageGacha; its button's OnPressSpecialGacha ->
//              PageConfirmGacha; OnPressEventGachaExec -> ConnectTypeGacha(Event) -> PageEventGacha -> the unit's detail.
//  age check   OnPressTab4 -> PageShop; OnPressGemShop -> ConnectTypeBirthDayCheck (no birth month: 122) ->
//              PageShopConfirmAge; the field left empty, OnPressInputOk -> the error page (OnPressErrorCancel back);
//              the birthday typed, OnPressInputOk -> OnPressGenericConfirmDialogYes -> ConnectTypeSetBirthDay ->
//              ConnectTypeGetProductIds* -> the store lists none: the error dialog, back to PageShop.
//  gems        the birth month kept: OnPressGemShop -> ConnectTypeBirthDayCheck -> PageShopConfirmAge ->
//              ConnectTypeGetProductIds* -> PageGemShop; GemButton.OnClickGemButton ->
//              ConnectTypePurchaseLANDALIN: the server never says go (50005), no receipt is sent, no gem is credited.
//  stamina     OnPressStaminaShop -> PageStaminaShop; OnPressStaminaShopOk -> OnPressGenericConfirmDialogYes ->
//              ConnectTypeShop(Recover) -> Finished -> the shop dialog; full stamina -> the max dialog; no gems ->
//              the no-jewel page. Slots: OnPressUnitSlotShop -> OnPressUnitSlotShopOk, the same way.
//  exchange    OnPressBiscuitGemShop -> ConnectTypeInfoBiscuitGemShop -> PageBiscuitGemShop; a plate's OnClickGemButton ->
//              PageBiscuitGemShopSetNum; OnPressDecideTradeGemShop -> OnPressGenericConfirmDialogYes ->
//              ConnectTypeTradeBiscuitGemShop -> Finished -> the shop dialog.
public class ShopJobTests
{
	static PlayerInfo Player { get { return Client.Go.playerInfo; } }

	static void Shop()
	{
		Client.Tap("OnPressTab4");
		Client.Shows(TransitMode.Shop);
	}

	[Fact]
	public void ScoutGachaAddsAUnitForFriendPoints()
	{
		Client.Boot();
		Setup.Server(a => a.fp = Math.Max(a.fp, 200));
		Setup.Sync();
		int units = Player.members.Count, fp = Player.friendPoint;

		Client.Tap("OnPressTab2");
		Client.Shows(TransitMode.Gacha);
		Client.Tap("OnPressPointGacha");
		Client.Tap("OnPressPointGachaOne");
		Client.Shows(TransitMode.EventGacha);
		Effects.Skip<GachaScene>("End");
		Client.Shows(TransitMode.UnitDetail);

		Assert.True(Client.Logged("gacha/normal -> res 0"));
		Assert.Equal(units + 1, Player.members.Count);
		Assert.Equal(fp - 200, Player.friendPoint);
		Client.Tap("OnPressBack");
		Client.Shows(TransitMode.Gacha);
		Client.Tap("OnPressTab3");
		Client.Shows(TransitMode.Home);
	}

	// Ten draws at once: the Gacha scene's skip, then the result page with the drawn units, its skip and its OK.
	[Fact]
	public void TenScoutsShowTheResultPage()
	{
		Client.Boot();
		Setup.Server(a => { a.fp = Math.Max(a.fp, 2000); a.umax = Math.Max(a.umax, a.units.Count + 10); });
		Setup.Sync();
		int units = Player.members.Count, fp = Player.friendPoint;

		Client.Tap("OnPressTab2");
		Client.Shows(TransitMode.Gacha);
		Client.Tap("OnPressPointGacha");
		Client.Tap("OnPressPointGachaMulti");
		Client.Shows(TransitMode.EventGacha);
		Effects.Skip<GachaScene>("End");
		Client.Shows(TransitMode.ResultGacha);
		Assert.Equal(units + 10, Player.members.Count);
		Assert.Equal(fp - 2000, Player.friendPoint);

		Client.Tap("OnPressResultGachaSkip");
		Assert.True(Client.RunUntil(() =>
		{
			if (PlayerTaps.Idle() && Client.Go.transitMode == TransitMode.ResultGacha)
				Client.Tap("OnPressResultGachaOk");
			return Client.Go.transitMode == TransitMode.Gacha;
		}, 1500), "shown " + Client.Go.transitMode);
		Client.Tap("OnPressTab3");
		Client.Shows(TransitMode.Home);
	}

	[Fact]
	public void BuyingGemsIsRefusedAndCreditsNothing()
	{
		Client.Boot();
		Setup.Server(a => a.birth = 20000301);
		Setup.Sync();
		int gem = Player.gem;
		// The store lists the server's products (by default it lists none and the shop shows no button) and sells none.
		GoogleIAB.SetStoreAnswerForTests(new[] { "gem_001", "gem_006" }.Select(id => new GoogleSkuInfo { productId = id }), false);

		Shop();
		Client.Tap("OnPressGemShop");
		Client.Shows(TransitMode.GemShop);
		GemButton button = Enumerable.Range(0, Client.Home.shopScroll.childCount).Select(i => Client.Home.shopScroll.GetChild(i).GetComponent<GemButton>())
			.First(b => b.gameObject.activeInHierarchy && b.gemInfo.productId == "gem_001");
		Client.Tap(button.gameObject, "OnClickGemButton");
		Client.RunUntil(() => Client.Logged("shop/paymentinfo/getstatus") && PlayerTaps.Idle(), 600);
		Setup.Sync();

		Assert.True(Client.Logged("shop/paymentinfo/getstatus -> res 50005"));
		Assert.False(Client.Logged("shop/purchase/"));
		Assert.DoesNotContain(GoogleIAB.Requests, r => r.StartsWith("purchaseProduct") || r.StartsWith("consumeProduct"));
		Assert.Null(PurchaseManager.instance.purchaseParam);
		Assert.Equal(gem, Player.gem);
		GoogleIAB.SetStoreAnswerForTests(null, false);
	}

	// The served event campaign offers the event draw as a third gacha page; its draw spends the event's gems and adds a
	// unit of the event's pool (unit 5).
	[Fact]
	public void EventGachaIsOfferedAndDrawsForGems()
	{
		Client.Boot();
		Setup.Server(a => { a.jewel = Math.Max(a.jewel, 5); a.umax = Math.Max(a.umax, a.units.Count + 1); });
		Setup.Sync();
		int drawn = Player.members.Values.Count(m => m.unitId == 5), gem = Player.gem;

		Client.Tap("OnPressTab2");
		Client.Shows(TransitMode.Gacha);
		GachaPage[] pages = Client.Home.gachaPageRoot.GetComponentsInChildren<GachaPage>();
		Assert.Equal(3, pages.Length);
		Client.Tap(pages[2].GachaButton.gameObject, "OnPressSpecialGacha", Client.Home.gameObject);
		Client.Tap("OnPressEventGachaExec");
		Client.Shows(TransitMode.EventGacha);
		Effects.Skip<GachaScene>("End");
		Client.Shows(TransitMode.UnitDetail);

		Assert.True(Client.Logged("gacha/event -> res 0"));
		Assert.Equal(drawn + 1, Player.members.Values.Count(m => m.unitId == 5));
		Assert.Equal(gem - 5, Player.gem);
		Client.Tap("OnPressBack");
		Client.Shows(TransitMode.Gacha);
		Client.Tap("OnPressTab3");
		Client.Shows(TransitMode.Home);
	}

	// The gem shop asks a player whose birth month is not set for the birthday, typed in its input: left empty, the page
	// refuses it itself and nothing is kept; typed, the server keeps its month (the first of it) and the product list
	// follows, where the store lists nothing to buy.
	[Fact]
	public void GemShopAsksTheBirthMonthOfANewPlayer()
	{
		Client.Boot();
		Setup.Server(a => a.birth = 0);
		Setup.Sync();
		UIInput input = Client.Home.dataPageShopConfirmAge.shopInputAgeLabel.GetComponent<UIInput>();
		int birth = -1;

		Shop();
		Client.Tap("OnPressGemShop");
		Client.Shows(TransitMode.ShopConfirmAge);
		Assert.True(Client.Logged("player/setbirth/check -> res 122"));
		input.text = "";
		Client.Tap("OnPressInputOk");
		Client.Shows(TransitMode.Error);
		Client.Tap("OnPressErrorCancel");
		Client.Shows(TransitMode.ShopConfirmAge);
		Setup.Server(a => birth = a.birth);
		Assert.Equal(0, birth);

		input.text = "20000315";
		Client.Tap("OnPressInputOk");
		Client.Shows(TransitMode.GenericConfirmDialog);
		Client.Tap("OnPressGenericConfirmDialogYes");
		Client.Shows(TransitMode.GenericDialog);
		Setup.Server(a => birth = a.birth);
		Assert.Equal(20000301, birth);
		Assert.Equal("20000301", Player.birthDay2);
		Assert.True(Client.Logged("shop/purchaseitemlist/"));
		Client.Tap("OnPressGenericDialogOk");
		Client.Shows(TransitMode.Shop);
		// With the month kept, the shop goes straight to the product list, and its dialog closes again.
		Client.Tap("OnPressGemShop");
		Client.Shows(TransitMode.GenericDialog);
		Client.Tap("OnPressGenericDialogOk");
		Client.Shows(TransitMode.Shop);
		Client.Tap("OnPressTab3");
		Client.Shows(TransitMode.Home);
	}

	[Fact]
	public void RecoveringStaminaSpendsAGem()
	{
		Client.Boot();
		Setup.Server(a => { a.sta = 0; a.jewel = Math.Max(a.jewel, 1); });
		Setup.Sync();
		int gem = Player.gem;

		Shop();
		Client.Tap("OnPressStaminaShop");
		Client.Shows(TransitMode.StaminaShop);
		Client.Tap("OnPressStaminaShopOk");
		Client.Shows(TransitMode.GenericConfirmDialog);
		Client.Tap("OnPressGenericConfirmDialogYes");
		Client.Shows(TransitMode.ShopDialog);

		Assert.True(Client.Logged("shop/Recover -> res 0"));
		Assert.Equal(gem - 1, Player.gem);
		Assert.True(Player.stamina > 0);
	}
	[Fact]
	public void ExtendingTheUnitBoxSpendsAGem()
	{
		Client.Boot();
		Setup.Server(a => a.jewel = Math.Max(a.jewel, 1));
		Setup.Sync();
		int gem = Player.gem, slots = Player.memberSlotCount;

		Shop();
		Client.Tap("OnPressUnitSlotShop");
		Client.Shows(TransitMode.UnitSlotShop);
		Client.Tap("OnPressUnitSlotShopOk");
		Client.Shows(TransitMode.GenericConfirmDialog);
		Client.Tap("OnPressGenericConfirmDialogYes");
		Client.Shows(TransitMode.ShopDialog);

		Assert.True(Client.Logged("shop/ExtendUnitList -> res 0"));
		Assert.Equal(gem - 1, Player.gem);
		Assert.True(Player.memberSlotCount > slots);
	}


	[Fact]
	public void ExchangingGemsListsTheOffersAndTrades()
	{
		Client.Boot();
		Setup.Server(a => { a.norGem = Math.Max(a.norGem, 5); a.gemTrades.Remove(1); });
		Setup.Sync();
		int gems = Player.normalGem;

		Shop();
		Client.Tap("OnPressBiscuitGemShop");
		Client.Shows(TransitMode.BiscuitGemShop);
		BiscuitGemShopPlate plate = null;
		Assert.True(Client.RunUntil(() => (plate = UnityEngine.Object.FindObjectsOfType(typeof(BiscuitGemShopPlate)).Cast<BiscuitGemShopPlate>()
			.FirstOrDefault(p => p.gameObject.activeInHierarchy && p.SeqId == 1)) != null, 300), "no plate of offer 1");
		Client.Tap(plate.gameObject, "OnClickGemButton");
		Client.Shows(TransitMode.BiscuitGemShopSetNum);
		Client.Tap("OnPressDecideTradeGemShop");
		Client.Shows(TransitMode.GenericConfirmDialog);
		Client.Tap("OnPressGenericConfirmDialogYes");
		Client.Shows(TransitMode.ShopDialog);

		Assert.True(Client.Logged("gem/exchange/getlist -> res 0"));
		Assert.True(Client.Logged("gem/exchange -> res 0"));
		Assert.Equal(gems - 5, Player.normalGem);
		Assert.True(Player.numNewMails > 0);
	}
}
