/*
 * Swaps fallen front-line members for reserve members. ChangeSubMember pairs dead non-VIP
 * defenders with valid reserve members in reserveController and, if it made any pair, enters
 * Phase.ChangeDeck. PlayChangeSubMember then runs once per frame and steps deckPhase through Back,
 * Create, Wait, Change, Front and Finish, timed by deckFrame. On continue, PlayRestoreMember
 * reuses the same controller to recreate missing partners of double-character members, and it
 * waits in a coroutine instead of the phase machine. waitCount and waitMax are shared between the
 * creation calls and both waits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/* 戦闘中の管理を行うクラス : 控えメンバーとの交代 */
public partial class Manager : MonoBehaviour
{
	/// <summary>
	/// 交代に出せる控えメンバーの数（空きは数えない）。
	/// </summary>
	private int SubDeckCount
	{
		get { return SubDeckDialog.ExtractValidMembers(subDecks).Count; }
	}

	/// <summary>
	/// 全滅したときの自動交代。倒れた味方（前列を先に）を、出せる控えメンバーの先頭から順に入れ替える。
	/// </summary>
	private void ChangeSubMember()
	{
		List<MemberInfo> subMembers = SubDeckDialog.ExtractValidMembers(subDecks);
		// Only defenders with a deck icon qualify, and VIPs are never swapped.
		List<Defender> deadMembers = defenders.FindAll(d => !d.isVip && !d.isAlive && d.deckIcon != null);
		// 前列を先にする（並びは元のまま）
		List<Defender> targets = deadMembers.FindAll(d => d.deckIcon.isFront);
		targets.AddRange(deadMembers.FindAll(d => !d.deckIcon.isFront));
		reserveController.Initialize(ReserveMultiDeckController.Phase.Over);
		// Pairing stops at the shorter list. With 3 fallen members and 2 reserves, the first 2 in
		// front-first order are swapped and the third stays down.
		for (int i = 0; i < targets.Count && i < subMembers.Count; i++)
		{
			reserveController.Add(targets[i], subMembers[i]);
		}
		// With no pairs the phase is left unchanged.
		if (reserveController.members.Count == 0)
		{
			return;
		}
		ChangePhase(Phase.ChangeDeck);
		ChangeDeckPhase(DeckPhase.Back);
		// Cleared so that the Create step's wait is sized only by what this swap creates.
		waitCount = 0;
		waitMax = 0;
	}

	/// <summary>
	/// Phase.ChangeDeck の毎フレーム処理。デッキを下げる → 合体相手を作る → 待つ → 入れ替える → デッキを戻す → 終了。
	/// </summary>
	private void PlayChangeSubMember()
	{
		deckFrame++;
		Transform root = deckRoot;
		switch (deckPhase)
		{
		case DeckPhase.Back:
			PlayPreChangeSubMember(root);
			if (deckFrame >= ChangeDeckFrame)
			{
				ChangeDeckPhase(DeckPhase.Create);
			}
			break;
		case DeckPhase.Create:
			// Create lasts a single frame before moving on to Wait.
			AddCharaDeckReserveMultiAdd();
			// 作ったキャラの数だけ待つ
			waitMax = waitCount * CreateDefenderFrame;
			ChangeDeckPhase(DeckPhase.Wait);
			break;
		case DeckPhase.Wait:
			if (deckFrame >= waitMax)
			{
				ChangeDeckPhase(DeckPhase.Change);
			}
			break;
		case DeckPhase.Change:
			// Every pair is swapped in the same frame.
			foreach (ReserveMultiDeck member in reserveController.members)
			{
				PlayChangeFromCurrentToSub(member, root);
			}
			ChangeDeckPhase(DeckPhase.Front);
			break;
		case DeckPhase.Front:
			PlayAfterChangeSubMember(root);
			if (deckFrame >= ChangeDeckFrame)
			{
				ChangeDeckPhase(DeckPhase.Finish);
			}
			break;
		case DeckPhase.Finish:
			foreach (ReserveMultiDeck member in reserveController.members)
			{
				FinishChangeSubMember(member, root);
			}
			UpdateChangeSubMember();
			// 配置中に交代したなら配置に戻る
			ChangePhase(prevPhase == Phase.Deploy ? Phase.Deploy : Phase.Game);
			break;
		}
	}

	/// <summary>
	/// コンティニュー時、交代で入った合体キャラの相方を並べ直す。
	/// 相方がいなければ作り、デッキから外れていれば戻す（HP 1 で復帰）。
	/// この間に作り直した味方には特攻・マップスキルをかけない（配置後の開始時にかかる）。
	/// </summary>
	private void PlayRestoreMember()
	{
		reserveController.Initialize(ReserveMultiDeckController.Phase.Continue);
		foreach (Defender defender in defenders)
		{
			if (defender.isVip || defender.deckIcon == null || !defender.deckIcon.isFront) continue;
			// Slot index is mapped to a main-deck index. Entries outside mainDecks are skipped.
			int battleIndex = DeckIcon.ConvFromSlotIndexToBattleIndex(defender.deckIcon.slotIndex);
			if (battleIndex < 0 || battleIndex >= mainDecks.Count) continue;
			MemberInfo member = mainDecks[battleIndex];
			if (member == null || !member.IsDoubleCharacterMain()) continue;
			Defender partner = GetPartnerDefender(defender);
			// A partner that is still in defenders needs no restore.
			if (partner != null && defenders.Contains(partner)) continue;
			reserveController.Add(defender, member);
		}
		if (reserveController.members.Count == 0)
		{
			return;
		}
		// Stays true until FinishRestoreMember has waited and called UpdateChangeSubMember.
		passedPlayRestoreMember = true;
		waitCount = 0;
		waitMax = 0;
		AddCharaDeckReserveMultiAdd();
		AddCharaDeckReserveMultiDead();
		StartCoroutine(FinishRestoreMember());
	}

	private IEnumerator FinishRestoreMember()
	{
		// 作ったキャラの数だけ待ってから、通常の復帰処理に戻す
		waitMax = waitCount * CreateDefenderFrame;
		// Each yield is one frame, so this waits waitMax frames. With waitMax 0 it finishes at
		// once.
		for (int i = 0; i < waitMax; i++)
		{
			yield return null;
		}
		UpdateChangeSubMember();
		passedPlayRestoreMember = false;
	}
}
