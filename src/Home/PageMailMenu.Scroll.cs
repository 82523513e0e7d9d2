/*
 * Fills the recycled mail plates from the scroll position, hiding plates outside the mail range,
 * then keeps every scroll panel aligned with the mail panel.
 */
namespace Home
{
	using UnityEngine;

	public partial class PageMailViewer : PageMailCommon
	{
		/// <summary>
		/// 表示範囲のメールをプレートに割り当てる。プレートはループで使い回し、
		/// repeatCount が表示先頭のメール番号。範囲外のプレートは index -2 と微小スケールで隠す
		/// </summary>
		private void SetViewUnitScroll()
		{
			int top = scrollView.repeatCount;
			int nowTime = TimeUtil.GetNowTime();

			for (int i = 0; i < mailPlates.Length; i++)
			{
				MailPlate plate = mailPlates[i];
				// Example: with repeatCount 3, plate 0 shows mail 3 and plate 4 shows mail 7; an
				// index below 0 or at or past SystemMailCount hides the plate.
				int index = i + top;
				if (index >= 0 && index < SystemMailCount)
				{
					ResMails mail = this[index];
					plate.index = index;
					plate.nameLabel.text = GetMailInfoTypeName(mail.from);
					plate.infoLabel.text = mail.sub;
					plate.dateLabel.text = TimeUtil.GetTimeString(nowTime - mail.date);
					plate.SetIcon(mail.bonusId);
					// offered 1以上が開封済み
					newIcons[i].color = mail.offered <= 0 ? Color.white : new Color(0F, 0F, 0F, 0F);
					plate.transform.localScale = new Vector3(1F, 1F, 1F);
				}
				else
				{
					plate.index = -2;
					// The tiny, negative x scale shrinks and mirrors the plate to almost nothing,
					// hiding it without deactivating it; its new icon is made transparent too.
					plate.transform.localScale = new Vector3(-0.01F, 0.01F, 1F);
					newIcons[i].color = new Color(0F, 0F, 0F, 0F);
				}
			}

			// All scroll panels follow the mail panel's position and clip range.
			Vector3 scrollPanelPos = hm.mailScrollPanel.panel.transform.localPosition;
			foreach (ScrollPanel s in scrollPanels)
			{
				s.panel.transform.localPosition = scrollPanelPos;
				s.SetClipRange(scrollView);
			}
		}
	}
}
