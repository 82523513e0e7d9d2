/*
 * Counts frames for an effect: each MyUpdate adds one, and it returns false once frame reaches
 * lifeFrame. With the default of 12, it returns true 11 times and false on the 12th call.
 */
using UnityEngine;

public class EffectBase : MonoBehaviour {
	public int frame;
	public int lifeFrame = 12;
	
	public bool isRemove;
	public bool isAutoRemove = true;
	public bool isAlwaysRun;

	public virtual bool isSort {
		get {
			return false;
		}
	}
	
	public virtual float sortDeltaY {
		get {
			return 0f;
		}
	}
	
	public virtual bool MyUpdate(){
		frame++;
		return frame < lifeFrame;
	}
}
