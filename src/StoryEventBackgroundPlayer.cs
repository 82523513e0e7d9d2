/*
 * Drives the story backgrounds. StoryEventBackgroundPlayer keeps one
 * StoryEventBackgroundPlayerUnit per background id and passes each unit its background data
 * whenever Process runs; the first time an id appears, it creates the unit from unitTemplate. A
 * unit fires on texture and UV keyframes whose time equals the player's time. It queues coroutines
 * on its own asyncTask: texture Set or Crossfade under "Main", and UV scrolling under "UV". The
 * tick callbacks go to every unit, which advances its tasks and counts ticks in timeAsync, the
 * clock that crossfades measure.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StoryEventBackgroundPlayer : MonoBehaviour, IStoryEventPlayer {
	public StoryEventPlayer storyEventPlayer;

	[SerializeField]
	Transform unitsRoot;
	public StoryEventBackgroundPlayerUnit unitTemplate;
	
	[SerializeField]
	Vector3 unitOffset = new Vector3();
	
	Dictionary<int, StoryEventBackgroundPlayerUnit> units = new Dictionary<int, StoryEventBackgroundPlayerUnit>();
	
	public void OnProgress(StoryEventPlayer player) {
		foreach(var unit in units.Values) {
			unit.OnProgress(player);
		}
	}
	
	public void OnWait(StoryEventPlayer player) {
		foreach(var unit in units.Values) {
			unit.OnWait(player);
		}
	}
	
	public void OnSkip(StoryEventPlayer player) {
		foreach(var unit in units.Values) {
			unit.OnSkip(player);
		}
	}

	public void ForceSkip() {
		foreach(var unit in units.Values) {
			unit.ForceSkip();
		}
	}

	public bool isDone { get { return true; } }

	public void Process(StoryEventPlayer player) {
		// This is stored before any unit is created, because a new unit's Init reads the layer
		// database through this reference.
		storyEventPlayer = player;
		foreach(var unit in player.CurrentSection.backgrounds) {
			StoryEventBackgroundPlayerUnit u = null;
			if(units.ContainsKey(unit.id)) {
				u = units[unit.id];
			} else {
				u = CreateUnit(unit);
			}
			u.Process(player, unit);
		}
	}
	
	public StoryEventBackgroundPlayerUnit CreateUnit(StoryEvent.Background b) {
		var unit = (StoryEventBackgroundPlayerUnit)GameObject.Instantiate(unitTemplate);
		unit.transform.parent = this.unitsRoot;
		unit.transform.localPosition = Vector3.zero + this.unitOffset;
		unit.transform.localRotation = Quaternion.identity;
		unit.transform.localScale = Vector3.one;

		// Init must run before the dictionary insert, since it copies the background's id onto the
		// unit. Until then the id is still -1.
		unit.Init (this, b);
		
		units.Add(unit.id, unit);
		
		return unit;
	}
}


[ExecuteInEditMode]
public class StoryEventBackgroundPlayerUnit : MonoBehaviour, IStoryEventPlayer {
	public static class TaskPriority {
		public const int Main = 0;
		public const int UV = 1;
	}

	public int id = -1;

	StoryEventUtil.AsyncTask asyncTask = new StoryEventUtil.AsyncTask();

	public UITexture uiTextureFront;
	public UITexture uiTextureBack;

	public Transform moverTransform;
	/// <summary>
	/// This tick counter is raised after each task update in OnProgress, OnWait and OnSkip.
	/// Crossfades measure elapsed time against it.
	/// </summary>
	int timeAsync = 0;

		
	public bool isDone { get { return true; } }

	public void Init(StoryEventBackgroundPlayer backgroundPlayer, StoryEvent.Background background) {
		this.id = background.id;
		backgroundPlayer.storyEventPlayer.layerDatabase.ApplyLayer(transform, background.layer);
	}

	public void OnProgress(StoryEventPlayer player) {
		InternalUpdate();
		timeAsync++;
	}

	public void OnWait(StoryEventPlayer player) {
		InternalUpdate();
		timeAsync++;
	}

	public void OnSkip(StoryEventPlayer player) {
		InternalUpdate();
		timeAsync++;
	}

	public void ForceSkip() {
		while(!isDone) {
			InternalUpdate();
		}
	}

	void InternalUpdate() {
		asyncTask.Update();
	}

	public void Process(StoryEventPlayer player, StoryEvent.Background background) {
		ProcessTextureEvent(player, background);
		ProcessUVEvent(player, background);
	}

	public void ProcessTextureEvent(StoryEventPlayer player, StoryEvent.Background background) {
		StoryEvent.Background.TextureEvent ev = background.textureEvent;
		int index = ev.keyframes.FindIndex(obj => obj.time == player.time);
		if(index < 0) {
			return;
		}

		// This is clamped so the last keyframe uses itself as the next one, which gives a
		// crossfade length of Max(1, 0) = 1 further on.
		int indexNext = Mathf.Min(index+1, ev.keyframes.Count-1);

		StoryEvent.Background.TextureKeyframe key = ev.keyframes[index];
		StoryEvent.Background.TextureKeyframe nextKey = ev.keyframes[indexNext];
		try {
			ProcessInternal(player, ev, key, nextKey);
		} catch(System.Exception e) {
			// Any failure is wrapped with the event, the keyframe index and the keyframe, and the
			// original exception is kept as the inner one.
			throw new System.Exception(string.Format("[StoryEventBackgroundPlayer] イベント処理に失敗. ( Event[{0}], Keyframe[{1}] Tokens[{2}]", ev, index, ev.keyframes[index]),e);
		}
	}
	
	public void Set(StoryEvent.Background.TextureLoader loader) {
		asyncTask.AddTask("Main", TaskSet(loader), TaskPriority.Main);
	}
	
	public void Crossfade(StoryEvent.Background.TextureLoader loader, int timeLength) {
		asyncTask.AddTask("Main", TaskCrossfade(loader, timeLength), TaskPriority.Main);
	}

	IEnumerator TaskSet(StoryEvent.Background.TextureLoader loader) {
		while(!loader.isDone) {
			yield return null;
		}
		
		if(!string.IsNullOrEmpty(loader.error)) {
			throw new System.Exception("[StoryEventBackgroundPlayer].TaskSet " + loader.error);
		}
		
		// A plain set shows the new texture fully on the front and hides the back.
		uiTextureFront.mainTexture = loader.result;
		uiTextureFront.alpha = 1f;
		uiTextureBack.alpha = 0f;
		yield break;
	}
	
	IEnumerator TaskCrossfade(StoryEvent.Background.TextureLoader loader, int timeLength) {
		// timeStart is read when the coroutine first runs, before the load wait, so ticks spent
		// loading count toward the fade. If the load takes two ticks, the fade begins at time 2.
		int timeStart = timeAsync;

		while(!loader.isDone) {
			yield return null;
		}
		
		if(!string.IsNullOrEmpty(loader.error)) {
			throw new System.Exception("[StoryEventBackgroundPlayer].TaskCrossfade " + loader.error);
		}

		// The result is read once the loader finishes.
		Texture2D tex = loader.result;

		// The old front texture moves to the back so the two can be blended.
		uiTextureBack.mainTexture = uiTextureFront.mainTexture;
		uiTextureFront.mainTexture = tex;

		// With timeLength 4, times 0, 1, 2, 3 and 4 give front alpha 0, 0.25, 0.5, 0.75 and 1,
		// with the back alpha as the complement. The loop stops once time reaches the length.
		while(timeStart + timeLength >= timeAsync) {
			int time = timeAsync - timeStart;
			uiTextureFront.alpha = Mathf.Clamp01(time / (float)timeLength);
			uiTextureBack.alpha = Mathf.Clamp01(1f - time / (float)timeLength);

			if(time >= timeLength) {
				break;
			}
			yield return null;
		}
	}

	public void ProcessUVEvent(StoryEventPlayer player, StoryEvent.Background background) {
		StoryEvent.Background.UVEvent ev = background.uvEvent;
		int index = ev.keyframes.FindIndex(k => k.time == player.time);

		// キーフレームが見つからなけらば何も行わない
		if(index < 0) {
			return;
		}
		
		StoryEvent.RectKeyframe key = ev.keyframes[index];
		StoryEvent.RectKeyframe nextKey = key;
		if(index+1 < ev.keyframes.Count) {
			nextKey = ev.keyframes[index+1];
		} else {
			nextKey = null;
		}

		ProcessUV(key, nextKey);
	}
	
	public void ProcessUV(StoryEvent.RectKeyframe key, StoryEvent.RectKeyframe nextKey) {
		var tex = uiTextureFront.mainTexture;
		if(tex != null) {
			// Repeat wrapping lets a shifted uvRect tile the texture instead of smearing its edge
			// pixels.
			tex.wrapMode = TextureWrapMode.Repeat;
		}
		// amounts[0] and amounts[1] are the start and end rects. The keyframe's float length is
		// rounded to whole ticks.
		asyncTask.AddTask(
			"UV", 
			TaskUpdateUV(
				key.amounts[0], 
				key.amounts[1], 
				key.loopType, 
				key.easeType,
				Mathf.RoundToInt(key.length)
				),
			TaskPriority.UV
			);
	}

	IEnumerator TaskUpdateUV(Rect start, Rect end, iTween.LoopType loopType, iTween.EaseType easeType, int length) {
		int max = length;

		var easeFunc = iTween.GetEasingFunction(easeType);
		var loopFunc = iTween.GetLoopingFunction(loopType);
		
		// length counts down from max, so scale runs from 1 to 0 while easeFunc receives end first
		// and start second. With max 2 the scales are 1, 0.5 and 0; a looping type then continues
		// 0.5, 0, 0.5, 0.
		while(length >= 0) {
			// A length of 0 makes max 0, so the end rect is used directly.
			float scale = max > 0 ? length / (float)max : 0f;
			float progress = loopFunc(scale);

			uiTextureFront.uvRect = new Rect(
				easeFunc(end.x, start.x, progress),
				easeFunc(end.y, start.y, progress),
				easeFunc(end.width, start.width, progress),
				easeFunc(end.height, start.height, progress)
				);

			yield return null;

			// Reached when length hits zero; a none loop stops, others add max to
			// restart the cycle.
			if(length <= 0) {
				if(loopType == iTween.LoopType.none) {
					break;
				}
				length += max;
			}
			length--;		
		}
	}
	
	void UpdateFrontTextureUV(Rect uv) {
		uiTextureFront.uvRect = uv;
	}

	void ProcessInternal(StoryEventPlayer player, StoryEvent.Background.TextureEvent ev, StoryEvent.Background.TextureKeyframe key, StoryEvent.Background.TextureKeyframe keyNext) {
		ProcessTextureEvent(player, key, keyNext);
	}

	
	public void ProcessTextureEvent(StoryEventPlayer player, StoryEvent.Background.TextureKeyframe key, StoryEvent.Background.TextureKeyframe keyNext) {
		var loader = key.CreateLoader();
		switch(key.type) {
		case StoryEvent.Background.TextureKeyframe.EventType.Set:
			Set(loader);
			break;
		case StoryEvent.Background.TextureKeyframe.EventType.Crossfade:
			// A non-positive length spans to the next keyframe and is never under one tick: a key
			// at 20 with the next at 50 gives 30.
			int length = key.length;
			if(length <= 0) {
				length = Mathf.Max(1, keyNext.time - key.time);
			}
			Crossfade(loader, length);
			break;
		}
	}

}
