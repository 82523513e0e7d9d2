// Stand-in for iTween (with this project's changes: public EasingFunction, GetEasingFunction, GetLoopingFunction): tweens driven by Update and Time.deltaTime.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves, scales or rotates a game object, or reports an eased value through onupdate, by adding
/// one component per tween that advances in Update by Time.deltaTime. The static starters
/// lower-case the argument keys, turn whole and double numbers into floats, and pass the table to
/// Setup. Once the delay has passed, Begin removes clashing tweens, reads the start and end, and
/// fires onstart. Every frame after that eases between the two ends and fires onupdate, until
/// Complete writes the last value and fires oncomplete. Complete then either starts the next cycle
/// or removes the component.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInCubic,
		easeOutCubic,
		easeInOutCubic,
		easeInQuart,
		easeOutQuart,
		easeInOutQuart,
		easeInQuint,
		easeOutQuint,
		easeInOutQuint,
		easeInSine,
		easeOutSine,
		easeInOutSine,
		easeInExpo,
		easeOutExpo,
		easeInOutExpo,
		easeInCirc,
		easeOutCirc,
		easeInOutCirc,
		linear,
		spring,
		easeInBounce,
		easeOutBounce,
		easeInOutBounce,
		easeInBack,
		easeOutBack,
		easeInOutBack,
		easeInElastic,
		easeOutElastic,
		easeInOutElastic,
		punch
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong
	}

	public delegate float EasingFunction(float start, float end, float value);

	public delegate float LoopingFunction(float value);

	// What a tween acts on, and how its target is given.
	enum Kind { Value, Move, Scale, Rotate, Punch, Shake, Timed }
	enum Method { To, From, By, Add }
	enum Part { Position, Scale, Rotation }

	const float DefaultTime = 1f;
	const EaseType DefaultEase = EaseType.easeOutExpo;

	Hashtable args;
	Kind kind;
	Method method;
	Part part;
	string tweenName;
	float time;
	float delay;
	LoopType loopType;
	EasingFunction ease;
	bool isLocal;

	bool started;
	bool reverse;
	float delayElapsed;
	float runningTime;

	// Start and end of the tween, as up to four components (x, y, z, w / r, g, b, a / x, y, width, height).
	Type valueType;
	float[] from;
	float[] to;
	Vector3[] path;
	Vector3 original;
	Vector3 amount;

	#region Public helpers

	/// <summary>Builds the argument table from name/value pairs.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("iTween.Hash: an odd number of arguments was given.");
			return null;
		}
		for (int i = 0; i < args.Length - 1; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static EasingFunction GetEasingFunction(EaseType easeType)
	{
		switch (easeType)
		{
			case EaseType.easeInQuad: return EaseInQuad;
			case EaseType.easeOutQuad: return EaseOutQuad;
			case EaseType.easeInOutQuad: return EaseInOutQuad;
			case EaseType.easeInCubic: return EaseInCubic;
			case EaseType.easeOutCubic: return EaseOutCubic;
			case EaseType.easeInOutCubic: return EaseInOutCubic;
			case EaseType.easeInQuart: return EaseInQuart;
			case EaseType.easeOutQuart: return EaseOutQuart;
			case EaseType.easeInOutQuart: return EaseInOutQuart;
			case EaseType.easeInQuint: return EaseInQuint;
			case EaseType.easeOutQuint: return EaseOutQuint;
			case EaseType.easeInOutQuint: return EaseInOutQuint;
			case EaseType.easeInSine: return EaseInSine;
			case EaseType.easeOutSine: return EaseOutSine;
			case EaseType.easeInOutSine: return EaseInOutSine;
			case EaseType.easeInExpo: return EaseInExpo;
			case EaseType.easeOutExpo: return EaseOutExpo;
			case EaseType.easeInOutExpo: return EaseInOutExpo;
			case EaseType.easeInCirc: return EaseInCirc;
			case EaseType.easeOutCirc: return EaseOutCirc;
			case EaseType.easeInOutCirc: return EaseInOutCirc;
			case EaseType.spring: return Spring;
			case EaseType.easeInBounce: return EaseInBounce;
			case EaseType.easeOutBounce: return EaseOutBounce;
			case EaseType.easeInOutBounce: return EaseInOutBounce;
			case EaseType.easeInBack: return EaseInBack;
			case EaseType.easeOutBack: return EaseOutBack;
			case EaseType.easeInOutBack: return EaseInOutBack;
			case EaseType.easeInElastic: return EaseInElastic;
			case EaseType.easeOutElastic: return EaseOutElastic;
			case EaseType.easeInOutElastic: return EaseInOutElastic;
			case EaseType.punch: return PunchEase;
			default: return Linear;
		}
	}

	/// <summary>
	/// Maps the time fraction of one cycle to the progress used with the easing. none clamps to 0..1,
	/// loop wraps past the ends, pingPong folds the cycle so it leaves from and returns to progress 1
	/// (1 → 0 → 1 over 0..1).
	/// </summary>
	public static LoopingFunction GetLoopingFunction(LoopType loopType)
	{
		switch (loopType)
		{
			case LoopType.loop:
				return value => (value >= 0f && value <= 1f) ? value : value - (float)Math.Floor(value);
			case LoopType.pingPong:
				return value =>
				{
					float t = (value >= 0f && value <= 1f) ? value : value - (float)Math.Floor(value);
					return Math.Abs(1f - 2f * t);
				};
			default:
				return value => Mathf.Clamp01(value);
		}
	}

	#endregion

	#region Tween starters

	/// <summary>
	/// A value tween starts here even with no onupdate, from or to, and a missing end counts as 0.
	/// iTween instead logs an error and starts nothing when any of the three is absent.
	/// </summary>
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value, Method.To, Part.Position); }

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, Method.To, Part.Position); }
	public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, Method.From, Part.Position); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, Method.By, Part.Position); }
	public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, Method.Add, Part.Position); }

	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, Method.To, Part.Scale); }
	public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, Method.From, Part.Scale); }
	public static void ScaleBy(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, Method.By, Part.Scale); }
	public static void ScaleAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, Method.Add, Part.Scale); }

	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, Method.To, Part.Rotation); }
	public static void RotateFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, Method.From, Part.Rotation); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, Method.By, Part.Rotation); }
	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, Method.Add, Part.Rotation); }

	public static void PunchPosition(GameObject target, Hashtable args) { Launch(target, args, Kind.Punch, Method.To, Part.Position); }
	public static void PunchScale(GameObject target, Hashtable args) { Launch(target, args, Kind.Punch, Method.To, Part.Scale); }
	public static void PunchRotation(GameObject target, Hashtable args) { Launch(target, args, Kind.Punch, Method.To, Part.Rotation); }

	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, Kind.Shake, Method.To, Part.Position); }
	public static void ShakeScale(GameObject target, Hashtable args) { Launch(target, args, Kind.Shake, Method.To, Part.Scale); }
	public static void ShakeRotation(GameObject target, Hashtable args) { Launch(target, args, Kind.Shake, Method.To, Part.Rotation); }

	// Colour, fade, look, audio and camera-fade tweens change what is drawn or heard, which the
	// stand-in does not do: they keep their timing and callbacks only.
	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Timed, Method.To, Part.Position); }
	public static void FadeFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Timed, Method.From, Part.Position); }
	public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Timed, Method.To, Part.Position); }
	public static void ColorFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Timed, Method.From, Part.Position); }
	public static void LookTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Timed, Method.To, Part.Rotation); }
	public static void LookFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Timed, Method.From, Part.Rotation); }
	public static void AudioTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Timed, Method.To, Part.Position); }
	public static void AudioFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Timed, Method.From, Part.Position); }
	/// <summary>
	/// No CameraFadeAdd is needed first here: each call puts its tween on a newly created object.
	/// iTween instead logs an error and does nothing when no camera fade object has been added
	/// beforehand.
	/// </summary>
	public static void CameraFadeTo(Hashtable args) { Launch(null, args, Kind.Timed, Method.To, Part.Position); }
	public static void CameraFadeFrom(Hashtable args) { Launch(null, args, Kind.Timed, Method.From, Part.Position); }
	/// <summary>
	/// No sound is played here, unlike iTween's Stab, which plays an AudioClip once. With no time
	/// given, the tween completes on the first frame after its delay, firing onupdate and
	/// oncomplete, and is removed unless it loops.
	/// </summary>
	public static void Stab(GameObject target, Hashtable args)
	{
		if (args != null && !args.ContainsKey("time"))
		{
			args["time"] = 0f;
		}
		Launch(target, args, Kind.Timed, Method.To, Part.Position);
	}

	/// <summary>Stops and removes the tweens on target carrying the given name.</summary>
	public static void StopByName(GameObject target, string name)
	{
		if (target == null)
		{
			return;
		}
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			if (tween.tweenName == name)
			{
				tween.Dispose();
			}
		}
	}

	static iTween Launch(GameObject target, Hashtable args, Kind kind, Method method, Part part)
	{
		if (args == null)
		{
			args = new Hashtable();
		}
		if (target == null)
		{
			// A camera fade has no object of its own; it runs on a hidden one.
			target = new GameObject("iTween Camera Fade");
		}
		iTween tween = target.AddComponent<iTween>();
		tween.Setup(CleanArgs(args), kind, method, part);
		return tween;
	}

	/// <summary>Lower-cases the keys and turns whole and double numbers into floats.</summary>
	static Hashtable CleanArgs(Hashtable args)
	{
		Hashtable cleaned = new Hashtable(args.Count);
		foreach (DictionaryEntry entry in args)
		{
			string key = entry.Key.ToString().ToLowerInvariant();
			object value = entry.Value;
			if (value is int || value is double || value is long || value is short)
			{
				value = Convert.ToSingle(value);
			}
			cleaned[key] = value;
		}
		return cleaned;
	}

	void Setup(Hashtable args, Kind kind, Method method, Part part)
	{
		this.args = args;
		this.kind = kind;
		this.method = method;
		this.part = part;
		tweenName = args.ContainsKey("name") ? (string)args["name"] : null;
		time = args.ContainsKey("time") ? ToFloat(args["time"]) : DefaultTime;
		delay = args.ContainsKey("delay") ? ToFloat(args["delay"]) : 0f;
		loopType = args.ContainsKey("looptype") ? ToEnum<LoopType>(args["looptype"], LoopType.none) : LoopType.none;
		EaseType easeType = args.ContainsKey("easetype") ? ToEnum<EaseType>(args["easetype"], DefaultEase) : DefaultEase;
		ease = GetEasingFunction(easeType);
		isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
	}

	#endregion

	#region Running

	void Update()
	{
		if (args == null)
		{
			return;
		}
		if (!started)
		{
			// The ignoretimescale argument is not read here, so every tween advances by scaled
			// Time.deltaTime and stands still at a timeScale of 0. iTween counts real time when
			// that argument is true.
			delayElapsed += Time.deltaTime;
			if (delayElapsed < delay)
			{
				return;
			}
			Begin();
			// The frame the delay ends on counts as the first frame of the tween.
			runningTime = delay > 0f ? delayElapsed - delay : Time.deltaTime;
		}
		else
		{
			runningTime += Time.deltaTime;
		}

		if (runningTime >= time)
		{
			Complete();
			return;
		}
		float percentage = time > 0f ? runningTime / time : 1f;
		Apply(reverse ? 1f - percentage : percentage);
		CallBack("onupdate");
	}

	void Begin()
	{
		started = true;
		ConflictCheck();
		GenerateTargets();
		if (args.ContainsKey("speed"))
		{
			float speed = ToFloat(args["speed"]);
			if (speed > 0f)
			{
				time = PathLength() / speed;
			}
		}
		CallBack("onstart");
	}

	void Complete()
	{
		float last = reverse ? 0f : 1f;
		Apply(last);
		CallBack("onupdate");
		if (loopType == LoopType.none)
		{
			CallBack("oncomplete");
			Dispose();
			return;
		}
		if (loopType == LoopType.pingPong)
		{
			reverse = !reverse;
		}
		runningTime = 0f;
		if (loopType == LoopType.loop)
		{
			Apply(0f);
		}
		// A looping tween reports each finished cycle.
		CallBack("oncomplete");
	}

	void Dispose()
	{
		args = null;
		Destroy(this);
	}

	/// <summary>
	/// A new move, scale or rotate tween replaces the running ones of the same kind on its object;
	/// value and timed tweens run side by side.
	/// </summary>
	void ConflictCheck()
	{
		if (kind == Kind.Value || kind == Kind.Timed)
		{
			return;
		}
		// A started tween of the same kind and part is removed here whatever its arguments are.
		// iTween instead keeps the running tween and drops the new one when both carry the same
		// arguments.
		foreach (iTween other in GetComponents<iTween>())
		{
			if (other != this && other.args != null && other.started && other.kind == kind && other.part == part)
			{
				other.Dispose();
			}
		}
	}

	#endregion

	#region Targets

	void GenerateTargets()
	{
		switch (kind)
		{
			case Kind.Value:
				GenerateValueTargets();
				break;
			case Kind.Move:
			case Kind.Scale:
			case Kind.Rotate:
				GenerateTransformTargets();
				break;
			case Kind.Punch:
			case Kind.Shake:
				original = ReadPart();
				amount = ReadVector("amount", Vector3.zero);
				break;
		}
	}

	void GenerateValueTargets()
	{
		object fromValue = args["from"];
		object toValue = args["to"];
		valueType = fromValue != null ? fromValue.GetType() : typeof(float);
		from = ToComponents(fromValue);
		to = ToComponents(toValue);
	}

	void GenerateTransformTargets()
	{
		Vector3 current = ReadPart();
		Vector3 given;
		switch (method)
		{
			case Method.By:
			case Method.Add:
				given = ReadVector("amount", Vector3.zero);
				break;
			default:
				given = ReadVector(PartKey(), current);
				break;
		}

		Vector3 start = current;
		Vector3 end = current;
		switch (method)
		{
			case Method.To:
				end = given;
				break;
			case Method.From:
				start = given;
				break;
			case Method.By:
				if (part == Part.Scale)
				{
					end = Vector3.Scale(current, given);
				}
				else if (part == Part.Rotation)
				{
					end = current + given * 360f;
				}
				else
				{
					end = current + Direction(given);
				}
				break;
			case Method.Add:
				end = current + (part == Part.Position ? Direction(given) : given);
				break;
		}
		if (part == Part.Rotation && method != Method.By && method != Method.Add)
		{
			// Rotations to a given angle take the short way round.
			end = new Vector3(start.x + DeltaAngle(start.x, end.x), start.y + DeltaAngle(start.y, end.y), start.z + DeltaAngle(start.z, end.z));
		}

		// Path options such as orienttopath and looktarget are not read here, so the object keeps
		// its rotation while it follows a path. iTween turns the object along the path when
		// orienttopath is true.
		if (kind == Kind.Move && method == Method.To && args.ContainsKey("path"))
		{
			path = BuildPath(current);
		}
		from = new float[] { start.x, start.y, start.z };
		to = new float[] { end.x, end.y, end.z };
		if (method == Method.From)
		{
			WritePart(start);
		}
	}

	/// <summary>The path points with a control point added before the first and after the last.</summary>
	Vector3[] BuildPath(Vector3 current)
	{
		List<Vector3> points = new List<Vector3>();
		object given = args["path"];
		if (given is Transform[])
		{
			foreach (Transform t in (Transform[])given)
			{
				points.Add(isLocal ? t.localPosition : t.position);
			}
		}
		else if (given is Vector3[])
		{
			points.AddRange((Vector3[])given);
		}
		bool moveToPath = !args.ContainsKey("movetopath") || (bool)args["movetopath"];
		if (points.Count == 0 || (moveToPath && points[0] != current))
		{
			points.Insert(0, current);
		}
		if (points.Count == 1)
		{
			points.Add(points[0]);
		}
		Vector3[] controls = new Vector3[points.Count + 2];
		points.CopyTo(controls, 1);
		controls[0] = controls[1] + (controls[1] - controls[2]);
		int last = controls.Length - 1;
		controls[last] = controls[last - 1] + (controls[last - 1] - controls[last - 2]);
		return controls;
	}

	float PathLength()
	{
		if (path != null)
		{
			float length = 0f;
			Vector3 previous = Interpolate(path, 0f);
			const int steps = 20 * 4;
			for (int i = 1; i <= steps; i++)
			{
				Vector3 point = Interpolate(path, i / (float)steps);
				length += Vector3.Distance(previous, point);
				previous = point;
			}
			return length;
		}
		if (from == null || to == null)
		{
			return 0f;
		}
		float sum = 0f;
		for (int i = 0; i < Math.Min(from.Length, to.Length); i++)
		{
			sum += (to[i] - from[i]) * (to[i] - from[i]);
		}
		return (float)Math.Sqrt(sum);
	}

	/// <summary>Catmull-Rom spline through the inner points, evenly split by section.</summary>
	static Vector3 Interpolate(Vector3[] pts, float t)
	{
		int sections = pts.Length - 3;
		int current = Math.Min((int)Math.Floor(t * sections), sections - 1);
		if (current < 0)
		{
			current = 0;
		}
		float u = t * sections - current;
		Vector3 a = pts[current];
		Vector3 b = pts[current + 1];
		Vector3 c = pts[current + 2];
		Vector3 d = pts[current + 3];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}

	#endregion

	#region Applying

	void Apply(float percentage)
	{
		switch (kind)
		{
			case Kind.Value:
				ApplyValue(percentage);
				break;
			case Kind.Move:
				if (path != null)
				{
					WritePart(Interpolate(path, Mathf.Clamp01(EaseAt(0f, 1f, percentage))));
				}
				else
				{
					WritePart(EaseVector(percentage));
				}
				break;
			case Kind.Scale:
			case Kind.Rotate:
				WritePart(EaseVector(percentage));
				break;
			case Kind.Punch:
				WritePart(percentage >= 1f ? original : original + new Vector3(Punch(amount.x, percentage), Punch(amount.y, percentage), Punch(amount.z, percentage)));
				break;
			case Kind.Shake:
				if (percentage >= 1f)
				{
					WritePart(original);
				}
				else
				{
					float fade = 1f - percentage;
					WritePart(original + new Vector3(UnityEngine.Random.Range(-amount.x, amount.x), UnityEngine.Random.Range(-amount.y, amount.y), UnityEngine.Random.Range(-amount.z, amount.z)) * fade);
				}
				break;
		}
	}

	Vector3 EaseVector(float percentage)
	{
		return new Vector3(EaseAt(from[0], to[0], percentage), EaseAt(from[1], to[1], percentage), EaseAt(from[2], to[2], percentage));
	}

	/// <summary>The eased value, landing exactly on the ends (some curves, such as easeOutExpo, only come near them).</summary>
	float EaseAt(float start, float end, float percentage)
	{
		if (percentage >= 1f)
		{
			return end;
		}
		if (percentage <= 0f)
		{
			return start;
		}
		return ease(start, end, percentage);
	}

	void ApplyValue(float percentage)
	{
		if (from == null || to == null)
		{
			return;
		}
		int count = Math.Min(from.Length, to.Length);
		float[] current = new float[count];
		for (int i = 0; i < count; i++)
		{
			current[i] = EaseAt(from[i], to[i], percentage);
		}
		// The current value goes to onupdate as its parameter.
		args["onupdateparams"] = FromComponents(valueType, current);
	}

	Vector3 ReadPart()
	{
		switch (part)
		{
			case Part.Scale:
				return transform.localScale;
			case Part.Rotation:
				return isLocal ? transform.localEulerAngles : transform.eulerAngles;
			default:
				return isLocal ? transform.localPosition : transform.position;
		}
	}

	void WritePart(Vector3 value)
	{
		switch (part)
		{
			case Part.Scale:
				transform.localScale = value;
				break;
			case Part.Rotation:
				if (isLocal)
				{
					transform.localEulerAngles = value;
				}
				else
				{
					transform.eulerAngles = value;
				}
				break;
			default:
				if (isLocal)
				{
					transform.localPosition = value;
				}
				else
				{
					transform.position = value;
				}
				break;
		}
	}

	string PartKey()
	{
		switch (part)
		{
			case Part.Scale: return "scale";
			case Part.Rotation: return "rotation";
			default: return "position";
		}
	}

	/// <summary>A relative move along the object's own axes unless "space" says world.</summary>
	Vector3 Direction(Vector3 given)
	{
		if (args.ContainsKey("space") && args["space"] != null && args["space"].ToString() == "World")
		{
			return given;
		}
		return transform.rotation * given;
	}

	/// <summary>Reads a vector argument (a Vector3, a Transform, or single x/y/z values over a default).</summary>
	Vector3 ReadVector(string key, Vector3 fallback)
	{
		Vector3 value = fallback;
		if (args.ContainsKey(key))
		{
			object given = args[key];
			if (given is Vector3)
			{
				value = (Vector3)given;
			}
			else if (given is Vector2)
			{
				Vector2 v = (Vector2)given;
				value = new Vector3(v.x, v.y, fallback.z);
			}
			else if (given is Transform)
			{
				Transform t = (Transform)given;
				value = part == Part.Scale ? t.localScale : part == Part.Rotation ? (isLocal ? t.localEulerAngles : t.eulerAngles) : (isLocal ? t.localPosition : t.position);
			}
			else if (given is float)
			{
				float f = (float)given;
				value = new Vector3(f, f, f);
			}
		}
		if (args.ContainsKey("x"))
		{
			value.x = ToFloat(args["x"]);
		}
		if (args.ContainsKey("y"))
		{
			value.y = ToFloat(args["y"]);
		}
		if (args.ContainsKey("z"))
		{
			value.z = ToFloat(args["z"]);
		}
		return value;
	}

	void CallBack(string name)
	{
		if (args == null || !args.ContainsKey(name))
		{
			return;
		}
		object callback = args[name];
		object parameter = args.ContainsKey(name + "params") ? args[name + "params"] : null;
		if (callback is Action<object>)
		{
			((Action<object>)callback)(parameter);
			return;
		}
		string method = callback as string;
		if (string.IsNullOrEmpty(method))
		{
			return;
		}
		GameObject target = args.ContainsKey(name + "target") ? args[name + "target"] as GameObject : null;
		if (target == null)
		{
			target = gameObject;
		}
		target.SendMessage(method, parameter, SendMessageOptions.DontRequireReceiver);
	}

	#endregion

	#region Values

	static float ToFloat(object value)
	{
		return value == null ? 0f : Convert.ToSingle(value);
	}

	static T ToEnum<T>(object value, T fallback) where T : struct
	{
		if (value is T)
		{
			return (T)value;
		}
		T parsed;
		if (value != null && Enum.TryParse(value.ToString(), true, out parsed))
		{
			return parsed;
		}
		return fallback;
	}

	static float[] ToComponents(object value)
	{
		if (value is Vector3)
		{
			Vector3 v = (Vector3)value;
			return new float[] { v.x, v.y, v.z };
		}
		if (value is Vector2)
		{
			Vector2 v = (Vector2)value;
			return new float[] { v.x, v.y };
		}
		if (value is Color)
		{
			Color c = (Color)value;
			return new float[] { c.r, c.g, c.b, c.a };
		}
		if (value is Rect)
		{
			Rect r = (Rect)value;
			return new float[] { r.x, r.y, r.width, r.height };
		}
		return new float[] { ToFloat(value) };
	}

	static object FromComponents(Type type, float[] c)
	{
		if (type == typeof(Vector3))
		{
			return new Vector3(c[0], c[1], c[2]);
		}
		if (type == typeof(Vector2))
		{
			return new Vector2(c[0], c[1]);
		}
		if (type == typeof(Color))
		{
			return new Color(c[0], c[1], c[2], c[3]);
		}
		if (type == typeof(Rect))
		{
			return new Rect(c[0], c[1], c[2], c[3]);
		}
		return c[0];
	}

	static float DeltaAngle(float current, float target)
	{
		float delta = (target - current) % 360f;
		if (delta > 180f)
		{
			delta -= 360f;
		}
		else if (delta < -180f)
		{
			delta += 360f;
		}
		return delta;
	}

	#endregion

	#region Easing (Penner's equations)

	static float Linear(float start, float end, float value)
	{
		return start + (end - start) * value;
	}

	static float Spring(float start, float end, float value)
	{
		value = Mathf.Clamp01(value);
		value = (Mathf.Sin(value * Mathf.PI * (0.2f + 2.5f * value * value * value)) * Mathf.Pow(1f - value, 2.2f) + value) * (1f + (1.2f * (1f - value)));
		return start + (end - start) * value;
	}

	static float EaseInQuad(float start, float end, float value)
	{
		end -= start;
		return end * value * value + start;
	}

	static float EaseOutQuad(float start, float end, float value)
	{
		end -= start;
		return -end * value * (value - 2f) + start;
	}

	static float EaseInOutQuad(float start, float end, float value)
	{
		value /= 0.5f;
		end -= start;
		if (value < 1f)
		{
			return end * 0.5f * value * value + start;
		}
		value--;
		return -end * 0.5f * (value * (value - 2f) - 1f) + start;
	}

	static float EaseInCubic(float start, float end, float value)
	{
		end -= start;
		return end * value * value * value + start;
	}

	static float EaseOutCubic(float start, float end, float value)
	{
		value--;
		end -= start;
		return end * (value * value * value + 1f) + start;
	}

	static float EaseInOutCubic(float start, float end, float value)
	{
		value /= 0.5f;
		end -= start;
		if (value < 1f)
		{
			return end * 0.5f * value * value * value + start;
		}
		value -= 2f;
		return end * 0.5f * (value * value * value + 2f) + start;
	}

	static float EaseInQuart(float start, float end, float value)
	{
		end -= start;
		return end * value * value * value * value + start;
	}

	static float EaseOutQuart(float start, float end, float value)
	{
		value--;
		end -= start;
		return -end * (value * value * value * value - 1f) + start;
	}

	static float EaseInOutQuart(float start, float end, float value)
	{
		value /= 0.5f;
		end -= start;
		if (value < 1f)
		{
			return end * 0.5f * value * value * value * value + start;
		}
		value -= 2f;
		return -end * 0.5f * (value * value * value * value - 2f) + start;
	}

	static float EaseInQuint(float start, float end, float value)
	{
		end -= start;
		return end * value * value * value * value * value + start;
	}

	static float EaseOutQuint(float start, float end, float value)
	{
		value--;
		end -= start;
		return end * (value * value * value * value * value + 1f) + start;
	}

	static float EaseInOutQuint(float start, float end, float value)
	{
		value /= 0.5f;
		end -= start;
		if (value < 1f)
		{
			return end * 0.5f * value * value * value * value * value + start;
		}
		value -= 2f;
		return end * 0.5f * (value * value * value * value * value + 2f) + start;
	}

	static float EaseInSine(float start, float end, float value)
	{
		end -= start;
		return -end * Mathf.Cos(value * (Mathf.PI * 0.5f)) + end + start;
	}

	static float EaseOutSine(float start, float end, float value)
	{
		end -= start;
		return end * Mathf.Sin(value * (Mathf.PI * 0.5f)) + start;
	}

	static float EaseInOutSine(float start, float end, float value)
	{
		end -= start;
		return -end * 0.5f * (Mathf.Cos(Mathf.PI * value) - 1f) + start;
	}

	static float EaseInExpo(float start, float end, float value)
	{
		end -= start;
		return end * Mathf.Pow(2f, 10f * (value - 1f)) + start;
	}

	static float EaseOutExpo(float start, float end, float value)
	{
		end -= start;
		return end * (-Mathf.Pow(2f, -10f * value) + 1f) + start;
	}

	static float EaseInOutExpo(float start, float end, float value)
	{
		value /= 0.5f;
		end -= start;
		if (value < 1f)
		{
			return end * 0.5f * Mathf.Pow(2f, 10f * (value - 1f)) + start;
		}
		value--;
		return end * 0.5f * (-Mathf.Pow(2f, -10f * value) + 2f) + start;
	}

	static float EaseInCirc(float start, float end, float value)
	{
		end -= start;
		return -end * (Mathf.Sqrt(1f - value * value) - 1f) + start;
	}

	static float EaseOutCirc(float start, float end, float value)
	{
		value--;
		end -= start;
		return end * Mathf.Sqrt(1f - value * value) + start;
	}

	static float EaseInOutCirc(float start, float end, float value)
	{
		value /= 0.5f;
		end -= start;
		if (value < 1f)
		{
			return -end * 0.5f * (Mathf.Sqrt(1f - value * value) - 1f) + start;
		}
		value -= 2f;
		return end * 0.5f * (Mathf.Sqrt(1f - value * value) + 1f) + start;
	}

	static float EaseInBounce(float start, float end, float value)
	{
		end -= start;
		return end - EaseOutBounce(0f, end, 1f - value) + start;
	}

	static float EaseOutBounce(float start, float end, float value)
	{
		end -= start;
		if (value < (1f / 2.75f))
		{
			return end * (7.5625f * value * value) + start;
		}
		if (value < (2f / 2.75f))
		{
			value -= (1.5f / 2.75f);
			return end * (7.5625f * value * value + 0.75f) + start;
		}
		if (value < (2.5f / 2.75f))
		{
			value -= (2.25f / 2.75f);
			return end * (7.5625f * value * value + 0.9375f) + start;
		}
		value -= (2.625f / 2.75f);
		return end * (7.5625f * value * value + 0.984375f) + start;
	}

	static float EaseInOutBounce(float start, float end, float value)
	{
		end -= start;
		if (value < 0.5f)
		{
			return EaseInBounce(0f, end, value * 2f) * 0.5f + start;
		}
		return EaseOutBounce(0f, end, value * 2f - 1f) * 0.5f + end * 0.5f + start;
	}

	static float EaseInBack(float start, float end, float value)
	{
		end -= start;
		const float s = 1.70158f;
		return end * value * value * ((s + 1f) * value - s) + start;
	}

	static float EaseOutBack(float start, float end, float value)
	{
		const float s = 1.70158f;
		end -= start;
		value -= 1f;
		return end * (value * value * ((s + 1f) * value + s) + 1f) + start;
	}

	static float EaseInOutBack(float start, float end, float value)
	{
		float s = 1.70158f * 1.525f;
		end -= start;
		value /= 0.5f;
		if (value < 1f)
		{
			return end * 0.5f * (value * value * ((s + 1f) * value - s)) + start;
		}
		value -= 2f;
		return end * 0.5f * (value * value * ((s + 1f) * value + s) + 2f) + start;
	}

	static float EaseInElastic(float start, float end, float value)
	{
		end -= start;
		const float p = 0.3f;
		if (value == 0f)
		{
			return start;
		}
		if (value == 1f)
		{
			return start + end;
		}
		float s = p / 4f;
		value -= 1f;
		return -(end * Mathf.Pow(2f, 10f * value) * Mathf.Sin((value - s) * (2f * Mathf.PI) / p)) + start;
	}

	static float EaseOutElastic(float start, float end, float value)
	{
		end -= start;
		const float p = 0.3f;
		if (value == 0f)
		{
			return start;
		}
		if (value == 1f)
		{
			return start + end;
		}
		float s = p / 4f;
		return end * Mathf.Pow(2f, -10f * value) * Mathf.Sin((value - s) * (2f * Mathf.PI) / p) + end + start;
	}

	static float EaseInOutElastic(float start, float end, float value)
	{
		end -= start;
		const float p = 0.3f * 1.5f;
		if (value == 0f)
		{
			return start;
		}
		value /= 0.5f;
		if (value == 2f)
		{
			return start + end;
		}
		float s = p / 4f;
		value -= 1f;
		if (value < 0f)
		{
			return -0.5f * (end * Mathf.Pow(2f, 10f * value) * Mathf.Sin((value - s) * (2f * Mathf.PI) / p)) + start;
		}
		return end * Mathf.Pow(2f, -10f * value) * Mathf.Sin((value - s) * (2f * Mathf.PI) / p) * 0.5f + end + start;
	}

	/// <summary>A decaying swing that starts and ends at start, reaching out by about (end - start).</summary>
	static float PunchEase(float start, float end, float value)
	{
		return start + Punch(end - start, value);
	}

	static float Punch(float amplitude, float value)
	{
		if (value <= 0f || value >= 1f)
		{
			return 0f;
		}
		const float period = 0.3f;
		return amplitude * Mathf.Pow(2f, -10f * value) * Mathf.Sin(value * (2f * Mathf.PI) / period);
	}

	#endregion
}
