// Stand-in for UnityEngine's ParticleSystem: play/stop state and a play clock (no particles are simulated or drawn).
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		bool m_Playing;
		bool m_Paused;
		float m_StartTime;
		float m_PausedAt;

		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public int particleCount => 0;

		public bool isPlaying => m_Playing && !m_Paused && (loop || Time.time - m_StartTime < duration);
		public bool isPaused => m_Paused;
		public bool isStopped => !m_Playing;
		public bool isEmitting => isPlaying;
		public bool IsAlive() => isPlaying;
		public bool IsAlive(bool withChildren) => isPlaying;

		public float time
		{
			get { return m_Paused ? m_PausedAt : (m_Playing ? (loop ? Mathf.Repeat(Time.time - m_StartTime, duration) : Mathf.Min(Time.time - m_StartTime, duration)) : 0f); }
			set { m_StartTime = Time.time - value; m_PausedAt = value; }
		}

		public void Play() => Play(true);

		public void Play(bool withChildren)
		{
			if (m_Paused) { m_StartTime = Time.time - m_PausedAt; m_Paused = false; }
			else if (!isPlaying) m_StartTime = Time.time;
			m_Playing = true;
			if (withChildren) ForChildren(p => p.Play(false));
		}

		public void Stop() => Stop(true);

		public void Stop(bool withChildren)
		{
			m_Playing = false;
			m_Paused = false;
			if (withChildren) ForChildren(p => p.Stop(false));
		}

		public void Pause() => Pause(true);

		public void Pause(bool withChildren)
		{
			if (m_Playing && !m_Paused) { m_PausedAt = time; m_Paused = true; }
			if (withChildren) ForChildren(p => p.Pause(false));
		}

		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Simulate(float t) { }

		void ForChildren(System.Action<ParticleSystem> action)
		{
			if (gameObject == null) return;
			foreach (ParticleSystem p in gameObject.GetComponentsInChildren<ParticleSystem>(true))
				if (p != this) action(p);
		}
	}
}
