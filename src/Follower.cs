/*
 * Each frame, also in the editor, sets this object's local position to the target's plus offset.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Follower : MonoBehaviour {

	public Transform		target;
	public Vector3			offset;
	
	void Update () {
		if(!transform)
		{
			return;
		}
		transform.localPosition = target.transform.localPosition + offset;
	}
	
	void Reset()
	{
		enabled = false;
	}
}
