/*
 * Serializable asset holding three screen layouts, each with sub-interface visibility and
 * message-window and navigator positions, plus an enum naming them.
 */
using UnityEngine;


public class StoryEventLayout : ScriptableObject {
	public enum Type {
		Normal,
		TutorialHomeDefault,
		TutorialBattleDefault,
	}

	[System.Serializable]
	public class Layout {
		public bool visibleSubInterface = true;
		public Vector2 messageWindow;
		public Vector2 navigator;
	}

	public Layout normal;
	public Layout homeDefault;
	public Layout battleDefault;
}
