// Stands in for the Unity engine: UnityEngine.Video. No frames are decoded: a prepared clip
// "plays" for its length (a clip without one ends at once) and raises the same events.
using System;

namespace UnityEngine.Video
{
	public enum VideoSource { VideoClip = 0, Url = 1 }
	public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }
	public enum VideoAudioOutputMode { None = 0, AudioSource = 1, Direct = 2, APIOnly = 3 }
	public enum VideoAspectRatio { NoScaling = 0, FitVertically = 1, FitHorizontally = 2, FitInside = 3, FitOutside = 4, Stretch = 5 }

	public sealed class VideoClip : Object
	{
		public double length { get; set; }
		public ulong frameCount { get; set; }
		public double frameRate { get; set; } = 30;
		public uint width { get; set; }
		public uint height { get; set; }
		public string originalPath { get; set; }
	}

	public sealed class VideoPlayer : Behaviour
	{
		public delegate void EventHandler(VideoPlayer source);
		public delegate void ErrorEventHandler(VideoPlayer source, string message);
		public delegate void FrameReadyEventHandler(VideoPlayer source, long frameIdx);
		public event EventHandler prepareCompleted, loopPointReached, started;
		public event ErrorEventHandler errorReceived;
		public event FrameReadyEventHandler frameReady;
		float m_StartedAt = -1;
		bool m_Prepared, m_Paused;
		public VideoSource source { get; set; }
		public VideoClip clip { get; set; }
		public string url { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool waitForFirstFrame { get; set; } = true;
		public bool isLooping { get; set; }
		public bool skipOnDrop { get; set; } = true;
		public float playbackSpeed { get; set; } = 1;
		public VideoRenderMode renderMode { get; set; }
		public Camera targetCamera { get; set; }
		public RenderTexture targetTexture { get; set; }
		public float targetCameraAlpha { get; set; } = 1;
		public Renderer targetMaterialRenderer { get; set; }
		public string targetMaterialProperty { get; set; }
		public VideoAspectRatio aspectRatio { get; set; }
		public VideoAudioOutputMode audioOutputMode { get; set; }
		public ushort controlledAudioTrackCount { get; set; } = 1;
		public bool sendFrameReadyEvents { get; set; }
		public Texture texture => targetTexture;
		public bool isPrepared => m_Prepared;
		public bool isPlaying => m_StartedAt >= 0 && !m_Paused;
		public bool isPaused => m_Paused;
		public double length => clip != null ? clip.length : 0;
		public ulong frameCount => clip != null ? clip.frameCount : 0;
		public float frameRate => clip != null ? (float)clip.frameRate : 0;
		public double time { get => m_StartedAt < 0 ? 0 : (Time.time - m_StartedAt) * playbackSpeed; set => m_StartedAt = Time.time - (float)(value / Math.Max(playbackSpeed, 1e-3f)); }
		public long frame { get => (long)(time * frameRate); set => time = frameRate > 0 ? value / frameRate : 0; }
		/// <summary>
		/// These two do nothing here, while Unity's player sets the volume or mute state of the
		/// given direct-output audio track.
		/// </summary>
		public void SetDirectAudioVolume(ushort trackIndex, float volume) { }
		public void SetDirectAudioMute(ushort trackIndex, bool mute) { }
		public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { }
		/// <summary>
		/// The track index is ignored, and the result is the player's own AudioSource component,
		/// not the source set for that track as in Unity.
		/// </summary>
		public AudioSource GetTargetAudioSource(ushort trackIndex) => GetComponent<AudioSource>();
		public void Prepare()
		{
			if (m_Prepared) return;
			if (clip == null && string.IsNullOrEmpty(url)) { errorReceived?.Invoke(this, "No video source"); return; }
			m_Prepared = true;
			prepareCompleted?.Invoke(this);
		}
		public void Play()
		{
			Prepare();
			if (!m_Prepared) return;
			if (m_Paused) { m_Paused = false; return; }
			m_StartedAt = Time.time;
			started?.Invoke(this);
		}
		public void Pause() => m_Paused = true;
		public void Stop() { m_StartedAt = -1; m_Paused = false; m_Prepared = false; }
		/// <summary>
		/// Unity's player advances one frame here, but this stub leaves the playback clock
		/// unchanged.
		/// </summary>
		public void StepForward() { }
		void Start() { if (playOnAwake) Play(); }
		void Update()
		{
			if (!isPlaying) return;
			if (sendFrameReadyEvents) frameReady?.Invoke(this, frame);
			if (time >= length)
			{
				loopPointReached?.Invoke(this);
				if (isLooping) m_StartedAt = Time.time; else m_StartedAt = -1;
			}
		}
	}
}
