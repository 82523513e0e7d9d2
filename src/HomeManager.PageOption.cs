/*
 * Defines the home-screen pages nested in HomeManager, each a Home.PageBase that claims one or
 * more TransitMode values through isOnTransitMode and returns its telop text from GetMessage. Each
 * page follows the same cycle: Start shows or builds its UI on objects held by HomeManager, and
 * Update reacts to isOnChanged and isOn to tween parts in or out and tidy up. The serial page and
 * the rename page also keep their own state between frames. The serial page holds button lists
 * that are destroyed only after their tweens end. The rename page holds a mode that Update
 * compares with prevMode. The text viewer either opens a web view for Info or stacks labels in a
 * scroll panel. The strengthen-mix page sets up its icons in steps chained through the m_update
 * delegate.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// 編集所ホーム画面
public partial class HomeManager : CYSAREX.Singleton<HomeManager>
{

    /// <summary>
    /// Serial code page: builds one OpenURLButton per privilege link in a scroll view and forwards
    /// phase changes to hm.serialManager as dialog events.
    /// </summary>
    private class PageSerial : Home.PageBase
    {
        /// <summary>
        /// ChangePhase maps each value to the eSerialEvent of the same name, except Return, which
        /// sends the serial manager's BackPhase.
        /// </summary>
        public enum SerialPhase
        {
            Branch,
            Invite,
            Top,
            Success,
            Failed,
            Serial,
            InOROut,
            Return
        }

        public enum TopButtonType
        {
            InviteCodeGet,
            InviteCodeInput,
            InputCodes
        }

        /// <summary>
        /// Read-only title/path pair copied from a privilege link in Start; marker substrings in
        /// Path decide which HomeManager method a button calls.
        /// </summary>
        private class GetURLData
        {
            private string m_title;
            private string m_path;
            //--------------------------------------------------
            public GetURLData(string title, string path)
            {
                m_title = title;
                m_path = path;
            }

            public string Title
            {
                get
                {
                    return m_title;
                }
            }

            public string Path
            {
                get
                {
                    return m_path;
                }
            }
        }

        /// <summary>
        /// buttonList holds the buttons currently shown. outButtonList receives them once the page
        /// turns off and keeps them until every out tween has finished, when ClearButtonList
        /// destroys them.
        /// </summary>
        private List<OpenURLButton> buttonList = new List<OpenURLButton>();
        private List<OpenURLButton> outButtonList = new List<OpenURLButton>();

        public PageSerial(HomeManager hm, Transform root)
            : base(hm, root)
        { }

        /// <summary>
        /// Places button i at x 320 and y 60 + MENU_BUTTON_SPACE * i, passed through FlipY, so
        /// index 2 sits two spacings below index 0. It tweens in from the right and out to the
        /// left. Its Target is the HomeManager object, so CallMethod names a method on HomeManager.
        /// </summary>
        private OpenURLButton CreateButton(string title, string urlPath, int i, string methodName = "")
        {
            OpenURLButton button = hm.openURLButtonPrefab.Instantiate<OpenURLButton>(hm.serialScroll,
                new Vector3(320, 60 + MENU_BUTTON_SPACE * i).FlipY());
            button.Tween.SetStartIn(Tween.Type.Right);
            button.Tween.outType = Tween.Type.Left;
            button.Target = hm.gameObject;
            button.Label = title;
            button.URLPath = urlPath;
            // Only an empty name selects the default handler; the parameter defaults to empty, so
            // plain link buttons call OnPressOpenSerialView.
            button.CallMethod = methodName != string.Empty ? methodName : "OnPressOpenSerialView";
            return button;
        }

        public override bool isOnTransitMode(TransitMode transitMode)
        {
            return transitMode == TransitMode.Serial;
        }

        public override string GetMessage()
        {
            return SetSerialMessage();
        }

        /// <summary>
        /// Fetches the serial telop from the home string list; the initial value is always replaced
        /// before return.
        /// </summary>
        private string SetSerialMessage()
        {
            string ret = " ";
            ret = go.homeStringList.GetString(HomeMenuEnum.Telop_Serial);
            return ret;
        }

        public override void Start()
        {
            base.Start();

            // Shows the serial root before building anything under it, then sends Init ahead of
            // Branch so the manager is set up before its first phase.
            hm.serialRoot.gameObject.SetActive(true);
            List<GetURLData> list = new List<GetURLData>();
            hm.serialManager.dialogEvent(SerialCodeManager.eSerialEvent.Init);
            hm.serialManager.dialogEvent(SerialCodeManager.eSerialEvent.Branch);

            // Links keep their configured order, and the list index becomes each button's row
            // position.
            foreach (ExLinks privilege in GlobalObject.instance.infoLinks.privilege)
            {
                list.Add(new GetURLData(privilege.name, privilege.url));
            }

            for (int i = 0; i < list.Count; i++)
            {
                OpenURLButton ob;
                // Markers are tested in this order, so a path holding both @IMO and @IIO gets
                // OnInviteOutCode. The two invite markers pass an empty URL, while @SCO keeps the
                // path.
                if (list[i].Path.Contains("@IMO"))
                {
                    ob = CreateButton(list[i].Title, string.Empty, i, "OnInviteOutCode");
                }
                else if (list[i].Path.Contains("@IIO"))
                {
                    ob = CreateButton(list[i].Title, string.Empty, i, "OnInviteInPutCode");
                }
                else if (list[i].Path.Contains("@SCO"))
                {
                    ob = CreateButton(list[i].Title, list[i].Path, i, "OnInviteInputSerialCode");
                }
                else
                {
                    ob = CreateButton(list[i].Title, list[i].Path, i);
                }

                buttonList.Add(ob);
            }
            // Takes the clip range of the panel above the scroll root, using y and w (height) to
            // get the vertical centre of the visible area.
            Vector4 range = hm.serialScroll.parent.GetComponent<UIPanel>().clipRange;
            float centerY = range.y + range.w / 2f;
            float size = range.w;
            // The fourth argument is the button column height (60 + MENU_BUTTON_SPACE per button,
            // less 30) minus the visible height. It is negative when every button fits inside the
            // panel.
            scrollView = new ScrollView(hm.serialScroll,
                 centerY,
                 size,
             60 + MENU_BUTTON_SPACE * list.Count - 30f - size,
                 0.0f,
                 0f);

        }

        public override void Update()
        {
            base.Update();

            // On the frame the page turns off, buttons are re-read from the scroll hierarchy, so
            // any OpenURLButton under hm.serialScroll is caught even if it is not tracked. Each
            // one then tweens out with its collider disabled.
            if (isOnChanged && !isOn)
            {
                buttonList.Clear();
                buttonList = new List<OpenURLButton>(hm.serialScroll.GetComponentsInChildren<OpenURLButton>());
                foreach (var button in buttonList)
                {
                    button.Tween.isOn = false;
                    button.GetComponent<BoxCollider>().enabled = false;
                }
                hm.CloseSerialTweens();
            }
            if (!isOn)
            {
                if (buttonList.Count > 0)
                {
                    // Ownership moves to outButtonList so the page can reopen with an empty
                    // buttonList while the old buttons finish leaving.
                    outButtonList.AddRange(buttonList.ToArray());
                    buttonList.Clear();
                }

                if (outButtonList.Count > 0)
                {
                    foreach (var button in outButtonList)
                    {
                        // Buttons whose tween is still active are skipped this frame; the rest are
                        // forced off again on each Update while the page stays off.
                        if (button.Tween.IsActive)
                        {
                            continue;
                        }

                        button.Tween.isOn = false;
                    }
                }
            }

            // While the page is on, Update always returns here, so nothing is destroyed until the
            // page turns off.
            if (isOn && buttonList.Count > 0)
            {
                return;
            }
            if (isOn)
            {
                return;
            }

            ClearButtonList(buttonList);
            ClearButtonList(outButtonList);
        }

        /// <summary>
        /// Destroys a whole list at once, and only when no button in it has a live tween. If even
        /// one is still animating, nothing is destroyed and the check repeats next Update. An empty
        /// list returns at once.
        /// </summary>
        private void ClearButtonList(List<OpenURLButton> checkList)
        {
            if (checkList.Count <= 0)
            {
                return;
            }
            bool on = true;
            foreach (var button in checkList)
            {
                if (button.Tween.isAlive)
                {
                    on = false;
                    break;
                }
            }
            if (on)
            {
                foreach (var button in checkList)
                {
                    UnityEngine.Object.Destroy(button.gameObject);
                }
                checkList.Clear();
            }
        }

        public void ChangePhase(SerialPhase phase)
        {
            // Buttons are visible and clickable only in the Branch phase; every other phase hides
            // them and disables their colliders before the event is sent.
            SetTweensIsOn(phase == SerialPhase.Branch);

            switch (phase)
            {

                case SerialPhase.Branch:
                    hm.serialManager.dialogEvent(SerialCodeManager.eSerialEvent.Branch);
                    break;

                case SerialPhase.Invite:
                    hm.serialManager.dialogEvent(SerialCodeManager.eSerialEvent.Invite);
                    break;
                case SerialPhase.Top:
                    hm.serialManager.dialogEvent(SerialCodeManager.eSerialEvent.Top);
                    break;
                case SerialPhase.Success:
                    hm.serialManager.dialogEvent(SerialCodeManager.eSerialEvent.Success);
                    break;
                case SerialPhase.Failed:
                    hm.serialManager.dialogEvent(SerialCodeManager.eSerialEvent.Failed);
                    break;
                case SerialPhase.Serial:
                    hm.serialManager.dialogEvent(SerialCodeManager.eSerialEvent.Serial);
                    break;
                case SerialPhase.InOROut:
                    hm.serialManager.dialogEvent(SerialCodeManager.eSerialEvent.InOROut);
                    break;
                // The event sent for Return is whatever serialManager.BackPhase holds at that
                // moment, not a fixed phase.
                case SerialPhase.Return:
                    //後退
                    hm.serialManager.dialogEvent(hm.serialManager.BackPhase);
                    break;
            }
        }

        private void SetTweensIsOn(bool tweenOn)
        {
            foreach (var button in buttonList)
            {
                button.Tween.isOn = tweenOn;
                button.GetComponent<BoxCollider>().enabled = tweenOn;
            }
        }

        /// <summary>
        /// Unlike SetTweensIsOn, this changes only clickability and leaves the buttons' tween state
        /// as it is.
        /// </summary>
        public void ButtonListActive(bool isActive)
        {
            foreach (var button in buttonList)
            {
                button.GetComponent<BoxCollider>().enabled = isActive;
            }
        }
    }

    /// <summary>
    /// Transfer page: Start opens the transfer window and puts both confirmation panels into their
    /// out state, hidden, so only the main window shows at first.
    /// </summary>
    private class PageTransfer : Home.PageBase
    {
        public PageTransfer(HomeManager hm, Transform root)
            : base(hm, root)
        { }

        public override bool isOnTransitMode(TransitMode transitMode)
        {
            return transitMode == TransitMode.Transfer;
        }

        public override string GetMessage()
        {
            return go.homeStringList.GetString(HomeMenuEnum.Telop_Transfer);
        }

        public override void Start()
        {
            base.Start();

            hm.transferRoot.gameObject.SetActive(true);

            hm.transferWindow.isOn = true;
            // Each confirmation tween is reset to its own out position before it is deactivated,
            // so a later activation tweens in from there.
            hm.transferConfirm.SetStartOut(hm.transferConfirm.outType);
            hm.transferConfirm.gameObject.SetActive(false);
            hm.transferSecretConfirm.SetStartOut(hm.transferSecretConfirm.outType);
            hm.transferSecretConfirm.gameObject.SetActive(false);

            LorriRix.Gacha.EffectLog.Log("START");
        }

        public override void Update()
        {
            base.Update();

            if (isOnChanged)
            {
                // The root is reactivated on every change of isOn, both entering and leaving.
                hm.transferRoot.gameObject.SetActive(true);
            }
            if (isOn)
            {
            }
        }
    }

    /// <summary>
    /// Rename page: mode names the panel or dialog to show. Start applies it at once on entry;
    /// afterwards Update calls Open whenever mode differs from prevMode.
    /// </summary>
    private class PageUserRename : Home.PageBase
    {
        public enum Mode
        {
            Top,
            Retry,
            Confirm,
            Connecting,
            Success,
            Failed
        }

        /// <summary>
        /// Written from outside and by dialog callbacks; prevMode holds the last mode applied to
        /// the UI.
        /// </summary>
        public Mode mode;
        public Mode prevMode;
        public string newName = string.Empty;
        /// <summary>
        /// Format template read once from the confirm label; Open(Confirm) fills {0} with the typed
        /// name. Capturing it only while empty keeps a formatted label from replacing the template.
        /// </summary>
        public string confirmText = string.Empty;

        public PageUserRename(HomeManager hm, Transform root)
            : base(hm, root)
        { }


        public override bool isOnTransitMode(TransitMode transitMode)
        {
            return transitMode == TransitMode.UserRename;
        }

        public override string GetMessage()
        {
            return go.homeStringList.GetString(HomeMenuEnum.Telop_Rename);
        }

        public override void Start()
        {
            base.Start();

            string error = string.Empty;
            string inputName = go.playerInfo.name;
            // The default branch covers Top, Confirm and Connecting, so entering the page in any
            // of those starts again at the input panel with the player's current name.
            switch (mode)
            {
                case Mode.Retry:
                    // Retry keeps what the user last typed instead of the stored name, then
                    // continues as Top.
                    inputName = hm.userRenameInputField.text;
                    mode = Mode.Top;
                    break;
                case Mode.Failed:
                    // Failed shows the prohibited-name message through SetPage; that dialog's
                    // callback later sets mode to Top.
                    error = go.homeStringList.GetString(HomeGenericDialogEnum.Mes_RenameProhibit);
                    break;
                case Mode.Success:
                    break;
                default:
                    mode = Mode.Top;
                    break;
            }

            SetPage(mode, error);

            // Syncing prevMode here stops the next Update from calling Open again for the mode
            // SetPage just applied.
            prevMode = mode;

            if (string.IsNullOrEmpty(confirmText))
            {
                confirmText = hm.userRenameConfirmLabel.text;
            }
            hm.userRenameInputField.text = inputName;
            // Turns IME composition on so multi-byte names can be typed into the field.
            Input.imeCompositionMode = IMECompositionMode.On;
        }
        /// <summary>
        /// Sets the input-limit message on the first UILabel named LimitLabel under the input
        /// panel; other labels are skipped.
        /// </summary>
        private void SetConfirmText()
        {
            var labels = hm.userRenameTop.GetComponentsInChildren<UILabel>();

            foreach (UILabel label in labels)
            {
                if (label.name != "LimitLabel")
                {
                    continue;
                }
                label.text = go.homeStringList.GetString(BootEnum.Mes_LimitInputName);
                break;
            }
        }

        /// <summary>
        /// Used only from Start: panels switch instantly through TweenSetOn, except Success, which
        /// animates through TweenActive.
        /// </summary>
        private void SetPage(Mode openMode, string errorText)
        {
            TweenSetOn(hm.userRenameTop, openMode == Mode.Top);
            TweenSetOn(hm.userRenameConfirm, false);
            TweenSetOn(hm.userRenameConnecting, false);
            TweenSetOn(hm.userRenameFailed, false);
            TweenActive(hm.userRenameSuccess, openMode == Mode.Success);

            switch (openMode)
            {
                case Mode.Failed:
                    hm.pageGenericDialog.Open(TransitMode.UserRename,
                                          go.homeStringList.GetString(HomeGenericDialogEnum.Title_RenameProhibit),
                                          errorText, Color.white, () =>
                                              {
                                                  mode = Mode.Top;
                                              });
                    break;
            }
        }

        /// <summary>
        /// Sets the tween state and the object's active flag together, so the panel appears or
        /// disappears without waiting for an animation.
        /// </summary>
        private void TweenSetOn(Tween page, bool isActive)
        {
            page.SetOn(isActive);
            page.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// Animated counterpart of SetPage, called from Update when mode changes. Only Top, Confirm
        /// and Success can show a panel, while Connecting and Failed hide every panel.
        /// </summary>
        private void Open(Mode openMode)
        {
            TweenActive(hm.userRenameTop, openMode == Mode.Top);
            TweenActive(hm.userRenameConfirm, openMode == Mode.Confirm);
            TweenActive(hm.userRenameConnecting, false);
            TweenActive(hm.userRenameFailed, false);
            TweenActive(hm.userRenameSuccess, openMode == Mode.Success);

            switch (openMode)
            {
                case Mode.Confirm:
                    // For example, a template "Rename to {0}?" and input "abc" give "Rename to
                    // abc?".
                    hm.userRenameConfirmLabel.text = string.Format(confirmText, hm.userRenameInputField.text);
                    break;
                case Mode.Failed:
                    // The invalid-name dialog's callback sets Retry. Update then sees a new mode
                    // and calls Open(Retry), which matches no case and hides the panels. The next
                    // Start turns Retry back into Top and keeps the typed text.
                    hm.pageGenericDialog.Open(TransitMode.UserRename,
                                              go.homeStringList.GetString(HomeGenericDialogEnum.Title_RenameInvalidError),
                                              go.homeStringList.GetString(HomeGenericDialogEnum.Mes_RenameInvalidError),
                                              Color.white, () =>
                                                  {
                                                      mode = Mode.Retry;
                                                  });
                    break;

                case Mode.Connecting:
                case Mode.Success:
                default:
                    // Tests the field mode rather than openMode; both are equal when called from
                    // Update.
                    if (mode == Mode.Top)
                    {
                        SetConfirmText();
                    }
                    break;
            }
        }

        /// <summary>
        /// Turning on activates the object at once. Turning off leaves it active and deactivates it
        /// in callWhenTweenOut, so the out animation stays visible until it ends.
        /// </summary>
        private void TweenActive(Tween page, bool isActive)
        {
            page.isOn = isActive;

            if (isActive)
            {
                page.gameObject.SetActive(isActive);
            }
            else
            {
                page.callWhenTweenOut = () =>
                {
                    page.gameObject.SetActive(isActive);
                };
            }
        }

        public override void Update()
        {
            base.Update();

            if (isOnChanged)
            {
                if (isOn == false)
                {
                    // Leaving the page after a successful rename resets to Top, so the success
                    // panel is not shown again on the next visit.
                    if (mode == Mode.Success)
                    {
                        mode = Mode.Top;
                    }
                }
                else
                {
                    if (mode == Mode.Top)
                    {
                        // On entering in Top the limit label is refreshed, matching what Open does
                        // for Top.
                        SetConfirmText();
                    }
                }
            }

            // Changes to mode are applied only while the page is on; a mode set while off is
            // applied after the next Start.
            if (isOn && mode != prevMode)
            {
                Open(mode);
                prevMode = mode;
            }
        }
    }

    /// <summary>
    /// Options page: supplies only its telop; Start adds nothing to the base behaviour.
    /// </summary>
    private class PageOption : Home.PageBase
    {
        public PageOption(HomeManager hm, Transform root)
            : base(hm, root)
        { }

        public override bool isOnTransitMode(TransitMode transitMode)
        {
            return transitMode == TransitMode.Option;
        }

        public override string GetMessage()
        {
            return go.homeStringList.GetString(HomeMenuEnum.Telop_Option);
        }

        public override void Start()
        {
            base.Start();
        }

    }

    /// <summary>
    /// Text viewer shared by three transit modes: Info opens an in-app web view, while ViewText and
    /// EulaSelect lay out hm.viewTexts as labels in a scroll panel beside the matching EULA window.
    /// </summary>
    private class PageViewText : Home.PageBase
    {
        public enum ViewPhase
        {
            Webview,
            Window,
        }

        /// <summary>
        /// Screen position and size handed to OpenInfoURL for the Info web view.
        /// </summary>
        private Vector2 WEBVIEW_POS = new Vector2(0f, 68f);
        private Vector2 WEBVIEW_SIZE = new Vector2(650f, 940f);

        /// <summary>
        /// Base label scale, taken from the first label instantiated; zero means it has not been
        /// read yet.
        /// </summary>
        private float fontSize;
        public string siteURL;

        private ViewPhase phase = ViewPhase.Window;

        private List<UILabel> labels = new List<UILabel>();

        //-------------------------------------------------------
        public PageViewText(HomeManager hm, Transform root)
            : base(hm, root)
        {
            phase = ViewPhase.Window;
        }

        //-------------------------------------------------------
        public override bool isOnTransitMode(TransitMode transitMode)
        {
            return transitMode == TransitMode.ViewText || transitMode == TransitMode.Info || transitMode == TransitMode.EulaSelect;
        }

        //-------------------------------------------------------
        public override string GetMessage()
        {
            return hm.viewTextMessage;
        }

        //-------------------------------------------------------
        public override void Start()
        {
            base.Start();

            // Window tweens are set before the phase is chosen, so Info switches both EULA windows
            // off before the web view opens.
            SetWindow(go.transitMode);

            phase = go.transitMode == TransitMode.Info ? ViewPhase.Webview : ViewPhase.Window;
            switch (phase)
            {
                case ViewPhase.Webview:
                    StartWebview();
                    break;

                case ViewPhase.Window:
                    StartWindow();
                    break;
            }
        }

        //-------------------------------------------------------
        private void SetWindow(TransitMode mode)
        {
            hm.EulaTween.SetOn(mode == TransitMode.ViewText);
            hm.EulaTween.GetComponent<EulaWindow>().activeChilds();

            hm.EulaConfirmationTween.SetOn(mode == TransitMode.EulaSelect);
            hm.EulaConfirmationTween.GetComponent<EulaWindow>().activeChilds();
        }

        /// <summary>
        /// 先に切り替えるのは SetOn だと inAnim に必ず行かないためisOn
        /// </summary>
        /// <param name="mode"></param>
        public void SetTransit(TransitMode mode)
        {
            // Any mode other than the three this page claims is ignored, leaving both windows as
            // they were.
            if (mode != TransitMode.ViewText && mode != TransitMode.EulaSelect && mode != TransitMode.Info)
            {
                return;
            }

            hm.EulaTween.isOn = mode == TransitMode.ViewText;
            hm.EulaTween.GetComponent<EulaWindow>().activeChilds();

            hm.EulaConfirmationTween.isOn = mode == TransitMode.EulaSelect;
            hm.EulaConfirmationTween.GetComponent<EulaWindow>().activeChilds();
        }

        //-------------------------------------------------------
        private void StartWebview()
        {
            // The start callback is empty. The end callback goes back to hm.previousTransitMode
            // when the web view closes, and OpenInfoURL appends its own cleanup.
            var title = hm.go.homeStringList.GetString(HomeUnitMenuEnum.Title_ManagerPageMenu_Information);
            var url = siteURL;
            var start = new Action(() =>
                {
                });
            var end = new Action(BackTransit);
            OpenInfoURL(title, url, WEBVIEW_POS, WEBVIEW_SIZE, start, end);
        }

        //-------------------------------------------------------
        private void BackTransit()
        {
            hm.TransitTo(hm.previousTransitMode);
        }

        //-------------------------------------------------------
        private void StartWindow()
        {
            hm.viewTextScrollPanel.panel.gameObject.SetActive(true);
            float pos = 0;
            for (int i = 0; i < hm.viewTexts.Length; i++)
            {
                // Labels form a pool that only grows: new ones are created only when there are
                // more texts than labels, and existing ones are reused.
                if (i >= labels.Count)
                {
                    var go = hm.viewTextLabelPrefab.Instantiate<UILabel>(hm.viewTextScrollPanel.objectRoot);
                    if (fontSize == 0)
                    {
                        fontSize = go.transform.localScale.x;
                    }
                    labels.Add(go);
                }
                var uiLabel = labels[i];
                uiLabel.gameObject.SetActive(true);
                var text = hm.viewTexts[i];
                float size = fontSize;
                // A line may begin with a bracketed signed size change. For "[+2]Title", sizePos
                // is 0 and sizeEndPos 3; the gap of 3 passes, "+2" raises the scale by 2 and the
                // shown text becomes "Title". "[+]" is too short and stays in the text, as does a
                // bracket without a sign. With no "]" the gap is negative and the line is left
                // unchanged.
                var sizePos = text.IndexOf("[");
                if (sizePos == 0)
                {
                    var sizeEndPos = text.IndexOf("]");
                    if (sizeEndPos - sizePos >= 3)
                    {
                        var sizeStr = text.Substring(sizePos + 1, sizeEndPos - sizePos - 1);
                        if (sizeStr[0] == '+' || sizeStr[0] == '-')
                        {
                            // int.Parse throws FormatException if the bracket holds anything but a
                            // signed integer, such as "[+ab]".
                            size += int.Parse(sizeStr);
                            text = text.Substring(sizeEndPos + 1);
                        }
                    }
                }

                // Each label sits at the negative running height, so lines stack downward from the
                // top of the scroll root.
                uiLabel.transform.localPosition = new Vector3(uiLabel.transform.localPosition.x, -pos);
                uiLabel.transform.localScale = new Vector3(size, size, 1);
                uiLabel.text = text;
                uiLabel.pivot = hm.viewTextIsCentering ? UIWidget.Pivot.Top : UIWidget.Pivot.TopLeft;
                // Advances by the label's rendered height times its scale, so larger lines take
                // more vertical space.
                pos += uiLabel.relativeSize.y * uiLabel.transform.localScale.y;
            }

            // Pooled labels beyond the current text count are hidden rather than destroyed, so a
            // shorter text reuses the pool.
            for (int i = hm.viewTexts.Length; i < labels.Count; i++)
            {
                labels[i].gameObject.SetActive(false);
            }

            // The scroll view is sized to the total stacked height, truncated to an int.
            scrollView = hm.viewTextScrollPanel.CreateScrollView((int)pos);
        }

        //-------------------------------------------------------
        public override void Update()
        {
            base.Update();
            if (isOnChanged)
            {
                // The scroll panel tween follows the page. Leaving the page also closes any web
                // view and both EULA windows.
                hm.viewTextScrollPanel.tween.isOn = isOn;

                if (!isOn)
                {
                    WebViewWindow.Instance.CloseURL();
                    CloseWindows();
                }
            }

            if (isOn)
            {
                switch (phase)
                {
                    case ViewPhase.Window:
                        // While the panel tween is alive, the clip range is refreshed every frame
                        // so it follows the animating panel.
                        if (hm.viewTextScrollPanel.tween.isAlive)
                        {
                            hm.viewTextScrollPanel.SetClipRange(scrollView);
                        }
                        break;
                }
            }
            // The panel object stays active only while its tween is alive, so it deactivates after
            // tweening out.
            SetActive(hm.viewTextScrollPanel.panel.gameObject, hm.viewTextScrollPanel.tween.isAlive);
        }

        //-------------------------------------------------------
        /// <summary>
        /// 利用規約通知ウインドウと修正版利用規約同意確認ウインド閉じる
        /// </summary>
        private void CloseWindows()
        {
            hm.EulaTween.isOn = false;
            hm.EulaConfirmationTween.isOn = false;
        }


        //-------------------------------------------------------
        /// <summary>
        /// 復元URLステートに辿り着くまで
        /// </summary>
        /// <param name="title"></param>
        /// <param name="path"></param>
        /// <param name="pos"></param>
        /// <param name="size"></param>
        /// <param name="startCall"></param>
        /// <param name="endCall"></param>
        /// <param name="isBackBtn"></param>
        private void OpenInfoURL(string title, string path, Vector3 pos, Vector3 size, Action startCall, Action endCall, bool isBackBtn = true)
        {
            // Tabs are disabled while the web view shows its back button; the added end callback
            // turns them back on.
            hm.isTabEnabled = !isBackBtn;

            // Appended to the caller's delegate, so the caller's callback runs first, followed by
            // the loader's Return and the tab restore.
            endCall +=
                () =>
                {
                    WebViewPrefabLoader.Instance.Return();
                    hm.isTabEnabled = true;
                };

            // Prefab生成
            if (WebViewWindow.Instance == null)
            {
                Action action = () =>
                {
                    // 指定レイヤのカメラにつける
                    WebViewPrefabLoader.Instance.Call(UICamera.mainCamera.transform             // 指定したカメラのTransform
                                                                                                       , () =>
                                                                                                       {
                                                                                                           // Prefab生成後にウィンドウを開く
                                                                                                           WebViewWindow.Instance.ZPosition(-5000f);
                                                                                                           WebViewWindow.Instance.OpenInfoURL(title, path, pos, size, startCall, endCall, isBackBtn);
                                                                                                       });
                };

                WebViewPrefabLoader.Instance.CreateWindow(action);
            }
            else
            {
                // 指定レイヤのカメラにつける
                WebViewPrefabLoader.Instance.Call(UICamera.mainCamera.transform             // 指定したカメラのTransform
                                                                                                   , () =>
                                                                                                   {
                                                                                                       // Prefab生成後にウィンドウを開く
                                                                                                       WebViewWindow.Instance.ZPosition(-5000f);
                                                                                                       WebViewWindow.Instance.OpenInfoURL(title, path, pos, size, startCall, endCall, isBackBtn);
                                                                                                   });
            }
        }
    }

    /// <summary>
    /// Purchase-history page: Open switches to this page and opens the dialog; the dialog's back
    /// action returns to the Etc page.
    /// </summary>
    public class PagePurchaseHistoryDialog : Home.PageBase
    {
        //-------------------------------------------------------
        public PagePurchaseHistoryDialog(HomeManager hm, Transform root)
            : base(hm, root)
        { }

        //-------------------------------------------------------
        public override bool isOnTransitMode(TransitMode transitMode)
        {
            return transitMode == TransitMode.PurchaseHistory;
        }

        //-------------------------------------------------------
        public override string GetMessage()
        {
            return go.homeStringList.GetString(HomeMenuEnum.Telop_PurchaseHistory);
        }

        //-------------------------------------------------------
        public override void Start()
        {
            base.Start();
        }

        //-------------------------------------------------------
        public override void Update()
        {
            base.Update();
        }

        //-------------------------------------------------------
        public void Open(int purchaseJewel, int otherJewel)
        {
            // The transit happens before the dialog opens, so the dialog is shown with this page
            // already active.
            hm.TransitTo(TransitMode.PurchaseHistory);
            PurchaseHistoryDialog.Instance.Open(purchaseJewel, otherJewel, OnBack);
        }

        //-------------------------------------------------------
        public void OnBack()
        {
            hm.BackTo(TransitMode.Etc);
        }
    }//PagePurchaseHistoryDialog




    /// <summary>
    /// ログイン回数用
    /// </summary>
    [System.Serializable]
    public class LoginCountViewerData
    {
        /// <summary>
        /// Dialog that PageLoginCountViewer.SettingDialog fills through hm.dataLoginCountViewer.
        /// </summary>
        public HomeMenuLoginCountDialog loginCountDialog;
    }//LoginCountViewerData

    /// <summary>
    /// ログイン回数ビュワーページ
    /// </summary>
    public class PageLoginCountViewer : Home.PageBase
    {
        //-------------------------------------------------------
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="hm"></param>
        /// <param name="root"></param>
        public PageLoginCountViewer(HomeManager hm, Transform root)
            : base(hm, root)
        { }

        //-------------------------------------------------------
        /// <summary>
        /// 起動準備
        /// </summary>
        /// <param name="transitMode"></param>
        /// <returns></returns>
        public override bool isOnTransitMode(TransitMode transitMode)
        {
            return transitMode == TransitMode.LoginCountViewer;
        }

        //-------------------------------------------------------
        public override string GetMessage()
        {
            return go.homeStringList.GetString(HomeLoginBonusEnum.Telop_HomeMenuLoginCountViewer);
        }

        //-------------------------------------------------------
        public override void Start()
        {
            base.Start();
        }

        //-------------------------------------------------------
        /// <summary>
        /// ダイアログに対してデータセッティング
        /// </summary>
        /// <param name="info"></param>
        public void SettingDialog(LoginBonusInfo info, int totalLoginCount)
        {
            // Forwards the bonus info and total count to the dialog; the page itself keeps no
            // copy.
            hm.dataLoginCountViewer.loginCountDialog.SetData(info, totalLoginCount);
        }//SettingDialog()
    }//PageLoginCountViewer


    //--------------------------------------
    //Unityエディタ上で設定するデータなど
    [Serializable]
    public class StrMixData
    {
        public UnitMixDetail baseUnitDetail;
        public Transform unitsRoot;
        public UISprite okButtonSprite;
        public ParamText totalExpParamText;
        public UILabel needRingParamText, needJennyForBoostText;
        public GameObject bonusText;

        public AnotherParamWindowManager apwManager;

        public GameObject mixMaterialIcon;
    }

    /// <summary>
    /// Cached view of a mix base member. Set looks up the unit and the evolution ability tree by
    /// unitId, and a null member clears both, so the three properties never describe different
    /// members.
    /// </summary>
    public class StrMixBaseInfo
    {
        public StrMixBaseInfo() { }
        public MemberInfo memberInfo { get; private set; }
        public Unit unitInfo { get; private set; }
        public List<int> evoAbilityTree { get; private set; }

        public void Set(MemberInfo memberInfo)
        {
            this.memberInfo = memberInfo;
            if (memberInfo != null)
            {
                GlobalObject go = GlobalObject.instance;
                this.unitInfo = go.GetUnit(memberInfo.unitId);
                this.evoAbilityTree = go.FindEvolutionAbilityTree(memberInfo.unitId);
            }
            else
            {
                this.unitInfo = null;
                this.evoAbilityTree = null;
            }
        }
    }



    private partial class PageEditStrMix : Home.PageBase
    {

        /// <summary>
        /// Base unit icon, instantiated fresh by each CreateBaseIcon call.
        /// </summary>
        private MUnit baseUnit;
        private MixMaterialIcon[] units;
        private Color okButtonColor;
        private Vector3 centerPos;
        private Vector3 baseUnitPosition;
        private List<Vector3> unitsSetPositions;
        private Vector3 m_adjustPositionForTen;

        private GameObject bonusTextObject;
        private Vector3 bonusTextPos;

        private BackState backState;
        /// <summary>
        /// Holds the next setup step. Start points it at CreateBaseIcon, which replaces it with
        /// CreateMaterialIcons, so each step runs once in sequence.
        /// </summary>
        private System.Action m_update;

        private int selectedDoubleCharacterIndex;

        //-------------------------------------------------------
        public PageEditStrMix(HomeManager hm, Transform root)
            : base(hm, root)
        {
            okButtonColor = hm.strMixData.okButtonSprite.color;

            // Layout anchors in screen-style coordinates; icons are placed at an anchor minus
            // centerPos. The base icon lands at (95-320, -372+765, -5) = (-225, 393, -5). The five
            // material slots are 115 apart around x 320, so they land at x -230 to 230, y 14.
            centerPos = new Vector3(320f, -765f, 0f);
            baseUnitPosition = new Vector3( 95f, -372f, -5f);

            bonusTextPos = new Vector3(320f, -895f, -5f);

            unitsSetPositions = new List<Vector3>();
            unitsSetPositions.Add(new Vector3( 90f, -751f, -5f));
            unitsSetPositions.Add(new Vector3(205f, -751f, -5f));
            unitsSetPositions.Add(new Vector3(320f, -751f, -5f));
            unitsSetPositions.Add(new Vector3(435f, -751f, -5f));
            unitsSetPositions.Add(new Vector3(550f, -751f, -5f));

            m_adjustPositionForTen = new Vector3(0f, -14f, 0f);
        }

        public override bool isOnTransitMode(TransitMode transitMode)
        {
            return transitMode == TransitMode.EditStrMix;
        }

        public override string GetMessage()
        {
            // Unknown power-up types fall back to the normal strengthen telop.
            switch (hm.powerUpType)
            {
                case AppNet.PowerUpType.Normal:
                    return hm.go.homeStringList.GetString(HomeStrMixEnum.Telop_StrMix);
                case AppNet.PowerUpType.Skill:
                    return hm.go.homeStringList.GetString(HomeStrMixEnum.Telop_SkillMix);
                case AppNet.PowerUpType.Ability:
                    return hm.go.homeStringList.GetString(HomeStrMixEnum.Telop_AbilityMix);
                case AppNet.PowerUpType.Param:
                    return hm.go.homeStringList.GetString(HomeStrMixEnum.Telop_BoostMix);
                default:
                    return hm.go.homeStringList.GetString(HomeStrMixEnum.Telop_StrMix);
            }
        }

        //-------------------------------------------------------
        public override void Start()
        {
            base.Start();

            // The power-up type is reset from the unit page flags on every Start, before any icon
            // or effect text is built.
            InitPowerUpType();

            //設定が終わったらUpdateは呼ばなくてョい
            m_update = CreateBaseIcon;


            //ユニット選択ページのだけ初期化
            //ダブルキャラクターの場合は
            //初期は(キャラクター名の)左側を選択
            this.selectedDoubleCharacterIndex = 0;

            this.ResetBackState();
        }//Start()

        //-------------------------------------------------------
        public void InitPowerUpType()
        {
            // Flags are tested in this order, so if more than one is set the earlier one decides
            // the type; with none set the type is Normal.
            if (hm.pageViewUnit.isNenHatsuMix)
            {
                hm.powerUpType = AppNet.PowerUpType.Skill;
            }
            else if (hm.pageViewUnit.isNenRenMix)
            {
                hm.powerUpType = AppNet.PowerUpType.Ability;
            }
            else if (hm.pageViewUnit.isNenTenMix)
            {
                hm.powerUpType = AppNet.PowerUpType.Param;
            }
            else
            {
                hm.powerUpType = AppNet.PowerUpType.Normal;
            }
        }//InitPowerUpType()

        //-------------------------------------------------------
        public void ResetBackState()
        {
            // Return is the default back state; IsBackStrMix reports true for any other state.
            SetBackState(BackState.Return);
        }//ResetBackState()

        /// <summary>
        /// 戻り状態を変更
        /// </summary>
        /// <param name="_backState"></param>
        public void SetBackState(BackState _backState)
        {
            this.backState = _backState;
        }//SetBackState()

        public bool IsBackStrMix()
        {
            return this.backState != BackState.Return;
        }//IsBackStrMix()

        private void CreateBaseIcon()
        {
            baseUnit = null;

            baseUnit = hm.InstantiateObject<MUnit>(hm.sUnitPrefab, hm.strMixData.unitsRoot,
                baseUnitPosition - centerPos);
            baseUnit.name = "Base";

            // The prefab's existing message component handles press and sends
            // OnPressEditStrMixLeaderUnit. A second component is added to send
            // OnClickEditStrMixLeaderUnit. Since baseUnit is freshly instantiated here, each icon
            // gets exactly one added component.
            var button = baseUnit.GetComponent<UIButtonMessage>();
            button.target = hm.gameObject;
            button.functionName = "OnPressEditStrMixLeaderUnit";

            var button2 = baseUnit.gameObject.AddComponent<UIButtonMessage>();
            button2.target = hm.gameObject;
            button2.functionName = "OnClickEditStrMixLeaderUnit";

            // Effect text is built after the base icon, then the chain moves on to the material
            // icons.
            CreateEffectText();

            m_update = CreateMaterialIcons;
        }




        private void CreateEffectText()
        {
            bonusTextObject = null;

            // The unit and skill come from hm.editMixBaseMemberInfo, so that member must be set
            // before this step runs.
            Unit unit = go.GetUnit(hm.editMixBaseMemberInfo.unitId);
            Skill skill = go.GetSkill(unit.skillId);

            // Each power-up type has its own text builder; any other value leaves bonusTextObject
            // null.
            switch(hm.powerUpType)
            {
                case AppNet.PowerUpType.Normal:
                    bonusTextObject = CreateEffectTextPatternNormal(unit,skill);
                    break;
                case AppNet.PowerUpType.Skill:
                    bonusTextObject = CreateEffectTextPatternSkill(unit,skill);
                    break;
                case AppNet.PowerUpType.Ability:
                    bonusTextObject = CreateEffectTextPatternAbility(unit, skill);
                    break;
                case AppNet.PowerUpType.Param:
                    bonusTextObject = CreateEffectTextPatternParam(unit, skill);
                    break;
            }//switch

        }//CreateEffectText()



    }//PageEditStrMix
}
