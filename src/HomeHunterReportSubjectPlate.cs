/*
 * Renders one mission plate and builds reward lists. SetInfo writes the category, clear state,
 * title, time left, level bar and progress from a HomeHunterReportData, then fills the reward
 * icons. GetRewardList flattens a HunterReportRewardData into at most six RewardData entries in a
 * fixed order: units, then aura books, then currencies; HomeHunterReportRewardDialog uses the same
 * list. Draw and Hide toggle visibility by scale rather than by deactivating the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class HomeHunterReportSubjectPlate : MonoBehaviour {
	public class RewardData {
		public int bonusid;
		public int num;
		public int level;
		public int skillLv;
		public int abilityLv;

		/// <summary>
		/// Only positive ids count as a reward; icon slots for other entries are disabled.
		/// </summary>
		public bool IsExist {
			get { return bonusid > 0; }
		}
	}

	public enum CategoryType {
		None	= 0,
		Daily	= 1,
		Weekly	= 2,
	}

	public enum ClearType {
		Challenge	= 0,
		NowClear	= 1,
		Cleared		= 2,
	}




	public static string[]	categoryIconNames	= {
		"",
		"デイリーミッション用のカテゴリアイコン画像",
		"ウィークリーミッション用のカテゴリアイコン画像",
	};

	public static Color[]	categoryTextColors = {
		Color.white,
		new Color(1.0f, 0.627451f, 0.0f),
		new Color(1.0f, 0.3137255f, 0.9411765f),
	};

	/// <summary>
	/// Amount added to the level bar's x scale for each level.
	/// </summary>
	public static float LEVEL_SPRITE_ONE_WIDTH	= 30.0f;


	[SerializeField] private UISprite							categoryIcon;
	[SerializeField] private UILabel							categoryLabel;
	[SerializeField] private UISprite							clearIcon;
	[SerializeField] private UISprite							clearMaskSprite;
	[SerializeField] private UILabel							titleLabel;
	[SerializeField] private UILabel							limitLabel;
	[SerializeField] private UILabel							levelTitleLabel;
	[SerializeField] private UISprite							levelSprite;
	[SerializeField] private UILabel							progressLabel;
	[SerializeField] private UILabel							rewardTitleLabel;
	[SerializeField] private List<HomeHunterReportRewardIcon>	rewardIcons;

	private GlobalObject _go;
	private HomeHunterReportData cacheData;


	private GlobalObject go {
		get {
			if (_go == null) {
				_go = GlobalObject.instance;
			}
			return _go;
		}
	}



	public void Draw() {
		gameObject.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Hiding shrinks the plate to 1% scale and leaves it active; Draw restores full size.
	/// </summary>
	public void Hide() {
		gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
	}

	public void SetInfo(HomeHunterReportData data) {
		if (cacheData != null && cacheData == data)
		{
			return;
		}

		SetBodyInfo(data);
		SetSubject(data.subject.reward);
	}

	private void SetBodyInfo(HomeHunterReportData data) {
		SetCategoryIcon(data.Category);
		SetClearIcon(data.States);
		SetTitle(data.Title);
		SetLimit(data.Close);
		SetSubjectLevel(data.Subject.level);
		SetProgress(data.Progress, data.Subject.border);
	}

	private void SetCategoryIcon(int categoryId) {
		CategoryType type = (CategoryType)categoryId;
		switch (type) {
		case CategoryType.Daily : categoryLabel.text = go.homeStringList.GetString(HomeHunterReportEnum.Title_CategoryNameDaily);  break;
		case CategoryType.Weekly : categoryLabel.text = go.homeStringList.GetString(HomeHunterReportEnum.Title_CategoryNameWeekly);  break;
		default : categoryLabel.text = string.Empty; break;
		}

		// An unknown category such as 5 gets an empty label but the last colour (index 2), and a
		// negative category gets white (index 0).
		int clampId = Mathf.Clamp(categoryId, 0, categoryTextColors.Length-1);
		categoryLabel.color = categoryTextColors[clampId];
	}

	private void SetClearIcon(int state) {
		// Only Cleared (2) shows the clear icon and mask; Challenge and NowClear hide both through
		// zero alpha.
		bool status	= (state == (int)ClearType.Cleared);
		if (clearIcon) {
			clearIcon.alpha = (status) ? 1.0f : 0.0f;
		}

		if (clearMaskSprite) {
			clearMaskSprite.alpha = (status) ? 1.0f : 0.0f;
		}
	}

	private void SetTitle(string title) {
		titleLabel.text = title;
	}

	private void SetLimit(int end_time) {
		System.DateTime dtNowTime	= TimeUtil.GetDateTimeUTC(TimeUtil.GetNowTime());
		System.DateTime dtLimitTime	= TimeUtil.GetDateTimeUTC(end_time);
		System.TimeSpan rest		= dtLimitTime - dtNowTime;

		// Shows only the largest whole unit left. 1 day 3 hours reads as 1 day, 23 h 59 min as 23
		// hours, and 30 s as 30 seconds. An end time in the past or under a second away falls
		// through to the Label_Limit text, because the int casts truncate toward zero.
		if (((int)rest.TotalDays) > 0)
		{
            limitLabel.text = string.Format(go.homeStringList.GetString(HomeHunterReportEnum.Time_PlateLimitDays), (int)rest.TotalDays);
		}
		else if (((int)rest.TotalHours > 0))
		{
            limitLabel.text = string.Format(go.homeStringList.GetString(HomeHunterReportEnum.Time_PlateLimitHours), (int)rest.TotalHours);
		}
		else if (((int)rest.TotalMinutes) > 0)
		{
            limitLabel.text = string.Format(go.homeStringList.GetString(HomeHunterReportEnum.Time_PlateLimitMinutes), (int)rest.TotalMinutes );
		}
		else if (((int)rest.TotalSeconds) > 0)
		{
            limitLabel.text = string.Format(go.homeStringList.GetString(HomeHunterReportEnum.Time_PlateLimitSeconds), (int)rest.TotalSeconds);
		}
		else
		{
            limitLabel.text = go.homeStringList.GetString(HomeHunterReportEnum.Label_Limit);
		}
	}

	private void SetSubjectLevel(int level) {
		levelTitleLabel.text	= go.homeStringList.GetString(HomeHunterReportEnum.Title_PlateLevel);
		// Levels below 1 are drawn as 1; level 3 gives an x scale of 90.
		level					= Mathf.Max(1, level);
		Vector3 scale			= levelSprite.transform.localScale;
		scale.x					= level*LEVEL_SPRITE_ONE_WIDTH;
		levelSprite.transform.localScale = scale;
	}

	private void SetProgress(int progress, int border) {
		progressLabel.text = string.Format(go.homeStringList.GetString(HomeHunterReportEnum.Format_PlateProgress), progress, border);
	}

	private void SetSubject(HunterReportRewardData data) {
		rewardTitleLabel.text = go.homeStringList.GetString(HomeHunterReportEnum.Title_PlateReward);

		List<RewardData> rewardList = GetRewardList(data);

		for (int i = 0; i < rewardIcons.Count; ++i) {
			// Every icon slot is either refreshed or cleared, so an icon past the end of the list
			// never keeps an old reward.
			if (rewardList.Count <= i) {
				rewardIcons[i].Disable();
			} else {
				if (rewardList[i].IsExist) {
					rewardIcons[i].SetInfo(rewardList[i]);
				} else {
					rewardIcons[i].Disable();
				}
			}
		}
	}

	public static List<RewardData> GetRewardList(HunterReportRewardData data) {
		List<RewardData> list = new List<RewardData>();

		// Unit and aura book slots with ids of 0 or less are the empty entries of the fixed-size
		// arrays, and are skipped.
		for (int i = 0; i < data.units.Length; ++i) {
			if (data.units[i].unitId <= 0) {
				continue;
			}

			AddRewardUnit(list, data.units[i]);
		}

		for (int i = 0; i < data.auraBooks.Length; ++i) {
			if (data.auraBooks[i].bookId <= 0) {
				continue;
			}

			AddRewardAuraBook(list, data.auraBooks[i]);
		}

		// Currencies get the fixed bonus ids 10000 to 10005, so they always count as existing;
		// amounts of 0 or less add nothing.
		const int BASE_BONUS_ID = 10000;

		AddRewardItem(list, BASE_BONUS_ID,		data.jewel);
		AddRewardItem(list, BASE_BONUS_ID+1,	data.jenny);
		AddRewardItem(list, BASE_BONUS_ID+2,	data.fp);
		AddRewardItem(list, BASE_BONUS_ID+3,	data.gemNormal);
		AddRewardItem(list, BASE_BONUS_ID+4,	data.gemRare);
		AddRewardItem(list, BASE_BONUS_ID+5,	data.gemSpecial);


		return list;
	}

	private static void AddRewardUnit(List<RewardData> list, HunterReportRewardUnitData unit) {
		// Each Add stops once the list holds more than 5 entries, which caps it at 6. With 5 units
		// and 2 aura books, the first book becomes the sixth entry and everything after it is
		// dropped.
		if (list.Count > 5) {
			return;
		}

		RewardData data = new RewardData();
		data.bonusid = unit.unitId;
		data.level = unit.unitLv;
		data.skillLv = unit.unitSLv;
		data.abilityLv = unit.unitALv;

		list.Add(data);
	}

	private static void AddRewardAuraBook(List<RewardData> list, HunterReportRewardAuraBookData book) {
		if (list.Count > 5) {
			return;
		}

		RewardData data = new RewardData();
		data.bonusid = book.bookId;

		list.Add(data);
	}

	private static void AddRewardItem(List<RewardData> list, int bonusId, int amount) {
		if (list.Count > 5 || amount <= 0) {
			return;
		}

		RewardData data = new RewardData();
		data.bonusid = bonusId;
		data.num = amount;

		list.Add(data);
	}

	public void SetEventTarget(GameObject gobj) {
		// Every reward icon gets the same target object.
		for (int i = 0; i < rewardIcons.Count; ++i) {
			rewardIcons[i].SetEventTarget(gobj);
		}
	}
}
