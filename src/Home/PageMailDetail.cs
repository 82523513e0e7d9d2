/*
 * Shows the result of receiving mail, either one message or all at once, as chosen by type before
 * Start. Each path reads the matching network response from go.net and fills the MailWindow on
 * panel. It then removes the received mail from go.messages, lowers playerInfo.numNewMails and
 * hands the response to go. Start ends with hm.UpdateAllNewCount, so badge counts see the lowered
 * number. Back returns to the mail list after one mail and to Home after all.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Home
{
	public class PageMailDetail : PageMailCommon
	{
		public enum GetType {
			One,
			All,
		}

		public PageMailDetail.GetType type;

		public PageMailDetail (HomeManager hm, Transform root) : base (hm, root)
		{
		}

		public override bool isOnTransitMode (TransitMode transitMode)
		{
			return transitMode == TransitMode.MailDetail;
		}

		public override void Start ()
		{
			base.Start ();

			switch (type) {
			case PageMailDetail.GetType.One:
				ApplyOne ();
				break;
			case PageMailDetail.GetType.All:
				ApplyAll ();
				break;
			}

			hm.UpdateAllNewCount ();
		}

		private void ApplyOne() {
			ResMailDetails mailInfo = go.net.resMailDetail;

			MailWindow window = panel.GetComponent<MailWindow> ();
			window.Reset (GetMailInfoTypeName (mailInfo.mail.from), mailInfo.mail.body);
			window.SetWarning (false);

			go.messages.Remove (hm.selectMail);
			CYSAREX.Singleton<HomeManager>.Instance.selectMail = null;

			int numNewMails = go.playerInfo.numNewMails;
			// Clamped, so a count already at 0 stays 0 instead of going negative.
			numNewMails = Mathf.Max (numNewMails - 1, 0);
			go.playerInfo.numNewMails = numNewMails;

			go.ApplyLoginBonus (mailInfo);
		}

		private void ApplyAll() {
			ResMailGetAll mailInfo = go.net.resMailGetAll;

			MailWindow window = panel.GetComponent<MailWindow> ();
			// The body compares the response's totals with playerInfo's current amounts, so it is
			// built here, before go.ApplyAllGetMails is called.
			window.Reset (GetMailInfoTypeName (HomeMailViewerEnum.Sender_AllReceive), CreateGetMailAllBody (mailInfo));
			// The expected count is the new-mail count capped by the mail slot limit. E.g. 30 new
			// mails and 20 slots give 20, so a response of 20 shows no warning while 15 shows one.
			int mailMaxNum = Mathf.Min (go.playerInfo.numNewMails, go.playerParamInfo.maxMailSolt);
			int resMailCount = mailInfo.num;
			window.SetWarning (mailMaxNum != resMailCount);

			go.messages.Clear ();
			go.playerInfo.numNewMails = Mathf.Max (0, go.playerInfo.numNewMails - mailInfo.num);

			go.ApplyAllGetMails (mailInfo);
		}

		/// <summary>
		/// Each line is a response total minus the player's matching amount and is shown only when
		/// positive; e.g. jewel 150 against 100 gems adds a line with 50. The mail count line
		/// always comes first.
		/// </summary>
		private string CreateGetMailAllBody (ResMailGetAll mailInfo) {
			System.Text.StringBuilder sb = new System.Text.StringBuilder ();
			sb.AppendLine (string.Format (go.homeStringList.GetString (HomeMailViewerEnum.Mes_NumMail), mailInfo.num));

			PlayerInfo playerInfo = go.playerInfo;
			int gemR = mailInfo.jewel - playerInfo.gem;
			if (gemR > 0) {
				sb.AppendLine (string.Format (go.homeStringList.GetString (HomeMailViewerEnum.Mes_SumJewel), gemR));
			}
			int moneyR = mailInfo.ring - playerInfo.money;
			if (moneyR > 0) {
				sb.AppendLine (string.Format (go.homeStringList.GetString (HomeMailViewerEnum.Mes_SumMoney), moneyR));
			}
			int fpR = mailInfo.fp - playerInfo.friendPoint;
			if (fpR > 0) {
				sb.AppendLine (string.Format (go.homeStringList.GetString (HomeMailViewerEnum.Mes_SumFp), fpR));
			}
			if (mailInfo.units != null && mailInfo.units.Length > 0) {
				sb.AppendLine (string.Format (go.homeStringList.GetString (HomeMailViewerEnum.Mes_SumUnit), mailInfo.units.Length));
			}
			int normalGemR = mailInfo.nor_gem - playerInfo.normalGem;
			if (normalGemR > 0) {
				sb.AppendLine (string.Format (go.homeStringList.GetString (HomeMailViewerEnum.Mes_SumNormalJewel), normalGemR));
			}
			int rareGemR = mailInfo.rare_gem - playerInfo.rareGem;
			if (rareGemR > 0) {
				sb.AppendLine (string.Format (go.homeStringList.GetString (HomeMailViewerEnum.Mes_SumRareJewel), rareGemR));
			}
			int speGemR = mailInfo.sp_gem - playerInfo.specialGem;
			if (speGemR > 0) {
				sb.AppendLine (string.Format (go.homeStringList.GetString (HomeMailViewerEnum.Mes_SumSpJewel), speGemR));
			}
			if (mailInfo.books != null && mailInfo.books.Length > 0) {
				// Books are summed as amount minus owned copies per id, skipping null entries and
				// counting unknown ids as 0 owned. This line is added whenever books is non-empty,
				// even if the sum is 0 or below.
				int bookNum = 0;
				foreach ( ResAuraBook resAuraBook in mailInfo.books ){
					if (resAuraBook == null) {
						continue;
					}
					AuraBookInfo auraBookInfo = go.playerInfo.FindAuraBook (resAuraBook.bid);
					int ownBookNum = auraBookInfo != null ? auraBookInfo.possess: 0;
					bookNum += resAuraBook.amount - ownBookNum;
				}
				sb.AppendLine (string.Format (go.homeStringList.GetString (HomeMailViewerEnum.Mes_SumAuraBook), bookNum));
			}
			return sb.ToString ();
		}

		public void Back() {
			switch (type) {
			case PageMailDetail.GetType.One:
				hm.TransitTo(TransitMode.MailView);
				break;
			case PageMailDetail.GetType.All:
				hm.TransitTo(TransitMode.Home);
				break;
			}
		}
	}
}
