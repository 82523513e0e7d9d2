// Stand-in for UnityEngine's AudioSource: clip, volume and play state kept against Time (no sound is made).
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		bool m_Playing;
		bool m_Paused;
		float m_StartTime;
		float m_PausedAt;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;

		float Length => clip == null || pitch == 0f ? 0f : clip.length / Mathf.Abs(pitch);
		float Elapsed => m_Paused ? m_PausedAt : Time.time - m_StartTime;

		public bool isPlaying => m_Playing && !m_Paused && (loop ? Length > 0f : Elapsed < Length);

		public float time
		{
			get
			{
				if (!m_Playing || clip == null) return 0f;
				float t = Elapsed * Mathf.Abs(pitch);
				return loop && clip.length > 0f ? Mathf.Repeat(t, clip.length) : Mathf.Min(t, clip.length);
			}
			set { m_PausedAt = pitch != 0f ? value / Mathf.Abs(pitch) : 0f; m_StartTime = Time.time - m_PausedAt; }
		}

		public void Play()
		{
			m_Playing = true;
			m_Paused = false;
			m_StartTime = Time.time;
		}

		public void Stop() { m_Playing = false; m_Paused = false; }

		public void Pause()
		{
			if (m_Playing && !m_Paused) { m_PausedAt = Time.time - m_StartTime; m_Paused = true; }
		}

		/// <summary>
		/// Both overloads are empty, so the one-shot clip is neither played nor tracked, whereas
		/// Unity plays it over the source's current clip.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}
}
