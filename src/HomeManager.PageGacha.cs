/*
 * Drives several pages of the home screen: the formation page with its swinging plates and side
 * buttons, an error page, a daily update check run as a chain of phases, the gacha menu with
 * flickable pages and a news ticker, the gacha draw effect, and the result page's state. Each page
 * overrides Update, which runs every frame, and uses the isOnChanged and isOn flags to set up or
 * release shared HomeManager state such as flickView when the page turns on or off. Pages move
 * between each other only through hm.TransitTo with a TransitMode, and each page claims its modes
 * in isOnTransitMode. Asynchronous steps such as scene loads, downloads, fades and texture loads
 * end in callbacks that advance each page's phase field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Home;
using LorriRix.Gacha;
using static LocalFile;
using CYSAREX;
using UnityEngine;

public partial class HomeManager : Singleton<HomeManager>
{
    #region Page Home
    public partial class PageHome : PageBase
    {
        /// <summary>
        /// Runs every frame. The per-frame work happens only while the panel is alive and the page
        /// is on.
        /// </summary>
        public override void Update()
        {
            base.Update();
            if (!isAlivePanel)
            {
                return;
            }
            ++frame;

            // On the frame the on state flips, the page hands its flickView to HomeManager or
            // takes it back, so only the visible page reacts to swipes.
            if (isOnChanged)
            {
                if (isOn)
                {
                    hm.flickView = flickView;
                    OnEnter();
                }
                else
                {
                    hm.flickView = null;
                }
            }

            if (isOn)
            {
                // スワイプがはいったら、盤面位置補正している。
                for (int i = 0; i < PlayerInfo.MAX_EDIT_MEMBER; ++i)
                {
                    // The second plate of a double character is skipped because the main plate of
                    // the pair is placed in its stead.
                    HomePlate plate = homePlates[i];
                    if (!plate.IsUse())
                    {
                        continue;
                    }

                    if (plate.IsDoubleCharacterSub)
                    {
                        continue;
                    }

                    plate.UpdateSwing();

                    // order maps a slot to a row offset. The extra |j-2|*28 raises outer rows: j=0
                    // or 4 adds 56 and j=2 adds 0. Example: j=0 with offy[0]=10 and swingY=0.5
                    // gives y = 200+10+56+4 = 270 before FlipY.
                    int j = order[i];
                    float yy = offy[j];
                    // A double character main in slot 1 takes the row offset of order[3] instead
                    // of its own.
                    if (i == 1 && plate.IsDoubleCharacterMain)
                    {
                        yy = offy[order[3]];
                    }
                    plate.transform.localPosition =
                        new Vector3(plate.GetPosX(i), 200f + yy + Mathf.Abs(j - 2) * 28 + plate.swingY * 8f, 0f).FlipY();
                    // About one frame in a hundred, each plate picks a new swing speed, so the
                    // plates keep falling out of step.
                    if (Rnd.value < 0.01f)
                    {
                        plate.swingSpeed = Rnd.Range(192, 320);
                    }
                }
                //	イメージの読み込み
                UpdateLoadPlateImage(loadqueue);

                // Image loading and category updates run only while the page is on.
                categoryManager.Update();

                // プレゼントBOXボタンのアニメーション
                hm.presentButton.localPosition = Vector3.Lerp(hm.presentButton.localPosition, presnetButtonPositionOrg + new Vector3(go.playerInfo.numNewMails <= 0 ? 200 : 0, 0, 0), 0.2f);
                // ハンターレポートボタンのアニメーション
                bool tutorial = TutorialController.instance.isTutorial;
                // Lerp by 0.2 moves each button a fifth of the remaining distance per frame. The
                // hunter report button rests at its original spot only outside the tutorial and
                // while the report is enabled, and otherwise moves to -200 on x.
                bool enabled = go.IsEnabledHunterReport;
                hm.hunterReportButton.localPosition = Vector3.Lerp(hm.hunterReportButton.localPosition, hunterReportButtonPositionOrg + new Vector3(!tutorial && enabled ? 0 : -200, 0, 0), 0.2f);
            }
        }

        /// <summary>
        /// 直列にイメージの NGUI 読み込みを行う
        /// ただし、イメージ読み込みの多い　Sequence の場合は　表示欠けが発生する可能性がある。要注意。
        /// </summary>
        /// <param name="queueNo"></param>
        void UpdateLoadPlateImage(int queueNo)
        {
            // Walks the plates in index order and loads one image at a time. A plate's load starts
            // the first time loadqueue reaches its index, and the walk stops at any plate that is
            // still loading so the next frame checks it again. Once past the last plate, loadqueue
            // is clamped to MAX_EDIT_MEMBER, so later calls return at once. Example: plate 0
            // unused and plate 1 loading means loadqueue becomes 1 and the call returns; when 1
            // finishes, the walk moves on to 2.
            if (queueNo >= PlayerInfo.MAX_EDIT_MEMBER)
            {
                loadqueue = PlayerInfo.MAX_EDIT_MEMBER;
                return;
            }
            // Unused slots are skipped by recursing with the next index, without touching
            // loadqueue.
            if (!homePlates[queueNo].IsUse())
            {
                UpdateLoadPlateImage(++queueNo);
                return;
            }
            // The check against loadqueue makes LoadImage run once per plate, not on every frame
            // that polls it.
            if (loadqueue != queueNo)
            {
                loadqueue = queueNo;
                homePlates[loadqueue].LoadImage();
            }
            if (homePlates[loadqueue].IsLoadingImage())
            {
                //	現在ロードが当該の少女になり、次はまだなら
                return;
            }
            UpdateLoadPlateImage(++queueNo);
        }

        /// <summary>
        /// Runs each time the page turns on, so the tutorial's home settings are applied again
        /// after any return to this page.
        /// </summary>
        private void OnEnter()
        {
            if (TutorialController.isReady)
            {
                Apply(TutorialController.instance.homeConfig.home);
            }
        }
        /// <summary>
        /// Enables or disables every plate from the one disablePlate flag in the tutorial config.
        /// </summary>
        public void Apply(TutorialController.HomeConfig.Home config)
        {
            foreach (HomePlate plate in homePlates)
            {
                plate.SetEnebled(!config.disablePlate);
            }
        }
    }
    #endregion Page Home

    #region Page Error
    /// <summary>
    /// Shows a title and a message, then sends the player back to a stored mode. SetMessage must be
    /// called before the page starts, because Start copies the fields into the labels.
    /// </summary>
    private class PageError : PageBase
    {
        public enum Type
        {
            NotMaxLevel,
            EvoError
        };

        /// <summary>
        /// Holds the mode that ErrorCancel returns to, set by either SetMessage overload.
        /// </summary>
        TransitMode returnType;

        string message;
        string title;

        System.Action returnCallBack;

        public PageError(HomeManager hm, Transform root)
            : base(hm, root)
        {
        }

        public override bool isOnTransitMode(TransitMode transitMode)
        {
            return transitMode == TransitMode.Error;
        }

        public override string GetMessage()
        {
            return null;
        }

        public override void Start()
        {
            base.Start();

            hm.errorTitleLabel.text = title;
            hm.errorMessageLabel.text = message;
        }

        /// <summary>
        /// The short overload uses "!" as the title.
        /// </summary>
        public void SetMessage(string message, TransitMode type)
        {
            this.title = "!";
            this.message = message;
            this.returnType = type;
        }

        public void SetMessage(string title, string message, TransitMode type)
        {
            this.title = title;
            this.message = message;
            this.returnType = type;
        }

        /// <summary>
        /// Goes back to the mode given by the last SetMessage call.
        /// </summary>
        public void ErrorCancel()
        {
            hm.TransitTo(returnType);
        }
    }
    #endregion Page Error

    #region Page Daily Update

    /// <summary>
    /// Runs the startup checks as a chain in which each phase's async work calls NextPhase when
    /// done. The order is version check, asset bundle manifest check, reserve dungeon check, then
    /// End, which returns to Home. AssetBundleUpdate is reached only as a detour from the manifest
    /// check.
    /// </summary>
    private class PageDailyUpdate : PageBase
    {
        /// <summary>
        /// The values serve as ordinals: EndPhase moves on by adding one, so the order of these
        /// members is the order of the chain.
        /// </summary>
        enum Phase
        {
            VersionCheck,
            AssetBundleCheck,
            ReserveMissionCheck,
            End,
            AssetBundleUpdate,
        };

        /// <summary>
        /// Kept between visits, so a Start that comes back resumes the phase it left in, unless
        /// that phase was End.
        /// </summary>
        Phase currentPhase;

        //	ダウンロードして保存したマニフェスト
        AssetBundleManifest manifest;

        public PageDailyUpdate(HomeManager hm, Transform root)
            : base(hm, root)
        {
        }

        public override bool isOnTransitMode(TransitMode transitMode)
        {
            return transitMode == TransitMode.DailyUpdate;
        }

        public override string GetMessage()
        {
            return go.homeStringList.GetString(HomeDailyUpdateEnum.Telop);
        }

        /// <summary>
        /// Turns the tabs off while the checks run.
        /// </summary>
        public override void Start()
        {
            base.Start();

            hm.isTabEnabled = false;

            // A finished run restarts from VersionCheck. Any other phase picks up where it was.
            if (currentPhase == Phase.End)
            {
                ResetPhase();
            }
            StartPhase(currentPhase);
        }

        void ResetPhase()
        {
            currentPhase = Phase.VersionCheck;
        }

        void StartPhase(Phase phase)
        {
            switch (phase)
            {
                case Phase.VersionCheck:
                    hm.LoadTask(LoadVersionCheck);
                    break;
                case Phase.AssetBundleCheck:
                    hm.LoadTask(DownloadManifest);
                    break;
                case Phase.ReserveMissionCheck:
                    // A reserved dungeon stops the chain with a dialog that sends the player to
                    // the title. Otherwise the chain moves on in the same frame.
                    if (go.CheckReserveDungeon())
                    {
                        hm.OpenGenericDialog(TransitMode.ToTitle, go.homeStringList.GetString(HomeGenericDialogEnum.Title_UpdateAssetBundle), go.homeStringList.GetString(HomeGenericDialogEnum.Mes_UpdateAssetBundle), Color.white);
                    }
                    else
                    {
                        NextPhase();
                    }
                    break;

                case Phase.End:
                    hm.TransitTo(TransitMode.Home);
                    break;

                case Phase.AssetBundleUpdate:
                    hm.OpenGenericDialog(TransitMode.ToTitle, go.homeStringList.GetString(HomeGenericDialogEnum.Title_UpdateAssetBundle), go.homeStringList.GetString(HomeGenericDialogEnum.Mes_UpdateAssetBundle), Color.white);
                    break;
            }
        }

        /// <summary>
        /// Loads the VersionCheck scene additively and sets its callbacks only after the load
        /// finishes.
        /// </summary>
        IEnumerator LoadVersionCheck()
        {
            yield return Application.LoadLevelAdditiveAsync("VersionCheck");
	
			SceneConnect.Instance.callbackForSuccess = () => 
			{
                hm.InitializeBanner();

				NextPhase();
			};
			
			// On error the whole chain starts again from the version check.
			SceneConnect.Instance.callbackForError = () =>
			{
                ResetPhase();
                StartPhase(currentPhase);
            };
        }

        /// <summary>
        /// Picks the manifest for the running platform and polls each frame until either callback
        /// fires. NextPhase runs in both cases, and a failed download leaves manifest null, which
        /// EndPhase then treats as needing an update.
        /// </summary>
        IEnumerator DownloadManifest()
        {
            //	比較して取り寄せ
            bool is_end = false;

            // Cleared first so that a manifest left from an earlier run cannot hide a failed
            // download.
            this.manifest = null;


            string manifest_name;

            if(Application.platform == RuntimePlatform.IPhonePlayer)
                manifest_name = "ios.unity3d";
            else
                manifest_name = "android.unity3d";

            AssetBundleCtl.DownloadManifest(
                manifest_name,
                (UnityEngine.Object res) => {
                    // The manifest is stored both in LocalFile.Version and in this page's field,
                    // which EndPhase reads.
                    LocalFile.Version.SetManifest((AssetBundleManifest)res);
                    manifest = (AssetBundleManifest)res;
                    is_end = true;
                },
                (LocalFile.Error res) => {
                    is_end = true;
                }
            );

            while(true){
                if(is_end){
                    NextPhase();
                    yield break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// Works out the phase that follows by adding one to the ordinal. Example: AssetBundleCheck
        /// (1) normally gives ReserveMissionCheck (2), but a missing manifest, or one whose bundles
        /// need downloading, gives AssetBundleUpdate (4) and skips the rest of the chain.
        /// </summary>
        Phase EndPhase(Phase phase)
        {
            int next = (int)phase + 1;
            switch (phase)
            {
                case Phase.AssetBundleCheck:
                    if (manifest == null || AssetBundleCtl.AssetBundleShouldDownload(manifest))
                    {
                        next = (int)Phase.AssetBundleUpdate;
                    }
                    break;
            }
            return (Phase)next;
        }

        public void NextPhase()
        {
            currentPhase = EndPhase(currentPhase);
            StartPhase(currentPhase);
        }
    }

    #endregion Page Daily Update

    #region Page Gacha

    /// <summary>
    /// The gacha menu: a flick view over the gacha pages, a news line for the current page, and
    /// entry into the confirm dialog.
    /// </summary>
    public class PageGacha : PageBase
    {
        /// <summary>
        /// Indexes drawNewsTextList. Length gives the list its size of three.
        /// </summary>
        enum NewsPageIndex
        {
            Scout, // スカウト
            Rare, // レアスカウト
            Event,
            Length
        }

        enum PageIndex
        {
            Scout,
            Rare,
        };

        const int NEWS_SCOUT = 6; // スカウト
        const int NEWS_RARE = 7; // レアスカウト
        const int NEWS_EVENT = 8;

        const float BUTTON_FLICK_POWER = 300f;

        /// <summary>
        /// The page index whose news text is shown now, so the label is rewritten only when the
        /// flick view's index changes.
        /// </summary>
        int drawTextIndex;

        List<string> drawNewsTextList;

        FlickView view;

        /// <summary>
        /// Becomes true once the page's opening tweens finish. The top page texture effects stay
        /// off until then.
        /// </summary>
        bool updateTopFade;


        public PageGacha(HomeManager hm, Transform root)
            : base(hm, root)
        {
            
            // Sets up the flick view and hands it to a new GachaPageManager. The cache root is
            // hidden and the buttons stay off until Start runs.
            view = new FlickView(2, 640f, 200f, 716f);
            view.resist = 0.8f;
            view.flickMinD = 10f;
            view.minV = 10f;

            hm.gachaPageManager = GachaPageManager.Create(hm.gameObject, view, hm.gachaCacheRoot, hm.gachaPageRoot, hm.gachaMarkerRoot, hm.gachaPageList, hm.categoryMarkerPrefab);
            hm.gachaCacheRoot.gameObject.SetActive(false);
            hm.gachaPageManager.ButtonSetEnabledAll(false);

            // The reload callback is ignored while a reload is already under way, while a network
            // call is pending, or outside the four gacha modes. This keeps it from starting a
            // second coroutine or taking over another page's transition.
            hm.gachaPageManager.SetPageReload(() => 
            {
                if (go.transitMode == TransitMode.GachaReload)
                {
                    return;
                }

                if (hm.isConnecting)
                {
                    return;
                }

                if (go.transitMode != TransitMode.Gacha &&
                    go.transitMode != TransitMode.PointGacha &&
                    go.transitMode != TransitMode.RareGacha &&
                    go.transitMode != TransitMode.SpecialGacha)
                {
                    return;
                }

                hm.TransitTo(TransitMode.GachaReload);

                hm.StartCoroutine(PageReload());
            });
        }

        /// <summary>
        /// Waits one frame for the GachaReload transition to begin, then waits for the tweens and
        /// returns to Gacha. If something else changes the mode meanwhile, the coroutine stops
        /// without moving.
        /// </summary>
        public IEnumerator PageReload()
        {
            yield return null;

            while (isTweenActive())
            {
                if (go.transitMode != TransitMode.GachaReload)
                {
                    yield break;
                }
                yield return null;
            }

            hm.TransitTo(TransitMode.Gacha);
        }

        public override bool isOnTransitMode(TransitMode transitMode)
        {
            return (transitMode == TransitMode.Gacha ||
                    transitMode == TransitMode.PointGacha ||
                    transitMode == TransitMode.RareGacha ||
                    transitMode == TransitMode.SpecialGacha);
        }

        public override string GetMessage()
        {
            return hm.go.homeStringList.GetString(HomeGachaEnum.Telop_Menu);
        }

        /// <summary>
        /// Order matters here: SettingGachaPage has to choose the page before Reloading and before
        /// view.index is read for the news text.
        /// </summary>
        public override void Start()
        {
            base.Start();

            hm.ChangeGachaPhase(GachaPhase.Top);

            // 新着表示
            for (int i = 0; i < hm.gachaPageList.Count; ++i)
            {
                if (i == (int)PageIndex.Scout)
                {
                    NoticeIcon noticeIcon = hm.gachaPageManager[i].GachaPageData.Icon;
                    noticeIcon.count = hm.newCounts.gacha;
                    hm.gachaPageManager[i].GachaPageData.Icon = noticeIcon;
                }
            }

            // PointGacha, RareGacha and SpecialGacha each pick a starting page. A plain Gacha
            // keeps the page it already has.
            if (go.transitMode != TransitMode.Gacha)
            {
                SettingGachaPage();
            }

            hm.gachaPageManager.Reloading();
            hm.gachaPageManager.ButtonSetEnabledAll(true);

            updateTopFade = false;


            // One empty slot for each news page, so the index lookups below always find a slot
            // even when there is no news.
            drawNewsTextList = new List<string>();
            for (int i = 0; i < (int)NewsPageIndex.Length; ++i)
            {
                drawNewsTextList.Add(string.Empty);
            }

            if (hm.gachaNewsLabel != null)
            {
                Info[] infos = GlobalObject.instance.gachaNews.info;
                if (infos != null)
                {
                    string str_scout = string.Empty;
                    string str_rare = string.Empty;

                    // Only news valid at the current time counts. Categories 1 to 3 add to their
                    // page's slot directly, and the two extra strings fill the Scout or Rare slot
                    // only if that slot stayed empty.
                    foreach (Info info in infos)
                    {
                        if (!info.IsValid(TimeUtil.GetNowTime()))
                        {
                            continue;
                        }
                        switch (info.category)
                        {
                            case 1:
                                drawNewsTextList[(int)NewsPageIndex.Scout] += info.body;
                                break;
                            case NEWS_RARE:
                                str_scout += info.body;
                                break;
                            case 2:
                                drawNewsTextList[(int)NewsPageIndex.Rare] += info.body;
                                break;
                            case NEWS_SCOUT:
                                str_rare += info.body;
                                break;
                            case 3:
                                drawNewsTextList[(int)NewsPageIndex.Event] += info.body;
                                break;
                        }
                    }
                    if (drawNewsTextList[(int)NewsPageIndex.Scout] == string.Empty && str_scout != string.Empty)
                    {
                        drawNewsTextList[(int)NewsPageIndex.Scout] = str_scout;
                    }
                    if (drawNewsTextList[(int)NewsPageIndex.Rare] == string.Empty && str_rare != string.Empty)
                    {
                        drawNewsTextList[(int)NewsPageIndex.Rare] = str_rare;
                    }
                }
            }

            drawTextIndex = view.index;
            // view.index has to stay below the news list size of three here, and the same holds in
            // Update.
            hm.gachaNWManager.Text = drawNewsTextList[drawTextIndex];
        }

        /// <summary>
        /// Maps the entry mode to a start page (PointGacha gives 0, SpecialGacha gives 2, any other
        /// mode gives 1), resets the manager to it, then sets the mode back to Gacha so the choice
        /// is made only once.
        /// </summary>
        private void SettingGachaPage() 
        {
            int currentPage = (int)PageIndex.Rare;
            switch (go.transitMode)
            {
                case TransitMode.PointGacha:
                    currentPage = (int)PageIndex.Scout;
                    break;
                case TransitMode.SpecialGacha:
                    currentPage = 2;
                    break;
            }

            hm.gachaPageManager.m_defaultIndex = currentPage;
            hm.gachaPageManager.ResetPage();

            go.transitMode = TransitMode.Gacha;
        }

        /// <summary>
        /// Turns every GachaPageTopTextureEffecter under the page root on or off.
        /// </summary>
        private void SetupTopPageEffecter(bool isStart) 
        {
            GachaPageTopTextureEffecter[] effecterList = hm.gachaPageRoot.GetComponentsInChildren<GachaPageTopTextureEffecter>();
            foreach (var effecter in effecterList)
            {
                effecter.enabled = isStart;
            }
        }

        public override void Update()
        {
            base.Update();

            // On turning on, the effecters follow updateTopFade, so they stay off until the
            // opening tweens end. On turning off, the buttons, the confirm dialog and the news
            // display close, and flickView is cleared only if it is still this page's view.
            if(isOnChanged)
            {
                if(isOn)
                {
                    hm.flickView = view;
                    SetupTopPageEffecter(updateTopFade);
                }
                else
                {
                    hm.gachaPageManager.ButtonSetEnabledAll(false);
                    hm.pageConfirmGacha.BackClose(true);
                    hm.gachaNWManager.Close();

                    if (hm.flickView == view)
                    {
                        hm.flickView = null;
                    }
                }
            }

            if (isOn)
            {
                UpdateSetUpEffecter();
                hm.gachaPageManager.Update();

                // The news text changes only when the page index changes, not on every frame.
                if (view.index != drawTextIndex)
                {
                    drawTextIndex = view.index;
                    hm.gachaNWManager.Text = drawNewsTextList[drawTextIndex];
                }
                
            }
        }

        /// <summary>
        /// Turns the effecters on exactly once, on the first frame after the tweens finish. Start
        /// resets the flag to false for the next visit.
        /// </summary>
        public void UpdateSetUpEffecter() 
        {
            if (updateTopFade)
            {
                return;
            }

            if (isTweenActive())
            {
                return;
            }

            // 表示完了でエフェクト有効
            updateTopFade = true;
            SetupTopPageEffecter(updateTopFade);
        }

        /// <summary>
        /// vector is the direction, so -1 gives a flick of -300 and 1 gives +300. A press is
        /// ignored while the view is in its Keep phase.
        /// </summary>
        public void OnPressPageMove(int vector)
        {
            if (hm.flickView.phase == FlickBase.Phase.Keep)
            {
                return;
            }
            float v = BUTTON_FLICK_POWER * vector;
            hm.flickView.dragEnable = true;
            hm.flickView.Flick(new Vector3(v, 0f));
        }

        /// <summary>
        /// 指定した型のページかどうか
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool IsCurrentPage(System.Type type)
        {
            // An exact type match, so a page of a subclass does not count as the given type.
            var manager = hm.gachaPageManager;
            return manager.GetCurrentPage().GetType() == type;
        }

        /// <summary>
        /// スカウトのページを開く
        /// </summary>
        public void OnPressScout(int openType)
        {
            // Opens the confirm dialog for page openType, but only from one of the four gacha
            // modes.
            if (go.transitMode != TransitMode.Gacha && go.transitMode != TransitMode.PointGacha
                && go.transitMode != TransitMode.RareGacha && go.transitMode != TransitMode.SpecialGacha)
            {
                return;
            }
            hm.ChangeGachaPhase(GachaPhase.Confirm);
			ActiveGachaPageButton(false);

			// Moves the view straight to the chosen page, then detaches it so swipes don't move
			// the pages while the dialog is open.
			hm.flickView.dispIndex = hm.flickView.index = openType;
            if (hm.flickView == view)
            {
                hm.flickView = null;
            }
            // When the dialog closes, the phase goes back to Top and the view is restored only if
            // no other page has taken flickView meanwhile.
            hm.pageConfirmGacha.Open(openType, () => {
                hm.ChangeGachaPhase(GachaPhase.Top);

                if (hm.flickView == null)
                {
                    hm.flickView = view;
                }
                ActiveGachaPageButton(true);
            });
        }

        void ActiveGachaPageButton(bool isActive)
        {
            hm.gachaPageManager.ActiveButton(isActive);
        }

        /// <summary>
        /// 現在止まっている位置でページをロック
        /// </summary>
        public void LockPageNow()
        {
            // Zeroing the velocity stops the view where it is.
            view.velocity = 0f;
        }
    }
    #endregion Page Gacha

    #region Page Event Gacha Effect
    /// <summary>
    /// Plays the draw effect as a phase machine stepped once per frame by phaseFrame. The Gacha
    /// scene loads, fades out, loads assets, then fades in with the effect. After the draw plays,
    /// it fades out to either the result list or the unit detail page.
    /// </summary>
    private class PageEventGacha : PageBase
    {
        public enum Phase
        {
            Start,
            StartFadeOut,
            GachaReady,
            StartFadeIn,
            WaitFlick,
            Fly,
            Drop,
            Wait,
            EndFadeOut
        }

        Phase phase;
        /// <summary>
        /// Counts the frames spent in the current phase. ChangePhase sets it to 0, so the first
        /// frame of a phase sees 1.
        /// </summary>
        int phaseFrame;
        /// <summary>
        /// One flag per distinct character image, set by each texture coroutine. GachaReady waits
        /// until all of them are true.
        /// </summary>
        List<bool> isLoadList = new List<bool>();

        int rotate;

        float radius;
        Vector3 eggScale;

        float unitScale;

        public PageEventGacha(HomeManager hm, Transform root)
            : base(hm, root)
        {
        }

        public void ChangePhase(Phase phase)
        {
            this.phase = phase;
            this.phaseFrame = 0;
        }

        public override bool isOnTransitMode(TransitMode transitMode)
        {
            return transitMode == TransitMode.EventGacha;
        }

        public override string GetMessage()
        {
            return hm.go.homeStringList.GetString(HomeGachaEnum.Telop_Effect);
        }

        /// <summary>
        /// Builds member infos from the draw response and starts one texture load for each distinct
        /// image, counting the paired unit's image for a double character main.
        /// </summary>
        public override void Start()
        {
            base.Start();
            hm.gachaMemberInfos.Clear();
            isCharaLoad = false;
            isLoadList = new List<bool>();
            List<int> imageIdList = new List<int>();
            for (int i = 0; i < go.net.resGacha.units.Length; ++i)
            {
                ResUnit ru = go.net.resGacha.units[i];
                MemberInfo memberInfo = new MemberInfo(ru.uid, ru.ulv);
                memberInfo.skillLevel = ru.uslv;
                memberInfo.exp = ru.uexp;
                hm.gachaMemberInfos.Add(memberInfo);

                Unit unit = go.GetUnit(memberInfo.unitId);
                if (!imageIdList.Contains(unit.imageId))
                {
                    imageIdList.Add(unit.imageId);
                }
                if (unit.IsDoubleCharacterMain)
                {
                    Unit paired_unit = go.GetPairUnit(unit.pairUnitId);
                    if (!imageIdList.Contains(paired_unit.imageId))
                    {
                        imageIdList.Add(paired_unit.imageId);
                    }
                }
            }
            for (int i = 0; i < imageIdList.Count; ++i)
            {
                isLoadList.Add(false);
            }
            for (int i = 0; i < imageIdList.Count; ++i)
            {
                // The copy n keeps each callback tied to its own index instead of sharing the loop
                // variable.
                int n = i;
                hm.StartCoroutine(go.AddCharaTextureCorouitne(imageIdList[i], () =>
                {
                    isLoadList[n] = true;
                }));
            }
        }

        private bool isCharaLoad;

        public override void Update()
        {
            base.Update();
            // In GachaReady the update stops early until every texture has loaded, and it returns
            // once more on the frame they all finish. phaseFrame does not advance in that time, so
            // the frame-1 setup runs only after loading.
            if (!isCharaLoad && phase == Phase.GachaReady)
            {
                isCharaLoad = true;
                foreach (var load in isLoadList)
                {
                    if (!load)
                    {
                        isCharaLoad = false;
                        return;
                    }
                }
                return;
            }
            if (isOn)
            {
                ++phaseFrame;
                switch (phase)
                {
                    // Frame 1 loads the Gacha scene additively if it is not there. Frame 15 checks
                    // for it and moves on only if it exists.
                    case Phase.Start:
                        if (phaseFrame == 1)
                        {
                            if (!GachaScene.IsExist())
                            {
                                Application.LoadLevelAdditive("Gacha");
                            }
                        }
                        if (phaseFrame == 15)
                        {
                            if (GachaScene.IsExist())
                            {
                                ChangePhase(Phase.StartFadeOut);
                            }
                        }
                        break;

                    case Phase.StartFadeOut:
                        // Picks the asset set for the gacha type, then chains fade out, bundle
                        // load and asset setup, and GachaReady comes only after all three finish.
                        if (phaseFrame == 1)
                        {
                            AssetLoadType loadType = AssetLoadType.All;
                            switch (hm.gachaType)
                            {
                                case GachaType.Point:
                                    loadType = AssetLoadType.Gacha_Scout;
                                    break;
                                case GachaType.Rare:
                                    loadType = AssetLoadType.Gacha_Rare;
                                    break;
                                case GachaType.Event:
                                    loadType = AssetLoadType.Gacha_Event;
                                    break;
                            }
                            GachaScene.Instance.FadeOut(0.75f, delegate() 
                            {
                                GachaScene.Instance.AssetBundleLoad(() => {

                                    GachaScene.Instance.SettingAssetData(() => {

                                        ChangePhase(Phase.GachaReady);
                                        
                                    }, loadType);
                                }, loadType);
                            });
                        }
                        break;

                    case Phase.GachaReady:
                        if (phaseFrame == 1)
                        {
                            // The home UI goes off for the whole effect and comes back on only at
                            // the end of EndFadeOut.
                            hm.UIEnable = false;
                            GachaEffectManager.GachaRank rank;
                            switch (hm.gachaType)
                            {
                                case GachaType.Point:
                                    rank = GachaEffectManager.GachaRank.Scout;
                                    break;
                                case GachaType.Rare:
                                    rank = GachaEffectManager.GachaRank.Rare;
                                    break;
                                default:
                                    rank = GachaEffectManager.GachaRank.Event;
                                    break;
                            }
                            GachaScene.Instance.EffectActiveTrue(rank);
                            GachaScene.Instance.FadeIn(0.5f, delegate() {
                                ChangePhase(Phase.StartFadeIn);
                            });
                        }
                        break;

                    case Phase.StartFadeIn:
                        if (phaseFrame == 5)
                        {
                            List<int> list = new List<int>();

                            for (int i = 0; i < hm.gachaMemberInfos.Count; ++i)
                            {
                                MemberInfo item = hm.gachaMemberInfos[i];
                                list.Add(item.unitId);
                            }
                            GachaEffectManager.GachaRank rank;
                            switch (hm.gachaType)
                            {
                                case GachaType.Point:
                                    rank = GachaEffectManager.GachaRank.Scout;
                                    break;
                                case GachaType.Rare:
                                    rank = GachaEffectManager.GachaRank.Rare;
                                    break;
                                default:
                                    rank = GachaEffectManager.GachaRank.Event;
                                    break;
                            }

                            // Hands the pulled unit ids and the response probabilities to the
                            // effect. When the effect ends, it stops the sound effect, fades out
                            // and moves to EndFadeOut, and until then WaitFlick does nothing.
                            GachaScene.Instance.GachaPlay(rank, list, go.net.resGacha.prob, delegate() {
                                GlobalObject.instance.StopSE(0.75f, "Gacha");
                                hm.targetFade = -1f;
                                GachaScene.Instance.FadeOut(0.75f, delegate() 
                                {
                                    GlobalObject.instance.VolumeReset("Gacha");
                                    ChangePhase(Phase.EndFadeOut);
                                });
                            });
                            ChangePhase(Phase.WaitFlick);
                        }
                        break;

                    case Phase.WaitFlick:
                        break;

                    case Phase.EndFadeOut:
                        // On frame 10 the effect goes off and the scene fades in. The callback
                        // then frees the character textures, restores the UI and picks the next
                        // page from gachaCount.
                        if (phaseFrame == 10)
                        {
                            GachaScene.Instance.EffectActiveFalse();
                            GachaScene.Instance.FadeIn(0.75f, delegate()
                            {
                                go.UnloadCharaTextureAll();
                                hm.UpdateAllNewCount();
                                hm.UIEnable = true;
                                hm.targetFade = 0f;
                                // A multi-pull shows the result list. A single pull opens the
                                // detail of the first member, with a return to Gacha.
                                if (hm.gachaCount > 1)
                                {
                                    hm.TransitTo(TransitMode.ResultGacha);
                                }
                                else
                                {
                                    hm.unitDetailMemberInfo = hm.gachaMemberInfos[0];
                                    hm.selectedUnits.Clear();
                                    hm.unitDetailBackTransitMode = TransitMode.Gacha;
                                    hm.dialogCollider.enabled = false;
                                    hm.TransitTo(TransitMode.UnitDetail);
                                }
                                // The scene object is destroyed only after its assets are
                                // unloaded.
                                GachaScene.Instance.UnloadAsset(() =>
                                {
                                    GameObject.Destroy(GachaScene.Instance.gameObject);
                                });
                                Resources.UnloadUnusedAssets();
                            });
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// A press skips to the closing fade, but only in the Wait phase.
        /// </summary>
        public void OnPress()
        {
            if (phase == Phase.Wait)
            {
                hm.targetFade = -1f;
                ChangePhase(Phase.EndFadeOut);
            }
        }
    }

    #endregion Page Event Gacha Effect

    #region Page Result Gacha
    /// <summary>
    /// Serialized scene references used by the result page: the unit root, labels, the OK button
    /// tween, button colliders and the new-get effect prefab.
    /// </summary>
    [Serializable]
    public class GachaResultData
    {
        public Transform UnitRoot;
        public UILabel PointLabel;
        public UILabel TitleLabel;
        public Tween okButtonTween;
        public GameObject okButtonCollider;
        public GameObject skipButtonCollider;
        public GameObject NewGetEffectPrefab;
    }

    private partial class PageResultGacha : PageBase
    {
        /// <summary>
        /// Times are in seconds. SKIP_SPACE_TIME is the short wait every pending timer is cut to
        /// when skipping.
        /// </summary>
        const float FADE_IN_TIME = 0.4f;
        const float FADE_OUT_TIME = 0.2f;
        const float SKIP_SPACE_TIME = 0.01f;

        const int NEW_GET_EFFECT_ID = 5047;


        Phase phase;
        int phaseFrame;
        float phaseTime;
        float nextPhaseTime;

        Vector3 ICON_SET_ROOT_POS = new Vector3(-2000f, 0f, 0f);

        /// <summary>
        /// Fixed room for ten units and their roots.
        /// </summary>
        MUnit[] units = new MUnit[10];
        GameObject[] roots = new GameObject[10];
        List<MUnit> _units = new List<MUnit>();
        List<GameObject> _roots = new List<GameObject>();
        List<RewardSprite> cards = new List<RewardSprite>();
        List<bool> newStates = new List<bool>();

        List<EffectBase> effects = new List<EffectBase>();
        List<EffectBase> newEffects = new List<EffectBase>();
        List<EffectBase> removeEffects = new List<EffectBase>();

        int drawUnitNum;

        bool m_isDetail;
        bool m_isSkip;
        bool m_isEffected;


        Vector3 cacheRootPos;

        bool m_isNew;
        bool m_isNewEffect;

        public PageResultGacha(HomeManager hm, Transform root)
            : base(hm, root)
        {
        }

        public void ChangePhase(Phase phase)
        {
            this.phase = phase;
            this.phaseFrame = 0;
        }

        /// <summary>
        /// True once drawing has reached DrawEnd and no unit detail is open.
        /// </summary>
        public bool IsDrawEnd
        {
            get
            {
                return phase == Phase.DrawEnd && !m_isDetail;
            }
        }

        public bool IsSkip
        {
            get
            {
                return m_isSkip;
            }

            // Runs only when the value changes, and on either change it cuts pending waits to
            // SKIP_SPACE_TIME. Example: phaseTime 0.4 becomes 0.01, while a phaseTime of 0 is left
            // alone.
            set
            {
                if (m_isSkip == value)
                {
                    return;
                }
                m_isSkip = value;

                if (phaseTime > 0f && phaseTime > SKIP_SPACE_TIME)
                {
                    phaseTime = SKIP_SPACE_TIME;
                }

                if (nextPhaseTime > 0f)
                {
                    nextPhaseTime = SKIP_SPACE_TIME;
                }
            }
        }
        int resultGachaSelectedIndex;

        public bool isNewEffect
        {
            get
            {
                return m_isNewEffect;
            }
            set
            {
                m_isNewEffect = value;
            }
        }

        public override bool isOnTransitMode(TransitMode transitMode)
        {
            return transitMode == TransitMode.ResultGacha;
        }

        public override string GetMessage()
        {
            return hm.go.homeStringList.GetString(HomeGachaEnum.Telop_Result);
        }
    }
    #endregion Page Unit Result Gacha
}
