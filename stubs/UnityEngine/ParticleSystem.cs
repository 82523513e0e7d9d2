// Stand-in for UnityEngine's ParticleSystem: play/stop state against Time, passed on to child systems as in Unity (no particles are simulated or drawn).
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		bool m_Playing;
		float m_StartTime;

		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;

		public bool isPlaying => m_Playing && (loop || Time.time - m_StartTime < duration);

		public void Play()
		{
			foreach (ParticleSystem p in Tree())
			{
				if (!p.isPlaying) p.m_StartTime = Time.time;
				p.m_Playing = true;
			}
		}

		public void Stop()
		{
			foreach (ParticleSystem p in Tree()) p.m_Playing = false;
		}

		public void Clear() { }

		ParticleSystem[] Tree() => gameObject != null ? gameObject.GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
	}
}
