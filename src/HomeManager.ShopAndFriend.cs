/*
 * Routes Home-screen button events for the shop, mail and friend screens to page transitions,
 * shared dialogs and server requests. Most handlers do one of three things: call TransitTo with a
 * TransitMode, open a shared dialog (pageGenericDialog, pageGenericConfirmDialog, pageShopDialog,
 * pageFriendDialog) with a back mode and an OK action, or start a ConnectType request through
 * StartConnecting. Shop entries check a cap, and shop OK buttons check the gem count, before going
 * on; otherwise they show an informational dialog. The no-gem dialog chains through
 * OnPressShopDialogOk into the birthday check. Sort and filter panels share sortPanel and toggle
 * isEvent, dialogCollider and isTabEnabled together. Long-press handlers store longPressCallBack
 * and set isLongPressStart, and some click handlers act only while that flag is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using CYSAREX;
using Home;


public partial class HomeManager : Singleton<HomeManager>
{
	#region Page Dialog Warning
	/// <summary>
	/// Handles OK on the warning page by its type. Sell and StrMix ask for a second confirmation
	/// only when pageWarning.IsExistAbility is true; EvoMix, RenMix, HatsuMix and TenMix always
	/// open the confirmation dialog. Each dialog is opened with TransitMode.Warning as its back
	/// mode, so cancelling returns to the warning page.
	/// </summary>
	void OnPressWarningOk ()
	{
		switch (pageWarning.type)
		{
		case HomeManager.PageWarning.Type.Sell:
			if (pageWarning.IsExistAbility)
			{
				// The Sell OK action starts nothing itself; it only stores ConfirmSell as the
				// dialog's backTransitMode, matching the direct TransitTo in the else branch.
				Action okAction = delegate
				{
					// OKボタンが押された時の遷移先
					pageGenericConfirmDialog.backTransitMode = TransitMode.ConfirmSell;
				};
				pageGenericConfirmDialog.Open(
					pageWarning,
					okAction,
					TransitMode.Warning,
					go.homeStringList.GetString(HomeWarningEnum.Title_SellConfirm),
					go.homeStringList.GetString(HomeWarningEnum.Mes_SellConfirm),
					Color.white);
			}
			else
			{
				// No ability is involved, so the sell confirmation screen is reached without the
				// extra dialog.
				TransitTo(TransitMode.ConfirmSell);
			}
			break;
		case HomeManager.PageWarning.Type.StrMix:
			if (pageWarning.IsExistAbility)
			{
				// Unlike Sell, this action also starts the power-up immediately after setting
				// backTransitMode to GenericConfirmDialog.
				Action okAction = delegate
				{
					// OKボタンが押された時の遷移先
					pageGenericConfirmDialog.backTransitMode = TransitMode.GenericConfirmDialog;
					StartPowerUp();
				};

				pageGenericConfirmDialog.Open(
					pageWarning,
					okAction,
					TransitMode.Warning, 
					go.homeStringList.GetString(HomeWarningEnum.Title_StrMixConfirm),
					go.homeStringList.GetString(HomeWarningEnum.Mes_StrMixConfirm), 
					Color.white);
			}
			else
			{
				StartPowerUp();
			}
			break;
		// EvoMix is the only type whose confirmation runs StartJobChange instead of StartPowerUp,
		// and it ignores IsExistAbility.
		case HomeManager.PageWarning.Type.EvoMix:
		{
			Action okAction = delegate
			{
				// OKボタンが押された時の遷移先
				pageGenericConfirmDialog.backTransitMode = TransitMode.GenericConfirmDialog;
				StartJobChange();
			};
			pageGenericConfirmDialog.Open(
				pageWarning,
				okAction,
				TransitMode.Warning,
				go.homeStringList.GetString(HomeWarningEnum.Title_DegConfirm),
				go.homeStringList.GetString(HomeWarningEnum.Mes_DegConfirm),
				Color.white);
		}
		break;
		// RenMix, HatsuMix and TenMix share the StrMix action (StartPowerUp) and differ only in
		// the title and message keys they show.
		case HomeManager.PageWarning.Type.RenMix:
		{
			Action okAction = delegate
			{
				// OKボタンが押された時の遷移先
				pageGenericConfirmDialog.backTransitMode = TransitMode.GenericConfirmDialog;
				StartPowerUp();
			};

			pageGenericConfirmDialog.Open(
				pageWarning,
				okAction,
				TransitMode.Warning, 
				go.homeStringList.GetString(HomeWarningEnum.Title_RenConfirm),
				go.homeStringList.GetString(HomeWarningEnum.Mes_RenConfirm), 
				Color.white);
		}
		break;
		case HomeManager.PageWarning.Type.HatsuMix:
		{
			Action okAction = delegate
			{
				// OKボタンが押された時の遷移先
				pageGenericConfirmDialog.backTransitMode = TransitMode.GenericConfirmDialog;
				StartPowerUp();
			};

			pageGenericConfirmDialog.Open(
				pageWarning,
				okAction,
				TransitMode.Warning, 
				go.homeStringList.GetString(HomeWarningEnum.Title_HatsuConfirm),
				go.homeStringList.GetString(HomeWarningEnum.Mes_HatsuConfirm), 
				Color.white);
		}
		break;
		case HomeManager.PageWarning.Type.TenMix:
		{
			Action okAction = delegate
			{
				// OKボタンが押された時の遷移先
				pageGenericConfirmDialog.backTransitMode = TransitMode.GenericConfirmDialog;
				StartPowerUp();
			};

			pageGenericConfirmDialog.Open(
				pageWarning,
				okAction,
				TransitMode.Warning, 
				go.homeStringList.GetString(HomeWarningEnum.Title_TenConfirm),
				go.homeStringList.GetString(HomeWarningEnum.Mes_TenConfirm), 
				Color.white);
		}
		break;
		}
	}

	/// <summary>
	/// Cancel sends each warning type back to the edit screen it came from: Sell to ViewUnit, the
	/// four StrMix-family types to EditStrMix, and EvoMix to EditEvoMix. Any other type leaves the
	/// screen unchanged.
	/// </summary>
	void OnPressWarningCancel ()
	{
		switch (pageWarning.type)
		{
		case HomeManager.PageWarning.Type.Sell:
			TransitTo(TransitMode.ViewUnit);
			break;
		case HomeManager.PageWarning.Type.StrMix:
		case HomeManager.PageWarning.Type.RenMix:
		case HomeManager.PageWarning.Type.HatsuMix:
		case HomeManager.PageWarning.Type.TenMix:
			TransitTo(TransitMode.EditStrMix);
			break;
		case HomeManager.PageWarning.Type.EvoMix:
			TransitTo(TransitMode.EditEvoMix);
			break;
		}
	}
	
	#endregion

	/// <summary>
	/// Entering the gem shop always goes through a birthday-check request first; the no-gem dialog
	/// also reaches this via the ShopConfirmAge case below.
	/// </summary>
	void OnPressGemShop ()
	{
	   StartConnecting(new ConnectTypeBirthDayCheck(), DialogFlowData.ReadToBackPage);
	}

	/// <summary>
	/// 体力ショップ遷移.
	/// </summary>
	void OnPressStaminaShop()
	{
	    // At full stamina the shop page is never opened; a notice dialog that returns to Shop is
	    // shown instead.
	    if (go.playerInfo.IsMaxStamina())
	    {
	        TransitStaminaMax();
	    }
	    else
	    {
	        TransitTo(TransitMode.StaminaShop);
        }
	}

    /// <summary>
    /// 体力最大時の遷移.
    /// </summary>
    void TransitStaminaMax()
    {
        pageGenericDialog.Open(TransitMode.Shop, go.homeStringList.GetString(HomeGenericDialogEnum.Title_MaxStamina), go.homeStringList.GetString(HomeGenericDialogEnum.Mes_MaxStamina), new Color(1f, 1f, 1f), null);
    }

    /// <summary>
    /// ユニット所持数ショップ遷移.
    /// </summary>
    void OnPressUnitSlotShop()
    {
        // Passes Shop explicitly; other callers can pass a different back mode so the cap notice
        // returns to their own screen.
        OpenUnitSlotShop(TransitMode.Shop);
    }

    /// <summary>
    /// ユニット所持数最大時の遷移.
    /// 所持上限到達時専用。
    /// </summary>
    /// <param name="backMode"></param>
    void OpenUnitSlotShop(TransitMode backMode = TransitMode.Shop)
    {
        // backMode is used only on the cap path; the normal path always transits to UnitSlotShop
        // regardless of it.
        if (go.IsMaxUnitSlots())
        {
            TransitUnitMax(backMode);
        }
        else
        {
            TransitTo(TransitMode.UnitSlotShop);
        }
    }

    /// <summary>
    /// ユニット所持数最大時の遷移.
    /// </summary>
    void TransitUnitMax(TransitMode backMode)
    {
        pageGenericDialog.Open(backMode, go.homeStringList.GetString(HomeGenericDialogEnum.Title_MaxUnitSlot), go.homeStringList.GetString(HomeGenericDialogEnum.Mes_MaxUnitSlot), new Color(1f, 1f, 1f), null);
    }

    /// <summary>
    /// フレンド所持数最大時の遷移.
    /// </summary>
    void OnPressFriendSlotShop()
    {
        // Same cap-then-shop pattern as the unit slots, but the cap notice always returns to Shop.
        if (go.IsMaxFriendSlots())
        {
            TransitFriendMax();
        }
        else
        {
            TransitTo(TransitMode.FriendSlotShop);
        }
    }

    /// <summary>
    /// フレンド所持数最大時の遷移.
    /// </summary>
    void TransitFriendMax()
    {
        pageGenericDialog.Open(TransitMode.Shop, go.homeStringList.GetString(HomeGenericDialogEnum.Title_MaxFriendSlot), go.homeStringList.GetString(HomeGenericDialogEnum.Mes_MaxFriendSlot), new Color(1f, 1f, 1f), null);
    }

    /// <summary>
    /// アウラ所持数ショップ遷移.
    /// </summary>
    void OnPressAuraBookSlotShop ()
	{
		OpenAuraBookSlotShop(TransitMode.Shop);
	}
	
	/// <summary>
    /// アウラ所持数最大時の遷移.
    /// 所持上限到達時専用。
    /// </summary>
    /// <param name="backMode"></param>
    void OpenAuraBookSlotShop(TransitMode backMode = TransitMode.Shop)
    {
        // Mirrors OpenUnitSlotShop: at the aura book cap the notice returns to backMode, otherwise
        // the slot shop opens.
        if (go.IsMaxAuraBookSlots())
        {
            TransitAuraBookMax(backMode);
        }
        else
        {
            TransitTo(TransitMode.AuraBookSlotShop);
        }
    }

    /// <summary>
    /// アウラ所持数最大時の遷移.
    /// </summary>
    void TransitAuraBookMax(TransitMode backMode)
    {
        pageGenericDialog.Open(backMode, go.homeStringList.GetString(HomeGenericDialogEnum.Title_AuraBookMax), go.homeStringList.GetString(HomeGenericDialogEnum.Mes_AuraBookMax), new Color(1f, 1f, 1f), null);
    }

    /// <summary>
    /// バトルチケットショップ遷移.
    /// </summary>
    void OnPressArenaTicketShop()
	{
        // At the ticket cap the notice dialog returns to Shop instead of opening the ticket shop.
        if (go.IsMaxArenaTicket())
        {
            TransitArenaTicketMax();
        }
        else
        {
            TransitTo(TransitMode.ArenaTicketShop);
        }
	}

    /// <summary>
    /// バトルチケット最大時の遷移.
    /// </summary>
    void TransitArenaTicketMax()
    {
        pageGenericDialog.Open(TransitMode.Shop, go.homeStringList.GetString(HomeGenericDialogEnum.Title_MaxArenaTicket), go.homeStringList.GetString(HomeGenericDialogEnum.Mes_MaxArenaTicket), new Color(1f, 1f, 1f), null);
    }

    /// <summary>
    /// フレンドポイント交換所ショップ遷移.
    /// </summary>
    void OnPressBiscuitGemShop()
	{
        // The exchange shop is entered only through a server request; the page is not opened
        // directly here.
        StartConnecting(new ConnectTypeInfoBiscuitGemShop(), DialogFlowData.ReadToBackPage);
    }

    /// <summary>
    /// フレンドポイント交換所遷移不可時のダイアログ表示.
    /// </summary>
    /// <param name="warning"></param>
    void TransitPrepareBiscuitGemShop(string warning)
    {
        // The warning text fills the format placeholder; null and empty both become an empty
        // string, so the message shows with nothing inserted.
        string message = string.Format(go.homeStringList.GetString(HomeGenericDialogEnum.Mes_PrepareBiscuitShop), !string.IsNullOrEmpty(warning) ? warning : string.Empty);
        pageGenericDialog.Open(TransitMode.Shop, go.homeStringList.GetString(HomeGenericDialogEnum.Title_PrepareBiscuitShop), message, new Color(1f, 1f, 1f), null);
    }

    /// <summary>
    /// フレンドポイント最大時の遷移.
    /// </summary>
    void TransitFriendPointMax()
    {
        // Unlike the other cap notices, this one returns to BiscuitGemShop rather than Shop.
        pageGenericDialog.Open(TransitMode.BiscuitGemShop, go.homeStringList.GetString(HomeGenericDialogEnum.Title_FpMax), go.homeStringList.GetString(HomeGenericDialogEnum.Mes_FpMax), new Color(1f, 1f, 1f), null);
    }

    /// <summary>
    /// 購入確認ダイアログが今開いている画面から遷移しているかどうか.
    /// </summary>
    /// <param name="compare"></param>
    /// <returns>boolean.</returns>
    public bool CheckParentPageShopDialog(PageBase compare)
    {
        // Compares by reference, so it is true only when the dialog was opened with this exact
        // page instance as its parent.
        return pageShopDialog.parentPage == compare;
    }

    /// <summary>
    /// Opens the "no gems" shop dialog. Its OK target is ShopConfirmAge, which OnPressShopDialogOk
    /// turns into OnPressGemShop, the birthday-check request. Its back target is backTransit, so
    /// cancelling returns to the caller's page (Shop by default).
    /// </summary>
    void ToShopNoJewel(PageBase parentPage, TransitMode backTransit = TransitMode.Shop)
	{
		pageShopDialog.Open(parentPage, go.homeStringList.GetString(HomeShopDialogEnum.Title_No_Jewel), 
		                    go.homeStringList.GetString(HomeShopDialogEnum.Mes_No_Jewel), 
		                    TransitMode.ShopConfirmAge, 
		                    backTransit, 
		                    go.homeStringList.GetString(HomeShopDialogEnum.Button_ToShop));
	}

    /// <summary>
    /// Public entry to the private ToShopNoJewel; here the caller must name the back mode.
    /// </summary>
    public void TreasureToShopNoJewel(PageBase parentPage, TransitMode backTransit)
    {
        ToShopNoJewel(parentPage, backTransit);
    }

	void OnPressShopDialogOk ()
	{
		// While the jewel bonus dialog is alive, OK presses on the shop dialog are ignored so the
		// two dialogs cannot both act.
		if (shopDialogJewelBonusDialog.isAlive)
		{
			return;
		}

		// Dispatches on the OK target the dialog was opened with. ShopConfirmAge leads to the
		// birthday check; GemShop leads to the product-id request, shown after the bonus dialog
		// when a bonus applies. Any other mode is passed straight to TransitTo.
		switch (pageShopDialog.okTransitMode)
		{
		case TransitMode.ShopConfirmAge:
			OnPressGemShop();
			break;

		case TransitMode.GemShop:
			bool isJewelBonus = go.IsJewelBonus;
			if (isJewelBonus)
			{
				// Only shows the bonus dialog; the product-id request is started later by
				// OnPressJewelBonusDialogOk.
				shopDialogJewelBonusDialog.isOn = true;
			}
			else
			{
				StartConnecting(new ConnectTypeGetProductIdsServer(), DialogFlowData.ReadToBackPage);
			}
			break;

		default:
			TransitTo(pageShopDialog.okTransitMode);
			break;
		}
	}

	void OnPressShopDialogBack ()
	{
		// Back always uses the back mode stored when the dialog was opened, e.g. StaminaShop when
		// reached from the stamina page.
		TransitTo(pageShopDialog.backTransitMode);
	}
	
	void OnPressJewelBonusDialogOk ()
	{
		// Hides the bonus dialog before requesting product ids, which also clears the isAlive
		// guard in OnPressShopDialogOk.
		shopDialogJewelBonusDialog.isOn = false;
		StartConnecting(new ConnectTypeGetProductIdsServer(), DialogFlowData.ReadToBackPage);
	}

	/// <summary>
	/// Forwards the birthday chosen in the date input to the age-confirmation page.
	/// </summary>
	public void OnFinishedSetBirthDay (DateTime birthDay)
	{
		pageShopConfirmAge.OnFinishBirthCheck(birthDay);
	}

	/// <summary>
	/// Passes the jagged age-limit table unchanged to the age-confirmation page.
	/// </summary>
	public void OnSetAgeLimit (int[][] limits)
	{
		pageShopConfirmAge.SetAgeLimit(limits);
	}

	void OnPressInputOk ()
	{
		pageShopConfirmAge.OnPressInputAgeCheck();
	}

	/// <summary>
	/// Ignored while a request is in flight. The phase decides where the terms view returns:
	/// GemShop when opened during the Shop phase, ViewText in every other phase.
	/// </summary>
	void OnPressOpenPolicy ()
	{
		if (isConnecting)
		{
			return;
		}

		TransitMode mode = TransitMode.ViewText;
		switch (go.net.phase)
		{
		case AppNet.Phase.Shop:
			mode = TransitMode.GemShop;
			break;

		default:
			mode = TransitMode.ViewText;
			break;
		}
		
		StartConnecting(new ConnectTypeEula(AppNet.Phase.Eula, mode), DialogFlowData.ReadToBackPage);
	}

	/// <summary>
	/// Accepting the terms requests product ids, the same request the GemShop OK path makes.
	/// </summary>
	void OnPressConsentOK ()
	{
		StartConnecting(new ConnectTypeGetProductIdsServer(), DialogFlowData.ReadToBackPage);
	}

	void OnPressConsentCancel ()
	{
		BackTo(TransitMode.Shop);
	}

	/// <summary>
	/// Invoked when restore is sucess.(from UIPortal)
	/// </summary>
	public void restoreSuccess(GemInfo gemInfo)
	{
		OnClickGemButton(gemInfo);
	}

	/// <summary>
	/// Opens the purchase confirmation dialog for the gem.
	/// </summary>
	void OnClickGemButton (GemInfo gemInfo)
	{
		// The gem name fills the message placeholder; the OK target GemShop routes the press
		// through the GemShop case of OnPressShopDialogOk.
		pageShopDialog.Open(pageGemShop, go.homeStringList.GetString(HomeShopDialogEnum.Title_Buy_Jewel), 
		                    string.Format(go.homeStringList.GetString(HomeShopDialogEnum.Mes_Buy_Jewel), gemInfo.name), TransitMode.GemShop);
	}
	
	/// <summary>
	/// Opens the purchase result from (from UIPortal)
	/// </summary>
	public void openPurchaseResult (int _jewel)
	{
		// The restored amount fills the message placeholder. This dialog also uses GemShop as its
		// OK target, so its OK follows the same bonus/product-id path.
		pageShopDialog.Open(pageGemShop, go.homeStringList.GetString(HomeShopDialogEnum.Title_Restore_Jewel), 
		                    string.Format(go.homeStringList.GetString(HomeShopDialogEnum.Mes_Restore_Jewel), _jewel), TransitMode.GemShop);
	}

	void OnPressJewelBonus (object data)
	{
		// The as-cast yields null when data is not a JewelBonusSetData; that value is still stored
		// before the bonus page opens.
		JewelBonusSetData jewelBonusData = data as JewelBonusSetData;
		pageGemBonusDialog.itemData = jewelBonusData;
		pageGemShop.OpenJewelBonus();
	}

	void OnClickCondition1()
	{
	    // Sets the return mode on EulaManager before opening the terms, so closing it goes back to
	    // the gem shop; Condition2 does the same for the settlement terms phase.
	    CYSAREX.Singleton<EulaManager>.Instance.mode = TransitMode.GemShop;
	    OpenEulaProxy(AppNet.Phase.Eulacommerce, TransitMode.ViewText);
	}

	void OnClickCondition2()
	{
		CYSAREX.Singleton<EulaManager>.Instance.mode = TransitMode.GemShop;
	    OpenEulaProxy(AppNet.Phase.EulaSettle, TransitMode.ViewText);
	}

	void OnPressJewelBonusDialogBack ()
	{
		TransitTo(TransitMode.GemShop);
	}

    /// <summary>
    /// 体力OKボタン押下時の処理.
    /// </summary>
	void OnPressStaminaShopOk()
	{
	    // Any positive gem count leads to the confirmation dialog; zero or less goes to the no-gem
	    // dialog, which returns to StaminaShop. The purchase request runs only from the dialog's
	    // OK action and uses WriteToBackHome.
	    if (go.playerInfo.gem > 0)
	    {
	        pageGenericConfirmDialog.Open(
	            pageStaminaShop,
	            () =>
	            {
	                StartConnecting(new ConnectTypeShop(AppNet.ShopType.Recover), DialogFlowData.WriteToBackHome);
	            },
	            TransitMode.StaminaShop,
	            go.homeStringList.GetString(HomeGenericDialogEnum.Title_Confirm),
	            go.homeStringList.GetString(HomeGenericDialogEnum.Mes_Confirm_Stamina), 
	            Color.white);
	    }
	    else
	    {
	        ToShopNoJewel(pageStaminaShop, TransitMode.StaminaShop);
	    }
	}

    /// <summary>
    /// 体力BACKボタン押下時の処理.
    /// </summary>
    void OnPressStaminaShopBack()
    {
        // Unlike the slot shops, which always go back to Shop, the stamina page returns to its own
        // stored backTransit.
        TransitTo(pageStaminaShop.backTransit);
    }

    /// <summary>
    /// ユニット所持数OKボタン押下時の処理.
    /// </summary>
	void OnPressUnitSlotShopOk()
	{
	    // Same pattern as stamina: the gem check, then confirmation, then an ExtendUnitList shop
	    // request; cancelling the confirmation returns to UnitSlotShop.
	    if (go.playerInfo.gem > 0)
	    {
	        pageGenericConfirmDialog.Open(
	            pageUnitSlotShop,
	            () =>
	            {
	                StartConnecting(new ConnectTypeShop(AppNet.ShopType.ExtendUnitList), DialogFlowData.WriteToBackHome);
	            },
	            TransitMode.UnitSlotShop,
	            go.homeStringList.GetString(HomeGenericDialogEnum.Title_Confirm),
	            go.homeStringList.GetString(HomeGenericDialogEnum.Mes_Confirm_UnitSlot), 
	            Color.white);
	    }
	    else
	    {
	        ToShopNoJewel(pageUnitSlotShop, TransitMode.UnitSlotShop);
	    }
	}

    /// <summary>
    /// ユニット所持数BACKボタン押下時の処理.
    /// </summary>
    void OnPressUnitSlotShopBack()
	{
	    TransitTo(TransitMode.Shop);
    }

    /// <summary>
    /// フレンド所持数OKボタン押下時の処理.
    /// </summary>
    void OnPressFriendSlotShopOk()
    {
        // Confirming sends an ExtendFriendList shop request; with no gems the no-jewel dialog
        // returns to FriendSlotShop.
        if (go.playerInfo.gem > 0)
        {
            pageGenericConfirmDialog.Open(
                pageFriendSlotShop,
                () =>
                {
                    StartConnecting(new ConnectTypeShop(AppNet.ShopType.ExtendFriendList), DialogFlowData.WriteToBackHome);
                },
                TransitMode.FriendSlotShop,
                go.homeStringList.GetString(HomeGenericDialogEnum.Title_Confirm),
                go.homeStringList.GetString(HomeGenericDialogEnum.Mes_Confirm_FriendSlot), 
                Color.white);
        }
        else
        {
            ToShopNoJewel(pageFriendSlotShop, TransitMode.FriendSlotShop);
        }
    }

    /// <summary>
    /// フレンド所持数BACKボタン押下時の処理.
    /// </summary>
    void OnPressFriendSlotShopBack()
    {
        TransitTo(TransitMode.Shop);
    }

    /// <summary>
    /// アウラ所持数OKボタン押下時の処理.
    /// </summary>
    void OnPressAuraBookSlotShopOk()
	{
	    // Confirming sends an ExtendAuraBookList shop request; with no gems the no-jewel dialog
	    // returns to AuraBookSlotShop.
	    if (go.playerInfo.gem > 0)
	    {
	        pageGenericConfirmDialog.Open(
	            pageAuraBookSlotShop,
	            () =>
	            {
	                StartConnecting(new ConnectTypeShop(AppNet.ShopType.ExtendAuraBookList), DialogFlowData.WriteToBackHome);
	            },
	            TransitMode.AuraBookSlotShop,
	            go.homeStringList.GetString(HomeGenericDialogEnum.Title_Confirm),
	            go.homeStringList.GetString(HomeGenericDialogEnum.Mes_Confirm_AuraBook), 
	            Color.white);
	    }
	    else
	    {
	        ToShopNoJewel(pageAuraBookSlotShop, TransitMode.AuraBookSlotShop);
	    }
	}

    /// <summary>
    /// アウラ所持数BACKボタン押下時の処理.
    /// </summary>
    void OnPressAuraBookSlotShopBack()
    {
        TransitTo(TransitMode.Shop);
    }

    /// <summary>
    /// バトルチケットOKボタン押下時の処理.
    /// </summary>
    void OnPressArenaTicketShopOk()
	{
        // Confirming sends a recoverBattleTicket shop request; with no gems the no-jewel dialog
        // returns to ArenaTicketShop.
        if (go.playerInfo.gem > 0)
		{
			pageGenericConfirmDialog.Open(
				pageArenaTicketShop,
				() => {
                    StartConnecting(new ConnectTypeShop(AppNet.ShopType.recoverBattleTicket), DialogFlowData.WriteToBackHome);
				},
				TransitMode.ArenaTicketShop, 
				go.homeStringList.GetString(HomeGenericDialogEnum.Title_Confirm),
				go.homeStringList.GetString(HomeGenericDialogEnum.Mes_Confirm_ArenaTicket), 
				Color.white);
		}
		else
		{
			ToShopNoJewel(pageArenaTicketShop, TransitMode.ArenaTicketShop);
		}
	}

	void OnPressArenaTicketShopBack()
	{
		// Returns to the ticket page's stored backTransit rather than a fixed Shop.
		TransitTo(pageArenaTicketShop.backTransit);
	}

	/// <summary>
	/// Toggles the exchange-shop filter panel. isEvent stays true until the open or close animation
	/// callback clears it. dialogCollider is on only while the panel is shown. Closing re-enables
	/// tabs and the back button; opening disables them.
	/// </summary>
	void OnPressChangeFilterGemShop()
	{
		if (sortPanel.IsEnable())
		{
			isEvent = true;
			dialogCollider.enabled = false;
			sortPanel.Disable(() => {
				isEvent = false;
				isTabEnabled = true;
				UpdateBackButtonEnable();
			});
		}
		else
		{
			// The panel is seeded with the page's current filter so the selection shown matches
			// the active filter.
			DataHomeSortFilter filter = pageViewUnit.dataSortfilter;
			filter.CurrentSelect = (int)pageBiscuitGemShop.currentFilter;
			sortPanel.Initialize(dataBiscuitGemShop.controller.CreateFilterList(), filter, OnPressDecideFilterGemShop);
			isEvent = true;
			dialogCollider.enabled = true;
			isTabEnabled = false;
			UpdateBackButtonEnable();
			sortPanel.Enable(() => {
				isEvent = false;
			});
		}
	}
	
	void OnPressDecideFilterGemShop(DataHomeSortFilter dataSortfilter)
	{
		// CurrentSelect holds the index written from currentFilter when the panel opened, so
		// casting it back yields a BiscuitGemFilter value.
		pageBiscuitGemShop.ChangeFilter((Filter.BiscuitGemFilter)dataSortfilter.CurrentSelect);
		
		isEvent = true;
		dialogCollider.enabled = false;
		sortPanel.Disable(() => {
			isEvent = false;
			isTabEnabled = true;
			UpdateBackButtonEnable();
		});
	}

	void OnClickBiscuitGemButton(BiscuitGemShopPlate plate)
	{
		pageBiscuitGemShop.OnClick(plate);
	}

	void OnClickBiscuitDeckUnit(GameObject obj)
	{
		// Clicks on deck icons are passed on only while isLongPressStart is set; otherwise they
		// are dropped.
		if (!isLongPressStart)
		{
			return;
		}
		
		DeckIconBase deckIcon = obj.GetComponent<DeckIconBase>();
		// The page receives the icon's chara type and pair id; a GameObject without a DeckIconBase
		// would make deckIcon null here.
		pageBiscuitGemShop.OnClickUnit(deckIcon.charaType, deckIcon.GetSelfPairId);
	}

	void OnPressBiscuitDeckUnit(GameObject obj) 
	{
		DeckIconBase deckIcon = obj.GetComponent<DeckIconBase>();
		pageBiscuitGemShop.OnPressUnit(deckIcon.charaType, deckIcon.GetSelfPairId);
	}

	void OnLongPressBiscuitDeckUnit()
	{
		// Sets the unit detail page's return target before transiting, so its back button comes
		// back to the exchange shop.
		unitDetailBackTransitMode = TransitMode.BiscuitGemShop;
		TransitTo(TransitMode.UnitDetail);
	}
	
	void OnClickBiscuitAuraBook(GameObject obj)
	{
		// Uses the same isLongPressStart guard as the deck unit click.
		if (!isLongPressStart)
		{
			return;
		}

		AuraBookIconBase auraBookIcon = obj.GetComponent<AuraBookIconBase>();
		pageBiscuitGemShop.OnClickAuraBook(auraBookIcon.AuraBookId);
	}
	
	void OnPressBiscuitAuraBook(GameObject obj) 
	{
		AuraBookIconBase auraBookIcon = obj.GetComponent<AuraBookIconBase>();
		pageBiscuitGemShop.OnPressAuraBook(auraBookIcon.AuraBookId);
	}

	void OnLongPressBiscuitAuraBook()
	{
		// Opens the aura book detail in View mode over the exchange shop, using the shared
		// auraBookDetailInfo and returning to BiscuitGemShop.
		OpenPageAuraBookDetail(pageBiscuitGemShop, auraBookDetailInfo, TransitMode.BiscuitGemShop, AuraBookDetail.Mode.View);
	}
	
	void OnPressDecideTradeGemShop()
	{
		pageBiscuitGemShop.DecideTrade();
	}
	
	void OnPressCancelTradeGemShop()
	{
		TransitTo(TransitMode.BiscuitGemShop);
	}

	void OnPressFriendList ()
	{
		// The type must be set before the transit because the same FriendList page serves both the
		// friend list and the mail box; OnPressFriendDialogOk also reads it.
		pageFriendList.type = Home.PageFriendList.Type.Friend;
		TransitTo(TransitMode.FriendList);
	}

	void OnPressFriendSearchId ()
	{
		TransitTo(TransitMode.FriendSearchId);
	}

	void OnPressFriendMailBox ()
	{
		pageFriendList.type = Home.PageFriendList.Type.Mail;
		TransitTo(TransitMode.FriendList);
	}

	void OnPressFriendSendMail ()
	{

	}
	
	void OnPressFriendRequestList()
	{
		// The request list is shown only after the server request; no page is opened directly.
		StartConnecting(new ConnectTypeFriendRequestGetList(), DialogFlowData.ReadToBackPage);
	}

	// Mail IconButton onClick
	public ResMails selectMail
	{
		set{ _selectMail = value; }
		get{ return _selectMail; }
	}
	
	/// <summary>
	/// The plate's index selects the mail in pageMailViewer; the selection is stored in selectMail
	/// before its id is sent in the details request.
	/// </summary>
	void OnClickMailViewPlate(GameObject obj)
	{
		MailPlate plate = obj.GetComponent<MailPlate>();
		selectMail = pageMailViewer[plate.index];
		StartConnecting(new ConnectTypeMailDetails(selectMail.id), DialogFlowData.WriteToBackHome);
	}
	
	// MessageBoxYesNo
	void OnPressReceiveAllMails()
	{
		// Opening the receive-all warning is skipped when it is already open or when the mail
		// filter is showing, so only one overlay is active at a time.
		if(pageMailViewer.IsOpenAllGetWarningDialog)
		{
			return;
		}
		
		if(dataMailCommon.homeMailFilter.IsOpen)
		{
			return;
		}
		
		pageMailViewer.SetAllGetWarningDialogMessage();
		pageMailViewer.IsOpenAllGetWarningDialog = true;
	}
	
	/// <summary>
	/// Yes sends the receive-all request; the warning flag is not cleared here, only in the No
	/// handler.
	/// </summary>
	void OnPressWarningMailGetAllYes ()
	{
		StartConnecting(new ConnectTypeMailGetAll(), DialogFlowData.WriteToBackHome);
	}
	
	void OnPressWarningMailGetAllNo ()
	{
		// No only closes a warning that is open; when none is open it does nothing.
		if(!pageMailViewer.IsOpenAllGetWarningDialog)
		{
			return;
		}

		pageMailViewer.IsOpenAllGetWarningDialog = false;
	}

	// MailReceiveUi
	public void OpenMailDetail(PageMailDetail.GetType type)
	{
		// The receive type must be stored before the transit so the detail page is set up for it.
		pageMailDetail.type = type;
		TransitTo(TransitMode.MailDetail);
	}
	
	void OnPressSystemMailBack()
	{
		pageMailDetail.Back();
	}
	
	void OnClickFriendPlate(FriendPlate fp)
	{
		pageFriendList.ClickFriend(fp.index);
	}

	void OnPressFriendCommand(FriendPlate fp)
	{
		// Arms the long-press: stores the pressed plate's index so OnLongPressFriendCommand acts
		// on that friend when the callback fires.
		isLongPressStart = true;
		longPressCallBack = OnLongPressFriendCommand;
		pageFriendList.selectIndex = fp.index;
	}
	
	void OnLongPressFriendCommand()
	{
		pageFriendList.PressFriend(pageFriendList.selectIndex);
	}
	
	void OnClickFriendReceive(FriendPlate fp)
	{
		pageFriendList.ClickReceive(fp.index);
	}
	
	void OnClickFriendReject(FriendPlate fp)
	{
		pageFriendList.ClickReject(fp.index);
	}
	
	void OnClickFriendReqCancel(FriendPlate fp)
	{
		pageFriendList.ClickReqCansel(fp.index);
	}
	
	void OnPressFriendRejectAll()
	{
		// Reject-all uses FriendList for both OK and back. Its OK is handled by
		// OnPressFriendDialogOk, which sends the request only when the list type is Mail.
		pageFriendDialog.Open(pageFriendList, 
			go.homeStringList.GetString(HomeFriendListEnum.Title_RejectAll), 
			go.homeStringList.GetString(HomeFriendListEnum.Mes_RejectAll),
			TransitMode.FriendList, TransitMode.FriendList, 
			go.homeStringList.GetString(HomeFriendListEnum.Mes_RejectAll_OK_Button));
	}
	
	public void SetSortButtonCanceller(bool flag)
	{
		// While this flag is true, OnPressChangeSortFriend returns at once, so the friend sort
		// panel cannot be toggled.
		m_sortButtonCanceller = flag;
	}
	
	public bool IsSortButtonCanceller()
	{
		return m_sortButtonCanceller;
	}
	
	/// <summary>
	/// Toggles the friend sort panel with the same isEvent/collider/tab handling as the exchange
	/// filter. It also greys out the reject-all button while the panel is open and restores it when
	/// the panel closes.
	/// </summary>
	public void OnPressChangeSortFriend()
	{
		if (IsSortButtonCanceller())
		{
			return;
		}
		
		if (sortPanel.IsEnable())
		{
			isEvent = true;
			dialogCollider.enabled = false;
			sortPanel.Disable(() => {
				isEvent = false;
				isTabEnabled = true;
				UpdateBackButtonEnable();
				UpdateRejectAllButton(true);
			});
		}
		else
		{
			// Seeds both the sort key and the reverse-order flag from the friend list so the panel
			// opens on the active sort.
			DataHomeSortFilter filter = pageViewUnit.dataSortfilter;
			filter.CurrentSelect = (int)pageFriendList.sortType;
			filter.CurrentOrderReverse = pageFriendList.sortOrderReverse;

			sortPanel.Initialize(SortUnit.SortArg.SortFriendOrder, filter, OnPressDecideSortFriend);
			isEvent = true;
			dialogCollider.enabled = true;
			isTabEnabled = false;
			UpdateBackButtonEnable();
			UpdateRejectAllButton(false);
			sortPanel.Enable(() => {
				isEvent = false;
			});
		}
	}
	
	void UpdateRejectAllButton(bool isEnabled)
	{
		// Looks up the button's components lazily and caches them on dataFriendList; if either
		// cannot be found the call does nothing.
		if (dataFriendList.friendRejectAllButtonMessage == null)
		{
			dataFriendList.friendRejectAllButtonMessage = dataFriendList.friendRejectAllButton.GetComponent<UIButtonMessage>();
		}

		if (dataFriendList.friendRejectAllButtonBG == null)
		{
			dataFriendList.friendRejectAllButtonBG = dataFriendList.friendRejectAllButton.GetComponentInChildren<UISprite>();
		}

		if (dataFriendList.friendRejectAllButtonBG == null || dataFriendList.friendRejectAllButtonMessage == null)
		{
			return;
		}

		dataFriendList.friendRejectAllButtonMessage.enabled = isEnabled;
		// Disabled shows the background grey, enabled restores white, in step with the click
		// handler being switched.
		dataFriendList.friendRejectAllButtonBG.color = isEnabled == false ? Color.gray : Color.white;
	}

	void OnPressDecideSortFriend(DataHomeSortFilter dataSortfilter)
	{
		// The chosen sort is applied first, then the list refreshes its sort type, and only after
		// that is the panel closed.
		go.SetHomeFriendSort(dataSortfilter);
		pageFriendList.UpdateSortType();
		
		isEvent = true;
		dialogCollider.enabled = false;
		sortPanel.Disable(() => {
			isEvent = false;
			isTabEnabled = true;
			UpdateBackButtonEnable();
			UpdateRejectAllButton(true);
		});
	}
	#region 

	/// <summary>
	/// Arms a long-press that opens the friend detail and plays the select sound at once on press.
	/// </summary>
	void OnPressConfirmFriendDetail ()
	{
		isLongPressStart = true;
		longPressCallBack = OnLongPressConfirmFriendDetails;
		go.PlaySe(SeName.button_select);
	}
	
	void OnLongPressConfirmFriendDetails ()
	{
		TransitTo(TransitMode.FriendDetail);
	}
	
	void OnPressFriendDetailFavorite ()
	{
		// Toggles favourite status: an id already in the list is removed, otherwise it is added.
		// The change is saved before returning to FriendList.
		if (go.playerInfo.favoriteFriends.Contains(friendInfo.userId))
		{
			go.playerInfo.favoriteFriends.Remove(friendInfo.userId);
		}
		else
		{
			go.playerInfo.favoriteFriends.Add(friendInfo.userId);
		}
		
		go.playerInfo.Save();
		
		TransitTo(TransitMode.FriendList);
	}

	void OnPressFriendDetailSelect ()
	{
		// Stores both a MemberInfo built from the friend and the raw friendInfo on playerInfo
		// before moving to the confirm screen.
		MemberInfo member = new MemberInfo(friendInfo);
		go.playerInfo.friend = member;
		go.playerInfo.friendInfo = friendInfo;
		
		TransitTo(TransitMode.Confirm);
	}

	void OnPressFriendDetail ()
	{
		isLongPressStart = true;
		longPressCallBack = OnLongPressFriendDetail;
	}
	
	void OnLongPressFriendDetail ()
	{
		unitDetailBackTransitMode = TransitMode.FriendDetail;
		TransitTo(TransitMode.UnitDetail);
	}
	
	void OnPressFriendDetailUnitDetail ()
	{
		unitDetailBackTransitMode = TransitMode.FriendDetail;
		TransitTo(TransitMode.UnitDetail);
	}
	
	void OnPressFriendDetailDelete ()
	{
		// Favourite friends cannot be deleted; for them the button does nothing. Otherwise a
		// dialog opens whose OK leads to FriendList and back to FriendDetail, and the detail page
		// is disabled while it shows.
		if (!go.playerInfo.isFavoriteFriend(friendInfo.userId))
		{
			pageFriendDialog.Open(pageFriendDetail, 
			                      go.homeStringList.GetString(HomeFriendDialogEnum.Title_DeleteFriend), 
			                      go.homeStringList.GetString(HomeFriendDialogEnum.Mes_DeleteFriend),
			                      TransitMode.FriendList, TransitMode.FriendDetail, 
			                      go.homeStringList.GetString(HomeFriendDialogEnum.Button_DeleteFriend));
			
			pageFriendDetail.Disable();
		}
	}

	void OnPressFriendDetailBack ()
	{
		TransitTo(TransitMode.FriendList);
	}

	#endregion

	void OnChangeInputSearchId (UIInput input)
	{
		// searchId is -1 for any invalid input, and the search button is enabled only when it
		// holds a usable id.
		searchId = GetSearchId(input);
		dataFriendSearchId.searchIdButton.SetEnable(searchId != -1);
	}

	/// <summary>
	/// Returns the typed id or -1. Text longer than maxChars is cut back, and only text of exactly
	/// maxChars characters that parses as an int and differs from the player's own id is accepted.
	/// With maxChars 9, "1234567890" becomes "123456789" and parses; "12345678" returns -1. Digit
	/// strings beyond int range fail TryParse and give -1.
	/// </summary>
	int GetSearchId (UIInput input)
	{
		int id = -1;

		//　入力数の制限(最大文字数を超えた分は切り詰める)
		if (input.text.Length > input.maxChars)
		{
			// Writes the cut text back into the field, so the input itself never shows more than
			// maxChars characters.
			input.text = input.text.Substring(0, input.maxChars);
		}

		if (input.text.Length != input.maxChars)
		{
			return -1;
		}

		if (!int.TryParse(input.text, out id))
		{
			return -1;
		}

		if (go.playerInfo.userId == id)
		{
			return -1;
		}

		return id;
	}

	void OnPressStartSearchId ()
	{
		// A search for someone already in the friend list is answered locally with a dialog titled
		// with the id, and no request is sent.
		foreach(FriendInfo f in go.playerInfo.friends)
		{
			if(f.userId == searchId)
			{
				pageGenericDialog.Open(TransitMode.FriendSearchId,
				                       "ID:" + searchId.ToString(), 
				                       go.homeStringList.GetString(HomeFriendSearchIdEnum.Mes_AlreadyRegist), 
				                       new Color(1f,1f,0f), null);
				return;
			}
		}

		// Only ids not found among current friends reach the server search.
		StartConnecting (new ConnectTypeSearchId (searchId), DialogFlowData.ReadToBackPage);
	}

	public FriendInfo friendInfo
	{
		set{ _friendInfo = value; }
		get{ return _friendInfo; }
	}

	public FriendMailInfo friendMailInfo
	{
		set{ _friendMailInfo = value; }
		get{ return _friendMailInfo; }
	}

	void OnPressFriendDialogOk ()
	{
		// The dialog's parent decides the action. From the detail page it removes friendInfo's
		// user; from the list in Mail mode it rejects all requests. Any other combination does
		// nothing on OK.
		if (pageFriendDialog.parentPage == pageFriendDetail)
		{
			StartConnecting (new ConnectTypeFriendRemove (friendInfo.userId), DialogFlowData.ReadToBackPage);
		}
		
		if (pageFriendDialog.parentPage == pageFriendList && pageFriendList.type == PageFriendList.Type.Mail)
		{
			StartConnecting (new ConnectTypeFriendRejectAll(), DialogFlowData.ReadToBackPage);
		}
	}

	void OnPressFriendDialogBack ()
	{
		// Back uses the back mode given when the dialog was opened, e.g. FriendDetail for the
		// delete dialog.
		TransitTo(pageFriendDialog.backTransitMode);
	}

	/// <summary>
	/// ユニット編成でのユニット選択.
	/// </summary>
	void OnPressFriendConfirmUnit ()
	{
		// Arms a long-press whose callback opens unit detail with FriendConfirm as its return
		// target.
		isLongPressStart = true;
		longPressCallBack = OnLongPressFriendConfirmUnit;
	}

	/// <summary>
	/// ユニット編成でのユニット選択.
	/// </summary>
	void OnLongPressFriendConfirmUnit()
	{
		unitDetailBackTransitMode = TransitMode.FriendConfirm;
		TransitTo(TransitMode.UnitDetail);
	}
}
