/*
 * Destroys its game object as soon as targetAnimation stops playing.
 */
using UnityEngine;

public class FlyingLabel : MonoBehaviour {
	public UILabel label;
	public Animation targetAnimation;
	
	void Start () {
	}
	
	void Update () {
		if (!targetAnimation.isPlaying) {
			GameObject.Destroy(this.gameObject);
		}
	}
}
