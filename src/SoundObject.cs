/*
 * Wraps one AudioSource with its own state so that playing, paused and stopped can be told apart.
 * IsPlaying needs both the source to be playing and the state to be Playing. Every member checks
 * the source for null first. Because Unity compares a destroyed component equal to null, a missing
 * or destroyed source reads as paused and stopped, and the other calls do nothing.
 */
using UnityEngine;

public class SoundObject {
	private AudioSource m_audioSource;
	private State m_state;

	private enum State {
		None,
		Playing,
		Paused,
		Stopped,
		Size,
	}

	public SoundObject(AudioSource source) {
		m_audioSource = source;
		m_state = State.None;
		// With playOnAwake off, playback starts only through Play.
		m_audioSource.playOnAwake = false;
	}

	public bool IsPlaying {
		get {
			return m_audioSource == null ? false : m_audioSource.isPlaying && m_state == State.Playing;
		}
	}

	public bool IsPaused {
		get {
			return m_audioSource == null ? true : !IsPlaying && m_state == State.Paused;
		}
	}

	public bool IsStopped {
		get {
			return m_audioSource == null ? true : !IsPlaying && m_state == State.Stopped;
		}
	}

	public float CurrentTime {
		get {
			return m_audioSource == null ? 0f : m_audioSource.time;
		}
	}

	public void Toggle() {
		if (m_audioSource == null) {
			return;
		}
		if (IsPlaying) {
			Pause();
			return;
		}
		Play();
	}

	public void Toggle(bool setting) {
		if (m_audioSource == null) {
			return;
		}
		if (setting) {
			Play();
			return;
		}
		Pause();
	}

	public void Play() {
		if (m_audioSource == null) {
			return;
		}
		if (!IsPlaying) {
			m_state = State.Playing;
			m_audioSource.Play();
		}
	}

	public void Pause() {
		if (m_audioSource == null) {
			return;
		}
		if (IsPlaying) {
			m_state = State.Paused;
			m_audioSource.Pause();
		}
	}

	/// <summary>
	/// Rewinds to zero and then calls Play. If the clip is already playing, Play does nothing, and
	/// the rewind alone restarts it.
	/// </summary>
	public void Restart() {
		if (m_audioSource == null) {
			return;
		}
		m_audioSource.time = 0f;
		Play();
	}

	/// <summary>
	/// Stops playback and marks the state Stopped, which PlayBGM and SoundManager._Update check
	/// before discarding the object.
	/// </summary>
	public void Dispose() {
		if (m_audioSource == null) {
			return;
		}
		m_audioSource.Stop();
		UtilityLib.SafeDestroy(m_audioSource.gameObject);
		m_state = State.Stopped;
	}

	public float Volume {
		get {
			return m_audioSource == null ? 0f : m_audioSource.volume;
		}
		set {
			if (m_audioSource != null) {
				m_audioSource.volume = value;
			}
		}
	}

	public bool IsLooping {
		get {
			return m_audioSource == null ? false : m_audioSource.loop;
		}
		set {
			if (m_audioSource != null) {
				m_audioSource.loop = value;
			}
		}
	}
}
