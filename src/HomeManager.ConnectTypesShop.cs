/*
 * Nested request types of HomeManager, each pairing one server call with the handling of its
 * result: unit mix and job change, gacha, shop purchases, birthday and age checks, gem store
 * purchase, biscuit trade, deck and aura book saves, and friend actions. Each constructor starts a
 * Start or Eject call on go.net, and its Finished override later reads the matching res field from
 * go.net. Finished therefore has to run only after that request has returned. Finished copies
 * server values into go.playerInfo or page data, opens a result or error dialog, and moves
 * HomeManager to the next TransitMode. Some handlers start a further request through
 * hm.StartConnecting, such as product ID loading and the deck saves that lead into a dungeon or
 * arena battle.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using CYSAREX;

public partial class HomeManager : Singleton<HomeManager>
{
    private partial class ConnectTypePowerUp : ConnectTypeBase
    {
        public override void Finished(HomeManager hm)
        {
            // Any result code other than Succeess opens a dialog and returns before ApplyPowerUp,
            // so on failure no player data or page state is changed.
            ResPowerUp resPowerUp = go.net.resPowerUp;

            if (resPowerUp.res != (int)AppNet.ReturnCode.Succeess)
            {
                // Both strings stay empty for codes the switch does not list, so an unlisted
                // failure still opens the dialog, with a blank title and message.
                string title = string.Empty;
                string mes = string.Empty;

                switch ((AppNet.ReturnCode)resPowerUp.res)
                {
                    case AppNet.ReturnCode.AlreadySkillMax:
                        title = go.homeStringList.GetString(HomeGenericDialogEnum.Title_NenMix);
                        mes = go.homeStringList.GetString(HomeGenericDialogEnum.Mes_NenMixOverSkill);
                        break;
                    case AppNet.ReturnCode.AlreadyAbilityMax:
                        title = go.homeStringList.GetString(HomeGenericDialogEnum.Title_NenMix);
                        mes = go.homeStringList.GetString(HomeGenericDialogEnum.Mes_NenMixOverAbility);
                        break;
                    case AppNet.ReturnCode.DisableMixPattern:
                        title = go.homeStringList.GetString(HomeGenericDialogEnum.Title_NenMix);
                        mes = go.homeStringList.GetString(HomeGenericDialogEnum.Mes_NenMixInvalidMix);
                        break;
                    case AppNet.ReturnCode.AlreadyBoostMax:
                        title = go.homeStringList.GetString(HomeGenericDialogEnum.Title_NenMix);
                        mes = go.homeStringList.GetString(HomeGenericDialogEnum.Mes_TenMixOverBoost);
                        break;
                }

                // The dialog is opened with TransitMode.EditStrMix as its mode, and the return
                // below skips every update that follows.
                hm.OpenGenericDialog(TransitMode.EditStrMix, title, mes, Color.yellow);
                return;
            }

            // ApplyPowerUp gets the result together with hm.mixBasePrevMemberInfo, so that field
            // has to be set before this request finishes.
            go.ApplyPowerUp(resPowerUp, hm.mixBasePrevMemberInfo);

            // New counts are refreshed first, then the unit view's material cap is recomputed for
            // the current mix base. The mix page is put in phase StrMix1Start before TransitTo, so
            // EventMix is entered in that phase.
            hm.UpdateAllNewCount();
            hm.pageViewUnit.SetMaxMixMaterial(hm.editMixBaseMemberInfo);
            hm.pageEventMix.ChangePhase(PageEventMix.Phase.StrMix1Start);
            hm.TransitTo(TransitMode.EventMix);
        }
    }

    private class ConnectTypeJobChange : ConnectTypeBase
    {
        /// <summary>
        /// Only Normal, Ultimate and Degeneracy start a request, and all three send the same base
        /// unit number and material list.
        /// </summary>
        public ConnectTypeJobChange(int baseUnitNo, int[] sozaiUnitNoList, AppNet.JobType type)
        {
            switch (type)
            {
                case AppNet.JobType.Normal:
                    go.net.StartJobChange(baseUnitNo, sozaiUnitNoList);
                    break;

                case AppNet.JobType.Ultimate:
                    go.net.StartUltJobChange(baseUnitNo, sozaiUnitNoList);
                    break;

                case AppNet.JobType.Degeneracy:
                    go.net.StartDegJobChange(baseUnitNo, sozaiUnitNoList);
                    break;
            }
        }

        public override void Finished(HomeManager hm)
        {
            // All three job types share resJobChange and one result path, which ends on EventEvo
            // with the mix page in phase EvoMix1Start.
            go.ApplyJobChange(go.net.resJobChange);

            hm.UpdateAllNewCount();
            hm.pageEventMix.ChangePhase(PageEventMix.Phase.EvoMix1Start);
            hm.TransitTo(TransitMode.EventEvo);
        }
    }

    private class ConnectTypeInfoAssets : ConnectTypeBase
    {
        public ConnectTypeInfoAssets()
        {
            // The request carries the UTC value read from LocalFile.Version.
            go.net.StartInfoAssets(LocalFile.Version.GetUTC());
        }

        public override void Finished(HomeManager hm)
        {
            // Only DailyUpdate reacts here, by moving the daily update page to its next phase. In
            // any other transit mode Finished does nothing and no transition happens.
            switch (go.transitMode)
            {
                case TransitMode.DailyUpdate:
                    hm.pageDailyUpdate.NextPhase();
                    break;
            }
        }
    }

    private class ConnectTypeGacha : ConnectTypeBase
    {
        /// <summary>
        /// The gacha mode this instance was created with, the same value passed to StartGacha.
        /// </summary>
        public AppNet.GachaMode mode;

        public ConnectTypeGacha(AppNet.GachaMode mode)
        {
            this.mode = mode;
            go.net.StartGacha(mode);
        }

        public override void Finished(HomeManager hm)
        {
            switch ((AppNet.ReturnCode)go.net.resGacha.res)
            {
                case AppNet.ReturnCode.Succeess:
                    // The checker is reset so it holds only this draw. Each drawn unit is marked
                    // new when playerInfo does not yet know its uid, and this check runs before
                    // ApplyGacha changes player data.
                    HomeGachaResultIsNewChecker.Instance.Reset();
                    foreach (var u in go.net.resGacha.units)
                    {
                        HomeGachaResultIsNewChecker.Instance.Add(u.uid, !go.playerInfo.isKnownUnit(u.uid));
                    }
                    go.ApplyGacha(go.net.resGacha);
                    hm.pageEventGacha.ChangePhase(PageEventGacha.Phase.Start);
                    // During the tutorial the connect wait status is switched to Tutorial before
                    // the transition to EventGacha.
                    if (go.tutorialControler.isTutorial)
                    {
                        hm.SetConnectWaitStatus(ConnectWaitStatus.Tutorial);
                    }
                    hm.TransitTo(TransitMode.EventGacha);
                    break;
                // GachaNotTableError opens a dialog on the current transit mode. Any other code
                // matches no case, so nothing is applied and no dialog or transition follows.
                case AppNet.ReturnCode.GachaNotTableError:
                    hm.pageGenericDialog.Open(go.transitMode, go.homeStringList.GetString(HomeGachaEnum.Title_GachaNotTableError), go.homeStringList.GetString(HomeGachaEnum.Msg_GachaNotTableError), Color.yellow);
                    break;
            }
        }

        /// <summary>
        /// Chooses the dialog type shown after an internal error: Campaign when AnyCampaignFree
        /// returns true, otherwise None.
        /// </summary>
        public override TransitDialog.Type InternalError(HomeManager hm)
        {
            if (hm.go.AnyCampaignFree()) return TransitDialog.Type.Campaign;
            return TransitDialog.Type.None;
        }
    }

    private class ConnectTypeShop : ConnectTypeBase
    {
        /// <summary>
        /// Selects which branch of Finished handles the shop result.
        /// </summary>
        public AppNet.ShopType type;

        public ConnectTypeShop(AppNet.ShopType type)
        {
            this.type = type;
            go.net.StartShop(type);
        }

        public override void Finished(HomeManager hm)
        {
            // The gem balance is taken from the response only on success. The ShopType switch
            // below still runs for every result code.
            if (go.net.resShop.res == (int)AppNet.ReturnCode.Succeess)
            {
                go.playerInfo.gem = go.net.resShop.jewel;
            }

            switch (type)
            {
                // In each ShopType branch, ShopMax leads to the matching limit page. Any other
                // code is handled as a completed purchase and copies its values from resShop.
                case AppNet.ShopType.Recover:
                    switch ((AppNet.ReturnCode)go.net.resShop.res)
                    {
                        case AppNet.ReturnCode.ShopMax:
                            hm.TransitStaminaMax();
                            break;
                        default:
                            // Stamina and its last recovery time both come from the response, and
                            // the dialog returns to pageStaminaShop.backTransit, so the page after
                            // it depends on that field.
                            go.playerInfo.stamina = go.net.resShop.sta;
                            go.playerInfo.lastStaminaTime = go.net.resShop.sta_time;
                            hm.pageShopDialog.Open(hm.pageStaminaShop, go.homeStringList.GetString(HomeShopDialogEnum.Title_Ret_Stamina),
                                                    go.homeStringList.GetString(HomeShopDialogEnum.Mes_Ret_Stamina), hm.pageStaminaShop.backTransit);
                            break;
                    }
                    break;

                case AppNet.ShopType.ExtendUnitList:
                    switch ((AppNet.ReturnCode)go.net.resShop.res)
                    {
                        case AppNet.ReturnCode.ShopMax:
                            hm.TransitUnitMax(TransitMode.Shop);
                            break;
                        default:
                            {
                                // The slot count is overwritten with the server's umax before the
                                // message is built. The first placeholder gets
                                // pageUnitSlotShop.slotCount and the second the new count, so
                                // slotCount 100 and umax 105 fill them with 100 and 105.
                                go.playerInfo.memberSlotCount = go.net.resShop.umax;
                                string mes = string.Format(go.homeStringList.GetString(HomeShopDialogEnum.Mes_Ret_UnitSlot),
                                    hm.pageUnitSlotShop.slotCount, go.playerInfo.memberSlotCount);
                                hm.pageShopDialog.Open(hm.pageUnitSlotShop, go.homeStringList.GetString(HomeShopDialogEnum.Title_Ret_UnitSlot), mes,
                                                        TransitMode.Shop);
                            }
                            break;
                    }
                    break;

                case AppNet.ShopType.ExtendFriendList:
                    switch ((AppNet.ReturnCode)go.net.resShop.res)
                    {
                        case AppNet.ReturnCode.ShopMax:
                            hm.TransitFriendMax();
                            break;
                        default:
                            {
                                // The same pattern as the unit slots, using fmax and
                                // pageFriendSlotShop.slotCount, with the dialog returning to Shop.
                                go.playerInfo.friendSlotCount = go.net.resShop.fmax;
                                string mes = string.Format(go.homeStringList.GetString(HomeShopDialogEnum.Mes_Ret_FriendSlot),
                                    hm.pageFriendSlotShop.slotCount, go.playerInfo.friendSlotCount);
                                hm.pageShopDialog.Open(hm.pageFriendSlotShop, go.homeStringList.GetString(HomeShopDialogEnum.Title_Ret_FriendSlot), mes,
                                                        TransitMode.Shop);
                            }
                            break;
                    }
                    break;

                case AppNet.ShopType.recoverBattleTicket:
                    switch ((AppNet.ReturnCode)go.net.resShop.res)
                    {
                        case AppNet.ReturnCode.ShopMax:
                            hm.TransitArenaTicketMax();
                            break;
                        default:
                            // Arena tickets follow the stamina pattern: the count and last
                            // recovery time come from the response, and the dialog returns to
                            // pageArenaTicketShop.backTransit.
                            go.playerInfo.arenaTicket = go.net.resShop.bt;
                            go.playerInfo.lastArenaTicketTime = go.net.resShop.bt_time;
                            hm.pageShopDialog.Open(hm.pageArenaTicketShop, go.homeStringList.GetString(HomeShopDialogEnum.Title_Ret_ArenaTicket),
                                                    go.homeStringList.GetString(HomeShopDialogEnum.Mes_Ret_ArenaTicket), hm.pageArenaTicketShop.backTransit);
                            break;
                    }
                    break;

                case AppNet.ShopType.ExtendAuraBookList:
                    switch ((AppNet.ReturnCode)go.net.resShop.res)
                    {
                        case AppNet.ReturnCode.ShopMax:
                            hm.TransitAuraBookMax(TransitMode.Shop);
                            break;
                        default:
                            {
                                // The aura book slot count is taken from amax, then formatted
                                // after pageAuraBookSlotShop.slotCount, as with the unit slots.
                                go.playerInfo.auraBookSlotCount = go.net.resShop.amax;
                                string mes = string.Format(go.homeStringList.GetString(HomeShopDialogEnum.Mes_RetAuraBookSlot),
                                    hm.pageAuraBookSlotShop.slotCount, go.playerInfo.auraBookSlotCount);
                                hm.pageShopDialog.Open(hm.pageAuraBookSlotShop, go.homeStringList.GetString(HomeShopDialogEnum.Title_Ret_AuraBookSlot), mes,
                                                        TransitMode.Shop);
                            }
                            break;
                    }
                    // A ShopType with no case here gets only the gem update above.
                    break;
            }
        }
    }

    public class ConnectTypeBirthDayCheck : ConnectTypeBase
    {
        public ConnectTypeBirthDayCheck()
        {
            go.net.StartBirthDayCheck();
        }

        public override void Finished(HomeManager hm)
        {
            // Succeess stores the server's birth value as text and NonRegisteredBirthDay stores an
            // empty string, and both save. Any other code leaves birthDay2 as it was.
            ResBirthDayCheck res = go.net.resBirthDayCheck;

            switch ((AppNet.ReturnCode)res.res)
            {
                case AppNet.ReturnCode.Succeess:
                    go.playerInfo.birthDay2 = res.birth.ToString();
                    go.playerInfo.Save();
                    break;
                case AppNet.ReturnCode.NonRegisteredBirthDay:
                    go.playerInfo.birthDay2 = string.Empty;
                    go.playerInfo.Save();
                    break;
            }

            // The age limits are applied and ShopConfirmAge is entered for every result code, not
            // only the two handled above.
            hm.OnSetAgeLimit(res.agelimits);
            hm.TransitTo(TransitMode.ShopConfirmAge);
        }
    }

    public class ConnectTypeSetBirthDay : ConnectTypeBase
    {
        // + --- コンストラクタ --- +
        public ConnectTypeSetBirthDay(string birthDay)
        {
            // The string is sent as given. A rejected date comes back as NonValidBirthDay in
            // Finished.
            go.net.StartSetBirthDay(birthDay);
        }

        // + --- 処理完了後にコールバックされる関数 --- +
        public override void Finished(HomeManager hm)
        {
            ResSetBirth res = go.net.resSetBirth;
            switch ((AppNet.ReturnCode)res.res)
            {
                // A rejected date reopens ShopConfirmAge with an untitled message and a white
                // color, and birthDay2 stays unchanged.
                case AppNet.ReturnCode.NonValidBirthDay:
                    hm.pageGenericDialog.Open(
                        TransitMode.ShopConfirmAge,
                        string.Empty,
                        go.homeStringList.GetString(HomeGenericDialogEnum.Mes_SetBirthDay),
                        Color.white,
                        null);
                    break;
                default:
                    // Every other code stores the server's birth value and saves it.
                    go.playerInfo.birthDay2 = res.birth.ToString();
                    go.playerInfo.Save();

                    // + --- 生年月日登録しているかチェック --- +
                    DateTime registeredBirthDay;
                    // The date just saved is read back from birthDay2 and parsed, so
                    // OnFinishedSetBirthDay gets the server's stored value rather than the string
                    // that was sent.
                    InputAgeChecker.Parse(go.playerInfo.birthDay2, out registeredBirthDay);

                    hm.OnFinishedSetBirthDay(registeredBirthDay);
                    break;
            }
        }
    }

    public class ConnectTypeGetProductIdsServer : ConnectTypeBase
    {
        public ConnectTypeGetProductIdsServer()
        {
            go.net.StartGetProductIdsServer();
        }
        public override void Finished(HomeManager hm)
        {
            // Product loading takes two requests: this server request first, then
            // ConnectTypeGetProductIdsShop is started from here with ReadToBackPage.
            hm.StartConnecting(new ConnectTypeGetProductIdsShop(),
                Home.DialogFlowData.ReadToBackPage);
        }
    }

    public class ConnectTypeGetProductIdsShop : ConnectTypeBase
    {
        public ConnectTypeGetProductIdsShop()
        {
            // The shop product request is started, and go.net.resPurchaseProduct is handed to
            // PurchaseManager in the same constructor.
            go.net.StartGetProductIdsShop();
            PurchaseManager pm = PurchaseManager.instance;
            pm.SetPostProductIDs(go.net.resPurchaseProduct);
        }
        public override void Finished(HomeManager hm)
        {
            // Purchase state is reset before the button list is rebuilt.
            go.ResetPurchaseState();
            List<GoogleSkuInfo> skuList = PurchaseManager.instance.GetSkuList();

            // Three counts bound the list: products in ProductContainer, child buttons under
            // shopScroll, and server items that are buyable.
            int skuCount = PurchaseManager.ProductContainer.Count;
            int buttonCount = hm.shopScroll.childCount;
            // With no products at all, error window 50000 opens, every button is hidden, and the
            // gem shop is not entered.
            if (PurchaseManager.ProductContainer.Count < 1)
            {
                go.net.SendErrorWindow(50000);
                for (int i = 0; i < buttonCount; i++)
                {
                    GemButton subBtn = hm.shopScroll.GetChild(i).GetComponent<GemButton>();
                    subBtn.gameObject.SetActive(false);
                }
                return;
            }
            ResProduct[] products = go.net.resPurchaseProduct.items;
            // Only items whose buyable flag is nonzero are kept. dispCount is the smallest of the
            // three counts, so 8 buttons, 6 products and 5 buyable items give 5 shown buttons.
            ResProduct[] items = Array.FindAll(products, item => item.buyable != 0);
            int dispCount = Mathf.Min(Mathf.Min(buttonCount, skuCount), items.Length);

            for (int i = 0; i < dispCount; i++)
            {
                GemButton subBtn = hm.shopScroll.GetChild(i).GetComponent<GemButton>();
                subBtn.gameObject.SetActive(true);
                subBtn.setPurchaseStatus(true);
                // Buttons are matched to the filtered items by position, but their data comes from
                // ProductContainer by product ID. An ID missing there hides that button while it
                // still counts toward dispCount.
                string productId = items[i].product;
                if (PurchaseManager.ProductContainer.ContainsKey(productId))
                {
                    ResProduct item = PurchaseManager.ProductContainer[productId];
                    int price =item.price;
                    subBtn.gemInfo = new GemInfo(item.product,item.name,item.quantity,price,item.strprice,item.currencycode);
                    // An item that passed the nonzero filter with a buyable value other than 1 is
                    // shown with IsActive false.
                    subBtn.IsActive     = (item.buyable == 1);
                    // tableIndex is the item's position in the unfiltered products array.
                    // Mathf.Max turns a -1 from IndexOf into 0.
                    subBtn.tableIndex   = Mathf.Max(0, Array.IndexOf(products, items[i]));
                }
                else
                {
                    subBtn.gameObject.SetActive(false);
                }

                // ReloadBonus runs for every slot below dispCount, including one just hidden
                // above.
                subBtn.ReloadBonus();
            }

            // Buttons from dispCount to the end are hidden, so none from an earlier, longer list
            // stays visible.
            for (int i = dispCount; i < buttonCount; i++)
            {
                GemButton subBtn = hm.shopScroll.GetChild(i).GetComponent<GemButton>();
                subBtn.gameObject.SetActive(false);
            }

            PurchaseEvent(false);
            Vector4 clipRange = hm.shopScroll.parent.GetComponent<UIPanel>().clipRange;
            // The panel center is the clip rect's y plus half its height, shifted by the panel's
            // local y. Clip y 0, height 600 and local y -50 give 250.
            float panelCenterY = clipRange.y + (clipRange.w / 2.0f) + hm.shopScroll.parent.localPosition.y;

            // The scroll length is 10, plus 120 per shown button, plus 60, minus the visible
            // height. Five buttons in a 400 high panel give 10 + 600 + 60 - 400 = 270.
            hm.scrollView = new ScrollView(hm.shopScroll, panelCenterY, clipRange.w, 10 + 120 * dispCount + 60 - clipRange.w, 0f, 0f);
            // The restore starts only after the list and scroll view are built, then the gem shop
            // page is entered.
            PurchaseManager.instance.startRestore();
            hm.TransitTo(TransitMode.GemShop);
        }
    }

    public class ConnectTypeSendPurchaseOrder : ConnectTypeBase
    {
        public ConnectTypeSendPurchaseOrder(SendPurchaseProduct _Value)
        {
            // PurchaseEvent(false) is called before the receipt request is sent.
            PurchaseEvent(false);
            go.net.StartPurchaseProduct(_Value);
        }
        public override void Finished(HomeManager hm)
        {
            // A null HomeManager returns before any player data changes.
            if(hm == null)
            {
                return;
            }
            hm.isEvent = false;
            // The mail count and jewel bonus are applied from the receipt response whatever its
            // result code.
            go.playerInfo.numNewMails = go.net.resResProductReceipt.num;
            go.ApplyJewelBonusInfo(go.net.resResProductReceipt.add);

            // Only when purchaseParam is set and the server reports success is the gem balance
            // saved, the tracking proxy sent, and the purchased product consumed, in that order.
            if (PurchaseManager.instance.purchaseParam != null && go.net.resResProductReceipt.res == (int)AppNet.ReturnCode.Succeess)
            {
                go.playerInfo.gem = go.net.resResProductReceipt.jewel;
                go.playerInfo.Save();
                PurchaseManager.instance.SendPartyTrackProxy();

                string consumeProductId = PurchaseManager.instance.purchaseParam.ProductId;
                GoogleIAB.consumeProduct(consumeProductId);
            }
            else
            {
                // In every other case error window 50003 opens and PurchaseManager data is reset,
                // with no consume call.
                go.net.SendErrorWindow(50003);
                if (PurchaseManager.instance != null)
                {
                    PurchaseManager.instance.resetData();
                }
            }
        }
    }

    private class ConnectTypePurchaseLANDALIN : ConnectTypeBase
    {
        public ConnectTypePurchaseLANDALIN(string productId)
        {
            go.net.StartPurchaseLANDALIN(productId);
        }
        public override void Finished(HomeManager hm)
        {
            ResBase res = go.net.resPurchaseLANDALIN;
            // res.res is compared as a raw int. Success starts the store purchase, 50005 is passed
            // to the error window unchanged, and every other code becomes 50000.
            switch (res.res)
            {
                case (int)AppNet.ReturnCode.Succeess:
                    PurchaseManager.instance.storePurchaseStart();
                    break;
                case 50005:
                    go.net.SendErrorWindow(50005);
                    break;
                default:
                    go.net.SendErrorWindow(50000);
                    break;

            }
        }
    }


    private class ConnectTypeInfoBiscuitGemShop : ConnectTypeBase
    {
        public ConnectTypeInfoBiscuitGemShop()
        {
            go.net.StartInfoBiscuitShop();
        }
        public override void Finished(HomeManager hm)
        {
            var res = go.net.resInfoBiscuitShop;

            // ApplyInfoBiscuitGemShop fills dataBiscuitGemShop, so the count below reads this
            // response's data. With at least one controller entry the shop opens, otherwise
            // TransitPrepareBiscuitGemShop gets res.str.
            hm.ApplyInfoBiscuitGemShop(res);

            if (hm.dataBiscuitGemShop.controller.Count() > 0)
            {
                hm.TransitTo(TransitMode.BiscuitGemShop);
            }
            else
            {
                hm.TransitPrepareBiscuitGemShop(res.str);
            }
        }
    }
    private class ConnectTypeTradeBiscuitGemShop : ConnectTypeBase
    {
        public ConnectTypeTradeBiscuitGemShop(int no, int num)
        {
            go.net.StartTradeBiscuitShop(no, num);
        }
        public override void Finished(HomeManager hm)
        {
            var res = go.net.resTradeBiscuitShop;
            // Five codes lead to the friend point max page or to a dialog back to Shop. default is
            // stacked on Succeess, so any unlisted code runs the success path.
            switch ((AppNet.ReturnCode)res.res)
            {
                case AppNet.ReturnCode.MaxFp:
                    hm.TransitFriendPointMax();
                    break;
                case AppNet.ReturnCode.MaxUnits:
                    hm.pageGenericDialog.Open(TransitMode.Shop, go.homeStringList.GetString(HomeGenericDialogEnum.Title_UnitMax),
                                                    go.homeStringList.GetString(HomeGenericDialogEnum.Mes_UnitMax), new Color(1f, 1f, 1f));
                    break;
                case AppNet.ReturnCode.ExpireTerm:
                    hm.pageGenericDialog.Open(TransitMode.Shop, go.homeStringList.GetString(HomeGenericDialogEnum.Title_ExpireTerm),
                                                    go.homeStringList.GetString(HomeGenericDialogEnum.Mes_ExpireTerm), new Color(1f, 1f, 1f));
                    break;

                case AppNet.ReturnCode.NotEnoughGem:
                    hm.pageGenericDialog.Open(TransitMode.Shop, go.homeStringList.GetString(HomeGenericDialogEnum.Title_NotEnoughGem),
                        go.homeStringList.GetString(HomeGenericDialogEnum.Mes_NotEnoughGem), new Color(1f, 1f, 1f));
                    break;

                case AppNet.ReturnCode.OverTrade:
                    hm.pageGenericDialog.Open(TransitMode.Shop, go.homeStringList.GetString(HomeGenericDialogEnum.Title_OverTrade),
                                                    go.homeStringList.GetString(HomeGenericDialogEnum.Mes_OverTrade), new Color(1f, 1f, 1f));
                    break;

                default:
                case AppNet.ReturnCode.Succeess:

                    // The trade is applied and new counts refreshed before the message is built
                    // from setNumPanel.TradeString. The result dialog then returns to
                    // BiscuitGemShop.
                    go.ApplyTradeBiscuitGemShop(res);
                    hm.UpdateAllNewCount();

                    {
                        string mes = string.Format(go.homeStringList.GetString(HomeShopDialogEnum.Mes_Ret_BiscuitShop),
                            hm.dataBiscuitGemShop.setNumPanel.TradeString);
                        hm.pageShopDialog.Open(hm.pageBiscuitGemShop, go.homeStringList.GetString(HomeShopDialogEnum.Title_Ret_BiscuitShop), mes,
                                                TransitMode.BiscuitGemShop);
                    }

                    break;
            }
        }
    }

    public class ConnectTypeSaveDeck : ConnectTypeBase
    {
        /// <summary>
        /// When true, a successful save goes on to start a dungeon.
        /// </summary>
        private bool isDungeonSelect;

        public ConnectTypeSaveDeck(bool isDungeonSelect = false)
        {
            this.isDungeonSelect = isDungeonSelect;

            // Each deck's array is collected in playerInfo.deck order and sent with teamIndex.
            var deckList = new List<int[]>();
            foreach (var d in go.playerInfo.deck)
            {
                deckList.Add(d.deck);
            }
            go.net.StartSaveDeck(go.playerInfo.teamIndex, deckList.ToArray());
        }

        public override void Finished(HomeManager hm)
        {
            // DeckNoneLeader and DeckCostError open a dialog on the current transit mode and
            // return before ResetConnectWaitStatus and StoreDeck run.
            var res = (AppNet.ReturnCode)go.net.resSaveDeck.res;
            switch (res)
            {
                case AppNet.ReturnCode.DeckNoneLeader:
                    hm.OpenGenericDialog(go.transitMode, go.homeStringList.GetString(HomeGenericDialogEnum.Title_DeckLeaderNone),
                                                go.homeStringList.GetString(HomeGenericDialogEnum.Mes_DeckLeaderNone), Color.yellow);
                    return;
                case AppNet.ReturnCode.DeckCostError:
                    {
                        // The total deck cost is rechecked on the current edit deck controller
                        // before the cost dialog opens.
                        hm.CurrentEditDeckCtrl.CheckTotalDeckCost();
                        // + --- 編成オーバー対強い --- +
                        hm.OpenGenericDialog(go.transitMode, go.homeStringList.GetString(HomeGenericDialogEnum.Title_DeckCostOver),
                            go.homeStringList.GetString(HomeGenericDialogEnum.Mes_DeckCostOver), Color.yellow);
                        return;
                    }
            default:

                // Any other code counts as saved: the SaveDeck wait status is cleared, the deck is
                // stored, and player info is saved.
                hm.ResetConnectWaitStatus(ConnectWaitStatus.SaveDeck);
                hm.StoreDeck();
                go.playerInfo.Save();

                if (isDungeonSelect)
                {
                    // Without a retry token a new token is created with argument 0. With one, the
                    // dungeon is entered through the sneak request. Hunter missions use the HxM
                    // variant in both cases.
                    if (string.IsNullOrEmpty(go.retryToken))
                    {
                        if (go.playerInfo.isHunterMission)
                        {
                            hm.StartConnecting(new ConnectTypeHxMCreateToken(0), Home.DialogFlowData.WriteToBackHome);
                        }
                        else
                        {
                            hm.StartConnecting(new ConnectTypeCreateToken(0), Home.DialogFlowData.WriteToBackHome);
                        }
                    }
                    else
                    {
                        if (go.playerInfo.isHunterMission)
                        {
                            hm.StartConnecting(new ConnectTypeHxMDungeonSneak(), Home.DialogFlowData.ReadToBackPage);
                        }
                        else
                        {
                            hm.StartConnecting(new ConnectTypeDungeonSneak(), Home.DialogFlowData.ReadToBackPage);
                        }
                    }
                }

                break;
            }
        }
    }

    public class ConnectTypeSaveArenaDeck : ConnectTypeBase
    {
        private bool isDungeonSelect;

        public ConnectTypeSaveArenaDeck(bool isDungeonSelect = false)
        {
            // Same flow as the deck save, but over arenaDeck and arenaTeamIndex. A successful save
            // with isDungeonSelect starts an arena battle instead of a dungeon.
            this.isDungeonSelect = isDungeonSelect;

            var deckList = new List<int[]>();
            foreach (var d in go.playerInfo.arenaDeck)
            {
                deckList.Add(d.deck);
            }
            go.net.StartSaveArenaDeck(go.playerInfo.arenaTeamIndex, deckList.ToArray());
        }

        public override void Finished(HomeManager hm)
        {
            var res = (AppNet.ReturnCode)go.net.resSaveDeck.res;
            switch (res)
            {
                case AppNet.ReturnCode.DeckNoneLeader:
                    hm.OpenGenericDialog(go.transitMode, go.homeStringList.GetString(HomeGenericDialogEnum.Title_DeckLeaderNone),
                                                go.homeStringList.GetString(HomeGenericDialogEnum.Mes_DeckLeaderNone), Color.yellow);
                    return;
                case AppNet.ReturnCode.DeckCostError:
                    {
                        hm.CurrentEditDeckCtrl.CheckTotalDeckCost();
                        // + --- 編成オーバー対強い --- +
                        hm.OpenGenericDialog(go.transitMode, go.homeStringList.GetString(HomeGenericDialogEnum.Title_DeckCostOver),
                            go.homeStringList.GetString(HomeGenericDialogEnum.Mes_DeckCostOver), Color.yellow);
                        return;
                    }
            default:

                hm.ResetConnectWaitStatus(ConnectWaitStatus.SaveDeck);
                hm.StoreDeck();
                go.playerInfo.Save();

                if (isDungeonSelect)
                {
                    // The opponent is looked up by arenaSelectedOpponent, and its ouid is sent
                    // with arenaId to either the exhibition start or the battle start, chosen by
                    // IsArenaExhibition.
                    var op = go.arenaOpponents[go.arenaSelectedOpponent];
                    if (go.IsArenaExhibition())
                    {
                        hm.StartConnecting(new ConnectTypeArenaStartExhibition(go.arenaId, op.ouid), Home.DialogFlowData.ReadToBackPage);
                    }
                    else
                    {
                        hm.StartConnecting(new ConnectTypeArenaStartBattle(go.arenaId, op.ouid), Home.DialogFlowData.ReadToBackPage);
                    }
                }

                break;
            }
        }
    }

    public class ConnectTypeSaveAuraBook : ConnectTypeBase
    {
        /// <summary>
        /// Aura book ID. Values at or below 20000 mean eject, so the default argument of 20000
        /// ejects.
        /// </summary>
        int bid;

        public ConnectTypeSaveAuraBook(int bid = 20000)
        {
            this.bid = bid;
            // The same IsEject test picks both the request here and the local update in Finished.
            // bid is set only in the constructor, so the two choices match.
            if (IsEject())
            {
                go.net.EjectSaveAuraDeck();
            }
            else
            {
                go.net.StartSaveAuraBook(this.bid);
            }
        }
        public override void Finished(HomeManager hm)
        {
            if (IsEject())
            {
                go.playerInfo.EjectAuraBook();
            }
            else
            {
                go.playerInfo.SetAuraBook(bid);
            }
            go.playerInfo.Save();
            // After saving, the page returns to pageViewAuraBook.backTransit, whether the book was
            // set or ejected.
            hm.TransitTo(hm.pageViewAuraBook.backTransit);

        }
        bool IsEject()
        {
            return bid <= 20000;
        }
    }

    private class ConnectTypeSearchId : ConnectTypeBase
    {
        public int searchUserId;

        public ConnectTypeSearchId(int searchUserId)
        {
            this.searchUserId = searchUserId;
            go.net.StartSearchId(searchUserId);
        }

        public override void Finished(HomeManager hm)
        {
            // friendInfo is replaced on every search, so a failed search leaves an empty
            // FriendInfo in hm.
            hm.friendInfo = new FriendInfo();
            var res = go.net.resSearchId;
            bool findValue = res.res == (int)AppNet.ReturnCode.Succeess;
            if (findValue)
            {
                hm.friendInfo.userId = res.uid;
                hm.friendInfo.name = res.name;
                hm.friendInfo.rank = res.rank;
                hm.friendInfo.unitId = res.unit;
                hm.friendInfo.level = res.ulv;
                hm.friendInfo.skillLevel = res.uslv;
                hm.friendInfo.abilityLevel = res.ablv;
                hm.friendInfo.lpt = res.lpt;
                hm.friendInfo.bst = res.bst;
                hm.friendInfo.friendCount = res.fnum;
                hm.friendInfo.maxFriendCount = res.fmax;
                hm.friendInfo.lastPlayTime = res.acctime;
                hm.friendInfo.isProposing = false;
                // The confirm page is set to Propose, with FriendSearchId as the mode its later
                // dialogs return to.
                hm.pageFriendConfirm.type = Home.PageFriendConfirm.Type.Propose;
                hm.pageFriendConfirm.proposeTransitMode = TransitMode.FriendSearchId;
                hm.TransitTo(TransitMode.FriendConfirm);
            }
            else
            {
                // A failed search shows the searched ID, formatted by PlayerInfo.ToUserId, as the
                // message.
                hm.pageGenericDialog.Open(go.transitMode, go.homeStringList.GetString(HomeGenericDialogEnum.Title_InvalidSearchId),
                    PlayerInfo.ToUserId(searchUserId), Color.yellow);
            }
        }
    }

    private class ConnectTypeFriendRequest : ConnectTypeBase
    {
        public ConnectTypeFriendRequest(int fid)
        {
            // + --- FriendApi.Request は申請 --- +
            go.net.StartFriend(AppNet.FriendApi.Request, fid);
        }

        public override void Finished(HomeManager hm)
        {
            var res = go.net.resFriend;

            // The three codes for full or duplicate requests show a warning on proposeTransitMode.
            // Any other code is handled as a sent request.
            switch ((AppNet.ReturnCode)res.res)
            {
                case AppNet.ReturnCode.FriendFull:
                    hm.pageGenericDialog.Open(hm.pageFriendConfirm.proposeTransitMode, go.homeStringList.GetString(HomeGenericDialogEnum.Title_FullFriend),
                                                       go.homeStringList.GetString(HomeGenericDialogEnum.Mes_FullFriend), Color.yellow);
                    break;
                case AppNet.ReturnCode.FriendAlreadyRequest:
                    hm.pageGenericDialog.Open(hm.pageFriendConfirm.proposeTransitMode, go.homeStringList.GetString(HomeGenericDialogEnum.Title_FriendAlreadySend),
                                                       go.homeStringList.GetString(HomeGenericDialogEnum.Mes_FriendAlreadySend), Color.yellow);
                    break;
                case AppNet.ReturnCode.FriendMyListFull:
                    hm.pageGenericDialog.Open(hm.pageFriendConfirm.proposeTransitMode, go.homeStringList.GetString(HomeGenericDialogEnum.Title_MaxFriendList),
                                                       go.homeStringList.GetString(HomeGenericDialogEnum.Mes_MaxFriendList), Color.yellow);
                    break;
                default:
                    // The search field and its button are reset before the green success dialog
                    // opens. The HxR clear count from the response is then saved.
                    hm.dataFriendSearchId.searchIdInput.text = string.Empty;
                    hm.dataFriendSearchId.searchIdButton.SetEnable(false);
                    hm.pageGenericDialog.Open(hm.pageFriendConfirm.proposeTransitMode, string.Empty,
                        go.homeStringList.GetString(HomeGenericDialogEnum.Mes_Friend_Propose), new Color(0.0f, 0.7f, 0.0f));

                    // + --- ヘレナミッション対応 --- +
                    go.playerInfo.numHxRClearSubjects = res.hxr_clear_subj;
                    go.playerInfo.Save();
                    break;
            }
        }
    }

    private class ConnectTypeFriendRequestGetList : ConnectTypeBase
    {
        public ConnectTypeFriendRequestGetList()
        {
            // The request takes go.IsFriendApi as its flag.
            go.net.StartRequestGetList(go.IsFriendApi);
        }
        public override void Finished(HomeManager hm)
        {
            // 申請中リストを反映して、申請一覧を開く
            go.ApplyFriendRequestGetList(go.net.resFriendRequestGetList);
            // Type is set to Request before the transition, so the list page opens on pending
            // requests.
            hm.pageFriendList.type = Home.PageFriendList.Type.Request;
            hm.TransitTo(TransitMode.FriendList);
        }
    }

    private class ConnectTypeFriendRequestCancel : ConnectTypeBase
    {
        public ConnectTypeFriendRequestCancel(int fid)
        {
            // + --- 各フレンド申請処理で一緒にしようと思ったが、フレンドがAPIが個別なため分けることに --- +
            go.net.StartRequestCancel(fid, go.IsFriendApi);
        }
        public override void Finished(HomeManager hm)
        {
            // + --- リクエストのフレンドリストから取り除く --- +
            if (go.IsFriendApi)
            {
                go.requestFriendsList.Remove(hm.friendInfo);
                hm.pageGenericDialog.Open(TransitMode.FriendList, go.homeStringList.GetString(HomeGenericDialogEnum.Title_Friend_RequestCancel),
                                           go.homeStringList.GetString(HomeGenericDialogEnum.Mes_Friend_RequestCancel), Color.white);
            }
            else
            {
                go.requestFriendsList.Remove(hm.friendInfo);
                hm.pageGenericDialog.Open(TransitMode.FriendList, go.homeStringList.GetString(HomeGenericDialogEnum.Title_Friend_RequestCancel),
                                                               go.homeStringList.GetString(HomeGenericDialogEnum.Mes_Friend_RequestCancel), Color.white);
            }
        }
    }

    private partial class ConnectTypeFriendRejectAll : ConnectTypeBase
    {
        /// <summary>
        /// Starts the reject-all request with go.IsFriendApi as its flag.
        /// </summary>
        public ConnectTypeFriendRejectAll()
        {
            go.net.StartRejectAll(go.IsFriendApi);
        }
    }
}
