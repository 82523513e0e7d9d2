/*
 * Plays one sound id's main keyframes on a single AudioSource. When Process runs at a time that
 * matches a keyframe, it plays, stops or fades the clip. Fades run as Unity coroutines that step
 * audioFadeProgress once per frame, and volume is always masterVolume times one minus that
 * progress. The story callbacks only tick asyncTask, and isDone is always true, so a unit never
 * holds the story back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StoryEventSoundPlayerUnit : MonoBehaviour, IStoryEventPlayer
{
	public static class TaskPriority
	{
		public const int Main = 0;
	}

	public int					id;
	public	StoryEvent.Sound	sound;
	public	AudioSource			audio1;

	private float				audioFadeProgress;
	[Range(0.0f,1.0f)]
	public float				masterVolume			= 1.0f;

	public StoryEventUtil.AsyncTask	asyncTask	= new StoryEventUtil.AsyncTask();

	private AudioSource AudioNow { get { return audio1; } }
	
	public void Init( StoryEvent.Sound sound )
	{
		this.id		= sound.id;
		this.sound	= sound;
	}

	public void UpdateVolume()
	{
		AudioNow.volume = this.masterVolume * (1.0f - audioFadeProgress);
	}

	#region IStoryEventPlayer Implimentation
	public bool isDone { get { return true; } }

	public void OnProgress( StoryEventPlayer player )
	{
		InternalUpdate();
	}
	public void OnWait( StoryEventPlayer player )
	{
		InternalUpdate();
	}
	public void OnSkip( StoryEventPlayer player )
	{
		InternalUpdate();
	}
	public void ForceSkip()
	{
		InternalUpdate();
	}

	void InternalUpdate()
	{
		asyncTask.Update();
	}
	#endregion

	public void Process( StoryEventPlayer player )
	{
		ProcessMain   ( player, sound );
	}

	#region SoundEvent
	public static AudioClip LoadAudioClip( StoryEvent.Sound.MainKeyframe key )
	{
		StoryEvent.Sound.AudioClipLoader loader = key.CreateLoader();
		if ( loader == null ) return null;
		// The result is cast with as, so a result that is not an AudioClip yields null.
		return loader.result as AudioClip;
	}
	#region Main 再生設定・BGMなど
	#region ProcessMain
	void ProcessMain( StoryEventPlayer player, StoryEvent.Sound sound )
	{
		//-------------------------------------------------------------
		// 更新タイミングかどうか調べ
		StoryEvent.Sound.MainEvent me = sound.mainEvent;
		
		// Only a keyframe whose time equals player.time exactly acts; on every other frame this
		// method does nothing.
		int findKeyframeIndex = me.keyframes.FindIndex( k => k.time==player.time );
		if ( findKeyframeIndex < 0 ) return;
		
		StoryEvent.Sound.MainKeyframe key = me.keyframes[findKeyframeIndex];
		StoryEvent.Sound.MainKeyframe nextKey = null;
		if ( findKeyframeIndex+1 < me.keyframes.Count ) nextKey = me.keyframes[findKeyframeIndex+1];
		else												nextKey = key;
		
		//-------------------------------------------------------------
		// 再生に掛かる長さを前もって調べておく
		AudioClip	clip			= LoadAudioClip(key);

		// A keyframe without its own length lasts until the next keyframe, but at least one frame.
		// A key at 30 with the next at 90 gives 60; the last keyframe is paired with itself, so
		// its 0 becomes 1.
		int	length	= key.length;
		if ( key.length <= 0 )
		{
			length = nextKey.time - key.time;
			length	= Mathf.Max( 1, length );
		}

		// プレイヤー
		switch( key.type )
		{
		case StoryEvent.Sound.MainKeyframe.EventType.Play:	Play	( key, clip );					break;
		case StoryEvent.Sound.MainKeyframe.EventType.Stop:	Stop();									break;
		case StoryEvent.Sound.MainKeyframe.EventType.FadeIn:	FadeIn	( key, clip, length );		break;
		case StoryEvent.Sound.MainKeyframe.EventType.FadeOut:	FadeOut	( length );					break;
		}
	}
	#endregion
	#region Main再生
	void Play( StoryEvent.Sound.MainKeyframe key, AudioClip clip )
	{
		AudioNow.loop		= key.Loop;
		if ( key.OneShot )
		{
			AudioNow.PlayOneShot(clip);
		}
		else
		{
			AudioNow.Stop();
			AudioNow.clip	= clip;
			AudioNow.Play		();
		}
		// Playing resets any fade, so the sound plays at full master volume.
		audioFadeProgress	= 0.0f;
		UpdateVolume();
		
		// FadeAction中ならば解除する
		StopAllCoroutines();
	}
	#endregion

	#region Main停止
	void Stop()
	{
		AudioNow.Stop();
		
		// FadeAction中ならば解除する
		StopAllCoroutines();
	}
	#endregion
	#region フェードイン
	void FadeIn( StoryEvent.Sound.MainKeyframe key, AudioClip clip, int length )
	{
		AudioNow.loop		= key.Loop;
		if ( key.OneShot )
		{
			AudioNow.PlayOneShot(clip);
		}
		else
		{
			AudioNow.Stop();
			AudioNow.clip	= clip;
			AudioNow.Play		();
		}
		audioFadeProgress	= 0.0f;
		UpdateVolume();
		
		// FadeAction中ならば解除する
		StopAllCoroutines();
		
		// Passing false makes _Fade lower audioFadeProgress from 1 to 0, so the volume rises from
		// silence to masterVolume.
		StartCoroutine( _Fade(length,false) );
	}
	#endregion
	#region フェードアウト
	void FadeOut( int length )
	{
		// The fade-out always starts from full volume, even if a fade-in was still running.
		audioFadeProgress	= 0.0f;
		UpdateVolume();
		// FadeAction中ならば解除する
		StopAllCoroutines();
		
		StartCoroutine( _Fade(length,true) );
	}
	#endregion
	IEnumerator _Fade( int length, bool upToAudioNowVolume )
	{
		for( int t=0; t <= length; t++ )
		{
			// Over length+1 frames, progress moves in steps of 1/length. With length 4 and
			// masterVolume 1, a fade-out sets volume 1, 0.75, 0.5, 0.25, 0.
			if ( upToAudioNowVolume ) audioFadeProgress = (float)t / (float)length;
			else						audioFadeProgress = 1.0f - (float)t / (float)length;

			UpdateVolume();
			yield return null;
		}
	}
	#endregion
	#endregion
}
