// Stand-in for the iTween visual editor's iTweenEvent: a component holding one tween's settings and starting it on Play.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTweenEvent : MonoBehaviour
{
	public enum TweenType
	{
		AudioFrom,
		AudioTo,
		AudioUpdate,
		CameraFadeFrom,
		CameraFadeTo,
		ColorFrom,
		ColorTo,
		ColorUpdate,
		FadeFrom,
		FadeTo,
		FadeUpdate,
		LookFrom,
		LookTo,
		LookUpdate,
		MoveAdd,
		MoveBy,
		MoveFrom,
		MoveTo,
		MoveUpdate,
		PunchPosition,
		PunchRotation,
		PunchScale,
		RotateAdd,
		RotateBy,
		RotateFrom,
		RotateTo,
		RotateUpdate,
		ScaleAdd,
		ScaleBy,
		ScaleFrom,
		ScaleTo,
		ScaleUpdate,
		ShakePosition,
		ShakeRotation,
		ShakeScale,
		Stab
	}

	public string tweenName = "";
	public bool playAutomatically = true;
	public float delay = 0f;
	public TweenType type = TweenType.MoveTo;

	Dictionary<string, object> values = new Dictionary<string, object>();
	iTween running;

	/// <summary>The tween's arguments by iTween key ("time", "position", "easetype", ...).</summary>
	public Dictionary<string, object> Values
	{
		get
		{
			if (values == null)
			{
				values = new Dictionary<string, object>();
			}
			return values;
		}
		set
		{
			values = value;
		}
	}

	// The settings the scenes give the tweens that the code plays by name and waits on (the scenes are not in the repo):
	// tween name -> the message its end sends. EffectFade plays the "FadeIn"/"FadeOut" tweens on its fade target's
	// children (SceneData.PrefabParts gives the blank fade target those parts); EffectSceneBase hears the end in FadeEnd.
	// Such a tween waits for the code to play it, and its end goes to the nearest object above it that takes the message.
	static readonly Dictionary<string, string> SceneTweenEnds = new Dictionary<string, string>
	{
		{ "FadeIn", "FadeEnd" },
		{ "FadeOut", "FadeEnd" },
	};

	void Awake()
	{
		// A blank part of a scene object carries the tween its name gives.
		if (tweenName.Length == 0)
		{
			tweenName = name;
		}
		string end;
		if (SceneTweenEnds.TryGetValue(tweenName, out end) && !Values.ContainsKey("oncomplete"))
		{
			playAutomatically = false;
			Values["oncomplete"] = end;
			Values["oncompletetarget"] = Receiver(end);
		}
	}

	// The nearest object above this one with a component that has a method of that name.
	GameObject Receiver(string message)
	{
		for (Transform at = transform.parent; at != null; at = at.parent)
		{
			foreach (MonoBehaviour c in at.GetComponents<MonoBehaviour>())
			{
				for (System.Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					if (t.GetMethod(message, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly) != null)
					{
						return at.gameObject;
					}
				}
			}
		}
		return null;
	}

	void Start()
	{
		if (playAutomatically)
		{
			Play();
		}
	}

	/// <summary>Starts the tween after this event's delay; a replay first stops the tween it started before.</summary>
	public void Play()
	{
		Stop();
		Hashtable args = new Hashtable();
		foreach (KeyValuePair<string, object> pair in Values)
		{
			args[pair.Key] = Resolve(pair.Value);
		}
		float valuesDelay = 0f;
		if (args.ContainsKey("delay") && args["delay"] != null)
		{
			valuesDelay = System.Convert.ToSingle(args["delay"]);
		}
		args["delay"] = delay + valuesDelay;
		running = Launch(args);
	}

	/// <summary>Stops the tween this event started, if it is still running.</summary>
	public void Stop()
	{
		if (running != null)
		{
			Destroy(running);
			running = null;
		}
	}

	iTween Launch(Hashtable args)
	{
		iTween[] before = gameObject.GetComponents<iTween>();
		switch (type)
		{
			case TweenType.AudioFrom: iTween.AudioFrom(gameObject, args); break;
			case TweenType.AudioTo:
			case TweenType.AudioUpdate: iTween.AudioTo(gameObject, args); break;
			case TweenType.CameraFadeFrom: iTween.CameraFadeFrom(args); return null;
			case TweenType.CameraFadeTo: iTween.CameraFadeTo(args); return null;
			case TweenType.ColorFrom: iTween.ColorFrom(gameObject, args); break;
			case TweenType.ColorTo:
			case TweenType.ColorUpdate: iTween.ColorTo(gameObject, args); break;
			case TweenType.FadeFrom: iTween.FadeFrom(gameObject, args); break;
			case TweenType.FadeTo:
			case TweenType.FadeUpdate: iTween.FadeTo(gameObject, args); break;
			case TweenType.LookFrom: iTween.LookFrom(gameObject, args); break;
			case TweenType.LookTo:
			case TweenType.LookUpdate: iTween.LookTo(gameObject, args); break;
			case TweenType.MoveAdd: iTween.MoveAdd(gameObject, args); break;
			case TweenType.MoveBy: iTween.MoveBy(gameObject, args); break;
			case TweenType.MoveFrom: iTween.MoveFrom(gameObject, args); break;
			case TweenType.MoveTo:
			case TweenType.MoveUpdate: iTween.MoveTo(gameObject, args); break;
			case TweenType.PunchPosition: iTween.PunchPosition(gameObject, args); break;
			case TweenType.PunchRotation: iTween.PunchRotation(gameObject, args); break;
			case TweenType.PunchScale: iTween.PunchScale(gameObject, args); break;
			case TweenType.RotateAdd: iTween.RotateAdd(gameObject, args); break;
			case TweenType.RotateBy: iTween.RotateBy(gameObject, args); break;
			case TweenType.RotateFrom: iTween.RotateFrom(gameObject, args); break;
			case TweenType.RotateTo:
			case TweenType.RotateUpdate: iTween.RotateTo(gameObject, args); break;
			case TweenType.ScaleAdd: iTween.ScaleAdd(gameObject, args); break;
			case TweenType.ScaleBy: iTween.ScaleBy(gameObject, args); break;
			case TweenType.ScaleFrom: iTween.ScaleFrom(gameObject, args); break;
			case TweenType.ScaleTo:
			case TweenType.ScaleUpdate: iTween.ScaleTo(gameObject, args); break;
			case TweenType.ShakePosition: iTween.ShakePosition(gameObject, args); break;
			case TweenType.ShakeRotation: iTween.ShakeRotation(gameObject, args); break;
			case TweenType.ShakeScale: iTween.ShakeScale(gameObject, args); break;
			case TweenType.Stab: iTween.Stab(gameObject, args); break;
		}
		foreach (iTween tween in gameObject.GetComponents<iTween>())
		{
			if (System.Array.IndexOf(before, tween) < 0)
			{
				return tween;
			}
		}
		return null;
	}

	/// <summary>
	/// A Vector3OrTransform becomes its transform when that names another object, otherwise its
	/// vector; arrays of them become a path.
	/// </summary>
	object Resolve(object value)
	{
		Vector3OrTransform single = value as Vector3OrTransform;
		if (single != null)
		{
			if (single.transform != null && single.transform != transform)
			{
				return single.transform;
			}
			return single.vector;
		}
		Vector3OrTransform[] many = value as Vector3OrTransform[];
		if (many != null)
		{
			Vector3[] points = new Vector3[many.Length];
			for (int i = 0; i < many.Length; i++)
			{
				Vector3OrTransform point = many[i];
				points[i] = point == null ? Vector3.zero : (point.transform != null && point.transform != transform ? point.transform.position : point.vector);
			}
			return points;
		}
		return value;
	}
}
