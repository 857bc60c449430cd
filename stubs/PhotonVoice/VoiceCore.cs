// Stands in for Photon Voice classic (core, ExitGames.Client.Photon.Voice): the client, voice
// description, encoder interfaces and outgoing-voice base that the project's LocalVoice.cs builds
// its audio voices on. No audio is captured or encoded here.
using System;

namespace ExitGames.Client.Photon.Voice
{
	public class VoiceClient
	{
	}

	public interface IEncoder
	{
	}

	public interface IEncoderDataFlow<T> : IEncoder
	{
	}

	public class VoiceInfo
	{
		public int SamplingRate;
		public int Channels;
	}

	/// <summary>An outgoing voice stream.</summary>
	public class LocalVoice
	{
		protected VoiceClient voiceClient;
		protected IEncoder encoder;
		protected byte id;
		protected VoiceInfo info;
		protected int channelId;

		public LocalVoice()
		{
			info = new VoiceInfo();
		}

		protected LocalVoice(VoiceClient voiceClient, IEncoder encoder, byte id, VoiceInfo voiceInfo, int channelId)
		{
			this.voiceClient = voiceClient;
			this.encoder = encoder;
			this.id = id;
			this.info = voiceInfo;
			this.channelId = channelId;
		}
	}

	public class UnsupportedSampleTypeException : Exception
	{
		public UnsupportedSampleTypeException(Type t) : base("Unsupported sample type: " + t)
		{
		}
	}
}
