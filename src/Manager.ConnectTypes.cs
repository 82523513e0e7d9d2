/*
 * Runs the requests the scene makes to the server and acts on their replies, and also holds the
 * small helper types used by battles and effects. Each ConnectType subclass starts its request
 * through go.net in its constructor, and its Finished(Manager) later reads the matching response
 * field and updates player data, dialogs or phases. ConnectManager keeps exactly one active
 * connect type, shows the connecting plate, polls the network each Update and hands control to
 * Finished, to a transit dialog or to the generic error dialog. Some handlers chain by starting
 * another connect type, for retrying a token or for loading the shop after the product ids.
 * SkillParam turns a skill's script and coop level into a duration and an effect value, and
 * SkillTarget wraps either a character or a map position.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class Manager : MonoBehaviour {
  private partial class ConnectTypeClear : ConnectTypeBase {
    public override void Finished(Manager m) {
      // The response is read from the shared network object, so this must run only after
      // ConnectManager has seen the clear request finish.
      ResDungeonClear res_send = go.net.resDungeonClear;
      AppNet.ReturnCode r = (AppNet.ReturnCode)res_send.res;

      switch(r){
      case AppNet.ReturnCode.Succeess:
        break;
      // A stale dungeon token is dropped and a new one is requested, so none of the clear
      // bookkeeping below runs on this reply.
      case AppNet.ReturnCode.RetryDungeonToken:
        {
          go.ClearRetryToken();
          m.connectManager.Start(new ConnectTypeCreateToken(3));
        }
        return;
      // Any other code shows the clear error dialog and returns to the ClearConnect phase, leaving
      // the game uncleared.
      default:
        {
          m.OpenErrorDungeonDialog(ErrorDungeonDialog.Type.ErrorClear);
          m.ChangePhase(Phase.ClearConnect);
        }
        return;
      }

      m.ClearBattleMilestone();

      // A stageId of zero or below records no stage clear.
      if (m.stageId > 0) {
        go.playerInfo.SetStageClearInfo(m.stageId, 1);
      }

      go.playerInfo.numHxRClearSubjects = res_send.hxr_clear_subj;

      // The retry token is dropped only after every success step, just before ClearGame ends the
      // game.
      go.ClearRetryToken();
      m.ClearGame();
    }
  }

  private class ConnectTypeTreasureHunterClear : ConnectTypeBase {
    /// <summary>
    /// Sends treasurehunter/clear for the current dungeon and floor with the unit numbers of the
    /// main, sub and fallen decks. Empty slots and the sub half of a pair (same unit as its main)
    /// are sent as 0. The aura book id is sent once per use, as ConnectTypeClear does.
    /// </summary>
    public ConnectTypeTreasureHunterClear(System.Collections.Generic.List<MemberInfo> main, System.Collections.Generic.List<MemberInfo> sub, System.Collections.Generic.List<MemberInfo> dead, int useAuraBook) {
      var auraBookIds = new System.Collections.Generic.List<int>();
      if (useAuraBook > 0) {
        var auraBook = go.playerInfo.auraBookInfo;
        if (auraBook.IsValid()) {
          for (int i = 0; i < useAuraBook; i++)
            auraBookIds.Add(auraBook.id);
        }
      }
      go.net.StartTreasureHunterClear(go.dungeonIndex, go.floorIndex, ToUnitNos(main), ToUnitNos(sub), ToUnitNos(dead), auraBookIds.ToArray());
    }

    /// <summary>
    /// Maps a deck to unit numbers with the same length and order. A null list gives an empty
    /// array. A null slot or a double-character sub gives 0, so a deck of [unit 12, null, sub of a
    /// pair] is sent as [12, 0, 0].
    /// </summary>
    static int[] ToUnitNos(System.Collections.Generic.List<MemberInfo> members) {
      if (members == null) return new int[0];
      return members.ConvertAll(x => (x == null || x.IsDoubleCharacterSub()) ? 0 : x.no).ToArray();
    }

    public override void Finished(Manager m) {
      ResTreasureHunterClear res_send = go.net.resTreasureHunterClear;
      AppNet.ReturnCode r = (AppNet.ReturnCode)res_send.res;

      switch(r){
      case AppNet.ReturnCode.Succeess:
      // A closed treasure clear is handled like a success, and r is passed on to
      // ClearTreasureHunter so it can still tell the two apart.
      case AppNet.ReturnCode.TreasureClearClosed:
        break;
      case AppNet.ReturnCode.RetryDungeonToken:
        {
          go.ClearRetryToken();
          m.connectManager.Start(new ConnectTypeTreasureHunterCreateToken(3));
        }
        return;
      default:
        {
          m.OpenErrorDungeonDialog(ErrorDungeonDialog.Type.ErrorClear);
          m.ChangePhase(Phase.ClearConnect);
        }
        return;
      }

      // Unlike the dungeon clear, this path neither clears battle milestones nor records stage
      // clear info.
      go.playerInfo.numHxRClearSubjects = res_send.hxr_clear_subj;

      go.ClearRetryToken();
      m.ClearTreasureHunter(r);
    }
  }

  private class ConnectTypeHxMClear : ConnectTypeBase {
    public ConnectTypeHxMClear(
        int getRing
        , int mapIndex
        , int rewardClear
        , int useAuraBookCount
        ) {

      System.Collections.Generic.List<int> AuraBookIdList
      = new System.Collections.Generic.List<int>();

      // The aura book id is repeated once per use, so a count of 2 sends [id, id]. Nothing is sent
      // when the count is zero or below or the book is not valid.
      if (0 < useAuraBookCount) {
        AuraBookInfo auraInfo = go.playerInfo.auraBookInfo;
        if (auraInfo.IsValid()) {
          for (int i = 0; i < useAuraBookCount; ++i) {
            AuraBookIdList.Add(auraInfo.id);
          } // for
        } // if
      } // if

      go.net.StartHxMDungeonClear(getRing, mapIndex, rewardClear, AuraBookIdList.ToArray());
    }

    public override void Finished(Manager m) {
      ResHxMDungeonClear resvalues = go.net.resHxMDungeonClear;

      AppNet.ReturnCode r = (AppNet.ReturnCode)resvalues.res;

      // エラー処理
      switch (r) {
        case AppNet.ReturnCode.Succeess:
          break;
        case AppNet.ReturnCode.RetryDungeonToken:
          go.ClearRetryToken();
          m.connectManager.Start(new ConnectTypeHxMCreateToken(3));
          return;
        default:
          m.OpenErrorDungeonDialog(ErrorDungeonDialog.Type.ErrorClear);
          m.ChangePhase(Phase.ClearConnect);
          return;
      } // switch

      // On success the milestones, retry token and hash are cleared and the dungeon list timers
      // are reset before the reply is applied to the player.
      m.ClearBattleMilestone();
      go.ClearRetryToken();
      go.ClearHash();

      go.ResetDungeonListUpdateTimers();

      // プレイヤー情報の更新
      go.ApplyHxMClear(resvalues);

      // 討伐数を保存
      go.playerInfo.numHxRClearSubjects = resvalues.hxr_clear_subj;

      // Every map is done when the current map index equals the stage's map count. With 3 maps and
      // mapIndex 3 the mission ends through a fade out. With mapIndex 2 the game over panel is
      // shown instead.
      bool isAllMapClear = m.mapIndex == m.stageInfo.mapCount;
      if (isAllMapClear) {
        go.transitMode = TransitMode.MissionClear;
        m.ChangePhase(Phase.FadeOut);
      } else {
        // Open give-up and exit dialogs are closed and slide out to the left so they do not stay
        // over the game over panel.
        if (m.giveUpDialog.isOn) {
          m.giveUpDialog.isOn = false;
          m.giveUpDialog.outType = Tween.Type.Left;
        }
        if (m.exitDialog.isOn) {
          m.exitDialog.isOn = false;
          m.exitDialog.outType = Tween.Type.Left;
        }

        m.ChangePhase(Phase.Over);
        m.gameOverTweenPanel = m.CreateTweenPanel(m.gameOverPrefab);
      }
    }
  }

  private class ConnectTypeBirthDayCheck : ConnectTypeBase {
    private Tween outPageTween;

    public ConnectTypeBirthDayCheck(Tween _outPageTween) {
      this.outPageTween = _outPageTween;
      // APIを発射
      go.net.StartBirthDayCheck();
    }

    /// <summary>
    /// Return codes other than the two handled below leave the cached birthday as it is, while the
    /// age limits and the age dialog are always applied.
    /// </summary>
    public override void Finished(Manager m) { // 必ずOpenAgeInputDialogに行く
      ResBirthDayCheck result = go.net.resBirthDayCheck;

      switch (((AppNet.ReturnCode)result.res)) {
        case AppNet.ReturnCode.Succeess: // 成功
          // The birthday is cached as the reply's text form and saved at once.
          go.playerInfo.birthDay2 = result.birth.ToString();
          go.playerInfo.Save();
          break;
        case AppNet.ReturnCode.NonRegisteredBirthDay: // 値が保存されてない
          go.playerInfo.birthDay2 = string.Empty;
          go.playerInfo.Save();
          break;
      } // switch

      // Ageダイアログ表示前の処理
      m.OnSetAgeLimitInfo(result.agelimits);

      // ここからダイアログ表示
      m.OpenAgeInputDialog(outPageTween);
    }
  }

  /// <summary>
  /// ショップのジェム誕生日書き込み
  /// </summary>
  private class ConnectTypeSetBirth : ConnectTypeBase {
    private Tween outPageTween;

    public ConnectTypeSetBirth(string birthDay, Tween _outPageTween) {
      outPageTween = _outPageTween;
      // APIを発射
      go.net.StartSetBirthDay(birthDay);
    }

    public override void Finished(Manager m) {
      ResSetBirth res = go.net.resSetBirth;

      switch (((AppNet.ReturnCode)res.res)) {
      // Every code except NonValidBirthDay falls into this branch, so the reply's birthday is
      // cached and checked for those codes too.
      case AppNet.ReturnCode.Succeess: // 成功
      default:
          // 誕生日入力が正確
          string resBirth = res.birth.ToString();

          // 誕生日はキャッシュしないと外れます
          go.playerInfo.birthDay2 = resBirth;
          go.playerInfo.Save();

          System.DateTime resBirthDay;
          // The parsed date is moved one month later before the age check. Passing the check opens
          // the shop directly, and failing it opens the charge consent page first.
          InputAgeChecker.Parse(resBirth, out resBirthDay);
          if (InputAgeChecker.isAgeCheck(resBirthDay.AddMonths(1), 20)) { // 指定の年齢を超えている
            m.OpenToShop(outPageTween);
          } else { // 指定の年齢を超えていない
            m.OpenPage(ConfirmAgePhase.ChargeConsentConfirm, outPageTween, m.shopChargeConsentConfirmDialog);
          } // else

          break;
        case AppNet.ReturnCode.NonValidBirthDay: // 誕生日入力が不正
          // An invalid birthday only shows a message, so the page stays where it is.
          m.genericDialog.Open(m,
                               go.homeStringList.GetString(HomeGenericDialogEnum.Title_SetBirthDay),
                               go.homeStringList.GetString(HomeGenericDialogEnum.Mes_SetBirthDay)
                               );
          break;
      } // switch
    }
  }

  private class ConnectTypeGetProductIds : ConnectTypeBase {
    private Tween outPageTween;

    public ConnectTypeGetProductIds(Tween _outPageTween) {
      this.outPageTween = _outPageTween;
      // APIを発射
      go.net.StartGetProductIdsServer();
    }

    /// <summary>
    /// The server's product list comes first, and then the shop's product request starts and keeps
    /// the same page tween.
    /// </summary>
    public override void Finished(Manager m) {
      m.connectManager.Start(new ConnectTypeGetProductIdsShop(outPageTween));
    }
  }

  public class ConnectTypeGetProductIdsShop : ConnectTypeBase {
    private Tween outPageTween;

    public ConnectTypeGetProductIdsShop(Tween _outPageTween) {
      this.outPageTween = _outPageTween;
      // APIを発射
      go.net.StartGetProductIdsShop();
      // GooglePlay Billing 対応
      PurchaseManager purchaseManager = PurchaseManager.instance;
      // The product list passed here is read when this object is built, before its own request has
      // finished.
      purchaseManager.SetPostProductIDs(go.net.resPurchaseProduct);
    }

    public override void Finished(Manager m) {
      go.ResetPurchaseState();

      var googleCount = PurchaseManager.ProductContainer.Count;
      var barCount = m.gemButtons.Count;
      // With no store products an error window is shown and every gem button is hidden, and the
      // shop page is never opened.
      if (PurchaseManager.ProductContainer.Count < 1) { // 課金アイテム無し
        go.net.SendErrorWindow(50000);
        // 石ボタンがショップ切替時に透過で残る対策
        for (int i = 0; i < barCount; i++) {
          m.gemButtons[i].gameObject.SetActive(false);
        }
        return;
      } // if
      m.OpenPage(ConfirmAgePhase.Other, outPageTween, m.shopDialog);

      // 最大値確認
      ResProduct[] rsp_gems = go.net.resPurchaseProduct.items;
      // Only products marked buyable on the server are kept for the buttons.
      ResProduct[] rsp_gemsFiltered = rsp_gems.FindAll(delegate(ResProduct item) {
        return (item.buyable != 0);
      });

      // Buttons are filled up to the smallest of the button count, the store product count and the
      // buyable count. With 6 buttons, 5 store products and 4 buyable items, 4 buttons are set and
      // buttons 4 and 5 are hidden by the loop below.
      int count = Mathf.Min(
          Mathf.Min(
            barCount//case1
            , googleCount)//case2
          // プロダクトを購入不可能状態にできるので加味
          , rsp_gemsFiltered.Length);//case3

      for (int i = 0; i < count; ++i) {
        GemButton gemButton = m.gemButtons[i];
        gemButton.gameObject.SetActive(true);
        // Each button is first made purchasable and then overwritten from the store entry, if
        // there is one.
        gemButton.setPurchaseStatus(true);//一旦：購入可能に

        var product_name = rsp_gemsFiltered[i].product;
        //購入商品のみ、以下処理
        if (PurchaseManager.ProductContainer.ContainsKey(product_name)) {

          // ロード先の情報設定
          ResProduct rp = PurchaseManager.ProductContainer[product_name];

          // The store entry's price field is passed to GemInfo in the bonus slot.
          int bonus = rp.price;
          gemButton.gemInfo = new GemInfo(
              rp.product, rp.name, rp.quantity, bonus, rp.strprice, rp.currencycode
              );
          gemButton.IsActive = (1 == rp.buyable);//buyable = 1で購入可能

          // tableIndex is the item's position in the unfiltered server list. The icon number is
          // that index plus one, capped at 6, so index 0 uses JewelIcon_1 and index 7 uses
          // JewelIcon_6.
          gemButton.tableIndex = Mathf.Max(0, rsp_gems.IndexOf(rsp_gemsFiltered[i]));
          int idolIndex = Mathf.Min(1 + gemButton.tableIndex, 6);
          gemButton.jewelIcon.spriteName = "JewelIcon_" + idolIndex;

        } else {//未取得プロダクトは非表示に
          gemButton.gameObject.SetActive(false);
        } // else
        // ReloadBonus runs for hidden buttons as well.
        gemButton.ReloadBonus();
      } // for

      for (int i = count; i < barCount; ++i) {
        GemButton gemButton = m.gemButtons[i];
        gemButton.gameObject.SetActive(false);
      }

      // Once the buttons are set, the purchase event flag is turned off and the store restore
      // process starts.
      Manager.PurchaseEvent(false);

      PurchaseManager.instance.startRestore();
    }
  }


  private class ConnectTypeSendPurchaseOrder : ConnectTypeBase {
    public ConnectTypeSendPurchaseOrder(SendPurchaseProduct _Value) {
      go.net.StartPurchaseProduct(_Value);
    }
    public override void Finished(Manager m) {
      // With no manager nothing is applied, not even the mail count.
      if (m == null) {
        return;
      }

      isEvent = false;

      // The mail count and jewel bonus are applied before the result code is checked, so this
      // happens for every result.
      go.playerInfo.numNewMails = go.net.resResProductReceipt.num;
      go.ApplyJewelBonusInfo(go.net.resResProductReceipt.add);

      // The gem total is updated and the store item is consumed only when the result is 0 and a
      // purchase is pending. A result of 0 with no pending purchase falls through to the last
      // branch.
      if ((PurchaseManager.instance.purchaseParam != null)
      && (((go.net.resResProductReceipt).res == 0) //正常終了時
      )) {
        go.playerInfo.gem = (go.net.resResProductReceipt).jewel;
        go.playerInfo.Save();

        PurchaseManager.instance.SendPartyTrackProxy();

        string itemid = PurchaseManager.instance.purchaseParam.ProductId;

        // Google 購入済みアイテム削除
        GoogleIAB.consumeProduct(itemid);
      } else if (((go.net.resResProductReceipt).res == 1)) {
        go.net.SendErrorWindow(50001);
      } else {
        // Any other result shows its error window and clears the pending purchase data.
        go.net.SendErrorWindow(50003);
        if (PurchaseManager.instance != null) {
          PurchaseManager.instance.resetData();
        }
      }
    }
  }

  private class ConnectTypePurchaseLANDALIN : ConnectTypeBase {
    public ConnectTypePurchaseLANDALIN(string productId) {
      go.net.StartPurchaseLANDALIN(productId);
    }

    public override void Finished(Manager m) {
      const int ALREADY_PURCHASED = 50005;// 既に購入中

      var result = go.net.resPurchaseLANDALIN;

      // A result of 0 starts the store purchase. The already-purchased code is shown as is, and
      // any other code shows the generic purchase error window.
      switch (result.res) {
        case 0:// 成功
          PurchaseManager.instance.storePurchaseStart();
          break;
        case ALREADY_PURCHASED:// 既に購入済み
          go.net.SendErrorWindow(ALREADY_PURCHASED);
          break;
        default:
          go.net.SendErrorWindow(50000);
          break;
      } // switch
    } // Finished
  }

  private class ConnectTypeEula : ConnectTypeBase {
    AppNet.Phase cachePhase;

    public ConnectTypeEula(AppNet.Phase phase) {
      cachePhase = phase;

      go.net.StartEula(phase);

      // Eula戻り値がない場合ロックされるので書いておきましょう
      object lockkey = "(Lock) Eula " + this;
      go.net.lockAppNet = lockkey;
    }

    public override void Finished(Manager m) {
      // Eulaのロックを解除
      go.net.lockAppNet = null;

      m.EulaTween.GetComponent<EulaWindow>().activeChilds(true);
      // 文章をセットする
      string eulaText = cachePhase==AppNet.Phase.Eula ? (go.net.eText[cachePhase].title + "\n\n") : "";
      eulaText += go.net.eText[cachePhase].body;

      CYSAREX.Singleton<EulaManager>.Instance.SetEulaLabel(eulaText, cachePhase, m.gameObject);
      // shopDialog->EulaTweenへの遷移
      m.OpenPage(ConfirmAgePhase.Other, m.shopDialog, m.EulaTween);
    }
  }

  public class ConnectManager {
    private Manager m;
    private ConnectTypeBase connectType;

    /// <summary>
    /// time counts seconds since Start, and endTime keeps the value time had on the first frame the
    /// network was seen done, with 0 meaning not yet.
    /// </summary>
    public float time;// 通信タイマー
    public float endTime;// 通信リターンが戻るまでのタイマー
    /// <summary>
    /// A reply seen done before silenceTime finishes at once. Otherwise the result waits until
    /// minDispTime after endTime, so the connecting plate does not flash on and off.
    /// </summary>
    private float silenceTime = 0.5f;// 通信リターンが戻るまでの最短時間の始め
    private float minDispTime = 1.0f;// 通信リターンが戻るまでの最短時間の終わり

    public enum BackState {
      None,
      Keep
    }

    public BackState backState {
      get;
      private set;
    }

    public ConnectManager(Manager manager) {
      m = manager;
    }

    /// <summary>
    /// Starting a connect type replaces any active one. Its request was already sent in its
    /// constructor, so this only arms the polling.
    /// </summary>
    public void Start(ConnectTypeBase connectType) {
      Start(connectType, BackState.None);
    }

    public void Start(ConnectTypeBase connectType, BackState backState) {
      this.connectType = connectType;
      this.backState = backState;

      m.connectingPlateTween.isOn = true;
      time = 0;
      endTime = 0;
      // runフラグを立てる
      m.isConnecting = true;
    }

    public void Update() {
      if (!m.isConnecting) return;

      // time grows only while a connection is running, and the wait below is measured with it.
      time += Time.deltaTime;

      GlobalObject g = GlobalObject.instance;

      // The network is polled every frame. Nothing further happens until it reports done.
      if (!g.net.isDone) return;// G.appNetが参照を終わってない



      // ここから終了処理
      if (endTime == 0) endTime = time;

      // Worked example: done at 0.3 s finishes that frame. Done at 0.8 s sets endTime to 0.8, and
      // the result is handled on the first frame after 1.8 s.
      if ((time < silenceTime)// 時間が少ない
       || (time > endTime + minDispTime)) {// 最低時間を設定して返り値を時間差をつけて返します
        // The connecting flag and plate are switched off before dispatch, so a Finished that
        // starts another connect type can switch them back on.
        DisConnect();

        switch (g.net.phase) {
          //AppNetから見たphaseはManagerから見たphaseと違う件
          case AppNet.Phase.Finished:
            // The back state is reset to None before Finished runs, so Finished always sees None.
            ResetBackState();
            // API通信が正常終了した
            connectType.Finished(m);
            break;
          case AppNet.Phase.GetProductIdsShop:
            // For this phase polling continues with the same connect type, and time and endTime
            // are not reset.
            m.isConnecting = true;// In-Apps通信開始へ
            m.connectingPlateTween.isOn = true;
            break;
          default:
            // サーバーのエラーに応じたエラー文を捺下
            if (g.net.CheckError(AppNet.ReturnCode.AccountBan)) // アカウントBAN
              {
              HideDialogs();
              m.transitDialog.Open(m, TransitDialog.Type.AccBan);
            } else if (g.net.CheckError(AppNet.ReturnCode.Maintenance)) // MT
              {
              HideDialogs();
              m.transitDialog.Open(m, TransitDialog.Type.Maintenance);
            }

            // 引き継ぎBAN
            else if (g.net.CheckError(AppNet.ReturnCode.InheritBan)) {
              HideDialogs();
              m.transitDialog.Open(m, TransitDialog.Type.InheritBan);
            }

            // No Service
            else if (g.net.CheckError(AppNet.ReturnCode.NotWorkJalriviaId)) {
              HideDialogs();
              m.transitDialog.Open(m, TransitDialog.Type.JalriviaId);
            }

            // バージョンアップ
            else if (g.net.CheckError(AppNet.ReturnCode.VersionMismatch)) {
              HideDialogs();
              m.transitDialog.Open(m, TransitDialog.Type.VersionUp);
            }

            // 未定義のエラー発生
            else {
              Error();
            }
            break;
        }
      }
    }

    private void DisConnect() {
      m.isConnecting = false;
      m.connectingPlateTween.isOn = false;
    }

    void Error() {
      // 通信が拒否されたとき
      GlobalObject g = GlobalObject.instance;

      m.genericDialog.tween.isOn = true;

      // The error text is the localized message with the network's own error message appended.
      m.genericDialog.infoLabel.text
        = g.homeStringList.GetString(HomeErrorEnum.Error_ManagerNet_CommunicationImpossible)
        + GlobalObject.instance.net.errorMessage;

      m.genericDialog.titleLabel.text
      = g.homeStringList.GetString(BootEnum.Title_CommunicationError);
    }

    /// <summary>
    /// ダイアログの消去
    /// </summary>
    private void HideDialogs() {
      // Only dialogs that are alive are switched off.
      foreach (Tween dialog in m.dialogs) {
        if (dialog.isAlive) {
          dialog.isOn = false;
        } // if
      } // foreach
    }

    public void ResetBackState() {
      backState = BackState.None;
    }
  }//End ConnectManager

  public class SkillParam {
    public float skillApplyRatio;//上昇○○
    public float skillKeepSec;// 継続時間
    public int skillKeepFrame;// skillKeepSec * 60
    public bool isAbs;//絶対値かどうかを区別

    public SkillParam() {
    }

    /// <summary>
    /// Builds the duration from the skill's phase, or from its coop rate when skillCoop is above 1,
    /// and the effect value from the first word of the script.
    /// </summary>
    public SkillParam(Chara chara, Skill skill, int skillCoop
        , System.Func<Skill, string[], float> phase_func, System.Func<Skill, string[], float> rate_func
        ) {
      // 実質スキルターン
      if (skillCoop > 1) {
        // Coop level 2 reads coopRate[0], so a rate of 500 gives 5 seconds.
        skillKeepSec = skill.coopRate[skillCoop - 2] / 100f;
      } else {
        skillKeepSec = skill.phase;
      }

      string[] param = skill.script.Split(' ');
      if (phase_func != null) {
        // Only the phase part of the duration is scaled, and any coop extra is added back
        // unchanged. With phase 5, a coop duration of 8 and a factor of 1.2, the result is 5 * 1.2
        // + 3 = 9.
        float baseValue = skillKeepSec - skill.phase;
        skillKeepSec = skill.phase * phase_func(skill, param) + baseValue;
      } // if

      //パッシブ貼りの計算
      if (chara != null && chara.isDefender && (skillKeepSec > 0)) {
        int addPhase = 0;
        var defender = (Defender)chara;
        if (LimitedAuraExecute.CommandAddSkillPhase(defender.limitedAuraAssists, out addPhase)) {
          skillKeepSec += addPhase;
          defender.RequestLimitedAuraEffect();
        }
      }

      // The duration is rounded half up to whole seconds before conversion, so 2.5 s gives 180
      // frames and 2.4 s gives 120.
      skillKeepFrame = FloatToInt(skillKeepSec) * 60;

      string[] attr = null;

      int nDamage = 0;
      float damageCoopRate = 0f;
      bool isPercent = false;

      // The first script word picks the effect kind, and an unknown word gives a ratio of 1.
      switch (param[0].ToLower()) {
        case "attack":
        case "armorpierce":
          // コープ効果を攻撃力に乗せる
          if (skillCoop > 1) {
            // Attack coop rates are divided by 100, while heal, revive and SP heal coop rates are
            // used as stored.
            skillApplyRatio = skill.coopRate[skillCoop - 2] / 100f;
          } else {
            SkillAttack attack = new SkillAttack(param);
            skillApplyRatio = attack.rate;
          }

          // skillApplyRatioの変更
          if (chara != null && chara.isDefender && skillApplyRatio > 0) {
            float add_attack = 0;
            var defender = (Defender)chara;
            if (LimitedAuraExecute.CommandAddSkillAttack(defender.limitedAuraAssists, out add_attack)) {
              skillApplyRatio += add_attack;
              defender.RequestLimitedAuraEffect();
            }
          }
          break;
        case "damage":
          SkillDamage damage;
          damage = new SkillDamage(param);
          // With coop, a flat damage skill keeps its damage and the coop rate apart, and the value
          // is formed after the HP correction below, only when a character is given.
          if (skillCoop > 1) {
            if (damage.attackType == SkillAttack.AttackType.Damage) {
              nDamage = damage.damage;
              damageCoopRate = skill.coopRate[skillCoop - 2] / 100f;
            } else { // % damage
              skillApplyRatio = skill.coopRate[skillCoop - 2] / 100f;
            }
          } else {
            if (damage.attackType == SkillAttack.AttackType.Damage) {
              skillApplyRatio = damage.damage;
            } else {
              skillApplyRatio = damage.rate;
            }
          }
          break;
        case "heal":
          SkillHeal heal;
          if (skillCoop > 1) {
            skillApplyRatio = skill.coopRate[skillCoop - 2];
          } else {
            heal = new SkillHeal(param);
            skillApplyRatio = heal.percent;
          }
          isPercent = true;
          break;
        case "revive":
          SkillRevive revive;
          if (skillCoop > 1) {
            skillApplyRatio = skill.coopRate[skillCoop - 2];
          } else {
            revive = new SkillRevive(param);
            skillApplyRatio = revive.percent;
          }
          break;
        case "spheal":
          SkillSPHeal spheal;
          spheal = new SkillSPHeal(param);
          if (skillCoop > 1) {
            skillApplyRatio = skill.coopRate[skillCoop - 2];
            if (spheal.healType == SkillSPHeal.HealType.Percent) {
              isPercent = true;
            }
          } else {
            if (spheal.healType == SkillSPHeal.HealType.Percent) {
              skillApplyRatio = spheal.percent;
              isPercent = true;
            } else {
              skillApplyRatio = spheal.heal;
            }
          }
          break;
        case "atkup":
          // The multiplier is the text after the 'x', so a token of x1.5 gives 1.5.
          attr = param[1].Split('x');
          skillApplyRatio = float.Parse(attr[1]);
          break;
        case "defup":
          if (param[1].Contains("x")){
            attr = param[1].Split('x');
            skillApplyRatio = float.Parse(attr[1]);
          } else {
            // A defup without 'x' is an absolute value and is marked with isAbs for the sign
            // formatting.
            skillApplyRatio = int.Parse(param[1]);
            isAbs = true;
          }
          break;
        case "aspup":
        case "rngup":
        case "spdup":
        case "rspup":
        case "mspup":
          skillApplyRatio = int.Parse(param[1]);
          isAbs = true;
          break;
        default:
          skillApplyRatio = 1f;
          break;
      } // switch

      // The last script word is the HP based correction. Its value is added using the character's
      // HP as a percentage.
      string hpChange = param[param.Length - 1];
      //補正値(減益時にマイナス)はここで計算できる
      if (chara != null) {
        float addValue = 0f;
        SkillCommandExecute.CommandChangeRate(hpChange, chara.HpRatio * 100f, out addValue);
        skillApplyRatio += addValue;

        if (nDamage != 0 && 0 < damageCoopRate) {
          // For example, damage 100 with a coop rate of 150 and no correction gives (100 + 0) *
          // 1.5 = 150.
          skillApplyRatio = (nDamage + addValue) * damageCoopRate;
        }
        if (isPercent) {
          // Percent heals are kept within 0 to 100, and only when a character is given.
          skillApplyRatio = Mathf.Clamp(skillApplyRatio, 0f, 100f);
        }
      }

      //SKILL_Type or RES_Element 取得テーブル内のadjust_param倍化処理
      if (rate_func != null) {
        skillApplyRatio *= rate_func(skill, param);

        const int floatDigit = 10;// 小数点第0桁目
        const float halfdigitDivissor = 0.1f;// 小数点第0.1桁目
        // 小数点第1位に切り上げ
        skillApplyRatio = (float)System.Math.Round(
          Mathf.CeilToInt(skillApplyRatio * floatDigit) * halfdigitDivissor, 1);
      } // if
    } // constructor

    /// <summary>
    /// Rounds half up, so 2.5 gives 3, 2.49 gives 2 and -0.5 gives 0.
    /// </summary>
    public int FloatToInt(float v) {
      // math.floorが小数点第一位以下が0.499～なら切り捨て、見たいな感じだから
      return Mathf.FloorToInt(v + 0.5f);
    }

    public string GetSkillParamText(Skill skill) {
      int skillKeepInt = FloatToInt(skillKeepSec);

      string skillKeepStr = skillKeepInt.ToString();
      // A negative phase shows an unlimited duration instead of the rounded seconds.
      if (skill.phase < 0) skillKeepStr = "∞";

      string applyStr  = "";
      if ( isAbs ){
        // Absolute values get a full-width sign and their magnitude, so -20 is shown as －20.
        string sign = (0.0f <= skillApplyRatio) ? "＋" : "－";
        applyStr = string.Format("{0}{1}",
          sign,//符号
          Mathf.Abs(skillApplyRatio)
          );
      } else {
        applyStr = skillApplyRatio.ToString();
      }

      // The skill's explanation uses {0} for the duration and {1} for the value.
      string txt = string.Format(skill.effectExplanationJP, skillKeepStr, applyStr);

      return txt;
    }
  }//End SkillParam

  public partial class SkillTarget {
    /// <summary>
    /// A target is either a character, or a map position when chara is null, and the position
    /// properties below follow that rule.
    /// </summary>
    public Chara chara;
    public Vector2 position;

    public SkillTarget(Vector2 position) {
      this.position = position;
    }

    public SkillTarget(Chara chara) {
      this.chara = chara;
    }

    public SkillTarget(SkillTarget src) {
      this.chara = src.chara;
      this.position = src.position;
    }

    /// <summary>
    /// These casts assume the character is of the matching kind. Check isAttacker or isDefender
    /// first.
    /// </summary>
    public Attacker attacker {
      get { return (Attacker)chara; }
    }

    public Defender defender {
      get { return (Defender)chara; }
    }

    public bool isChara {
      get { return (chara != null); }
    }

    public bool isPosition {
      get { return (chara == null); }
    }

    public bool isAttacker {
      get { return isChara && chara.isAttacker; }
    }

    public bool isDefender {
      get { return isChara && chara.isDefender; }
    }

    public bool isArenaNone {
      get { return isChara && chara.IsBattleType(); }
    }

    public bool isArenaDefender {
      get { return isChara && chara.IsDefenderType(); }
    }

    public bool isArenaOpponent {
      get { return isChara && chara.IsOpponentType(); }
    }

    public Vector2 validPosition {
      get { return (chara == null) ? position : chara.mapPosition; }
    }

    public Vector2 validCharaPosition {
      get { return (chara == null) ? position : (Vector2)chara.mapCharaPosition; }
    }

    public bool isPositionValid {
      get {
        // In arena battle, a defender target is valid only if it is a VIP or its deck icon is in
        // front. Every other target is valid.
        if (isArenaNone && isDefender) {
          return (chara.IsVip) ? true : defender.deckIcon.isFront;//vipは常に有効にする
        }
        return true;
      }
    }

    /// <summary>
    /// A skill that is not a loss always applies and sets isUp. A loss skill is blocked when the
    /// character resists it or its apply frame is 0, and isUp is left unchanged in that case.
    /// </summary>
    public bool CheckApplyParamSkill(SkillAlterParam skill, int applyFrame, ref bool isUp) {
      if (skill.IsLoss() == false) {
        isUp = true;
        return true;
      }

      //耐性がデバフ攻撃に優位だったら
      if (chara.IsAttribute(skill.GetResist()))
        {
        return false;
      }

      //反映ターンが終わってたら
      if (applyFrame == 0)
        {
        return false;
      }

      return true;
    }

    public static bool Any(System.Collections.Generic.List<Attacker> attackerList,
                           System.Collections.Generic.List<Defender> defenderList,
                           int typeMask, int attrMask) {
      // The defender list is checked only when no attacker matched.
      bool ret = Any(attackerList, typeMask, attrMask);
      if (!ret) {
        ret = Any(defenderList, typeMask, attrMask);
      }
      return ret;
    }
  }//End SkillTarget

  private class SummonFriendController {
    public const int DELAY_TIME = 3;
    //----
    public enum State {
      Init,
      ActingIn,
      Wait,
      ActingOut,
      End,
    }
    //----
    public State state;
    //----
    public SummonFriendText summonFriendText;
    /// <summary>
    /// MaxCount is the length of this array, so up to three summon texts can be placed.
    /// </summary>
    public Vector3[] basePointText = new Vector3[] {
        new Vector3(0, 0, 0),
        new Vector3(0, 85, 0),
        new Vector3(0, 170, 0),
    };
    //----
    public Vector3[] basePointPanel = new Vector3[] {
        new Vector3(0, 0, 0),
        Vector3.one,
        Vector3.one,
        new Vector3(0, 85, 0),
        new Vector3(0, -125, 0),
        Vector3.one,
        new Vector3(0, 170, 0),
        new Vector3(0, -40, 0),
        new Vector3(0, -250, 0),
    };
    //----
    public List<UserInfo> summonMembers = new List<UserInfo>();
    //----
    public List<SummonFriendFrame> summonFriendFrame
      = new List<SummonFriendFrame>();
    //----
    public void ClearPrefab() {
      if (summonFriendText != null) {
        Object.Destroy(summonFriendText.gameObject);
      }
      // Every frame is destroyed before the list is cleared.
      for (int i = summonFriendFrame.Count - 1; i >= 0; --i) {
        Object.Destroy(summonFriendFrame[i].gameObject);
      }
      summonFriendFrame.Clear();
    }
    //----
    public void ChangeState(State state) {
      this.state = state;
    }
    //----
    public bool IsFinishActing() {
      return (state == State.End);
    }
    //----
    public int MaxCount {
      get { return basePointText.Length; }
    }
  }

  private partial class TreasureBoxController {
    public const int DELAY_TIME = 3;
    //----
    public State state;
    //----
    public TreasureBoxInfoPanel panel;
    public TreasureBoxEffectLight light;
    //----
    public Vector3[] basePoint = new Vector3[] {
        new Vector3(340, -310, 0),
    };
    //----
    public List<TreasureBoxEffect> effects = new List<TreasureBoxEffect>();
    //位置の表入れ替え用パラメータ
    public List<int> indexSort = new List<int>();
    //位置示すパラメータ変更
    public TreasureBoxController() {
      // Field initializers run before this body, so ShaffleId sees the one base point and the
      // empty effects and indexSort lists.
      ShaffleId();
    }
  }
} //End Manager.cs
