/*
 * Handles the home screen's button, press and back events for friend confirmation, generic
 * dialogs, aura books, unit material checks, the quest/event menu tabs, gacha pages, EULA views,
 * help and serial pages. Most handlers do one of three things: change screen with TransitTo, send
 * a server request with StartConnecting plus a DialogFlowData that says where to return
 * afterwards, or pass the event to the page object that owns it. State shared with the rest of the
 * class includes the page fields, `go`, the stored back-transit modes, `selectedUnits`,
 * `gachaPhase` and `helpSelectTreeList`. Many handlers return early while the tutorial config
 * disables the matching feature.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CYSAREX;

public partial class HomeManager : Singleton<HomeManager>
{
    #region イベント
    /// <summary>
    /// Picks the friend request to send from the confirm page's type. Propose, Delete and ReqCancel
    /// take the id from friendInfo, while Accept and Reject take it from friendMailInfo. Only
    /// Propose uses ReadToBackPage. Every other type uses WriteToBackHome. A type that matches no
    /// branch does nothing.
    /// </summary>
    private void OnPressFriendConfirmOk()
    {
        if (pageFriendConfirm.type == Home.PageFriendConfirm.Type.Propose)
        {
            /// 申請
            StartConnecting(new ConnectTypeFriendRequest(friendInfo.userId), Home.DialogFlowData.ReadToBackPage);
        }
        else if (pageFriendConfirm.type == Home.PageFriendConfirm.Type.Delete)
        {
            /// フレンド一覧 削除
            StartConnecting(new ConnectTypeFriendRemove(friendInfo.userId), Home.DialogFlowData.WriteToBackHome);
        }
        else if (pageFriendConfirm.type == Home.PageFriendConfirm.Type.Accept)
        {
            /// フレンド申請 申請受理
            if (go.playerInfo.friends.Count >= go.playerInfo.friendSlotCount)
            {
                // Accepting is blocked before any request is sent once the friend count reaches
                // the slot count. For example, 50 friends with 50 slots opens this yellow-tinted
                // dialog and returns, because the check is >= and not >.
                pageGenericDialog.Open(TransitMode.FriendConfirm,
                        go.homeStringList.GetString(HomeGenericDialogEnum.Title_Friend_MyListFull), // フレンドリスト満杯
                        go.homeStringList.GetString(HomeGenericDialogEnum.Mes_Friend_MyListFull), // フレンドリストが満杯のため、フレンド申請を受理できませんでした。
                        new Color(1f, 1f, 0f, 1f), null);
                return;
            }
            StartConnecting(new ConnectTypeFriendAccept(friendMailInfo.userId), Home.DialogFlowData.WriteToBackHome);
        }
        else if (pageFriendConfirm.type == Home.PageFriendConfirm.Type.Reject)
        {
            /// フレンド申請 申請拒否
            StartConnecting(new ConnectTypeFriendReject(friendMailInfo.userId), Home.DialogFlowData.WriteToBackHome);
        }
        else if (pageFriendConfirm.type == Home.PageFriendConfirm.Type.ReqCancel)
        {
            /// 申請キャンセル(キャンセル受理の情報取得)
            StartConnecting(new ConnectTypeFriendRequestCancel(friendInfo.userId), Home.DialogFlowData.WriteToBackHome);
        }
    }

    /// <summary>
    /// Goes back to the screen that led to the confirm page. A proposal returns to the mode stored
    /// on the page itself. A deletion returns to the friend detail. Accept, reject and cancel all
    /// return to the friend list.
    /// </summary>
    private void OnPressFriendConfirmBack()
    {
        if ((pageFriendConfirm.type == Home.PageFriendConfirm.Type.Propose))
        {
            /// 申請
            TransitTo(pageFriendConfirm.proposeTransitMode);
        }
        else if ((pageFriendConfirm.type == Home.PageFriendConfirm.Type.Delete))
        {
            TransitTo(TransitMode.FriendDetail);
        }
        else if ((pageFriendConfirm.type == Home.PageFriendConfirm.Type.Accept)
            || (pageFriendConfirm.type == Home.PageFriendConfirm.Type.Reject)
            || (pageFriendConfirm.type == Home.PageFriendConfirm.Type.ReqCancel))
        {
            /// フレンド一覧
            /// フレンド申請 申請受理別
            TransitTo(TransitMode.FriendList);
        }
    }

    /// <summary>
    /// Forwards the press to the retry window held by the connecting page.
    /// </summary>
    private void OnPressRetryButton()
    {
        pageConnecting.m_retryWindow.OnPressRetry();
    }

    private void OnPressRetryCancelButton()
    {
        pageConnecting.m_retryWindow.OnPressCancel();
    }

    private void OnPressGenericDialogOk()
    {
        pageGenericDialog.Back();
    }

    /// <summary>
    /// Opens the generic dialog with no extra callback. nextTransitMode is passed through to the
    /// dialog.
    /// </summary>
    public void OpenGenericDialog(TransitMode nextTransitMode, string title, string info, Color bgColor)
    {
        pageGenericDialog.Open(nextTransitMode, title, info, bgColor, null);
    }

    private void ToTitle()
    {
        // Sets the wait status to Maintenance before the transition, so that status is already in
        // place when the title transition starts.
        SetConnectWaitStatus(ConnectWaitStatus.Maintenance);
        TransitTo(TransitMode.ToTitle);

    }

    private void ToStore()
    {
        // Opens the store link looked up from the global info-link table by its store key.
        Application.OpenURL(GlobalObject.instance.infoLinks.GetLinks(InfoLinks.Key.store));
    }

    private void ToSupport()
    {
        Application.OpenURL("http://support.example/contact");
    }

    /// <summary>
    /// Stores the page, the callback and the return mode in the confirm dialog. The Yes and No
    /// handlers below read them back from it later.
    /// </summary>
    public void OpenGenericConfirmDialog(Home.PageBase pageBase, Action eventCallback, TransitMode backTransitMode, string title, string info, Color bgColor)
    {
        pageGenericConfirmDialog.Open(pageBase, eventCallback, backTransitMode, title, info, bgColor);
    }

    /// <summary>
    /// Reports whether the open confirm dialog was opened on behalf of the given page. It compares
    /// by reference against the stored parent.
    /// </summary>
    public bool CheckParentPageConfirmDialog(Home.PageBase compare)
    {
        return (pageGenericConfirmDialog.parentPage == compare);
    }

    private void OnPressGenericConfirmDialogYes()
    {
        // On Yes, the stored callback runs first, and only then does the dialog transit to its
        // back mode. No skips the callback and only transits.
        pageGenericConfirmDialog.eventCallback();
        TransitTo(pageGenericConfirmDialog.backTransitMode);
    }

    private void OnPressGenericConfirmDialogNo()
    {
        TransitTo(pageGenericConfirmDialog.backTransitMode);
    }

    private void OnPressDeckCostOver()
    {
        TransitTo(TransitMode.EditDeck);
    }

    private void OnPressUnitOverSell()
    {
        TransitToViewUnit(PageViewUnit.Type.Sell);
    }

    private void OnPressUnitOverMix()
    {
        TransitToViewUnit(PageViewUnit.Type.StrMix);
    }

    /// <summary>
    /// Picks the screen the unit-slot shop returns to. BiscuitGemShop and Home are kept as they
    /// are. Any other back mode falls back to Gacha.
    /// </summary>
    private void OnPressUnitOverShop()
    {
        TransitMode mode;
        switch (backTransitMode)
        {
            case TransitMode.BiscuitGemShop:
                mode = TransitMode.BiscuitGemShop;
                break;
            case TransitMode.Home:
                mode = TransitMode.Home;
                break;
            default:
                mode = TransitMode.Gacha;
                break;
        }
        OpenUnitSlotShop(mode);
    }

    private void OnPressAuraBookOverSell()
    {
        TransitToViewAuraBook(Home.PageViewAuraBook.Type.Sell, TransitMode.EditAuraBook);
    }

    /// <summary>
    /// Same mapping as the unit-slot shop, except that the fallback is Home. So only a
    /// BiscuitGemShop back mode leads anywhere other than Home.
    /// </summary>
    private void OnPressAuraBookOverShop()
    {
        TransitMode mode;
        switch (backTransitMode)
        {
            case TransitMode.BiscuitGemShop:
                mode = TransitMode.BiscuitGemShop;
                break;
            case TransitMode.Home:
                mode = TransitMode.Home;
                break;
            default:
                mode = TransitMode.Home;
                break;
        }
        OpenAuraBookSlotShop(mode);
    }

    private void OnLongPressBookUnit()
    {
        // Records Book as the return point before opening the unit detail, so that leaving the
        // detail comes back to the book.
        unitDetailBackTransitMode = TransitMode.Book;
        TransitTo(TransitMode.UnitDetail);
    }

    /// <summary>
    /// Coroutine that sets both the fade target and the current fade to -1, then starts the
    /// epilogue story event for the stage. page.isPlay is cleared only in the event's finish
    /// callback, which also sets the fade target back to 0.
    /// </summary>
    private IEnumerator TaskPlayMissionEpilogue(PageMissionEpilogue page, StageInfo stageInfo)
    {
        targetFade = -1f;
        fade = -1f;
        while (fade != -1f)
        {
            yield return null;
        }

        StoryEventController sec = go.GetComponent<StoryEventController>();
        sec.StartEvent(stageInfo.epilogueEventId, StoryEvent.ResourceType.Mission, delegate (StoryEventEnviroment enviroment)
        {
            targetFade = 0f;
            page.isPlay = false;
        }, StoryEventController.Scene.Home, true);
    }

    private void OnPressAbilityIcon(HomeAbilityIcon icon)
    {
        // Builds the title and body from {0} templates with the icon's name and explanation. The
        // raw mouse position goes through VirtualResolution before it is used to place the window.
        VirtualResolution res = GetComponent<VirtualResolution>();

        string title = string.Format(go.homeStringList.GetString(HomeUnitDetailEnum.Mes_AbilityTitle), icon.GetName());    // {0}
        string info = string.Format(go.homeStringList.GetString(HomeUnitDetailEnum.Mes_AbilityInfo), icon.GetExplanation()); // {0}
        abilityWindow.OnShow(title, info, res.GetMousePosition(Input.mousePosition));
    }

    private void OnReleaseAbilityIcon()
    {
        abilityWindow.OnHide();
    }

    /// <summary>
    /// Select, Sell and View all open the same aura book list page. They differ only in the page
    /// type, and each returns to EditAuraBook.
    /// </summary>
    private void OnPressSelectAuraBook()
    {
        TransitToViewAuraBook(Home.PageViewAuraBook.Type.Select, TransitMode.EditAuraBook);
    }

    private void OnPressSellAuraBook()
    {
        TransitToViewAuraBook(Home.PageViewAuraBook.Type.Sell, TransitMode.EditAuraBook);
    }

    private void OnPressViewAuraBook()
    {
        TransitToViewAuraBook(Home.PageViewAuraBook.Type.View, TransitMode.EditAuraBook);
    }

    private void OnClickAuraBook(GameObject obj)
    {
        // A click passes the whole icon component to the page, while a press passes only the
        // icon's Index.
        AuraBookIcon icon = obj.GetComponent<AuraBookIcon>();
        pageViewAuraBook.ClickAuraBook(icon);
    }

    private void OnPressAuraBook(GameObject obj)
    {
        AuraBookIcon icon = obj.GetComponent<AuraBookIcon>();
        pageViewAuraBook.PressAuraBook(icon.Index);
    }

    private void OnLongPressAuraBook()
    {
        // Opens the detail in View mode for whatever auraBookDetailInfo holds at that moment,
        // returning to ViewAuraBook.
        OpenPageAuraBookDetail(pageViewAuraBook, auraBookDetailInfo, TransitMode.ViewAuraBook, AuraBookDetail.Mode.View);
    }

    public void EjectAuraBook()
    {
        // Sends a save request with the fixed argument 20000 in place of a selected aura book's
        // id.
        StartConnecting(new ConnectTypeSaveAuraBook(20000), Home.DialogFlowData.WriteToBackHome);
    }

    /// <summary>
    /// 詳細ページから離れるときの遷移先
    /// </summary>
    public TransitMode auraBookDetailBackTransitMode
    {
        get
        {
            return _auraBookDetailBackTransitMode;
        }
        set
        {
            _auraBookDetailBackTransitMode = value;
        }
    }

    /// <summary>
    /// Plain wrapper over its backing field. The detail Decide handler reads its id, and
    /// OpenPageAuraBookTradeSell writes it.
    /// </summary>
    public AuraBookInfo auraBookDetailInfo
    {
        get
        {
            return _auraBookDetailInfo;
        }
        set
        {
            _auraBookDetailInfo = value;
        }
    }

    private void OnPressAuraBookDetailDecide()
    {
        // Saves the aura book currently shown in the detail.
        StartConnecting(new ConnectTypeSaveAuraBook(auraBookDetailInfo.id), Home.DialogFlowData.WriteToBackHome);
    }

    private void OnPressAuraBookDetailBack()
    {
        TransitTo(auraBookDetailBackTransitMode);
    }

    public void OpenPageAuraBookDetail(Home.PageBase parentPage, AuraBookInfo auraBookInfo, TransitMode backTransitMode, AuraBookDetail.Mode mode)
    {
        pageAuraBookDetail.Open(parentPage, auraBookInfo, backTransitMode, mode);
    }

    /// <summary>
    /// True only when both conditions hold: the target mode is AuraBookDetail, and the detail page
    /// was opened by the given parent page. Either mismatch returns false.
    /// </summary>
    public bool CheckTransitAuraBookDetail(Home.PageBase compare, TransitMode transitMode)
    {
        if (transitMode != TransitMode.AuraBookDetail)
        {
            return false;
        }

        if (pageAuraBookDetail.parentPage != compare)
        {
            return false;
        }

        return true;
    }

    public void OpenPageAuraBookTradeSell(SortUnit.AuraBookItem auraBookItem)
    {
        // Stores the item's aura book as the detail info before opening the sell page, so later
        // detail handlers see the book being traded.
        auraBookDetailInfo = auraBookItem.auraBook;
        pageAuraBookTradeSell.Open(auraBookItem);
    }

    private void OnPressDecideTradeAuraBookSell()
    {
        // Reads the quantity and trade number from the panel into locals before the dialog opens.
        // The closure therefore sends the values shown at this press, even if the panel changes
        // before Yes is pressed.
        int tradeNum = dataAuraBookTradeSell.setNumPanel.TradeNumber;
        int tradeNo = dataAuraBookTradeSell.setNumPanel.TradeNo;
        string info = string.Format(go.homeStringList.GetString(HomeEditAuraBookEnum.Mes_Confirm_SellAuraBook),
            dataAuraBookTradeSell.setNumPanel.TradeSellValue);
        // The sale request is sent only from the confirm dialog's Yes callback. The dialog then
        // transits back to ViewAuraBook.
        pageGenericConfirmDialog.Open(pageAuraBookTradeSell, delegate
        {
            StartConnecting(new ConnectTypeSellAuraBook(tradeNo, tradeNum), Home.DialogFlowData.WriteToBackHome);

        }, TransitMode.ViewAuraBook, go.homeStringList.GetString(HomeEditAuraBookEnum.Title_Confirm_SellAuraBook), info, Color.white);
    }

    private void OnPressCancelTradeAuraBookSell()
    {
        TransitTo(TransitMode.ViewAuraBook);
    }

    public void OnPressRewardDialogOk()
    {
        pageHunterReport.OnPressRewardDialogOk();
    }

    public void StartDebugUserDelete()
    {
        StartConnecting(new ConnectTypeDebugUserDelete(), Home.DialogFlowData.ReadToBackPage);
    }
    
    /// <summary>
    /// 単一ステ変更時のオーバーフローチェック.
    /// </summary>
    /// <param name="mi"></param>
    /// <returns></returns>
    public bool IsBoostParamOverflow(MemberInfo mi)
    {
        Unit unit;
        int[] addParam = new int[(int)ParameterBoostData.ParameterType.Max];

        for (int i = 0; i < selectedUnits.Count; i++)
        {
            if (selectedUnits[i].unitId < 0)
            {
                continue;
            }

            unit = go.GetUnit(selectedUnits[i].unitId);

            for (int k = 0; k < (int)ParameterBoostData.ParameterType.Max; k++)
            {
                int value = unit.GetLimitedBoostParam(k);
                if (value <= 0)
                {
                    continue;
                }
                addParam[k] += value;
            }
        }

        // From here on, `unit` is the target, so the limits come from the target and not from any
        // material.
        unit = go.GetUnit(mi.unitId);
        // ステータスアップ上限なのでオーバーフロー判定を行う
        if ((mi.boost.Hp + addParam[(int)ParameterBoostData.ParameterType.HP]) > unit.GetLimitedBoostParam((int)ParameterBoostData.ParameterType.HP))
        {
            return true;
        }
        if ((mi.boost.Atk + addParam[(int)ParameterBoostData.ParameterType.Power]) > unit.GetLimitedBoostParam((int)ParameterBoostData.ParameterType.Power))
        {
            return true;
        }
        if ((mi.boost.Rng + addParam[(int)ParameterBoostData.ParameterType.Range]) > unit.GetLimitedBoostParam((int)ParameterBoostData.ParameterType.Range))
        {
            return true;
        }
        if ((mi.boost.Asp + addParam[(int)ParameterBoostData.ParameterType.AttackSpeed]) > unit.GetLimitedBoostParam((int)ParameterBoostData.ParameterType.AttackSpeed))
        {
            return true;
        }
        if ((mi.boost.Rsp + addParam[(int)ParameterBoostData.ParameterType.RecoverySpeed]) > unit.GetLimitedBoostParam((int)ParameterBoostData.ParameterType.RecoverySpeed))
        {
            return true;
        }
        if ((mi.boost.StunHp + addParam[(int)ParameterBoostData.ParameterType.StunHP]) > unit.GetLimitedBoostParam((int)ParameterBoostData.ParameterType.StunHP))
        {
            return true;
        }
        if ((mi.boost.Def + addParam[(int)ParameterBoostData.ParameterType.Defence]) > unit.GetLimitedBoostParam((int)ParameterBoostData.ParameterType.Defence))
        {
            return true;
        }
        if ((mi.boost.Critical + addParam[(int)ParameterBoostData.ParameterType.Critical]) > unit.GetLimitedBoostParam((int)ParameterBoostData.ParameterType.Critical))
        {
            return true;
        }
        if ((mi.boost.Spd + addParam[(int)ParameterBoostData.ParameterType.Speed]) > unit.GetLimitedBoostParam((int)ParameterBoostData.ParameterType.Speed))
        {
            return true;
        }
        if ((mi.boost.StunAtk + addParam[(int)ParameterBoostData.ParameterType.StunPower]) > unit.GetLimitedBoostParam((int)ParameterBoostData.ParameterType.StunPower))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 入力されている用途の無い素材を洗い出す.
    /// </summary>
    /// <returns>true で存在する.</returns>
    public bool IsPresentUnnecessaryMaterial(MemberInfo mi, MixMaterialIcon[] units)
    {
        bool isUnnecessary = false;
        Unit unit;
        int[] addParam = new int[(int)ParameterBoostData.ParameterType.Max];        // 現在の加算値
        // Row k holds stat k's value for each slot index of selectedUnits. Empty slots stay 0.
        int[][] addParamList = new int[(int)ParameterBoostData.ParameterType.Max][];// どのスロットで加算値が発生しているか
        for (int i = 0; i < addParamList.Length; i++) {
            addParamList[i] = new int[selectedUnits.Count];
        }

        // 素材の持つ加算値を洗い出す
        for (int i = 0; i < selectedUnits.Count; i++)
        {
            if (selectedUnits[i].unitId < 0)
            {
                continue;
            }

            unit = go.GetUnit(selectedUnits[i].unitId);

            for (int k = 0; k < (int)ParameterBoostData.ParameterType.Max; k++)
            {
                int value = unit.GetLimitedBoostParam(k);
                addParamList[k][i] = value;
                addParam[k] += value;
            }
        }

        unit = go.GetUnit(mi.unitId);

        // 全ステータスの比較
        for (int statusIndex = 0; statusIndex < (int)ParameterBoostData.ParameterType.Max; statusIndex++)
        {
            // 対象となるステータスID
            ParameterBoostData.ParameterType statusType = (ParameterBoostData.ParameterType)statusIndex;
            int boost = 0;

            switch (statusType)
            {
                case ParameterBoostData.ParameterType.HP:
                    boost = mi.boost.Hp;
                    break;
                case ParameterBoostData.ParameterType.Power:
                    boost = mi.boost.Atk;
                    break;
                case ParameterBoostData.ParameterType.Defence:
                    boost = mi.boost.Def;
                    break;
                case ParameterBoostData.ParameterType.Range:
                    boost = mi.boost.Rng;
                    break;
                case ParameterBoostData.ParameterType.AttackSpeed:
                    boost = mi.boost.Asp;
                    break;
                case ParameterBoostData.ParameterType.RecoverySpeed:
                    boost = mi.boost.Rsp;
                    break;
                case ParameterBoostData.ParameterType.Speed:
                    boost = mi.boost.Spd;
                    break;
                case ParameterBoostData.ParameterType.StunHP:
                    boost = mi.boost.StunHp;
                    break;
                case ParameterBoostData.ParameterType.StunPower:
                    boost = mi.boost.StunAtk;
                    break;
                case ParameterBoostData.ParameterType.Critical:
                    boost = mi.boost.Critical;
                    break;
                default:
                    // Any stat type outside the ten mapped above is not checked.
                    continue;
            }

            // ステータスアップ上限なのでオーバーフロー判定を行う.
            if ((boost + addParam[statusIndex]) > unit.GetLimitedBoostParam(statusIndex))
            {
                // Example: boost 30, limit 50 and added total 25 give overFlow 5 and nessarily 20.
                // The slot list for that stat, the 20 still allowed and the icons are handed to
                // SelectParamList.
                int overFlow = boost + addParam[statusIndex] - unit.GetLimitedBoostParam(statusIndex);  // オーバーフローしている為に不要な数値.
                int nessarily = unit.GetLimitedBoostParam(statusIndex) - boost;                         // 必要な数値.
                // 今加算している数値から上限に収まるように素材を選別.
                if (!SelectParamList(addParamList[statusIndex], nessarily, units))
                {
                    // A single stat whose selection fails is enough to make the result true. Every
                    // stat is still visited, because the loop does not stop early.
                    isUnnecessary = true;
                }
            }
        }

        return isUnnecessary;
    }
    /// <summary>
    /// 値をSwapします.
    /// </summary>
    public void Swap<T>(ref T valueL, ref T valueR)
    {
        // Swaps the two values through a temporary variable.
        T temp = valueL;
        valueL = valueR;
        valueR = temp;
    }

    /// <summary>
    /// 素材のアイコンビットを0にします.
    /// </summary>
    /// <param name="useMaterial">素材使用状態のビット.</param>
    /// <param name="paramList">使用状態が0のindexを調べる.</param>
    private void SetMixMaterialIcon(int useMaterial, int[] paramList, MixMaterialIcon[] units)
    {
        // Bit i of useMaterial stands for slot i. A slot that gives this stat (value > 0) but has
        // its bit cleared is shown as boost-max, drawn in the off colour and disabled. Example:
        // paramList {5,0,7} with useMaterial 0b001 affects only slot 2.
        string boostMax = go.homeStringList.GetString(HomeUnitViewEnum.Mes_Stat_BoostMax);
        for (int i = 0; i < paramList.Length; i++)
        {
            if (paramList[i] <= 0)
            {
                continue;
            }

            if ((useMaterial & (1 << i)) <= 0)
            {
                units[i].SetStatLabel(true, boostMax);
                units[i].SetIconColor(false);
                units[i].IconEnable = false;
            }
        }
    }

    /// <summary>
    /// 対象のユニットが持つ加算ステータス値上限分を返します.
    /// </summary>
    private int GetSingleBoostParam(MemberInfo mi)
    {
        // Returns the first positive limited boost, scanning the stat types in index order. It
        // returns 0 when the unit is not a parameter-up material or has no positive value.
        Unit unit = go.GetUnit(mi.unitId);
        if (!unit.IsParamUpMaterial)
        {
            return 0;   // バフ対象じゃない.
        }

        for (int i = 0; i < (int)ParameterBoostData.ParameterType.Max; i++)
        {
            if (unit.GetLimitedBoostParam(i) > 0)
            {
                return unit.GetLimitedBoostParam(i);
            }
        }

        return 0;
    }

    /// <summary>
    /// 対象のユニットが持つ加算ステータス値を返します.
    /// </summary>
    private void GetAllBoostParam(MemberInfo mi, ref int[] value)
    {
        // Adds each stat's limited boost into the caller's array at the same index, stopping at
        // the array's end. A non-material unit leaves the array untouched.
        Unit unit = go.GetUnit(mi.unitId);
        if (!unit.IsParamUpMaterial)
        {
            return;   // バフ対象じゃない.
        }

        for (int i = 0; i < (int)ParameterBoostData.ParameterType.Max; i++)
        {
            if (i >= value.Length)
            {
                break;
            }
        
            value[i] += unit.GetLimitedBoostParam(i);
        }
    }

    /// <summary>
    /// Maps a rank-order index onto the matching boost parameter index. The rank type Max maps to
    /// StunHP as written. Any value outside the listed cases gives -1.
    /// </summary>
    public int ConvertEnumRankToBoost(int typeFrom)
    {
        switch ((ParamRankList.RankOrderType)typeFrom)
        {
            case ParamRankList.RankOrderType.Hp: return (int)ParameterBoostData.ParameterType.HP;
            case ParamRankList.RankOrderType.Atk: return (int)ParameterBoostData.ParameterType.Power;
            case ParamRankList.RankOrderType.AtkRange: return (int)ParameterBoostData.ParameterType.Range;
            case ParamRankList.RankOrderType.AtkSpeed: return (int)ParameterBoostData.ParameterType.AttackSpeed;
            case ParamRankList.RankOrderType.Recovery: return (int)ParameterBoostData.ParameterType.RecoverySpeed;
            case ParamRankList.RankOrderType.Max: return (int)ParameterBoostData.ParameterType.StunHP;
            case ParamRankList.RankOrderType.Def: return (int)ParameterBoostData.ParameterType.Defence;
            case ParamRankList.RankOrderType.Critical: return (int)ParameterBoostData.ParameterType.Critical;
            case ParamRankList.RankOrderType.MoveSpeed: return (int)ParameterBoostData.ParameterType.Speed;
            case ParamRankList.RankOrderType.StunAtk: return (int)ParameterBoostData.ParameterType.StunPower;
            default: return -1;
        }

    }
    // コンビ相手を取得
    public MemberInfo GetCombiPartner(MemberInfo[] deck, int index)
    {
        // A null deck, a partner slot outside the array, or an empty partner entry all give null.
        // Otherwise the result is the partner's Clone() and not the deck entry itself.
        if (deck == null)
        {
            return null;
        }
        int partnerSlot = go.GetPartnerDeckIndex(index, true);
        if (partnerSlot < 0 || partnerSlot >= deck.Length || deck[partnerSlot] == null)
        {
            return null;
        }
        return deck[partnerSlot].Clone();
    }
    // コンビ相手があり、メインである場合
    public bool IsDoubleCharacterSub(MemberInfo[] deck, int index)
    {
        // True only when a partner exists and that partner reports itself as the main of a double
        // character. That makes the slot at index its sub.
        MemberInfo partner = GetCombiPartner(deck, index);
        if (partner == null)
        {
            return false;
        }
        return partner.IsDoubleCharacterMain();
    }
    private void OnPressTogetherButton()
    {
        // The view unit type depends on go.RegularPageDisp and is set before the transition, so
        // the view page opens in that mode.
        pageViewUnit.type = go.RegularPageDisp ? PageViewUnit.Type.TogetherOTEREIS : PageViewUnit.Type.Together;
        TransitTo(TransitMode.ViewUnit);
    }

    private void OnPressHomePlate(GameObject obj)
    {
        HomePlate plate = obj.GetComponent<HomePlate>();

        // Stores the tapped plate's member as the detail target and Home as the return point
        // before opening the detail.
        unitDetailMemberInfo = plate.memberInfo;
        unitDetailBackTransitMode = TransitMode.Home;
        TransitTo(TransitMode.UnitDetail);
    }

    private void OnClickButtonMission()
    {
        if (TutorialController.instance.isTutorial && TutorialController.instance.homeConfig.home.disableMission)
        {
            return;
        }
        // Quest keeps its index. HardQuest falls back to Quest, and also writes Quest back into
        // go.dungeonTypeIndex, if the hard dungeon or hard missions are not open or there are no
        // hard dungeons. Any other type opens Quest without changing the stored index. The Quest
        // tab is reloaded in every case.
        int index = 0;
        switch ((DungeonType)go.dungeonTypeIndex)
        {
            case DungeonType.Quest:
                index = go.dungeonTypeIndex;
                break;
            case DungeonType.HardQuest:
                index = go.dungeonTypeIndex;
                if (!go.dungeonInfo.IsOpen(DungeonInfo.Type.Hard) || !go.missionInfo.IsOpen(DungeonInfo.Type.Hard) || 
                    (go.dungeonInfo[(int)DungeonInfo.Type.Hard].Length <= 0))
                {
                    go.dungeonTypeIndex = (int)DungeonType.Quest;
                    index = go.dungeonTypeIndex;
                }
                break;
            default:
                index = (int)DungeonType.Quest;
                break;
        }
        OnClickButtonMission(index);
        OnReloadPageMenu(CategoryManager.Page.Quest);
    }

    private void OnClickButtonHardMission()
    {
        if (TutorialController.instance.isTutorial && TutorialController.instance.homeConfig.home.disableEvent)
        {
            return;
        }
        // Unlike the other menu buttons, this one does not reload a category tab.
        OnClickButtonMission((int)DungeonType.HardQuest);
    }

    private void OnClickButtonArena()
    {
        // Sets the arena type to Top before the loading transition, so it is already set when the
        // loading mode starts.
        SceneManagerArena.SetArenaType(SceneManagerArena.ArenaType.Top);
        TransitTo(TransitMode.ArenaLoading);
        OnReloadPageMenu(CategoryManager.Page.Arena);
    }

    private void OnClickButtonSpecial()
    {
        if (TutorialController.instance.isTutorial && TutorialController.instance.homeConfig.home.disableEvent)
        {
            return;
        }
        OnClickButtonMission((int)DungeonType.Event);
        OnReloadPageMenu(CategoryManager.Page.Event);
    }

    private void OnClickButtonHunter()
    {
        if (TutorialController.instance.isTutorial && TutorialController.instance.homeConfig.home.disableEvent)
        {
            return;
        }
        // Sets the hunter mission type before the loading transition. The same pattern is used for
        // the treasure hunter below.
        SceneHunterMission.SetHxMType(SceneHunterMission.HunterMissionType.Top);
        TransitTo(TransitMode.HunterMissionLoading);
        OnReloadPageMenu(CategoryManager.Page.HxM);
    }

    private void OnClickButtonTreasure()
    {
        if (TutorialController.instance.isTutorial && TutorialController.instance.homeConfig.home.disableEvent)
        {
            return;
        }
        SceneManagerTreasureHunter.SetTreasureHunterType(SceneManagerTreasureHunter.TreasureHunterType.Top);
        TransitTo(TransitMode.TreasureHunterLoading);
        OnReloadPageMenu(CategoryManager.Page.Treasure);
    }

    /// <summary>
    /// Waits one frame at a time until the hunter mission loader exists, then runs the callback if
    /// one was given.
    /// </summary>
    private IEnumerator LoadHunterMissonSceneCoroutine(Action callback)
    {
        while (!HunterMissionSceneLoader.IsExist())
        {
            yield return null;
        }

        if (callback != null)
        {
            callback();
        }
    }

    private void OnClickButtonMission(int index)
    {
        // Resets the mission top page's phase before opening it at the requested dungeon index.
        pageMissionTop.InitPhase();
        pageMissionTop.OpenPage(index);
    }

    private void OnClickButtonMenu()
    {
        if (TutorialController.instance.isTutorial && TutorialController.instance.homeConfig.home.disableMenu)
        {
            return;
        }
        TransitTo(TransitMode.Etc);
    }

    /// <summary>
    /// 更新表示
    /// </summary>
    public void OnUpdatePageMenu()
    {
        // Quest and HardQuest share the Quest tab, and Event has its own tab. Any other dungeon
        // type reloads nothing.
        switch ((DungeonType)go.dungeonTypeIndex)
        {
            case DungeonType.Quest:
            case DungeonType.HardQuest:
                OnReloadPageMenu(CategoryManager.Page.Quest);
                break;
            case DungeonType.Event:
                OnReloadPageMenu(CategoryManager.Page.Event);
                break;
        }
    }

    /// <summary>
    /// 再表示
    /// </summary>
    public void OnReloadPageMenu(CategoryManager.Page page)
    {
        // The retry token and hash are cleared before the early return. That means they are
        // cleared even when the tab stays the same, while the page reset runs only when the tab
        // changes.
        go.ClearRetryToken();
        go.ClearHash();
        int tabIndex = (int)page;
        if (go.categoryTypeIndex == tabIndex)
        {
            return;
        }
        go.categoryTypeIndex = tabIndex;
        // 指定のページを再表示させる.
        pageHome.categoryManager.ResetPage(tabIndex);
    }

    private void OnPressErrorCancel()
    {
        pageError.ErrorCancel();
    }

    private void LoadTask(Func<IEnumerator> _ev)
    {
        // Calls the factory to create the enumerator and runs it as a coroutine on this component.
        StartCoroutine(_ev());
    }

    private void OnPressDailyUpdateView()
    {
        pageDailyUpdate.NextPhase();
    }

    public void ChangeGachaPhase(GachaPhase phase)
    {
        // Records which gacha screen is active. GachaBack and CheckGachaBack branch on this value.
        gachaPhase = phase;
    }

    /// <summary>
    /// ガチャ画面での戻る操作
    /// </summary>
    /// <returns>戻る操作が許可されていない場合にFalse</returns>
    public bool GachaBack()
    {
        // Does nothing and returns false while back is not allowed. A phase with no case below
        // still returns true after the check without doing anything.
        if (!CheckGachaBack())
        {
            return false;
        }

        switch (gachaPhase)
        {
            case GachaPhase.Top:
                TransitTo(TransitMode.Home);
                break;
            case GachaPhase.Confirm:
                pageConfirmGacha.BackClose(false);
                break;
            case GachaPhase.Webview:
                WebViewWindow.Instance.CloseURL();
                break;
        }

        return true;
    }

    /// <summary>
    /// ガチャ画面での戻る操作が許可されているかチェックする
    /// </summary>
    /// <returns>戻る操作が許可されている場合にTrue</returns>
    private bool CheckGachaBack()
    {
        // Top allows back only while the gacha page covers the current transit mode. Confirm needs
        // the dialog open and not tweening. Webview refuses back while the web view window reports
        // active. Phases not listed allow back.
        switch (gachaPhase)
        {
            case GachaPhase.Top:
                if (!pageGacha.isOnTransitMode(go.transitMode))
                {
                    return false;
                }
                break;
            case GachaPhase.Confirm:
                if (!pageConfirmGacha.IsOpen)
                {
                    return false;
                }
                if (pageConfirmGacha.isActiveTween())
                {
                    return false;
                }
                break;
            case GachaPhase.Webview:
                if (WebViewWindow.Instance.isActive())
                {
                    return false;
                }
                break;
        }
        return true;
    }

    private void OnClickGachaNextPage()
    {
        if (TutorialController.isReady && TutorialController.instance.isTutorial && TutorialController.instance.homeConfig.gacha.disableChangePage)
        {
            return;
        }

        if (pageConfirmGacha.IsOpen)
        {
            return;
        }
        // Next moves the page by -1 and Back by +1. Both are ignored while the confirm dialog is
        // open or the tutorial disables page changes.
        pageGacha.OnPressPageMove(-1);
    }

    private void OnClickGachaBackPage()
    {
        if (TutorialController.isReady && TutorialController.instance.isTutorial && TutorialController.instance.homeConfig.gacha.disableChangePage)
        {
            return;
        }

        if (pageConfirmGacha.IsOpen)
        {
            return;
        }
        pageGacha.OnPressPageMove(1);
    }

    private void OnPressMoveIndex(GachaMarkerButton button)
    {
        if (button.markerIndex == flickView.index)
        {
            return;
        }

        // The old index is saved before flickView.index is overwritten, because the direction
        // search below needs both values.
        int oldIndex = flickView.index;
        int newIndex = button.markerIndex;

        /// ０番目から１番目に移動したい場合 または０番目から逆の１番目に移動したい場合
        /// ○○方向に移動させて最短で行きたい
        flickView.index = button.markerIndex;
        int diff = 0;
        // Tries distances 1, 2 and so on, checking forward before backward, and wraps with
        // Mathf.Repeat. Example: 5 markers, old 0, new 4. At distance 1, forward gives 1 but
        // backward gives Repeat(-1,5)=4, so velocity becomes 1. At equal distances, the forward
        // check wins and velocity becomes -1.
        for (int i = 0; i < flickView.count; ++i)
        {
            diff = i + 1;
            if ((int)Mathf.Repeat(oldIndex + diff, flickView.count) == newIndex)
            {
                flickView.velocity = -1.0f;
                break;
            }
            else if ((int)Mathf.Repeat(oldIndex - diff, flickView.count) == newIndex)
            {
                flickView.velocity = 1.0f;
                break;
            }
        }

        // Clears the drag flag so the set velocity is not overridden by a drag.
        flickView.isDrag = false;
    }

    /// <summary>
    /// Point, rare and special scouts differ only in the index passed to the page (0, 1 and 2).
    /// Special has no tutorial gate.
    /// </summary>
    private void OnPressPointGacha()
    {
        if (TutorialController.instance.isTutorial && TutorialController.instance.homeConfig.gacha.disableScout)
        {
            return;
        }
        //ガシャページの遷移でHomeManagerが管理しなくなる
        pageGacha.OnPressScout(0);
    }

    private void OnPressRareGacha()
    {
        if (TutorialController.instance.isTutorial && TutorialController.instance.homeConfig.gacha.disableRare)
        {
            return;
        }
        pageGacha.OnPressScout(1);
    }

    private void OnPressSpecialGacha()
    {
        pageGacha.OnPressScout(2);
    }

    private void OnPressEventGachaOk()
    {
        pageEventGacha.OnPress();
    }

    private void OnPressGachaResultUnit(GameObject obj)
    {
        pageResultGacha.OnPress(obj.GetComponent<MUnit>());
    }

    private void OnLongPressResultGacha()
    {
        pageResultGacha.OnLongPress();
    }

    private void OnPressResultGachaOk()
    {
        // Each result action runs only when the page reports that it is currently allowed.
        if (!pageResultGacha.IsPressOK())
        {
            return;
        }

        pageResultGacha.OnPressOK();
    }

    private void OnPressResultGachaSkip()
    {
        if (!pageResultGacha.IsPressSkip())
        {
            return;
        }

        pageResultGacha.OnPressSkip();
    }

    /// <summary>
    /// True when the result page currently allows either OK or Skip.
    /// </summary>
    public bool CheckResultGachaBack()
    {
        if (pageResultGacha.IsPressOK() || pageResultGacha.IsPressSkip())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// ガチャ結果画面での戻る操作
    /// </summary>
    /// <returns></returns>
    public bool ResultGachaBack()
    {
        // Tries OK first and falls back to Skip. It returns true as soon as one of them reports
        // that it acted.
        if (pageResultGacha.OnPressOK())
        {
            return true;
        }
        if (pageResultGacha.OnPressSkip())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The table view is blocked during the tutorial only once the tutorial controller is ready.
    /// The other confirm buttons check isTutorial without that guard.
    /// </summary>
    private void OnPressOpenTableView()
    {
        if (TutorialController.isReady && TutorialController.instance.isTutorial)
        {
            return;
        }
        pageConfirmGacha.OnPressButton(ConfirmGachaPressType.OpenView);
    }

    private void OnPressConfirmBack()
    {
        if (TutorialController.instance.isTutorial)
        {
            return;
        }
        pageConfirmGacha.OnPressButton(ConfirmGachaPressType.Back);
    }

    private void OnPressGachaToShop()
    {
        if (TutorialController.instance.isTutorial)
        {
            return;
        }
        pageConfirmGacha.OnPressButton(ConfirmGachaPressType.Shop);
    }

    /// <summary>
    /// Each execute button forwards its scout type to the confirm page, gated by its own tutorial
    /// flag. The rare multi button is gated by disableRare, while the single and event buttons are
    /// gated by disableStartOne.
    /// </summary>
    private void OnPressPointGachaOne()
    {
        if (TutorialController.instance.isTutorial && TutorialController.instance.homeConfig.gacha.disableStartOne)
        {
            return;
        }
        pageConfirmGacha.OnPressButton(ConfirmGachaPressType.Scout1);
    }

    private void OnPressPointGachaMulti()
    {
        if (TutorialController.instance.isTutorial && TutorialController.instance.homeConfig.gacha.disableStartMulti)
        {
            return;
        }
        pageConfirmGacha.OnPressButton(ConfirmGachaPressType.Scout10);
    }

    private void OnPressRareGachaExec()
    {
        if (TutorialController.instance.isTutorial && TutorialController.instance.homeConfig.gacha.disableStartOne)
        {
            return;
        }
        pageConfirmGacha.OnPressButton(ConfirmGachaPressType.Premium);
    }

    private void OnPressRareGachaMultiExec()
    {
        if (TutorialController.instance.isTutorial && TutorialController.instance.homeConfig.gacha.disableRare)
        {
            return;
        }
        pageConfirmGacha.OnPressButton(ConfirmGachaPressType.PremiumMulti);
    }

    private void OnPressEventGachaExec()
    {
        if (TutorialController.instance.isTutorial && TutorialController.instance.homeConfig.gacha.disableStartOne)
        {
            return;
        }
        pageConfirmGacha.OnPressButton(ConfirmGachaPressType.Event);
    }

    private void OnPressEtcRewardTest()
    {
        TransitTo(TransitMode.Reward);
    }

    private void OnClickEtcButton(GameObject obj)
    {
        pageEtc.OnClick(obj.GetComponent<EtcButton>());
    }

    public void OpenEulaProxy(AppNet.Phase _EulaPhase, TransitMode _mode)
    {
        // The phase and mode are stored before branching, because the return handler below reads
        // EulaPhase. Only the plain EULA phase goes to the local select screen. Every other phase
        // is fetched through a connection.
        EulaPhase = _EulaPhase;
        EulaTransitMode = _mode;                //モード保存

        if (_EulaPhase == AppNet.Phase.Eula)
        {             // EULA
            TransitTo(TransitMode.EulaSelect);  // シーン遷移
        }
        else
        {
            StartConnecting(new ConnectTypeEula(_EulaPhase, _mode), Home.DialogFlowData.ReadToBackPage);
        }
    }

    private void OnButtonShowEulaReturnFromEula()
    {
        // For the plain EULA phase, the return goes to ShopConfirmAge if that was the previous
        // mode. Otherwise it goes to Etc when the confirmation toggle is on, or else sends the
        // text page back to the EULA select screen. Credit and copy return to Etc, settle and
        // commerce return to GemShop, and other phases do nothing.
        switch (EulaPhase)
        {
            case AppNet.Phase.Eula:
                if (previousTransitMode == TransitMode.ShopConfirmAge)
                {
                    TransitTo(TransitMode.ShopConfirmAge);
                }
                else if (EulaConfirmationTween.isOn)
                {
                    TransitTo(TransitMode.Etc);
                }
                else
                {
                    pageViewText.SetTransit(TransitMode.EulaSelect);
                }
                break;

            case AppNet.Phase.EulaCredit:
            case AppNet.Phase.EulaCopy:
                TransitTo(TransitMode.Etc);
                break;

            case AppNet.Phase.EulaSettle:
            case AppNet.Phase.Eulacommerce:
                TransitTo(TransitMode.GemShop);
                break;
        }
    }

    private bool BackInfoPage()
    {
        // Closes the web view and reports the back as handled only while the window is not active.
        // Otherwise it returns false without closing.
        if (CheckBackInfoPage())
        {
            WebViewWindow.Instance.CloseURL();
            return true;
        }
        return false;
    }

    /// <summary>
    /// NEWSなどのWEBインフォ表示ページ表示の際の戻る操作
    /// </summary>
    /// <returns></returns>
    private bool CheckBackInfoPage()
    {
        return !WebViewWindow.Instance.isActive();
    }

    private void OnClickNewsButton(GameObject obj) { pageNews.OnClick(obj.GetComponent<NewsButton>()); }
    /// <summary>
    /// Applies isEnable to the back button display for one update only. The stored isTabEnabled is
    /// restored right after UpdateBackButtonEnable, so later updates use the original value.
    /// </summary>
    public void BackButtonEnable(bool isEnable)
    {
        bool _oldBackButtonEnable = isTabEnabled;
        isTabEnabled = isEnable;
        UpdateBackButtonEnable();
        isTabEnabled = _oldBackButtonEnable;
    }
    /// <summary>
    /// helpSelectTreeList acts as a path of opened help nodes. With nothing left, back returns to
    /// Etc. Otherwise the last node is removed and the page is rebuilt from the shorter path.
    /// </summary>
    private void OnPressHelpBack()
    {
        if (helpSelectTreeList.Count == 0)
        {
            BackTo(TransitMode.Etc);
        }
        else
        {
            helpSelectTreeList.RemoveAt(helpSelectTreeList.Count - 1);
            pageHelp.Start();
        }
    }
    private void OnClickHelpButton(GameObject obj) { pageHelp.OnClick(obj.GetComponent<HelpButton>()); }
    private void OnPressHelpContentOk()
    {
        // Removes the last node without the empty check made in OnPressHelpBack, so it relies on
        // the list holding at least one entry.
        helpSelectTreeList.RemoveAt(helpSelectTreeList.Count - 1);
        pageHelp.Start();
    }

    private void OnClickSerialOpenURL(GameObject obj)
    {
        // Opens whatever URL the tapped button's OpenURLButton holds.
        Application.OpenURL(obj.GetComponent<OpenURLButton>().URLPath);
    }

    private bool isSerialAction()
    {
        // Input is accepted only when all three conditions hold: no connection is running, no
        // serial tweens are active, and the current mode is Serial.
        bool isAction = (isConnecting || serialManager.IsActiveTweens() || go.transitMode != TransitMode.Serial);
        // 入力を受け付ける=true
        return !isAction;
    }

    private void OnPressInvitateStart() { pageSerial.ChangePhase(PageSerial.SerialPhase.InOROut); }

    private void OnPressOpenSerialView(GameObject button)
    {
        // Pulls the OpenURLButton off the pressed object and passes it to the overload that takes
        // the component.
        OnPressOpenSerialView(button.GetComponent<OpenURLButton>());
    }
    #endregion
}
