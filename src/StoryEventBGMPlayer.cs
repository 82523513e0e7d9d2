/*
 * Plays story background music on two AudioSources that swap roles. MoveIndex flips which source
 * is current, and audioFadeProgress sets the current source's share of masterVolume while the
 * other source gets the rest. Process fires only on a BGM keyframe whose time equals the player's
 * time, and it queues a Play, Stop, fade or crossfade job on asyncTask under the name "Main". The
 * queued coroutines wait for the clip loader, then change clips and step the volume once per tick.
 * OnProgress, OnWait, OnSkip and ForceSkip supply those ticks by advancing asyncTask.
 */
using UnityEngine;
using System.Collections;


public class StoryEventBGMPlayer : MonoBehaviour, IStoryEventPlayer{
	[SerializeField]
	AudioSource audio1;

	[SerializeField]
	AudioSource audio2;

	AudioSource AudioNow { get { return audioIndex == false ? audio1 : audio2; } }
	AudioSource AudioOld { get { return audioIndex == false ? audio2 : audio1; } }

	bool audioIndex = false;
	float audioFadeProgress = 0f;
	
	[System.NonSerialized]
	public float masterVolume = 1f;
	
	/// <summary>
	/// The current source gets masterVolume times progress and the other source gets the remainder.
	/// With masterVolume 0.8 and progress 0.25, that is 0.2 and 0.6. masterVolume reaches the
	/// sources only through this method.
	/// </summary>
	public void UpdateVolume() {
		AudioNow.volume = masterVolume * audioFadeProgress;
		AudioOld.volume = masterVolume * (1f - audioFadeProgress);
	}

	void MoveIndex() {
		audioIndex = !audioIndex;
	}

	public class TaskPriority {
		public const int Main = 0;
	}

	[SerializeField]
	StoryEventUtil.AsyncTask asyncTask = new StoryEventUtil.AsyncTask();

	public bool isDone { get { return true; } }

	public void OnProgress(StoryEventPlayer player) { InternalUpdate(); }
	public void OnWait(StoryEventPlayer player) { InternalUpdate(); }
	public void OnSkip(StoryEventPlayer player) { InternalUpdate(); }
	public void ForceSkip() { InternalUpdate(); }

	void InternalUpdate() {
		asyncTask.Update();
	}

	public void Process(StoryEventPlayer player) {
		ProcessEvent(player, player.CurrentSection.bgm, player.CurrentSection.bgm.mainEvent);
	}
	
	void ProcessEvent(StoryEventPlayer player, StoryEvent.BGM bgm, StoryEvent.BGM.MainEvent ev) {
		// Only a keyframe whose time exactly equals the player's current time fires; times in
		// between do nothing.
		int index = ev.keyframes.FindIndex(k => k.time == player.time);
		
		// キーフレームが見つからなけらば何も行わない
		if(index < 0) {
			return;
		}
		
		StoryEvent.BGM.MainKeyframe key = ev.keyframes[index];
		StoryEvent.BGM.MainKeyframe nextKey = null;
		if(index+1 < ev.keyframes.Count) {
			nextKey = ev.keyframes[index+1];
		} else {
			nextKey = key;
		}
		ProcessMain(player, bgm, ev, key, nextKey);
	}
	
	void ProcessMain(StoryEventPlayer player, StoryEvent.BGM bgm, StoryEvent.BGM.MainEvent ev, StoryEvent.BGM.MainKeyframe key, StoryEvent.BGM.MainKeyframe nextKey) {
		var loader = key.CreateLoader();
		int length = key.length;
		
		// A non-positive length means "run until the next keyframe": a key at 10 with the next at
		// 40 gives 30. The last keyframe is its own successor, so it gives 0, which is clamped up
		// to 1.
		if(key.length <= 0) {
			length = nextKey.time - key.time;
			length = Mathf.Max(1,length);
		}

		switch(key.type) {
		case StoryEvent.BGM.MainKeyframe.EventType.Play:
			Play(loader);
			break;
		case StoryEvent.BGM.MainKeyframe.EventType.Stop:
			Stop();
			break;
		case StoryEvent.BGM.MainKeyframe.EventType.FadeIn:
			FadeIn(loader, length);
			break;
		case StoryEvent.BGM.MainKeyframe.EventType.FadeOut:
			FadeOut(length);
			break;
		case StoryEvent.BGM.MainKeyframe.EventType.Crossfade:
			Crossfade(loader, length);
			break;
		}
		
	}

	void Play(StoryEvent.BGM.AudioClipLoader loader) {
		asyncTask.AddTask("Main", PlayCoroutine(loader), TaskPriority.Main);
	}

	IEnumerator PlayCoroutine(StoryEvent.BGM.AudioClipLoader loader) {
		// The inner enumerator is stepped by hand, yielding null for each step. This keeps the
		// load wait inside this one queued task at one tick per step.
		IEnumerator taskLoad = TaskLoad(loader); while(taskLoad.MoveNext()){yield return null;}

		if(!string.IsNullOrEmpty(loader.error)) {
			throw new System.Exception("[StoryEventBGMPlayer].FadeCoroutine BGMの読み込みに失敗しました : " + loader.error);
		}
		
		// Flipping first puts the new clip on the previously idle source. The formerly current
		// source becomes AudioOld and is stopped; progress 1 then gives it zero volume.
		MoveIndex();
		AudioNow.Stop();
		AudioNow.clip = loader.result;
		AudioNow.loop = true;
		AudioNow.Play();
		AudioOld.Stop();
		
		audioFadeProgress = 1f;
		UpdateVolume();
	}

	void Stop() {
		// This runs as a single action rather than a coroutine. After the flip both sources are
		// silenced, so which one is current no longer matters.
		asyncTask.AddTaskOnceAction("Main", () => {
			MoveIndex();
			AudioNow.Stop();
			AudioOld.Stop();
		}, TaskPriority.Main);
	}
	
	void FadeIn(StoryEvent.BGM.AudioClipLoader loader, int length) {
		asyncTask.AddTask("Main", TaskFadeIn(loader, length), TaskPriority.Main);
	}
	
	void FadeOut(int length) {
		asyncTask.AddTask("Main", TaskFadeOut(length), TaskPriority.Main);
	}
	
	void Crossfade(StoryEvent.BGM.AudioClipLoader loader, int length) {
		asyncTask.AddTask("Main", TaskCrossFade(loader, length), TaskPriority.Main);
	}
	
	IEnumerator TaskLoad(StoryEvent.BGM.AudioClipLoader loader) {
		// A null loader skips both the wait and the error check.
		if(loader != null) {
			while(!loader.isDone) {
				yield return null;
			}
			
			if(!string.IsNullOrEmpty(loader.error)) {
				throw new System.Exception("[StoryEventBGMPlayer].FadeCoroutine BGMの読み込みに失敗しました : " + loader.error);
			}
		}
	}

	IEnumerator TaskFadeIn(StoryEvent.BGM.AudioClipLoader loader, int length) {
		IEnumerator taskLoad = TaskLoad(loader); while(taskLoad.MoveNext()){yield return null;}
		
		// There is no index flip here, so the new clip replaces whatever the current source held
		// and the other source is stopped.
		SetSound(loader, isCrossfade: false);

		IEnumerator taskVolume = TaskFadeVolume(start: 0f, end: 1f, length: length); while(taskVolume.MoveNext()){yield return null;}
	}
	
	IEnumerator TaskFadeOut(int length) {
		// Ramps progress down; the old source is stopped first so its rising volume stays silent.
		AudioOld.Stop();
		IEnumerator taskVolume = TaskFadeVolume(start: 1f, end: 0f, length: length); while(taskVolume.MoveNext()){yield return null;}
	}
	
	IEnumerator TaskCrossFade(StoryEvent.BGM.AudioClipLoader loader, int length) {
		IEnumerator taskLoad = TaskLoad(loader); while(taskLoad.MoveNext()){yield return null;}
		
		// Flipping before SetSound keeps the previous track playing on what is now AudioOld.
		// Raising progress from 0 to 1 lowers that track as the new one rises.
		MoveIndex();
		SetSound(loader, isCrossfade: true);

		IEnumerator taskVolume = TaskFadeVolume(start: 0f, end: 1f, length: length); while(taskVolume.MoveNext()){yield return null;}
	}

	IEnumerator TaskFadeVolume(float start, float end, int length) {
		// The loop runs length+1 times, including both ends. Length 4 gives progress 0, 0.25, 0.5,
		// 0.75 and 1, one step per tick. Length 0 makes a single step straight to the end value.
		for(int t=0; t<=length; t++) {
			float progress;
			if(length == 0) {
				progress = 1f;
			} else {
				progress = t / (float)length;
			}
			audioFadeProgress = Mathf.Lerp(start, end, progress);
			UpdateVolume();
			
			yield return null;
		}
	}

	void SetSound(StoryEvent.BGM.AudioClipLoader loader, bool isCrossfade) {
		AudioNow.clip = loader.result;
		AudioNow.loop = true;
		AudioNow.Play();
		
		if(!isCrossfade) {
			AudioOld.Stop();
		}
	}


}
