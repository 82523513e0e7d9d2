/*
 * Runs the battle screen's visual effects, along with some dialog, error-retry and EULA button
 * handlers of the Manager partial class. The effect creators instantiate a prefab under a root
 * picked from the effect's EffectInfo and choose a sprite atlas by blend type. When no action is
 * given they use the animation's first action, and they queue the result through AddEffect.
 * FixedUpdateEffects advances and destroys live effects, merges the queue, and also drives boss
 * death bursts, rise labels and drops. The drops fly to fixed points and are tallied into
 * getUnitIds, getRing and getGemInfo. The dialog handlers share IsDialogClick and tween flags so
 * that each press acts only once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public partial class Manager : MonoBehaviour {

    #region setting
    /// <summary>
    /// Swaps the item dialog for the menu. IsDialogClick is set after the first accepted press, and
    /// while it stays set every dialog handler here returns early.
    /// </summary>
    private void OnPressGetItemBack(GameObject obj) {
        if (!IsEnableOnDialog(obj)) return;
        if (IsDialogClick) return;
        getItemDialog.isOn = false;
        menuDialog.isOn = true;
        menuDialog.type = Tween.Type.Left;
        IsDialogClick = true;
    }
    /// <summary>
    /// Confirms giving up: starts the give-up connection and plays the select sound, guarded the
    /// same way as the other dialog presses.
    /// </summary>
    private void OnPressExitYes(GameObject obj) {
        if (!IsEnableOnDialog(obj)) return;
        if (IsDialogClick) return;
        StartConnectGiveup();
        go.PlaySe("button_select");
        IsDialogClick = true;
    }
    private void OnPressExitNo(GameObject obj) {
        if (!IsEnableOnDialog(obj)) return;
        if (IsDialogClick) return;
        exitDialog.isOn = false;
        menuDialog.isOn = true;
        menuDialog.type = Tween.Type.Left;
        go.PlaySe("button_select");
        IsDialogClick = true;
    }
    #endregion
    #region shop
    private GemButton CreateGemButton(int i, GemInfo gemInfo) {
        // Buttons stack downward 120 units apart from y = -250, so index 2 sits at -490. Each
        // tween delay is 0.1 longer than the one above, so the buttons appear in sequence.
        GemButton buyButton = GameObjectExtension.Instantiate<GemButton>(buyGemButtonPrefab, shopDialogButtonRoot, new Vector3 (0.0f, (float) (-250 - 120 * i), 0.0f));
        buyButton.target = this.gameObject;
        buyButton.tween.delay = (float) i * 0.1f;
        buyButton.gemInfo = gemInfo;
        return buyButton;
    }
    #endregion

    #region error

    /// <summary>
    /// Stores the type so the Ok, Retry and Retire handlers know which failed request they are
    /// handling. For a failed continue, the continue dialog is also slid out to the left so the
    /// error dialog replaces it.
    /// </summary>
    void OpenErrorDungeonDialog(ErrorDungeonDialog.Type type) {
        errorDungeonDialogType = type;
        errorDungeonDialog.tween.isOn = true;
        errorDungeonDialog.tween.type = Tween.Type.Right;
        errorDungeonDialog.SetupDialog(type);
        if (type == ErrorDungeonDialog.Type.ErrorContinue) {
            continueDialog.isOn = false;
            continueDialog.outType = Tween.Type.Left;
        }
    }

    void OnPressErrorDungeonOk() {
        switch (errorDungeonDialogType) {
            case ErrorDungeonDialog.Type.ErrorContinue:
                break;
            case ErrorDungeonDialog.Type.ErrorClear:
                break;
        }
    }
    /// <summary>
    /// Retry reissues the failed request with the results gathered so far. A continue goes to the
    /// treasure-hunter or the normal continue connection. A clear goes to HxM first, then
    /// treasure-hunter, then the normal clear. The error dialog then closes to the left.
    /// </summary>
    void OnPressErrorDungeonRetry() {
        switch (errorDungeonDialogType) {
            case ErrorDungeonDialog.Type.ErrorContinue:
                if (isTreasureHunter) {
                    connectManager.Start(new ConnectTypeTreasureHunterContinue());
                } else {
                    connectManager.Start(new ConnectTypeContinue());
                }
                break;
            case ErrorDungeonDialog.Type.ErrorClear:
                if (isHxM) {
                    StartConnectHxMClear();
                } else if (isTreasureHunter) {
                    // The treasure-hunter clear sends the three deck lists rather than the ring,
                    // unit and gem drops that the normal clear sends.
                    connectManager.Start(new ConnectTypeTreasureHunterClear(mainDecks, subDecks, deadDecks, useAuraBookCount));
                } else {
                    connectManager.Start(new ConnectTypeClear(getRing, realGetUnitIds, realGetGemInfo, useAuraBookCount));
                }
                break;
        }
        errorDungeonDialog.tween.isOn = false;
        errorDungeonDialog.tween.type = Tween.Type.Left;
    }
    void StartConnectHxMClear() {
        // Sends the ring total, the current map index and the bits exported by hxmRewardMgr,
        // together with the aura book count.
        connectManager.Start(new ConnectTypeHxMClear(getRing, mapIndex, hxmRewardMgr.ExportBits(), useAuraBookCount));
    }
    /// <summary>
    /// Retire closes the error dialog to the left and opens the give-up dialog from the right,
    /// whatever the stored error type.
    /// </summary>
    void OnPressErrorDungeonRetire () {
        switch (errorDungeonDialogType) {
            case ErrorDungeonDialog.Type.ErrorContinue:
                break;
            case ErrorDungeonDialog.Type.ErrorClear:
                break;
        }
        errorDungeonDialog.tween.isOn = false;
        errorDungeonDialog.tween.type = Tween.Type.Left;
        giveUpDialog.isOn = true;
        giveUpDialog.type = Tween.Type.Right;
    }
    /// <summary>
    /// Ignores the press unless the dialog is shown and not mid-animation, then hides it. A pending
    /// retryPurchase resends the stored order first. While a connection is running nothing more
    /// happens. Otherwise a pending back state is consumed, and only when there is none does an
    /// open shop give way to the no-gem dialog.
    /// </summary>
    void OnPressGenericDialogOk() {
        if (!genericDialog.tween.isOn || genericDialog.tween.IsActive) {
            return;
        }
        genericDialog.tween.isOn = false;

        if (PurchaseManager.instance.retryPurchase != null) {
            retrySendOrder();
        }
        if (isConnecting) return;

        if (connectManager.backState != Manager.ConnectManager.BackState.None) {
            switch (connectManager.backState) {
                case Manager.ConnectManager.BackState.Keep:
                    break;
            }
            // Clearing the back state here means it is acted on for one dialog press only.
            connectManager.ResetBackState();
            return;
        }
        if (shopDialog.isOn) {
            shopDialog.isOn = false;
            shopDialog.outType = Tween.Type.Right;
            noGemDialog.isOn = true;
            noGemDialog.type = Tween.Type.Left;
        }
    }

    /// <summary>
    /// Static, so it needs no Manager instance; it does nothing when no purchase parameters are
    /// stored.
    /// </summary>
    public static void retrySendOrder() {
        if (PurchaseManager.instance.purchaseParam == null) {
            return;
        }
        EndPurchaseOrder(PurchaseManager.instance.purchaseParam);
    }

    #endregion

    #region debug

    /// <summary>
    /// Forwards to the debug panel, so debugPanel must be assigned before this is read.
    /// </summary>
    Tween menuTween {
        get {
            return debugPanel.menuTween;
        }
    }

    Tween debugMenuTween {
        get {
            return debugPanel.debugMenuTween;
        }
    }

    /// <summary>
    /// With the Conditional attribute, calls to this method are compiled out unless DEBUG_ROM is
    /// defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_ROM")]
    void DebugDumpStageDistributes() {
        for (int i = 0; i < stageInfo.mapCount; i++) {
        }
    }

    [System.Diagnostics.Conditional("DEBUG_ROM")]
    void DebugDumpMapDistributes() {
        // Builds space-separated lists of ring drop values and dropping enemy indexes, then egg
        // entries as 1-based "(#wave-index)". For example, waveIndex 0 with index 2 gives
        // "(#1-3),".
        string str = "ジェニー ";
        foreach (int posIndex in dropRingList) {
            str = str + posIndex.ToString() + " ";
        }

        str = "ジェニードロップ敵番号: ";
        foreach (int pos in dropRingIndexList) {
            str = str + pos.ToString() + " ";
        }

        str = "ザコカードドロップ敵番号: ";
        foreach (DistributeEggs d in mapEggs.eggs) {
            str += string.Format("(#{0}-{1}),", d.waveIndex + 1, d.index + 1);
        }
    }
    #endregion

    /// <summary>
    /// Both condition buttons activate the EULA window's children, then open the proxy for their
    /// own phase with BackState.Keep.
    /// </summary>
    void OnClickCondition1 () {
        EulaTween.GetComponent<EulaWindow>().activeChilds(true);
        OpenEulaProxy(AppNet.Phase.Eulacommerce, ConnectManager.BackState.Keep);
    }

    void OnClickCondition2 () {
        EulaTween.GetComponent<EulaWindow>().activeChilds(true);
        OpenEulaProxy(AppNet.Phase.EulaSettle, ConnectManager.BackState.Keep);
    }

    /// <summary>
    /// Ignores the press while the EULA tween is not alive or still animating. It returns to the
    /// shop step that was open. Age input and charge consent first run ConfirmAgeAction and reopen
    /// their page in its callback; otherwise the shop dialog is reopened directly.
    /// </summary>
    void OnButtonShowEulaReturnFromEula () {
        if (!EulaTween.isAlive || EulaTween.IsActive) return;

        if (shopInputAgeDialog.isOn) {
            ConfirmAgeAction(ConfirmAgePhase.Other, () => {
                OpenPage(ConfirmAgePhase.InputAge, EulaTween, shopInputAgeDialog);
            });
        } else if (shopChargeConsentConfirmDialog.isOn) {
            ConfirmAgeAction(ConfirmAgePhase.Other, () => {
                OpenPage(ConfirmAgePhase.ChargeConsentConfirm, EulaTween, shopChargeConsentConfirmDialog);
            });
        } else {
            OpenPage(EulaTween, shopDialog);
        }
    }

    #region effect
    /// <summary>
    /// Uses two passes. The first destroys every auto-remove effect and removes it from the list;
    /// effects not marked auto-remove survive. The second rebuilds the list without null entries.
    /// Unity's overloaded == reports destroyed components as null, so effects destroyed elsewhere
    /// are purged as well.
    /// </summary>
    void ClearEffects() {
        List<EffectBase> removeList = new List<EffectBase>();
        foreach (EffectBase effect in effects) {
            if (effect.isAutoRemove) {
                removeList.Add(effect);
            }
        }
        // Removal is deferred to a second loop because changing effects inside its own foreach
        // would throw InvalidOperationException.
        foreach (EffectBase effect in removeList) {
            DestroyObject(effect.gameObject);
            effects.Remove(effect);
        }
        List<EffectBase> newList = new List<EffectBase>();
        foreach (EffectBase effect in effects) {
            if (effect != null) {
                newList.Add(effect);
            }
        }
        effects.Clear();
        effects.AddRange(newList);
    }

    /// <summary>
    /// Works like ClearEffects, except that auto-remove CharaAnimEffects whose IsUsageMapEffect is
    /// true are kept rather than destroyed.
    /// </summary>
    void ClearEffectsContinue() {
        List<EffectBase> removeList = new List<EffectBase>();
        foreach (EffectBase effect in effects) {
            if (!effect.isAutoRemove) continue;
            if (effect is CharaAnimEffect) {
                var anim = effect as CharaAnimEffect;
                if (anim.IsUsageMapEffect) continue;
            }
            removeList.Add(effect);
        }
        foreach (EffectBase effect in removeList) {
            DestroyObject(effect.gameObject);
            effects.Remove(effect);
        }
        List<EffectBase> newList = new List<EffectBase>();
        foreach (EffectBase effect in effects) {
            if (effect != null) {
                newList.Add(effect);
            }
        }
        effects.Clear();
        effects.AddRange(newList);
    }

    /// <summary>
    /// Destroys every rise label whatever its animation state and empties the list.
    /// </summary>
    void ClearRiseLabels() {
        foreach (RiseLabel r in riseLabels) {
            DestroyObject(r.gameObject);
        }
        riseLabels.Clear();
    }

    /// <summary>
    /// New effects go to newEffects rather than effects because FixedUpdateEffects may be iterating
    /// effects when one is created. The queue is merged after that loop. Null is ignored.
    /// </summary>
    public void AddEffect(EffectBase effect) {
        if (effect == null) {
            return;
        }
        newEffects.Add(effect);
    }

    /// <summary>
    /// Uses a white tint and a null action, so the animation's first action is chosen later.
    /// </summary>
    public CharaAnimEffect CreateDeckAnimEffect(Vector3 position, int id, float baseLine = 50f) {
        return CreateDeckAnimEffect(position, id, Color.white, null, baseLine);
    }

    /// <summary>
    /// Returns null when the id has no EffectInfo. Otherwise effects with Blend go under
    /// deckBlendEffect, and every other blend type goes under deckAdditiveEffect.
    /// </summary>
    public CharaAnimEffect CreateDeckAnimEffect(Vector3 position, int id, Color color, string action, float baseLine = 50f) {
        EffectInfo e = go.GetEffectCharaInfo(id);
        if (e == null) return null;
        Transform blendRoot = (e.blendType == EffectInfo.BlendType.Blend) ? deckBlendEffect : deckAdditiveEffect;
        var prefab = charaAnimEffectPrefab;
        return CreateDeckAnimEffect(position, id, color, action, prefab, blendRoot, baseLine);
    }

    /// <summary>
    /// Instantiates at the Y-flipped position and sets the atlas. When action is null it falls back
    /// to the first action, and it stays null if the id has no animation. The effect is then
    /// initialised with DeckAnimEffect usage and queued.
    /// </summary>
    public CharaAnimEffect CreateDeckAnimEffect(Vector3 position, int id, Color color, string action, GameObject prefab, Transform parent, float baseLine) {
        CharaAnimEffect eff = GameObjectExtension.Instantiate<CharaAnimEffect>(prefab, parent, position.FlipY());
        if (eff.sprite != null) {
            EffectInfo ec = go.GetEffectCharaInfo(id);
            if (ec != null) {
                // Blend maps to atlasBlend and Add to atlasAdditive; any other blend type gets
                // atlasSubtraction.
                eff.sprite.atlas = (ec.blendType == EffectInfo.BlendType.Blend) ? go.atlasBlend : (ec.blendType == EffectInfo.BlendType.Add) ? go.atlasAdditive : go.atlasSubtraction;
            }
        }
        if (action == null) {
            CharaAnim2 anim = go.GetEffectCharaAnim2(id);
            if (anim != null) {
                // Requires the animation to have at least one action.
                action = anim.actions[0].name;
            }
        }
        eff.Init(id, action, color, baseLine, CharaAnimEffect.Usage.DeckAnimEffect);
        AddEffect(eff);
        return eff;
    }

    public CharaAnimEffect CreateCharaAnimEffect(Vector3 position, int id, float baseLine = 50f) {
        return CreateCharaAnimEffect(position, id, Color.white, null, baseLine);
    }

    public CharaAnimEffect CreateCharaAnimEffect(Vector3 position, int id, Color color, float baseLine = 50f) {
        return CreateCharaAnimEffect(position, id, color, null, baseLine);
    }

    public CharaAnimEffect CreateCharaAnimEffect(Vector3 position, int id, string action, float baseLine = 50f) {
        return CreateCharaAnimEffect(position, id, Color.white, action, baseLine);
    }

    /// <summary>
    /// Returns null for an unknown id. The parent is picked by layer and then blend: Under and Over
    /// each split into a blend or an additive root, and any other layer goes under charaRoot.
    /// </summary>
    public CharaAnimEffect CreateCharaAnimEffect(Vector3 position, int id, Color color, string action, float baseLine = 50f) {
        EffectInfo e = go.GetEffectCharaInfo(id);
        if (e == null) return null;
        Transform parent;
        if (e.layerType == EffectInfo.LayerType.Under) {
            parent = (e.blendType == EffectInfo.BlendType.Blend) ? blendEffectUnderRoot : additiveEffectUnderRoot;
        } else if (e.layerType == EffectInfo.LayerType.Over) {
            parent = (e.blendType == EffectInfo.BlendType.Blend) ? blendEffectOverRoot : additiveEffectOverRoot;
        } else {
            parent = charaRoot;
        }
        var prefab = charaAnimEffectPrefab;
        return CreateCharaAnimEffect(position, id, color, action, prefab, parent, baseLine);
    }

    /// <summary>
    /// Same steps as the deck variant, but the effect is tagged with CharaEffect usage.
    /// </summary>
    public CharaAnimEffect CreateCharaAnimEffect(Vector3 position, int id, Color color, string action, GameObject prefab, Transform parent, float baseLine) {
        CharaAnimEffect eff = GameObjectExtension.Instantiate<CharaAnimEffect>(prefab, parent, position.FlipY());
        if (eff.sprite != null) {
            EffectInfo ec = go.GetEffectCharaInfo(id);
            if (ec != null) {
                eff.sprite.atlas = (ec.blendType == EffectInfo.BlendType.Blend) ? go.atlasBlend : (ec.blendType == EffectInfo.BlendType.Add) ? go.atlasAdditive : go.atlasSubtraction;
            }
        }
        if (action == null) {
            CharaAnim2 anim2 = go.GetEffectCharaAnim2(id);
            if (anim2 != null) {
                action = anim2.actions[0].name;
            }
        }
        eff.Init(id, action, color, baseLine, CharaAnimEffect.Usage.CharaEffect);
        AddEffect(eff);
        return eff;
    }

    /// <summary>
    /// Effects and boss bursts update only while the phase is active or is Effect, EnterExit or
    /// TreasureBox. Rise labels update whenever the game is unpaused. Drops update only when the
    /// game is unpaused and the phase is active.
    /// </summary>
    void FixedUpdateEffects() {
        if (isPhaseActive || phase == Phase.Effect || phase == Phase.EnterExit || phase == Phase.TreasureBox) {
            List<EffectBase> removeList = new List<EffectBase>();
            foreach (EffectBase effect in effects) {
                // While paused only effects flagged isAlwaysRun advance. During a skill phase,
                // attack effects are neither updated nor removed.
                if (!effect.isAlwaysRun && isPause) continue;
                if (isPhaseSkill && (effect is AttackEffect || effect is AttackAnimEffect)) continue;
                bool isAlive = effect.MyUpdate();
                // An effect is removed when it sets isRemove, or when it is auto-remove and
                // MyUpdate returned false. A non-auto-remove effect stays even after MyUpdate
                // returns false. Its GameObject is destroyed at once, but removal from the list
                // waits until the loop ends.
                if (effect.isRemove || (effect.isAutoRemove && !isAlive)) {
                    removeList.Add(effect);
                    DestroyObject(effect.gameObject);
                }
            }

            foreach (EffectBase effect in removeList) {
                effects.Remove(effect);
            }
            // Effects created during this call, including the boss bursts below, wait in
            // newEffects until the next call merges them.
            effects.AddRange(newEffects);
            newEffects.Clear();

            List<BossDeadEffect> removeDeadEffects = new List<BossDeadEffect>();
            foreach (var effect in bossDeadEffects) {
                // frame is incremented before the test, so a burst is dropped once frame exceeds
                // EffectCutInFrame but still spawns on that last pass. On frames where frame % 7
                // is 4 (4, 11, 18) it adds a burst effect with an offset scaled by 200 on both
                // axes. On frames where frame % 7 is 0 (7, 14, 21) it adds a wider, flatter effect
                // scaled 300 by 100, with a sound.
                if (++effect.frame > EffectCutInFrame) {
                    removeDeadEffects.Add(effect);
                }
                if (effect.frame % 7 == 4) {
                    CreateCharaAnimEffect(effect.mapPosition + new Vector3((Rnd.value - 0.5f) * 200, (Rnd.value - 0.5f) * 200, 0), 5045, 50);
                }
                if (effect.frame % 7 == 0) {
                    CreateCharaAnimEffect(effect.mapPosition + new Vector3((Rnd.value - 0.5f) * 300, (Rnd.value - 0.5f) * 100, 0), 5013, 50);
                    go.PlaySe("attack_physical");
                }
            }
            foreach (var effect in removeDeadEffects) {
                bossDeadEffects.Remove(effect);
            }
        }

        if (!isPause) {
            List<RiseLabel> removeRiseLabels = new List<RiseLabel>();
            foreach (var l in riseLabels) {
                // MyFixedUpdate returning false means the label has finished; it is destroyed now
                // and removed from the list after the loop.
                if (!l.MyFixedUpdate()) {
                    removeRiseLabels.Add(l);
                    DestroyObject(l.gameObject);
                }
            }
            foreach (var l in removeRiseLabels) {
                riseLabels.Remove(l);
            }
        }
        if (!isPause && isPhaseActive) {
            List<DropEgg> removeList = new List<DropEgg>();
            foreach (DropEgg e in dropEggs) {
                // After EffectCutInFrame, each step moves the egg 12% of the way toward (468,
                // -32). Scale follows a damped spring toward 1.2: velocity gains 20% of the gap
                // and keeps 80% of itself. Alpha is 1 until frame 50 and falls to 0 at frame 60;
                // frame 55 gives 0.5.
                Vector3 pos = new Vector3(468, -32, 0);
                Vector3 scl = new Vector3(1.2f, 1.2f, 1f);
                e.frame++;
                if (e.frame > EffectCutInFrame) {
                    e.transform.localPosition = Vector3.Lerp(e.transform.localPosition, pos, 0.12f);
                }
                e.scaleVelocity += (scl - e.transform.localScale) * 0.2f;
                e.scaleVelocity *= 0.8f;
                e.transform.localScale += e.scaleVelocity;
                e.sprite.color = new Color(1, 1, 1, Mathf.Clamp(1.0f - (e.frame - 50) / 10.0f, 0, 1));
                // At EffectCutInFrame + 10 the egg is collected and getItemFrame is set to
                // EffectCutInFrame. Unit ids are capped at 12, and eggs beyond that are destroyed
                // without being recorded.
                if (e.frame >= EffectCutInFrame + 10) {
                    if (getUnitIds.Count < 12) {
                        getUnitIds.Add(e.unitId);
                        getItemFrame = EffectCutInFrame;
                    }
                    removeList.Add(e);
                    GameObject.Destroy(e.gameObject);
                }
            }
            foreach (DropEgg e in removeList) {
                dropEggs.Remove(e);
            }

            List<DropRing> removeList2 = new List<DropRing>();
            // Rings start moving toward (22, -68) from their first frame and fade between frames
            // 20 and 30. At EffectCutInFrame they add their value to getRing, with no cap.
            foreach (DropRing e in dropRings) {
                Vector3 pos = new Vector3(22, -68, 0);
                e.frame++;
                if (e.frame > 0) {
                    e.transform.localPosition = Vector3.Lerp(e.transform.localPosition, pos, 0.12f);
                }
                e.sprite.color = new Color(1, 1, 1, Mathf.Clamp(1.0f - (e.frame - 20) / 10.0f, 0, 1));
                if (e.frame >= EffectCutInFrame) {
                    getRing += e.ring;
                    removeList2.Add(e);
                    GameObject.Destroy(e.gameObject);
                }
            }
            foreach (DropRing e in removeList2) {
                dropRings.Remove(e);
            }

            List<DropGem> removeList3 = new List<DropGem>();
            foreach (DropGem e in dropGems) {
                // Gems move and scale like eggs but head to (394, -52, -5). After
                // EffectCutInFrame, a sparkle spawns on frames where (frame - 31) is a multiple of
                // 7, with action "rare" plus the type number. For example, type 2 gives "rare2".
                Vector3 pos = new Vector3(394, -52, -5);
                Vector3 scl = new Vector3(1.2f, 1.2f, 1f);
                e.frame++;
                if (e.frame > EffectCutInFrame) {
                    e.transform.localPosition = Vector3.Lerp(e.transform.localPosition, pos, 0.12f);
                }
                if (e.frame > EffectCutInFrame && (e.frame - 31) % 7 == 0) {
                    string action = string.Format("rare{0}", (int)(e.type));
                    Vector3 v = e.transform.localPosition;
                    // Subtracting (-32, 32) shifts the sparkle 32 right and 32 down before the Y
                    // flip.
                    v -= new Vector3(-32, 32);
                    e.AddEffect(CreateCharaAnimEffect(v.FlipY(), 5053, action, 50));
                }
                e.scaleVelocity += (scl - e.transform.localScale) * 0.2f;
                e.scaleVelocity *= 0.8f;
                e.transform.localScale += e.scaleVelocity;
                e.sprite.color = new Color(1, 1, 1, Mathf.Clamp(1.0f - (e.frame - 50) / 10.0f, 0, 1));
                if (e.frame >= EffectCutInFrame + 10) {
                    // Gem records are capped at 99. getGem, indexed by rarity, only counts gems
                    // that were recorded.
                    if (getGemInfo.Count < 99) {
                        GemDropInfo g = new GemDropInfo();
                        g.rarity = e.type;
                        getGemInfo.Add(g);
                        getGemFrame = EffectCutInFrame;
                        getGem[(int)e.type]++;
                    }
                    removeList3.Add(e);
                    GameObject.Destroy(e.gameObject);
                }
            }
            foreach (DropGem e in removeList3) {
                dropGems.Remove(e);
            }
        }
    }

    /// <summary>
    /// Map attribute bit 2 takes priority over bit 4. With bit 4 the id becomes 5048 and nothing
    /// spawns. The effect is jittered by Rnd.value * 60 - 30 on x and Rnd.value * 10 - 5 on y.
    /// lastWalkSeFrame only advances when more than 3 frames have passed since it was last set.
    /// </summary>
    void CreateMoveEffect(Vector3 mapPosition) {
        int effectIndex = 5015;
        int mapAttr = map.GetAttr(mapPosition);
        if ((mapAttr & 2) != 0) {
            effectIndex = 5016;
        } else if ((mapAttr & 4) != 0) {
            effectIndex = 5048;
        }
        if (effectIndex != 5048 && effectIndex >= 0) {
            Vector3 v = new Vector3(Rnd.value * 60 - 30, Rnd.value * 10 - 5, 0);
            CreateCharaAnimEffect(mapPosition + v, effectIndex, 50);
            if (totalFrame > lastWalkSeFrame + 3) {
                lastWalkSeFrame = totalFrame;
            }
        }
    }

    /// <summary>
    /// Spawns only when attribute bit 16 is set, with half the horizontal jitter of
    /// CreateMoveEffect.
    /// </summary>
    void CreateSlowMoveEffect(Vector3 mapPosition) {
        int mapAttr = map.GetAttr(mapPosition);
        if ((mapAttr & 16) != 0) {
            Vector3 v = new Vector3(Rnd.value * 30 - 15, Rnd.value * 10 - 5, 0);
            CreateCharaAnimEffect(mapPosition + v, 5050, 50);
        }
    }

    /// <summary>
    /// Arena battles go through AddArenaGion. Otherwise the offset (Rnd.value - 0.5, -2) is scaled
    /// by screenMarginCenter and mag; with Rnd.value 0.75 and mag 1, that gives x = 0.25 and y = -2
    /// screen margins.
    /// </summary>
    public CharaAnimEffect AddGion(Chara chara, int effectId, Color color, float mag = 1) {
        if (isArena) {
            return AddArenaGion(chara, effectId, color);
        }
        return CreateCharaAnimEffect(chara.mapCharaPosition + new Vector3(Rnd.value - 0.5f, -2, 0) * screenMarginCenter * mag, effectId, color, 50);
    }

    public CharaAnimEffect AddArenaGion(Chara chara, int effectId, Color color) {
        // gionCount runs 1, 2, 3, 4, 5 and then wraps to 0, so the offset scale 0.5 + count * 0.5
        // cycles from 1.0 up to 3.0 and then 0.5. gionFrames takes the total frames of the first
        // action facing Down.
        if (++chara.gionCount > 5) chara.gionCount = 0;
        string action = null;
        CharaAnim2 anim = go.GetEffectCharaAnim2(effectId);
        if (anim != null) {
            action = anim.actions[0].name;
        }
        // The animation length is only read when the effect has an animation.
        if (anim != null) {
            var act = anim.GetAction(action, Dir16.Down);
            chara.gionFrames = act.GetTotalFrame();
        }

        return CreateCharaAnimEffect(chara.mapCharaPosition + new Vector3(Rnd.value - 0.5f, -2, 0) * screenMarginCenter * (0.5f + chara.gionCount * 0.5f), effectId, color, 50);
    }

    public CharaAnimEffect CreateSkillAttackEffect(Vector3 position) {
        // An 80/255 grey tint applied to the same id used by boss death bursts.
        Color c = new Color(80 / 255.0f, 80 / 255.0f, 80 / 255.0f);
        return CreateCharaAnimEffect(position, 5045, c, 50);
    }

    public CharaAnimEffect CreateSkillParamEffect(Vector3 position, Skill skill) {
        // Series other than Recover, ParamUp and ParamDown pass id -1 through unchanged.
        int type = -1;
        switch ((Skill.Series)skill.series) {
            case Skill.Series.Recover:
                type = 5036;
                break;
            case Skill.Series.ParamUp:
                type = 5035;
                break;
            case Skill.Series.ParamDown:
                type = 5043;
                break;
        }
        return CreateCharaAnimEffect(position, type, 50);
    }

    /// <summary>
    /// hitIndex is the attacker's hitCount plus addHitIndex, or just addHitIndex when there is no
    /// attacker. Fire uses its own AttackEffect prefab. Every other type uses an AttackAnimEffect
    /// with anim id 5034, baseLine 20, and the player param color for the type's integer value.
    /// Both sit under additiveEffectOverRoot at the Y-flipped source.
    /// </summary>
    public EffectBase CreateAttackEffect(AttackEffect.Type type, Vector3 src, Vector3 dst, Chara attack = null, Chara damage = null, int addHitIndex = 0) {
        int hitIndex = (attack != null) ? attack.hitCount : 0;
        hitIndex += addHitIndex;
        if (type == AttackEffect.Type.Fire) {
            var prefab = attackEffectFirePrefab;
            AttackEffect fire = GameObjectExtension.Instantiate<AttackEffect>(prefab, additiveEffectOverRoot, src.FlipY());
            fire.Init(type, src, dst, attack, damage, hitIndex);
            AddEffect(fire);
            return fire;
        }
        //その他AttackAnimEffect
        {
            var prefab = attackAnimEffectPrefab;
            AttackAnimEffect eff = GameObjectExtension.Instantiate<AttackAnimEffect>(prefab, additiveEffectOverRoot, src.FlipY());
            {

                int animId = 5034;
                if (eff.sprite != null) {
                    EffectInfo ec = go.GetEffectCharaInfo(animId);
                    if (ec != null) {
                        eff.sprite.atlas = (ec.blendType == EffectInfo.BlendType.Blend) ? go.atlasBlend : (ec.blendType == EffectInfo.BlendType.Add) ? go.atlasAdditive : go.atlasSubtraction;
                    }
                }
                // action starts as null, so the first-action lookup always runs.
                string action = null;
                if (action == null) {
                    CharaAnim2 anim = go.GetEffectCharaAnim2(animId);
                    if (anim != null) {
                        action = anim.actions[0].name;
                    }
                }
                float baseLine = 20f;
                Color color = GlobalObject.instance.playerParamInfo.GetTypeColor((int)type);
                eff.Init(animId, action, color, baseLine, src, dst, attack, damage, hitIndex);
            }
            AddEffect(eff);
            return eff;
        }
    }

    /// <summary>
    /// Unlike the other creators, the position is not Y-flipped; the effect is initialised with
    /// anim 5068 only.
    /// </summary>
    public TreasureBoxEffect CreateTreasureBoxEffect(Vector3 position) {
        GameObject prefab = treasureBoxEffectPrefab;
        TreasureBoxEffect eff = GameObjectExtension.Instantiate<TreasureBoxEffect>(prefab, additiveEffectOverRoot, position);
        {
            int animId = 5068;
            if (eff.sprite != null) {
                EffectInfo ec = go.GetEffectCharaInfo(animId);
                if (ec != null) {
                    eff.sprite.atlas = (ec.blendType == EffectInfo.BlendType.Blend) ? go.atlasBlend : (ec.blendType == EffectInfo.BlendType.Add) ? go.atlasAdditive : go.atlasSubtraction;
                }
            }
            eff.Init(animId);
        }
        AddEffect(eff);
        return eff;
    }

    /// <summary>
    /// Starts almost invisible at scale 0.01, with targetScale and an upward velocity of (0, 1, 0).
    /// Adding it to riseLabels lets FixedUpdateEffects animate it and destroy it when it finishes.
    /// </summary>
    RiseLabel CreateRiseLabel(Vector3 position, string text, Color color, float scale = 1.0f, RiseLabel.ScaleType scaleType = RiseLabel.ScaleType.Normal) {
        RiseLabel riseLabel = GameObjectExtension.Instantiate<RiseLabel>(riseLabelPrefab, riseLabelRoot, position);
        riseLabel.type = RiseLabel.Type.Rise;
        riseLabel.SetLabel(text, color);
        riseLabel.velocity = new Vector3(0, 1, 0);
        riseLabel.scale = 0.01f;
        riseLabel.targetScale = scale;
        riseLabel.scaleType = scaleType;

        riseLabels.Add(riseLabel);
        return riseLabel;
    }

    #endregion

}
