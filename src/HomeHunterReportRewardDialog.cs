/*
 * Drives the reward dialog. Start fills the fixed texts, disables the OK button and hides the
 * object after its first tween out. SetData shows a subject's body and lays out its rewards. Open
 * tweens the dialog in and, only when given a callback, plays a sound and enables OK once the
 * tween in ends. Close disables OK and deactivates the object after tweening out, and pressing OK
 * forwards the press to HomeManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class HomeHunterReportRewardDialog : MonoBehaviour {
	public static readonly float			ICON_SPACE = 110.0f;

	[SerializeField] private Tween						mainTween;
	[SerializeField] private UILabel					titleLabel;
	[SerializeField] private List<HomeHunterReportRewardIcon>	iconList;
	[SerializeField] private UILabel					subjectLabel;
	[SerializeField] private UILabel					getLabel;
	[SerializeField] private UILabel					warningLabel;
	[SerializeField] private BoxCollider				okButtonCollider;

	private GlobalObject go;


	private void Start() {
		go = GlobalObject.instance;
		titleLabel.text		= go.homeStringList.GetString(HomeHunterReportEnum.Title_RewardDialog);
		subjectLabel.text	= string.Empty;
		getLabel.text		= go.homeStringList.GetString(HomeHunterReportEnum.Mes_GetRewardBody);
		warningLabel.text	= go.homeStringList.GetString(HomeHunterReportEnum.Mes_WarningMessage);

		okButtonCollider.enabled = false;

		// The handler clears itself so it runs once; Close later installs its own tween-out
		// handler in its place.
		mainTween.callWhenTweenOut = () => {
			mainTween.callWhenTweenOut = null;
			mainTween.gameObject.SetActive(false);
		};
	}

	private void Update() {

	}

	public void SetData(HunterReportSubjectData data) {
		subjectLabel.text = data.body;

		List<HomeHunterReportSubjectPlate.RewardData> rewardList = HomeHunterReportSubjectPlate.GetRewardList(data.reward);
		SetRewardIcon(rewardList);
	}

	private void SetRewardIcon(List<HomeHunterReportSubjectPlate.RewardData> list) {
		int count = list.Count;
		// Centres the icons on x = 0: three rewards give half = 110 and x positions of -110, 0 and
		// 110.
		float half = (count > 1) ? (ICON_SPACE/2.0f)*(count-1) : 0.0f;

		for (int i = 0; i < iconList.Count; ++i) {
			HomeHunterReportRewardIcon icon = iconList[i];

			if (list.Count <= i || !list[i].IsExist)
			{
				icon.Disable();
				continue;
			}

			icon.SetInfo(list[i]);
			icon.transform.localPosition = new Vector3(-half+(ICON_SPACE*i), 0.0f, -1.0f);
		}
	}

	public void Open(System.Action callback=null) {
		mainTween.gameObject.SetActive(true);
		mainTween.isOn = true;
		// Without a callback the OK collider stays disabled, since only the tween-in handler below
		// enables it.
		if (callback == null) return;

		go.PlaySe("get_rare_character");
		mainTween.callWhenTweenIn = () => {
			mainTween.callWhenTweenIn = null;
			okButtonCollider.enabled = true;
			callback();
		};
	}

	public void Close(System.Action callback=null) {
		mainTween.isOn = false;
		okButtonCollider.enabled = false;
		mainTween.callWhenTweenOut = () => {
			mainTween.callWhenTweenOut = null;
			mainTween.gameObject.SetActive(false);
			if (callback != null) {
				callback();
			}
		};
	}

	public void OnPressDialogOk() {
		// Unity's SendMessage calls OnPressRewardDialogOk by name on the HomeManager's object,
		// passing this dialog as the argument.
		CYSAREX.Singleton<HomeManager>.Instance.SendMessage("OnPressRewardDialogOk", this);
	}
}
