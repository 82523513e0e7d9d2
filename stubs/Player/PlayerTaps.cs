// The player's hand: the taps a user gives, since no screen is drawn. Setting GAME_TAPS lists the steps in order:
// "screen:Message" presses the button on screen that the code built with that message, or else one that sends Message
// to the loaded scene's manager (as the scene's UIButtonMessage would); "screen:Type.Message" one that sends it to the
// object of that type; "screen:=text" types text into the input fields on screen and submits it, as a device's keyboard
// does. Where several buttons send one message (a list's plates, the menu's entries), "screen:Message#N" presses the
// N-th (from 1) of the shown, active ones, counted as they stand on screen: top to bottom, then left to right, by their
// world position; "screen:Message@text" the one with a UILabel under it that shows text. In the form "Type.Message"
// these count the shown objects of that type, each the button that sends Message; in the plain form, the buttons the
// code built with Message. A step waits for its screen: the screen named (the mode a scene's manager shows:
// BootManager's transit mode, SceneConnect's phase, Home's transit mode, StoryEventPlayer's phase, Manager's phase in
// battle), its target present and active, input open (no NGUI camera held off, Home's front collider off), the screen
// still and the client not waiting on a request. A number in place of the screen is the earliest frame, and the screen
// may be left out. A message of Main's dialogs goes from a button of its dialog once that is shown (Dialog). The Player
// also logs each page of Home that opens.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class PlayerTaps : MonoBehaviour
{
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	readonly List<KeyValuePair<string, string>> steps = new List<KeyValuePair<string, string>>();
	readonly HashSet<Home.PageBase> opened = new HashSet<Home.PageBase>();
	UIButtonMessage button;

	// The scene's buttons of some messages, held by the page's fields: the tap goes from that button, as a device's does
	// (the handler reads the pressed button), once it is shown and its collider on.
	static readonly Dictionary<string, Func<GameObject>> SceneButtons = new Dictionary<string, Func<GameObject>>
	{
		{ "OnClickStage", () => CYSAREX.Singleton<MissionUIManager>.Instance.StageManager.GetStageButton(GlobalObject.instance.stageIndex).gameObject },
		{ "OnPressProgress", () => CYSAREX.Singleton<HomeManager>.Instance.mo.progressButton.gameObject },
		// The quest page's level button (normal and hard quests), shown while the hard quests are open.
		{ "OnPressButtonChangeLevel", () => LevelButton() },
		{ "OnPressGainExpInDeckOk", () => CYSAREX.Singleton<HomeManager>.Instance.mo.gainExpInDeckOkButtonCollider },
		{ "OnPressRewardOk", () => CYSAREX.Singleton<HomeManager>.Instance.mo.rewardOkButtonCollider },
		// A hunter mission's reward window, once the reward page has opened it (a tap before that is lost).
		{ "OnPressHxMRewardOk", () => CYSAREX.Singleton<HomeManager>.Instance.mo.hxmRewardWindowTween is Tween window && window.isOn ? window.gameObject : null },
		// The unit list's first plate shown that holds a unit the page lets be picked.
		{ "OnClickUnit", () => (Array.Find(FindObjectsOfType(typeof(EditDeckIcon)), o => ((EditDeckIcon)o).index >= 0 && ((EditDeckIcon)o).isEnabled && ((EditDeckIcon)o).gameObject.activeInHierarchy) as EditDeckIcon)?.gameObject },
		// The arena result's closing tap, from its OK button once the page has counted the points and waits for it (a tap
		// before that is lost).
		{ "OnPressArenaResultOk", () => ArenaResultAt("End") ? (FindObjectOfType(typeof(HomeManagerArena)) as HomeManagerArena).ao.resultOkButton : null },
		// A treasure box takes its tap on its collider, which is on once the box stands idle.
		{ "OnPressTreasureBox", () => (FindObjectOfType(typeof(TreasureBoxEffect)) as TreasureBoxEffect)?.GetComponentInChildren<BoxCollider>()?.gameObject },
		// Main's full-screen tap after a treasure floor's box or an arena battle.
		{ "OnPressFullscreenTap", () => Manager.inctance?.pressFullscreenTap.gameObject },
		// Main's full-screen tap after a loss, once the mission-failed screen turns its collider on.
		{ "OnPressMissionFailedFullscreenTap", () => Manager.inctance?.missionFailedFullscreenTap.gameObject },
		// An effect scene's skip, once the page has started its effect: the Training and Awakening scenes' skip collider;
		// the Gacha scene's End, which its effect's skip buttons call through GachaEffectManager.End (the call's target
		// and message are the scene's settings), from the scene's object.
		{ "TrainingEnd", () => Playing<SceneTraining>() ? SkipCollider(SceneTraining.Instance) : null },
		{ "AwakeningEnd", () => Playing<SceneAwakening>() ? SkipCollider(SceneAwakening.Instance) : null },
		{ "End", () => Playing<GachaScene>() ? GachaScene.Instance.gameObject : null },
	};

	static GameObject LevelButton()
	{
		object button = typeof(MissionUIManager).GetField("m_MissionLevelSelectButton", Fields).GetValue(CYSAREX.Singleton<MissionUIManager>.Instance);
		return ((BoxCollider)typeof(MissionUILevelSelectButton).GetField("m_buttonCollider", Fields).GetValue(button)).gameObject;
	}

	// An effect scene takes its skip once the page has given it the callback that hands back to the page; a tap before
	// that is lost.
	static bool Playing<T>() where T : EffectSceneBase<T>
	{
		return CYSAREX.Singleton<T>.IsExist() && typeof(EffectSceneBase<T>).GetField("m_callback", Fields).GetValue(CYSAREX.Singleton<T>.Instance) != null;
	}

	static GameObject SkipCollider(Component scene)
	{
		return ((BoxCollider)scene.GetType().GetField("m_skipCollider", Fields).GetValue(scene)).gameObject;
	}

	public static void Start(string taps)
	{
		var go = new GameObject("PlayerTaps");
		DontDestroyOnLoad(go);
		PlayerTaps hand = go.AddComponent<PlayerTaps>();
		hand.button = go.AddComponent<UIButtonMessage>();
		foreach (string step in (taps ?? string.Empty).Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
		{
			int colon = step.IndexOf(':');
			hand.steps.Add(new KeyValuePair<string, string>(colon < 0 ? string.Empty : step.Substring(0, colon), step.Substring(colon + 1)));
		}
	}

	void Update()
	{
		LogPages();
		if (steps.Count == 0 || !Idle())
			return;
		string when = steps[0].Key, step = steps[0].Value;
		int frame;
		if (int.TryParse(when, out frame) ? Time.frameCount < frame : when.Length > 0 && !Shown(when))
			return;
		if (step.StartsWith("="))
		{
			bool typed = false;
			foreach (UIInput input in FindObjectsOfType(typeof(UIInput)))
				if (input.gameObject.activeInHierarchy)
				{
					input.Submit(step.Substring(1));
					typed = true;
				}
			if (!typed) return;
			steps.RemoveAt(0);
			Debug.Log("[Player] typed \"" + step.Substring(1) + "\"");
			return;
		}
		// One of several buttons: "#N" or "@text" after the message.
		int mark = step.IndexOfAny(new[] { '#', '@' });
		string pick = mark > 0 ? step.Substring(mark) : null;
		if (pick != null)
			step = step.Substring(0, mark);
		// A button the code built with that message is pressed itself.
		var builtButtons = new List<UIButtonMessage>();
		foreach (UIButtonMessage built in FindObjectsOfType(typeof(UIButtonMessage)))
			if (built != button && built.functionName == step && built.target != null && built.enabled && built.gameObject.activeInHierarchy)
				builtButtons.Add(built);
		if (builtButtons.Count > 0)
		{
			UIButtonMessage built = pick != null ? Pick(builtButtons, pick) : builtButtons[0];
			if (built == null) return;
			steps.RemoveAt(0);
			built.SendMessage("OnClick");
			Debug.Log("[Player] tapped " + step + (pick ?? string.Empty) + " on the button " + built.name + (when.Length > 0 ? " (" + when + ")" : string.Empty));
			return;
		}
		Type manager;
		int dot = step.IndexOf('.');
		if (dot > 0)
			manager = typeof(GlobalObject).Assembly.GetType(step.Substring(0, dot));
		else if (pick != null)
			return;
		else
			Program.Managers.TryGetValue(Application.loadedLevelName, out manager);
		Behaviour target = null;
		if (manager != null)
		{
			var shown = new List<Behaviour>();
			foreach (Behaviour b in FindObjectsOfType(manager))
				if (b.enabled && b.gameObject.activeInHierarchy)
					shown.Add(b);
			target = pick != null ? Pick(shown, pick) : FindObjectOfType(manager) as Behaviour;
		}
		if (target == null || !target.enabled || !target.gameObject.activeInHierarchy)
			return;
		Func<GameObject> pressed;
		GameObject scene = SceneButtons.TryGetValue(step.Substring(dot + 1), out pressed) ? pressed() : null;
		if (pressed != null && (scene == null || !scene.activeInHierarchy || scene.GetComponent<Collider>() is Collider hit && !hit.enabled))
			return;
		Tween dialog = target is Manager ? Dialog((Manager)target, step.Substring(dot + 1)) : null;
		if (dialog != null)
		{
			if (!dialog.isOn || !dialog.gameObject.activeInHierarchy) return;
			scene = new GameObject(dialog.name + " button");
			scene.transform.parent = dialog.transform;
		}
		steps.RemoveAt(0);
		UIButtonMessage send = scene != null ? scene.AddComponent<UIButtonMessage>() : button;
		send.target = target.gameObject;
		send.functionName = step.Substring(dot + 1);
		send.SendMessage("OnClick");
		if (dialog != null)
			Destroy(scene);
		else if (send != button)
			Destroy(send);
		Debug.Log("[Player] tapped " + send.functionName + (pick ?? string.Empty) + " on " + manager.Name + (send != button ? " from " + send.name : string.Empty) + (when.Length > 0 ? " (" + when + ")" : string.Empty));
	}

	// Main's dialogs take their buttons' messages only from a button under the dialog while it is on (Manager's
	// IsEnableOnDialog): a message of Manager's that reads the pressed button goes from a button of the dialog it names
	// after "OnPress" (OnPressContinueConfirmYes: continueConfirmDialog), once that dialog is shown.
	static Tween Dialog(Manager manager, string message)
	{
		if (!message.StartsWith("OnPress") || typeof(Manager).GetMethod(message, Fields, null, new[] { typeof(GameObject) }, null) == null)
			return null;
		FieldInfo named = null;
		foreach (FieldInfo f in typeof(Manager).GetFields(Fields))
			if (f.FieldType == typeof(Tween) && f.Name.EndsWith("Dialog") && (named == null || f.Name.Length > named.Name.Length)
				&& message.Substring(7).StartsWith(f.Name.Substring(0, f.Name.Length - 6), StringComparison.OrdinalIgnoreCase))
				named = f;
		return named != null ? (Tween)named.GetValue(manager) : null;
	}

	// One of several buttons of one kind shown: "#N" the N-th (from 1), counted as they stand on screen, top to bottom and
	// then left to right by their world position; "@text" the one with a label under it that shows that text.
	static T Pick<T>(List<T> shown, string pick) where T : Component
	{
		if (pick[0] == '@')
			return shown.Find(b => Array.Exists(b.GetComponentsInChildren<UILabel>(), label => label.enabled && label.text == pick.Substring(1)));
		shown.Sort((a, b) =>
		{
			Vector3 p = a.transform.position, q = b.transform.position;
			return Mathf.Approximately(p.y, q.y) ? p.x.CompareTo(q.x) : q.y.CompareTo(p.y);
		});
		int n;
		return int.TryParse(pick.Substring(1), out n) && n >= 1 && n <= shown.Count ? shown[n - 1] : null;
	}

	// The client takes a tap: it has started, no request is on its way or shown as connecting, input is open and the
	// screen has stopped moving (no tween of the game's is on its way in or out).
	public static bool Idle()
	{
		GlobalObject go = GlobalObject.instance;
		if (go == null || go.net == null || !go.net.isDone)
			return false;
		foreach (UICamera camera in FindObjectsOfType(typeof(UICamera)))
			if (!camera.enabled) return false;
		foreach (Tween tween in FindObjectsOfType(typeof(Tween)))
			if (tween.IsActive) return false;
		var connect = FindObjectOfType(typeof(SceneConnect)) as SceneConnect;
		if (connect != null)
		{
			object page = typeof(SceneConnect).GetField("pageConnecting", Fields).GetValue(connect);
			if ((bool)page.GetType().GetProperty("IsConnect").GetValue(page)) return false;
		}
		var home = FindObjectOfType(typeof(HomeManager)) as HomeManager;
		return home == null || !home.isConnecting && !home.frontCollider.enabled;
	}

	// The screen is shown when a scene's manager is in the mode of that name (a field or, as StoryEventPlayer's phase, a
	// property).
	public static bool Shown(string screen)
	{
		foreach (Type type in Program.Managers.Values)
		{
			var manager = FindObjectOfType(type) as Component;
			if (manager == null) continue;
			object mode = manager is HomeManager ? GlobalObject.instance.transitMode : null;
			foreach (string name in new[] { "transitMode", "currentPhase", "phase" })
			{
				FieldInfo field = type.GetField(name, Fields);
				PropertyInfo property = field == null ? type.GetProperty(name, Fields) : null;
				if (field != null) mode = field.GetValue(manager);
				else if (property != null) mode = property.GetValue(manager);
			}
			if (mode != null && mode.ToString() == screen) return true;
		}
		return false;
	}

	// The arena result page is on and in that phase of its own.
	static bool ArenaResultAt(string phase)
	{
		var hma = FindObjectOfType(typeof(HomeManagerArena)) as HomeManagerArena;
		HomeManagerArena.PageArenaResult page = hma != null ? hma.pageArenaResult : null;
		return page != null && page.isOn && typeof(HomeManagerArena.PageArenaResult).GetField("phase", Fields).GetValue(page).ToString() == phase;
	}

	// One line for each page of Home that opens.
	void LogPages()
	{
		var home = FindObjectOfType(typeof(HomeManager)) as HomeManager;
		if (home == null) return;
		foreach (Home.PageBase page in home.pages)
		{
			if (!page.isOn)
				opened.Remove(page);
			else if (opened.Add(page))
				Debug.Log("[Player] page " + page.GetType().Name + " opened");
		}
	}
}
