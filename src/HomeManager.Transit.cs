/*
 * Moves the home screen between modes and decides where the back key leads. OnPressBack reads the
 * current go.transitMode and either calls that page's own back handler or goes to a fixed parent
 * mode through BackTo, which only forwards to TransitTo. TransitTo records the previous mode, may
 * swap the target for an over-limit page, stores the new mode in go.transitMode, and queues a deck
 * save when deck editing ends with changes. It may then divert to a present dialog, a daily update
 * or news; otherwise it sets the modal collider, tabs, music, footer and back button and starts
 * matching pages. The deck properties all pick their controller through editDeckType, and
 * UpdateAllNewCount refreshes the notice badges.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using LorriRix;
using LorriRix.Mission;

/// <summary>
/// ホーム画面の動作を司るマネージャです
/// </summary>
public partial class HomeManager : CYSAREX.Singleton<HomeManager>
{
    /// <summary>
    /// 戻るボタンが押されたら
    /// </summary>
    private void OnPressBack()
    {
        // The switch reads the mode currently shown, not a target. A mode with no case, or one in
        // the empty group near the end, leaves the screen unchanged.
        switch (go.transitMode)
        {
            case TransitMode.Info:
                BackInfoPage();
                break;
            case TransitMode.Help:
                OnPressHelpBack();
                break;
            case TransitMode.Serial:
                OnPressSerialBackButton();
                break;
            // These modes are treated as sub-pages of Etc, so back always lands on Etc whatever
            // screen opened them.
            case TransitMode.News:
            case TransitMode.Book:
            case TransitMode.Transfer:
            case TransitMode.Option:
                BackTo(TransitMode.Etc);
                break;
            // Both text-view modes share the EULA return handler and then also close the web view,
            // so the browser layer does not stay on screen after leaving.
            case TransitMode.ViewText:
            case TransitMode.EulaSelect:
                OnButtonShowEulaReturnFromEula();
                WebViewObject.instance.CloseWeb();
                break;
            case TransitMode.UserRename:
                BackTo(TransitMode.Etc);
                break;
            case TransitMode.PurchaseHistory:
                OnBackPurchaseHistoryDialog();
                break;
            case TransitMode.LoginCountViewer:
                OnPressLoginCountViewerBack();
                break;
            case TransitMode.Confirm:
                BackTo(TransitMode.FriendList);
                break;
            case TransitMode.TreasureHunterConfirm:
            case TransitMode.TreasureHunterReserveConfirm:
                BackTo(TransitMode.TreasureHunterTop);
                break;
            case TransitMode.EditDeck:
                pageEditDeck.OnBack();
                break;
            case TransitMode.ViewUnit:
                pageViewUnit.OnBack();
                break;
            case TransitMode.EditAuraBook:
                pageEditAuraBook.OnBack();
                break;
            case TransitMode.ViewAuraBook:
                pageViewAuraBook.OnBack();
                break;
            case TransitMode.AuraBookDetail:
                // The target is whatever auraBookDetailBackTransitMode holds, so that field must
                // be set to a valid mode before AuraBookDetail is entered.
                BackTo(this.auraBookDetailBackTransitMode);
                break;
            case TransitMode.AuraBookTradeSell:
                BackTo(TransitMode.ViewAuraBook);
                break;
            case TransitMode.Gacha:
                GachaBack();
                break;
            case TransitMode.ResultGacha:
                ResultGachaBack();
                break;
            case TransitMode.ConfirmUnit:
                BackTo(TransitMode.ViewUnit);
                break;
            case TransitMode.ConfirmSell:
                OnPressConfirmSellCancel();
                break;
            case TransitMode.Warning:
                OnPressWarningCancel();
                break;
            case TransitMode.Error:
                pageError.ErrorCancel();
                break;
            case TransitMode.UnitDetail:
                BackTo(this.unitDetailBackTransitMode);
                break;
            case TransitMode.EditStrMix:
                pageEditStrMix.OnBack();
                break;
            case TransitMode.EditEvoMix:
                // Material unit selection is reset before returning, so ViewUnit does not reopen
                // with the evolution materials still picked.
                InitMaterialUnits();
                BackTo(TransitMode.ViewUnit);
                break;
            case TransitMode.ResultEvoMix:
                EvoMixBack();
                break;
            case TransitMode.BiscuitGemShop:
                pageBiscuitGemShop.OnBack();
                break;
            case TransitMode.BiscuitGemShopSetNum:
                BackTo(TransitMode.BiscuitGemShop);
                break;
            case TransitMode.ShopConfirmAge:
            case TransitMode.GemShop:
            case TransitMode.UnitSlotShop:
            case TransitMode.FriendSlotShop:
            case TransitMode.AuraBookSlotShop:
                BackTo(TransitMode.Shop);
                break;
            case TransitMode.GemBonusDialog:
                BackTo(TransitMode.GemShop);
                break;
            case TransitMode.StaminaShop:
                // StaminaShop and ArenaTicketShop return to a mode held on their page; ShopDialog
                // instead uses the mode returned by its Cancel call.
                BackTo(pageStaminaShop.backTransit);
                break;
            case TransitMode.ShopDialog:
                BackTo(pageShopDialog.Cancel());
                break;
            case TransitMode.ArenaTicketShop:
                BackTo(pageArenaTicketShop.backTransit);
                break;
            case TransitMode.FriendList:
                pageFriendList.OnBack();
                break;
            case TransitMode.FriendSearchId:
            case TransitMode.FriendSendMail:
                BackTo(TransitMode.Friend);
                break;
            case TransitMode.FriendConfirm:
                // The return depends on the confirm page's type: Propose goes to
                // proposeTransitMode, Delete to FriendDetail, and Accept and Reject to FriendList.
                // Any other type makes no transition.
                if (pageFriendConfirm.type == Home.PageFriendConfirm.Type.Propose)
                {
                    BackTo(pageFriendConfirm.proposeTransitMode);
                }
                else if (pageFriendConfirm.type == Home.PageFriendConfirm.Type.Delete)
                {
                    BackTo(TransitMode.FriendDetail);
                }
                else if (pageFriendConfirm.type == Home.PageFriendConfirm.Type.Accept)
                {
                    BackTo(TransitMode.FriendList);
                }
                else if (pageFriendConfirm.type == Home.PageFriendConfirm.Type.Reject)
                {
                    BackTo(TransitMode.FriendList);
                }
                break;
            case TransitMode.FriendDetail:
            case TransitMode.FriendMail:
                BackTo(TransitMode.FriendList);
                break;
            case TransitMode.FriendDialog:
                BackTo(pageFriendDialog.backTransitMode);
                break;
            case TransitMode.AppDialog:
                OnAppDialog();
                break;
            case TransitMode.Dungeon:
                pageMissionTop.OnBack();
                break;
            // Top tabs and these result or warning modes all go back to Home.
            case TransitMode.Unit:
            case TransitMode.Shop:
            case TransitMode.Friend:
            case TransitMode.Etc:
            case TransitMode.RewardResult:
            case TransitMode.DeckCostOver:
                BackTo(TransitMode.Home);
                break;
            case TransitMode.MailView:
                pageMailViewer.OnPressBack();
                break;
            case TransitMode.UnitOver:
                // The over-limit pages report their own destination through the value OnBack
                // returns.
                BackTo(pageUnitOver.OnBack());
                break;
            case TransitMode.AuraBookOver:
                BackTo(pageAuraBookOver.OnBack());
                break;
            // Back on Home does not leave the screen; it toggles the application exit dialog.
            case TransitMode.Home:
                this.OnAppDialog();
                break;
            case TransitMode.MailDetail:
                BackTo(TransitMode.MailView);
                break;
            case TransitMode.ArenaTop:
                hma.pageArenaTop.OnBack();
                break;
            case TransitMode.ArenaSubject:
                hma.pageArenaSubject.OnBack();
                break;
            case TransitMode.ArenaReward:
                hma.pageArenaReward.OnBack();
                break;
            case TransitMode.ArenaRanking:
                hma.pageArenaRanking.OnBack();
                break;
            case TransitMode.ArenaConfirm:
            case TransitMode.ArenaExhibition:
                // Both arena modes share one page, so the current mode is passed in to let it tell
                // them apart.
                hma.pageArenaConfirm.OnBack(go.transitMode);
                break;
            case TransitMode.ArenaResult:
                hma.pageArenaResult.OnBack();
                break;
            case TransitMode.HunterMissionTop:
            case TransitMode.HunterMissionSelect:
            case TransitMode.HunterMissionShowReward:
                // Hunter mission and treasure hunter modes are handed to their own singleton
                // managers, which own their back navigation.
                CYSAREX.Singleton<HomeManagerHunterMission>.Instance.OnPressBack();
                break;
            case TransitMode.TreasureHunterTop:
            case TransitMode.TreasureHunterPickUpReward:
                CYSAREX.Singleton<HomeManagerTreasureHunter>.Instance.OnPressBack();
                break;
            case TransitMode.GainExpInDeck:
                pageGainExpInDeck.OnBack();
                break;
            case TransitMode.Reward: 
            case TransitMode.RewardContinue:
                pageMissionReward.OnBack();
                break;
            // These modes ignore the back key entirely while they are shown.
            case TransitMode.EventMix:
            case TransitMode.ResultStrMix:
            case TransitMode.EventGacha:
            case TransitMode.ArenaLoading:
            case TransitMode.Connecting:
                break;
            case TransitMode.GenericDialog:
                genericDialog.OnInputBackKey();
                break;
            case TransitMode.GenericConfirmDialog:
                OnPressGenericConfirmDialogNo();
                break;
            case TransitMode.HunterReport:
                pageHunterReport.OnBack();
                break;
        }
    }

    /// <summary>
    /// 指定のモードへ戻ります
    /// </summary>
    public void BackTo(TransitMode transitMode)
    {
        // Going back goes through the full TransitTo path, so the over-limit redirects, daily
        // checks and deck save logic also apply on back navigation.
        TransitTo(transitMode);
    }

    /// <summary>
    /// ダイアログ表示か(その上のレイヤー)
    /// </summary>
    public bool IsOverlapMode()
    {
        // Only these two modes count as a layer over another page; every other mode, including
        // GenericDialog, returns false.
        if (go.transitMode == TransitMode.GenericConfirmDialog || go.transitMode == TransitMode.ShopDialog)
        {
            return true;
        }
        return false;
    }

    public void OnTutorialTransitToEmpty()
    {
        TransitTo(TransitMode.Empty);
    }

    public bool IsTransitToEmpty()
    {
        return pageEmpty.IsEmpty();
    }
    
    public void OnTutorialEnd()
    {
        // The stored last date is reset before moving to DailyUpdate.
        go.ResetLastDate();
        TransitTo(TransitMode.DailyUpdate);
    }

    //-----------------------------
    //
    // アプリケーション終了ダイアログ関連
    //
    //-----------------------------
    private void InitAppDialog()
    {
        // Yes goes to the title and No reuses the back handler, so both answers are wired here
        // once rather than at each opening.
        androidDialog.SetButtonEvent(OnPressAppDialogYes, OnPressAppDialogNo);
        androidDialog.SetBody(GlobalObject.instance.homeStringList.GetString(BootEnum.Mes_GoToTheTitle));
    }

    private void OnTweenOutAppDialog()
    {
        // The dialog object is deactivated after its out tween, which is why OnAppDialog
        // reactivates it before use.
        androidDialog.gameObject.SetActive(false);
    }

    private void OnPressAppDialogYes()
    {
        ToTitle();
    }

    private void OnPressAppDialogNo()
    {
        // While the mode is AppDialog, OnPressBack calls OnAppDialog again, so No toggles the
        // dialog the same way the back key does.
        OnPressBack();
    }

    private void OnAppDialog()
    {
        // Nothing happens when OnChange returns false. When it returns true, the object is
        // reactivated if the out tween hid it, and the mode becomes AppDialog if the dialog is now
        // in its Show state, otherwise Home.
        if (androidDialog.OnChange())
        {
            if (!androidDialog.gameObject.activeSelf)
            {
                androidDialog.gameObject.SetActive(true);
            }

            BackTo(androidDialog.IsState(AndroidDialog.State.Show) ? TransitMode.AppDialog : TransitMode.Home);
        }
    }

    /// <summary>
    /// バナーが押されたときの遷移
    /// </summary>
    /// <param name="bannerData"></param>
    public void OnBanner(IHomeBanner bannerData)
    {
        // Each handled banner type returns early. Web and Info fall through to the name-based
        // fallback below only when their link is null or empty.
        BannerTransitMode tid = bannerData.GetTransit();
        switch (tid)
        {
            case BannerTransitMode.None:
                return;
            case BannerTransitMode.NorDungeon:
                OnClickButtonMission();
                return;
            case BannerTransitMode.SpeDungeon:
                OnClickButtonSpecial();
                return;
            case BannerTransitMode.Arena:
                OnClickButtonArena();
                return;
            case BannerTransitMode.HunterMission:
                OnClickButtonHunter();
                return;
            case BannerTransitMode.TreasureHunter:
                OnClickButtonTreasure();
                return;
            case BannerTransitMode.BiscuitShop:
                OnPressBiscuitGemShop();
                return;
            case BannerTransitMode.Serial:
                // A Serial banner does not open a page directly; it starts the invite data
                // connection and returns to the previous page afterwards.
                StartConnecting(new ConnectTypeInviteGetData(), Home.DialogFlowData.ReadToBackPage);
                return;
            case BannerTransitMode.Web:
                string url = bannerData.GetLink();
                if (!string.IsNullOrEmpty(url))
                {
                    Application.OpenURL(url);
                    return;
                }
                break;
            case BannerTransitMode.Info:
                string infoUrl = bannerData.GetLink();
                if (!string.IsNullOrEmpty(infoUrl))
                {
                    OpenNews(infoUrl);
                    return;
                }
                break;
        }

        // Fallback converts the banner value to a TransitMode with the same member name. For
        // example, a banner named Gacha would go to TransitMode.Gacha. A name with no match makes
        // Enum.Parse throw, and the empty catch turns that into no transition.
        try
        {
            TransitMode transitMode = (TransitMode)Enum.Parse(typeof(TransitMode), tid.ToString());
            TransitTo(transitMode);
        }
        catch
        {
            //nop
        }
    }

    /// <summary>
    /// 指定された画面に移動させます
    /// </summary>
    public void TransitTo(TransitMode transitMode)
    {
        // This must run before go.transitMode is overwritten below, because it reads the current
        // mode as the previous one.
        StackPreviousTransitMode(transitMode);

        // トレジャーハンター用の選択状態を解除する
        if (transitMode != TransitMode.ViewUnit && transitMode != TransitMode.UnitDetail)
        {
            // Treasure hunter selection types are cleared once navigation leaves the unit list and
            // its detail view, so a later ordinary visit to ViewUnit opens in plain View type.
            if (pageViewUnit.type == PageViewUnit.Type.TreasureHunterRegular ||
                pageViewUnit.type == PageViewUnit.Type.TreasureHunterReserve)
            {
                pageViewUnit.type = PageViewUnit.Type.View;
            }
        }

        // Entering ViewUnit from ConfirmUnit or UnitDetail does not overwrite
        // TransitModeBeforeViewUnit. Returning from those sub-screens keeps the screen that first
        // opened the unit list.
        if (transitMode == TransitMode.ViewUnit &&
            previousTransitMode != TransitMode.ConfirmUnit &&
            previousTransitMode != TransitMode.UnitDetail)
        {
            TransitModeBeforeViewUnit = previousTransitMode;
        }


        // IsEditingDeck reads go.transitMode, so the before-value must be taken here while it
        // still holds the old mode.
        bool isEditingDeckBefore = IsEditingDeck();
        // A deck cost overrun wins over the count checks. For example, going to Dungeon with both
        // an over-cost deck and too many units gives DeckCostOver, because neither count check
        // handles DeckCostOver as a target and both return false. UnitOver likewise wins over
        // AuraBookOver because of the else.
        if (CheckDeckCostOver(transitMode))
        {
            transitMode = TransitMode.DeckCostOver;
        }
        if (CheckUnitOver(transitMode))
        {
            transitMode = TransitMode.UnitOver;
        }
        else if (CheckAuraBookOver(transitMode))
        {
            transitMode = TransitMode.AuraBookOver;
        }

        go.transitMode = transitMode;
        this.transitFrame = HomeManager.maxDeleteCount;
        this.modeFrame = 0;

        // The treasure hunter confirm page is active only when IsTreasureHunterEditDeck is false,
        // and this is re-evaluated on every transition.
        this.mo.treasureHunterData.confirmPage.SetActive(!this.IsTreasureHunterEditDeck);

        bool isEditingDeckAfter = IsEditingDeck();
        // Going from a non-editing mode into deck editing, with no deck save pending, sets
        // isStoreDeck. StoreDeck clears the flag again when it copies the decks.
        if (isEditingDeckAfter && !isEditingDeckBefore && !IsConnectWaitStatus(ConnectWaitStatus.SaveDeck))
        {
            isStoreDeck = true;
        }

        // Pending work is handled only when no connection is running.
        if (!isConnecting)
        {
            // Pending connect work is handled except when the target is a generic dialog.
            if (IsAnyConnectWaitStatus() && go.transitMode != TransitMode.GenericConfirmDialog && go.transitMode != TransitMode.GenericDialog)
            {
                // DoWaitConnectStatus can rewrite go.transitMode (the SaveDeck case restores
                // backTransitMode), so the local target is refreshed from it afterwards.
                this.DoWaitConnectStatus();
                transitMode = go.transitMode;
            }
            if (!isEditingDeckAfter)
            {
                // Leaving deck editing with decks that differ from the stored copy marks SaveDeck
                // as pending and starts the save connection that matches the edited deck type.
                if (isEditingDeckBefore && isChangedDeck() )
                {
                    SetConnectWaitStatus(ConnectWaitStatus.SaveDeck);
                    if (editDeckType == HomeCRL.DeckType.Arena)
                    {
                        StartConnecting(new ConnectTypeSaveArenaDeck(false), Home.DialogFlowData.ReadToBackPage);
                    }
                    else
                    {
                        StartConnecting(new ConnectTypeSaveDeck(false), Home.DialogFlowData.ReadToBackPage);
                    }
                }
            }

        }

        // A present dialog, a daily update or news each end TransitTo early, in that order of
        // priority. In those cases go.transitMode has already changed, but collider, tabs, music,
        // pages and the back button are not updated here.
        if (CheckNewPresent(transitMode))
        {
            ApplyNewPresent();
            return;
        }

        DailyUpdate daily = CheckDailyUpdate(transitMode);
        if (daily != DailyUpdate.None)
        {
            switch (daily)
            {
                case DailyUpdate.LoginBonus:
                    // This recursive call does not loop, because DailyUpdate is not a mode that
                    // CheckDailyUpdate examines.
                    TransitTo(TransitMode.DailyUpdate);
                    break;
                case DailyUpdate.RollOver:
                    // On a day rollover a generic dialog opens that leads to DailyUpdate, instead
                    // of moving there directly.
                    OpenGenericDialog(TransitMode.DailyUpdate, go.homeStringList.GetString(HomeGenericDialogEnum.Title_DailyUpdate), go.homeStringList.GetString(HomeGenericDialogEnum.Mes_DailyUpdate), Color.white);
                    break;
            }
            return;
        }

        if (CheckNewInfo(transitMode))
        {
            OpenNews(go.updater.NewsSite);
            return;
        }

        // Modal modes enable the dialog collider and disable tabs; the default case does the
        // opposite.
        switch (transitMode)
        {
            case TransitMode.ToTitle:
            case TransitMode.ToGame:
            case TransitMode.Reward:
            case TransitMode.RewardContinue:
            case TransitMode.RankUp:
            case TransitMode.GainExpInDeck:
            case TransitMode.EventMix:
            case TransitMode.ResultStrMix:
            case TransitMode.ResultEvoMix:
            case TransitMode.AuraBookDetail:
            case TransitMode.AuraBookTradeSell:
            case TransitMode.DailyUpdate:
            case TransitMode.Connecting:
            case TransitMode.GenericDialog:
            case TransitMode.GenericConfirmDialog:
            case TransitMode.AppDialog:
            case TransitMode.Empty:
            case TransitMode.BiscuitGemShopSetNum:
            case TransitMode.EventGacha:
            case TransitMode.ArenaResult:
                dialogCollider.enabled = true;
                isTabEnabled = false;
                break;
            case TransitMode.UnitDetail:
                // UnitDetail is modal only when the mission reward page reports it opened the
                // detail. Otherwise neither the collider nor the tab flag is changed.
                if (pageMissionReward != null && pageMissionReward.IsUnitDetail())
                {
                    dialogCollider.enabled = true;
                    isTabEnabled = false;
                }
                break;
            case TransitMode.Option:
            case TransitMode.ViewText:
                isTabEnabled = false;
                break;
            case TransitMode.FriendConfirm:
                dialogCollider.enabled = false;
                // FriendConfirm never uses the collider and keeps tabs on, except for the Propose
                // type.
                isTabEnabled = pageFriendConfirm.type != Home.PageFriendConfirm.Type.Propose;
                break;
            default:
                dialogCollider.enabled = false;
                isTabEnabled = true;
                break;
        }

        switch (transitMode)
        {
            case TransitMode.Home:
            case TransitMode.Dungeon:
            case TransitMode.Unit:
            case TransitMode.Shop:
            case TransitMode.Gacha:
            case TransitMode.Friend:
            case TransitMode.Etc:
            case TransitMode.ArenaTop:
                // Badge counts are recomputed whenever one of these top-level screens is entered.
                UpdateAllNewCount();
                break;
        }

        switch (transitMode)
        {
            case TransitMode.Home:
            case TransitMode.Unit:
            case TransitMode.Shop:
            case TransitMode.Gacha:
            case TransitMode.Friend:
                // Only the listed modes change the music, and every other mode keeps the current
                // track. The arena and hunter tracks are requested with caching.
                PlayBgm("home");
                break;

            case TransitMode.GainExpInDeck:
            case TransitMode.ArenaResult:
                PlayBgm("results");
                break;

            case TransitMode.ArenaTop:
                PlayBgm("arena", true);
                break;
            case TransitMode.HunterMissionTop:
                PlayBgm("hxm", true);
                break;
            case TransitMode.TreasureHunterTop:
                PlayBgm("txh", true);
                break;
        }

        if (transitMode == TransitMode.ToGame || transitMode == TransitMode.ToTitle)
        {
            // Leaving home for the game or the title sets the fade target to -1.
            targetFade = -1.0f;
        }

        // Footer and telop get the mode already stored in go.transitMode.
        footer.OnSelectTab(go.transitMode);
        this.telopManager.OnTransit(go.transitMode);
        // Every page whose isOnTransitMode matches the mode is started, so more than one page can
        // start for a single transition.
        foreach (var page in this.pages)
        {
            if (page.isOnTransitMode(transitMode))
            {
                page.Start();
            }
        }

        // This runs last because it depends on isTabEnabled, which is set above.
        UpdateBackButtonEnable();
    }

    private void PlayBgm(string bgm, bool isCache = false)
    {
        // bgmName always holds the latest request, so a late cache load plays only if nothing
        // newer was asked for. Example: arena starts loading, then home is requested, so bgmName
        // becomes home and the arena callback skips playback.
        bgmName = bgm;
        if (isCache)
        {
            // Without caching, or when the clip is already cached, playback starts at once.
            if (!go.isBgmCaching(bgm))
            {
                go.LoadBgmCache(bgm, () =>
                {
                    if (string.Compare(bgmName, bgm) == 0)
                    {
                        go.PlayBgm(bgm, 0);
                    }
                }, CYSAREX.DataCaching<AudioClip>.LoadLevel.Instance);
                return;
            }
        }
        go.PlayBgm(bgm, 0);
    }

    //-----------------------------
    //
    // 状態チェック
    //
    //-----------------------------
    /// <summary>
    /// 追加情報があるかチェック
    /// </summary>
    /// <returns></returns>
    private bool CheckNewInfo(TransitMode transitMode)
    {
        // News is checked only outside the tutorial, with no connect work pending, and only for
        // Home or ArenaTop when the updater reports new information.
        if (TutorialController.isReady && !TutorialController.instance.isTutorial)
        {
            if (!this.IsAnyConnectWaitStatus())
            {
                switch (transitMode)
                {
                    case TransitMode.Home:
                    case TransitMode.ArenaTop:

                        if (go.updater.IsStat(CYSAREX.Updater.Stat.NewInfo))
                        {
                            return true;
                        }

                        break;
                    default:
                        break;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 新しいプレゼントがあるかチェック
    /// </summary>
    /// <returns></returns>
    private bool CheckNewPresent(TransitMode transitMode)
    {
        // Presents are checked only outside the tutorial, with no connect work pending, and only
        // when heading to Gacha.
        if (TutorialController.isReady && !TutorialController.instance.isTutorial)
        {
            if (!this.IsAnyConnectWaitStatus())
            {
                switch (transitMode)
                {
                    case TransitMode.Gacha:
                        if (go.CheckNewPresent())
                        {
                            return true;
                        }
                        break;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 新しいプレゼントを適用
    /// </summary>
    /// <returns></returns>
    private void ApplyNewPresent()
    {
        // The present is applied first, then its message is shown in a generic dialog that leads
        // to Gacha, with an empty title.
        var message = go.ApplyPresent();
        this.pageGenericDialog.Open(TransitMode.Gacha, string.Empty, message, Color.white);
    }

    private DailyUpdate CheckDailyUpdate(TransitMode transitMode)
    {

        if (TutorialController.isReady && !TutorialController.instance.isTutorial)
        {
            if (!this.IsAnyConnectWaitStatus())
            {
                switch (transitMode)
                {
                    case TransitMode.Home:
                    case TransitMode.Unit:
                    case TransitMode.Shop:
                    case TransitMode.Gacha:
                    case TransitMode.Friend:
                    case TransitMode.ArenaTop:
                    case TransitMode.TreasureHunterTop:
                        // A missing login bonus takes priority over rollover data. Both are
                        // checked only outside the tutorial, with no pending connect work, and for
                        // these target modes.
                        if (!go.IsLoginBonus())
                        {
                            return DailyUpdate.LoginBonus;
                        }
                        else if (go.IsRollOverData())
                        {
                            return DailyUpdate.RollOver;
                        }
                        break;
                }
            }
        }

        return DailyUpdate.None;
    }

    //-----------------------------
    //
    // 戻り先のモードの管理
    //
    //-----------------------------

    /// <summary>
    /// 前回いたモードを更新します
    /// </summary>
    /// <param name="transitMode"></param>
    private void StackPreviousTransitMode(TransitMode transitMode)
    {
        // previousTransitMode is updated on every call, but backTransitMode changes only when
        // neither side is GenericDialog and the mode really changes. Example: Home to EditDeck
        // sets it to Home, and EditDeck to a generic dialog and back to EditDeck leaves it at
        // Home.
        this.previousTransitMode = go.transitMode;
        if (transitMode != TransitMode.GenericDialog)
        {
            if (go.transitMode != TransitMode.GenericDialog)
            {
                if (transitMode != go.transitMode)
                {
                    SetBackTransitMode(this.previousTransitMode);
                }
            }
        }
    }

    /// <summary>
    /// 戻るボタンで戻って良い状態を指定する
    /// </summary>
    public void SetBackTransitMode(TransitMode transitMode)
    {
        this.backTransitMode = transitMode;
    }

    //-----------------------------
    //
    // 条件チェック系
    //
    //-----------------------------
    /// <summary>
    /// 総コストが規定値を越えてるかどうかチェック
    /// </summary>
    /// <param name="transit">次の画面</param>
    /// <returns>越えてたらtrue</returns>
    public bool CheckDeckCostOver(TransitMode transit)
    {
        // Only Dungeon and HunterMissionTop check the mission deck, and only the two arena entry
        // modes check the arena deck. On an overrun, editDeckType is switched to the deck that
        // failed, which changes what every deck property returns.
        if (transit == TransitMode.Dungeon || transit == TransitMode.HunterMissionTop)
        {
            if (editDeckController[HomeCRL.DeckType.Mission].CheckTotalDeckCost())
            {
                editDeckType = HomeCRL.DeckType.Mission;
                return true;
            }
        }

        if (transit == TransitMode.ArenaConfirm || transit == TransitMode.ArenaExhibition)
        {
            if (editDeckController[HomeCRL.DeckType.Arena].CheckTotalDeckCost())
            {
                editDeckType = HomeCRL.DeckType.Arena;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 所持数が規定値を越えているかどうかチェック
    /// </summary>
    /// <param name="transit">次の画面</param>
    /// <returns>越えていたらtrue</returns>
    public bool CheckUnitOver(TransitMode transit)
    {
        if (transit == TransitMode.Gacha)
        {
            // The over page gets the target before the count is compared, whether or not the limit
            // is exceeded.
            pageUnitOver.SetTransit(transit);

            // Gacha and BiscuitGemShopTrade use greater-or-equal, while Dungeon and both hunter
            // tops use strictly greater. Example: with 100 units and 100 slots, Gacha is blocked
            // but Dungeon is allowed.
            return go.playerInfo.members.Count >= go.playerInfo.memberSlotCount;
        }
        if (transit == TransitMode.Dungeon)
        {
            pageUnitOver.SetTransit(transit);

            return go.playerInfo.members.Count > go.playerInfo.memberSlotCount;
        }
        if (transit == TransitMode.BiscuitGemShopTrade)
        {
            pageUnitOver.SetTransit(transit);

            return go.playerInfo.members.Count >= go.playerInfo.memberSlotCount;
        }
        if (transit == TransitMode.HunterMissionTop)
        {
            pageUnitOver.SetTransit(transit);

            return go.playerInfo.members.Count > go.playerInfo.memberSlotCount;
        }
        if (transit == TransitMode.TreasureHunterTop)
        {
            pageUnitOver.SetTransit(transit);

            return go.playerInfo.members.Count > go.playerInfo.memberSlotCount;
        }

        return false;
    }

    /// <summary>
    /// Same pattern for aura books: trading blocks when the count reaches the slot limit, and
    /// Dungeon and HunterMissionTop block only above it. The target is handed to the page before
    /// the comparison.
    /// </summary>
    public bool CheckAuraBookOver(TransitMode transit)
    {
        if (transit == TransitMode.BiscuitGemShopTrade)
        {
            pageAuraBookOver.SetTransit(transit);

            return go.AuraBookSlotCount >= go.playerInfo.auraBookSlotCount;
        }
        if (transit == TransitMode.Dungeon)
        {
            pageAuraBookOver.SetTransit(transit);

            return go.AuraBookSlotCount > go.playerInfo.auraBookSlotCount;
        }
        if (transit == TransitMode.HunterMissionTop)
        {
            pageAuraBookOver.SetTransit(transit);

            return go.AuraBookSlotCount > go.playerInfo.auraBookSlotCount;
        }

        return false;
    }

    /// <summary>
    /// 戻るボタンの表示状態を現在のモードに沿って表示更新します
    /// </summary>
    public void UpdateBackButtonEnable()
    {
        // Home and the exit dialog show the top-state button. Other modes disable it when tabs are
        // off or the tutorial forbids returning, and otherwise enable it.
        if (go.transitMode == TransitMode.Home || go.transitMode == TransitMode.AppDialog)
        {
            backButton.state = HomeBackButton.State.Top;
        }
        else if (!isTabEnabled)
        {
            backButton.state = HomeBackButton.State.Disable;
        }
        else if (IsTutorialDisableReturn())
        {
            backButton.state = HomeBackButton.State.Disable;
        }
        else
        {
            backButton.state = HomeBackButton.State.Enable;
        }
    }

    private bool IsTutorialDisableReturn()
    {
        // The tutorial config can block returning only while a tutorial is running and the
        // controller is ready.
        if (TutorialController.isReady && TutorialController.instance.isTutorial)
        {
            var tuto = TutorialController.instance;
            return tuto.homeConfig.main.disableReturn;
        }
        return false;
    }

    /// <summary>
    /// 待機している諸々を消化します
    /// </summary>
    private void DoWaitConnectStatus()
    {
        // Only the first pending status in this order is handled per call: Maintenance does
        // nothing, Auth reconnects, SaveDeck restores the back mode, and PlayerInfo refetches
        // data.
        if (IsConnectWaitStatus(ConnectWaitStatus.Maintenance))
        {
            return;
        }
        else if (IsConnectWaitStatus(ConnectWaitStatus.Auth))
        {
            StartConnecting(new ConnectTypeAuth(), Home.DialogFlowData.ReadToBackPage);
            return;
        }
        else if (IsConnectWaitStatus(ConnectWaitStatus.SaveDeck))
        {
            // The SaveDeck status is cleared here after go.transitMode is set back to
            // backTransitMode.
            go.transitMode = backTransitMode;
            ResetConnectWaitStatus(ConnectWaitStatus.SaveDeck);
            return;
        }
        else if (IsConnectWaitStatus(ConnectWaitStatus.PlayerInfo))
        {
            // A pending tutorial status picks the tutorial connection instead of the plain player
            // data fetch.
            if (IsConnectWaitStatus(ConnectWaitStatus.Tutorial))
            {
                StartConnecting(new ConnectTutorial(), Home.DialogFlowData.ReadToBackPage);
            }
            else
            {
                //情報取れてないなら改めて取得
                StartConnecting(new ConnectTypeGetPlayerData(), Home.DialogFlowData.ReadToBackPage);
            }
            return;
        }
    }

    private void TransitToViewUnit(PageViewUnit.Type type)
    {
        // The type is set before TransitTo because TransitTo reads pageViewUnit.type, both to
        // clear treasure hunter types and to decide whether deck editing started.
        pageViewUnit.type = type;

        InitMaterialUnits();

        TransitTo(TransitMode.ViewUnit);
    }

    private void TransitToViewAuraBook(Home.PageViewAuraBook.Type type, TransitMode backTransit = TransitMode.EditAuraBook)
    {
        pageViewAuraBook.type = type;
        // Unless told otherwise, the aura book list returns to EditAuraBook.
        pageViewAuraBook.backTransit = backTransit;

        TransitTo(TransitMode.ViewAuraBook);
    }

    /// <summary>
    /// Deck editing covers the deck edit and confirm screens, ToGame, and selection-type unit
    /// lists. Unit detail counts too when opened from such a screen, and so do dialogs raised over
    /// the deck editor or the Confirm screen.
    /// </summary>
    private bool IsEditingDeck()
    {
        if (go.transitMode == TransitMode.EditDeck) return true;
        if (go.transitMode == TransitMode.Confirm) return true;
        if (go.transitMode == TransitMode.TreasureHunterConfirm) return true;
        if (go.transitMode == TransitMode.TreasureHunterReserveConfirm) return true;
        if (go.transitMode == TransitMode.ArenaConfirm) return true;
        if (go.transitMode == TransitMode.ToGame) return true;

        if (go.transitMode == TransitMode.ViewUnit)
        {
            if (pageViewUnit.type == PageViewUnit.Type.Select) return true;
            if (pageViewUnit.type == PageViewUnit.Type.MultiSelect) return true;
            if (pageViewUnit.type == PageViewUnit.Type.TreasureHunterSelect) return true;
            if (pageViewUnit.type == PageViewUnit.Type.TreasureHunterRegular) return true;
            if (pageViewUnit.type == PageViewUnit.Type.TreasureHunterReserve) return true;
        }

        if (go.transitMode == TransitMode.ConfirmUnit)
        {
            if (pageConfirmUnit.type == PageConfirmUnit.Type.Edit) return true;
		}
        
        if (go.transitMode == TransitMode.UnitDetail)
        {
            if (this.unitDetailBackTransitMode == TransitMode.EditDeck)
            {
                return true;
            }

            if (this.unitDetailBackTransitMode == TransitMode.ViewUnit)
            {
                if (pageViewUnit.type == PageViewUnit.Type.Select ||
                    pageViewUnit.type == PageViewUnit.Type.MultiSelect)
                {
                    return true;
                }
            }

            if (this.unitDetailBackTransitMode == TransitMode.ConfirmUnit)
            {
                if (pageConfirmUnit.type == PageConfirmUnit.Type.Edit)
                {
                    return true;
                }
            }
        }
        
        if (go.transitMode == TransitMode.GenericConfirmDialog)
        {
            // The object casts compare references, so this matches only when the dialog's parent
            // is this exact deck edit page instance.
            if ((object)pageGenericConfirmDialog.parentPage == (object)pageEditDeck)
            {
                return true;
            }
        }
        
        if (go.transitMode == TransitMode.GenericDialog)
        {
            // A generic dialog counts as editing only when it was opened on top of Confirm.
            if (previousTransitMode == TransitMode.Confirm)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>デッキを剥がした状態か？</summary>
    public bool isStoreDeck
    {
        get
        {
            return this._isStoreDeck;
        }
        set
        {
            this._isStoreDeck = value;
        }
    }

    /// <summary>編集するデッキの種類</summary>
    public HomeCRL.DeckType editDeckType
    {
        get
        {
            return this._editDeckType;
        }
        set
        {
            this._editDeckType = value;
        }
    }

    /// <summary>指定した種類のデッキのコントローラを取得する</summary>
    public EditDeckController GetEditDeckCtrl(HomeCRL.DeckType deckType)
    {
        // Reads the controller for any deck type without changing editDeckType.
        return this.editDeckController[deckType];
    }

    /// <summary>現在編集しているデッキのコントローラ</summary>
    public EditDeckController CurrentEditDeckCtrl
    {
        get
        {
            // Every property below goes through this getter, so they all follow the current
            // editDeckType.
            return this.editDeckController[this.editDeckType];
        }
    }

    /// <summary>現在編集しているデッキ番号</summary>
    public int TeamIndex
    {
        get
        {
            return CurrentEditDeckCtrl.TeamIndex;
        }
        set
        {
            CurrentEditDeckCtrl.TeamIndex = value;
        }
    }

    /// <summary>編集しているデッキの用途数</summary>
    public int TeamCount
    {
        get
        {
            return CurrentEditDeckCtrl.TeamCount;
        }
    }

    /// <summary>現在編集しているデッキそのもの</summary>
    public Deck CurrentEditDeck
    {
        get
        {
            // Indexes the controller's deck list by TeamIndex, and both come from the same
            // controller.
            return CurrentEditDeckCtrl.GetDeck[TeamIndex];
        }
    }

    /// <summary>現在編集しているデッキの一覧</summary>
    public List<Deck> DeckList
    {
        get
        {
            return CurrentEditDeckCtrl.GetDeck;
        }
    }

    /// <summary>現在編集しているデッキのメンバー</summary>
    public MemberInfo[] CreateDeckList
    {
        get
        {
            return CurrentEditDeckCtrl.CurrentDeck;
        }
    }

    /// <summary>デッキを複写しておく</summary>
    public void StoreDeck()
    {
        // Clears the pending-store flag, then records the team index and a clone of each deck.
        // isChangedDeck compares against these.
        this.isStoreDeck = false;
        this.lastTeamIndex = this.TeamIndex;
        this.lastDeck.Clear();
        foreach (var deck in this.DeckList)
        {
            this.lastDeck.Add(deck.Clone());
        }
    }

    /// <summary>複写したデッキとデッキがかわっているかどうかチェック</summary>
    public bool isChangedDeck()
    {
        // A different selected team counts as a change before any deck is compared.
        if (lastTeamIndex != TeamIndex)
        {
            return true;
        }
        // The loop bound is the stored copy's count, and each stored clone is compared with the
        // live deck at the same index.
        for (int deckIndex = 0; deckIndex < lastDeck.Count; ++deckIndex)
        {
            if (lastDeck[deckIndex] != DeckList[deckIndex])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>新規としてマーキングされているメンバーの新規印を削除する</summary>
    public void UpdateNew(MemberInfo memberInfo)
    {
        // Member numbers of zero or below and members not marked new are ignored. Otherwise the
        // mark is removed, saved and the badges refreshed.
        if (memberInfo.no <= 0)
        {
            return;
        }
        if (!go.playerInfo.isNewUnit(memberInfo.no))
        {
            return;
        }
        go.playerInfo.newUnits.Remove(memberInfo.no);
        go.playerInfo.Save();
        UpdateAllNewCount();
    }

    /// <summary>
    /// 新規としてマーキングされているメンバーの新規印を削除する
    /// </summary>
    public void UpdateNew(AuraBookInfo auraBookInfo)
    {
        // Ids below 20000 are skipped, as are aura books not marked new.
        if (auraBookInfo.id < 20000)
        {
            return;
        }

        if (!go.playerInfo.isNewAuraBook(auraBookInfo.id))
        {
            return;
        }
        go.playerInfo.newAuraBooks.Remove(auraBookInfo.id);
        go.playerInfo.Save();

        UpdateAllNewCount();
    }

    /// <summary>
    /// 色々な変更、通知マークのカウントに
    /// </summary>
    public NewCounts newCounts
    {
        get
        {
            return this._newCounts;
        }
        set
        {
            this._newCounts = value;
        }
    }

    /// <summary>
    /// 色々な変更、通知マークのカウントを更新します
    /// </summary>
    public void UpdateAllNewCount()
    {
        // The friend count is always reset to 0, so the friend tab badge shows only unopened
        // friend mails.
        newCounts.unit = go.playerInfo.newUnits.Count;
        newCounts.friend = 0;
        newCounts.mail = 0;
        for (int i = 0; i < go.playerInfo.friendMails.Count; ++i)
        {
            if (!go.playerInfo.friendMails[i].isOpened)
            {
                ++newCounts.mail;
            }
        }

        // Integer division gives whole gacha draws. For example, 250 points at 100 per draw shows
        // 2.
        newCounts.gacha = go.playerInfo.friendPoint / go.playerParamInfo.friendPointPerGacha;
        dataUnit.auraBookListNoticeIcon.count = go.playerInfo.newAuraBooks.Count;

        presentNoticeIcon.count = go.playerInfo.numNewMails;

        // Tab badges are assigned by position: index 0 shows new units, index 1 gacha draws, and
        // index 2 friends plus mail.
        tabNoticeIcons[0].count = newCounts.unit;
        tabNoticeIcons[1].count = newCounts.gacha;
        tabNoticeIcons[2].count = newCounts.friend + newCounts.mail;
    }
}
