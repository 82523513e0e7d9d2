/*
 * Runs the reflect step of the effect phase and the summon-friend gauge and cut-in. PhaseSelect
 * picks the first character whose queue starts with an executable reflect action. Common waits for
 * the target's attack animation, then applies a damage, disease or parameter-down reflect and
 * removes it. After a damage reflect, AttackRepeat fires further queued damage reflects at
 * hitInterval spacing, and Outro waits out reflectActionDelay, runs the deferred caster hits and
 * returns to Phase.Game. Summon points are clamped to MaxGaugePoint and pushed to the gauge UI;
 * spending one gauge starts a frame-driven state machine that a screen touch advances.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public partial class Manager : MonoBehaviour
{
    /// <summary>
    /// Collects characters with queued reflect actions in a fixed order: in arena, alive defenders
    /// and alive opponents first, then defenders, then attackers. That order decides who reflects
    /// first.
    /// </summary>
    void FixedUpdatePhaseEffectOfReflectOfPhaseSelect()
    {
		// Cleared first so Common and Outro never act on a character chosen in an earlier pass.
		reflectActionChara = null;

		//反射アクションを持っているかをチェックする
		List<Chara> reflectActionCharaList = new List<Chara>();
		if(isArena) {
			foreach(Defender defender in aliveDefenders) {
				if(defender.reflectActions.Count > 0) reflectActionCharaList.Add(defender);
			}
			foreach(Defender opponent in aliveOpponents) {
				if(opponent.reflectActions.Count > 0) reflectActionCharaList.Add(opponent);
			}
		}
		foreach(Defender defender in defenders) {
			if(defender.reflectActions.Count > 0) reflectActionCharaList.Add(defender);
		}
		foreach(Attacker attacker in attackers) {
			if(attacker.reflectActions.Count > 0) reflectActionCharaList.Add(attacker);
		}

		//持っていない場合は終了
		if(reflectActionCharaList.Count <= 0) {
			// With nothing queued, Outro still runs, so deferred caster damage is applied and the
			// phase returns to Game.
			reflectActionPhase = ReflectActionPhase.Outro;
			return;
		}
		
		//反射アクションを持っている場合は順番に処理していく
		foreach(Chara chara in reflectActionCharaList) {
			// Drops non-executable actions from the front of each queue until an executable one is
			// found. The first character holding one becomes reflectActionChara and the phase
			// moves to Common. Actions behind the front stay queued for later passes.
			while(chara.reflectActions.Count > 0) {
				SkillReflectAction reflect = chara.reflectActions[0];
				if(reflect.IsExecutable() == false) {
					/*
					 * 実行できない場合 = 何らかの理由で消滅している
					 * 無効なアクションをリストから削除して
					 * 次のアクションの実行可否を判定する
					 */
					chara.reflectActions.Remove(reflect);
					// The next loop turn reads index 0 again, which is now the following queued
					// action.
					continue;
				}
				reflectActionChara = chara;
				reflectActionPhase = ReflectActionPhase.Common;
				return;
			}
		}
		//反射アクションが存在しない場合は終了
		if(reflectActionCharaList.Count <= 0) {
			reflectActionPhase = ReflectActionPhase.Outro;
			return;
		}
    }

	/// <summary>
	/// Burns reflectActionDelay one frame per call. It is 60 after a disease or parameter-down
	/// reflect and 0 after a damage reflect. Then it runs every deferred callback and resets the
	/// reflect state.
	/// </summary>
	void FixedUpdatePhaseEffectOfReflectOfOutro()
	{
		//ディレイ中ならディレイを進める
		if(reflectActionDelay > 0) {
			reflectActionDelay--;
			return;
		}

		//ダメージを実際に適用する
		for(int i = 0; i < reflectActionLastApply.Count; i++) {
			// The list position is passed as the hit index, so three queued reflected hits run
			// with indexes 0, 1 and 2.
			reflectActionLastApply[i](i);
		}
		// Cleared after running so the same callbacks are not replayed by a later reflect
		// sequence.
		reflectActionLastApply.Clear();

		phaseEffectState = PhaseEffectState.Skill;
		reflectActionChara = null;
		reflectActionFrame = 0;
		ChangePhase(Phase.Game);
		_skillChara = null;
	}

    /// <summary>
    /// Works only on the front action of reflectActionChara, and an empty queue goes back to
    /// PhaseSelect. Each call writes reflectActionFrame into the target's effectAttackFrame,
    /// because damage calculation reads the animation frame. Nothing is applied until
    /// reflectActionFrame reaches the target's total attack-action frame count.
    /// </summary>
    void FixedUpdatePhaseEffectOfReflectOfCommon()
    {
		if(reflectActionChara.reflectActions.Count <= 0) {
			reflectActionPhase = ReflectActionPhase.PhaseSelect;
			return;
		}
		//先頭のスキルを実行対象とする
		SkillReflectAction reflect = reflectActionChara.reflectActions[0];

		//ダメージ計算にアニメーションのフレームで参照するのでフレーム数を適用
		reflect.target.effectAttackFrame = reflectActionFrame;

		//アクションの終了を待つ
		if(reflectActionFrame <  0 + reflect.target.GetAttackActionTotalFrame() + 0) return;

		//ダメージ
		if(reflect is SkillReflectActionDamage) {
			// An action of any other type matches none of these branches, so it is only removed
			// from the queue, with no effect.
			SkillReflectActionDamage reflectDamage = reflect as SkillReflectActionDamage;
			ApplyReflectActionDamage(reflectDamage);
		}
		//病気
		else if(reflect is SkillReflectActionDisease) {
			SkillReflectActionDisease reflectDisease = reflect as SkillReflectActionDisease;
			ApplyReflectActionDisease(reflectDisease);
		}
		//パラメータ減少
		else if(reflect is SkillReflectActionParamDown) {
			SkillReflectActionParamDown reflectParamDown = reflect as SkillReflectActionParamDown;
			ApplyReflectActionParamDown(reflectParamDown);
		}

		//反射アクションリストから削除する
		reflectActionChara.reflectActions.Remove(reflect);

		//ダメージ反射が完了した場合は連続攻撃へ
		if(reflect is SkillReflectActionDamage) {
			// Switching to AttackRepeat lets any damage reflects that follow on the same character
			// fire as a chain of hits.
			reflectActionPhase = ReflectActionPhase.AttackRepeat;
		}
		//それ以外は次のアクションへ
		else {
	        reflectActionPhase = ReflectActionPhase.PhaseSelect;
		}
	}
	/// <summary>
	/// Fires the damage reflects at the front of the same character's queue, one each time
	/// reflectActionFrame reaches hitInterval, resetting the frame to 0 after each. When the queue
	/// is empty or its front is not a damage reflect, it returns to PhaseSelect. With three damage
	/// reflects queued, Common fires the first and this method fires the other two.
	/// </summary>
	void FixedUpdatePhaseEffectOfReflectOfAttackRepeat()
	{
		//攻撃すべき対象が存在しない場合は終わり
		if(reflectActionChara.reflectActions.Count <= 0) {
			reflectActionPhase = ReflectActionPhase.PhaseSelect;
			return;
		}
		//現在のターゲットがSkillReflectActionDamageでない場合は終わり
		bool isSkillReflectActionDamage = (reflectActionChara.reflectActions[0] as SkillReflectActionDamage) != null;
		if(!isSkillReflectActionDamage) {
			reflectActionPhase = ReflectActionPhase.PhaseSelect;
			return;
		}
		//攻撃間隔に達するまで待つ
		if(reflectActionFrame < hitInterval) {
			return;
		}
		
		//連続攻撃
		SkillReflectActionDamage reflectDamage_ = reflectActionChara.reflectActions[0] as SkillReflectActionDamage;
		// Unlike Common, this neither checks IsExecutable nor waits for the attack animation.
		ApplyReflectActionDamage(reflectDamage_);
		
		//反射アクションリストから削除する
		reflectActionChara.reflectActions.Remove(reflectDamage_);
		
		//フレームをリセット
		reflectActionFrame = 0;
	}
	
	/// <summary>
	/// The hit on the reflect target is applied at once. The hit back on the caster is stored as a
	/// callback that Outro runs with its hit index. Both results go through
	/// charaCaster.AddSkillDamage. In arena both characters are cast to Defender and
	/// AttackOpponentReflect is used; otherwise AttackCharaReflect is used.
	/// </summary>
	void ApplyReflectActionDamage(SkillReflectActionDamage reflectDamage)
	{
		//反射の対象と発動者を保持しておく
		Chara charaTarget = reflectDamage.target;
		Chara charaCaster = reflectDamage.caster;
		int damageToCaster = reflectDamage.damageToCaster;
		int damageToTarget = reflectDamage.damageToTarget;
		// deltaHpCaster is captured by the callback and only gets its value when Outro runs it.
		int deltaHpCaster = 0;
		int deltaHpTarget = 0;
		
		if(isArena) {
			// The closure captures this call's locals, so each queued hit keeps its own characters
			// and damage values.
			reflectActionLastApply.Add((hitIndex) => {
				deltaHpCaster = AttackOpponentReflect((Defender)charaTarget, (Defender)charaCaster, damageToCaster, reflectDamage.skillAttackToCaster, hitIndex, true);
				charaCaster.AddSkillDamage(charaCaster,deltaHpCaster);
				SendEventSkillAttack(charaCaster);
			});
			deltaHpTarget = AttackOpponentReflect((Defender)charaCaster, (Defender)charaTarget, damageToTarget, reflectDamage.skillAttackToTarget, 0, false);
			charaCaster.AddSkillDamage(charaTarget,deltaHpTarget);
			SendEventSkillAttack(charaCaster);
		}
		else {
			reflectActionLastApply.Add((hitIndex) => {
				deltaHpCaster = AttackCharaReflect(charaTarget, charaCaster, damageToCaster, reflectDamage.skillAttackToCaster, hitIndex, true, true);
				charaCaster.AddSkillDamage(charaCaster,deltaHpCaster);
				SendEventSkillAttack(charaCaster);
			});
			deltaHpTarget = AttackCharaReflect(charaCaster, charaTarget, damageToTarget, reflectDamage.skillAttackToTarget, 0, true, false);
			charaCaster.AddSkillDamage(charaTarget,deltaHpTarget);
			SendEventSkillAttack(charaCaster);
		}
		
		//ダメージ演出
		int numeralId = 5045;
		Color numeralColor = GetTypeColor(charaTarget);
		Manager.SkillTarget gaugeTarget = new Manager.SkillTarget(charaCaster);
		go.PlaySe("attack_physical");
		if(IsDispSkillTarget(gaugeTarget)) {
			// Each axis is offset by (value - 0.5) * 2 * screenMarginCenter; for example, a value
			// of 0.75 with a margin of 40 gives an offset of 20.
			Vector3 numeralMargin = new Vector3((Rnd.value - 0.5f) * 2 * screenMarginCenter, (Rnd.value - 0.5f) * 2 * screenMarginCenter);
			CreateCharaAnimEffect(gaugeTarget.chara.mapCharaPosition + numeralMargin, numeralId, numeralColor, 50);
		}
		// A zero delay lets Outro apply the deferred caster damage without waiting.
		reflectActionDelay = 0;
	}
	
	/// <summary>
	/// Builds a SkillDisease from the skill's script split on single spaces and adds it, passing
	/// target and caster in that order. It then sets a 60-frame delay that Outro burns before
	/// returning to Game.
	/// </summary>
	void ApplyReflectActionDisease(SkillReflectActionDisease reflectDisease)
	{
		//病気を設定
		string[] array = reflectDisease.skill.script.Split(' ');
		SkillDisease skillDisease = new SkillDisease(array, false);
		AddSkillDisease(reflectDisease.target, reflectDisease.caster, reflectDisease.skill, false, skillDisease, SkillEffect.AutoType.None, 0);
		
		reflectActionDelay = 60;
	}
	
	void ApplyReflectActionParamDown(SkillReflectActionParamDown reflect)
	{
		//ステータス異常を設定
		Manager.AddSkillResult addSkillResult = AddSkillParamChange(reflect.target, reflect.caster, reflect.skill, false, false, SkillEffect.AutoType.None);
		// Success plays the parameter effects on the caster, and Resist plays the resist effect on
		// the caster. Any other result shows nothing, but the 60-frame delay is still set.
		switch(addSkillResult) {
		case Manager.AddSkillResult.Success:
			// エフェクト
			List<Manager.SkillTarget> ts = new List<Manager.SkillTarget>();
			    	ts.Add(new Manager.SkillTarget(reflect.caster));
				CreateSkillParamEffects(ts, reflect.skill);
			break;
		case Manager.AddSkillResult.Resist:
			// 耐性(失敗)
			CreateResistEffect(reflect.caster);
			break;
		}
		reflectActionDelay = 60;
	}

	/// <summary>
	/// Uses the same search order as PhaseSelect but does not call IsExecutable. A character whose
	/// queue holds only dead actions still counts.
	/// </summary>
	Chara GetBestReflectActionChara()
	{
		//最初に発動できる反射アクションを持つキャラを探す
		if(isArena)
		{
			foreach(Defender defender in aliveDefenders) {
				if(defender.reflectActions.Count > 0) return defender;
			}

			foreach(Defender opponent in aliveOpponents) {
				if(opponent.reflectActions.Count > 0) return opponent;
			}
		}

		foreach(Defender defender in defenders) {
			if(defender.reflectActions.Count > 0) return defender;
		}

		foreach(Attacker attacker in attackers) {
			if(attacker.reflectActions.Count > 0) return attacker;
		}
		return null;
	}

	bool AnyHasReflectAction()
	{
		//反射アクションを持っているか
		Chara chara = GetBestReflectActionChara();
		return (chara != null);
	}

	/// <summary>
	/// Loads the summon parameters, shows the gauge UI with points per gauge and gauge count, and
	/// re-applies the current points through the clamp. The point methods dereference
	/// summonFriendParameter, so this must run before them.
	/// </summary>
	void InitSummonFriend()
	{
		// 召喚するパラメータ
		this.summonFriendParameter = go.txhParamInfo.GetParamSummonFriend();
		// 召喚ポイントメータ
		this.summonFriendUIController.gameObject.SetActive(true);
		this.summonFriendUIController.Initialize(this.summonFriendParameter.GaugePoint, this.summonFriendParameter.NumGauge);
		this.SetSummonFriendPoint(this.summonFriendPoint);
	}

	// 召喚ポイントをMAXにする
	void MaxSummonFriendPoint() {
		this.SetSummonFriendPoint(this.summonFriendParameter.MaxGaugePoint);
	}

	// 召喚ポイントをセットする
	void SetSummonFriendPoint(int setPoint)
	{
		// 上限を超えないようにする
		this.summonFriendPoint = Mathf.Min(setPoint, this.summonFriendParameter.MaxGaugePoint);
		this.summonFriendUIController.SetPoint(this.summonFriendPoint, this.IsUseSummonFriend);
	}

	// 召喚ポイントを加算する
	void AddSummonFriendPoint(Attacker attacker)
	{
		// パラメータがない場合は計算しない
		if (this.summonFriendParameter == null)
			return;
		// Only this overload guards against missing parameters; the int overload assumes they are
		// loaded.
		this.AddSummonFriendPoint(this.summonFriendParameter.DieEnemy(attacker));
	}
	// 召喚ポイントを加算する
	void AddSummonFriendPoint(int addPoint)
	{
		// Spending passes a negative addPoint, and the result is clamped only from above.
		this.summonFriendPoint = Mathf.Min(this.summonFriendPoint + addPoint, this.summonFriendParameter.MaxGaugePoint);
		this.summonFriendUIController.SetPoint(this.summonFriendPoint, this.IsUseSummonFriend);
	}

	// 召喚友戦フラグ
	bool IsSummonFriend
	{
		get
		{
			// The summon battle flag is simply isTreasureHunter.
			return this.isTreasureHunter;
		}
	}

	// 召喚ゲージを回復
	void HealSummonFriendAbs(Defender defender, int numGauge)
	{
		// 召喚のバトルの場合のみ動作する
		if (!IsSummonFriend) return;
		
		// Gauges are converted to points: two gauges at 100 points each add 200, capped at the
		// maximum.
		this.AddSummonFriendPoint(numGauge * this.summonFriendParameter.GaugePoint);
		
		// 回復量を表示する
		string message = string.Format(go.homeStringList.GetString(BattleStringEnum.Mes_ManagerSummonFriend_Summons), numGauge);
		Utility.Hsv hsv = new Utility.Hsv(0.0f, 0.5f, 1.0f);
		Color color = hsv.ToColor();
		// The label is placed 80 units below the defender's map position on y, then flipped with
		// FlipY.
		this.CreateRiseLabel((defender.mapCharaPosition + new Vector3(0, -80, 0)).FlipY(), message , color, 1);
		this.go.PlaySe1Shot("recover");
	}

	// スキルによるサポートアビリティを解除する
	void ClearSupportAbility() {
		// 召喚のバトルの場合のみ動作する
		if (!IsSummonFriend) return;
		
		// サポートアビリティ解除
		foreach (Defender defender in this.defenders) {
			// Assists are cleared first so that SetDefenderAssist rebuilds them without
			// skill-granted leftovers.
			defender.supportAbilityAssists.Clear();
		}

		// サポートアビリティ適用
		this.SetDefenderAssist();
	}

	// 召喚パート
	void ChangePhaseSummonFriends()
    {
		// Seeds System.Random with enemySeed, then discards mapIndex + 1 draws plus one draw per
		// remaining friend. This gives each map and each pool size a different pick: mapIndex 2
		// with 5 friends discards 8 values.
		int letNumber = this.mapIndex + 1;
		// 全ての召喚部隊が被らないようにseedを調整する
		var rnd = new System.Random(enemySeed);
		for ( int i = 0 ; i < letNumber ; ++ i ){
			rnd.Next();
		}
		for ( int i = 0 ; i < this.summonFriends.Count ; ++ i ){
			rnd.Next();
		}

		// 召喚するメンバーを選ぶ
		var maxPreb = Mathf.Min(3, this.summonFriends.Count);
		var maxSelect = this.summonFriendParameter.GetMaxSelectPreb(maxPreb);
		var number = rnd.Next(1, maxSelect + 1);
		var summonNumber = this.summonFriendParameter.GetSelectNumber(number);
		// Picked members are taken from the front after shuffling and removed from the pool, so
		// they are not summoned again. summonNumber must not exceed the pool size.
		this.summonFriends.Shuffle();
		List<UserInfo> selectSummonFriends = new List<UserInfo>();
		for(int i = 0; i < summonNumber; i++){
			selectSummonFriends.Add(this.summonFriends[i]);
		}
		this.summonFriends.RemoveRange(0, summonNumber);
		ChangePhaseSummonFriends(selectSummonFriends.ToArray());
	}

	// 召喚パート
	void ChangePhaseSummonFriends(UserInfo[] summonMembers)
	{
		// Summoning costs exactly one gauge's worth of points.
		this.AddSummonFriendPoint(this.summonFriendParameter.GaugePoint * -1);

		this.summonFriendController = new Manager.SummonFriendController();
		this.summonFriendController.summonMembers.AddRange(summonMembers);

		this.ChangePhase(Phase.SummonFriends);
	}
	// 召喚パート制御
	void PlaySummonFriends()
	{
		switch(this.summonFriendController.state) {
			case Manager.SummonFriendController.State.Init:
				this.PlaySummonFriendInit();
				break;
			case Manager.SummonFriendController.State.ActingIn:
				this.PlaySummonFriendActingIn();
				break;
			case Manager.SummonFriendController.State.Wait:
				this.PlaySummonFriendWait();
				break;
			case Manager.SummonFriendController.State.ActingOut:
				this.PlaySummonFriendActingOut();
				break;
			case Manager.SummonFriendController.State.End:
				this.PlaySummonFriendEnd();
				break;
		}
	}

	void PlaySummonFriendInit()
	{
		// Prefabを初期化
		this.summonFriendPanelRoot.gameObject.SetActive(true);

		int memberCount = this.summonFriendController.summonMembers.Count;
        // Clamps the member count to a layout index. Frames sit at basePointPanel[summonIndex * 3
        // + i], so each layout has three slots: two members use slots 3 and 4.
        int summonIndex = Mathf.Clamp(memberCount - 1, 0, this.summonFriendController.MaxCount - 1);
        // テキストを生成する
        SummonFriendText summonFriendText = SummonFriendText.Create(this.summonFriendPanelRoot, this.summonFriendTextPrefab);
        summonFriendText.transform.localPosition = this.summonFriendController.basePointText[summonIndex];
        this.summonFriendController.summonFriendText = summonFriendText;

		// N人　枠を生成する
		for(int i = 0; i < memberCount; i++) {
		    // Prefab生成
            var summonFriendFrame = SummonFriendFrame.Create(this.summonFriendPanelRoot, this.summonFriendFramePrefab, this.summonFriendController.summonMembers[i], i + 1);

            summonFriendFrame.transform.localPosition = this.summonFriendController.basePointPanel[summonIndex * 3 + i];

            // 奇数番目の枠は反対側から登場させる
            if ((i & 1) > 0)
            {
                // For odd-numbered frames, negates x in every MoveFrom tween's start position, so
                // (400, 0, 0) becomes (-400, 0, 0) and the frame slides in from the opposite side.
                var tweenEvents = summonFriendFrame.GetComponentsInChildren<iTweenEvent>();
                foreach (var tweenEvent in tweenEvents)
                {
                    if (tweenEvent.type != iTweenEvent.TweenType.MoveFrom)
                        continue;
                    var values = tweenEvent.Values;
                    if (values.ContainsKey("position"))
                    {
                        var position = values["position"];
                        if (position is Vector3)
                        {
                            // 左右を反転して置き換える
                            var positionValue = (Vector3) position;
                            positionValue.x *= -1;
                            values["position"] = positionValue;
                        }
                    }
                }
            }
            // フレームのリストへ追加しておく
            this.summonFriendController.summonFriendFrame.Add(summonFriendFrame);
		}

        this.phaseFrame = 0;

		this.summonFriendController.ChangeState(SummonFriendController.State.ActingIn);
	}

	void PlaySummonFriendActingIn()
	{
		// Plays the cut-in sound at frame 30. After frame 85 it enables the full-screen press and
		// moves to Wait, which does nothing, so only OnTouchSummonFriend moves on.
		if(this.phaseFrame == 30f) {
			this.go.PlaySe("add_cutin05");
		}
		else if (this.phaseFrame > 85f) {
            this.pressFullscreenSummonFriend.enabled = true;
			this.phaseFrame = 0;
			this.summonFriendController.ChangeState(SummonFriendController.State.Wait);
		}
	}

	void PlaySummonFriendWait()
	{
	}

	void PlaySummonFriendActingOut()
	{
		// Plays the sound at frame 1 and hides every frame at 49. After 50 it destroys the
		// prefabs, hides the root and moves to End.
		if(this.phaseFrame == 1f) {
			this.go.PlaySe("skillcombo");
		}
		else if(this.phaseFrame == 49f) {
			// 枠を非表示にする
			foreach (SummonFriendFrame summonFriendFrame in this.summonFriendController.summonFriendFrame)
			{
			    // GameObjectを非表示にして
                summonFriendFrame.gameObject.SetActive(false);
            }
		}
		else if(this.phaseFrame > 50f) {
			// Prefabをクリア
			this.summonFriendController.ClearPrefab();
        	// Frame
        	this.summonFriendPanelRoot.gameObject.SetActive(false);

			this.phaseFrame = 0;
			this.summonFriendController.ChangeState(SummonFriendController.State.End);
		}
	}

	/// <summary>
	/// Closes the text and every frame, restarts phaseFrame for ActingOut, and disables the
	/// full-screen press so the touch cannot fire twice.
	/// </summary>
	void OnTouchSummonFriend()
	{
        // 消す！
        this.summonFriendController.summonFriendText.Close();
        // たくさん消す
        foreach (var summonFriendFrame in this.summonFriendController.summonFriendFrame)
        {
            summonFriendFrame.Close();
        }

        // 出る
		this.phaseFrame = 0;
		this.summonFriendController.ChangeState(SummonFriendController.State.ActingOut);

        this.pressFullscreenSummonFriend.enabled = false;
	}
}
