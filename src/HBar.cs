/*
 * Sizes a horizontal bar sprite by scaling its x to value times the original width; for example, a
 * width of 200 with value 0.5 gives 100.
 */
using UnityEngine;


public class HBar : MonoBehaviour {


	private bool isStart = false;
	private Vector3 orgScale;

	public UISprite bar;
	private float _value = 1f;
	public float value
	{
		get {
			return _value;
		}
		set {
			if (_value != value){
				// Captures orgScale first, since the setter can run before Unity calls Start.
				Start ();
				_value = value;
				float rVal = !float.IsNaN(_value) ? _value : 0f;
				bar.alpha = ((orgScale.x * rVal) < 0.01f) ? 0f : 1f;
				bar.transform.localScale = new Vector3(Mathf.Clamp(orgScale.x * rVal, 0.01f, orgScale.x), orgScale.y, orgScale.z);
			}
		}
	}

	private void Start ()
	{
		if (isStart) return;
		isStart = true;
		orgScale = bar.transform.localScale;
	}

	private void Update() {
	}
}
