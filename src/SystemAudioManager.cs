/*
 * Manages sounds grouped by a management name. Each name has one VolumeManageData describing a
 * linear fade. Each frame, Update first advances every fade and runs the end callbacks of entries
 * already at their target. It then gives each live sound the smaller of seVolume and its name's
 * volume, drops sounds that have been destroyed, and clears everything once none remain. Add1Shot
 * refuses a repeat of the same clip and name until the next FixedUpdate. Stop fades a name to
 * zero.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// audioVolume is the current volume. The start volume, target volume, change time and progress
/// time describe a linear fade between two volumes.
/// </summary>
public class VolumeManageData
{
    public string manageName;
    public float audioVolume = 1.0f;
    public float audioChangeTime = 0.0f;
    public float audioChangeStartVolume = 1.0f;
    public float audioTargetVolume = 1.0f;
    public float changeProgressTime = 0.0f;
    public Action<SystemAudioManager, VolumeManageData> changeEndCallback = null;
}

public class SystemAudioManager
{
    protected List<SystemAudio> audioList = new List<SystemAudio>();
    /// <summary>
    /// One flag for the whole manager rather than one per name.
    /// </summary>
    bool m_isMute = false;
    /// <summary>
    /// A volume equal to this value, -1 by default, is treated as a mute request.
    /// </summary>
    public float muteVolume = -1.0f;

    protected Dictionary<string, VolumeManageData> manageDataList = new Dictionary<string, VolumeManageData>();
    /// <summary>
    /// Maps the hash of "clip-name" to that string. It is emptied on every FixedUpdate.
    /// </summary>
    Dictionary<int, string> seAddRequestHash = new Dictionary<int, string>();

    public void FixedUpdate()
    {
        if (seAddRequestHash != null)
        {
            // Clearing here allows the same one-shot sound to play again in the next fixed step.
            seAddRequestHash.Clear();
        }
    }

    public void Update(float seVolume)
    {
        // The keys are copied because callbacks such as FadeoutCallback remove entries during the
        // loop.
        string[] list = new string[manageDataList.Keys.Count];
        manageDataList.Keys.CopyTo( list, 0 );
        //管理対象のボリュームを滑らかに変化させる
        foreach (string key in list)
        {
            VolumeManageData data = manageDataList[key];
            // An exact float comparison. The callback runs on every Update while the entry sits at
            // its target, so a callback that doesn't remove the entry keeps repeating.
            if (data.audioVolume == data.audioTargetVolume)
            {
                //変更がないか、完了したら、処理を抜ける
                if (data.changeEndCallback != null)
                {
                    data.changeEndCallback(this, data);
                }
                continue;
            }
            data.changeProgressTime += Time.deltaTime;
            // Progress stops at the full change time.
            if (data.changeProgressTime > data.audioChangeTime)
            {
                //変更完了
                data.changeProgressTime = data.audioChangeTime;
            }
            // For example, with start 1, target 0 and time 2, after 0.5 s the progress is 0.25 and
            // the volume is 0.75. A change time of 0 jumps straight to the target.
            float progress = data.audioChangeTime > 0.0f ? (data.changeProgressTime / data.audioChangeTime) : 1.0f;
            float diff = (data.audioTargetVolume - data.audioChangeStartVolume) * progress;
            data.audioVolume = data.audioChangeStartVolume + diff;

            manageDataList[key] = data;
        }

        if (audioList.Count == 0)
            return;
        for (int i = audioList.Count-1; i >= 0; --i )
        {
            // A sound becomes inactive once its source is destroyed, either after finishing or
            // through Stop.
            if (!audioList[i].isActive())
            {
                audioList.RemoveAt(i);
                continue;
            }
            // For example, with seVolume 0.8 and a faded volume of 0.5, the sound plays at 0.5.
            float volume = Mathf.Min(seVolume,manageDataList[audioList[i].GetName()].audioVolume);
            audioList[i].Update(volume);
        }

        if (audioList.Count == 0)
            ClearAll();
    }

    public SystemAudioInterface Add1Shot(AudioClip clip, float volume, string mngName)
    {
        // If the same clip and name are requested twice within one fixed step, the second call
        // returns null.
        string hashName = clip.name + "-" + mngName;
        int seHash = hashName.GetHashCode();
        if (seAddRequestHash.ContainsKey(seHash))
        {
            return null;
        }
        seAddRequestHash[seHash] = hashName;

        return Add(clip, volume, mngName);
    }

    public SystemAudioInterface Add(AudioClip clip, float volume, string mngName)
    {
        // The volume passed in only initializes a new entry. An existing name keeps its current
        // volume.
        if (!manageDataList.ContainsKey(mngName))
        {
            VolumeManageData data = new VolumeManageData();
            data.audioVolume = Mathf.Clamp(volume, 0.0f, 1.0f);
            data.audioTargetVolume = Mathf.Clamp(volume, 0.0f, 1.0f);
            data.audioChangeStartVolume = volume;
            manageDataList.Add(mngName, data);
        }

        SystemAudio audio = new SystemAudio();
        // Played without looping, so SystemAudio.Update destroys it when it finishes.
        audio.Play(clip, manageDataList[mngName].audioVolume, mngName, false);
        audioList.Add(audio);

        return audio;
    }

    private void MuteSetting(float vol, string mngName)
    {
        // A mute sets both the current and target volumes to 0. A later call with a different
        // volume restores that volume, but only if muted.
        if (vol == muteVolume)
        {
            if (m_isMute)
                return;
            manageDataList[mngName].audioVolume = 0.0f;
            manageDataList[mngName].audioTargetVolume = 0.0f;
            m_isMute = true;
        }
        else
        {
            if (!m_isMute)
                return;
            // 音量を戻す
            manageDataList[mngName].audioVolume = vol;
            manageDataList[mngName].audioTargetVolume = vol;
            m_isMute = false;
        }
    }
    /// <summary>
    /// 音量をフェードアウトさせる
    /// </summary>
    /// <param name="time">フェードアウトにかける時間</param>
    /// <param name="mngName">管理ネーム</param>
    public void Stop(float time, string mngName, float maxVolume)
    {
        // An unknown name gets an entry starting at maxVolume.
        if (!manageDataList.ContainsKey(mngName))
        {
            VolumeManageData data = new VolumeManageData();
            data.audioVolume = maxVolume;
            data.audioChangeStartVolume = maxVolume;
            manageDataList.Add(mngName, data);
        }
        // changeProgressTime and audioChangeStartVolume are left as they are, so the fade uses the
        // entry's existing start volume and elapsed time.
        manageDataList[mngName].audioChangeTime = time;
        manageDataList[mngName].audioTargetVolume = 0.0f;
        // No callback is set, so reaching zero leaves the sounds in place, silent.
        manageDataList[mngName].changeEndCallback = null;
    }
    public void Clear(string mngName, bool isUnload = false)
    {
        for (int i = audioList.Count-1; i >= 0; i-- )
        {
            // Only sounds with this name are stopped. The loop runs backwards so RemoveAt doesn't
            // skip entries.
            if (!audioList[i].isName(mngName))
                continue;
            audioList[i].Stop(isUnload);
            audioList.RemoveAt(i);
        }
        // The volume entry is removed too, so adding this name again starts from fresh values.
        manageDataList.Remove(mngName);
    }

    public virtual void ClearAll()
    {
        // Every sound is stopped without unloading its clip.
        foreach (SystemAudio audio in audioList)
        {
            audio.Stop();
        }
        audioList.Clear();
        manageDataList.Clear();
    }
}
