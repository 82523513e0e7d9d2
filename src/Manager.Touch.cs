/*
 * Handles player input in battle: deck-icon taps, deck-icon drops, and the auto-battle,
 * fast-forward and aura-book buttons, plus the per-step update loop. A tap on a deck icon first
 * tries to start a skill confirmation and only then tries to open the sub-deck dialog. A drop
 * swaps front and back icons in the same column, then fills gaps and promotes living back members.
 * Afterwards it sets enter and exit cut-in frames for defenders whose on-map state changed.
 * FixedUpdate runs timers and markers even while paused, and repeats the game-step update by the
 * fast-forward factor.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class Manager : MonoBehaviour
{
    void OnTouchDeck()
    {
        // The skill check has priority: if it takes the tap, the sub-deck check never runs.
        if (CheckTouchDeckSkill())
            return;

        if (CheckTouchDeckSubMember())
            return;
    }

    bool CheckTouchDeckSkill()
    {
        if (phase != Phase.Game)
            return false;

        // selectDefender is assigned before the checks below, so it keeps this value even when the
        // method returns false.
        selectDefender = selectDeckIcon.defender;

        if (selectDefender == null)
            return false;

        if (!selectDefender.isAlive)
            return false;

        if (!selectDefender.isExecSkill)
            return false;

        mapScrollManager.ResetZoom();

        StartSkillConfirm(selectDefender);

        return true;
    }

    /// <summary>
    /// Opens the sub-deck dialog only for a dead defender whose change icon allows a swap, in the
    /// Game or Deploy phase. For a double character, a partner must exist and must not be a living
    /// double character.
    /// </summary>
    bool CheckTouchDeckSubMember()
    {
        if (!isChangeSubDeck)
            return false;

        if (phase != Phase.Game && phase != Phase.Deploy)
            return false;

        if (selectDeckIcon.defender == null)
            return false;

        if (selectDeckIcon.defender.isAlive)
            return false;

        if (!selectDeckIcon.subDeckChangeIcon.CanChange)
            return false;

        Defender defender = GetPartnerDefender(selectDeckIcon.defender);

        if (selectDeckIcon.defender.isDoubleCharacter)
        {
            if (defender != null)
            {
                if (defender.isDoubleCharacter && defender.isAlive)
                    return false;
            }
            else
            {
                return false;
            }
        }

        go.PlaySe(SeName.button_select);

        // The partner counts as dead when it is missing or not alive. The dialog receives this
        // flag.
        bool isPartnerDead = false;

        if (defender != null)
        {
            if (defender.isAlive)
                isPartnerDead = false;
            else
                isPartnerDead = true;
        }
        else
        {
            isPartnerDead = true;
        }

        subDeckDialog.Open(selectDeckIcon.defender, subDecks, isPartnerDead);

        return true;
    }

    /// <summary>
    /// Radius sets the outer circle and radius the inner one, and each scale is a diameter. For
    /// example, Radius 5 and radius 3 give scales of (10,10,1) and (6,6,1). The second circle shows
    /// only when Radius is larger; otherwise it is hidden.
    /// </summary>
    void DispRangeCircle(Vector2 position, int Radius, int radius, bool isAttacker = true)
    {
        rangeCircle.GetComponent<Renderer>().enabled = true;
        rangeCircle.transform.localPosition = position.FlipY();
        rangeCircle.transform.localScale = new Vector3(0f, 0f, 1f) + (new Vector3((float)Radius, (float)Radius, 0f) * 2f);

        SetRangeCircleColor(rangeCircle, Radius, radius, isAttacker);

        if (Radius > radius)
        {
            rangeCircle2.GetComponent<Renderer>().enabled = true;
            rangeCircle2.transform.localPosition = position.FlipY();
            rangeCircle2.transform.localScale = new Vector3(0f, 0f, 1f) + (new Vector3((float)radius, (float)radius, 0f) * 2f);

            SetRangeCircleColor(rangeCircle2, Radius, radius, isAttacker);
        }
        else
        {
            rangeCircle2.GetComponent<Renderer>().enabled = false;
        }
    }



    /// <summary>
    /// Only isAttacker affects the colour. The two radius arguments are not read.
    /// </summary>
    void SetRangeCircleColor(RangeCircle rCircle, int curRadius, int orgRadius, bool isAttacker = true)
    {
        rCircle.color = isAttacker ? rCircle.colorAttacker : rCircle.colorDefender;
    }

    void DropDeckIcon(int dropSlotIndex)
    {
        // Snapshot of the on-map state, compared at the end to find which defenders entered or
        // left during this drop.
        foreach (var defender in defenders)
            defender.isLastOnMap = defender.isOnMap;

        var dropTargetIcon = GetDeckIcon(dropSlotIndex);
        {
            // When dropping on a non-front slot that is empty or holds a dead defender, the drop
            // moves to the slot three lower if that slot is empty or dead. For example, slot 4
            // becomes slot 1 when slot 1 is empty or dead, and stays 4 when slot 1 is alive.
            if (!DeckIcon.isFrontSlot(dropSlotIndex, isArena))
            {
                if (dropTargetIcon == null || !dropTargetIcon.defender.isAlive)
                {
                    var dropTargetbackIcon = GetDeckIcon(dropSlotIndex - 3);
                    if (dropTargetbackIcon != null && dropTargetbackIcon.defender.isAlive)
                    {
                    }
                    else
                    {
                        dropSlotIndex -= 3;
                        dropTargetIcon = dropTargetbackIcon;
                    }
                }
            }
        }
        if (dropTargetIcon == selectDeckIcon)
        {
        }
        else if (dropTargetIcon != null)
        {
            // A swap needs the two slots exactly three apart, i.e. front and back of one column. A
            // front icon may not be dragged onto a dead back icon below it.
            if (Mathf.Abs(dropTargetIcon.slotIndex - selectDeckIcon.slotIndex) != 3)
            {
                //NG
            }
            else if (dropTargetIcon.slotIndex == selectDeckIcon.slotIndex + 3
                && !dropTargetIcon.defender.isAlive)
            {
                //NG
            }
            else
            {
                moveDeckCount++;

                int reservedSlotIndex = dropTargetIcon.slotIndex;

                // Slot indices are exchanged, and only the target icon's targetPosition is
                // recomputed here.
                dropTargetIcon.slotIndex = selectDeckIcon.slotIndex;
                selectDeckIcon.slotIndex = reservedSlotIndex;

                dropTargetIcon.targetPosition = DeckIcon.GetPosition(dropTargetIcon.slotIndex).FlipY();

                RiseDeckIcon(dropTargetIcon);
                RiseDeckIcon(selectDeckIcon);

                // When the swap moves a defender between front and back, the one going back exits
                // and the other enters. The outgoing defender is passed to EnterDefender only when
                // it is alive.
                if (dropTargetIcon.isFront && !selectDeckIcon.isFront)
                {
                    ExitDefender(selectDeckIcon.defender);
                    EnterDefender(dropTargetIcon.defender, !selectDeckIcon.defender.isAlive ? null : selectDeckIcon.defender);
                }
                else if (!dropTargetIcon.isFront && selectDeckIcon.isFront)
                {
                    ExitDefender(dropTargetIcon.defender);
                    EnterDefender(selectDeckIcon.defender, !dropTargetIcon.defender.isAlive ? null : dropTargetIcon.defender);
                }
                SetEventDropDeck();
            }
        }

        // Tidies each column (i front, i+3 back). A back icon with no front icon moves up into the
        // front slot. A dead front with a living back swaps, so the living member enters.
        for (int i = 0; i < 3; i++)
        {
            var frontIcon = GetDeckIcon(i);
            var backIcon = GetDeckIcon(i + 3);

            if (backIcon == null)
                continue;

            if (frontIcon == null)
            {
                backIcon.slotIndex -= 3;
                backIcon.targetPosition = DeckIcon.GetPosition(backIcon.slotIndex).FlipY();
                EnterDefender(backIcon.defender, null);
                continue;
            }

            if (!frontIcon.defender.isAlive && backIcon.defender.isAlive)
            {
                int reservedSlotIndex = frontIcon.slotIndex;
                frontIcon.slotIndex = backIcon.slotIndex;
                backIcon.slotIndex = reservedSlotIndex;

                RiseDeckIcon(backIcon);
                RiseDeckIcon(frontIcon);

                frontIcon.targetPosition = DeckIcon.GetPosition(frontIcon.slotIndex).FlipY();
                backIcon.targetPosition = DeckIcon.GetPosition(backIcon.slotIndex).FlipY();
                ExitDefender(frontIcon.defender);
                EnterDefender(backIcon.defender, frontIcon.defender);
            }
        }

        foreach (var defender in defenders)
        {
            // Defenders that left the map get the cut-in length as exitFrame, and those that
            // arrived get it as enterFrame. The other frame is zeroed.
            if (defender.isLastOnMap && !defender.isOnMap)
            {
                defender.enterFrame = 0;
                defender.exitFrame = EffectCutInFrame;
            }
            else if (!defender.isLastOnMap && defender.isOnMap)
            {
                defender.enterFrame = EffectCutInFrame;
                defender.exitFrame = 0;
            }
        }

    }

    /// <summary>
    /// Moves the icon to the head of deckIconOrders. Removing first keeps it from appearing twice.
    /// </summary>
    void RiseDeckIcon(DeckIcon deckIcon)
    {
        deckIconOrders.Remove(deckIcon);
        deckIconOrders.Insert(0, deckIcon);
    }

    private void OnPressAutoBattle()
    {
        // Auto battle can't be toggled until the tutorial controller is ready or while a tutorial
        // runs.
        if (!TutorialController.isReady)
        {
            return;
        }
        if (TutorialController.instance.isTutorial)
            return;
        // The new state is stored in playerInfo and saved, so it persists.
        SetAutoBattle(!this.isAutoBattle);
        go.PlaySe("button_select");
        go.playerInfo.isAuto = this.isAutoBattle;
        go.playerInfo.Save();
    }
    private void SetAutoBattle(bool _isAutoBattle)
    {
        isAutoBattle = _isAutoBattle;
        foreach (var defender in defenders)
        {
            // VIP defenders keep their own control mode and are never switched.
            if (defender.isVip) continue;
            defender.SetAuto(isAutoBattle);
        }
    }

    private void OnPressFFx2()
    {
        if (isDisableStat(BattleTutorial.DisableStat.FastForward))
            return;

        // Each fast-forward button toggles between its own speed and normal speed 1. Pressing x2
        // while at x2 returns to 1, and pressing x2 at x3 switches to 2.
        fastForwardTimes = fastForwardTimes == 2 ? 1 : 2;

        go.PlaySe("button_select");
        go.playerInfo.fastForward = fastForwardTimes;
        go.playerInfo.Save();
    }

    private void OnPressFFx3()
    {
        if (isDisableStat(BattleTutorial.DisableStat.FastForward))
            return;

        fastForwardTimes = fastForwardTimes == 3 ? 1 : 3;

        go.playerInfo.fastForward = fastForwardTimes;
        go.playerInfo.Save();
    }

    private void OnPressFFx4()
    {
        if (isDisableStat(BattleTutorial.DisableStat.FastForward))
            return;

        fastForwardTimes = fastForwardTimes == 4 ? 1 : 4;

        go.playerInfo.fastForward = fastForwardTimes;
        go.playerInfo.Save();
    }

    private void OnPressAuraBook()
    {
        // Needs an active, unpaused Game phase. StartSkillConfirm is called here without a
        // defender, unlike the deck-tap path.
        if (isPhaseActive && !isPause && phase == Phase.Game)
        {
            StartSkillConfirm();
            go.PlaySe("button_select");
        }
    }

    void FixedUpdate()
    {
        // The frame counter, lock-on markers, boss cut-in and map timer advance before the pause
        // check, so they keep running while paused.
        bonusPlayFrame++;

        foreach (var attacker in attackers)
            attacker.lockOnMarker.MyFixedUpdate();

        foreach (var defender in defenders)
            defender.lockOnMarker.MyFixedUpdate();

        UpdateBossCutIn();

        UpdateMapTimer();

        //ポーズ
        if (isPause)
        {
            return;
        }

        FixedUpdatePhase();

        if (phase == Phase.None)
        {
            return;
        }

        if (map.map == null)
            return;

        // Fast forward only multiplies steps in the Game phase. The factor is clamped to 1–4, so
        // fastForwardTimes 3 runs FixedUpdateSub three times per physics step, and anything above
        // 4 runs it four times.
        if (fastForwardTimes > 1 && phase == Phase.Game)
        {
            var fastCount = Mathf.Clamp(fastForwardTimes, 1, 4);
            for (var i = 0; i <= fastCount - 1; i++)
            {
                FixedUpdateSub();
            }
        }
        else
        {
            FixedUpdateSub();
        }
    }
}
