/*
 * Runs the arena screens of the home scene. A singleton manager builds page objects for the shared
 * frame, top, reward, ranking, confirm, result and subject views, adds them to the home manager's
 * page list, and routes button handlers to server connections or screen transitions. Each page
 * claims the TransitMode values it is active for through isOnTransitMode, and its Start and Update
 * drive that view's widgets. Arena state (ids, floors, points, opponents, deck) is shared through
 * the global object, and navigation state (transit mode, back button, long-press callback) through
 * the home manager. The result page runs a timed phase machine that animates the points, shows
 * floor-up and reward dialogs one at a time, and then returns to the arena top.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CYSAREX;
using UnityEngine;
using static HomeCRL;
using Arena;
using System.Text;
using LorriRix.Arena;

/// <summary>
/// アリーナ用のManager
/// </summary>
public partial class HomeManagerArena : CYSAREX.Singleton<HomeManagerArena>
{
    #region Private variables
    /// <summary>
    /// Backing field for hm. Start fills it with HomeManager.Instance; until then it is null, so
    /// any handler or Awake method that reaches through hm earlier throws a NullReferenceException.
    /// </summary>
    private HomeManager _hm;
    private HomeManagerArena _hma;
    /// <summary>
    /// Backing field for go. Start fills it with GlobalObject.instance; every page reads arena ids,
    /// floors, points and string tables through it.
    /// </summary>
    private GlobalObject _go;
    #endregion

    #region Public variables
    /// <summary>
    /// Scene references for every arena widget, dialog and effect prefab. No code here assigns it,
    /// so it must be set before AwakeArenaTop or AwakeArenaResult runs, because the page
    /// constructors read its root transforms and components straight away.
    /// </summary>
    public ArenaObjects arenaObjects;

    // 各Pageの参照を保持
    public PageArenaCommon pageArenaCommon;
    /// <summary>
    /// The page fields below are replaced each time AwakeArenaTop or AwakeArenaResult runs.
    /// Handlers use whatever instance was created last.
    /// </summary>
    public PageArenaTop pageArenaTop;
    public PageArenaReward pageArenaReward;
    public PageArenaRanking pageArenaRanking;
    public PageArenaConfirm pageArenaConfirm;
    /// <summary>
    /// Only AwakeArenaResult creates this page. The result-dialog handlers near the end of the
    /// class go through it, so they need that Awake path to have run.
    /// </summary>
    public PageArenaResult pageArenaResult;
    public PageArenaSubject pageArenaSubject;
    #endregion

    #region Properties

    /// <summary>
    /// homeManagerを直接参照する
    /// </summary>
    public HomeManager hm
    {
        // Returns the cached HomeManager instance, not a fresh Instance lookup, so the value is
        // whatever Start stored.
        get { return _hm; }
        private set { _hm = value; }
    }

    /// <summary>
    /// アリーナ用homeManagerを直接参照する
    /// </summary>
    public HomeManagerArena hma
    {
        get { return _hma; }
        private set { _hma = value; }
    }

    /// <summary>
    /// GlobalObject
    /// </summary>
    public GlobalObject go
    {
        // Returns the cached GlobalObject from Start.
        get { return _go; }
        private set { _go = value; }
    }

    /// <summary>
    /// Read-only alias for arenaObjects. The nested pages reach every widget as hma.ao, so this and
    /// arenaObjects are the same object.
    /// </summary>
    public ArenaObjects ao
    {
        get { return arenaObjects; }
    }

    #endregion

    /// <summary>
    /// シングルトンを適応させた場合、自動でそのゲームオブジェクトへアタッチされるはずのカメラを自動で無効にする
    /// </summary>
    protected override void OnAwake()
    {
        // If the singleton's GameObject has a Camera, it is switched off rather than removed. A
        // GameObject without one is left untouched.
        if (GetComponent<Camera>() != null)
        {
            GetComponent<Camera>().enabled = false;
        }
    }

    /// <summary>
    /// Destroyed時に呼ばれる関数
    /// </summary>
    protected override void OnDestroyFunc()
    {
    }

    /// <summary>
    /// Managerの初期化
    /// </summary>
    /// <returns></returns>
    private IEnumerator Start()
    {
        // Unity runs an IEnumerator Start as a coroutine. Both assignments happen on its first
        // step, and the yield break then ends the coroutine at once, so the method behaves like a
        // plain Start that fills hm and go.
        hm = HomeManager.Instance;
        go = GlobalObject.instance;

        yield break;
    }

    #region ArenaTop
    /// <summary>
    /// Builds the pages for entering the arena from outside a battle: common, top, reward, ranking,
    /// confirm and subject, in that order. It does not build the result page.
    /// </summary>
    public void AwakeArenaTop()
    {
        // 各Pageを生成
        hm.pages.Add(pageArenaCommon = new PageArenaCommon(this, arenaObjects.rootArenaCommon));
        // Each constructor receives this manager and its own root from arenaObjects. Several
        // constructors read arenaObjects widgets, so those must already exist.
        hm.pages.Add(pageArenaTop = new PageArenaTop(this, arenaObjects.rootArenaTop));
        hm.pages.Add(pageArenaReward = new PageArenaReward(this, arenaObjects.rootArenaReward));
        hm.pages.Add(pageArenaRanking = new PageArenaRanking(this, arenaObjects.rootArenaRanking));
        hm.pages.Add(pageArenaConfirm = new PageArenaConfirm(this, arenaObjects.rootArenaConfirm));
        hm.pages.Add(pageArenaSubject = new PageArenaSubject(this, arenaObjects.rootArenaSubject));
    }

    public void StartArenaTop()
    {
        // Asks the home manager to fetch the current arena's info with the ReadToBackPage dialog
        // flow. PageArenaTop.Start calls this when go.arenaReturnTop is set.
        hm.StartConnecting(
             new HomeManager.ConnectTypeArenaInfo()
             , Home.DialogFlowData.ReadToBackPage
            );
    }

    public void ReturnArenaTop()
    {
        // Setting the flag before the transition means PageArenaTop.Start sees it and calls
        // StartArenaTop, so the top screen reloads arena info after a result.
        go.arenaReturnTop = true;

        hm.TransitTo(TransitMode.ArenaTop);
    }

    /// <summary>
    /// Same page set as AwakeArenaTop plus PageArenaResult, inserted before the subject page, for
    /// entering the arena on the way back from a battle.
    /// </summary>
    public void AwakeArenaResult()
    {
        // 各Pageを生成
        hm.pages.Add(pageArenaCommon = new PageArenaCommon(this, arenaObjects.rootArenaCommon));
        hm.pages.Add(pageArenaTop = new PageArenaTop(this, arenaObjects.rootArenaTop));
        hm.pages.Add(pageArenaReward = new PageArenaReward(this, arenaObjects.rootArenaReward));
        hm.pages.Add(pageArenaRanking = new PageArenaRanking(this, arenaObjects.rootArenaRanking));
        hm.pages.Add(pageArenaConfirm = new PageArenaConfirm(this, arenaObjects.rootArenaConfirm));
        hm.pages.Add(pageArenaResult = new PageArenaResult(this, arenaObjects.rootArenaResult));
        hm.pages.Add(pageArenaSubject = new PageArenaSubject(this, arenaObjects.rootArenaSubject));
    }

    public void StartArenaResult()
    {
        // The result page's Start then begins its phase machine by sending the end-of-battle
        // request.
        hm.TransitTo(TransitMode.ArenaResult);
    }

    private void OnPressArenaReward(GameObject obj)
    {
        // Points the reward view at the arena that is currently running. PageArenaRanking.OnBack
        // also compares arenaIdRankingCurrent with arenaId to decide where Back leads.
        go.arenaIdRankingCurrent = go.arenaId;

        hm.TransitTo(TransitMode.ArenaReward);
    }

    private void OnPressArenaRanking(GameObject obj)
    {
        // When the arena is Close there is no live ranking, so the player's record list is loaded
        // instead. In every other state the all-player ranking for the current arena is loaded.
        // Both requests use the TransitTo finish type, so the screen change waits for the
        // response.
        if (go.GetArenaStat() == ArenaState.Close)
        {
            hm.arenaApi.StartConnectingArenaRecord(ArenaApi.RecordFinishedType.TransitTo);
        }
        else
        {
            hm.arenaApi.StartConnectingArenaRankingAll(go.arenaId, ArenaApi.RankingFinishedType.TransitTo);
        }
    }

    private void OnPressArenaEditDeck(GameObject obj)
    {
        // Deck editing is blocked once a battle start countdown has begun or the game transition
        // is under way, so the deck cannot change under a match that is starting.
        if (!hm.hma.pageArenaConfirm.IsStartBattle())
        {
            hm.TransitTo(TransitMode.EditDeck);
        }
    }

    private void OnPressArenaOk(GameObject obj)
    {
        // A ticket count above zero starts opponent matching. Zero or a negative count sends the
        // player to the ticket shop instead of the server.
        if (go.playerInfo.arenaTicket > 0)
        {
            hm.StartConnecting(
             new HomeManager.ConnectTypeArenaMatching()
             , Home.DialogFlowData.ReadToBackPage
            );
        }
        else
        {
            hm.TransitTo(TransitMode.ArenaTicketShop);
        }

    }

    private void OnPressTokkou()
    {
        // While the mission window animates in, the dialog collider takes input and arena tabs are
        // disabled, and the back button state is refreshed to match.
        hm.dialogCollider.enabled = true;
        hm.isTabEnabledInArena = false;
        hm.UpdateBackButtonEnable();

        // The view goes to Transit first so PageArenaTop.IsBack returns false and Back presses are
        // ignored mid-animation. It only becomes Tokkou in the show-completed callback.
        hm.hma.pageArenaTop.view = PageArenaTop.View.Transit;
        // The window is filled from currentArenaData.tokkouList. OnHideTokkouWindow is the
        // matching close path and is reached from PageArenaTop.OnBack while the view is Tokkou.
        hm.hma.ao.tokkouMissionWindow.OnShow(go.currentArenaData.tokkouList, () =>
        {
            hm.hma.pageArenaTop.view = PageArenaTop.View.Tokkou;
        });
    }

    public void OnHideTokkouWindow()
    {
        // Reverse of OnPressTokkou: Back is blocked during the hide animation, and input, tabs and
        // the Top view are restored only once the window has finished hiding.
        hm.hma.pageArenaTop.view = PageArenaTop.View.Transit;
        hm.hma.ao.tokkouMissionWindow.OnHide(() =>
        {
            hm.dialogCollider.enabled = false;
            hm.isTabEnabledInArena = true;
            hm.UpdateBackButtonEnable();

            hm.hma.pageArenaTop.view = PageArenaTop.View.Top;
        });
    }

    private void OnPressSubject()
    {
        hm.TransitTo(TransitMode.ArenaSubject);
    }

    public void OnHideSubjectWindow()
    {

    }
    #endregion

    #region ArenaReward
    /// <summary>
    /// 報酬の種類タブを押したときのイベント
    /// </summary>
    /// <param name="type"></param>
    public void OnPressRewardTab(ArenaRewardType type)
    {
        // Forwards the tab choice to the reward page, which swaps the shown list and its scroll
        // view.
        pageArenaReward.OnPressRewardTab(type);
    }

    /// <summary>
    /// ユニット詳細画面遷移
    /// </summary>
    public void PressRewardRankingUnit()
    {
        hm.TransitTo(TransitMode.UnitDetail);
    }

    public void OnClickRewardRankingUnit(HomeArenaDeckIcon item)
    {
        // A plain click builds the unit's MemberInfo, sets ArenaReward as the place Back returns
        // to, and opens unit detail at once.
        hm.unitDetailMemberInfo = new MemberInfo(item.charaType, item.level);
        hm.unitDetailMemberInfo.selfPairId = item.GetSelfPairId;

        hm.unitDetailBackTransitMode = TransitMode.ArenaReward;

        PressRewardRankingUnit();
    }

    public void OnPressRewardRankingUnit(HomeArenaDeckIcon item)
    {
        // A long-press start only prepares the same MemberInfo and back target and registers
        // PressRewardRankingUnit as hm.longPressCallBack. The transition happens later, when the
        // home manager fires that callback.
        hm.isLongPressStart = true;
        hm.longPressCallBack = this.PressRewardRankingUnit;

        hm.unitDetailMemberInfo = new MemberInfo(item.charaType, item.level);
        hm.unitDetailMemberInfo.selfPairId = item.GetSelfPairId;

        hm.unitDetailBackTransitMode = TransitMode.ArenaReward;
    }


    /// <summary>
    /// 報酬履歴へ押したときのイベント
    /// </summary>
    private void OnPressRewardHistory()
    {
        // Re-enters the reward view through a normal transition.
        hm.TransitTo(TransitMode.ArenaReward);
    }
    #endregion

    #region ArenaConfirm
    /// <summary>
    /// 対戦相手を見るを押したときのイベント
    /// </summary>
    private void OnClickExhibition(ArenaRankingItem rankItem)
    {
        // The chosen rank entry is stored on the ranking page before the request, so it is still
        // available when the exhibition view and its back path run.
        pageArenaRanking.SetExhibition(rankItem.arenaRank);

        // Uses arenaIdRankingCurrent, the arena whose ranking is on screen, which can differ from
        // the running arena, together with the entry's oid.
        hm.StartConnecting(
             new HomeManager.ConnectTypeArenaExhibition(go.arenaIdRankingCurrent, rankItem.arenaRank.oid)
             , Home.DialogFlowData.ReadToBackPage
            );
    }
    #endregion

    #region ArenaRanking
    /// <summary>
    /// 全員を押したときのイベント
    /// </summary>
    /// <param name="obj"></param>
    private void OnPressRankingAll(GameObject obj)
    {
        // Reloads the all-player ranking of the current arena. ChangeFilterAll tells the API to
        // switch the ranking page's filter when the response arrives.
        hm.arenaApi.StartConnectingArenaRankingAll(go.arenaId, ArenaApi.RankingFinishedType.ChangeFilterAll);
    }

    /// <summary>
    /// フレンドを押したときのイベント
    /// </summary>
    /// <param name="obj"></param>
    private void OnPressRankingFriend(GameObject obj)
    {
        // Same as the all filter but for friends only, finishing with ChangeFilterFriend.
        hm.arenaApi.StartConnectingArenaRankingFriend(go.arenaId, ArenaApi.RankingFinishedType.ChangeFilterFriend);
    }

    /// <summary>
    /// 戦績を押したときのイベント
    /// </summary>
    /// <param name="obj"></param>
    private void OnPressRankingHistory(GameObject obj)
    {
        // Loads the player's past-arena records. The finish type switches the ranking page into
        // the record list.
        hm.arenaApi.StartConnectingArenaRecord(ArenaApi.RecordFinishedType.ChangeFilterAllRecord);
    }
    #endregion

    #region ArenaRankingHistory
    /// <summary>
    /// 戦績の項目を押したときのイベント
    /// </summary>
    /// <param name="item"></param>
    private void OnClickRecordButton(ArenaRecordItem item)
    {
        // Opens the all-player ranking of the arena the record entry belongs to, not the running
        // one. ChangeFilterAllRecord keeps the record tab highlighted on the ranking page.
        hm.arenaApi.StartConnectingArenaRankingAll(item.arenaId, ArenaApi.RankingFinishedType.ChangeFilterAllRecord);
    }
    #endregion

    #region ArenaConfirm
    /// <summary>
    /// 相手表示欄　>を押したときのイベント
    /// </summary>
    private void OnPressNextPlayer()
    {
        // The four player and opponent arrows share the same guard: browsing is blocked during a
        // battle start countdown or once the game transition has begun.
        if (!hm.hma.pageArenaConfirm.IsStartBattle())
        {
            pageArenaConfirm.NextPlayer();
        }
    }

    /// <summary>
    /// 相手表示欄　<を押したときのイベント
    /// </summary>
    private void OnPressBackPlayer()
    {
        if (!hm.hma.pageArenaConfirm.IsStartBattle())
        {
            pageArenaConfirm.BackPlayer();
        }
    }

    /// <summary>
    /// 対戦相手表示欄　>を押したときのイベント
    /// </summary>
    private void OnPressNextOpponent()
    {
        if (!hm.hma.pageArenaConfirm.IsStartBattle())
        {
            pageArenaConfirm.NextOpponent();
        }
    }

    /// <summary>
    /// 対戦相手表示欄　<を押したときのイベント
    /// </summary>
    private void OnPressBackOpponent()
    {
        if (!hm.hma.pageArenaConfirm.IsStartBattle())
        {
            pageArenaConfirm.BackOpponent();
        }
    }

    /// <summary>
    /// 各メソッドからルールウィンドウを閉じる処理に飛ぶためのメソッド
    /// </summary>
    private void OnPressRule()
    {
        if (!hm.hma.pageArenaConfirm.IsStartBattle())
        {
            // Same locking pattern as the mission window: input goes to the dialog collider, tabs
            // are disabled, the back button is refreshed, and the view is Transit until the rule
            // window reports that it is shown.
            hm.dialogCollider.enabled = true;
            hm.isTabEnabledInArena = false;
            hm.UpdateBackButtonEnable();

            hm.hma.pageArenaConfirm.view = PageArenaConfirm.View.Transit;
            // The rule window is opened with the Exhibition matching type in every case, whatever
            // the current match kind.
            hm.hma.ao.arenaRuleWindow.OnShow(ArenaMatchingType.Exhibition, () =>
            {
                hm.hma.pageArenaConfirm.view = PageArenaConfirm.View.Rule;
            });
        }
    }

    public void OnHideRuleWindow()
    {
        // Reached from PageArenaConfirm.OnBack while the rule view is up. Input and tabs return
        // only after the hide animation completes, and the view is set back to Top at that point.
        hm.hma.pageArenaConfirm.view = PageArenaConfirm.View.Transit;
        hm.hma.ao.arenaRuleWindow.OnHide(() =>
        {
            hm.dialogCollider.enabled = false;
            hm.isTabEnabledInArena = true;
            hm.UpdateBackButtonEnable();

            hm.hma.pageArenaConfirm.view = PageArenaConfirm.View.Top;
        });
    }

    private void OnPressArenaStart(GameObject obj)
    {
        if (!hm.hma.pageArenaConfirm.IsStartBattle())
        {
            // If the arena deck was edited, it is saved first. The back transit mode and the
            // SaveDeck wait status are set so the flow can come back to the confirm screen after
            // the save; in that case no battle request is sent by this call.
            if (hm.isChangedDeck())
            {
                hm.SetBackTransitMode(TransitMode.ArenaConfirm);
                hm.SetConnectWaitStatus(HomeManager.ConnectWaitStatus.SaveDeck);

                hm.StartConnecting(
                     new HomeManager.ConnectTypeSaveArenaDeck(true)
                     , Home.DialogFlowData.ReadToBackPage
                    );
            }
            else
            {
                // Picks the opponent by go.arenaSelectedOpponent, which the arrow and flick
                // handlers move. PageArenaConfirm.Start leaves early when the list is empty, but
                // this index is not checked here.
                var opponent = go.arenaOpponents[go.arenaSelectedOpponent];
                // Exhibition and real battles use different start requests, both keyed by the
                // running arena id and the opponent's ouid.
                if (go.IsArenaExhibition())
                {
                    hm.StartConnecting(
                         new HomeManager.ConnectTypeArenaStartExhibition(go.arenaId, opponent.ouid)
                         , Home.DialogFlowData.ReadToBackPage
                        );
                }
                else
                {
                    hm.StartConnecting(
                         new HomeManager.ConnectTypeArenaStartBattle(go.arenaId, opponent.ouid)
                         , Home.DialogFlowData.ReadToBackPage
                        );
                }
            }
        }
    }
    #endregion

    #region ArenaResult
    /// <summary>
    /// 勝敗結果の次を押した場合のイベント
    /// </summary>
    /// <param name="obj"></param>
    private void OnPressArenaResultOk(GameObject obj)
    {
        // All four result taps go to TouchProcess, which looks at the current phase. A tap that
        // arrives in a phase that does not expect one does nothing.
        pageArenaResult.TouchProcess();
    }

    /// <summary>
    /// 昇格ダイアログの次を押した場合のイベント
    /// </summary>
    /// <param name="obj"></param>
    private void OnPressArenaFloorUpOk(GameObject obj)
    {
        pageArenaResult.TouchProcess();
    }

    /// <summary>
    /// 報酬ダイアログのトロフィーアニメーション完了後タップした場合のイベント
    /// </summary>
    /// <param name="obj"></param>
    private void OnPressArenaRewardOk(GameObject obj)
    {
        pageArenaResult.TouchProcess();
    }

    /// <summary>
    /// 報酬ダイアログのボーナスポイント演出完了後タップした場合のイベント
    /// </summary>
    /// <param name="obj"></param>
    private void OnPressArenaSubjectRewardOk(GameObject obj)
    {
        pageArenaResult.TouchProcess();
    }

    #endregion

    #region ArenaSubject    
    public void OnClickSubjectUnit(HomeArenaDeckIcon item)
    {
        // Same click path as the reward unit icons, but Back from unit detail returns to the
        // subject view.
        hm.unitDetailMemberInfo = new MemberInfo(item.charaType, item.level);
        hm.unitDetailMemberInfo.selfPairId = item.GetSelfPairId;

        hm.unitDetailBackTransitMode = TransitMode.ArenaSubject;

        PressSubjectUnit();
    }

    public void OnPressSubjectUnit(HomeArenaDeckIcon item)
    {
        // Long-press variant: it stores the callback and MemberInfo, and the home manager performs
        // the transition later.
        hm.isLongPressStart = true;
        hm.longPressCallBack = this.PressSubjectUnit;

        hm.unitDetailMemberInfo = new MemberInfo(item.charaType, item.level);
        hm.unitDetailMemberInfo.selfPairId = item.GetSelfPairId;

        hm.unitDetailBackTransitMode = TransitMode.ArenaSubject;
    }

    public void PressSubjectUnit()
    {
        hm.TransitTo(TransitMode.UnitDetail);
    }
    #endregion
}
#region PageArenaCommon
public partial class HomeManagerArena
{
    /// <summary>
    /// Shared arena frame. It stays on for top, confirm, result, exhibition and subject, and is off
    /// for reward and ranking.
    /// </summary>
    public class PageArenaCommon : Home.PageArenaBase
    {
        public PageArenaCommon(HomeManagerArena hma, UnityEngine.Transform root) : base(hma, root)
        {
            // This page does not take over the scroll view, so the active content pages set it
            // instead.
            this.isOverrideScrollView = false;
        }

        #region Override
        public override bool isOnTransitMode(TransitMode transitMode)
        {
            switch (transitMode)
            {
                case TransitMode.ArenaTop:
                case TransitMode.ArenaConfirm:
                case TransitMode.ArenaResult:
                case TransitMode.ArenaExhibition:
                case TransitMode.ArenaSubject:
                    return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Tweens in the base class list whose id equals this value make up the floor graphic that
        /// FloorTween switches.
        /// </summary>
        private int ID_TWEEN_FLOOR = 1;

        #region Update
        public override void Update()
        {
            // 親Updateで更新処理をする。
            base.Update();

            // Checked on every Update while the frame is on: the floor tweens run only when the
            // transit mode is ArenaTop, so the floor graphic goes out on confirm, result,
            // exhibition and subject screens.
            if (this.isOn)
            {
                if (this.hm.go.transitMode == TransitMode.ArenaTop)
                {
                    this.FloorTween(true);
                }
                else
                {
                    this.FloorTween(false);
                }
            }
        }
        #endregion

        #region FloorTween
        public void FloorTween(bool isOn)
        {
            // Every tween with the floor id is switched, whatever its current state, so calling
            // this each frame with the same value has no further effect.
            foreach (var tween in tweens)
            {
                if (tween.id == ID_TWEEN_FLOOR)
                {
                    tween.isOn = isOn;
                }
            }
        }
        #endregion
    }
}
#endregion

#region PageArenaTop
public partial class HomeManagerArena
{
    public partial class PageArenaTop : Home.PageArenaBase
    {
        public PageArenaTop(HomeManagerArena hma, UnityEngine.Transform root) : base(hma, root)
        {
        }

        #region Enum
        /// <summary>
        /// Top accepts Back, Tokkou means the mission window is open, Transit blocks Back while a
        /// window animates, and Limited makes Back do nothing.
        /// </summary>
        public enum View
        {
            Top,
            Tokkou,
            Limited,
            Transit,
        }
        #endregion

        /// <summary>
        /// Set by the manager's window open and close handlers as well as by this page.
        /// </summary>
        public View view { get; set; }

        #region Override
        public override bool isOnTransitMode(TransitMode transitMode)
        {
            // Active only on ArenaTop, unlike the common frame page.
            return transitMode == TransitMode.ArenaTop;
        }

        public override string GetMessage()
        {
            return go.homeStringList.GetString(HomeArenaEnum.Mes_OpponentSearch);
        }

        #endregion

        #region　NavigatorMessage
        /// <summary>
        /// Seconds since the navigator balloon last changed text. UpdateNavigator resets it each
        /// time the balloon advances.
        /// </summary>
        private float navigatorMessageTime;
        /// <summary>
        /// Index into currentArenaData.splittedMessage of the text now shown. It wraps to zero.
        /// </summary>
        private int navigatorMessageIndex;
        #endregion

        private ArenaUIManager uiManager { get { return ArenaUIManager.Instance; } }

        #region Start
        public override void Start()
        {
            base.Start();

            // Sets the player's isArenaBattle flag on entering the arena top.
            this.go.playerInfo.isArenaBattle = true;

            // Order of setup: widget setup, floor marker, state-dependent buttons and messages,
            // title telop, then the navigator. UpdateArenaUI can deactivate the navigator, so the
            // navigator text and hide calls after it still apply to that object.
            SetArenaUI();
            this.SetFloorMarker(this.go.arenaFloor);
            this.UpdateArenaUI();
            this.UpdateArenaHeadPanel();

            // ナビゲーター初期化
            this.navigatorMessageTime = 0;
            this.navigatorMessageIndex = 0;
            // Shows the first split message, or an empty text when the arena has none, and then
            // hides the balloon. UpdateNavigator shows it again on the frame the page turns on.
            this.hma.ao.topNavigator.SetText(this.go.currentArenaData.splittedMessage.Length <= 0 ? string.Empty : this.go.currentArenaData.splittedMessage[0]);
            this.hma.ao.topNavigator.OnHide();

            // Picks the navigator image by the parity of arenaId: an odd id uses navi_tenkuu02, an
            // even id navi_tenkuu01.
            this.hma.ao.topNavigatorSprite.spriteName = (this.go.currentArenaData.arenaId & 1) != 0 ? "navi_tenkuu02" : "navi_tenkuu01";

            // Set by ReturnArenaTop after a result, so coming back from a battle requests fresh
            // arena info.
            if (this.go.arenaReturnTop)
            {
                this.hma.StartArenaTop();
            }
        }
        #endregion

        #region Update
        public override void Update()
        {
            // 親Updateで更新処理をする。
            base.Update();

            // When the page has just been switched off, the mission condition buttons are hidden
            // with it.
            if (this.isOnChanged)
            {
                if (!this.isOn)
                {
                    this.hma.ao.missionConditionButtons.OnHide();
                }
            }

            // Both helpers run on every frame, but each checks isOn or the arena state itself
            // before changing anything.
            this.UpdateEndDate();
            this.UpdateNavigator();
        }
        #endregion

        #region Back
        public void OnBack()
        {
            // Ignored while a window is animating (view Transit).
            if (!this.IsBack())
            {
                return;
            }

            switch (this.view)
            {
                // Back with the mission window open closes the window instead of leaving the
                // screen.
                case View.Tokkou:
                    this.hm.hma.OnHideTokkouWindow();
                    break;
                // Back does nothing in the Limited view.
                case View.Limited:
                    break;
                case View.Top:
                    // From the plain top view, Back leaves the arena for the home screen.
                    this.hm.BackTo(TransitMode.Home);
                    break;
            }
        }

        #endregion
        public bool IsBack()
        {
            // False only in the Transit view.
            return (this.view != View.Transit);
        }

        #region UpdateArenaUI
        /// <summary>
        /// Sets the three side buttons, the start button, the navigator and the message panel from
        /// the arena state. In every state except Open the start button and navigator are hidden
        /// and a message explains why.
        /// </summary>
        private void UpdateArenaUI()
        {
            var arenaState = go.GetArenaStat();
            switch (arenaState)
            {
                // Closed arena: only the ranking button works, and it leads to past records.
                case ArenaState.Close:
                    this.EnabledRewardButton(false);
                    this.EnabledRankingButton(true);
                    this.EnabledEditDeckButton(false);
                    this.hma.ao.topOkButton.gameObject.SetActive(false);
                    this.hma.ao.topNavigator.gameObject.SetActive(false);
                    this.hma.ao.topMessage.gameObject.SetActive(true);
                    this.hma.ao.topMessageLabel.text = string.Format(go.homeStringList.GetString(HomeArenaEnum.Mes_NoItHasBeenHeld));
                    break;
                case ArenaState.Wait:
                    this.EnabledRewardButton(true);
                    this.EnabledRankingButton(true);
                    this.EnabledEditDeckButton(true);
                    // Waiting arena: the message shows the open and close dates as year, month and
                    // day taken from the arena API.
                    var beginTime = hm.arenaApi.GetArenaOpenTime();
                    var endTime = hm.arenaApi.GetArenaCloseTime();
                    this.hma.ao.topOkButton.gameObject.SetActive(false);
                    this.hma.ao.topNavigator.gameObject.SetActive(false);
                    this.hma.ao.topMessage.gameObject.SetActive(true);
                    this.hma.ao.topMessageLabel.text = string.Format(go.homeStringList.GetString(HomeArenaEnum.Mes_ScheduledDate)
                        , beginTime.Year, beginTime.Month, beginTime.Day
                        , endTime.Year, endTime.Month, endTime.Day
                        );
                    break;
                // Open arena: the start button and navigator show and the message panel is hidden.
                // The ranking button is disabled while Extra is set.
                case ArenaState.Open:
                    this.EnabledRewardButton(true);
                    this.EnabledRankingButton(!this.Extra);
                    this.EnabledEditDeckButton(true);
                    this.hma.ao.topOkButton.gameObject.SetActive(true);
                    this.hma.ao.topNavigator.gameObject.SetActive(true);
                    this.hma.ao.topMessage.gameObject.SetActive(false);
                    break;
                // Aggregate and Result states match Open for the buttons but hide the start button
                // and show a status message.
                case ArenaState.Aggregate:
                    this.EnabledRewardButton(true);
                    this.EnabledRankingButton(!this.Extra);
                    this.EnabledEditDeckButton(true);
                    this.hma.ao.topOkButton.gameObject.SetActive(false);
                    this.hma.ao.topNavigator.gameObject.SetActive(false);
                    this.hma.ao.topMessage.gameObject.SetActive(true);
                    this.hma.ao.topMessageLabel.text = string.Format(go.homeStringList.GetString(HomeArenaEnum.Mes_RankingInAggregate));
                    break;
                case ArenaState.Result:
                    this.EnabledRewardButton(true);
                    this.EnabledRankingButton(!this.Extra);
                    this.EnabledEditDeckButton(true);
                    this.hma.ao.topOkButton.gameObject.SetActive(false);
                    this.hma.ao.topNavigator.gameObject.SetActive(false);
                    this.hma.ao.topMessage.gameObject.SetActive(true);
                    this.hma.ao.topMessageLabel.text = string.Format(go.homeStringList.GetString(HomeArenaEnum.Mes_RankingCheck));
                    break;
            }
        }
        #endregion

        private void UpdateArenaHeadPanel()
        {
            // The title telop sprite depends on Extra. MakePixelPerfect resizes the sprite after
            // its name changes.
            string title = this.Extra ? "ArenaTitle_text2" : "ArenaTitle_text1";

            this.hma.ao.telopSprite.spriteName = title;
            this.hma.ao.telopSprite.MakePixelPerfect();
        }

        /// <summary>
        /// Disabling a button both turns off its collider, so it ignores taps, and tints its label
        /// and frame grey. Enabling restores white.
        /// </summary>
        private void EnabledRewardButton(bool enabled)
        {
            this.hma.ao.topRewardCollider.enabled = enabled;
            this.hma.ao.topRewardButtonLabelSprite.color = enabled ? Color.white : Color.grey;
            this.hma.ao.topRewardButtonSprite.color = enabled ? Color.white : Color.grey;
        }

        private void EnabledRankingButton(bool enabled)
        {
            this.hma.ao.topRankingCollider.enabled = enabled;
            this.hma.ao.topRankingButtonLabelSprite.color = enabled ? Color.white : Color.grey;
            this.hma.ao.topRankingButtonSprite.color = enabled ? Color.white : Color.grey;
        }

        private void EnabledEditDeckButton(bool enabled)
        {
            // Unlike the other buttons, the edit-deck button is also deactivated as a GameObject,
            // so it disappears rather than greying out.
            this.hma.ao.topEditDeckCollider.gameObject.SetActive(enabled);
            this.hma.ao.topEditDeckCollider.enabled = enabled;
            this.hma.ao.topEditDeckButtonLabel.color = enabled ? Color.white : Color.grey;
            this.hma.ao.topEditDeckButtonSprite.color = enabled ? Color.white : Color.grey;
        }

        /// <summary>
        /// Places the floor marker on a straight line between the floor-1 anchor and the floor-251
        /// anchor, keeping the floor-1 anchor's x and z.
        /// </summary>
        private void SetFloorMarker(int floor)
        {
            var conditionFloor = this.hma.ao.topFloor1Anchor.localPosition;
            var changeFloor = this.hma.ao.topFloor251Anchor.localPosition;

            // The y offset is floor × (anchor251.y − anchor1.y) / 251. With anchors at y 0 and
            // 502, floor 100 gives 100 × 502 / 251 = 200, and floor 251 lands exactly on the upper
            // anchor.
            var floorMarkerY = floor * (changeFloor.y - conditionFloor.y) / 251.0f;
            this.hma.ao.topFloorMarker.localPosition = new Vector3(conditionFloor.x, conditionFloor.y + floorMarkerY, conditionFloor.z);
        }

        #region FlextimeBonus
        /// <summary>
        /// Updates the remaining-time label while the arena is Open and this page is on; in any
        /// other case it returns without touching the label.
        /// </summary>
        private void UpdateEndDate()
        {
            ArenaState arenaState = go.GetArenaStat();
            if (arenaState != ArenaState.Open)
            {
                return;
            }

            if (this.isOn)
            {
                int nowTime = TimeUtil.GetNowTime();
                int endTime = go.currentArenaData.universalCloseTime;  //UTC
                // Once the current time reaches the arena's UTC close time, a dialog announces the
                // end and leads Home, and the arena info timer and current arena list are reset.
                if (nowTime >= endTime)
                {
                    this.hm.OpenGenericDialog(TransitMode.Home, string.Empty, string.Format(go.homeStringList.GetString(HomeArenaEnum.Mes_HeldExit), go.currentArenaData.name), Color.white);
                    go.ResetArenaInfoUpdateTimer();
                    go.ResetCurrentArenaList();

                    return;
                }

                // Both timestamps are turned into UTC DateTime values so the difference is a
                // TimeSpan.
                TimeSpan deltaTime = TimeUtil.GetDateTimeUTC(endTime) - TimeUtil.GetDateTimeUTC(nowTime);
                // Shows only the largest whole unit that is at least one. For example, 1 day 5
                // hours left shows 1 day, 5 hours 40 minutes shows 5 hours, and 45 seconds shows
                // 45 seconds. With under one second left the label is cleared.
                if ((int)deltaTime.TotalDays > 0)
                {
                    this.hma.ao.topRemainingTimeLabel.text = string.Format(go.homeStringList.GetString(HomeArenaEnum.Mes_ManyDaysAfter), (int)deltaTime.TotalDays);
                }
                else if ((int)deltaTime.TotalHours > 0)
                {
                    this.hma.ao.topRemainingTimeLabel.text = string.Format(go.homeStringList.GetString(HomeArenaEnum.Mes_ManyHoursAfter), (int)deltaTime.TotalHours);
                }
                else if ((int)deltaTime.TotalMinutes > 0)
                {
                    this.hma.ao.topRemainingTimeLabel.text = string.Format(go.homeStringList.GetString(HomeArenaEnum.Mes_WhatMoreMinutes), (int)deltaTime.TotalMinutes);
                }
                else if ((int)deltaTime.TotalSeconds > 0)
                {
                    this.hma.ao.topRemainingTimeLabel.text = string.Format(go.homeStringList.GetString(HomeArenaEnum.Mes_ManySecondsAfter), (int)deltaTime.TotalSeconds);
                }
                else
                {
                    this.hma.ao.topRemainingTimeLabel.text = string.Empty;
                }
            }
        }
        #endregion

        #region UpdateNavigator
        /// <summary>
        /// Shows or hides the balloon when the page's on state changes, then rotates the split
        /// messages while the page stays on.
        /// </summary>
        void UpdateNavigator()
        {
            if (this.isOnChanged)
            {
                if (this.isOn)
                {
                    this.hma.ao.topNavigator.OnShow();
                }
                else
                {
                    this.hma.ao.topNavigator.OnHide();
                }
            }

            if (this.isOn)
            {
                // Uses frame deltaTime, so the rotation timer pauses whenever the page is off.
                this.navigatorMessageTime += UnityEngine.Time.deltaTime;

                // ナビゲータの表示が表示細かすぎてイメージ悪いので、長めに表示させます
                if (this.navigatorMessageTime >= 8.0f)
                {
                    this.navigatorMessageTime = 0;

                    // Every 8 seconds the index advances and wraps. With 3 messages the order is
                    // 0, 1, 2, 0. With no messages the index goes to 1, wraps to 0, and the length
                    // check below sets empty text, so an empty list cannot cause an index error.
                    if (++this.navigatorMessageIndex >= this.go.currentArenaData.splittedMessage.Length)
                    {
                        this.navigatorMessageIndex = 0;
                    }

                    this.hma.ao.topNavigator.SetText(this.navigatorMessageIndex >= this.go.currentArenaData.splittedMessage.Length ? string.Empty : this.go.currentArenaData.splittedMessage[this.navigatorMessageIndex]);
                    // The balloon tween replays with every new text.
                    this.hma.ao.topNavigator.TweenInBalloon();
                }
            }
        }
        #endregion
    }
}
#endregion


#region PageArenaReward
public partial class HomeManagerArena
{
    /// <summary>
    /// Reward list screen. The work is done by ArenaRewardController, which owns one list per
    /// reward type and knows which one is current.
    /// </summary>
    public class PageArenaReward : Home.PageArenaBase
    {
        private ArenaRewardController arenaReward;
        public ArenaRewardItem[] rewardItems;

        private int clearedFloor;

        public ArenaRewardItem selectedItem;

        /// <summary>
        /// The tab manager and the info panel are initialized before the controller is built around
        /// that panel, and the page starts on the current reward's scroll view.
        /// </summary>
        public PageArenaReward(HomeManagerArena hma, UnityEngine.Transform root) : base(hma, root)
        {
            hma.ao.arenaRewardTabManager.Initialize();
            hma.ao.arenaYourInfoPanel.Initialize();
            arenaReward = new ArenaRewardController(hm, hma.ao.arenaYourInfoPanel);

            this.scrollView = CurrentReward._ScrollView;
        }

        #region 
        public override bool isOnTransitMode(TransitMode transitMode)
        {
            return transitMode == TransitMode.ArenaReward;
        }
        #endregion

        public void OnBack()
        {
            // Back goes to the ranking screen when the reward view was opened from ranking
            // history; otherwise it goes to the arena top.
            if (go.IsArenaRankingHistory())
            {
                hm.BackTo(TransitMode.ArenaRanking);
            }
            else
            {
                hm.BackTo(TransitMode.ArenaTop);
            }
        }

        #region 
        public override string GetMessage()
        {
            // The footer message comes from whichever reward list is current, so it changes with
            // the tab.
            return CurrentReward.GetMessage;
        }
        #endregion

        private ArenaUIManager uiManager { get { return ArenaUIManager.Instance; } }

        public override void Start()
        {
            base.Start();

            // The reward lists are read for the arena the page is pointed at each time it opens.
            arenaReward.Initialize();
        }

        public override void Update()
        {
            // 親Updateで更新処理をする。
            base.Update();

            // When the page switches on or off, the current list's scroll panel tweens follow it,
            // and the controller is told about the change.
            if (this.isOnChanged)
            {
                foreach (ScrollPanel scrollPanel in CurrentReward._ScrollPanel)
                {
                    scrollPanel.tween.isOn = this.isOn;
                }
                arenaReward.OnChange(this.isOn);
            }
            if (this.isOn)
            {
                // Visible-item culling runs only while the page is on, but panel enable states are
                // refreshed on every frame.
                CurrentReward.SetViewableScrollItems();
            }
            foreach (ScrollPanel scrollPanel in CurrentReward._ScrollPanel)
            {
                scrollPanel.UpdateEnable();
            }
        }
        //-----------------------------------------------------------
        // Reward Page
        //-----------------------------------------------------------
        /// <summary>
        /// 報酬の種類タブを押したときのイベント
        /// </summary>
        /// <param name="type"></param>
        public void OnPressRewardTab(ArenaRewardType type)
        {
            // hm.isEvent stays true until the controller reports the tab change done, which holds
            // off other input during the switch.
            hm.isEvent = true;

            arenaReward.ChangeType(type, () => { hm.isEvent = false; });
            // The scroll view is repointed at once to the requested type's list, without waiting
            // for the change-complete callback.
            this.scrollView = arenaReward[type]._ScrollView;
        }

        private ArenaRewardBase CurrentReward
        {
            get
            {
                return this.arenaReward.CurrentReward;
            }
        }
    }
}
#endregion

#region PageArenaRanking
public partial class HomeManagerArena
{
    /// <summary>
    /// Ranking and record screen. ArenaRankingController owns one list per ScrollViewType; the all
    /// and friend filters apply to the Ranking list.
    /// </summary>
    public class PageArenaRanking : Home.PageArenaBase
    {
        /// <summary>
        /// Rank entry chosen for an exhibition match, stored by the manager before the exhibition
        /// request. SetExhibition and ResetExhibition write it.
        /// </summary>
        public ArenaRank exhibition;

        #region Enums
        public enum ScrollViewType
        {
            Ranking,
            Record,            
        }

        public enum RankingFilter
        {
            All,
            Friend,
        }
        #endregion

        /// <summary>
        /// Ranking or Record list, filter, and whether the ranking being shown was opened from a
        /// record entry. These three drive both the data request and the button highlights.
        /// </summary>
        private ScrollViewType scrollViewType;
        private RankingFilter rankingFilter;
        private bool isRecord;

        private ArenaRankingController arenaRanking;

        /// <summary>
        /// Starts on the all-player ranking, not opened from a record.
        /// </summary>
        public PageArenaRanking(HomeManagerArena hma, UnityEngine.Transform root) : base(hma, root)
        {
            scrollViewType = ScrollViewType.Ranking;
            rankingFilter = RankingFilter.All;
            isRecord = false;

            hma.ao.arenaRankingYourInfoPanel.Initialize();
            arenaRanking = new ArenaRankingController(hm, hma.ao.arenaRankingYourInfoPanel);
        }

        public override bool isOnTransitMode(TransitMode transitMode)
        {
            return transitMode == TransitMode.ArenaRanking;
        }

        public override string GetMessage()
        {
            return go.homeStringList.GetString(HomeArenaEnum.Mes_RankingAnnouncement);
        }

        private ArenaUIManager uiManager { get { return ArenaUIManager.Instance; } }

        public void OnBack()
        {
            // From the record list, Back returns to the arena top.
            if (this.scrollViewType == ScrollViewType.Record)
            {
                hm.BackTo(TransitMode.ArenaTop);
                return;
            }

            // A ranking of the running arena also returns to the top. A ranking of a past arena,
            // opened from a record, goes back to the record list, forced so it reloads.
            if (this.go.arenaId == this.go.arenaIdRankingCurrent)
            {
                hm.BackTo(TransitMode.ArenaTop);
                return;
            }

            this.SetScrollViewType(PageArenaRanking.ScrollViewType.Record, true);
        }

        public override void Start()
        {
            base.Start();

            // In a closed arena only the record list makes sense, so it is selected and the all
            // and friend buttons are locked. In other states the all-player ranking is selected
            // and all three buttons are unlocked.
            if (go.GetArenaStat() == ArenaState.Close)
            {
                // The list is rebuilt only when IsReloadView is true. Otherwise the previous list
                // and filter stay on screen.
                if (IsReloadView())
                {
                    this.InitScrollViewType(PageArenaRanking.ScrollViewType.Record);
                    // SetRankingButtonColor(false) runs after the list setup, so the highlight
                    // follows scrollViewType and the filter.
                    arenaRanking.Initialize(scrollViewType, rankingFilter);
                    // 戦歴ボタン押した瞬間は、全員・フレンドボタンはグレーでEnable=falseにしておく
                    SetRankingButtonColor(false);
                }
                // アリーナ開催期間外の場合は、戦歴ランキングのみ表示するため、全員・フレンドボタンは非表示に
                SetRankingButtonOpen(false);
            }
            else
            {
                if (IsReloadView())
                {
                    this.InitScrollViewType(PageArenaRanking.ScrollViewType.Ranking);
                    this.InitRankingFilter(PageArenaRanking.RankingFilter.All);
                    arenaRanking.Initialize(scrollViewType, rankingFilter);
                    SetRankingButtonColor(false);
                }
                // アリーナ開催中の場合は、ランキングが見れるので、全員・フレンドボタンは開放しておく
                SetRankingButtonOpen(true);
            }
            // Runs in both branches, so the scroll view follows the controller's current list even
            // when the view was not rebuilt.
            this.scrollView = CurrentRanking._ScrollView;
        }

        private bool IsReloadView()
        {
            // Coming back from an exhibition or from the reward view keeps the list that was on
            // screen. Arriving from any other mode rebuilds it.
            if (hm.previousTransitMode == TransitMode.ArenaExhibition || hm.previousTransitMode == TransitMode.ArenaReward)
            {
                return false;
            }

            return true;
        }

        private void ResetExhibition()
        {
            this.exhibition = null;
        }
        public void SetExhibition(ArenaRank arenaRank)
        {
            this.exhibition = arenaRank;
        }

        public override void Update()
        {
            // 親Updateで更新処理をする。
            base.Update();

            if (this.isOnChanged)
            {
                foreach (ScrollPanel scrollPanel in CurrentRanking._ScrollPanel)
                {
                    scrollPanel.tween.isOn = this.isOn;
                }
                arenaRanking.OnChange(this.isOn);
            }
            if (this.isOn)
            {
                CurrentRanking.SetViewableScrollItems();
            }

            foreach (ScrollPanel scrollPanel in CurrentRanking._ScrollPanel)
            {
                scrollPanel.UpdateEnable();
            }
        }

        #region RankingPage

        /// <summary>
        /// RankingFilterの状態を設定する
        /// </summary>
        /// <param name="rankingFilter">設定したいRankingFilter状態</param>
        private void InitRankingFilter(PageArenaRanking.RankingFilter rankingFilter)
        {
            this.rankingFilter = rankingFilter;
        }
        public void SetRankingFilter(PageArenaRanking.RankingFilter rankingFilter, bool isForce = false, bool isRecord = false)
        {
            // The ranking is rebuilt when the filter changes, when the record list is showing,
            // when the opened-from-record flag differs, or when forced. Repeating the same filter
            // on an already shown ranking does nothing.
            if (this.rankingFilter != rankingFilter || this.scrollViewType == ScrollViewType.Record || this.isRecord != isRecord || isForce)
            {
                // Any filter change switches back to the Ranking list type. isRecord is stored
                // before the highlight and the data request so both use the new value.
                this.InitScrollViewType(PageArenaRanking.ScrollViewType.Ranking);
                this.InitRankingFilter(rankingFilter);
                this.isRecord = isRecord;
                this.SetRankingButtonColor(isRecord);
                
                this.OnPressRankingTab(this.scrollViewType, this.rankingFilter);
            }
        }

        /// <summary>
        /// ScrollViewTypeの状態を設定する
        /// </summary>
        /// <param name="type">設定したいScrollViewType状態</param>
        public void InitScrollViewType(PageArenaRanking.ScrollViewType type)
        {
            // Changing the type also refreshes the button highlight using the stored isRecord
            // flag.
            this.scrollViewType = type;

            this.SetRankingButtonColor(this.isRecord);
        }
        public void SetScrollViewType(PageArenaRanking.ScrollViewType type, bool isForce = false)
        {
            // Requests new data only when the type actually changes or the caller forces it.
            // OnBack forces it when returning to the record list.
            if (this.scrollViewType != type || isForce)
            {
                this.InitScrollViewType(type);

                this.OnPressRankingTab(this.scrollViewType, this.rankingFilter);
            }
        }

        private void SetRankingButtonColor(bool isRecord)
        {
            // Highlight priority: history first, when the record list is shown or the ranking came
            // from a record; then all; otherwise friend. For example, a Ranking list with isRecord
            // true still highlights history.
            if (this.scrollViewType == ScrollViewType.Record || isRecord)
            {
                // The other two buttons are reset to the plain sprite, so exactly one button uses
                // the red sprite after this call.
                hma.ao.rankingFriendSprite.spriteName = "button1";
                hma.ao.rankingAllSprite.spriteName = "button1";

                this.SetRankingButtonHilight(hma.ao.rankingHistorySprite);
            }
            else if (this.rankingFilter == RankingFilter.All)
            {
                hma.ao.rankingFriendSprite.spriteName = "button1";
                hma.ao.rankingHistorySprite.spriteName = "button1";

                this.SetRankingButtonHilight(hma.ao.rankingAllSprite);
            }
            else
            {
                hma.ao.rankingAllSprite.spriteName = "button1";
                hma.ao.rankingHistorySprite.spriteName = "button1";

                this.SetRankingButtonHilight(hma.ao.rankingFriendSprite);
            }
        }

        private void SetRankingButtonHilight(UISprite target)
        {
            // Swaps the sprite to the red variant, then passes the button's parent and the shared
            // arenaRankingHilight object to CYSAREX.Utility.SetParentIdentity. A sprite with no
            // parent only gets the sprite change.
            target.spriteName = "button1_red";

            var parentTransform = target.transform.parent;
            if (parentTransform == null)
            {
                return;
            }
            CYSAREX.Utility.SetParentIdentity(parentTransform.gameObject, hma.ao.arenaRankingHilight);
        }

        private void SetRankingButtonOpen(bool isOpen)
        {
            // Open state: all three buttons are white and clickable.
            if (isOpen)
            {
                hma.ao.rankingFriendSprite.color = Color.white;
                hma.ao.rankingAllSprite.color = Color.white;
                hma.ao.rankingHistorySprite.color = Color.white;
                hma.ao.rankingFriendCollider.enabled = true;
                hma.ao.rankingAllCollider.enabled = true;
                hma.ao.rankingHistoryCollider.enabled = true;
            }
            else
            {
                // Closed state: all and friend are greyed and ignore taps, while history stays
                // white and clickable.
                hma.ao.rankingFriendSprite.color = Color.grey;
                hma.ao.rankingAllSprite.color = Color.grey;
                hma.ao.rankingHistorySprite.color = Color.white;
                hma.ao.rankingFriendCollider.enabled = false;
                hma.ao.rankingAllCollider.enabled = false;
                hma.ao.rankingHistoryCollider.enabled = true;
            }
        }
        
        public void OnPressRankingTab(PageArenaRanking.ScrollViewType type, PageArenaRanking.RankingFilter filter)
        {
            // hm.isEvent blocks other input until the controller's change-complete callback clears
            // it.
            hm.isEvent = true;

            arenaRanking.ChangeType(type, filter, () => { hm.isEvent = false; });
            // After the type change is requested, the target list is initialized with the same
            // type and filter, and the page's scroll view is pointed at it.
            arenaRanking[type].Initialize(type, filter);
            this.scrollView = arenaRanking[type]._ScrollView;
        }
        #endregion

        private ArenaRankingBase CurrentRanking
        {
            get
            {
                return this.arenaRanking.CurrentRanking;
            }
        }
    }
}
#endregion

#region PageArenaConfirm
/// <summary>
/// アリーナの対戦相手確定ページクラス
/// </summary>
public partial class HomeManagerArena
{
    /// <summary>
    /// Opponent confirmation screen for both ranked battles and exhibitions. It shows the player's
    /// deck next to the selected opponent, lets both be browsed by arrows or flicks, and plays the
    /// VS effect before the game transition.
    /// </summary>
    public class PageArenaConfirm : Home.PageArenaBase
    {
        /// <summary>
        /// These match UITweener.tweenGroup values: group 1 tweens play when the page shows and
        /// group -1 when it hides.
        /// </summary>
        private const int ID_TWEEN_IN = 1;
        private const int ID_TWEEN_OUT = -1;

        public enum View
        {
            Top,
            Rule,
            Transit,
        }
        /// <summary>
        /// Top accepts Back and flicks, Rule means the rule window is open, Transit blocks Back
        /// while a window animates.
        /// </summary>
        public View view { get; set; }

        // 入場演出
        private List<UITweener> vsTweens = new List<UITweener>();
        /// <summary>
        /// Battle start effect created by StartBattle. Start and Update destroy it except when
        /// moving into the game.
        /// </summary>
        private GameObject vsPrefab = null;

        // ループエフェクト
        private GameObject vsLoopPrefab;

        // バトル開始演出
        private int startBattleTime;

        public PageArenaConfirm(HomeManagerArena hma, UnityEngine.Transform root) : base(hma, root)
        {
            // Tweens are collected once, from the VS group and its two letter objects, and reused
            // by OnEnable, OnShow and OnHide.
            vsTweens.AddRange(hma.ao.confirmVs.GetComponents<UITweener>());
            vsTweens.AddRange(hma.ao.confirmV.GetComponents<UITweener>());
            vsTweens.AddRange(hma.ao.confirmS.GetComponents<UITweener>());
        }

        #region Override
        public override bool isOnTransitMode(TransitMode transitMode)
        {
            // Serves both the ranked confirm and the exhibition modes; GetMessage and OnBack tell
            // them apart.
            return transitMode == TransitMode.ArenaConfirm
                || transitMode == TransitMode.ArenaExhibition;
        }
        #endregion

        public override string GetMessage()
        {
            // 遷移画面に合わせて文字を変更
            switch (go.transitMode)
            {
                case TransitMode.ArenaExhibition:
                    return go.homeStringList.GetString(HomeArenaEnum.Mes_MockBattle);
                default:
                    return go.homeStringList.GetString(HomeArenaEnum.Mes_Challenging);
            }
        }

        private ArenaUIManager uiManager { get { return ArenaUIManager.Instance; } }

        #region Back
        public void OnBack(TransitMode transit)
        {
            // Ignored while a window is animating.
            if (!this.IsBack())
            {
                return;
            }

            switch (this.view)
            {
                // Back with the rule window open closes it and stays on this screen.
                case View.Rule:
                    this.hm.hma.OnHideRuleWindow();
                    return;
                case View.Top:
                    break;
            }

            switch (transit)
            {
                // A ranked confirm goes back to the arena top, and an exhibition goes back to the
                // ranking it was opened from. Other modes do nothing.
                case TransitMode.ArenaConfirm:
                    this.hm.BackTo(TransitMode.ArenaTop);
                    break;
                case TransitMode.ArenaExhibition:
                    this.hm.BackTo(TransitMode.ArenaRanking);
                    break;
            }
        }

        #endregion

        public bool IsBack()
        {
            return (this.view != View.Transit);
        }

        public void OnEnable()
        {
            // Every VS tween is stopped, and the show-group tweens are put back to their start
            // state so the next OnShow plays from the beginning.
            foreach (var tween in this.vsTweens)
            {
                tween.enabled = false;

                if (tween.tweenGroup == ID_TWEEN_IN)
                {
                    NguiCompatible.ResetTweener(tween);
                }
            }
        }
        #region DeckEditControl
        public override void Start()
        {
            base.Start();

            // 相手リストがなければホームへ強制終了処理をする
            if (go.arenaOpponents.Count == 0)
            {
                hm.OpenGenericDialog(TransitMode.ArenaTop, string.Empty, string.Format(go.homeStringList.GetString(HomeArenaEnum.Mes_InformationAcquisitionFailure)), Color.white);
                return;
            }

            //リロードされない引き継ぎデッキを変更
            if (hma.hm.isStoreDeck)
            {
                hma.hm.editDeckType = DeckType.Arena;
                hma.hm.StoreDeck();
            }

            // SetArenaConfirmUI must run first: it sets the view to Top, which IsFlick and OnBack
            // rely on.
            this.SetArenaConfirmUI();
            this.SetPlayer();
            this.SetOpponent();

            // The opponent change control is shown only when the global object allows switching
            // opponents. Flicks on the opponent row check the same rule.
            this.hma.ao.confirmChangeOpponent.SetActive(go.IsChangeArenaOpponent());
            this.hma.ao.confirmOpponentTween.SetOnImmediate(true);

            //残ってたら削除
            if (vsPrefab != null) { GameObject.Destroy(vsPrefab); vsPrefab = null; }
            if (vsLoopPrefab != null) { GameObject.Destroy(vsLoopPrefab); vsLoopPrefab = null; }

            // Clears any pending battle countdown before the page shows.
            startBattleTime = 0;
            hma.ao.confirmVs.gameObject.SetActive(true);           
            vsLoopPrefab = GameObject.Instantiate(hma.ao.confirmVsLoopEffectPrefab) as GameObject;
            // The prefab's own local position is read before reparenting and added back at the end
            // as an extra offset.
            var offset = vsLoopPrefab.transform.localPosition;
            CYSAREX.Utility.SetParentIdentity(this.hma.ao.confirmAnchor.gameObject, vsLoopPrefab);
            vsLoopPrefab.transform.position = hm.homeAnchor.transform.position;
            // After snapping to the home anchor's world position, the local position is shifted by
            // the confirm anchor's local position, the configured loop offset, and the prefab's
            // original offset, and moved 10 units along negative z.
            vsLoopPrefab.transform.localPosition = vsLoopPrefab.transform.localPosition + hma.ao.confirmAnchor.localPosition + hma.ao.confirmVsLoopEffectOffset + offset + Vector3.back * 10;
        }
        #region Flick
        /// <param name="dir"></param>
        public override void Flick(Dir dir)
        {
            // No flicking during a battle start countdown or after the game transition has begun.
            if (hm.hma.pageArenaConfirm.IsStartBattle())
            {
                return;
            }
            // The base flick handling runs before this page's own handling.
            base.Flick(dir);

            if (this.isOn)
            {
                // Only horizontal flicks change the player team or the opponent.
                if (dir == Dir.Up || dir == Dir.Down)
                {
                    return;
                }

                FlickState flickState = this.IsFlick();

                if (flickState == FlickState.None)
                {
                    return;
                }

                // A flick that starts in the lower band changes the opponent, but only when
                // switching opponents is allowed. Any other counted flick changes the player's
                // team.
                if (flickState == FlickState.DownFlick)
                {
                    if (!go.IsChangeArenaOpponent())
                    {
                        return;
                    }

                    // A right flick goes to the previous entry and a left flick to the next.
                    if (dir == Dir.Right)
                    {
                        this.BackOpponent();
                    }
                    else
                    {
                        this.NextOpponent();
                    }
                }
                else
                {
                    if (dir == Dir.Right)
                    {
                        this.BackPlayer();
                    }
                    else
                    {
                        this.NextPlayer();
                    }
                }

                // The page sound is played whenever a horizontal flick got this far, including
                // when the opponent row was flicked while changes are not allowed.
                go.PlaySe(SeName.page_ejection);
            }
        }

        public enum FlickState
        {
            None,
            UpFlick,
            DownFlick,
        }
        private FlickState IsFlick()
        {
            // Uses the touch start position: y below 380 or at least 980 is outside both rows.
            if (hm.startMousePosition.y < 380.0f || hm.startMousePosition.y >= 980.0f)
            {
                return FlickState.None;
            }

            // Flicks count only in the Top view, not while the rule window is open or animating.
            if (this.view != View.Top)
            {
                return FlickState.None;
            }

            float centerY = 680;
            float zone = 35.0f;
            // A 35-unit band on each side of y 680 is neutral, so starts between 645 and 715 are
            // ignored. For example, y 500 is UpFlick, y 700 is None, and y 800 is DownFlick.
            if (hm.startMousePosition.y > (centerY - zone) && hm.startMousePosition.y < (centerY + zone))
            {
                return FlickState.None;
            }

            if (hm.startMousePosition.y < centerY)
            {
                return FlickState.UpFlick;
            }

            return FlickState.DownFlick;
        }
        #endregion

        /// <summary>
        /// Fills the player's side from the arena deck controller's current team: team name, arena
        /// rank, hunter rank, points, win and loss counts, and a unit icon per deck slot.
        /// </summary>
        private void SetPlayer()
        {
            EditDeckController editDeckCtrl = this.hma.hm.GetEditDeckCtrl(DeckType.Arena);

            this.hma.ao.confirmPlayerTeamLabel.text = editDeckCtrl.GetTeamName();

            var currentDeck = editDeckCtrl.CurrentDeck;

            // An arena rank of 0 means the player has no rank yet: the rank number is set to -1
            // and the not-joined title replaces the rank unit label.
            if (go.arenaRank == 0)
            {
                this.hma.ao.confirmPlayerRankSpriteNumber.number = -1;
                this.hma.ao.confirmPlayerArenaRankLabel.text = go.homeStringList.GetString(HomeArenaEnum.Title_NoJoin);
            }
            else
            {
                this.hma.ao.confirmPlayerRankSpriteNumber.number = go.arenaRank;
                this.hma.ao.confirmPlayerArenaRankLabel.text = go.homeStringList.GetString(HomeArenaEnum.Mes_Rank_Unit);
            }
           
            // The rank block is hidden in Extra mode.
            this.hma.ao.confirmPlayerRankRoot.SetActive(!this.Extra);

            this.hma.ao.confirmPlayerNameLabel.text = go.playerInfo.name;
            this.hma.ao.confirmPlayerRankLabel.text = string.Format("HR：{0}"
                , go.playerInfo.rank
                );
            this.hma.ao.confirmPlayerArenaPointLabel.text = string.Format(go.homeStringList.GetString(HomeArenaEnum.Mes_CompetitionPoint)
                , go.arenaPoint
                );
            this.hma.ao.confirmPayerRecodeLabel.text = string.Format(go.homeStringList.GetString(HomeArenaEnum.Mes_BattleResults)
                , go.arenaWinNum
                , go.arenaLoseNum
                );

            // Marks slots already drawn. A double character's partner slot gets the sub-member
            // icon, and the flag keeps the loop from redrawing that slot from its own deck entry.
            bool[] isFinished = new bool[currentDeck.Length];

            for (int i = 0; i < currentDeck.Length; ++i)
            {
                isFinished[i] = false;
            }

            for (int i = 0; i < currentDeck.Length; ++i)
            {
                // 表示済みならパス
                if (isFinished[i])
                {
                    continue;
                }

                // An empty slot hides its icon. confirmPlayerMUnits must have at least as many
                // icons as the deck has slots.
                if (currentDeck[i] == null)
                {
                    this.hma.ao.confirmPlayerMUnits[i].HideIcon();
                }
                else
                {
                    // Deck icons are shown at level 1 whatever the unit's actual level.
                    this.hma.ao.confirmPlayerMUnits[i].SetMember(new MemberInfo(currentDeck[i].unitId, 1));
                    // 表示したという印
                    isFinished[i] = true;

                    // 二体同時開放キャラクターを考慮する
                    var unit = go.GetUnit(currentDeck[i].unitId);
                    if (unit != null)
                    {
                        var partnerIndex = go.GetPartnerDeckIndex(i, false);
                        // Only a main double character with a valid partner index (0 or more)
                        // fills a second slot. A partner at a lower index than the main unit is
                        // drawn again here and marked, but the loop has already passed it.
                        if (unit.IsDoubleCharacterMain && partnerIndex >= 0)
                        {
                            MemberInfo info = go.CreateDoubleCharacterSubMemberInfo(currentDeck[i], unit);
                            hma.ao.confirmPlayerMUnits[partnerIndex].SetMember(info);

                            // 表示したという印
                            isFinished[partnerIndex] = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 相手表示欄　>を押したときのイベント
        /// </summary>
        public void NextPlayer()
        {
            EditDeckController editDeckCtrl = this.hma.hm.GetEditDeckCtrl(DeckType.Arena);
            // Moves to the next team with wraparound. With 3 teams, index 2 gives (2 + 3 + 1) % 3
            // = 0. TeamCount must be positive, because a zero count makes the modulo throw
            // DivideByZeroException.
            editDeckCtrl.TeamIndex = (editDeckCtrl.TeamIndex + editDeckCtrl.TeamCount + 1) % editDeckCtrl.TeamCount;
            this.SetPlayer();
        }

        /// <summary>
        /// 相手表示欄　<を押したときのイベント
        /// </summary>
        public void BackPlayer()
        {
            EditDeckController editDeckCtrl = this.hma.hm.GetEditDeckCtrl(DeckType.Arena);
            // Moves to the previous team with wraparound. With 3 teams, index 0 gives (0 − 1 + 3)
            // % 3 = 2. The same positive TeamCount rule holds.
            editDeckCtrl.TeamIndex = (editDeckCtrl.TeamIndex - 1 + editDeckCtrl.TeamCount) % editDeckCtrl.TeamCount;
            this.SetPlayer();
        }

        private void SetOpponent()
        {
            // Uses the opponent chosen by the global object's selected index, which NextOpponent
            // and BackOpponent move.
            ResArenaOpponent opponent = go.GetSelectedOpponent();

            // The opponent's arena rank follows the same 0 means not joined rule as the player's.
            if (opponent.arank == 0)
            {
                this.hma.ao.confirmOpponentRankSpriteNumber.number = -1;
                this.hma.ao.confirmOpponentArenaRankLabel.text = go.homeStringList.GetString(HomeArenaEnum.Title_NoJoin);
            }
            else
            {
                this.hma.ao.confirmOpponentRankSpriteNumber.number = opponent.arank;
                this.hma.ao.confirmOpponentArenaRankLabel.text = go.homeStringList.GetString(HomeArenaEnum.Mes_Rank_Unit);
            }
            
            this.hma.ao.confirmOpponentRankRoot.SetActive(!this.Extra);

            this.hma.ao.confirmOpponentNameLabel.text = opponent.name;
            this.hma.ao.confirmOpponentRankLabel.text = string.Format("HR：{0}"
                , opponent.rank
                );
            this.hma.ao.confirmOpponentArenaPointLabel.text = string.Format(go.homeStringList.GetString(HomeArenaEnum.Mes_CompetitionPoint)
                , opponent.apt
                );
            this.hma.ao.confirmOpponentRecodeLabel.text = string.Format(go.homeStringList.GetString(HomeArenaEnum.Mes_BattleResults)
                , opponent.wnum
                , opponent.lnum
                );

            // ダイアログは、トップの表示キャラのみ
            this.hma.ao.confirmOpponentMUnit.SetMember(new MemberInfo(opponent.units[0].uid, opponent.units[0].ulv));

            // Only the opponent's first unit is revealed, both in the dialog icon and in the first
            // slot. The other slots show the unknown icon, so opponent.units must have at least
            // one entry.
            this.hma.ao.confirmOpponentMUnits[0].SetMember(new MemberInfo(opponent.units[0].uid, opponent.units[0].ulv));
            for (int i = 1; i < this.hma.ao.confirmOpponentMUnits.Count; i++)
            {
                this.hma.ao.confirmOpponentMUnits[i].Unknown();
            }
        }

        /// <summary>
        /// 対戦相手表示欄　>を押したときのイベント
        /// </summary>
        public void NextOpponent()
        {
            // The global object moves the selected opponent index, and the opponent panel is
            // redrawn from the new selection.
            go.IncrementOpponentSelected();
            this.SetOpponent();
        }

        /// <summary>
        /// 対戦相手表示欄　<を押したときのイベント
        /// </summary>
        public void BackOpponent()
        {
            go.DecrementOpponentSelected();
            this.SetOpponent();
        }

        private void SetArenaConfirmUI()
        {
            // Every entry resets the view to Top. The rule panel is shown only for exhibitions.
            this.view = View.Top;

            if (go.IsArenaExhibition())
            {
                this.hma.ao.arenaRuleUI.OnShow();
            }
        }

        public override void Update()
        {
            // 親Updateで更新処理をする。
            base.Update();

            // Nothing after this point runs once the panel is no longer alive.
            if (!this.isAlivePanel)
            {
                return;
            }

            if (this.isOnChanged)
            {
                if (this.isOn)
                {
                    // Show and hide tweens follow the page's on state.
                    this.OnShow();
                }
                else
                {
                    this.OnHide();
                    // 戦闘画面遷移は別扱い
                    if (go.transitMode != TransitMode.ToGame)
                    {
                        if (vsPrefab != null) { GameObject.Destroy(vsPrefab); vsPrefab = null; }
                        if (vsLoopPrefab != null) { GameObject.Destroy(vsLoopPrefab); vsLoopPrefab = null; }
                        hma.ao.confirmVs.gameObject.SetActive(false);
                    }
                }
            }

            if (this.isOn)
            {
                // Counts Update calls rather than seconds: 120 calls is about two seconds at 60
                // frames per second. On the last one the game transition starts; until then, tabs
                // and the back button are kept disabled every frame.
                if (startBattleTime > 0)
                {
                    if (--startBattleTime == 0)
                    {
                        hm.TransitTo(TransitMode.ToGame);
                    }
                    else
                    {
                        hm.isTabEnabledInArena = false;
                        hm.backButton.state = HomeBackButton.State.Disable;
                    }
                }

            }
        }

        public void OnShow()
        {
            // Replays the show-group tweens from their start state.
            foreach (var tween in this.vsTweens)
            {
                if (tween.tweenGroup == ID_TWEEN_IN)
                {
                    tween.ResetStart();
                    tween.Reset();
                    tween.Play(true);
                }
            }
        }

        /// <summary>
        /// Replays the hide-group tweens and hides the rule panel, which is shown only for
        /// exhibitions.
        /// </summary>
        public void OnHide()
        {
            foreach (var tween in this.vsTweens)
            {
                if (tween.tweenGroup == ID_TWEEN_OUT)
                {
                    tween.ResetStart();
                    tween.Reset();
                    tween.Play(true);
                }
            }

            hma.ao.arenaRuleUI.OnHide();
        }

        public void StartBattle()
        {
            // Places the battle effect the same way as the loop effect in Start, with its own
            // offset, then hides the VS group.
            vsPrefab = GameObject.Instantiate(hma.ao.confirmVsEffectPrefab) as GameObject;
            var offset = vsPrefab.transform.localPosition;
            CYSAREX.Utility.SetParentIdentity(this.hma.ao.confirmAnchor.gameObject, vsPrefab);
            vsPrefab.transform.position = hm.homeAnchor.transform.position;
            vsPrefab.transform.localPosition = vsPrefab.transform.localPosition + hma.ao.confirmAnchor.localPosition + hma.ao.confirmVsEffectOffset + offset + Vector3.back * 10;            
            hma.ao.confirmVs.gameObject.SetActive(false);

            // Starting the countdown makes IsStartBattle true, which locks arrows, flicks, rule
            // and deck edit until the game transition.
            this.startBattleTime = 120;
        }

        public bool IsStartBattle()
        {
            // True during the countdown and also after it ends, because the transit mode is then
            // ToGame.
            return this.startBattleTime > 0 || go.transitMode == TransitMode.ToGame;
        }
        #endregion
    }
}
#endregion

#region PageArenaResult
/// <summary>
/// アリーナの結果ページクラス
/// </summary>
public partial class HomeManagerArena
{
    public partial class PageArenaResult : Home.PageArenaBase
    {
        /// <summary>
        /// The result panel's Tween drives the whole show and hide sequence, and its UITweeners are
        /// grouped by tweenGroup for in and out.
        /// </summary>
        public PageArenaResult(HomeManagerArena hma, UnityEngine.Transform root) : base(hma, root)
        {
            this.isOverrideScrollView = false;

            this.resultTween = hma.ao.resultWindow.GetComponent<Tween>();
            this.resultTweens.AddRange(hma.ao.resultWindow.GetComponents<UITweener>());

            // One quarter of the subject anchor's starting x, read once here. SetSubjectRewardUI
            // multiplies it by the reward count minus one.
            this.subjectOffsetX = hma.ao.subjectItemAnchor.transform.localPosition.x / 4.0f;
        }
        private Tween resultTween;

        #region Phase
        /// <summary>
        /// The order of the phase machine. StartConnecting waits for the end-battle response,
        /// StartArenaPoint sets up, and three timed pop-ins follow. ArenaPoint animates the points,
        /// looping through the floor-up and reward dialogs each time a floor is passed. Then
        /// subject rewards, the limited aura dialog and End run, and a tap at End leaves the
        /// screen.
        /// </summary>
        public enum Phase
        {
            None,
            // 初期化Start
            StartConnecting,
            // 成績計算Start
            StartArenaPoint,
            // 最初から取得していたポイント獲得
            PlayGetPoint,
            // 現在のポイント計算
            PlayCurrentPoint,
            // 次報酬計算
            PlayNextReward,
            // こちらがメインの演算
            ArenaPoint,
            // 昇格チェック
            StartFloorUp,
            FloorUp,
            // 報酬チェック
            StartReward,
            Reward,
            // 課題報酬チェック
            StartSubjectReward,
            SubjectReward,
            // 限定オーラ
            LimitedAuraResult,
            // アリーナ終了
            Closed,
            // 終了
            End,
        }

        /// <summary>
        /// Current phase and the seconds spent in it. ChangePhase resets the timer and UpdatePhase
        /// advances it.
        /// </summary>
        private Phase phase;
        private float phaseTimer;
        #endregion

        private const int ID_TWEEN_IN = 1;
        private const int ID_TWEEN_OUT = -1;
        /// <summary>
        /// Seconds: the pop-in sound delay, the waits for the gained-point, current-point and
        /// next-reward pop-ins, and the point animation length.
        /// </summary>
        private const float WAIT_SE_POPUP = 0.25f;
        private const float WAIT_FRAME_GETPOINT = 0.75f;
        private const float WAIT_FRAME_CURPOINT = 0.5f;
        private const float WAIT_FRAME_NEXTREWARD = 0.4f;
        private const float MAX_ARENA_POINT_TIME = 1f;
        private const float WAIT_ARENA_POINT_TINE = 0.3f;
        private const int MAX_UNITS = 5;
        /// <summary>
        /// Set when the animated points first land exactly on the result. It gives UpdateArenaPoint
        /// one more pass before the phase ends, so after a floor-up reached exactly on the result
        /// the bar is redrawn for the new floor.
        /// </summary>
        private bool isJustPointResult;
        /// <summary>
        /// Set by a tap during ArenaPoint. It is cleared only when StartArenaPoint begins, so after
        /// one tap every later segment of this result also jumps straight to its end.
        /// </summary>
        private bool isSkip;
        private float seDelay;
        /// <summary>
        /// The floor before the most recent floor-up, the floor the animation has reached, and the
        /// final floor reported by the server.
        /// </summary>
        private int arenaFloorCurrentOld;
        private int arenaFloorCurrent;
        private int arenaFloorResult;
        /// <summary>
        /// Points shown now, which UpdateArenaPoint animates, and the final points. arenaPointFrom
        /// and arenaPointTo bound the current segment.
        /// </summary>
        private int arenaPointCurrent;
        private int arenaPointResult;
        private int arenaPointFrom;
        private int arenaPointTo;
        private float arenaPointTime;
        /// <summary>
        /// Effect instances for the floor-up, reward and subject reward dialogs. The page destroys
        /// them on Start, on turning off, and before replacing them.
        /// </summary>
        private GameObject floorUpPrefab;
        private GameObject rewardPrefab;
        private GameObject subjectRewardPrefab;
        #region overrided

        public override bool isOnTransitMode(TransitMode transitMode)
        {
            return transitMode == TransitMode.ArenaResult;
        }
        #endregion

        public override string GetMessage()
        {
            return go.homeStringList.GetString(HomeArenaEnum.Mes_CheckMatchResults);
        }

        private ArenaUIManager uiManager { get { return ArenaUIManager.Instance; } }

        #region Start
        public override void Start()
        {
            base.Start();

            // Effects left from an earlier result are destroyed before a new run starts.
            if (this.floorUpPrefab != null)
            {
                GameObject.Destroy(this.floorUpPrefab);
                this.floorUpPrefab = null;
            }
            if (this.rewardPrefab != null)
            {
                GameObject.Destroy(this.rewardPrefab);
                this.rewardPrefab = null;
            }
            if (this.subjectRewardPrefab != null)
            {
                GameObject.Destroy(this.subjectRewardPrefab);
                this.subjectRewardPrefab = null;
            }

            // Starting the page sends the end-of-battle request. Nothing else happens until
            // ConnectingFinished or ConnectingClosed is called.
            this.ChangePhase(Phase.StartConnecting);
        }
        #endregion

        #region Update
        public override void Update()
        {
            // 親Updateで更新処理をする。
            base.Update();

            if (!this.isAlivePanel)
            {
                return;
            }

            if (this.isOnChanged)
            {
                // Turning the page off destroys all three dialog effects.
                if (!this.isOn)
                {
                    if (this.floorUpPrefab != null)
                    {
                        GameObject.Destroy(this.floorUpPrefab);
                        this.floorUpPrefab = null;
                    }
                    if (this.rewardPrefab != null)
                    {
                        GameObject.Destroy(this.rewardPrefab);
                        this.rewardPrefab = null;
                    }
                    if (this.subjectRewardPrefab != null)
                    {
                        GameObject.Destroy(this.subjectRewardPrefab);
                        this.subjectRewardPrefab = null;
                    }
                }
            }

            if (this.isOn)
            {
                // The phase machine advances only while the page is on.
                this.UpdatePhase();
            }
        }
        #endregion

        #region ChangePhase
        /// <param name="phase"></param>
        private void ChangePhase(Phase phase)
        {
            // Every phase change resets the phase timer, so the timed waits count from the moment
            // of entry.
            this.phase = phase;
            this.phaseTimer = 0.0f;

            switch (this.phase)
            {
                case Phase.StartConnecting:
                    // The end-battle request carries the arena id and a hash built by the arena
                    // API from the win flag and the player's arena hash.
                    string hash = hm.arenaApi.CreateArenaHash(go.arenaIsWin, go.playerInfo.arenaHash);
                    hm.StartConnecting(
                         new HomeManager.ConnectTypeArenaEndBattle(go.arenaId, hash)
                         , Home.DialogFlowData.ReadToBackPage
                        );
                    break;
                case Phase.StartArenaPoint:
                    isJustPointResult = false;
                    this.isSkip = false;
                    this.seDelay = 0;

                    // Snapshot for the animation: it starts from the old floor and points and runs
                    // toward the new floor and points held by the global object.
                    this.arenaFloorCurrentOld = go.arenaOldFloor;
                    this.arenaFloorCurrent = go.arenaOldFloor;
                    this.arenaFloorResult = go.arenaFloor;
                    this.arenaPointCurrent = go.arenaOldPoint;
                    this.arenaPointResult = go.arenaPoint;

                    // Win or lose logo. localScale is set to the atlas sprite's outer width and
                    // height.
                    this.hma.ao.resultSprite.spriteName = go.arenaIsWin ? "ArenaWinRogo" : "ArenaLoseRogo";
                    var atlasSprite = this.hma.ao.resultSprite.GetAtlasSprite();
                    this.hma.ao.resultSprite.transform.localScale = new Vector3((float)atlasSprite.outer.width, (float)atlasSprite.outer.height, 1.0f);

                    // Floor numbers, arrow, clear mark and title stay hidden until a floor-up
                    // dialog fills them.
                    this.hma.ao.resultFloorOldSpriteNumber.transform.gameObject.SetActive(false);
                    this.hma.ao.resultFloorNewSpriteNumber.transform.gameObject.SetActive(false);
                    this.hma.ao.resultFloorArrowSprite.transform.gameObject.SetActive(false);
                    this.hma.ao.resultClearSprite.transform.gameObject.SetActive(false);
                    this.hma.ao.resultTitleLabel.text = string.Empty;

                    // The next reward line names the reward of the floor above the current one, or
                    // stays empty when there is none.
                    var tempArenaReward = hm.arenaApi.GetArenaReward(arenaFloorCurrent + 1);
                    this.hma.ao.resultArenaNextRewardLabel.text = tempArenaReward == null ? string.Empty : string.Format(go.homeStringList.GetString(HomeArenaEnum.Mes_NextReward), tempArenaReward.name);

                    CreateSubjectReward();

                    // Computes the first animation segment and draws the labels and bar before the
                    // panel tweens in. OnShow's tween-in callback then moves to PlayGetPoint.
                    this.StartArenaPoint();
                    this.UpdateArenaUI();
                    this.OnShow();
                    break;
                case Phase.PlayGetPoint:
                    // A delay of 0.125 s: UpdateWaitGetPoint plays the pop sound once the phase
                    // timer passes it.
                    this.seDelay = WAIT_SE_POPUP / 2.0f;
                    //獲得Active
                    var getPointTweens = this.hma.ao.resultArenaGetPointPanel.GetComponents<UITweener>();
                    foreach (var tween in getPointTweens)
                    {
                        tween.enabled = true;
                    }

                    // The bonus point panel pops only when the subject bonus is above zero.
                    if (go.GetBonusPointArenaSubject() > 0)
                    {
                        //獲得Active
                        var bonusGetPointTweens = this.hma.ao.resultArenaBonusPointPanel.GetComponents<UITweener>();
                        foreach (var tween in bonusGetPointTweens)
                        {
                            tween.enabled = true;
                        }
                    }
                    break;
                case Phase.PlayCurrentPoint:
                    // Same delayed pop sound for the current point panel.
                    this.seDelay = WAIT_SE_POPUP / 2.0f;
                    //labelのポップ
                    var currentPointTweens = this.hma.ao.resultArenaCurrentPointPanel.GetComponents<UITweener>();
                    foreach (var tween in currentPointTweens)
                    {
                        tween.enabled = true;
                    }
                    break;
                case Phase.PlayNextReward:
                    // No sound for the next reward pop-in; seDelay is zero here.
                    this.seDelay = 0;
                    var nextReward = this.hma.ao.resultArenaNextRewardPanel.GetComponents<UITweener>();
                    foreach (var tween in nextReward)
                    {
                        tween.enabled = true;
                    }
                    break;
                case Phase.ArenaPoint:
                    // Re-entered after the floor-up rewards: a new segment starts from the current
                    // points at the new floor.
                    this.arenaPointTime = 0;
                    this.StartArenaPoint();
                    break;
                case Phase.StartFloorUp:
                    this.OnShowFloorUp();
                    break;
                case Phase.FloorUp:
                    break;                
                case Phase.StartReward:
                    this.OnShowRewardDialog();
                    break;
                case Phase.Reward:
                    break;
                case Phase.StartSubjectReward:
                    this.OnShowSubjectRewardDialog();
                    break;
                case Phase.SubjectReward:
                    break;
                case Phase.LimitedAuraResult:
                    hma.ao.limitedAuraDialog.gameObject.SetActive(true);
                    // The dialog gets new lists copied from the old deck and the earned limited
                    // points. When its play callback finishes, the dialog closes and the phase
                    // becomes End.
                    hma.ao.limitedAuraDialog.SetInfo(new List<MemberInfo>(go.arenaOldDeck), new List<int>(go.arenaGetLpts), () => {
                        hma.ao.limitedAuraDialog.Play(() => {
                            hma.ao.limitedAuraDialog.gameObject.SetActive(false);
                            ChangePhase(Phase.End);
                        });
                    });
                    break;
                case Phase.Closed:
                    // The arena ended before the result was recorded: a dialog leads Home, and the
                    // arena info timer and list are reset.
                    this.hm.OpenGenericDialog(TransitMode.Home, string.Empty, string.Format(go.homeStringList.GetString(HomeArenaEnum.Mes_ResultsNotReflected), go.currentArenaData.name), Color.white);
                    go.ResetArenaInfoUpdateTimer();
                    go.ResetCurrentArenaList();
                    break;
                case Phase.End:
                    break;
            }
        }
        #endregion

        #region UpdatePhase
        private void UpdatePhase()
        {
            // Only the three timed pop-ins and ArenaPoint do work on each frame. The other phases
            // wait for tween callbacks, dialog callbacks or taps.
            this.phaseTimer += UnityEngine.Time.deltaTime;

            switch (this.phase)
            {
                case Phase.StartConnecting:
                    break;
                case Phase.StartArenaPoint:
                    break;
                case Phase.PlayGetPoint:
                    this.UpdateWaitGetPoint();
                    break;
                case Phase.PlayCurrentPoint:
                    this.UpdateWaitCurPoint();
                    break;
                case Phase.PlayNextReward:
                    this.UpdateWaitNextReward();
                    break;
                case Phase.ArenaPoint:
                    this.UpdateArenaPoint();
                    break;
                case Phase.StartFloorUp:
                    break;
                case Phase.FloorUp:
                    break;
                case Phase.StartReward:
                    break;
                case Phase.Reward:
                    break;
                case Phase.StartSubjectReward:
                    break;
                case Phase.SubjectReward:
                    break;
                case Phase.LimitedAuraResult:
                    break;
                case Phase.Closed:
                    break;
                case Phase.End:
                    break;
            }
        }
        #endregion

        #region TouchProcess
        public void TouchProcess()
        {
            // A tap skips the point animation in ArenaPoint, closes the dialog shown in FloorUp,
            // Reward or SubjectReward, and in End hides the result panel, which returns to the
            // arena top. Taps in other phases do nothing.
            switch (this.phase)
            {
                case Phase.StartConnecting:
                    break;
                case Phase.StartArenaPoint:
                    break;
                case Phase.ArenaPoint:
                    isSkip = true;
                    break;
                case Phase.StartFloorUp:
                    break;
                case Phase.FloorUp:
                    this.OnHideFloorUp();
                    break;
                case Phase.StartReward:
                    break;
                case Phase.Reward:
                    this.OnHideRewardDialog();
                    break;
                case Phase.StartSubjectReward:
                    break;
                case Phase.SubjectReward:
                    this.OnHideSubjectRewardDialog();
                    break;
                case Phase.LimitedAuraResult:
                    break;
                case Phase.Closed:
                    break;
                case Phase.End:
                    this.OnHide();
                    break;
            }
        }
        #endregion

        public bool IsBack()
        {
            // Back is accepted only while the limited aura dialog is up.
            switch (this.phase)
            {
                case Phase.LimitedAuraResult:
                    return true;
                default:
                    return false;
            }
        }

        public void OnBack()
        {
            switch (this.phase)
            {
                case Phase.LimitedAuraResult:
                    // Back acts like the dialog's enter button.
                    hma.ao.limitedAuraDialog.OnPressEnter();
                    break;
            }
        }

        /// <summary>
        /// ConnectingFinished moves the machine to StartArenaPoint and ConnectingClosed to Closed.
        /// </summary>
        public void ConnectingFinished()
        {
            this.ChangePhase(Phase.StartArenaPoint);
        }
        public void ConnectingClosed()
        {
            this.ChangePhase(Phase.Closed);
        }

        #region OnShow / OnHide
        public void OnShow()
        {
            // Without the result panel's Tween, no tween-in callback is set, so the machine stays
            // in StartArenaPoint.
            if (this.resultTween != null)
            {
                // Deck icons are built before the panel tweens in, so they appear with it.
                this.CreateDeckIcon();

                this.resultTween.callWhenTweenIn = () =>
                {
                    // 演出スタート
                    this.CallbackStart();
                };

                // スタート
                this.resultTween.isOn = true;
            }

            foreach (var tween in this.resultTweens)
            {
                // Plays the show-group tweens from their start state.
                if (tween.tweenGroup == 1)
                {
                    tween.ResetStart();
                    tween.Reset();
                    tween.Play(true);
                }
            }
        }

        public void OnHide()
        {
            // Floor-up and reward effects and widgets are cleared before the panel tweens out. The
            // tween-out callback removes the deck icons and returns to the arena top.
            this.ResetFloorUpUI();
            if (this.resultTween != null)
            {
                this.resultTween.callWhenTweenOut = () =>
                {
                    // 演出終了
                    this.CallbackEnd();
                };

                // ストップ
                this.resultTween.isOn = false;
            }

            foreach (var tween in this.resultTweens)
            {
                if (tween.tweenGroup == -1)
                {
                    tween.ResetStart();
                    tween.Reset();
                    tween.Play(true);
                }
            }
        }

        private void OnShowFloorUp()
        {
            if (this.hma.ao.floorUpDialogTween != null)
            {
                this.hma.ao.floorUpDialogTween.callWhenTweenIn = () =>
                {
                    this.ChangePhase(Phase.FloorUp);
                };
                // Past the highest floor only the clear mark shows. Otherwise the old and new
                // floor numbers show with the arrow, each capped at the maximum floor.
                if (this.arenaFloorCurrent > hm.arenaApi.GetMaxArenaFloor())
                {
                    this.hma.ao.resultFloorOldSpriteNumber.transform.gameObject.SetActive(false);
                    this.hma.ao.resultFloorNewSpriteNumber.transform.gameObject.SetActive(false);
                    this.hma.ao.resultFloorArrowSprite.transform.gameObject.SetActive(false);
                    this.hma.ao.resultClearSprite.transform.gameObject.SetActive(true);
                }
                else
                {
                    this.hma.ao.resultFloorOldSpriteNumber.number = UnityEngine.Mathf.Min(this.arenaFloorCurrentOld, hm.arenaApi.GetMaxArenaFloor());
                    this.hma.ao.resultFloorNewSpriteNumber.number = UnityEngine.Mathf.Min(this.arenaFloorCurrent, hm.arenaApi.GetMaxArenaFloor());
                    this.hma.ao.resultFloorOldSpriteNumber.transform.gameObject.SetActive(true);
                    this.hma.ao.resultFloorNewSpriteNumber.transform.gameObject.SetActive(true);
                    this.hma.ao.resultFloorArrowSprite.transform.gameObject.SetActive(true);
                    this.hma.ao.resultClearSprite.transform.gameObject.SetActive(false);
                }
                // The title line uses the reward of the floor just reached, or stays empty when
                // that floor has none.
                var tempArenaReward = hm.arenaApi.GetArenaReward(arenaFloorCurrent);
                this.hma.ao.resultTitleLabel.text = tempArenaReward == null ? string.Empty : string.Format(go.homeStringList.GetString(HomeArenaEnum.Mes_TitleWin), tempArenaReward.title);

                this.hma.ao.floorUpDialogTween.gameObject.SetActive(true);
                // Showing the dialog moves the phase to FloorUp when its tween-in finishes, and
                // from then on a tap closes it.
                this.hma.ao.floorUpDialogTween.isOn = true;

                if (this.floorUpPrefab != null)
                {
                    GameObject.Destroy(this.floorUpPrefab);
                }
                this.floorUpPrefab = GameObject.Instantiate(this.hma.ao.resultFloorUpEffectPrefab) as GameObject;
                var offset = this.floorUpPrefab.transform.localPosition;
                // Placed with the same steps as the confirm effects, under the result tween object
                // with its own offset, 10 units along negative z.
                CYSAREX.Utility.SetParentIdentity(this.hma.ao.resultTween.gameObject, this.floorUpPrefab);
                this.floorUpPrefab.transform.position = hm.homeAnchor.transform.position;
                this.floorUpPrefab.transform.localPosition = this.floorUpPrefab.transform.localPosition + this.hma.ao.resultTween.transform.localPosition + hma.ao.resultFloorUpEffectOffset + offset + Vector3.back * 10;


                go.PlaySe("level_up");
            }
        }
        private void ResetFloorUpUI()
        {
            if (this.floorUpPrefab != null)
            {
                GameObject.Destroy(this.floorUpPrefab);
                this.floorUpPrefab = null;
            }

            if (this.rewardPrefab != null)
            {
                GameObject.Destroy(this.rewardPrefab);
                this.rewardPrefab = null;
            }

            this.hma.ao.resultFloorOldSpriteNumber.transform.gameObject.SetActive(false);
            this.hma.ao.resultFloorNewSpriteNumber.transform.gameObject.SetActive(false);
            this.hma.ao.resultFloorArrowSprite.transform.gameObject.SetActive(false);
            this.hma.ao.resultClearSprite.transform.gameObject.SetActive(false);
            this.hma.ao.resultTitleLabel.text = string.Empty;
        }

        private void OnHideFloorUp()
        {
            if (this.hma.ao.floorUpDialogTween != null)
            {
                this.hma.ao.floorUpDialogTween.callWhenTweenOut = () =>
                {
                    // phaseFloorUp goes back to None before StartReward, so the reward walk for
                    // the floor just reached starts from the first kind.
                    this.phaseFloorUp = PhaseFloorUp.None;

                    this.hma.ao.floorUpDialogTween.gameObject.SetActive(false);
                    this.ChangePhase(Phase.StartReward);
                };

                this.hma.ao.floorUpDialogTween.isOn = false;
            }
        }

        /// <summary>
        /// Kinds of floor reward, in the order they are walked: None is the starting point, and End
        /// means that floor has nothing left to show.
        /// </summary>
        enum PhaseFloorUp
        {
            None,
            Jewel,
            Money,
            FriendPoint,
            GemNormal,
            GemRare,
            GemSpecial,
            Unit,
            End,
        }
        private PhaseFloorUp phaseFloorUp;
        /// <summary>
        /// Index of the reward unit shown while phaseFloorUp is Unit.
        /// </summary>
        private int floorUpUnitIndex;
        private void OnShowRewardDialog()
        {
            // Advances through reward kinds until SetNextReward finds one with something to show,
            // or reaches End.
            while (this.phaseFloorUp != PhaseFloorUp.End)
            {
                if (this.SetNextReward())
                {
                    break;
                }
            }

            if (this.phaseFloorUp == PhaseFloorUp.End)
            {
                // Once the floor's rewards are done, the machine goes back to ArenaPoint to
                // animate the next segment.
                this.ChangePhase(Phase.ArenaPoint);
            }
            else
            {
                if (this.hma.ao.rewardDialogTween != null)
                {
                    // The dialog enters Reward when its tween-in finishes. Labels and sound are
                    // set before it becomes visible.
                    this.hma.ao.rewardDialogTween.callWhenTweenIn = () =>
                    {
                        this.ChangePhase(Phase.Reward);
                    };

                    this.SetRewardUI();
                    this.PlayRewardSe();
                    this.hma.ao.rewardDialogTween.gameObject.SetActive(true);
                    this.hma.ao.rewardDialogTween.isOn = true;

                    if (this.rewardPrefab != null)
                    {
                        GameObject.Destroy(this.rewardPrefab);
                    }
                    this.rewardPrefab = GameObject.Instantiate(this.hma.ao.rewardEffectPrefab) as GameObject;
                    var offset = this.rewardPrefab.transform.localPosition;
                    CYSAREX.Utility.SetParentIdentity(this.hma.ao.rewardDialogTween.gameObject, this.rewardPrefab);
                    this.rewardPrefab.transform.position = hm.homeAnchor.transform.position;
                    this.rewardPrefab.transform.localPosition = this.rewardPrefab.transform.localPosition + this.hma.ao.rewardDialogTween.transform.localPosition + hma.ao.rewardEffectOffset + offset + Vector3.back * 10;

                }
            }
        }

        private void OnHideRewardDialog()
        {
            if (this.hma.ao.rewardDialogTween != null)
            {
                // After the dialog tweens out, StartReward runs again and OnShowRewardDialog looks
                // for the next kind.
                this.hma.ao.rewardDialogTween.callWhenTweenOut = () =>
                {
                    this.hma.ao.rewardDialogTween.gameObject.SetActive(false);
                    this.ChangePhase(Phase.StartReward);
                };

                this.hma.ao.rewardDialogTween.isOn = false;
            }

        }

        private void OnShowSubjectRewardDialog()
        {
            // When CheckSubjectReward is false, or no further subject reward comes back, the
            // machine goes straight to the limited aura step.
            if (!CheckSubjectReward())
            {
                this.ChangePhase(Phase.LimitedAuraResult);
                return;
            }

            ArenaSubjectItemData arenaReward = SetNextSubjectReward();

            if (arenaReward == null)
            {
                this.ChangePhase(Phase.LimitedAuraResult);
            }
            else
            {
                if (this.hma.ao.subjectRewardDialogTween != null)
                {
                    this.hma.ao.subjectRewardDialogTween.callWhenTweenIn = () =>
                    {
                        this.ChangePhase(Phase.SubjectReward);
                    };

                    this.SetSubjectRewardUI(arenaReward);
                    go.PlaySe("get_rare_character");
                    this.hma.ao.subjectRewardDialogTween.gameObject.SetActive(true);
                    this.hma.ao.subjectRewardDialogTween.isOn = true;

                    if (this.subjectRewardPrefab != null)
                    {
                        GameObject.Destroy(this.subjectRewardPrefab);
                    }
                    // A subject id of -1 selects the achievement effect; any other id selects the
                    // reward effect.
                    GameObject reward = arenaReward.SubjectId == -1 ? this.hma.ao.subjectAchieveEffectPrefab : this.hma.ao.subjectRewardEffectPrefab;
                    this.subjectRewardPrefab = GameObject.Instantiate(reward) as GameObject;
                    var offset = this.subjectRewardPrefab.transform.localPosition;
                    CYSAREX.Utility.SetParentIdentity(this.hma.ao.subjectRewardDialogTween.gameObject, this.subjectRewardPrefab);
                    this.subjectRewardPrefab.transform.position = hm.homeAnchor.transform.position;
                    this.subjectRewardPrefab.transform.localPosition = this.subjectRewardPrefab.transform.localPosition + this.hma.ao.subjectRewardDialogTween.transform.localPosition + hma.ao.subjectRewardEffectOffset + offset + Vector3.back * 10;

                }
            }
        }

        private void OnHideSubjectRewardDialog()
        {
            if (this.hma.ao.subjectRewardDialogTween != null)
            {
                this.hma.ao.subjectRewardDialogTween.callWhenTweenOut = () =>
                {
                    this.hma.ao.subjectRewardDialogTween.gameObject.SetActive(false);
                    // After the dialog hides, StartSubjectReward runs again to fetch the next
                    // subject reward.
                    this.ChangePhase(Phase.StartSubjectReward);
                };

                this.hma.ao.subjectRewardDialogTween.isOn = false;
            }

        }
        #endregion

        #region 報酬ダイアログ

        /// <returns></returns>
        private bool SetNextReward()
        {
            var arenaReward = hm.arenaApi.GetArenaReward(this.arenaFloorCurrent);
            // A floor without reward data ends the walk at once.
            if (arenaReward == null)
            {
                this.phaseFloorUp = PhaseFloorUp.End;
                return true;
            }

            switch (this.phaseFloorUp)
            {
                case PhaseFloorUp.None:
                    this.phaseFloorUp = PhaseFloorUp.Jewel;
                    return arenaReward.jewel > 0;
                case PhaseFloorUp.Jewel:
                    this.phaseFloorUp = PhaseFloorUp.Money;
                    return arenaReward.ring > 0;
                case PhaseFloorUp.Money:
                    this.phaseFloorUp = PhaseFloorUp.FriendPoint;
                    return arenaReward.fp > 0;
                case PhaseFloorUp.FriendPoint:
                    this.phaseFloorUp = PhaseFloorUp.GemNormal;
                    return arenaReward.gemNormal > 0;
                case PhaseFloorUp.GemNormal:
                    this.phaseFloorUp = PhaseFloorUp.GemRare;
                    return arenaReward.gemRare > 0;
                case PhaseFloorUp.GemRare:
                    this.phaseFloorUp = PhaseFloorUp.GemSpecial;
                    return arenaReward.gemSpecial > 0;
                case PhaseFloorUp.GemSpecial:
                    this.phaseFloorUp = PhaseFloorUp.Unit;
                    // Units are walked by index. With two units, indexes 0 and 1 are shown, and
                    // the next call reaches 2, sets End and returns false.
                    this.floorUpUnitIndex = 0;
                    return arenaReward.GetUnits().Length > this.floorUpUnitIndex;
                case PhaseFloorUp.Unit:
                    this.floorUpUnitIndex += 1;
                    var endFlag = arenaReward.GetUnits().Length <= this.floorUpUnitIndex;
                    if (endFlag)
                    {
                        this.phaseFloorUp = PhaseFloorUp.End;
                    }
                    return !endFlag;
            }

            return false;
        }

        private void SetRewardUI()
        {
            // The name label is cleared first and nothing else is touched when the floor has no
            // reward data.
            this.hma.ao.rewardDialogRewardNameLabel.text = string.Empty;
            var arenaReward = hm.arenaApi.GetArenaReward(this.arenaFloorCurrent);
            if (arenaReward == null)
            {
                return;
            }

            // Shows an icon sprite and an amount label for the current kind, filled with the floor
            // and that amount. The Unit kind shows a unit icon instead.
            switch (this.phaseFloorUp)
            {
                case PhaseFloorUp.None:
                    {
                        this.hma.ao.rewardDialogRewardMUnit.gameObject.SetActive(false);
                        this.hma.ao.rewardDialogRewardHomeSprite.gameObject.SetActive(false);
                        this.hma.ao.rewardDialogRewardLabel.text = string.Empty;
                    }
                    break;
                case PhaseFloorUp.Jewel:
                    {
                        this.hma.ao.rewardDialogRewardMUnit.gameObject.SetActive(false);
                        this.hma.ao.rewardDialogRewardHomeSprite.gameObject.SetActive(true);
                        this.hma.ao.rewardDialogRewardHomeSprite.spriteName = "JewelIcon_1";
                        this.hma.ao.rewardDialogRewardLabel.text = string.Format(go.homeStringList.GetString(HomeArenaEnum.Mes_ReachingRewardJewel), this.arenaFloorCurrent, arenaReward.jewel);
                        break;
                    }
                case PhaseFloorUp.Money:
                    {
                        this.hma.ao.rewardDialogRewardMUnit.gameObject.SetActive(false);
                        this.hma.ao.rewardDialogRewardHomeSprite.gameObject.SetActive(true);
                        this.hma.ao.rewardDialogRewardHomeSprite.spriteName = "JennyIcon";
                        this.hma.ao.rewardDialogRewardLabel.text = string.Format(go.homeStringList.GetString(HomeArenaEnum.Mes_ReachingRewardJenny), this.arenaFloorCurrent, arenaReward.ring);
                        break;
                    }
                case PhaseFloorUp.FriendPoint:
                    {
                        this.hma.ao.rewardDialogRewardMUnit.gameObject.SetActive(false);
                        this.hma.ao.rewardDialogRewardHomeSprite.gameObject.SetActive(true);
                        this.hma.ao.rewardDialogRewardHomeSprite.spriteName = "FPIcon";
                        this.hma.ao.rewardDialogRewardLabel.text = string.Format(go.homeStringList.GetString(HomeArenaEnum.Mes_ReachingRewardFP), this.arenaFloorCurrent, arenaReward.fp);
                        break;
                    }
                case PhaseFloorUp.GemNormal:
                    {
                        this.hma.ao.rewardDialogRewardMUnit.gameObject.SetActive(false);
                        this.hma.ao.rewardDialogRewardHomeSprite.gameObject.SetActive(true);
                        this.hma.ao.rewardDialogRewardHomeSprite.spriteName = "bisuke_jewelhi01";
                        this.hma.ao.rewardDialogRewardLabel.text = string.Format(go.homeStringList.GetString(HomeArenaEnum.Mes_ReachingRewardGemNomal), this.arenaFloorCurrent, arenaReward.gemNormal);
                        break;
                    }
                case PhaseFloorUp.GemRare:
                    {
                        this.hma.ao.rewardDialogRewardMUnit.gameObject.SetActive(false);
                        this.hma.ao.rewardDialogRewardHomeSprite.gameObject.SetActive(true);
                        this.hma.ao.rewardDialogRewardHomeSprite.spriteName = "bisuke_jewelhi02";
                        this.hma.ao.rewardDialogRewardLabel.text = string.Format(go.homeStringList.GetString(HomeArenaEnum.Mes_ReachingRewardGemRare), this.arenaFloorCurrent, arenaReward.gemRare);
                        break;
                    }
                case PhaseFloorUp.GemSpecial:
                    {
                        this.hma.ao.rewardDialogRewardMUnit.gameObject.SetActive(false);
                        this.hma.ao.rewardDialogRewardHomeSprite.gameObject.SetActive(true);
                        this.hma.ao.rewardDialogRewardHomeSprite.spriteName = "bisuke_jewelhi03";
                        this.hma.ao.rewardDialogRewardLabel.text = string.Format(go.homeStringList.GetString(HomeArenaEnum.Mes_ReachingRewardSpecialGem), this.arenaFloorCurrent, arenaReward.gemSpecial);
                        break;
                    }
                case PhaseFloorUp.Unit:
                    {
                        this.hma.ao.rewardDialogRewardMUnit.gameObject.SetActive(true);
                        this.hma.ao.rewardDialogRewardHomeSprite.gameObject.SetActive(false);

                        // Uses the unit at floorUpUnitIndex, and builds its name from the unit
                        // table's nameJP and name2.
                        int uid = arenaReward.GetUnits()[this.floorUpUnitIndex].uid;
                        this.hma.ao.rewardDialogRewardMUnit.SetMember(new MemberInfo(uid, 1));
                        this.hma.ao.rewardDialogRewardMUnit.level = -1;
                        this.hma.ao.rewardDialogRewardLabel.text = string.Format(go.homeStringList.GetString(HomeArenaEnum.Mes_ReachingReward), this.arenaFloorCurrent, go.units[uid].nameJP + go.units[uid].name2);
                    }
                    break;
            }
        }

        private void SetSubjectRewardUI(ArenaSubjectItemData arenaReward)
        {
            // SetReward returns how many reward items it placed. The anchor moves to
            // subjectOffsetX × (count − 1): with a starting x of 200 the offset is 50, so three
            // items give x 100. A count of zero leaves the anchor where it is.
            int count = hma.ao.subjectItem.SetReward(arenaReward, true);
            if (count > 0)
            {
                var transform = hma.ao.subjectItemAnchor.transform;
                transform.localPosition = transform.localPosition.SetX(this.subjectOffsetX * (count - 1));
            }

            string explanation = string.Format(go.homeStringList.GetString(HomeArenaEnum.Mes_DialogClearSubject), arenaReward.GetExplanation());
            hma.ao.subjectItem.SetExplanation(explanation);
        }

        /// <summary>
        /// 報酬のSEを再生
        /// </summary>
        private void PlayRewardSe()
        {
            // Sound per reward kind: rare and special gems have their own sounds, and the other
            // currencies share one.
            var arenaReward = hm.arenaApi.GetArenaReward(this.arenaFloorCurrent);
            if (arenaReward == null)
            {
                return;
            }

            switch (this.phaseFloorUp)
            {
                case PhaseFloorUp.None:
                    {
                        break;
                    }
                case PhaseFloorUp.Jewel:
                    {
                        go.PlaySe("get_character");
                        break;
                    }
                case PhaseFloorUp.Money:
                    {
                        go.PlaySe("get_character");
                        break;
                    }
                case PhaseFloorUp.FriendPoint:
                    {
                        go.PlaySe("get_character");
                        break;
                    }
                case PhaseFloorUp.GemNormal:
                    {
                        go.PlaySe("get_character");
                        break;
                    }
                case PhaseFloorUp.GemRare:
                    {
                        go.PlaySe("get_rare_character");
                        break;
                    }
                case PhaseFloorUp.GemSpecial:
                    {
                        go.PlaySe("get_special_character");
                        break;
                    }
                case PhaseFloorUp.Unit:
                    {
                        int uid = arenaReward.GetUnits()[this.floorUpUnitIndex].uid;
                        int rare = go.units[uid].rare;
                        // Units pick the sound by rarity: 1 or below normal, 2 to 3 rare, 4 or
                        // above special.
                        if (rare <= 1)
                        {
                            go.PlaySe("get_character");
                        }
                        else if (rare <= 3)
                        {
                            go.PlaySe("get_rare_character");
                        }
                        else
                        {
                            go.PlaySe("get_special_character");
                        }
                    }
                    break;
            }
        }
        #endregion

        #region SubjectReward
        #endregion

        #region その他

        /// <summary>
        /// 演出開始時での処理
        /// </summary>
        private void CallbackStart()
        {
            // Runs from the result panel's tween-in callback.
            ChangePhase(Phase.PlayGetPoint);
        }

        /// <summary>
        /// 演出終了時での処理
        /// </summary>
        private void CallbackEnd()
        {
            // Runs from the result panel's tween-out callback: the deck icons are removed and the
            // top screen is entered with arenaReturnTop set.
            this.DeleteDeckIcon();
            this.hma.ReturnArenaTop();
        }

        /// <summary>
        /// デッキユニットを生成
        /// </summary>
        private void CreateDeckIcon()
        {
            // Old icons are removed first, so repeated calls do not stack them.
            this.DeleteDeckIcon();

            // Creates an icon for every non-null slot of the arena deck, under the result anchor
            // with the same index. resultIconAnchor must have an entry for every slot that has a
            // member.
            MemberInfo[] memberInfos = GlobalObject.instance.playerInfo.CreateArenaEditDeck();
            for (int i = 0; i < memberInfos.Length; i++)
            {
                if (memberInfos[i] == null)
                {
                    continue;
                }

                MUnit mUnit = this.hm.InstantiateObject<MUnit>(this.hm.sUnitPrefab, this.hma.ao.resultIconAnchor[i], Vector3.zero);
                mUnit.SetMember(memberInfos[i]);
                // The icon's level is set to -1 after SetMember.
                mUnit.level = -1;
                units.Add(mUnit);
            }
        }
        /// <summary>
        /// デッキユニットを削除
        /// </summary>
        private void DeleteDeckIcon()
        {
            foreach (MUnit mUnit in units)
            {
                UnityEngine.Object.Destroy(mUnit.gameObject);
            }
            units.Clear();
        }
        #endregion

        #region PointAnimation

        /// <summary>
        /// 表示中のデッキユニット
        /// </summary>
        private List<MUnit> units = new List<MUnit>();
        /// <summary>
        /// UITweeners on the result window, played by tweenGroup 1 on show and -1 on hide.
        /// </summary>
        private List<UITweener> resultTweens = new List<UITweener>();

        #region SubjectRewardVariable
        private List<Arena.SubjectReward> subjectRewards = new List<Arena.SubjectReward>();
        private List<Arena.SubjectAchieve> subjectAchieves = new List<Arena.SubjectAchieve>();

        private float subjectOffsetX;

        private static int CompareNumClear(Arena.SubjectAchieve a, Arena.SubjectAchieve b)
        {
            return a.m_NumClear - b.m_NumClear;
        }

        #endregion

        /// <summary>
        /// UI更新(MUnitUIのみだとエフェクトが途切れるため作成)
        /// </summary>
        private void UpdateArenaUI()
        {
            //GetPoint
            int curPerPointCount = this.arenaPointResult - this.arenaPointCurrent;
            // The subject bonus is taken out of the remaining gain first. With result 1000,
            // current 900 and bonus 50, normal is 50 and bonus 50. At current 970 the remaining 30
            // is below the bonus, so normal shows 0 and bonus shows 30.
            int bonusPointCount = go.GetBonusPointArenaSubject();
            int bonusShowPointCount = bonusPointCount;
            int normalPointCount = curPerPointCount - bonusPointCount;

            if (normalPointCount < 0)
            {
                bonusShowPointCount = bonusPointCount + normalPointCount;
                normalPointCount = 0;
            }

            this.hma.ao.resultArenaGetPointLabel.text = string.Format("[ffff00]{0}[ffffff] P", normalPointCount);
            this.hma.ao.resultArenaBonusPointLabel.text = string.Format("[ffff00]{0}[ffffff] P", bonusShowPointCount);
            this.hma.ao.resultArenaPointLabel.text = string.Format("[ffff00]{0}[ffffff] P", this.arenaPointCurrent);

            //CurrentPoint
            this.hma.ao.resultArenaPointNextLabel.text = string.Format("{0}P", hm.arenaApi.GetNextArenaPoint(arenaFloorCurrent, this.arenaPointCurrent));

            //HBar
            int lowerPoint = hm.arenaApi.GetArenaPoint(this.arenaFloorCurrent);
            // The bar is the position between the current floor's lower and needed points, clamped
            // to 0..1. With lower 100, upper 300 and current 250 it is 0.75. A zero or negative
            // span leaves it at 0.
            int upperPoint = hm.arenaApi.GetNeedArenaPoint(this.arenaFloorCurrent);
            float ratio = 0;
            if (upperPoint - lowerPoint > 0)
            {
                ratio = UnityEngine.Mathf.Clamp01((float)(this.arenaPointCurrent - lowerPoint) / (float)(upperPoint - lowerPoint));
            }

            this.hma.ao.resultArenaPointHBar.value = ratio;
        }

        private void UpdateWaitGetPoint()
        {
            // After 0.75 s the current point pop-in starts. Before that the pop sound plays once
            // the timer passes seDelay, and seDelay is then raised to the phase length so it
            // cannot repeat.
            if (this.phaseTimer >= WAIT_FRAME_GETPOINT)
            {
                ChangePhase(Phase.PlayCurrentPoint);
            }
            else
            {
                if (this.seDelay < this.phaseTimer)
                {
                    go.PlaySe(SeName.add_mission);
                    this.seDelay = WAIT_FRAME_GETPOINT;
                }
            }
        }

        private void UpdateWaitCurPoint()
        {
            // Same pattern as the gained-point wait, with a 0.5 s phase.
            if (this.phaseTimer >= WAIT_FRAME_CURPOINT)
            {
                ChangePhase(Phase.PlayNextReward);
            }
            else
            {
                if (this.seDelay < this.phaseTimer)
                {
                    go.PlaySe(SeName.add_mission);
                    this.seDelay = WAIT_FRAME_CURPOINT;
                }
            }
        }

        private void UpdateWaitNextReward()
        {
            // After 0.4 s the point animation phase begins.
            if (this.phaseTimer >= WAIT_FRAME_NEXTREWARD)
            {
                this.ChangePhase(Phase.ArenaPoint);
            }
        }

        private void ResetSeDelay()
        {
            // The next level-up sound plays after 60% of its own length, so the sounds overlap
            // slightly during the count-up.
            seDelay = go.SeLength(SeName.get_exp) * 0.6f;
        }

        #region ArenaPoint
        /// <summary>
        /// Sets the segment limits: from the current points to the points needed for the current
        /// floor, or to the final result at the maximum floor, whichever comes first. With 300
        /// needed and 450 earned, this segment ends at 300, a floor-up follows, and the next
        /// segment continues from there.
        /// </summary>
        private void StartArenaPoint()
        {
            //アニメーションStart処理
            this.arenaPointFrom = this.arenaPointCurrent;
            var limit = hm.arenaApi.GetNeedArenaPoint(arenaFloorCurrent);

            if (this.arenaFloorCurrent == hm.arenaApi.GetMaxArenaFloor())
            {
                limit = this.arenaPointResult;
            }
            this.arenaPointTo = go.arenaPoint >= limit ? limit : go.arenaPoint;
            this.arenaPointTime = 0;

            // Also refreshes the next reward line for the floor the animation has reached.
            var tempArenaReward = hm.arenaApi.GetArenaReward(this.arenaFloorCurrent + 1);
            this.hma.ao.resultArenaNextRewardLabel.text = tempArenaReward == null ? string.Empty : string.Format(go.homeStringList.GetString(HomeArenaEnum.Mes_NextReward), tempArenaReward.name);
        }

        private void UpdateArenaPoint()
        {
            // Ends the animation once the points equal the result and the extra pass has been
            // used. The machine then goes to the subject rewards when CheckSubjectReward allows,
            // otherwise to the limited aura step.
            if (this.arenaPointCurrent == this.arenaPointResult && !isJustPointResult)
            {
                if (CheckSubjectReward())
                {
                    // まだ報酬確認ができるので遷移
                    ChangePhase(Phase.StartSubjectReward);
                }
                else
                {
                    // 報酬確認もないので遷移
                    ChangePhase(Phase.LimitedAuraResult);
                }
            }
            else
            {
                if (this.isSkip)
                {
                    // A skip jumps the segment straight to its end and plays no sound for that
                    // frame.
                    this.arenaPointTime = 1.0f;
                }
                else
                {

                    // The segment lasts one second of frame time, and the sound repeats whenever
                    // the delay runs out.
                    this.arenaPointTime += UnityEngine.Time.deltaTime;
                    if (this.arenaPointTime > 1.0f)
                    {
                        this.arenaPointTime = 1.0f;
                    }

                    this.seDelay -= UnityEngine.Time.deltaTime;
                    if (this.seDelay < 0.0f)
                    {
                        go.PlaySe(SeName.get_exp);
                        ResetSeDelay();
                    }
                }

                if (this.arenaPointTime >= 1.0f)
                {
                    bool isMaxFloor = this.arenaFloorCurrent == hm.arenaApi.GetMaxArenaFloor();
                    // At the end of a segment the points snap to the target so rounding cannot
                    // stop short of it.
                    this.arenaPointCurrent = this.arenaPointTo;
                    this.UpdateArenaUI();

                    var nextPoint = hm.arenaApi.GetNextArenaPoint(arenaFloorCurrent, this.arenaPointCurrent);
                    // A non-positive remaining need at a floor below the maximum is a floor-up.
                    // The new floor rises by one but never above the server's final floor or the
                    // maximum.
                    if (nextPoint <= 0 && !isMaxFloor)
                    {
                        this.arenaFloorCurrentOld = this.arenaFloorCurrent;
                        this.arenaFloorCurrent = UnityEngine.Mathf.Min(UnityEngine.Mathf.Min(arenaFloorCurrent + 1, this.arenaFloorResult), hm.arenaApi.GetMaxArenaFloor());

                        // Reaching the result exactly on a floor-up toggles the extra-pass flag,
                        // so after the rewards the bar is drawn once more at the new floor before
                        // the animation ends.
                        if (this.arenaPointCurrent == this.arenaPointResult)
                        {
                            isJustPointResult = !isJustPointResult;
                        }
                        this.ChangePhase(Phase.StartFloorUp);
                    }
                    else if (this.arenaPointCurrent == this.arenaPointResult)
                    {
                        isJustPointResult = !isJustPointResult;
                    }
                }
                else
                {
                    // Linear count-up. From 100 to 300 at half time gives 200. The int cast
                    // truncates any fraction.
                    float rate = UnityEngine.Mathf.Clamp01(this.arenaPointTime / 1.0f);
                    this.arenaPointCurrent = (int)UnityEngine.Mathf.Lerp(this.arenaPointFrom, this.arenaPointTo, rate);
                    this.UpdateArenaUI();
                }
            }
        }
        #endregion
        #endregion
    }
}
#endregion

#region PageArenaSubject
public partial class HomeManagerArena
{
    /// <summary>
    /// Subject (task) list screen, built on ArenaSubjectController. It only shows data and has no
    /// tabs.
    /// </summary>
    public class PageArenaSubject : Home.PageArenaBase
    {
        private ArenaSubjectController arenaSubject;
        public ArenaRewardItem[] rewardItems;

        private int clearedFloor;

        public ArenaRewardItem selectedItem;

        public PageArenaSubject(HomeManagerArena hma, UnityEngine.Transform root) : base(hma, root)
        {
            // The scroll view is taken from the controller's current subject list as soon as the
            // controller exists.
            this.arenaSubject = new ArenaSubjectController(hm);

            this.scrollView = CurrentSubject._ScrollView;
        }

        #region 
        public override bool isOnTransitMode(TransitMode transitMode)
        {
            return transitMode == TransitMode.ArenaSubject;
        }
        #endregion

        public void OnBack()
        {
            // Back always returns to the arena top.
            hm.BackTo(TransitMode.ArenaTop);
        }

        #region 
        public override string GetMessage()
        {
            return CurrentSubject.GetMessage;
        }
        #endregion

        public override void Start()
        {
            base.Start();
            // Each entry reloads the Bonus list. The label shows cleared over total subjects, for
            // example 3/10.
            this.arenaSubject.Initialize(ArenaSubjectType.Bonus);

            int allCount = go.GetCountArenaSubject();
            int clearCount = go.GetClearArenaSubject().Length;
            this.hma.ao.subjectClearLabel.text = string.Format("{0}/{1}", clearCount, allCount);

            // Repointed after Initialize in case the current list object was replaced.
            this.scrollView = CurrentSubject._ScrollView;
        }
        public override void Update()
        {
            // 親Updateで更新処理をする。
            base.Update();

            if (this.isOnChanged)
            {
                // When the page switches on or off, the list's panel tweens follow it. Culling
                // runs only while the page is on, and panel enable states are refreshed every
                // frame.
                foreach (ScrollPanel scrollPanel in CurrentSubject._ScrollPanel)
                {
                    scrollPanel.tween.isOn = this.isOn;
                }
            }
            if (this.isOn)
            {
                CurrentSubject.SetViewableScrollItems();
            }
            foreach (ScrollPanel scrollPanel in CurrentSubject._ScrollPanel)
            {
                scrollPanel.UpdateEnable();
            }
        }

        private ArenaSubjectBase CurrentSubject
        {
            get
            {
                return this.arenaSubject.CurrentSubject;
            }
        }
    }
}
#endregion
