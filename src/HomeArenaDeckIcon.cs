/*
 * A unit card icon with a green level label, filled by SetCard and cleared by Eject. It forwards
 * click and press events by message name to its target, passing itself as the argument.
 */
using UnityEngine;

public class HomeArenaDeckIcon : CUnit
{
	public UILabel levelLabel;
	public int level = 1;
	private Color levelColor = new Color(0f, 1f, 0f);

	public HomeArenaDeckIcon() : base()
	{
	}

	private void SetLevel(int lv)
	{
		level = lv;

		if (levelLabel == null) {
			return;
		}
		// A negative level hides the label through zero alpha and keeps its old text; Eject uses
		// -1 for this.
		if (level < 0) {
			levelLabel.color = new Color(levelColor.r, levelColor.g, levelColor.b, 0f);
		} else {
			levelLabel.color = levelColor;
			levelLabel.text = string.Format("Lv.{0}", level);
		}
	}

	protected override void OnSetInfo(Unit unit)
	{
		base.OnSetInfo(unit);

		if (_charaType > 0 && unit.CanStrMix) {
			SetLevel(level);
		}
	}

	public void SetCard(int no, int lv)
	{
		// The level is stored before the card type is set, because OnSetInfo reads this field.
		level = lv;
		SetCharaType(false, no);
		ShowBg();
	}

	public void Eject()
	{
		SetLevel(-1);
		ClearCharaType();
		HideBg();
	}

	public void OnClickRankingRewardUnit()
	{
		target.SendMessage("OnClickRewardRankingUnit", this);
	}

	public void OnPressRankingRewardUnit()
	{
		target.SendMessage("OnPressRewardRankingUnit", this);
	}

	public void OnClickSubjectRewardUnit()
	{
		target.SendMessage("OnClickSubjectUnit", this);
	}

	public void OnPressSubjectRewardUnit()
	{
		target.SendMessage("OnPressSubjectUnit", this);
	}
}
