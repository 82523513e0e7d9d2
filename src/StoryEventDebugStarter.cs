/*
 * Holds story event debug settings. In the editor, when Start runs after the first frame the
 * component removes itself, unless wantsKeep is set.
 */
using UnityEngine;

public class StoryEventDebugStarter : MonoBehaviour {
	public int id = 0;
	public StoryEvent.ResourceType mode;
	public bool editorOrderPlay;
	public bool wantsKeep;
	void Start()
	{
		if (wantsKeep) { return; }

		if (Application.isEditor && Application.isPlaying && Time.frameCount > 1)
		{
			Destroy(this);
		}
	}
}
