/*
 * Pairs a name with an AudioClip, either as a plain serializable record or as a typed cache entry
 * with a load level.
 */
using UnityEngine;
using System;

namespace CYSAREX
{
	[Serializable]
	public class AudioCacheData
	{
		public string name;
		public AudioClip clip;
	}

	[Serializable]
	public class AudioCaching : DataCaching<AudioClip>
	{
		public AudioCaching (string name, AudioClip data, LoadLevel loadLevel)
			: base (name, data, loadLevel)
		{
		}
	}
}
