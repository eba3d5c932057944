using UnityEngine;

namespace PRIRORA.Animation
{
	/// <summary>
	/// One running animation, ticked by the AnimationManager of the scene that started it. Each tick
	/// hands the time run so far, in lengths of the animation, to its apply step. A finite animation
	/// stops at 1 and then fires onEnd once; a looping one runs until Delete.
	/// </summary>
	public class AnimationBehavior
	{
		public System.Action onEnd;

		private UnityEngine.Object m_target;
		private float m_duration;
		private bool m_isLooping;
		private System.Action<float> m_apply;

		private float m_time;
		private bool m_isPaused;
		private bool m_hasEnded;

		public AnimationBehavior(UnityEngine.Object target, float duration, bool isLooping, System.Action<float> apply)
		{
			m_target = target;
			m_duration = duration;
			m_isLooping = isLooping;
			m_apply = apply;
		}

		/// <summary>
		/// True once it has finished or was deleted; its manager then drops it.
		/// </summary>
		public bool HasEnded { get { return m_hasEnded; } }

		public void Update(float dt)
		{
			if (m_hasEnded || m_isPaused)
				return;

			// A target destroyed under the animation (a scene root going away) ends it without onEnd.
			if (m_target == null)
			{
				m_hasEnded = true;
				return;
			}

			m_time += dt;
			float t = m_time / m_duration;
			if (!m_isLooping && t >= 1f)
			{
				m_apply(1f);
				m_hasEnded = true;
				if (onEnd != null)
					onEnd();
				return;
			}

			m_apply(t);
		}

		/// <summary>
		/// Stops at once where it is; onEnd is not fired.
		/// </summary>
		public void Delete()
		{
			m_hasEnded = true;
		}

		public void Pause()
		{
			m_isPaused = true;
		}

		public void Resume()
		{
			m_isPaused = false;
		}
	}
}
