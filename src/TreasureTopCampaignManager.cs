/*
 * Shows the active campaigns one at a time. Each campaign's icon and time-left label fades in, is
 * held, fades out, and then gives way to the next. Entering Change moves to the next index,
 * wrapping around. On the next enabled Update, Change fills in the icon and label and goes to
 * FadeIn (1 s), then Draw (3 s), then FadeOut (1 s), then back to Change. Update moves the states
 * only after Enabled; Disable sets the state to None and hides the parent. AddCampaign merges
 * entries that share an extrasId.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TreasureTopCampaignManager : MonoBehaviour
{
	private static readonly float FADE_TIME = 1f;
	private static readonly float DRAW_TIME = 3f;

	[SerializeField]
	private Transform m_campaignParent;
	[SerializeField]
	private UISprite m_campaignIcon;
	[SerializeField]
	private UILabel m_campaignLimitLabel;

	[SerializeField]
	private TweenColor m_limitLabelColorEffect;

	public enum State
	{
		None,
		FadeIn,
		Draw,
		FadeOut,
		Change,
	}
	private State m_nowState;
	private int m_nowDrawCampaignIndex;
	private float m_nowTime;
	private List<TreasureHunterManageInfo.OpenCampaignInfo> m_campaignInfos = new List<TreasureHunterManageInfo.OpenCampaignInfo>();

	private bool m_isEnabled;

	public void AddCampaign(TreasureHunterManageInfo.OpenCampaignInfo info)
	{
		// For the same extrasId, a longer interval replaces both interval and end date. An equal
		// interval takes only a later end date.
		var hitInfo = m_campaignInfos.Find(camp => { return camp.extrasId == info.extrasId; });

		if (hitInfo == null)
		{
			m_campaignInfos.Add(info);
		}
		else
		{
			if (hitInfo.interval < info.interval)
			{
				hitInfo.interval = info.interval;
				hitInfo.endDate = info.endDate;
			}
			else if (hitInfo.interval == info.interval && hitInfo.endDate < info.endDate)
			{
				hitInfo.endDate = info.endDate;
			}
		}
	}

	public void Play()
	{
		ChangeState(State.Change);
	}

	public void ChangeState(State state)
	{
		m_nowState = state;
		m_nowTime = 0f;

		switch (state)
		{
			case State.FadeIn:
				break;
			case State.Draw:
				m_limitLabelColorEffect.enabled = true;
				break;
			case State.FadeOut:
				m_limitLabelColorEffect.enabled = false;
				break;
			case State.Change:

				// Mathf.Repeat wraps the index. With 3 campaigns, index 2 goes to 0, and a first
				// Play from index 0 shows index 1.
				m_nowDrawCampaignIndex = (int)Mathf.Repeat(m_nowDrawCampaignIndex + 1, m_campaignInfos.Count);

				break;
		}
	}

	public void Update()
	{
		if (!m_isEnabled) { return; }

		// ChangeState sets the timer back to 0, so each state measures only its own time.
		m_nowTime += Time.deltaTime;

		switch (m_nowState)
		{
			case State.FadeIn:
				{
					// The alpha follows the elapsed share of FADE_TIME; 0.5 s into a fade gives an
					// alpha of 0.5.
					SetAlpha(Mathf.Clamp01(m_nowTime / FADE_TIME));
					if (m_nowTime >= FADE_TIME)
					{
						ChangeState(State.Draw);
					}
				}
				break;
			case State.Draw:
				{
					if (m_nowTime >= DRAW_TIME)
					{
						ChangeState(State.FadeOut);
					}
				}
				break;
			case State.FadeOut:
				{
					SetAlpha(1f - Mathf.Clamp01(m_nowTime / FADE_TIME));
					if (m_nowTime >= FADE_TIME)
					{
						ChangeState(State.Change);
					}
				}
				break;
			case State.Change:
				{
					var campaignInfo = m_campaignInfos[m_nowDrawCampaignIndex];


					m_campaignIcon.spriteName = GetCampaignSpriteName(campaignInfo.extrasId);

					var now = TimeUtil.GetDateTimeUTC(TimeUtil.GetNowTime());
					var end = TimeUtil.GetDateTimeUTC(campaignInfo.endDate);

					var span = end - now;
					var go = GlobalObject.instance;
					string time = string.Format(go.homeStringList.GetString(HomeTreasureHunterEnum.LimitTime_ZeroSecond));
					// Shows only the largest non-zero unit. For example, 1 day 5 hours shows the
					// days format with 1, and 0 days 0 hours 30 minutes shows the minutes format
					// with 30. A span with no positive unit, past or zero, keeps the zero-second
					// text.
					if (span.Days > 0)
					{
						time = string.Format(go.homeStringList.GetString(HomeTreasureHunterEnum.LimitTime_Days), span.Days);
					}
					else if (span.Hours > 0)
					{
						time = string.Format(go.homeStringList.GetString(HomeTreasureHunterEnum.LimitTime_Hours), span.Hours);
					}
					else if (span.Minutes > 0)
					{
						time = string.Format(go.homeStringList.GetString(HomeTreasureHunterEnum.LimitTime_Minutes), span.Minutes);
					}
					else if (span.Seconds > 0)
					{
						time = string.Format(go.homeStringList.GetString(HomeTreasureHunterEnum.LimitTime_Seconds), span.Seconds);
					}

					m_campaignLimitLabel.text = time;

					// Change lasts one frame, filling in the content before the fade-in starts.
					ChangeState(State.FadeIn);
				}
				break;
		}
	}

	private void SetAlpha(float alpha)
	{
		m_campaignIcon.alpha = alpha;
		m_campaignLimitLabel.alpha = alpha;
	}

	private string GetCampaignSpriteName(CampaignExtrasId campaignId)
	{
		switch (campaignId)
		{
			case CampaignExtrasId.TreasureUnlockTimeDown:
				return "MissionFont_14";
		}
		// Any id without a case gets an empty sprite name.
		return string.Empty;
	}

	public void Enabled()
	{
		m_isEnabled = true;

		m_campaignParent.gameObject.SetActive(true);
	}

	public void Disable()
	{
		m_isEnabled = false;

		// None matches no case in Update, so the cycle stops until Play sets Change again.
		ChangeState(State.None);


		m_campaignParent.gameObject.SetActive(false);
	}
}
