using UnityEngine;

/// <summary>
/// Data holder only; the fields are set and read elsewhere.
/// </summary>
public class DropRing : MonoBehaviour {
	public UISprite sprite;
	public int ring;
	public int frame;
	public Vector3 velocity;
	
	// Update is called once per frame
	void Update () {
	
	}
}
