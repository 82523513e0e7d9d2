/*
 * Redirects every UIButtonMessage under this object so that it sends its message to the given
 * target.
 */
using UnityEngine;

public class SkillDebug : MonoBehaviour {

	public UILabel debugSkillLabel;
	public UISprite debugSkillPrevSprite;
	public UISprite debugSkillEnabledSprite;
	public UISprite debugSkillNextSprite;

	public void SetTarget( GameObject target ) {
		foreach( UIButtonMessage button in GetComponentsInChildren<UIButtonMessage>() ) {
			button.target = target;
		}
	}
}
