/*
 * Audio player contract: play a clip with volume, name and loop flag, update the volume, query
 * activity, and stop with an unload flag.
 */
using UnityEngine;

public interface SystemAudioInterface
{
	void Play(AudioClip clip, float volume, string name, bool isLoop);

	void Update(float volume);

	bool isActive();

	void Stop(bool isUnload);
}
