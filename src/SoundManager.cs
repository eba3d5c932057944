/*
 * Plays background music and sound effects by loading prefabs from Resources, wrapping each
 * prefab's AudioSource in a SoundObject and parenting it under one root object that also carries
 * the AudioListener. Music keeps one instance per BgmID in a dictionary, while every effect call
 * creates a new instance and adds it to a list that _Update prunes. _Initialize must run first,
 * since it sets the static instance and creates the root and both collections, then starts the
 * main track and applies the saved music and effects settings from DataManager. The toggles save
 * the new setting through DataManager and apply it to sounds already alive, pausing music or
 * zeroing effect volumes.
 */
using UnityEngine;

using System.Collections.Generic;

public class SoundManager : Manager {

	private const float DEFAULT_VOLUME_BGM = 0.5f;
	private const float DEFAULT_VOLUME_SFX = 0.9f;

	private static SoundManager s_instance = null;
	private GameObject m_soundRoot = null;

	/// <summary>
	/// One entry per track; PlayBGM reuses a live entry and replaces a stopped one under the same
	/// key.
	/// </summary>
	private Dictionary<BgmID, SoundObject> m_bgmList = null;
	private List<SoundObject> m_sfxList = null;

	/// <summary>
	/// While false, PlaySFX returns null without creating anything; ToggleSFX and _Initialize set
	/// it.
	/// </summary>
	private bool m_isSFXon = true;

	private const string SOUND_PATH = "Audio/Prefabs/";
	private const string BGM_FORMAT = "BGM-{0}";
	private const string SFX_FORMAT = "SFX-{0}";

	public enum BgmID {
		Main,
		Size,
	}

	public enum SfxID {
		Coffee,
		SaleCheck,
		Buy,
		Size,
	}

	/// <summary>
	/// Returns the existing SoundObject when the track is playing, or resumes and returns it when
	/// paused; otherwise it loads a fresh instance, starts it and records it. Returns null when the
	/// prefab or its AudioSource is missing.
	/// </summary>
	public SoundObject PlayBGM(BgmID id) {
		SoundObject bgm = null;
		m_bgmList.TryGetValue(id, out bgm);
		if (bgm != null) {
			if (bgm.IsPlaying) {
				Debug.Log("BGM is already playing (if you don't hear it, it's probably muted)");
				return bgm;
			}
			if (bgm.IsPaused) {
				bgm.Play();
				return bgm;
			}
			// A stopped entry is disposed and dropped so the new instance built below can be added
			// under the same key.
			if (bgm.IsStopped) {
				m_bgmList[id].Dispose();
				m_bgmList.Remove(id);
			}
		}
		// For BgmID.Main the path is "Audio/Prefabs/" + "BGM-Main", giving
		// "Audio/Prefabs/BGM-Main".
		GameObject loaded = Resources.Load(SOUND_PATH + string.Format(BGM_FORMAT, id.ToString())) as GameObject;
		if (loaded == null) {
			Debug.Log("BGM prefab: " + id.ToString() + " could not be found");
			return null;
		}
		GameObject source = GameObject.Instantiate(loaded) as GameObject;
		source.transform.parent = m_soundRoot.transform;
		AudioSource source_a = source.GetComponent<AudioSource>();
		if (source_a == null) {
			Debug.Log("BGM prefab: " + id.ToString() + " has no AudioSource");
			// Destroying the clone keeps an instance without an AudioSource from staying under the
			// sound root.
			GameObject.Destroy(source);
			return null;
		}
		bgm = new SoundObject(source_a);

		// Music always loops at DEFAULT_VOLUME_BGM, whatever the prefab's own settings are.
		bgm.IsLooping = true;
		bgm.Volume = DEFAULT_VOLUME_BGM;

		if (source_a.clip == null) {
			Debug.LogWarning("BGM prefab: " + id.ToString() + " has no audio clip to play");
		}
		if (source_a.volume == 0f) {
			Debug.LogWarning("BGM prefab: " + id.ToString() + " volume is 0");
		}
		if (!source_a.loop) {
			Debug.LogWarning("BGM prefab: " + id.ToString() + " is not set to loop");
		}

		if (!bgm.IsPlaying) {
			bgm.Play();
		}
		m_bgmList.Add(id, bgm);
		return bgm;
	}

	/// <summary>
	/// Each call creates a new instance even for the same id, so repeated effects overlap. Returns
	/// null while effects are off or when the prefab or its AudioSource is missing.
	/// </summary>
	public SoundObject PlaySFX(SfxID id) {
		if (!m_isSFXon) {
			return null;
		}
		GameObject loaded = Resources.Load(SOUND_PATH + string.Format(SFX_FORMAT, id.ToString())) as GameObject;
		if (loaded == null) {
			Debug.Log("SFX prefab: " + id.ToString() + " could not be found");
			return null;
		}
		GameObject source = GameObject.Instantiate(loaded) as GameObject;
		source.transform.parent = m_soundRoot.transform;
		AudioSource source_a = source.GetComponent<AudioSource>();
		if (source_a == null) {
			Debug.Log("SFX prefab: " + id.ToString() + " has no AudioSource");
			GameObject.Destroy(source);
			return null;
		}
		SoundObject sfx = new SoundObject(source_a);

		sfx.IsLooping = false;
		sfx.Volume = DEFAULT_VOLUME_SFX;

		if (source_a.clip == null) {
			Debug.Log("SFX prefab: " + id.ToString() + " has no audio clip to play");
		}
		if (source_a.volume == 0f) {
			Debug.LogWarning("SFX prefab: " + id.ToString() + " volume is 0");
		}
		if (source_a.loop) {
			Debug.LogWarning("SFX prefab: " + id.ToString() + " is set to loop");
		}

		if (!sfx.IsPlaying) {
			source_a.Play();
		}
		m_sfxList.Add(sfx);
		return sfx;
	}

	/// <summary>
	/// Looks only at the Main track and reads true only while it is actually playing; a paused or
	/// absent track reads false.
	/// </summary>
	public bool IsBGMOn {
		get {
			SoundObject bgm = null;
			m_bgmList.TryGetValue(BgmID.Main, out bgm);
			if (bgm != null) {
				return bgm.IsPlaying;
			}
			return false;
		}
	}

	public bool IsSFXOn {
		get {
			return m_isSFXon;
		}
	}

	/// <summary>
	/// The setting is saved before the Main track is touched, so the choice persists even when no
	/// track is loaded.
	/// </summary>
	public void ToggleBGM(bool toggle) {
		if (DataManager.Instance != null) {
			DataManager.Instance.Save(DataManager.DataID.BGM_On, toggle);
		}
		if (m_bgmList != null) {
			SoundObject bgm = null;
			m_bgmList.TryGetValue(BgmID.Main, out bgm);
			if (bgm != null) {
				if (!toggle) {
					bgm.Pause();
				} else {
					bgm.Play();
				}
			}
		}
	}

	public void ToggleSFX(bool toggle) {
		if (DataManager.Instance != null) {
			DataManager.Instance.Save(DataManager.DataID.SFX_On, toggle);
		}
		if (m_sfxList != null) {
			// Effects are muted by volume rather than paused, so they keep running silently and
			// come back at DEFAULT_VOLUME_SFX.
			m_isSFXon = toggle;
			foreach (SoundObject sfx in m_sfxList) {
				if (sfx != null) {
					if (!toggle) {
						sfx.Volume = 0f;
					} else {
						sfx.Volume = DEFAULT_VOLUME_SFX;
					}
				}
			}
		}
	}

	public void PauseBGM() {
		if (m_bgmList == null) {
			return;
		}
		foreach(SoundObject bg in m_bgmList.Values) {
			if (bg != null) {
				bg.Pause();
			}
		}
	}

	public void PauseAllSFX() {
		if (m_sfxList == null) {
			return;
		}
		foreach (SoundObject sf in m_sfxList) {
			if (sf != null) {
				sf.Pause();
			}
		}
	}

	public void PauseAllSound() {
		PauseBGM();
		PauseAllSFX();
	}

	/// <summary>
	/// Disposes every track and swaps in an empty dictionary, so the next PlayBGM loads its track
	/// from scratch.
	/// </summary>
	public void StopBGM() {
		if (m_bgmList == null) {
			return;
		}
		foreach (SoundObject bg in m_bgmList.Values) {
			if (bg != null) {
				bg.Dispose();
			}
		}
		m_bgmList = new Dictionary<BgmID, SoundObject>();
	}

	public void StopAllSFX() {
		if (m_sfxList == null) {
			return;
		}
		foreach (SoundObject sf in m_sfxList) {
			if (sf != null) {
				sf.Dispose();
			}
		}
		m_sfxList = new List<SoundObject>();
	}

	public void StopAllSound() {
		StopBGM();
		StopAllSFX();
	}

	public static SoundManager Instance {
		get {
			return s_instance;
		}
	}

	/// <summary>
	/// Order matters: the instance, root and collections must exist before PlayBGM runs. The saved
	/// music setting is applied after the track starts, so a saved false pauses it.
	/// </summary>
	protected override void _Initialize(params object[] param) {
		s_instance = this;
		m_soundRoot = new GameObject("Sound Root");
		m_soundRoot.transform.position = Vector3.zero;
		// _HasInitialized checks for this listener on the root.
		m_soundRoot.AddComponent<AudioListener>();
		m_bgmList = new Dictionary<BgmID, SoundObject>();
		m_sfxList = new List<SoundObject>();
		PlayBGM(BgmID.Main);

		ToggleBGM((bool)DataManager.Instance.Get(DataManager.DataID.BGM_On));
		// Only the flag is set here because no effect exists yet whose volume would need changing.
		m_isSFXon = (bool)DataManager.Instance.Get(DataManager.DataID.SFX_On);
	}

	protected override bool _HasInitialized() {
		return m_soundRoot != null && m_bgmList != null && m_sfxList != null && m_soundRoot.GetComponent<AudioListener>() != null;
	}

	/// <summary>
	/// Drops null entries and disposes and removes effects whose SoundObject reports stopped.
	/// </summary>
	protected override void _Update(float dt) {
		for (int i = 0; i < m_sfxList.Count; ++i) {
			if (m_sfxList[i] == null) {
				// Decrementing i makes the loop revisit the index that the next element shifted
				// into. With [a, b] and a removed, i goes from 0 to -1 and back to 0, so b is
				// still checked.
				m_sfxList.RemoveAt(i--);
				continue;
			}
			if (m_sfxList[i].IsStopped) {
				m_sfxList[i].Dispose();
				m_sfxList.RemoveAt(i--);
				continue;
			}
		}
	}

	protected override void _Dispose() {
		StopAllSound();
	}
}
