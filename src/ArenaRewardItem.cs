/*
 * Fills one reward row with a floor-number sprite, the required arena points and the reward name
 * from format strings, a title, and a clear mark that is shown or hidden through alpha. Initialize
 * must run before the two formatted label setters, because it stores the global object they read.
 */
using UnityEngine;

public class ArenaRewardItem : MonoBehaviour
{
	// 報酬TYPE
	public enum RewardType
	{
		None = 0,
		Jewel = 1,      // ジュエル
		/// <summary>
		/// Members after Ring take implicit values, FriendPoint 3 up to Unit 7, so inserting a
		/// member renumbers every member below it.
		/// </summary>
		Ring = 2,       // ジェニー
		FriendPoint,    // 友情ポイント
		GemNormal,      // ノーマルジェム
		GemRare,		// レアジェム
		GemSpecial,		// 特別ジェム
		Unit,           // ユニット
	}

	[System.NonSerialized]
	public RewardType rewardType;

	public UISprite bgSprite;

	public ArenaSpriteNumber floorNumber;
	public UILabel arenaLabel;
	public UILabel rewardLabel;
	public UILabel titleLabel;
	public UISprite clearSprite;

	public ArenaRewardIcon arenaRewardIcon;

	public GameObject target;

	private GlobalObject globalObject;

	public void Awake()
	{
		clearSprite.gameObject.SetActive(true);
	}

	public void Initialize()
	{
		this.globalObject = GlobalObject.instance;
		arenaRewardIcon.Initialize(this.target);
	}

	public void SetFloorNumber(int floor)
	{
		floorNumber.number = floor;
	}

	public void SetArenaLabel(int arenaPoint)
	{
		arenaLabel.text = string.Format(globalObject.homeStringList.GetString(HomeArenaEnum.Reward_NecessaryPoint), arenaPoint);
	}

	public void SetRewardNameLabel(string rewardName)
	{
		rewardLabel.text = string.Format(globalObject.homeStringList.GetString(HomeArenaEnum.Reward_Remuneration), rewardName);
	}

	public void SetTitleLabel(string title)
	{
		titleLabel.text = title;
	}

	public void SetClear(bool isClear)
	{
		// The clear sprite stays active, since Awake activates it, and is hidden with a fully
		// transparent colour instead.
		clearSprite.color = !isClear ? new Color(1,1,1,0) : Color.white;
	}
}
