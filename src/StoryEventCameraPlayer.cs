/*
 * Drives the camera effects of a story event: a full-screen fader texture and a random jitter of
 * shakeMover. Process finds the fade and shake keyframes whose time equals the player's current
 * time and queues frame-counted coroutines on asyncTask, named "Fade" and "Shake". Every callback,
 * including OnFinish, goes through InternalUpdate, which advances those tasks and waitTask by one
 * step. Lengths in seconds become frames at 60 per second. OnFinish queues a half-second exit fade
 * on the first frame after the section ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ストーリーイベントのカメラのプレイヤー。
/// </summary>
public class StoryEventCameraPlayer : MonoBehaviour, IStoryEventPlayer
{
    public Transform shakeMover;
    public UITexture fader;
    /// <summary>
    /// Stepped by hand in InternalUpdate and cleared once MoveNext returns false.
    /// </summary>
    private IEnumerator waitTask;
    public string layerName = "CameraFader";

    private StoryEventUtil.AsyncTask asyncTask = new StoryEventUtil.AsyncTask();

    /// <summary>
    /// Priorities passed to asyncTask.AddTask: shake tasks use 0 and fade tasks use 1.
    /// </summary>
    public class TaskPriority
    {
        public const int Shake = 0;
        public const int Fade = 1;
    }
    
    /// <summary>
    /// Leaves the screen covered with opaque black until a fade keyframe or the exit fade changes
    /// the fader.
    /// </summary>
    public void Init()
    {
        fader.color = new Color(0f, 0f, 0f, 1f);
        fader.gameObject.SetActive(true);
        fader.enabled = true;
    }

    /// <summary>
    /// Always true, so camera effects never hold up playback.
    /// </summary>
    public bool isDone
    {
        get { return true; }
    }

    public void OnProgress(StoryEventPlayer player)
    {
        InternalUpdate();
    }

    public void OnWait(StoryEventPlayer player)
    {
        InternalUpdate();
    }

    public void OnSkip(StoryEventPlayer player)
    {
        InternalUpdate();
    }

    public void ForceSkip()
    {
        InternalUpdate();
    }

    public void OnFinish(StoryEventPlayer player)
    {
        // True only when player.time is exactly sectionEnd + 1, so the exit fade is queued once.
        // BlackOut and WaitBlackOut fade to black, and any other mode fades to white, starting
        // from the fader's current color.
        if (player.time - player.sectionEnd - 1 == 0) {
            Color end;
            if (player.CurrentSection.onExit.mode == StoryEvent.Section.Exit.Mode.BlackOut || player.CurrentSection.onExit.mode == StoryEvent.Section.Exit.Mode.WaitBlackOut) {
                end = Color.black;
            }
            else {
                end = Color.white;
            }
            FadeTo(fader.color, end, 0.5f);
        }

        InternalUpdate();
    }

    private void InternalUpdate()
    {
        asyncTask.Update();
        if (waitTask != null) {
            if (waitTask.MoveNext() == false) {
                waitTask = null;
            }
        }
    }

    public void Process(StoryEventPlayer player)
    {
        ProcessFadeEvent(player, player.CurrentSection.camera, player.CurrentSection.camera.fadeEvent);
        ProcessShakeEvent(player, player.CurrentSection.camera, player.CurrentSection.camera.shakeEvent);
    }

    private void ProcessFadeEvent(StoryEventPlayer player, StoryEvent.CameraAct camera, StoryEvent.CameraAct.FadeEvent ev)
    {
        // The layer is applied on every Process call, even when no fade keyframe matches.
        player.layerDatabase.ApplyLayer(fader.transform, layerName);

        int index = ev.keyframes.FindIndex(k => k.time == player.time);
        if (index < 0) {
            return;
        }

        StoryEvent.CameraAct.FadeKeyframe key = ev.keyframes[index];
        StoryEvent.CameraAct.FadeKeyframe nextKey = null;
        if (index + 1 < ev.keyframes.Count) {
            nextKey = ev.keyframes[index + 1];
        }
        else {
            // The last keyframe uses itself as nextKey. ProcessFade and ProcessShake do not read
            // it.
            nextKey = key;
        }

        ProcessFade(player, camera, ev, key, nextKey);
    }

    private void ProcessShakeEvent(StoryEventPlayer player, StoryEvent.CameraAct camera, StoryEvent.CameraAct.ShakeEvent ev)
    {
        int index = ev.keyframes.FindIndex(k => k.time == player.time);
        if (index < 0) {
            return;
        }

        StoryEvent.CameraAct.ShakeKeyframe key = ev.keyframes[index];
        StoryEvent.CameraAct.ShakeKeyframe nextKey = null;
        if (index + 1 < ev.keyframes.Count) {
            nextKey = ev.keyframes[index + 1];
        }
        else {
            nextKey = key;
        }

        ProcessShake(player, camera, ev, key, nextKey);
    }

    private void ProcessFade(StoryEventPlayer player, StoryEvent.CameraAct camera, StoryEvent.CameraAct.FadeEvent ev, StoryEvent.CameraAct.FadeKeyframe key, StoryEvent.CameraAct.FadeKeyframe nextKey)
    {
        switch (key.type)
        {
            case StoryEvent.CameraAct.FadeKeyframe.Type.FadeIn:
                FadeIn(key.color, key.length);
                break;

            case StoryEvent.CameraAct.FadeKeyframe.Type.FadeOut:
                FadeOut(key.color, key.length);
                break;
            case StoryEvent.CameraAct.FadeKeyframe.Type.FadeTo:
                FadeTo(fader.color, key.color, key.length);
                break;
        }
    }

    private void ProcessShake(StoryEventPlayer player, StoryEvent.CameraAct camera, StoryEvent.CameraAct.ShakeEvent ev, StoryEvent.CameraAct.ShakeKeyframe key, StoryEvent.CameraAct.ShakeKeyframe nextKey)
    {
        switch (key.type)
        {
            case StoryEvent.CameraAct.ShakeKeyframe.Type.Keep:
                ShakeKeep(key.GetITweenAmount(), key.length);
                break;

            case StoryEvent.CameraAct.ShakeKeyframe.Type.Damping:
                ShakeDamping(key.GetITweenAmount(), key.length);
                break;

            case StoryEvent.CameraAct.ShakeKeyframe.Type.Stop:
                ShakeStop();
                break;
        }
    }

    private void ShakeKeep(Vector3 amount, float length)
    {
        // Seconds become frames at 60 per second. For example, a length of 0.5 gives 30 frames.
        asyncTask.AddTask("Shake", TaskShakeKeep(amount, Mathf.RoundToInt(length * 60f)), TaskPriority.Shake);
    }

    /// <summary>
    /// Each frame picks a random offset within plus or minus amount on each axis. The last offset
    /// is left in place when the count runs out.
    /// </summary>
    private IEnumerator TaskShakeKeep(Vector3 amount, int length)
    {
        shakeMover.localPosition = Vector3.zero;
        while(length > 0)
        {
            shakeMover.localPosition = new Vector3(
                amount.x * Random.Range(-1f, 1f),
                amount.y * Random.Range(-1f, 1f),
                amount.z * Random.Range(-1f, 1f)
            );

            yield return null;
            --length;
        }
    }
    
    private void ShakeDamping(Vector3 amount, float length)
    {
        asyncTask.AddTask("Shake", TaskShakeDamping(amount, Mathf.RoundToInt(length * 60f)), TaskPriority.Shake);
    }

    /// <summary>
    /// The amplitude scales by length/max. With 60 frames it goes 1, 59/60, and so on down to 1/60,
    /// then resets to zero. A length of 0 skips the loop, so max is never used as a divisor.
    /// </summary>
    private IEnumerator TaskShakeDamping(Vector3 amount, int length)
    {
        shakeMover.localPosition = Vector3.zero;
        int max = length; 
        while (length > 0)
        {
            var time = (float)length / max;
            //最初は全振幅、最後は０振幅
            shakeMover.localPosition = new Vector3(
                amount.x * Random.Range(-time, time),
                amount.y * Random.Range(-time, time),
                amount.z * Random.Range(-time, time)
            );

            yield return null;
            --length;
        }
        shakeMover.localPosition = Vector3.zero;
    }

    private void ShakeStop()
    {
        // Reuses the keep task with zero amount and zero frames. It resets shakeMover to zero and
        // ends straight away under the "Shake" name.
        asyncTask.AddTask("Shake", TaskShakeKeep(Vector3.zero, 0), TaskPriority.Shake);
    }

    /// <summary>
    /// Fades from the key color to the same color at alpha 0, uncovering the screen. FadeOut is the
    /// reverse, from transparent to the key color.
    /// </summary>
    private void FadeIn(Color colorFrom, float length)
    {
        var colorTo = colorFrom;
        colorTo.a = 0.0f;

        FadeTo(colorFrom, colorTo, length);
    }

    private void FadeOut(Color colorTo, float length)
    {
        var colorFrom = colorTo;
        colorFrom.a = 0.0f;

        FadeTo(colorFrom, colorTo, length);
    }

    private void FadeTo(Color colorFrom, Color colorTo, float length)
    {
        asyncTask.AddTask("Fade", TaskFade(colorFrom, colorTo, Mathf.RoundToInt(length * 60f)), TaskPriority.Fade);
    }

    /// <summary>
    /// blend counts down from 1 to 1/max. For example, with a length of 3 the fader shows
    /// colorFrom, then two thirds and one third of the way back, then exactly colorTo. A length of
    /// 0 jumps straight to colorTo.
    /// </summary>
    private IEnumerator TaskFade(Color colorFrom, Color colorTo, int length)
    {
        int max = length; 
        while (length > 0)
        {
            var blend = (float)length / max;

            fader.color = Color.Lerp(colorTo, colorFrom, blend);
            yield return null;
            --length;
        }
        fader.color = colorTo;
    }

}
