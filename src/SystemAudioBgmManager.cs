/*
 * Handles background music. AddBGM registers a fade from the start volume to the end volume over
 * changeTime, then plays the clip looping. StopBGM points the fade at a target volume and installs
 * FadeoutCallback. Once the fade reaches its target, that callback clears the BGM, unloading the
 * clip unless GlobalObject marks the name as cached. ClearAll applies the same caching rule to
 * every name.
 */
using UnityEngine;

//BGM管理クラス
public class SystemAudioBgmManager : SystemAudioManager
{
    //BGMが流れ終わったら解放する
    public static void FadeoutCallback( SystemAudioManager mng, VolumeManageData data )
    {
        // Nothing is cleared when this instance check is false.
        if ( GlobalObject.instance )
        {
            bool unLoad = !GlobalObject.instance.isBgmCaching( data.manageName );
            // Clear also removes the volume entry, so this callback doesn't fire again for this
            // entry.
            GlobalObject.instance.bgmManager.Clear( data.manageName, unLoad );
        }
    }

    public SystemAudioInterface AddBGM(AudioClip clip, float changeTime, float start, float end, string mngName )
    {
        // An existing name keeps its current fade, and the new clip starts at that name's current
        // volume.
        if (!manageDataList.ContainsKey(mngName))
        {
            VolumeManageData data = new VolumeManageData();
            data.manageName = mngName;
            data.audioVolume = Mathf.Clamp(start, 0.0f, 1.0f);
            data.audioTargetVolume = Mathf.Clamp(end, 0.0f, 1.0f);
            // Only the current and target volumes are clamped. For example, with start 0, end 1
            // and changeTime 2, the volume is 0.5 after 1 second.
            data.audioChangeStartVolume = start;
            data.audioChangeTime = changeTime;
            manageDataList.Add(mngName, data);
        }

        SystemAudio audio = new SystemAudio();
        audio.Play(clip, manageDataList[mngName].audioVolume, mngName, true);
        audioList.Add(audio);
        return audio;
    }

	public void StopBGM(float time , string mngName, float volume )
	{
		// Calls with an empty name are ignored.
		if( mngName == string.Empty )
		{
			return;
		}

        // An unknown name gets a default entry at volume 1, so its fade starts from 1.
        if (!manageDataList.ContainsKey(mngName))
        {
            VolumeManageData data = new VolumeManageData();
            data.manageName = mngName;
            manageDataList.Add(mngName, data);
        }
		manageDataList[ mngName ].changeProgressTime = 0;
		// The fade starts from the current volume, so stopping mid-fade doesn't jump.
		manageDataList[ mngName ].audioChangeStartVolume = manageDataList[ mngName ].audioVolume;
		manageDataList[ mngName ].audioTargetVolume = volume;
		manageDataList[ mngName ].audioChangeTime = time;
		// Whatever the target volume is, reaching it triggers the clear, even when the target is
		// above zero.
		manageDataList[ mngName ].changeEndCallback = FadeoutCallback;
    }

    //キャッシュ指定のものはアンロードしない
    public override void ClearAll()
    {
        string[] list = new string[manageDataList.Keys.Count];
        manageDataList.Keys.CopyTo(list, 0);
        // The keys are copied first because Clear removes entries from the dictionary.
        for (int i = list.Length - 1; i >= 0; --i)
        {
            bool unLoad = !GlobalObject.instance.isBgmCaching(list[i]);
            Clear(list[i], unLoad);
        }
    }

}
