/*
 * Retargets every UIButtonMessage on this object and its children to the given GameObject.
 */
using UnityEngine;

public class DebugPanel : MonoBehaviour {
    public UILabel debugLabel;
    public Tween menuTween;
    public Tween debugMenuTween;

	public void SetTarget(GameObject target){
		UIButtonMessage[] messages = GetComponentsInChildren<UIButtonMessage>();
		foreach(UIButtonMessage item in messages){
			item.target = target;
		}
	}
}
