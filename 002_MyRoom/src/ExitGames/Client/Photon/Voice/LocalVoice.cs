/*
 * Creates audio local voices whose sample type, float or short, must match the encoder's data flow
 * type, and gives each one a level meter and a voice detector sized from the voice info's sampling
 * rate and channel count. Create picks the concrete class. A shared dummy voice offers stub
 * detector and meter objects in place of real audio processing.
 */
using System;

namespace ExitGames.Client.Photon.Voice
{
    public static class LocalVoiceAudio
    {
        /// <summary>
        /// T is compared by exact type, so only float and short get through. A null encoder falls
        /// through to UnsupportedSampleTypeException even for those types, while an encoder of the
        /// wrong flow type throws a plain Exception. The as cast cannot yield null because, for
        /// example, T == float means LocalVoiceAudioFloat is already a LocalVoiceAudio&lt;T&gt;.
        /// </summary>
        public static LocalVoiceAudio<T> Create<T>(VoiceClient voiceClient, byte voiceId, IEncoder encoder, VoiceInfo voiceInfo, int channelId)
        {
            if (typeof(T) == typeof(float))
            {
                if (encoder != null)
                {
                    if (encoder is IEncoderDataFlow<float>)
                    {
                        return new LocalVoiceAudioFloat(voiceClient, (IEncoderDataFlow<float>)encoder, voiceId, voiceInfo, channelId) as LocalVoiceAudio<T>;
                    }
                    else
                    {
                        throw new Exception(" DataType is not float." + encoder.GetType());
                    }
                }
            }
            else if (typeof(T) == typeof(short))
            {
                if (encoder != null)
                {
                    if (encoder is IEncoderDataFlow<short>)
                    {
                        return new LocalVoiceAudioShort(voiceClient, (IEncoderDataFlow<short>)encoder, voiceId, voiceInfo, channelId) as LocalVoiceAudio<T>;
                    }
                    else
                    {
                        throw new Exception(" DataType is not short." + encoder.GetType());
                    }
                }
            }

            throw new UnsupportedSampleTypeException(typeof(T));
        }

        /// <summary>
        /// One static instance is shared by every caller, and as a public field it can be
        /// reassigned.
        /// </summary>
        public static LocalVoiceAudioDummy Dummy = new LocalVoiceAudioDummy();
    }

    public class LocalVoiceAudioDummy: LocalVoice, ILocalVoiceAudio
    {
        VoiceDetectorDummy voiceDetector;
        LevelMetterDummy levelMeter;

        public LocalVoiceAudioDummy()
        {
            this.voiceDetector = new VoiceDetectorDummy();
            this.levelMeter = new LevelMetterDummy();
        }

        public IVoiceDetector VoiceDetector { get { return this.voiceDetector; } }
        public ILevelMeter LevelMeter { get { return this.levelMeter; } }

        /// <summary>
        /// Calibration is a no-op, so this flag stays false whatever VoiceDetectorCalibrate is
        /// passed.
        /// </summary>
        public bool VoiceDetectorCalibrating { get { return false; } }
        public void VoiceDetectorCalibrate(int durationMs) {}
    }

    public class LocalVoiceAudioFloat : LocalVoiceAudio<float>
    {
        internal LocalVoiceAudioFloat(VoiceClient voiceClient, IEncoderDataFlow<float> encoder, byte id, VoiceInfo voiceInfo, int channelId) : base(voiceClient, encoder, id, voiceInfo, channelId)
        {            
            // Reads this.info, so the base constructor must have filled it; meter and detector are
            // both assigned before initBuiltinProcessors is called.
            this.levelMeter = new LevelMeterFloat(this.info.SamplingRate, this.info.Channels);
            this.voiceDetector = new VoiceDetectorFloat(this.info.SamplingRate, this.info.Channels);
            this.initBuiltinProcessors();
        }
    }

    public class LocalVoiceAudioShort : LocalVoiceAudio<short>
    {
        internal LocalVoiceAudioShort(VoiceClient voiceClient, IEncoderDataFlow<short> encoder, byte id, VoiceInfo voiceInfo, int channelId) : base(voiceClient, encoder, id, voiceInfo, channelId)
        {
            this.levelMeter = new LevelMeterShort(this.info.SamplingRate, this.info.Channels);
            this.voiceDetector = new VoiceDetectorShort(this.info.SamplingRate, this.info.Channels);
            this.initBuiltinProcessors();
        }
    }
}
