using System.Collections.Generic;

namespace PRIRORA.Animation
{
	/// <summary>
	/// Runs the animations of one scene. It is ready at once, ticks only while its scene is
	/// updated and not paused, and drops every animation when the scene is disposed.
	/// </summary>
	public class AnimationManager : Manager
	{
		private List<AnimationBehavior> m_animations = new List<AnimationBehavior>();
		private bool m_isPaused;

		public void Add(AnimationBehavior anim)
		{
			m_animations.Add(anim);
		}

		protected override bool _HasInitialized()
		{
			return true;
		}

		protected override void _Update(float dt)
		{
			if (m_isPaused)
				return;

			// Animations started by an onEnd during this pass wait for the next frame. An onEnd that
			// disposes the scene empties the list, which ends the pass.
			int count = m_animations.Count;
			for (int i = 0; i < count && i < m_animations.Count; ++i)
				m_animations[i].Update(dt);

			m_animations.RemoveAll(anim => anim.HasEnded);
		}

		protected override void _Pause()
		{
			m_isPaused = true;
		}

		protected override void _Unpause()
		{
			m_isPaused = false;
		}

		/// <summary>
		/// Scene disposes this twice (itself, then as one of its children); the second time finds
		/// the list empty.
		/// </summary>
		protected override void _Dispose()
		{
			m_animations.Clear();
		}
	}
}
