// Stands in for Photon Voice classic (core, ExitGames.Client.Photon.Voice): the audio voice of
// sample type T with its level meter and voice detector, which the project's LocalVoice.cs
// specialises for float and short samples.
namespace ExitGames.Client.Photon.Voice
{
	public interface ILevelMeter
	{
	}

	public interface IVoiceDetector
	{
	}

	public interface ILocalVoiceAudio
	{
		IVoiceDetector VoiceDetector { get; }
		ILevelMeter LevelMeter { get; }
		bool VoiceDetectorCalibrating { get; }
		void VoiceDetectorCalibrate(int durationMs);
	}

	public class LevelMetterDummy : ILevelMeter
	{
	}

	public class VoiceDetectorDummy : IVoiceDetector
	{
	}

	public class LevelMeterFloat : ILevelMeter
	{
		public LevelMeterFloat(int samplingRate, int channels) { }
	}

	public class LevelMeterShort : ILevelMeter
	{
		public LevelMeterShort(int samplingRate, int channels) { }
	}

	public class VoiceDetectorFloat : IVoiceDetector
	{
		public VoiceDetectorFloat(int samplingRate, int channels) { }
	}

	public class VoiceDetectorShort : IVoiceDetector
	{
		public VoiceDetectorShort(int samplingRate, int channels) { }
	}

	public class LocalVoiceAudio<T> : LocalVoice, ILocalVoiceAudio
	{
		protected ILevelMeter levelMeter;
		protected IVoiceDetector voiceDetector;
		bool m_Calibrating;

		protected LocalVoiceAudio(VoiceClient voiceClient, IEncoderDataFlow<T> encoder, byte id, VoiceInfo voiceInfo, int channelId)
			: base(voiceClient, encoder, id, voiceInfo, channelId)
		{
		}

		public IVoiceDetector VoiceDetector { get { return voiceDetector; } }
		public ILevelMeter LevelMeter { get { return levelMeter; } }
		public bool VoiceDetectorCalibrating { get { return m_Calibrating; } }

		/// <summary>Calibration reads the microphone; with none here it ends at once.</summary>
		public void VoiceDetectorCalibrate(int durationMs)
		{
			m_Calibrating = false;
		}

		/// <summary>Puts the level meter and voice detector in the sample pipeline; there is no pipeline here.</summary>
		protected void initBuiltinProcessors()
		{
		}
	}
}
