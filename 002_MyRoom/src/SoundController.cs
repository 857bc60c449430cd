/*
 * Plays a single audio clip at a world position through an AudioSource that Awake finds or adds;
 * CallSound moves the object, configures that source and starts delayed playback, while the
 * properties report playback state and toggle looping.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
	protected AudioSource m_AudioSource;

	protected string m_ClipName = string.Empty;

	public string ClipName
	{
		get
		{
			return m_ClipName;
		}
		set
		{
			m_ClipName = value;
		}
	}

	public bool IsSePlaying
	{
		get
		{
			if (m_AudioSource == null)
			{
				return false;
			}
			return m_AudioSource.isPlaying;
		}
	}

	public bool IsLoop
	{
		set
		{
			if (m_AudioSource != null)
			{
				m_AudioSource.loop = value;
			}
		}
	}

	private void Awake()
	{
		m_AudioSource = GetComponent<AudioSource>();
		if (m_AudioSource == null)
		{
			m_AudioSource = base.gameObject.AddComponent<AudioSource>();
		}
	}

	public void CallSound(AudioClip clip, Vector3 pos, float delay, float volume, float max_hear)
	{
		if (m_AudioSource == null)
		{
			// With no AudioSource, the whole game object is removed instead of playing.
			Object.Destroy(base.gameObject);
			return;
		}
		if (clip == null)
		{
			return;
		}
		base.transform.position = pos;
		base.transform.rotation = Quaternion.identity;
		// ClipName afterwards reports the most recently requested clip.
		m_ClipName = clip.name;
		m_AudioSource.clip = clip;
		m_AudioSource.priority = 128;
		m_AudioSource.volume = volume;
		m_AudioSource.maxDistance = max_hear;
		// The delay is in seconds.
		m_AudioSource.PlayDelayed(delay);
	}
}
