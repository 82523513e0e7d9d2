/*
 * Fills one reward slot. The base class shows the icon for the bonus id; card rewards then get an
 * optional level label, and other rewards show their amount. Disable removes any shown icon and
 * empties both labels.
 */
using UnityEngine;

public class HomeHunterReportRewardIcon : SelectableDeckIcon {
	[SerializeField] public UILabel					valueLabel;
	[SerializeField] public UILabel					lvLavel;

	private HomeHunterReportSubjectPlate.RewardData	cacheData;
	private GlobalObject							go;

	public void SetInfo(HomeHunterReportSubjectPlate.RewardData data) {
		SetInfo(data.bonusid);

		if (IsCard(data.bonusid)) {
			SetUnitInfo(data.bonusid, data.level);
		} else {
			SetItemValue(data.num);
		}

		cacheData = data;
	}

	public void SetUnitInfo(int id, int level) {
		if (go == null) {
			go = GlobalObject.instance;
		}

		// The level label is filled only when the unit's CanStrMix is true; the format string
		// receives the level as its first argument.
		bool showLevel = go.GetUnit(id).CanStrMix;
		if (valueLabel) {
			valueLabel.text = string.Empty;
		}

		if (lvLavel) {
			lvLavel.text = (!showLevel) ? string.Empty : string.Format(go.homeStringList.GetString(HomeHunterReportEnum.Label_RewardDialogUnitLvFormat), level);
		}
	}

	public void SetItemValue(int amount) {
		if (valueLabel) {
			valueLabel.text = amount.ToString(); 
		}

		if (lvLavel) {
			lvLavel.text = string.Empty;
		}
	}

	public void Disable() {
		EjectAuraBookIcon();
		EjectCardIcon();
		EjectItemIcon();

		if (valueLabel) {
			valueLabel.text = string.Empty;
		}

		if (lvLavel) {
			lvLavel.text = string.Empty;
		}
	}
}
