/*
 * Switches the mission progress button between usable and blocked. m_IsSneak starts true, so
 * SetSneak returns at once when the state is unchanged, including on a first call with true.
 * Blocking turns the collider off, tweens both sprites to grey over 0.25 s, restarts the position
 * tween from its start and fades the reason label in from 0. The label's text depends on
 * isTreasureHunter. Unblocking tweens the sprites back to white and disables the label.
 */
using UnityEngine;

public class MissionSneakButton : MonoBehaviour {

	[SerializeField] private UISprite		m_ButtonSprite;
	[SerializeField] private UISprite		m_IconSprite;
	[SerializeField] private UILabel        m_IsSneakLabel;
	[SerializeField] private TweenPosition	m_SneakTween;

	private bool		m_IsSneak = true;
	private static readonly Color COLOR_ENABLE  = Color.white;
	private static readonly Color COLOR_DISABLE = new Color( 0.50f, 0.50f, 0.50f );

	public void SetSneak(bool isSneak, bool isTreasureHunter ) {
		if (isSneak == m_IsSneak) {
			return;
		}
		m_IsSneak = isSneak;

		Color tg = ( m_IsSneak ) ? COLOR_ENABLE : COLOR_DISABLE;
		// GetComponent<Collider> needs a Collider on this same GameObject.
		GetComponent<Collider>().enabled = m_IsSneak;
		this.m_IsSneakLabel.enabled = !m_IsSneak;

		TweenColor.Begin(this.m_ButtonSprite.gameObject, 0.25f, tg);
		TweenColor.Begin(this.m_IconSprite.gameObject,	0.25f, tg);
		this.m_IsSneakLabel.alpha = 0.0f;
		if ( !m_IsSneak ) {
			this.m_SneakTween.transform.localPosition = m_SneakTween.from;
			this.m_SneakTween.Reset();
			this.m_SneakTween.enabled = true;
			TweenAlpha.Begin(this.m_IsSneakLabel.gameObject, 0.25f, 1.0f );
			GlobalObject go = GlobalObject.instance;

			if( isTreasureHunter )
			{
				this.m_IsSneakLabel.text = go.homeStringList.GetString(HomeTreasureHunterEnum.NotMeetTreasureHunterCondition);
			}
			else
			{
				this.m_IsSneakLabel.text = go.homeStringList.GetString(HomeTreasureHunterEnum.NotMeetLimitedCondition);
			}

		}
	}
}
