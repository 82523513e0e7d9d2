/*
 * Wraps a single AudioSource, created on demand as a child of the GlobalObject. Play sets the
 * clip, volume and loop flag. Update applies the volume each frame and destroys the source once a
 * non-looping clip has finished. Stop destroys it at once, optionally unloading the clip. isActive
 * reports whether the source still exists, and managers use it to drop finished entries.
 */
using UnityEngine;

public class SystemAudio : SystemAudioInterface
{
    /// <summary>
    /// Null before the first Play, and null again after Stop or after a non-looping clip finishes.
    /// </summary>
    private AudioSource audio;
    private string mngName;

	public void Play(AudioClip clip, float volume, string name, bool isLoop = false)
    {
        mngName = name;
        // A source that still exists is reused, and its clip is replaced.
        if ( audio == null )
            audio = ConversionNGUITools.AddChild<AudioSource>(GlobalObject.instance.gameObject);
        audio.clip = clip;
        audio.volume = volume;
        audio.loop = isLoop;
        audio.Play();
    }

    public void Update(float volume)
    {
        if (!isActive())
            return;

        if (!isPlay())
        {
            // A looping source that isn't playing is kept rather than destroyed.
            if (audio.loop)
                return;

            GameObject.Destroy(audio.gameObject);
            audio = null;
            return;
        }

        audio.volume = volume;
    }

    public bool isActive()
    {
        return audio != null;
    }

    public string GetName()
    {
        return mngName;
    }

    public bool isName(string name)
    {
        return mngName == name;
    }

    public bool isPlay()
    {
        if (audio == null)
            return false;
        return audio.isPlaying;
    }

    public void Stop(bool isUnload = false)
    {
        if (audio == null)
            return;
        audio.Stop();
        // The clip is unloaded before the source is destroyed, while the clip reference can still
        // be read.
        if (isUnload)
            Resources.UnloadAsset(audio.clip);
        GameObject.Destroy(audio.gameObject);
        audio = null;
    }
}
