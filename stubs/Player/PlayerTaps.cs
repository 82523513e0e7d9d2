// The player's hand: the few taps the boot flow waits for, since no screen is drawn. Setting GAME_TAPS lists the steps,
// "frame:Message" presses a button that sends Message to the loaded scene's manager (as the scene's UIButtonMessage
// would), "frame:Type.Message" one that sends it to the object of that type, and "frame:=text" types text into the
// input fields on screen.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerTaps : MonoBehaviour
{
	readonly List<KeyValuePair<int, string>> steps = new List<KeyValuePair<int, string>>();
	UIButtonMessage button;

	public static void Start(string taps)
	{
		if (string.IsNullOrEmpty(taps)) return;
		var go = new GameObject("PlayerTaps");
		DontDestroyOnLoad(go);
		PlayerTaps hand = go.AddComponent<PlayerTaps>();
		hand.button = go.AddComponent<UIButtonMessage>();
		foreach (string step in taps.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
		{
			int colon = step.IndexOf(':');
			hand.steps.Add(new KeyValuePair<int, string>(int.Parse(step.Substring(0, colon)), step.Substring(colon + 1)));
		}
	}

	void Update()
	{
		while (steps.Count > 0 && steps[0].Key <= Time.frameCount)
		{
			string step = steps[0].Value;
			steps.RemoveAt(0);
			if (step.StartsWith("="))
			{
				foreach (UIInput input in FindObjectsOfType(typeof(UIInput)))
					if (input.gameObject.activeInHierarchy) input.text = step.Substring(1);
				Debug.Log("[Player] typed \"" + step.Substring(1) + "\"");
				continue;
			}
			Type manager;
			int dot = step.IndexOf('.');
			if (dot > 0)
				manager = typeof(GlobalObject).Assembly.GetType(step.Substring(0, dot));
			else
				Program.Managers.TryGetValue(Application.loadedLevelName, out manager);
			step = step.Substring(dot + 1);
			Component target = manager != null ? FindObjectOfType(manager) as Component : null;
			if (target == null) continue;
			button.target = target.gameObject;
			button.functionName = step;
			button.SendMessage("OnClick");
			Debug.Log("[Player] tapped " + step + " in " + Application.loadedLevelName);
		}
	}
}
