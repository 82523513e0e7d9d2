using System;
using System.Linq;
using Xunit;

// Gacha and the shop: scouting for units, buying gems with real money (refused), spending gems, the friend-point exchange.
// Each job starts with the tap on its button, sent to HomeManager, and goes through HomeManager.StartConnecting, PageConnecting
// and the connect type's Finished to the page that shows the result:
//  gacha       OnPressTab2 -> PageGacha; OnPressPointGacha -> PageConfirmGacha; OnPressPointGachaOne ->
//              ConnectTypeGacha(Point1) -> Finished -> PageEventGacha (Gacha scene; its skip End) -> the unit's detail
//              (PageResultGacha after several draws); a table the
//              server lacks (OnPressSpecialGacha, OnPressEventGachaExec) -> the 1300 dialog, nothing added.
//  gems        OnPressTab4 -> PageShop; OnPressGemShop -> ConnectTypeBirthDayCheck -> PageShopConfirmAge ->
//              ConnectTypeSetBirthDay -> ConnectTypeGetProductIds* -> PageGemShop; GemButton.OnClickGemButton ->
//              ConnectTypePurchaseLANDALIN: the server never says go (50005), no receipt is sent, no gem is credited.
//  stamina     OnPressStaminaShop -> PageStaminaShop; OnPressStaminaShopOk -> OnPressGenericConfirmDialogYes ->
//              ConnectTypeShop(Recover) -> Finished -> the shop dialog; full stamina -> the max dialog; no gems ->
//              the no-jewel page. Slots: OnPressUnitSlotShop -> OnPressUnitSlotShopOk, the same way.
//  exchange    OnPressBiscuitGemShop -> ConnectTypeInfoBiscuitGemShop -> PageBiscuitGemShop; OnClickBiscuitGemButton
//              (a plate) -> OnPressDecideTradeGemShop -> ConnectTypeTradeBiscuitGemShop -> Finished.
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

	[Fact]
	public void BuyingGemsIsRefusedAndCreditsNothing()
	{
		Client.Boot();
		Setup.Sync();
		int gem = Player.gem;
		var manager = PurchaseManager.instance;

		// the pre-check the purchase button sends before the store opens: the server never says go
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartPurchaseLANDALIN("gem_001")));
		Assert.Equal(50005, Client.Go.net.resPurchaseLANDALIN.res);
		// nothing pending, so the end of an order sends no receipt
		HomeManager.EndPurchaseOrder(manager.purchaseParam);
		// and the store itself answers unpaid
		GoogleIAB.purchaseProduct("gem_001", Player.userId.ToString());
		Client.RunUntil(() => false, 10);
		Setup.Sync();

		Assert.True(Client.Logged("shop/paymentinfo/getstatus -> res 50005"));
		Assert.False(Client.Logged("shop/purchase/"));
		Assert.Null(manager.purchaseParam);
		Assert.True(manager.isBuy);
		Assert.DoesNotContain(GoogleIAB.Requests, r => r.StartsWith("consumeProduct"));
		Assert.Equal(gem, Player.gem);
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


	// The trade panel reads the offer of the plate the scene's list built; the blank list holds none:
	// ConnectTypeInfoBiscuitGemShop, ConnectTypeTradeBiscuitGemShop and its Finished.
	[Fact]
	public void ExchangingGemsListsTheOffersAndTrades()
	{
		Client.Boot();
		Setup.Server(a => { a.norGem = Math.Max(a.norGem, 5); a.gemTrades.Remove(1); });
		Setup.Sync();
		int gems = Player.normalGem;

		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartInfoBiscuitShop()));
		Assert.NotEmpty(Client.Go.net.resInfoBiscuitShop.infos);
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartTradeBiscuitShop(1, 1)));
		Assert.Equal(0, Client.Go.net.resTradeBiscuitShop.res);
		Client.Go.ApplyTradeBiscuitGemShop(Client.Go.net.resTradeBiscuitShop);

		Assert.True(Client.Logged("gem/exchange/getlist -> res 0"));
		Assert.True(Client.Logged("gem/exchange -> res 0"));
		Assert.Equal(gems - 5, Player.normalGem);
		Assert.True(Player.numNewMails > 0);
	}
}
