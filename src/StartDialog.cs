/*
 * Lays out a start dialog whose background grows to fit optional reward and map-skill lines.
 * Initialize caches the background's original position and scale once. ResetLayout restores them,
 * puts the title back at the origin and hides both optional rows. SetReward and SetMapSkill each
 * add their line's height to the background's current scale, so each fresh layout needs
 * ResetLayout first or the heights pile up.
 */
using CYSAREX;
using UnityEngine;

public class StartDialog : MonoBehaviour
{
	private const float OFFSET_TITLE_Y = 5f;

	private const float OFFSET_FONT_Y = 10f;

	[SerializeField]
	private UISprite m_Bg;

	[SerializeField]
	private GameObject m_TitleRoot;

	[SerializeField]
	private float m_MapSkillOffsetY;

	[SerializeField]
	private GameObject m_MapSkillRoot;

	[SerializeField]
	private UILabel m_MapSkillLabel;

	[SerializeField]
	private float m_RewardOffsetY;

	[SerializeField]
	private GameObject m_RewardRoot;

	[SerializeField]
	private UILabel m_RewardLabel;

	private Vector3 m_CachePos;

	private Vector3 m_CacheScale;

	private bool IsInit { get; set; }

	private void Initialize()
	{
		if (this.IsInit)
		{
			return;
		}
		this.IsInit = true;
		this.m_CachePos = this.m_Bg.transform.localPosition;
		this.m_CacheScale = this.m_Bg.transform.localScale;
	}

	public void ResetLayout()
	{
		this.Initialize();
		this.m_Bg.transform.localPosition = this.m_CachePos;
		this.m_Bg.transform.localScale = this.m_CacheScale;
		this.m_TitleRoot.transform.localPosition = Vector3.zero;
		this.m_RewardRoot.SetActive(false);
		this.m_MapSkillRoot.SetActive(false);
	}

	public void SetReward(string rewardName)
	{
		this.m_RewardRoot.SetActive(true);
		this.m_RewardLabel.text = rewardName;
		// The height comes from the label's relative size times its scale plus 10. For example,
		// relativeSize.y 1 and scale y 20 give 30, so the reward row sits at 30. With
		// m_RewardOffsetY 8 the background then grows and moves up by 38, and the title sits at
		// 33.
		float num = this.m_RewardLabel.relativeSize.y * Mathf.Max(0f, this.m_RewardLabel.transform.localScale.y + 10f);
		this.m_RewardRoot.transform.localPosition = this.m_RewardRoot.transform.localPosition.SetY(num);
		num += this.m_RewardOffsetY;
		Vector3 localScale = this.m_Bg.transform.localScale;
		localScale.y += num;
		this.m_Bg.transform.localScale = localScale;
		Vector3 localPosition = this.m_Bg.transform.localPosition;
		localPosition.y += num;
		this.m_Bg.transform.localPosition = localPosition;
		this.m_TitleRoot.transform.localPosition = this.m_TitleRoot.transform.localPosition.SetY(num - 5f);
	}

	public void SetMapSkill(string mapSkill)
	{
		this.m_MapSkillRoot.SetActive(true);
		this.m_MapSkillLabel.text = mapSkill;
		// Unlike SetReward, this only enlarges the background scale. It moves neither the
		// background nor the title.
		float num = this.m_MapSkillLabel.relativeSize.y * Mathf.Max(0f, this.m_MapSkillLabel.transform.localScale.y);
		num += this.m_MapSkillOffsetY;
		Vector3 localScale = this.m_Bg.transform.localScale;
		localScale.y += num;
		this.m_Bg.transform.localScale = localScale;
	}
}
