// Stand-in for Unity's ParticleSystem: play state and emission flag only; no particles are made or drawn.
using System;

namespace UnityEngine
{
	/**
	 * Play and Stop reach the particle systems in the children too, as Unity's do. A system that does not loop stops
	 * playing m_Duration seconds of Time after Play. The component has no Unity messages, so play-on-awake is not simulated.
	 */
	public sealed class ParticleSystem : Component
	{
		[SerializeField] private float m_Duration = 5f;
		[SerializeField] private bool m_Looping = true;
		[SerializeField] private bool m_EnableEmission = true;

		[NonSerialized] private bool m_Playing;
		[NonSerialized] private double m_StartTime;

		public bool enableEmission
		{
			get { return m_EnableEmission; }
			set { m_EnableEmission = value; }
		}

		public bool isPlaying
		{
			get
			{
				if (!m_Playing || ReferenceEquals(m_GameObject, null) || !m_GameObject.activeInHierarchy)
				{
					return false;
				}
				if (!m_Looping && Time.Exact - m_StartTime >= m_Duration)
				{
					m_Playing = false;
					return false;
				}
				return true;
			}
		}

		public void Play()
		{
			foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
			{
				ps.PlaySelf();
			}
		}

		public void Stop()
		{
			foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
			{
				ps.m_Playing = false;
			}
		}

		private void PlaySelf()
		{
			if (!isPlaying)
			{
				m_Playing = true;
				m_StartTime = Time.Exact;
			}
		}
	}
}
