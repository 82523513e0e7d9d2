/*
 * Runs the in-battle dialog flow of Manager: continue or give up after a loss, the no-gem and
 * shop-result screens, age checks before buying, the pause menu, and moving on after a map or
 * stage is cleared. Most button handlers pass two gates before acting. IsEnableOnDialog rejects
 * input while connecting or when the button's nearest Tween is off, and isDialogClick stops a
 * second press once a handler has set it. Dialogs switch by turning the leaving Tween's isOn off
 * with an outType and the entering one's on with a type. Server work goes through connectManager:
 * a create-token request when go.retryToken is empty, otherwise the continue, give-up or clear
 * request itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;
using System.Globalization;
using static AppNet;

public partial class Manager : MonoBehaviour
{
    /// <summary>
    /// Puts a lost battle back into a playable state after a continue. It charges a gem, can remove
    /// target attackers, and refills base, VIP and defender HP. It sends front defenders back to
    /// their deploy floors, clears transient effects, then enters Game or Deploy.
    /// </summary>
    private void ContinueGame()
    {
        // The clamp runs after the decrement, so a count that was already 0 goes to -1 and is
        // saved as 0.
        --go.playerInfo.gem;
        if (go.playerInfo.gem < 0) { go.playerInfo.gem = 0; }
        go.playerInfo.Save();

        continueConfirmDialog.isOn = false;
        continueConfirmDialog.outType = Tween.Type.Right;
        isApplyAutoSkill = false;
        playFrame = 0;
        // Attackers are gathered in a second list and removed after the loop, because removing
        // from attackers inside its own foreach would throw. Bosses and attackers whose isTarget
        // is false stay.
        if(isDeleteAllAttackerAtContinue){
            var willRemoveAttackerList = new List<Attacker>();
            foreach (var attacker in attackers)
            {//ボス以外は一度全て消す.
                if (attacker.isBoss || ! attacker.isTarget) continue;
                attacker.hp = 0;
                attacker.Destroy();
                willRemoveAttackerList.Add(attacker);
            }
            foreach (var attacker in willRemoveAttackerList)
            {//リストから取り除く.
                attackers.Remove(attacker);
            }
        }
        // Only attackers still in the list and alive get ResetNavigation(null); the ones wiped
        // above were already removed.
        foreach (var attacker in attackers)
        {
            if (attacker.isAlive)
            {
                attacker.ResetNavigation(null);
            }
        }
        hp = maxHp;
        // On VIP maps the vip object's HP and stun gauge are refilled too. The VIP defender in the
        // loop below gets the same values separately.
        if (map.marutai == MapInfo.Marutai.Vip)
        {
            vip.hp = vip.maxHp;
            vip.stunHp = vip.unit.stunHp;
        }
        foreach (var defender in defenders)
        {
            // Every defender, VIP or not, loses its explosion, accumulated damage and shake before
            // its own restore branch runs.
            defender.ClearExplosion();
            defender.damageAmount = 0;
            defender.ClearShake();
            if (! defender.isVip)
            {//VIP以外.
                defender.hp = defender.maxHp;
                defender.subHp = 0;
                defender.stunHp = defender.unit.stunHp;
                if (defender.deckIcon && defender.deckIcon.isFront)
                {
                    defender.AttackFrameRatio = 1;
                }
                // The slot index is clamped to 0..5 because it later indexes map.deployFloors in
                // ResetDefenderPositionToDeploy; slot 7 becomes floor 5 and slot -1 becomes floor
                // 0.
                defender.deployFloorIndex = Mathf.Clamp(defender.deckIcon.slotIndex, 0, 5);
                if (defender.isAlive)
                {
                    // Only effects that are not auto skills and whose IsLoss() is false are kept.
                    // Auto-skill effects are always dropped, and isApplyAutoSkill was already
                    // cleared at the top.
                    var effects = new List<SkillEffect>();
                    foreach (var effect in defender.skillEffects)
                    {
                        if (effect.isAutoSkill) continue;
                        if (! effect.IsLoss())
                        {
                            effects.Add(effect);
                        }
                    }
                    defender.skillEffects = effects;
                }
                // Non-front defenders come back unchanged from this call, since
                // ResetDefenderPositionToDeploy returns early for them.
                ResetDefenderPositionToDeploy(defender);
            }
            else
            {//VIP.
                // The VIP defender is restored only on VIP maps. It goes back to
                // map.GetVipPosition(), idle, facing down, with no target.
                if (map.marutai == MapInfo.Marutai.Vip)
                {
                    defender.hp = defender.maxHp;
                    defender.subHp = 0;
                    defender.stunHp = defender.unit.stunHp;
                    defender.isOnMap = true;
                    defender.isVisible = true;
                    defender.ChangePhase(Chara.Phase.Idle);
                    defender.mapPosition = Map.ToPosition(map.GetVipPosition());
                    defender.dir = Dir16.Down;
                    defender.actionStat = Defender.ActionStat.Stop;
                    defender.actionFrame = 0;
                    defender.targetChara = null;
                    defender.AttackFrameRatio = 1;

                    if (defender.isAlive)
                    {
                        var effects = new List<SkillEffect>();
                        foreach (var effect in defender.skillEffects)
                        {
                            if (effect.isAutoSkill) continue;
                            if (! effect.IsLoss())
                            {
                                effects.Add(effect);
                            }
                        }
                        defender.skillEffects = effects;
                    }
                }
            }
        }
        if(IsSummonFriend){
            MaxSummonFriendPoint();
        }
        quakePower = 0;
        ClearEffectsContinue();
        ClearRiseLabels();
        // If every attacker is already destroyed, for example after the wipe above, play resumes
        // in Game. Otherwise it goes through Deploy, and PlayRestoreMember runs when
        // isChangeSubDeck is set.
        if (CheckAllAttackerDestroy())
        {
            ChangePhase(Manager.Phase.Game);
        }else{ 
            ChangePhase(Manager.Phase.Deploy);
            if( isChangeSubDeck){
                PlayRestoreMember();
            }
        }

        // After SetDefenderAssist, non-VIP HP is set to maxHp a second time, so it follows
        // whatever maxHp is once that call returns.
        SetDefenderAssist();

        foreach (var defender in defenders)
        {
            if (defender.isVip) continue;

            defender.hp = defender.maxHp;
        }

        // needRiseSkill is cleared for every defender, VIP included.
        foreach (var defender in defenders)
            defender.needRiseSkill = false;
    }

    public bool IsDialogClick
    {
        get { return isDialogClick; }
        set {isDialogClick = value; }
    }

    /// <summary>
    /// Puts a front-row defender back on the floor chosen by deployFloorIndex: on the map, visible,
    /// idle, facing down, stopped, with no target and exitFrame 0.
    /// </summary>
    private void ResetDefenderPositionToDeploy(Defender defender)
    {
        if (! defender.deckIcon.isFront) return;
        defender.isOnMap = true;
        defender.isVisible = true;
        defender.ChangePhase(Chara.Phase.Idle);
        defender.mapPosition = Map.ToPosition(map.deployFloors[defender.deployFloorIndex]);

        defender.exitFrame = 0;
        defender.dir = Dir16.Down;
        defender.actionStat = Defender.ActionStat.Stop;
        defender.actionFrame = 0;
        defender.targetChara = null;
    }

    /// <summary>
    /// Unlike ResetDefenderPositionToDeploy, this keeps the current mapPosition and dir and sets
    /// enterFrame to EffectCutInFrame.
    /// </summary>
    private void ResetDefenderPositionToCurrent(Defender defender)
    {
        if (! defender.deckIcon.isFront) return;
        defender.isOnMap = true;
        defender.isVisible = true;
        defender.enterFrame = EffectCutInFrame;
        defender.exitFrame = 0;
        defender.ChangePhase(Chara.Phase.Idle);
        defender.actionStat = Defender.ActionStat.Stop;
        defender.actionFrame = 0;
        defender.targetChara = null;
    }

    /// <summary>
    /// With exactly 0 gems the continue dialog gives way to noGemDialog; otherwise it gives way to
    /// continueConfirmDialog. Both leave to the left and enter from the right.
    /// </summary>
    void OnPressContinueYes(GameObject obj)
    {
        if (! IsEnableOnDialog(obj))
            return;

        if ( IsDialogClick ) return ;

        if(go.playerInfo.gem == 0){
            continueDialog.isOn = false;
            continueDialog.outType = Tween.Type.Left;

            noGemDialog.isOn = true;
            noGemDialog.type = Tween.Type.Right;

            go.PlaySe("button_select");
            IsDialogClick = true;

        }else{
            continueDialog.isOn = false;
            continueDialog.outType = Tween.Type.Left;
            continueConfirmDialog.isOn = true;
            continueConfirmDialog.type = Tween.Type.Right;

            go.PlaySe("button_select");
            IsDialogClick = true;
        }

    }

    /// <summary>
    /// Declining to continue slides the continue dialog left and brings in the give-up dialog from
    /// the right.
    /// </summary>
    void OnPressContinueNo(GameObject obj)
    {
        if (! IsEnableOnDialog(obj))
            return;

       if(isDialogClick) return;

        continueDialog.isOn = false;
        continueDialog.outType = Tween.Type.Left;
        giveUpDialog.isOn = true;
        giveUpDialog.type = Tween.Type.Right;

        go.PlaySe("button_select");
        IsDialogClick = true;
    }
    /// <summary>
    /// Starts the continue request and leaves the dialogs as they are. Without a retry token it
    /// creates one first, with argument 1, where the give-up path uses 2 and the clear path 3.
    /// Treasure hunter mode uses its own request types.
    /// </summary>
    void OnPressContinueConfirmYes(GameObject obj)
    {
        if(! IsEnableOnDialog(obj))
            return;
        
        if(isDialogClick) return;

        if(isTreasureHunter){
            if(string.IsNullOrEmpty(go.retryToken)){
                connectManager.Start(new ConnectTypeTreasureHunterCreateToken(1));
            }else{
                connectManager.Start(new ConnectTypeTreasureHunterContinue());
            }
        }else{
            if(string.IsNullOrEmpty(go.retryToken)){
                connectManager.Start(new ConnectTypeCreateToken(1));
            }else{
                connectManager.Start(new ConnectTypeContinue());
            }
        }

        go.PlaySe("button_select");
        IsDialogClick = true;
    }
    /// <summary>
    /// Backing out of the confirm dialog reverses the transition made in OnPressContinueYes.
    /// </summary>
    void OnPressContinueConfirmNo(GameObject obj)
    {
        if(! IsEnableOnDialog(obj))
            return;
        
        if(isDialogClick) return;

        continueConfirmDialog.isOn = false;
        continueConfirmDialog.outType = Tween.Type.Right;
        continueDialog.isOn = true;
        continueDialog.type = Tween.Type.Left;

        go.PlaySe("button_select");
        IsDialogClick = true;
    }
    void OnPressNoGemYes(GameObject obj)
    {
        if(! IsEnableOnDialog(obj))
            return;
        
        if(isDialogClick) return;
        // noGemDialog is handed to the birthday check request rather than closed here.
        connectManager.Start(new ConnectTypeBirthDayCheck(noGemDialog));
        go.PlaySe("button_select");
        IsDialogClick = true;
    }
    void OnPressNoGemNo(GameObject obj)
    {
        if(! IsEnableOnDialog(obj))
            return;
        
        if(isDialogClick) return;

        // Returns from the no-gem screen to the continue dialog and plays the back sound instead
        // of the select sound.
        noGemDialog.isOn = false;
        noGemDialog.outType = Tween.Type.Right;
        continueDialog.isOn = true;
        continueDialog.type = Tween.Type.Left;

        go.PlaySe("button_back");
        IsDialogClick = true;
    }
    /// <summary>
    /// A restored purchase shows the same bought-jewel result as a normal gem purchase.
    /// </summary>
    public void restoreSuccess(GemInfo gemInfo)
    {
        OnClickGemButton(gemInfo);
    }
    /// <summary>
    /// Swaps the shop for the result dialog. The quantity goes through ToBigNumber into the
    /// bought-jewel message, and isEvent is cleared.
    /// </summary>
    private void OnClickGemButton(GemInfo gemInfo)
    {
        if (isDialogClick)
            return;

        shopDialog.isOn = false;
        shopDialog.outType = Tween.Type.Left;

        shopResultDialog.isOn = true;
        shopResultDialog.type = Tween.Type.Right;
        shopResultDialogLabel.text = string.Format(go.homeStringList.GetString(HomeGenericDialogEnum.ManagerDialog_BoughtJewel),gemInfo.quantity.ToString().ToBigNumber());

        isEvent = false;
        IsDialogClick = true;
    }
    /// <summary>
    /// Same transition as OnClickGemButton, but it formats the restore message with the raw jewel
    /// count.
    /// </summary>
    public void openPurchaseResult(int _jewel)
    {
        if (isDialogClick)
            return;

        shopDialog.isOn = false;
        shopDialog.outType = Tween.Type.Left;

        shopResultDialog.isOn = true;
        shopResultDialog.type = Tween.Type.Right;
        shopResultDialogLabel.text = string.Format(go.homeStringList.GetString(HomeShopDialogEnum.Mes_Restore_Jewel), _jewel);

        isEvent = false;
        IsDialogClick = true;
    }
    /// <summary>
    /// ジェムコインダイアログの戻るボタンが押されたとき
    /// </summary>
    /// <param name="obj"></param>
    void OnPressShopBack(GameObject obj)
    {
        // Besides the usual gates, leaving the shop is blocked while purchasing is paused, while a
        // popup from dialogInstance is showing, or while the jewel bonus window tween is alive.
        if (!IsEnableOnDialog(obj))
            return;

        if (isDialogClick)
            return;

        if (PurchaseManager.instance != null && PurchaseManager.instance.isPause)
        {
            // ジェムコイン購入操作のブロック
            return;
        }
        // ポップアップ表示中かどうか
        if (dialogInstance != null && dialogInstance.tween.isOn)
        {
            return;
        }
        // アニメ中はデータ受信待機状態
        if (shopJewelBonusDialog.MyWindowTween.isAlive)
        {
            return;
        }

        // The shop leaves to the right and noGemDialog comes back from the left, the reverse of
        // the usual direction.
        shopDialog.isOn = false;
        shopDialog.outType = Tween.Type.Right;
        noGemDialog.isOn = true;
        noGemDialog.type = Tween.Type.Left;

        IsDialogClick = true;
    }

    void OnPressShopResultYes() // ジェムコイン購入結果表示のOK（左上)ボタンがおされたとき
    {
        // Ignored when the result dialog is off or still tweening, or while the bonus dialog is
        // animating.
        if (!shopResultDialog.isOn || shopResultDialog.IsActive)
        {   // ショップ表示の無い、もしくは切り替え中は無視する
            return;
        }
        if (jewelBonusDialog.isAlive)
        {   // ボーナスダイアログ表示のアニメ中は無視する
            return;
        }
        if (isDialogClick)
            return;

		bool isJewelBonus = go.IsJewelBonus;// 当日デイリーボーナス購入後

		// After a daily bonus purchase, the first OK only opens the bonus dialog and leaves the
		// result dialog showing. The switch to the continue dialog then happens in
		// OnPressJewelBonusDialogOk.
		if (isJewelBonus && !jewelBonusDialog.isOn)
		{// デイリーボーナス購入後、結果表示中にボーナスダイアログを表示
			jewelBonusDialog.isOn = true;
			return;
		}

        shopResultDialog.isOn = false;
        shopResultDialog.outType = Tween.Type.Left;
        continueDialog.isOn = true;
        continueDialog.type = Tween.Type.Right;

        // The continue dialog label is rebuilt here so it shows the gem count after the purchase.
        continueDialogLabel.text = string.Format(go.homeStringList.GetString(HomeGenericDialogEnum.ManagerDialog_JewelStock),go.playerInfo.gem);

        IsDialogClick = true;
    }
    void OnPressJewelBonusDialogOk() // ジェムコイン付与ダイアログのデフォルト決定ボタンが押されたとき
    {
        // Runs only when the bonus dialog is on, not tweening and active in the hierarchy; it does
        // not check isDialogClick.
        if (!jewelBonusDialog.isOn || jewelBonusDialog.IsActive)
        {   // ボーナスダイアログ表示のアニメ中は無視する
            return;
        }
        if (!jewelBonusDialog.gameObject.activeInHierarchy)
        {   // ダイアログが表示されていない場合
            return;
        }
		jewelBonusDialog.isOn = false;

		// ボーナス購入終了
		go.ResetPurchaseState();
		shopResultDialog.isOn = false;
		shopResultDialog.outType = Tween.Type.Left;
		continueDialog.isOn = true;
		continueDialog.type = Tween.Type.Right;

		continueDialogLabel.text = string.Format(go.homeStringList.GetString(HomeGenericDialogEnum.ManagerDialog_JewelStock), go.playerInfo.gem);

        IsDialogClick = true;
    }
    void OnPressJewelBonusDialogBack() // ジェムコイン付与ダイアログの戻るボタンが押されたとき
    {
    }
    void OnPressJewelBonus(object data) // ジェムコイン付与ダイアログの大ボタンが押されたとき
    {
        // The is-check also rejects null, so only a real JewelBonusSetData reaches SettingIcons.
        if (!(data is JewelBonusSetData))
        {
            return;
        }
        if (shopJewelBonusDialog.MyWindowTween.isAlive)
        {   // 付与ダイアログが演出中は何もしない
            return;
        }

        // ここでOpen用パラメータを渡す
        shopJewelBonusDialog.SettingIcons(data as JewelBonusSetData);
        shopJewelBonusDialog.Open(gameObject, null);
    }

    public bool isAgeCheckTweenActive
    {
        // True while any age-input, age-confirm, error, charge-consent or EULA tween is moving.
        // Input handlers use it to drop clicks during transitions.
        get {   return  shopInputAgeDialog.IsActive ||
                        shopAgeCheckConfirmDialog.IsActive || 
                        shopInputErrorDialog.IsActive ||
                        shopChargeConsentConfirmDialog.IsActive ||
                        EulaTween.IsActive ;
                    }
    }
    /// <summary>
    /// Gate for every age-check handler: the action runs only when not connecting, no age-related
    /// tween is active, and m_nowPhase equals the phase the handler belongs to.
    /// </summary>
    void ConfirmAgeAction(ConfirmAgePhase phase,System.Action action)
    {
        if (isConnecting || isAgeCheckTweenActive || phase != m_nowPhase)
        {
            return ;
        }
        if (action != null)
        {
            action();
        }
    }
    public void OpenAgeInputDialog(Tween outPage)
    {
        // The entry point accepts only the Other phase. If purchasing is unavailable, error window
        // 50000 is sent and nothing else happens. Otherwise the stored input is cleared before
        // OnClickProductIds.
        ConfirmAgeAction(ConfirmAgePhase.Other, () =>{
            if (!PurchaseManager.instance.isPurchase)
            {
                go.net.SendErrorWindow(50000);
                return ;
            }
            m_inputAge = string.Empty;
            OnClickProductIds(outPage);
        });
    }
    void OnPressInputAgeOK()
    {
        ConfirmAgeAction(ConfirmAgePhase.InputAge, () =>{
            
            string errorFormat = go.homeStringList.GetString(HomeShopConfirmAgeEnum.InputAgeErrorFormat);
            string checkFormat = go.homeStringList.GetString(HomeShopConfirmAgeEnum.InputAgeChectFormat);

            // 入力した生年月日をチェック
            m_inputAge = m_inputAgeLabel.text;

            DateTime outDateTime;
            // isAgeLimitCheck runs whatever Parse returned, but its result is used only when Parse
            // succeeded.
            bool result = InputAgeChecker.Parse(m_inputAge,out outDateTime);
            bool legal = InputAgeChecker.isAgeLimitCheck(outDateTime);

            string errorString = string.Empty;
            if (result)
            {
                if (legal)
                {
                    //成功
                    m_checkAgeLabel.text = string.Format(checkFormat,outDateTime.ToString("D",new CultureInfo("ja-JP", false)) + "\n\n");
                    OpenPage(ConfirmAgePhase.CheckConfirm,shopInputAgeDialog,shopAgeCheckConfirmDialog);
                    return ;
                }
            }
            // 失敗
            string limitAgeString = string.Empty;
            int outResult = 0;
            // Chooses the failure message. If the date parsed, or the text is at least a plain
            // integer, the age-limit message is used; otherwise the not-a-number message. For
            // example "12345" fails Parse but passes int.TryParse, so it gets the age-limit
            // message.
            bool limitConfirm = int.TryParse(m_inputAge,out outResult);
            if (result || limitConfirm)
            {
                // 年齢制限による失敗
                limitAgeString = go.homeStringList.GetString(HomeShopConfirmAgeEnum.ErrorMessageErrorBirthDay);
            }else
            {
                // 生年月日が正常でない
                limitAgeString = go.homeStringList.GetString(HomeShopConfirmAgeEnum.ErrorMessageNonInt);
            }
            // エラーメッセージをセットし年齢入力に戻る
            errorString = string.Format(errorFormat,limitAgeString);
            m_errorText.text = errorString;
            OpenPage(ConfirmAgePhase.Error,shopInputAgeDialog,shopInputErrorDialog);    
        });
    }
    /// <summary>
    /// Builds two labels with one line per limit entry. Entry index 0 and 1 are the age bounds and
    /// index 2 the money limit, with -1 meaning that slot is unused. Each entry needs at least
    /// three values, and an empty array leaves the labels untouched.
    /// </summary>
    public void OnSetAgeLimitInfo(int[][] limits)
    {
        if (limits.Length <=0)
        {
            return ;
        }

        string limitTitleLabel = string.Empty;
        string limitValueLabel = string.Empty;

        for (int i = 0; i < limits.Length ; ++i)
        {
            int[] limit = limits[i];

			bool maxCheck = (limit[0] != -1);
			bool minCheck = (limit[1] != -1);
			bool isPurchaseCheck = (limit[2] != -1);

			// With both bounds set, both appear in BetweenAges. With only one, index 1 is shown
			// plus one, for example {-1, 19, 5000} gives 20 in the title and 5000 in the value.
			// With neither, the all-ages text plus " :" is used.
			if ( maxCheck && minCheck)
            {
                limitTitleLabel += string.Format(go.homeStringList.GetString(HomeShopDialogEnum.ManagerDialog_BetweenAges),limit[0],limit[1]);
            }else if ( maxCheck || minCheck)
            {
                string langage = go.homeStringList.GetString(minCheck ? HomeShopDialogEnum.ManagerDialog_LessOrGreaterAge : HomeShopDialogEnum.ManagerDialog_LessOrGreaterAge_2);
                limitTitleLabel += string.Format(langage, minCheck? limit[1] + 1: limit[0]);
            }else
            {   // invalidの時
                limitTitleLabel +=  go.homeStringList.GetString(HomeShopDialogEnum.ManagerDialog_AllAge) + " :" ;
            }
            limitTitleLabel +="\n";

			limitValueLabel += (!isPurchaseCheck) ? go.homeStringList.GetString(HomeShopDialogEnum.ManagerDialog_AllAge) : string.Format(go.homeStringList.GetString(HomeShopDialogEnum.ManagerDialog_LimitMoney),limit[2]);
			limitValueLabel +="\n";
        }

        // Both label pairs, the shop one and the m_shopCC one, get identical text.
        m_shopAgeLimitTitleLabel.text = limitTitleLabel; //"９１才～１８歳"
        m_shopAgeLimitValueLabel.text = limitValueLabel; // "本日はあと２１００円"

		m_shopCCAgeLimitTitleLabel.text = limitTitleLabel; //"９１才～１８歳"
		m_shopCCAgeLimitValueLabel.text = limitValueLabel; // "本日はあと２１００円"
    }
    void OnPressInputAgeCancel()
    {
        ConfirmAgeAction(ConfirmAgePhase.InputAge, () =>{
            // Cancelling age input returns to noGemDialog and resets the phase to Other, the only
            // phase OpenAgeInputDialog accepts.
            OpenPage(ConfirmAgePhase.Other,shopInputAgeDialog,noGemDialog);
        });
    }
    void OnPressAgeCheckOK()
    {   
        ConfirmAgeAction(ConfirmAgePhase.CheckConfirm, () =>{

            DateTime outDateTime;
            // The text was already validated in OnPressInputAgeOK, so this second parse uses the
            // same date.
            InputAgeChecker.Parse(m_inputAge,out outDateTime);

            // The date is moved to the first of its month before sending, since AddDays(1 - Day)
            // turns the 15th into the 1st via AddDays(-14). It is formatted as yyyyMMdd.
            connectManager.Start(new ConnectTypeSetBirth(outDateTime.AddDays((1 - outDateTime.Day)).ToString("yyyyMMdd"),shopAgeCheckConfirmDialog));
        });
    }
    void OnPressAgeCheckCancel()
    {
        ConfirmAgeAction(ConfirmAgePhase.CheckConfirm, () =>{
            // Returning from the confirm page sets the InputAge phase so OnPressInputAgeOK accepts
            // input again.
            OpenPage(ConfirmAgePhase.InputAge , shopAgeCheckConfirmDialog ,shopInputAgeDialog);
        });
    }
    void OnPressErrorCancel()
    {
        ConfirmAgeAction(ConfirmAgePhase.Error, () =>{
            OpenPage(ConfirmAgePhase.InputAge , shopInputErrorDialog , shopInputAgeDialog);
        });
    }
    void OnPressConsentOK()
    {
        ConfirmAgeAction(ConfirmAgePhase.ChargeConsentConfirm, () =>{
            // After consent, the product id request starts; the consent dialog is passed along
            // instead of being closed here.
            OpenToShop(shopChargeConsentConfirmDialog);
        });
    }
    void OnPressConsentCancel()
    {
        ConfirmAgeAction(ConfirmAgePhase.ChargeConsentConfirm, () =>{
            OpenPage(ConfirmAgePhase.Other , shopChargeConsentConfirmDialog ,noGemDialog);
        });
    }
    void OnPressOpenPolicy()
    {
        // eula or 課金年齢確認表示中
        if(isAgeCheckTweenActive || isConnecting)
        {
            return;
        }
        EulaTween.gameObject.SetActive(true);
        EulaTween.GetComponent<EulaWindow>().activeChilds(true);
        OpenEulaProxy(AppNet.Phase.Eula,ConnectManager.BackState.None);
    }
    public void OpenToShop(Tween outPage)
    {
        connectManager.Start(new ConnectTypeGetProductIds(outPage));
    }

    /// <summary>
    /// m_nowPhase is the value ConfirmAgeAction compares against, so a page change that forgets to
    /// set it leaves the next page's buttons dead.
    /// </summary>
    public void ChangeConfirmAgePhase(ConfirmAgePhase phase)
    {
        m_nowPhase = phase;
    }
    /// <summary>
    /// Sets the phase before switching pages so the incoming page's handlers pass ConfirmAgeAction.
    /// </summary>
    public void OpenPage(ConfirmAgePhase phase , Tween outPage , Tween inPage)
    {
        ChangeConfirmAgePhase(phase);
        OpenPage(outPage,Tween.Type.Left,inPage,Tween.Type.Right);
    }
    /// <summary>
    /// These overloads fill in the defaults: the leaving page goes Left and the entering page
    /// Right.
    /// </summary>
    public void OpenPage(Tween outPage,Tween inPage)
    {
        OpenPage(outPage,Tween.Type.Left,inPage,Tween.Type.Right);
    }
    public void OpenPage(Tween outPage,Tween.Type outType ,Tween inPage)
    {
        OpenPage(outPage,outType,inPage,Tween.Type.Right);
    }
    public void OpenPage(Tween outPage,Tween inPage , Tween.Type inType)
    {
        OpenPage(outPage,Tween.Type.Left,inPage,inType);
    }
    /// <summary>
    /// 対象のUIを閉じて、対象の次のUIを開く
    /// </summary>
    /// <param name="outPage">閉じるUI</param>
    /// <param name="outType">閉じるUIの挙動</param>
    /// <param name="inPage">開くUI</param>
    /// <param name="inType">開くUIの挙動</param>
    public void OpenPage(Tween outPage,Tween.Type outType ,Tween inPage , Tween.Type inType)
    {
        outPage.isOn = false;
        outPage.outType = outType;
        outPage.callWhenTweenOut = () => { outPage.gameObject.SetActive(false); };

        inPage.gameObject.SetActive(true);
        inPage.isOn = true;
        inPage.type = inType;
    }
    /// <summary>
    /// ダイアログ系統のTweenの動きがあるとき
    /// </summary>
    public bool isDialogTweensActive
    {
        get {   return  shopInputAgeDialog.IsActive ||
                shopChargeConsentConfirmDialog.IsActive ||
                shopAgeCheckConfirmDialog.IsActive ||
                shopInputErrorDialog.IsActive ||
                noGemDialog.IsActive ||
                shopDialog.IsActive||
                EulaTween.IsActive;}
    }
    /// <summary>
    /// ダイアログ系統のTweenの動作状態
    /// </summary>
    public bool isDialogTweensAlive
    {
        get {   return  shopInputAgeDialog.isAlive ||
                shopChargeConsentConfirmDialog.isAlive ||
                shopAgeCheckConfirmDialog.isAlive ||
                shopInputErrorDialog.isAlive ||
                noGemDialog.isAlive ||
                shopDialog.isAlive||
                EulaTween.isAlive;}
    }

    void OnPressGiveUpYes(GameObject obj)
    {
        if (! IsEnableOnDialog(obj))
            return;

        if ( isDialogClick ) return ;

        StartConnectGiveup();

        go.PlaySe("button_select");
        IsDialogClick = true;
    }

    /// <summary>
    /// For HxM, give-up sends the same requests as clearing: a create-token request with 3 when
    /// there is no token, otherwise StartConnectHxMClear.
    /// </summary>
    private void StartConnectGiveup()
    {
        if (string.IsNullOrEmpty(go.retryToken))
        {
            if (isHxM)
            {
                connectManager.Start(new ConnectTypeHxMCreateToken(3));
            }else if( isTreasureHunter){
                connectManager.Start(new ConnectTypeTreasureHunterCreateToken(2));
            }
            else
            {
                connectManager.Start(new ConnectTypeCreateToken(2));
            }
        }
        else
        {
            if (isHxM)
            {
                StartConnectHxMClear();
            }else if( isTreasureHunter){
                connectManager.Start(new ConnectTypeTreasureHunterGiveUp());
            }
            else
            {
                connectManager.Start(new ConnectTypeGiveUp());
            }
        }
    }

    void OnPressGiveUpNo(GameObject obj)
    {
        if (! IsEnableOnDialog(obj))
            return;

        if ( isDialogClick ) return ;

        giveUpDialog.isOn = false;
        giveUpDialog.outType = Tween.Type.Right;

        // When the error type is ErrorContinue, declining to give up returns to the continue
        // dialog; any other type reopens errorDungeonDialog.
        switch (errorDungeonDialogType)
        {
            case ErrorDungeonDialog.Type.ErrorContinue:
                continueDialog.isOn = true;
                continueDialog.type = Tween.Type.Left;
                break;
            default:
                errorDungeonDialog.tween.isOn = true;
                errorDungeonDialog.tween.type = Tween.Type.Left;
                break;
        }

        go.PlaySe("button_select");
        IsDialogClick = true;
    }

    public void OnPressFullscreenTap()
    {
        if (isArena)
        {
            ClearArena();
        }
        else
        {
            OnPressNextButton();
        }

        // The tap receiver and its sprite are disabled after the first tap, so clear or next runs
        // only once.
        pressFullscreenTap.enabled = false;
        spriteTouchScrreen.enabled = false;
    }

    void OnPressMissionFailedFullscreenTap()
    {
        OnPressTipsOk();

        missionFailedFullscreenTap.enabled = false;
        spriteTouchScrreen.enabled = false;
    }

    /// <summary>
    /// Closes the tips dialog with a Fix out type and fades out; the target is MissionClear in HxM
    /// mode and Home otherwise.
    /// </summary>
    void OnPressTipsOk()
    {
        tipsDialog.isOn = false;
        tipsDialog.outType = Tween.Type.Fix;
        ChangePhase(Manager.Phase.FadeOut);
        if (isHxM)
        {
            go.transitMode = TransitMode.MissionClear;
        }
        else
        {
            go.transitMode = TransitMode.Home;
        }
    }

    void OpenLoseTips()
    {
    }

    /// <summary>
    /// The clear result stored in go.net.resDungeonClear is applied before fading out to the
    /// mission clear screen.
    /// </summary>
    private void ClearGame()
    {
        go.transitMode = TransitMode.MissionClear;
        go.ResetDungeonListUpdateTimers();
        go.ApplyDungeonClear(go.net.resDungeonClear);

        ChangePhase(Manager.Phase.FadeOut);
    }

    /// <summary>
    /// The clear result is applied in every branch. A closed event shows the closed transit dialog,
    /// a remaining floor reloads the Main scene, and otherwise play returns home.
    /// </summary>
    private void ClearTreasureHunter(ReturnCode eCode)
    {
        go.ApplyTreasureHunterClear(go.net.resTreasureHunterClear);
        if(eCode == AppNet.ReturnCode.TreasureClearClosed){
            ClearBattleMilestone();
            transitDialog.Open(this, TransitDialog.Type.ClosedTreasureHunter);
        }else if(NextTreasureHunterFloor()){
            go.RunSceneConnector("Main");
        }else{
            go.transitMode = TransitMode.Home;
            ChangePhase(Phase.FadeOut);
            ClearBattleMilestone();
        }
    }

    private void ToNextMap()
    {
        // Only acts in the Resurrected phase. It then destroys every attacker, clears
        // continueTemporary and playFrame, and destroys the map clear panel before Wipe.
        if (phase != Manager.Phase.Resurrected) return;

        foreach (var attacker in attackers)
        {
            attacker.Destroy();
        }
        attackers.Clear();
        continueTemporary = null;
        playFrame = 0;

        UnityEngine.Object.Destroy(mapClearTweenPanel.gameObject);

        ChangePhase(Manager.Phase.Wipe);
    }

    private void OnPressNextButton(){
        if (mapIndex == stageInfo.mapCount)
        {
            if(isTreasureHunter && !IsOpenTreasureBox())
            {
                UnityEngine.Object.Destroy(stageClearTweenPanel.gameObject);
                ChangePhaseTreasureBox();
            }
            else
            {
                StartConnectClearAPI();
            }
        }
        else
        {
            ToNextMap();
        }
    }

    /// <summary>
    /// Without a retry token, each mode first creates one with argument 3. With a token, treasure
    /// hunter sends deck and aura book data, and normal mode sends rings, unit ids, gem info and
    /// aura book count.
    /// </summary>
    private void StartConnectClearAPI()
    {
        if (string.IsNullOrEmpty(go.retryToken))
        {
            if (isHxM)
            {
                connectManager.Start(new ConnectTypeHxMCreateToken(3));
            }else if( isTreasureHunter){
                connectManager.Start(new ConnectTypeTreasureHunterCreateToken(3));
            }
            else
            {
                connectManager.Start(new ConnectTypeCreateToken(3));
            }
        }
        else
        {
            if (isHxM)
            {
                StartConnectHxMClear();
            }else if( isTreasureHunter){
                connectManager.Start(new ConnectTypeTreasureHunterClear(mainDecks,subDecks,deadDecks,useAuraBookCount));
            }
            else
            {
                connectManager.Start(new ConnectTypeClear(getRing,realGetUnitIds,realGetGemInfo,useAuraBookCount));
            }
        }
    }

    /// <summary>
    /// Walks from the button up through its parents, and the first Tween found decides by its isOn.
    /// It returns false when no Tween is found or while connecting.
    /// </summary>
    bool IsEnableOnDialog(GameObject obj)
    {
        if (isConnecting) {
            return false;
        }

        for (Transform t = obj.transform; t != null; t = t.parent) {
            Tween tween = t.GetComponent<Tween>();

            if (tween != null) {
                return tween.isOn;
            }
        }

        return false;
    }

    void OnPressMenuOption(GameObject obj)
    {
        if (! IsEnableOnDialog(obj))
            return;

        if ( IsDialogClick ) return ;
        
        // optionDialog opens with no type set here, unlike most transitions in this file.
        menuDialog.isOn = false;
        menuDialog.outType = Tween.Type.Left;
        optionDialog.isOn = true;

        go.PlaySe("button_select");
        IsDialogClick = true;
    }

    void OnPressMenuGetItem(GameObject obj)
    {
        if (! IsEnableOnDialog(obj))
            return;

        if ( IsDialogClick ) return ;
        
        menuDialog.isOn = false;
        menuDialog.outType = Tween.Type.Left;
        getItemDialog.isOn = true;

        // The "#,0" format adds group separators, so 12345 appears as "12,345".
        getItemExpLabel.text = String.Format("{0:#,0}", getExp);
        getItemRingLabel.text = String.Format("{0:#,0}", getRing);
        int i;
        // Egg slots beyond the number of obtained units are hidden; unit ids beyond the slot count
        // are not shown.
        for (i = 0; i < dialogDropEggs.Count; i++) {
            if (i < getUnitIds.Count) {
                dialogDropEggs[i].sprite.enabled = true;
                dialogDropEggs[i].type = go.GetUnit(getUnitIds[i]).rare;
            }else {
                dialogDropEggs[i].sprite.enabled = false;
            }
        }

        int gem01Count = 0;
        int gem02Count = 0;
        int gem03Count = 0;

        // Drops are counted by rarity; rarities other than Normal, Rare and Event are not counted.
        foreach (GemDropInfo gemInfo in getGemInfo) {
            switch (gemInfo.rarity) {
                case DropGem.Rarity.Normal:
                {
                    gem01Count++;
                }
                break;

                case DropGem.Rarity.Rare:
                {
                    gem02Count++;
                }
                break;

                case DropGem.Rarity.Event:
                {
                    gem03Count++;
                }
                break;
            }
        }

        // Counts below 10 get a space after the x, so "x 3" and "x12" have the same width.
        if (gem01Count < 10) {
            dropGem01Label.text = string.Format("x {0}",gem01Count);
        }else {
            dropGem01Label.text = string.Format("x{0}",gem01Count);
        }

        if (gem02Count < 10) {
            dropGem02Label.text = string.Format("x {0}",gem02Count);
        }else {
            dropGem02Label.text = string.Format("x{0}",gem02Count);
        }

        if (gem03Count < 10) {
            dropGem03Label.text = string.Format("x {0}",gem03Count);
        }else {
            dropGem03Label.text = string.Format("x{0}",gem03Count);
        }

        go.PlaySe("button_select");
        IsDialogClick = true;
    }

    void OnPressMenuExit(GameObject obj) 
    {
        if (! IsEnableOnDialog(obj))
            return;

        if ( IsDialogClick ) return ;
        
        menuDialog.isOn = false;
        menuDialog.outType = Tween.Type.Left;
        exitDialog.isOn = true;

        go.PlaySe("button_back");
        IsDialogClick = true;
    }

    void OnPressMenuBack(GameObject obj)
    {
        if (! IsEnableOnDialog(obj))
            return;

        if ( IsDialogClick ) return ;
        
        // Closing the menu opens nothing else.
        menuDialog.isOn = false;
        menuDialog.outType = Tween.Type.Right;

        go.PlaySe("button_back");
        IsDialogClick = true;
    }


    void OnPressOptionBack()
    {
        // The option dialog's own object is passed, because this handler receives no button.
        if (! IsEnableOnDialog(optionDialog.gameObject))
            return;

        if ( IsDialogClick ) return ;
        
        optionDialog.isOn = false;
        menuDialog.isOn = true;
        menuDialog.type = Tween.Type.Left;

        // Player info is saved when leaving options, so changed settings are persisted.
        go.playerInfo.Save();
        IsDialogClick = true;
    }

    void OnPressOptionTab(OptionDialog optionDialog)
    {
        optionDialog.UpdateOptionImmediate();
    }
} //class Manager
