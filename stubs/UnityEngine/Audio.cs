// Stands in for the Unity engine: AudioSource, AudioClip, AudioListener and UnityEngine.Audio.
// No sound is made; a playing source counts its time and stops at the clip's end unless looping.
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
	public enum AudioVelocityUpdateMode { Auto = 0, Fixed = 1, Dynamic = 2 }
	public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }
	public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }
	public enum FFTWindow { Rectangular = 0, Triangle = 1, Hamming = 2, Hanning = 3, Blackman = 4, BlackmanHarris = 5 }

	public sealed class AudioClip : Object
	{
		public float length { get; private set; }
		public int samples { get; private set; }
		public int channels { get; private set; } = 1;
		public int frequency { get; private set; } = 44100;
		public bool preloadAudioData => true;
		public AudioDataLoadState loadState => AudioDataLoadState.Loaded;
		public bool LoadAudioData() => true;
		public bool UnloadAudioData() => true;
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
			=> new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = frequency > 0 ? (float)lengthSamples / frequency : 0 };
		/// <summary>
		/// No samples are written or stored, and the result is still true; Unity fills or replaces
		/// the clip's sample data.
		/// </summary>
		public bool GetData(float[] data, int offsetSamples) => true;
		public bool SetData(float[] data, int offsetSamples) => true;
	}

	public sealed class AudioSource : Behaviour
	{
		float m_StartAt = -1;
		bool m_Paused;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public int priority { get; set; } = 128;
		public float panStereo { get; set; }
		public float spatialBlend { get; set; }
		public float minDistance { get; set; } = 1;
		public float maxDistance { get; set; } = 500;
		public float dopplerLevel { get; set; } = 1;
		public float spread { get; set; }
		public AudioRolloffMode rolloffMode { get; set; }
		public bool bypassEffects { get; set; }
		public bool bypassListenerEffects { get; set; }
		public bool ignoreListenerVolume { get; set; }
		public bool ignoreListenerPause { get; set; }
		public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
		public float time { get => m_StartAt < 0 ? 0 : (clip != null && loop && clip.length > 0 ? (Time.time - m_StartAt) % clip.length : Time.time - m_StartAt); set => m_StartAt = Time.time - value; }
		public int timeSamples { get => clip == null ? 0 : (int)(time * clip.frequency); set { if (clip != null) time = (float)value / clip.frequency; } }
		public bool isPlaying => m_StartAt >= 0 && !m_Paused && (loop || clip == null || Time.time - m_StartAt < clip.length || clip.length == 0 && Time.time == m_StartAt);
		void Awake() { if (playOnAwake && clip != null) Play(); }
		public void Play() { m_StartAt = Time.time; m_Paused = false; }
		/// <summary>
		/// The delay in samples is ignored and play starts at once; Unity waits for that delay
		/// first.
		/// </summary>
		public void Play(ulong delay) => Play();
		public void PlayDelayed(float delay) { m_StartAt = Time.time + delay; m_Paused = false; }
		public void PlayScheduled(double time) => Play();
		/// <summary>
		/// The one-shot overloads play nothing and leave isPlaying and time unchanged, while Unity
		/// plays the clip alongside the current one.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { m_StartAt = -1; m_Paused = false; }
		public void Pause() => m_Paused = true;
		public void UnPause() => m_Paused = false;
		/// <summary>
		/// The buffer is only zeroed, unlike Unity, which fills it with the current spectrum or
		/// output samples.
		/// </summary>
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window) => Array.Clear(samples, 0, samples.Length);
		public void GetOutputData(float[] samples, int channel) => Array.Clear(samples, 0, samples.Length);
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1;
		public static bool pause { get; set; }
		public static void GetSpectrumData(float[] samples, int channel, FFTWindow window) => Array.Clear(samples, 0, samples.Length);
		public static void GetOutputData(float[] samples, int channel) => Array.Clear(samples, 0, samples.Length);
	}

	public sealed class AudioReverbZone : Behaviour { public float minDistance { get; set; } = 10; public float maxDistance { get; set; } = 15; }
	public enum AudioSpeakerMode { Mono = 1, Stereo = 2, Quad = 3, Surround = 4, Mode5point1 = 5, Mode7point1 = 6, Prologic = 7 }
	public struct AudioConfiguration { public AudioSpeakerMode speakerMode; public int dspBufferSize; public int sampleRate; public int numRealVoices; public int numVirtualVoices; }
	public static class AudioSettings
	{
		public static int outputSampleRate { get; set; } = 44100;
		public static AudioSpeakerMode speakerMode { get; set; } = AudioSpeakerMode.Stereo;
		public static double dspTime => Time.realtimeSinceStartupAsDouble;
		public static AudioConfiguration GetConfiguration() => new AudioConfiguration { speakerMode = speakerMode, sampleRate = outputSampleRate, dspBufferSize = 1024, numRealVoices = 32, numVirtualVoices = 512 };
		public static bool Reset(AudioConfiguration config) { outputSampleRate = config.sampleRate; speakerMode = config.speakerMode; return true; }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly System.Collections.Generic.Dictionary<string, float> m_Values = new System.Collections.Generic.Dictionary<string, float>();
		public AudioMixerGroup outputAudioMixerGroup { get; set; }
		public bool SetFloat(string name, float value) { m_Values[name] = value; return true; }
		public bool GetFloat(string name, out float value) => m_Values.TryGetValue(name, out value);
		public bool ClearFloat(string name) => m_Values.Remove(name);
		public AudioMixerGroup[] FindMatchingGroups(string subPath) => Array.Empty<AudioMixerGroup>();
		public AudioMixerSnapshot FindSnapshot(string name) => new AudioMixerSnapshot { name = name };
		public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach) { }
	}
	public class AudioMixerGroup : Object { public AudioMixer audioMixer { get; set; } }
	public class AudioMixerSnapshot : Object { public AudioMixer audioMixer { get; set; } public void TransitionTo(float timeToReach) { } }
}
