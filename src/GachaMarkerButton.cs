/*
 * Forwards a marker press to a method named in the Inspector on another object, passing itself
 * along so the receiver can read markerIndex.
 */
using UnityEngine;

public class GachaMarkerButton : MonoBehaviour {
	public                int    markerIndex  = 0;
	public                string callFunction = string.Empty;
	public                GameObject callTarget   = null;
	
	private void OnPressMarker(){
		// Unity's object truth test also skips a target that has been destroyed.
		if( !callTarget )
			return;
		callTarget.SendMessage( callFunction, this );
	}
}
