// Stand-in for UnityEngine's Animation component: which clip plays and for how long (no curves are applied).
namespace UnityEngine
{
	public sealed class Animation : Behaviour
	{
		float m_StartTime;
		AnimationClip m_Playing;

		public AnimationClip clip { get; set; }

		public bool isPlaying => m_Playing != null && Time.time - m_StartTime < m_Playing.length;

		public bool Play()
		{
			if (clip == null) return false;
			m_Playing = clip;
			m_StartTime = Time.time;
			return true;
		}

		public void Stop() { m_Playing = null; }
	}
}
