/*
 * Builds the home-screen pages for selling, merge and sell warnings, the shop menu, the stone
 * purchase dialog, the age check, the gem shop and its bonus dialog, the stamina, slot and ticket
 * purchase prompts, and the start of the biscuit stone shop. Each page derives from Home.PageBase.
 * It claims one or more TransitMode values in isOnTransitMode, supplies a telop text in
 * GetMessage, sets up its UI in Start, and reacts in Update when isOnChanged reports a show or
 * hide. State is shared through hm (the HomeManager) and go (the global object), such as
 * selectedUnits, the string list and player info. Child dialogs such as ShopDialog and
 * GenericConfirmDialog store a parentPage, and that lets the page that opened them keep claiming
 * the child's transit mode.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using UnityEngine;

public partial class HomeManager : CYSAREX.Singleton<HomeManager>
{
    private partial class PageConfirmUnit : Home.PageBase
    {
        /// <summary>
        /// Fills the unit confirmation view from hm.unitDetailMemberInfo: the character icon by
        /// unitId, its level, and the detail panel. Then it picks the button text. Every type gets
        /// the default label except View, which shows a favorite toggle label.
        /// </summary>
        public override void Start()
        {
            base.Start();

            int id = hm.unitDetailMemberInfo.unitId;
            int level = hm.unitDetailMemberInfo.level;

            hm.confirmUnit.SetCharaType(false, id);
            hm.confirmUnit.level = level;
            hm.confirmUnitDetail.SetMember(hm.unitDetailMemberInfo, -1, false);

            string textValue = go.homeStringList.GetString(HomeUnitConfirmEnum.Button_Default);
            if (type == Type.View)
            {
                // The favorite check is keyed by the member's no, not by unitId. A favorite member
                // shows the "off" label and any other shows the "on" label, so the button offers
                // the opposite of the current state.
                textValue = go.playerInfo.isFavoriteUnit(hm.unitDetailMemberInfo.no)
                    ? go.homeStringList.GetString(HomeUnitConfirmEnum.Button_Favorite_Off)
                    : go.homeStringList.GetString(HomeUnitConfirmEnum.Button_Favorite_On);
            }
            hm.confirmUnitButtonLabel.text = textValue;
        }

        /// <summary>
        /// Of these values, only View changes anything in Start. Edit, StrMix and EvoMix all keep
        /// the default button text.
        /// </summary>
        public enum Type
        {
            Edit,
            View,
            StrMix,
            EvoMix,
        }
    }

    /// <summary>
    /// Sell confirmation page, shown only for TransitMode.ConfirmSell. Start sums the prices of
    /// hm.selectedUnits, lays out the icon grid, writes the total into the dialog text and turns
    /// the tabs off.
    /// </summary>
    private class PageConfirmSell : Home.PageBase
    {
        /// <summary>
        /// Holds the sum computed in the last Start. It keeps that value until Start runs again.
        /// </summary>
        public int totalPrice;

        public PageConfirmSell(HomeManager hm, Transform root) : base(hm, root) { }
        public override bool isOnTransitMode(TransitMode transitMode)
        {
            return transitMode == TransitMode.ConfirmSell;
        }

        public override string GetMessage()
        {
            return go.homeStringList.GetString(HomeConfirmSellEnum.Telop);
        }

        public override void Start()
        {
            base.Start();
            // The total is reset on every Start so that reopening the page does not add to the
            // previous total. Each unit's price is given its own MemberInfo, so two copies of the
            // same unitId can be priced differently.
            totalPrice = 0;
            foreach (MemberInfo memberInfo in hm.selectedUnits)
            {
                // The Unit looked up by unitId supplies the pricing rule, and the MemberInfo
                // supplies the per-member data it prices.
                Unit unit = go.GetUnit(memberInfo.unitId);
                totalPrice += unit.GetPrice(memberInfo);
            }
            // SelectIcon runs after the total is summed and before SetUI. It reads only
            // hm.selectedUnits, so this order only matters for what is on screen when the text is
            // set.
            SelectIcon();
            
            // The localized dialog string receives totalPrice as its {0} argument.
            hm.confirmSell.messageLabel.text = string.Format(go.homeStringList.GetString(HomeConfirmSellEnum.Dialog), totalPrice);
           
            // SetUI gets the raw row count from GetBrankIconRow, not the two-row minimum that
            // GetBrankIconLength applies. For example, 3 units pass 1 and 7 units pass 2, while
            // zero units pass 0.
            hm.confirmSell.SetUI(GetBrankIconRow());

            // Tabs are switched off while the sell confirmation is up. PageWarning does the same
            // for its Sell type.
            hm.isTabEnabled = false;
        }

        //余白アイコンの埋め数
        private int GetBrankIconLength()
        {
            //1行に5個、最低2行
            int length = 5 * GetBrankIconRow();
            // The sell confirmation always shows at least two rows of five icons, even when fewer
            // units are selected. With 3 units: one row gives 5, which is raised to 10. With 12
            // units: three rows give 15, which stays.
            length = 10 <= length ? length : 10;
            return length;
        }

        /// <summary>
        /// Walks every icon slot in hm.confirmSell.units. Slots below the selected count show that
        /// unit, slots below GetBrankIconLength show an empty frame, and the rest are hidden. With
        /// 3 units and 12 slots, slots 0–2 are filled, 3–9 are blank and 10–11 are hidden. If there
        /// are more selected units than slots, the extra units get no icon.
        /// </summary>
        private void SelectIcon()
        {
            for (int i = 0; i < hm.confirmSell.units.Length; i++)
            {
                if (i < hm.selectedUnits.Count)
                {
                    hm.confirmSell.units[i].gameObject.SetActive(true);
                    var unit = hm.selectedUnits[i];
                    hm.confirmSell.units[i].SetCharaType(false, unit.unitId);
                    // A level of -1 is set on both filled and blank sell icons, so neither shows a
                    // level.
                    hm.confirmSell.units[i].level = -1;
                }
                else if (i < GetBrankIconLength())
                {
                    hm.confirmSell.units[i].gameObject.SetActive(true);
                    hm.confirmSell.units[i].ClearCharaType();
                    hm.confirmSell.units[i].level = -1;
                }
                else
                {
                    hm.confirmSell.units[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// This is ceiling division by five. Zero units give 0 rows, 5 give 1, 6 give 2 and 11 give
        /// 3.
        /// </summary>
        private int GetBrankIconRow()
        {
            //1行5個
            int iconRow = (hm.selectedUnits.Count + 4) / 5;
            return iconRow;
        }

        /// <summary>
        /// Returns true on every call, with no dependence on page state.
        /// </summary>
        public bool IsBack()
        {
            return true;
        }
    }

    /// <summary>
    /// Serialized holder for the warning dialog that PageWarning fills in Start and opens or closes
    /// in Update through hm.dataWarning.
    /// </summary>
    [System.Serializable]
    public class DataWarning
    {
        public WarningDialog warningDialog;
    }

    /// <summary>
    /// Warning page shown before a sale or a merge. The type field chooses the telop, body text,
    /// button text and material icons, and whether the ability check runs.
    /// </summary>
    private class PageWarning : Home.PageBase
    {
        /// <summary>
        /// Must be set before Start runs, because Start and GetMessage both branch on it. Each
        /// Start reads it again.
        /// </summary>
        public Type type;
        /// <summary>
        /// Cleared at every Start and set only by the StrMix and Sell branches through
        /// CheckExistAbility.
        /// </summary>
        private bool isExistAbility;
        public PageWarning(HomeManager hm, Transform root) : base(hm, root) { }

        /// <summary>
        /// This always reports false, whatever CheckExistAbility stored in isExistAbility.
        /// </summary>
        public bool IsExistAbility { get { return false; } }

        public override bool isOnTransitMode(TransitMode transitMode)
        {
            return transitMode == TransitMode.Warning;
        }

        /// <summary>
        /// Maps each of the six types to its telop string. A value outside those cases falls
        /// through to an empty string.
        /// </summary>
        public override string GetMessage()
        {
            switch (type)
            {
                case Type.Sell: return go.homeStringList.GetString(HomeWarningEnum.Telop_Sell);
                case Type.StrMix: return go.homeStringList.GetString(HomeWarningEnum.Telop_StrMix);
                case Type.EvoMix: return go.homeStringList.GetString(HomeWarningEnum.Telop_EvoMix);
                case Type.RenMix: return go.homeStringList.GetString(HomeWarningEnum.Telop_RenMix);
                case Type.HatsuMix: return go.homeStringList.GetString(HomeWarningEnum.Telop_HatsuMix);
                case Type.TenMix: return go.homeStringList.GetString(HomeWarningEnum.Telop_TenMix);
            }
            return string.Empty;
        }

        /// <summary>
        /// Collects the text for the current type and hands it to the dialog with the materials.
        /// The dialog is only given data here. Update opens it when the page is shown.
        /// </summary>
        public override void Start()
        {
            base.Start();
            string message = string.Empty;
            string okText = string.Empty;
            // Starts as a zero-length array rather than null, so an EvoMix warning passes an empty
            // but valid array to SetData and to CheckExistAbility.
            MemberInfo[] materials = new MemberInfo[0];
            isExistAbility = false;
            switch (type)
            {
                case Type.Sell:
                    message = go.homeStringList.GetString(HomeWarningEnum.Mes_Sell);
                    okText = go.homeStringList.GetString(HomeWarningEnum.Button_Sell);
                    // Sell is the only type that turns the tabs off here. The merge types leave
                    // the tab state as it is.
                    hm.isTabEnabled = false;
                    break;
                case Type.StrMix:
                    message = go.homeStringList.GetString(HomeWarningEnum.Mes_StrMix);
                    okText = go.homeStringList.GetString(HomeWarningEnum.Button_StrMix);
                    break;
                case Type.EvoMix:
                    message = go.homeStringList.GetString(HomeWarningEnum.Mes_EvoMix);
                    okText = go.homeStringList.GetString(HomeWarningEnum.Button_EvoMix);
                    break;
                case Type.RenMix:
                    message = go.homeStringList.GetString(HomeWarningEnum.Mes_RenMix);
                    okText = go.homeStringList.GetString(HomeWarningEnum.Button_RenMix);
                    break;
                case Type.HatsuMix:
                    message = go.homeStringList.GetString(HomeWarningEnum.Mes_HatsuMix);
                    okText = go.homeStringList.GetString(HomeWarningEnum.Button_HatsuMix);
                    break;
                case Type.TenMix:
                    message = go.homeStringList.GetString(HomeWarningEnum.Mes_TenMix);
                    okText = go.homeStringList.GetString(HomeWarningEnum.Button_TenMix);
                    break;
            }

            // Evolution merges pass no material icons to the warning dialog. The dialog then gets
            // an empty array, not the current selection.
            if (type != Type.EvoMix)
            {
                // ToArray builds a new array from the current selection, so later changes to
                // hm.selectedUnits do not alter what this dialog was given.
                materials = hm.selectedUnits.ToArray();                
            }

            // Only strengthen-merges and sales check whether a material carries an ability level.
            // For the other types, isExistAbility stays false.
            if (type == Type.StrMix || type == Type.Sell)
            {
                isExistAbility = CheckExistAbility(materials);
            }

            // SetData runs on every Start, before Update opens the dialog, so an opened dialog
            // shows the text for the current type.
            hm.dataWarning.warningDialog.SetData(message, okText, materials);
        }

        /// <summary>
        /// Acts only on the frame the visibility flips. Becoming visible opens the warning dialog,
        /// and becoming hidden closes it with a null argument.
        /// </summary>
        public override void Update()
        {
            base.Update();
            if (!isOnChanged) return;
            if (isOn)
            {
                hm.dataWarning.warningDialog.Open();
            }
            else
            {
                hm.dataWarning.warningDialog.Close(null);
            }
        }

        /// <summary>
        /// For types other than Sell, the switch has no case and the method returns false. For
        /// Sell, the result depends only on hm.previousTransitMode.
        /// </summary>
        public bool IsBack()
        {
            switch (type)
            {
                case Type.Sell:
                    {
                        // A sell warning counts as a back step only when the unit-view page opened
                        // it. Every other type or origin returns false.
                        if (hm.previousTransitMode == TransitMode.ViewUnit) return true;
                        break;
                    }
            }
            return false;
        }

        /// <summary>
        /// Scans the materials in order and stops at the first one with a non-zero abilityLevel.
        /// </summary>
        private bool CheckExistAbility(MemberInfo[] materials)
        {
            for (int i = 0; i < materials.Length; i++)
            {
                var material = materials[i];
                // Any material with a non-zero abilityLevel makes the check true. An empty array
                // returns false.
                if (material.abilityLevel == 0) continue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each value has a matching telop, message and button entry in GetMessage and Start. A new
        /// value needs all three, or it gets empty strings.
        /// </summary>
        public enum Type
        {
            Sell,
            StrMix,
            EvoMix,
            RenMix,
            HatsuMix,
            TenMix,

        }
    }

    /// <summary>
    /// Serialized holder for the shop menu manager used by PageShop.
    /// </summary>
    [System.Serializable]
    public class DataPageShop
    {
        public ShopMenuManager m_ShopMenuManager;
    }
    //ショップ
    private class PageShop : Home.PageBase
    {
        /// <summary>
        /// Creates the shop menu page. The shop menu manager is read from hm.dataPageShop through
        /// _DataPageShop, not held here.
        /// </summary>
        public PageShop(HomeManager hm, Transform root) : base(hm, root) { }

        public override bool isOnTransitMode(TransitMode transitMode)
        {
            return transitMode == TransitMode.Shop;
        }

        public override string GetMessage()
        {
            return go.homeStringList.GetString(HomeShopEnum.Telop);
        }

        /// <summary>
        /// The shop menu is reloaded each time the page starts, so returning to the shop refreshes
        /// its contents.
        /// </summary>
        public override void Start()
        {
            base.Start();

            _DataPageShop.m_ShopMenuManager.Reload();
        }

        /// <summary>
        /// Controls whether the shop menu accepts touches, based on the page's show and hide state
        /// and on the previous page's tween.
        /// </summary>
        public override void Update()
        {
            base.Update();

            // Nothing changes while the panel is not alive. This includes the collider shutdown on
            // hide.
            if (!isAlivePanel) return;

            // The shop colliders are turned off as the page hides. While it is shown, they stay
            // off until the previous page's tween has finished.
            if (isOnChanged && !isOn)
            {
                _DataPageShop.m_ShopMenuManager.SetCollider(false);
            }
            if (isOn)
            {
                _DataPageShop.m_ShopMenuManager.SetCollider(!IsPrevTween);
            }
        }

        /// <summary>
        /// Reads hm.dataPageShop on every access rather than caching it.
        /// </summary>
        public HomeManager.DataPageShop _DataPageShop
        {
            get
            {
                return hm.dataPageShop;
            }
        }
    }

    //ストーン購入ポップアップ
    private class PageShopDialog : Home.PageBase
    {
        /// <summary>
        /// Set by Open. Parent pages compare it with themselves in their own isOnTransitMode, so
        /// they stay visible under this dialog.
        /// </summary>
        public Home.PageBase parentPage;
        /// <summary>
        /// The mode Cancel returns when there is no back target, except for GemShop.
        /// </summary>
        public TransitMode okTransitMode;
        /// <summary>
        /// A negative value means "no back button". Open then hides the back button, and Cancel
        /// falls back to okTransitMode.
        /// </summary>
        public TransitMode backTransitMode;

        /// <summary>
        /// Clears the jewel bonus flag at construction, so the first GemShop cancel starts from the
        /// "not yet shown" state.
        /// </summary>
        public PageShopDialog(HomeManager hm, Transform root) : base(hm, root)
        {
            hm.shopDialogJewelBonusDialog.isOn = false;
        }

        public override bool isOnTransitMode(TransitMode transitMode)
        {
            return transitMode == TransitMode.ShopDialog;
        }

        /// <summary>
        /// Stores the targets and the parent, writes the three labels and places the buttons. It
        /// switches to ShopDialog last, so the page starts with its text and layout already set.
        /// </summary>
        public void Open(Home.PageBase parentPage, string title, string message, TransitMode okTransitMode,TransitMode backTransitMode,string okText)
        {
            this.parentPage = parentPage;
            this.okTransitMode = okTransitMode;
            this.backTransitMode = backTransitMode;

            hm.shopDialogTitleLabel.text = title;
            hm.shopDialogMssageLabel.text = message;
            hm.shopDialogOkLabel.text = okText;

            //バックボタンのあるなしで位置調整
            if(backTransitMode < 0)
            {
                // Without a back target, the back button is moved 2000 units to the left and the
                // OK button is centred. With one, the two sit 120 units either side of the centre.
                hm.shopDialogBackButton.transform.localPosition = new Vector3(-2000f, 0f, 0f);
                hm.shopDialogOkButton.transform.localPosition = new Vector3(0f, 0f, 0f);
            }
            else
            {
                hm.shopDialogBackButton.transform.localPosition = new Vector3(-120f, 0f, 0f);
                hm.shopDialogOkButton.transform.localPosition = new Vector3(120f, 0f, 0f);
            }
            
            

            // The dialog opens itself through TransitTo. Callers only need Open, not a separate
            // transition.
            hm.TransitTo(TransitMode.ShopDialog);
        }
        public void Open(Home.PageBase parentPage, string title, string message, TransitMode okTransitMode)
        {
            // (TransitMode)(-1) is the marker for "no back button", which both Open and Cancel
            // test with < 0.
            Open(parentPage, title, message, okTransitMode, ( TransitMode ) ( -1 ), go.homeStringList.GetString(HomeShopDialogEnum.Button_Default));
        }

        /// <summary>
        /// Returns the mode to move to when the dialog is dismissed and does not transit itself. If
        /// backTransitMode is 0 or more, that value is returned directly. Otherwise GemShop is
        /// handled specially and any other OK target is returned as it stands.
        /// </summary>
        public TransitMode Cancel()
        {
            if (backTransitMode < 0)
            {
                switch (okTransitMode)
                {
                    case TransitMode.GemShop:
                        // When a gem-shop dialog is closed while the jewel bonus is active, the
                        // first close opens the bonus-count choice and stays on ShopDialog. The
                        // second close clears the flag, resets the purchase state and returns to
                        // the shop.
                        if (go.IsJewelBonus)
                        {
                            if (!hm.shopDialogJewelBonusDialog.isOn)
                            {
                                hm.shopDialogJewelBonusDialog.isOn = true;
                                //ボーナスアイテム数選択ダイアログ
                                return TransitMode.ShopDialog;
                            }
                        }
                        
                        // This is reached on a first close with no jewel bonus, or on the second
                        // close after the bonus choice was shown. Only the latter resets the
                        // purchase state.
                        if (hm.shopDialogJewelBonusDialog.isOn)
                        {
                            hm.shopDialogJewelBonusDialog.isOn = false;
                            go.ResetPurchaseState();
                        }

                        return TransitMode.Shop;
                }
                // With no back target, the dialog closes to its OK target unless that target is
                // GemShop.
                return okTransitMode;
            }
            return backTransitMode;
        }



    }

    //年齢確認
    [System.Serializable]
    public class DataPageShopConfirmAge
    {
        public UILabel shopInputAgeLabel;
        /// <summary>
        /// Tweens for the birthday input window and the charge-consent window. OpenWindow turns
        /// exactly one of them on.
        /// </summary>
        public Tween shopInputTween;
        public Tween shopChargeConsentTween;
        /// <summary>
        /// Title and value labels for the age limit table. SetAgeLimit writes the same two texts
        /// into these and into the charge-consent copies below.
        /// </summary>
        public UILabel shopAgeLimitLineTitleLabel;
        public UILabel shopAgeLimitLineValueLabel;
        public UILabel shopCCAgeLimitLineTitleLabel;
        public UILabel shopCCAgeLimitLineValueLabel;
    }

    /// <summary>
    /// Age check page run before purchases. It either asks for a birthday or checks a stored one,
    /// then loads product ids or shows the charge-consent window. It also stays on while a
    /// GenericConfirmDialog it opened is shown.
    /// </summary>
    private class PageShopConfirmAge : Home.PageBase
    {
        /// <summary>
        /// Written by InputAgeChecker.Parse in Start or in OnPressInputAgeCheck. The confirm action
        /// reads it when it runs, not when the dialog is opened.
        /// </summary>
        private DateTime m_birthDay;
        public PageShopConfirmAge(HomeManager hm, Transform root) : base(hm, root) { }

        public override bool isOnTransitMode(TransitMode transitMode)
        {
            return transitMode == TransitMode.ShopConfirmAge
                || ( transitMode == TransitMode.GenericConfirmDialog && hm.pageGenericConfirmDialog.parentPage == this );
        }

        public override string GetMessage()
        {
            return string.Empty;
        }

        /// <summary>
        /// Turns all page tweens on, then branches on whether a second birthday has already been
        /// stored for the player.
        /// </summary>
        public override void Start()
        {
            base.Start();
            foreach (var tween in tweens)
            {
                tween.SetOn(true);
            }

            if (!GlobalObject.instance.playerInfo.isBirthDay2Check)
            {
                OpenWindow( true );
            }
            else
            {
                // If a birthday was already confirmed, the stored value is parsed and the input
                // window is skipped. The Parse result is ignored here.
                InputAgeChecker.Parse(GlobalObject.instance.playerInfo.birthDay2, out m_birthDay );
                OnFinishBirthCheck( m_birthDay );
            }
        }

        /// <summary>
        /// On the hide edge, it sets the first tween's callWhenTweenOut to CloseWindow rather than
        /// closing at once.
        /// </summary>
        public override void Update()
        {
            base.Update();
            if (isOnChanged)
            {
                if (!isOn)
                {
                    // The two windows are closed only once the first tween finishes fading out.
                    // This keeps them from vanishing before the page's own transition ends.
                    tweens[0].callWhenTweenOut = CloseWindow;
                }
            }
        }

        /// <summary>
        /// Shared end point for both the stored birthday and a freshly confirmed one.
        /// maxDeleteCount is passed as the second argument to isAgeCheck.
        /// </summary>
        public void OnFinishBirthCheck( DateTime birthDay )
        {
            // The age check uses the birthday moved forward one month. That matches the day-1
            // value saved by ConnectTypeSetBirthDay below. When the check passes, product ids are
            // requested. When it fails, the charge-consent window is shown.
            if ( InputAgeChecker.isAgeCheck( birthDay.AddMonths( 1 ), maxDeleteCount ) )
            {
                // On success, the page moves on by starting the product id request. The
                // ReadToBackPage flow data goes with it.
                hm.StartConnecting( new ConnectTypeGetProductIdsServer(), Home.DialogFlowData.ReadToBackPage );
            }
            else
            {
                OpenWindow( false );
            }
        }
  
        /// <summary>
        /// true shows the input window and hides the consent window. false does the reverse.
        /// </summary>
        private void OpenWindow(bool isInput)
        {
            hm.dataPageShopConfirmAge.shopInputTween.isOn = isInput;
            hm.dataPageShopConfirmAge.shopChargeConsentTween.isOn = ! isInput;
        }

        /// <summary>
        /// Hides both windows with SetOn(false). OpenWindow uses isOn instead.
        /// </summary>
        private void CloseWindow()
        {
            hm.dataPageShopConfirmAge.shopInputTween.SetOn( false );
            hm.dataPageShopConfirmAge.shopChargeConsentTween.SetOn( false );
        }

        /// <summary>
        /// Reads the typed birthday. Only a date that parses and also passes the age limit opens
        /// the confirmation. Anything else goes to the error page with a message that depends on
        /// whether the text parsed.
        /// </summary>
        public void OnPressInputAgeCheck()
        {
            string format = go.homeStringList.GetString(HomeShopConfirmAgeEnum.InputAgeChectFormat);
            string errorFormat = go.homeStringList.GetString(HomeShopConfirmAgeEnum.InputAgeErrorFormat);

            var isBitrhDay = InputAgeChecker.Parse( hm.dataPageShopConfirmAge.shopInputAgeLabel.text , out m_birthDay );
            // This runs even when Parse failed. The && below makes its result irrelevant in that
            // case.
            bool isAgeLimitCheck = InputAgeChecker.isAgeLimitCheck( m_birthDay );

            string title = string.Empty;
            string message = string.Empty;

            if ( isBitrhDay && isAgeLimitCheck )
            {
                title = go.homeStringList.GetString( HomeShopConfirmAgeEnum.CheckTitle );
                // The date is formatted with the ja-JP long date pattern, whatever the device
                // culture is.
                message = string.Format( format, m_birthDay.ToString( "D" , new System.Globalization.CultureInfo( "ja-JP" , false ) ) + "\n\n" );
                // The confirm dialog is given ShopConfirmAge and this page as parent, so
                // isOnTransitMode keeps this page on while the dialog is shown.
                var mode = TransitMode.ShopConfirmAge;
                Action action = null;
                action = () =>
                {
                    // The birthday sent to the server is truncated to the first of its month. For
                    // example, 15 March 2000 is sent as 20000301.
                    hm.StartConnecting( new ConnectTypeSetBirthDay( m_birthDay.AddDays( -( m_birthDay.Day - 1 ) ).ToString( "yyyyMMdd" ) ), Home.DialogFlowData.ReadToBackPage );
                };
                hm.pageGenericConfirmDialog.Open( this, action, mode, title, message, Color.white );
            }
            else
            {
                title = go.homeStringList.GetString( HomeShopConfirmAgeEnum.ErrorTitle );
                string errorMessage = string.Empty;
                int n = 0;
                // When the text parses as a date but fails the age limit, or is a plain integer,
                // it is reported as a bad birthday. Any other input is reported as not a number.
                if ( isBitrhDay ||
                     int.TryParse( hm.dataPageShopConfirmAge.shopInputAgeLabel.text , out n ) )
                {
                    errorMessage = go.homeStringList.GetString( HomeShopConfirmAgeEnum.ErrorMessageErrorBirthDay );
                }
                else
                {
                    errorMessage = go.homeStringList.GetString( HomeShopConfirmAgeEnum.ErrorMessageNonInt );
                }
                message = string.Format( errorFormat, errorMessage );
                // The error page is told to return to ShopConfirmAge, so dismissing it brings the
                // input back.
                hm.pageError.SetMessage( title, message, TransitMode.ShopConfirmAge );
                hm.TransitTo( TransitMode.Error );
            }
        }

        /// <summary>
        /// Builds two parallel multi-line texts with one line per limit entry. Each entry must have
        /// at least three elements. For example, {20, -1, -1} gives the lower-only line with 20 and
        /// the all-ages value. {10, 19, 5000} gives the between-ages line with 10 and 19 and the
        /// money line with 5000.
        /// </summary>
        public void SetAgeLimit( int[][] limits )
        {
            // Each entry holds {lower age, upper age, spending limit}, with -1 meaning unset. An
            // empty array leaves the labels unchanged.
            if ( limits.Length <= 0 ) return;
            string ageLimitLined = string.Empty;
            string limitLined = string.Empty;

            // Every entry adds exactly one "\n"-terminated line to each text, so line n of the
            // titles matches line n of the values.
            foreach ( int[] limit in limits )
            {
                bool isLower = limit[0] != -1;
                bool isUpper = limit[1] != -1;
                bool isLimit = limit[2] != -1;

                if ( isLower && isUpper )
                {
                    ageLimitLined += string.Format( go.homeStringList.GetString( HomeShopDialogEnum.ManagerDialog_BetweenAges ) , limit[0] , limit[1] );
                }
                else if ( isLower || isUpper )
                {
                    var pram = isUpper ? HomeShopDialogEnum.ManagerDialog_LessOrGreaterAge : HomeShopDialogEnum.ManagerDialog_LessOrGreaterAge_2;
                    string lineText = go.homeStringList.GetString( pram );
                    // An upper-only bound is shown as "under upper + 1". For example, {-1, 19, x}
                    // is shown as under 20.
                    ageLimitLined += string.Format( lineText , isUpper ? limit[1] + 1 : limit[0] );
                }
                else
                {
                    ageLimitLined += go.homeStringList.GetString( HomeShopDialogEnum.ManagerDialog_AllAge ) + " :";
                }
                ageLimitLined += "\n";

                // A missing spending limit reuses the all-ages string as its value text. This
                // keeps each value line paired with its age line.
                limitLined += isLimit
                    ? string.Format( go.homeStringList.GetString( HomeShopDialogEnum.ManagerDialog_LimitMoney ) , limit[2] )
                    : go.homeStringList.GetString( HomeShopDialogEnum.ManagerDialog_AllAge );
                limitLined += "\n";
            }

            // Both the input window and the consent window show the same table.
            hm.dataPageShopConfirmAge.shopAgeLimitLineTitleLabel.text = ageLimitLined;
            hm.dataPageShopConfirmAge.shopAgeLimitLineValueLabel.text = limitLined;
            hm.dataPageShopConfirmAge.shopCCAgeLimitLineTitleLabel.text = ageLimitLined;
            hm.dataPageShopConfirmAge.shopCCAgeLimitLineValueLabel.text = limitLined;
        }
    }

    //ジュエル
    private class PageGemShop : Home.PageBase
    {
        /// <summary>
        /// The prefix for the jewel icon sprite names. Start appends a number from ICON_START_INDEX
        /// to ICON_END_INDEX.
        /// </summary>
        private const string JEWEL_ICON_NAME = "JewelIcon_";
        private const int ICON_START_INDEX = 1;
        private const int ICON_END_INDEX = 6;
        /// <summary>
        /// The buttons are built once in the constructor, from the gem list as it stood then, and
        /// are reused on every visit.
        /// </summary>
        List<GemButton> gemButtons = new List<GemButton>();
        public PageGemShop(HomeManager hm, Transform root) : base(hm, root)
        {
            for (int i = 0; i < go.shopData.gems.Count; i++)
            {
                gemButtons.Add(CreateGemButton(i, go.shopData.gems[i]));
            }
        }

        /// <summary>
        /// Creates one button for gem i under hm.shopScroll. For i = 2, the button sits at y = -230
        /// and its tween waits 0.2 s.
        /// </summary>
        GemButton CreateGemButton(int i, GemInfo gemInfo)
        {
            // Each gem button is placed 110 units below the previous one, starting at -10. Its
            // tween is delayed 0.1 s per index so the buttons appear one after another.
            GemButton gemButton = hm.buyGemButtonPrefab.Instantiate<GemButton>(hm.shopScroll, new Vector3(0f, -10 - (110 * i), 0f));
            gemButton.target = hm.gameObject;
            gemButton.tween.delay = i * 0.1f;
            gemButton.gemInfo = gemInfo;
            return gemButton;
        }

        /// <summary>
        /// It also claims GemBonusDialog, so the gem list stays shown under the bonus dialog that
        /// OpenJewelBonus opens.
        /// </summary>
        public override bool isOnTransitMode(TransitMode transitMode)
        {
            return transitMode == TransitMode.GemShop || transitMode == TransitMode.GemBonusDialog;
        }

        public override string GetMessage()
        {
            return go.homeStringList.GetString(HomeGemShopEnum.Buy_Android);
        }

        public override void Start()
        {
            // For example, a button with tableIndex 0 gets JewelIcon_1, and one with tableIndex 7
            // gets JewelIcon_6.
            base.Start();
            // The buttons are sorted by ascending price each time the page starts. This reorders
            // the list only, and the positions set at creation are unchanged.
            gemButtons.Sort((x, y) => x.gemInfo.price - y.gemInfo.price );
            for (int i = 0;  i < gemButtons.Count; i++)
            {
                // The icon index is tableIndex + 1, capped at 6, so every tableIndex from 5 upward
                // shares the last icon.
                gemButtons[i].jewelIcon.spriteName =
                    JEWEL_ICON_NAME + Mathf.Min( ICON_START_INDEX + gemButtons[i].tableIndex , ICON_END_INDEX ).ToString();
            }
        }

        /// <summary>
        /// On a show or hide edge, every button's tween follows isOn. Then, on every frame, the
        /// scroll container is kept active only while some button tween is alive.
        /// </summary>
        public override void Update()
        {
            base.Update();

            if (isOnChanged)
            {
                for (int i = 0; i < gemButtons.Count; i++)
                {
                    gemButtons[i].tween.isOn = isOn;
                    // Every show or hide re-enables purchasing on all buttons and clears the
                    // global purchase event.
                    gemButtons[i].setPurchaseStatus( true );
                }
                HomeManager.PurchaseEvent(false);
            }

            bool isTweenAlive = false;
            for (int i = 0; i < gemButtons.Count; i++)
            {
                if (gemButtons[i].tween.isAlive)
                {
                    isTweenAlive = true;
                    break;
                }
            }
            // The scroll container stays active while any button tween is still running, so the
            // fade-out can finish before it is hidden.
            SetActive(hm.shopScroll.parent.gameObject, isTweenAlive);
        }

        /// <summary>
        /// Passes this page as the parent, so the bonus dialog is tied to the gem shop.
        /// </summary>
        public void OpenJewelBonus()
        {
            hm.pageGemBonusDialog.Open(this); 
        }
    }

    //ジュエルボーナスポップアップ
    [System.Serializable]
    public class DataGemBonusDialog
    {
        /// <summary>
        /// Serialized holder for the jewel bonus dialog that PageGemBonusDialog fills and opens.
        /// </summary>
        public JewelBonusDialog jewelBonusDialog;
    }

    /// <summary>
    /// Popup page for choosing jewel bonus items. Open records the parent and transits, and Start
    /// fills and opens the dialog.
    /// </summary>
    public class PageGemBonusDialog : Home.PageBase
    {
        public Home.PageBase parentPage;
        /// <summary>
        /// Must be set before Start, because Start passes it to SettingIcons as it is.
        /// </summary>
        public JewelBonusSetData itemData;

        public PageGemBonusDialog(HomeManager hm, Transform root) : base(hm, root) { }
        public override bool isOnTransitMode(TransitMode transitMode)
        {
            return transitMode == TransitMode.GemBonusDialog;
        }

        /// <summary>
        /// Records the parent and then switches to GemBonusDialog. Start runs after that, with
        /// parentPage already set.
        /// </summary>
        public void Open(Home.PageBase parent)
        {
            parentPage = parent;
            hm.TransitTo(TransitMode.GemBonusDialog);
        }

        /// <summary>
        /// Fills the icons from itemData before opening the dialog, with hm.gameObject and null as
        /// the Open arguments.
        /// </summary>
        public override void Start()
        {
            base.Start();
            hm.dataGemBonusDialog.jewelBonusDialog.SettingIcons(itemData);
            hm.dataGemBonusDialog.jewelBonusDialog.Open(hm.gameObject, null);
        }

        public override void Update()
        {
            base.Update();
            

        }
    }

    //スタミナ不足確認ダイアログ
    [System.Serializable]
    public class DataPageStaminaShop
    {
        /// <summary>
        /// The navigator is told whenever the stamina page is shown or hidden. The label holds the
        /// prompt text.
        /// </summary>
        public HomeNavigator m_Navigator;
        public UILabel staminaShopMessageLabel;
    }
    /// <summary>
    /// Stamina shortage prompt. It remembers where it came from in backTransit and stays on while
    /// its own ShopDialog or GenericConfirmDialog child is shown.
    /// </summary>
    private class PageStaminaShop : Home.PageBase
    {
        /// <summary>
        /// The page to go back to, set by SaveToBack from hm.previousTransitMode.
        /// </summary>
        public TransitMode backTransit;
        public PageStaminaShop(HomeManager hm, Transform root) : base(hm, root) { }

        /// <summary>
        /// Claims the child dialog modes only when this page is the child's recorded parent.
        /// Another page's ShopDialog does not keep this one on.
        /// </summary>
        public override bool isOnTransitMode(TransitMode transitMode)
        {
            return transitMode == TransitMode.StaminaShop
                || (transitMode == TransitMode.ShopDialog && hm.pageShopDialog.parentPage == this)
                || (transitMode == TransitMode.GenericConfirmDialog && hm.pageGenericConfirmDialog.parentPage == this);
        }

        public override string GetMessage()
        {
            return go.homeStringList.GetString(HomeStaminaShopEnum.Telop);
        }

        public override void Start()
        {
            // SaveToBack runs before base.Start. Re-entering from a child ShopDialog or confirm
            // dialog keeps the earlier back target instead of overwriting it.
            SaveToBack();
            base.Start();
            // The prompt is written only on direct entry. The format call gets no arguments, so
            // the string must contain no placeholders.
            if (go.transitMode == TransitMode.StaminaShop)
            {
                _DataPageStaminaShop.staminaShopMessageLabel.text
                    = string.Format(go.homeStringList.GetString(HomeStaminaShopEnum.Dialog));
            }
        }

        /// <summary>
        /// Does nothing when the current mode is a child dialog. Otherwise it picks the back target
        /// from the previous mode. For example, Dungeon gives Dungeon, HunterMissionSelect gives
        /// HunterMissionSelect, and Shop or anything unlisted gives Shop.
        /// </summary>
        public void SaveToBack()
        {
            switch (go.transitMode)
            {
                case TransitMode.ShopDialog:
                case TransitMode.GenericConfirmDialog:
                    return;
                default:
                    switch (hm.previousTransitMode)
                    {
                        case TransitMode.Dungeon:
                            backTransit = TransitMode.Dungeon;
                            break;
                        case TransitMode.HunterMissionSelect:
                            backTransit = TransitMode.HunterMissionSelect;
                            break;
                        // When coming back from a child dialog, the existing backTransit is kept.
                        // Any unlisted origin falls back to the shop.
                        case TransitMode.ShopDialog:
                        case TransitMode.GenericConfirmDialog:
                            break;
                        case TransitMode.Shop:
                        default:
                            backTransit = TransitMode.Shop;
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Forwards only show and hide changes to the navigator, not every frame.
        /// </summary>
        public override void Update()
        {
            base.Update();
            if (!isOnChanged)
            {
                return;
            }

            _DataPageStaminaShop.m_Navigator.OnChangeDisplay(isOn);
        }

        /// <summary>
        /// Reads hm.dataStaminaShop on each access.
        /// </summary>
        public HomeManager.DataPageStaminaShop _DataPageStaminaShop
        {
            get
            {
                return hm.dataStaminaShop;
            }
        }
    }

    //ユニット保存数追加確認ダイアログ
    [System.Serializable]
    public class DataPageUnitSlotShop
    {
        /// <summary>
        /// Navigator and prompt label for the unit slot purchase page.
        /// </summary>
        public HomeNavigator m_Navigator;
        public UILabel unitSlotShopMessageLabel;
    }
    /// <summary>
    /// Prompt for buying more unit slots. It claims its child ShopDialog and GenericConfirmDialog
    /// the same way the stamina page does, but keeps no back target.
    /// </summary>
    private class PageUnitSlotShop : Home.PageBase
    {
        /// <summary>
        /// This is the number of slots one purchase adds, shown as the first format argument with
        /// the current and maximum counts.
        /// </summary>
        public int slotCount = 5;
        public PageUnitSlotShop(HomeManager hm, Transform root) : base(hm, root) { }

        public override bool isOnTransitMode(TransitMode transitMode)
        {
            return transitMode == TransitMode.UnitSlotShop
                || (transitMode == TransitMode.ShopDialog && hm.pageShopDialog.parentPage == this)
                 || ( transitMode == TransitMode.GenericConfirmDialog && hm.pageGenericConfirmDialog.parentPage == this );
        }

        public override string GetMessage()
        {
            return go.homeStringList.GetString(HomeUnitSlotShopEnum.Telop);
        }

        /// <summary>
        /// Runs base.Start first, then rebuilds the text only when the current mode is UnitSlotShop
        /// itself.
        /// </summary>
        public override void Start()
        {
            base.Start();
            // The message is rebuilt only on direct entry. Coming back from a child dialog keeps
            // the text already shown.
            if (go.transitMode == TransitMode.UnitSlotShop)
            {
                // The arguments are {0} = slotCount, {1} = the current unit slot count and {2} =
                // the maximum from player params. With the default 5, current 100 and maximum 300,
                // the values 5, 100 and 300 are filled in.
                _DataPageUnitSlotShop.unitSlotShopMessageLabel.text
                    = string.Format(go.homeStringList.GetString(HomeUnitSlotShopEnum.Dialog), slotCount, go.playerInfo.memberSlotCount, go.playerParamInfo.maxMemberSlot);
            }
        }

        /// <summary>
        /// Sends only visibility changes to the navigator.
        /// </summary>
        public override void Update()
        {
            base.Update();
            if (!isOnChanged)
            {
                return;
            }

            _DataPageUnitSlotShop.m_Navigator.OnChangeDisplay(isOn);
        }

        /// <summary>
        /// Reads hm.dataUnitSlotShop on each access.
        /// </summary>
        public HomeManager.DataPageUnitSlotShop _DataPageUnitSlotShop
        {
            get
            {
                return hm.dataUnitSlotShop;
            }
        }
    }

    //フレンド保存数追加確認ダイアログ
    [System.Serializable]
    public class DataPageFriendSlotShop
    {
        /// <summary>
        /// Navigator and prompt label for the friend slot purchase page.
        /// </summary>
        public HomeNavigator m_Navigator;
        public UILabel friendSlotShopMessageLabel;
    }
    /// <summary>
    /// Friend slot purchase prompt. It follows the same pattern as the unit slot page, using the
    /// friend slot counts.
    /// </summary>
    private class PageFriendSlotShop : Home.PageBase
    {
        /// <summary>
        /// Shown as {0} in the prompt, next to the current friend slot count and the maximum.
        /// </summary>
        public int slotCount = 5;
        public PageFriendSlotShop(HomeManager hm, Transform root) : base(hm, root) { }

        public override bool isOnTransitMode(TransitMode transitMode)
        {
            return transitMode == TransitMode.FriendSlotShop
                || (transitMode == TransitMode.ShopDialog && hm.pageShopDialog.parentPage == this)
                 || ( transitMode == TransitMode.GenericConfirmDialog && hm.pageGenericConfirmDialog.parentPage == this );
        }

        public override string GetMessage()
        {
            return go.homeStringList.GetString(HomeFriendSlotShopEnum.Telop);
        }

        /// <summary>
        /// The text is rebuilt only on direct entry to FriendSlotShop. A return from a child dialog
        /// leaves it unchanged.
        /// </summary>
        public override void Start()
        {
            base.Start();
            if (go.transitMode == TransitMode.FriendSlotShop)
            {
                _DataPageFriendSlotShop.friendSlotShopMessageLabel.text
                    =string.Format( go.homeStringList.GetString(HomeFriendSlotShopEnum.Dialog), slotCount , go.playerInfo.friendSlotCount , go.playerParamInfo.maxFriendSlot );
            }
        }

        /// <summary>
        /// Sends only visibility changes to the navigator.
        /// </summary>
        public override void Update()
        {
            base.Update();
            if (!isOnChanged)
            {
                return;
            }

            _DataPageFriendSlotShop.m_Navigator.OnChangeDisplay(isOn);
        }

        /// <summary>
        /// Reads hm.dataFriendSlotShop on each access.
        /// </summary>
        public HomeManager.DataPageFriendSlotShop _DataPageFriendSlotShop
        {
            get
            {
                return hm.dataFriendSlotShop;
            }
        }
    }

    //サポート申請保存数追加確認ダイアログ
    [System.Serializable]
    public class DataPageAuraBookSlotShop
    {
        /// <summary>
        /// Navigator and prompt label for the aura book slot purchase page.
        /// </summary>
        public HomeNavigator m_Navigator;
        public UILabel auraBookSlotShopMessageLabel;
    }
    /// <summary>
    /// Aura book slot purchase prompt, using the same pattern as the other slot pages.
    /// </summary>
    private class PageAuraBookSlotShop : Home.PageBase
    {
        /// <summary>
        /// Shown as {0} in the prompt, with the current and maximum aura book counts as {1} and
        /// {2}.
        /// </summary>
        public int slotCount = 5;
        public PageAuraBookSlotShop(HomeManager hm, Transform root) : base(hm, root) { }

        public override bool isOnTransitMode(TransitMode transitMode)
        {
            return transitMode == TransitMode.AuraBookSlotShop
                || (transitMode == TransitMode.ShopDialog && hm.pageShopDialog.parentPage == this)
                 || ( transitMode == TransitMode.GenericConfirmDialog && hm.pageGenericConfirmDialog.parentPage == this );
        }

        public override string GetMessage()
        {
            return go.homeStringList.GetString(HomeAuraBookSlotShopEnum.Telop);
        }

        /// <summary>
        /// Fills the prompt only when the current mode is AuraBookSlotShop itself.
        /// </summary>
        public override void Start()
        {
            base.Start();
            if (go.transitMode == TransitMode.AuraBookSlotShop)
            {
                _DataPageAuraBookSlotShop.auraBookSlotShopMessageLabel.text
                    = string.Format(go.homeStringList.GetString(HomeAuraBookSlotShopEnum.Dialog), slotCount, go.playerInfo.auraBookSlotCount, go.playerParamInfo.maxAuraBookCount);
            }
        }

        /// <summary>
        /// Sends only visibility changes to the navigator.
        /// </summary>
        public override void Update()
        {
            base.Update();
            if (!isOnChanged)
            {
                return;
            }

            _DataPageAuraBookSlotShop.m_Navigator.OnChangeDisplay(isOn);
        }

        /// <summary>
        /// Reads hm.dataAuraBookSlotShop on each access.
        /// </summary>
        public HomeManager.DataPageAuraBookSlotShop _DataPageAuraBookSlotShop
        {
            get
            {
                return hm.dataAuraBookSlotShop;
            }
        }
    }
    
    //アリーナチケット不足確認ダイアログ
    [System.Serializable]
    public class DataPageArenaTicketShop
    {
        /// <summary>
        /// Navigator and prompt label for the arena ticket shortage page.
        /// </summary>
        public HomeNavigator m_Navigator;
        public UILabel arenaTicketShopMessageLabel;
    }
    /// <summary>
    /// Arena ticket shortage prompt. Like the stamina page, it records a back target in SaveToBack
    /// before base.Start.
    /// </summary>
    private class PageArenaTicketShop : Home.PageBase
    {
        /// <summary>
        /// Either ArenaTop or Shop once SaveToBack has run for a direct entry.
        /// </summary>
        public TransitMode backTransit;
        public PageArenaTicketShop(HomeManager hm, Transform root) : base(hm, root) { }

        public override bool isOnTransitMode(TransitMode transitMode)
        {
            return transitMode == TransitMode.ArenaTicketShop
                || (transitMode == TransitMode.ShopDialog && hm.pageShopDialog.parentPage == this)
                || (transitMode == TransitMode.GenericConfirmDialog && hm.pageGenericConfirmDialog.parentPage == this);
        }

        public override string GetMessage()
        {
            return go.homeStringList.GetString(HomeArenaTicketShopEnum.Telop);
        }

        public override void Start()
        {
            // Must run before base.Start, while go.transitMode still tells a direct entry apart
            // from a return from a child dialog.
            SaveToBack();
            base.Start();
            // The format call gets no arguments, so the prompt string must contain no
            // placeholders.
            if (go.transitMode == TransitMode.ArenaTicketShop)
            {
                _DataPageArenaTicketShop.arenaTicketShopMessageLabel.text
                    = string.Format(go.homeStringList.GetString(HomeArenaTicketShopEnum.Dialog));
            }
        }

        /// <summary>
        /// Skipped while a child dialog is current. Otherwise ArenaTop is kept as the back target
        /// and every other origin maps to Shop.
        /// </summary>
        public void SaveToBack()
        {
            switch (go.transitMode)
            {
                case TransitMode.ShopDialog:
                case TransitMode.GenericConfirmDialog:
                    return;
                default:
                    switch (hm.previousTransitMode)
                    {
                        case TransitMode.ArenaTop:
                            backTransit = TransitMode.ArenaTop;
                            break;
                        // When coming back from a child dialog, the existing backTransit is kept.
                        // Any origin other than the arena top returns to the shop.
                        case TransitMode.ShopDialog:
                        case TransitMode.GenericConfirmDialog:
                            break;
                        case TransitMode.Shop:
                        default:
                            backTransit = TransitMode.Shop;
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Sends only visibility changes to the navigator.
        /// </summary>
        public override void Update()
        {
            base.Update();
            if (!isOnChanged)
            {
                return;
            }

            _DataPageArenaTicketShop.m_Navigator.OnChangeDisplay(isOn);
        }

        /// <summary>
        /// Reads hm.dataArenaTicketShop on each access.
        /// </summary>
        public HomeManager.DataPageArenaTicketShop _DataPageArenaTicketShop
        {
            get
            {
                return hm.dataArenaTicketShop;
            }
        }
    }

    //ビスケットストーン
    [System.Serializable]
    public class DataPageBiscuitGemShop
    {
        /// <summary>
        /// Serialized scene references for the biscuit stone shop: the header, plate prefab,
        /// selected plate, trade-count panel and confirm popup.
        /// </summary>
        public BiscuitGemShopHeadPanel headPanel;
        public GameObject gemShopPlatePrefab;
        public BiscuitGemShopPlate selectedItem;
        public BiscuitGemShopTradeSetPanel setNumPanel;
        public UIPanel confirmPanel;
        public Tween confirmTween;
        public BiscuitDeckIcon confirmIcon;
        public UILabel filterLabel;
        /// <summary>
        /// Created with the holder, so the controller exists without needing scene setup.
        /// </summary>
        public DataBiscuitGemController controller = new DataBiscuitGemController();
    }

    //ビスケットストーンショップ
    private partial class PageBiscuitGemShop : Home.PageBase
    {
        /// <summary>
        /// Holds the single scroll panel added in the constructor.
        /// </summary>
        public List<ScrollPanel> scrollPanels;
        public BiscuitGemShopPlate[] gemShopPlate;
        public TransitMode currentMode;
        public Filter.BiscuitGemFilter currentFilter;

        Dictionary<int, int> tradeNumList = new Dictionary<int, int>();
        private int maxTradeNum = 1;

        /// <summary>
        /// Wraps hm.biscuitGemShopScrollPanel in a one-element list and creates the page's scroll
        /// view from it, with the scroll bar moved and shortened by fixed offsets.
        /// </summary>
        public PageBiscuitGemShop(HomeManager hm, Transform root) : base(hm, root)
        {
            var scrollPanel = hm.biscuitGemShopScrollPanel;
            scrollPanels = new List<ScrollPanel>();
            scrollPanels.Add(scrollPanel);
            scrollView = scrollPanel.CreateScrollView();
            scrollView.barOffset = -125;
            scrollView.barHeightOffset = -80;
            // The list scrolls in a loop. These offsets and sizes are fixed layout values for this
            // scroll panel.
            scrollView.isLoop = true;
            scrollView.loopHeight = 200;
            scrollView.loopTop = 80;
        }
    }
}
