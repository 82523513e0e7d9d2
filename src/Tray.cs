/*
 * Switches scenes from three click handlers. The Home handler sets the global transit mode first,
 * and a scene that is already loaded is not reloaded.
 */
using UnityEngine;

public class Tray : MonoBehaviour {

	void OnClickHome () {
		GlobalObject.instance.transitMode = TransitMode.Home;
		LoadLevel("Home");
    }

    void OnClickGame () {
		LoadLevel("Main");
    }

    void OnClickSelect () {
		LoadLevel("Select");
    }

	void LoadLevel(string newLevelName)
	{
		if (Application.loadedLevelName != newLevelName) {
			Application.LoadLevel (newLevelName);
		}
	}
}
