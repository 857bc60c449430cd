/*
 * Serializable voice setting with a sequential, 1-byte-packed layout; the byte constants SEX_MALE
 * 0 and SEX_FEMALE 1 sit beside the byte sexType field.
 */
using System;
using System.Runtime.InteropServices;
[StructLayout(LayoutKind.Sequential, Pack = 1)]
[Serializable]
public struct VoiceSettingsElement
{
    public const byte SEX_MALE = 0;
    public const byte SEX_FEMALE = 1;
    public string packId;
    public string voiceType;
    public int voiceId;
    public int probability;
    public byte sexType;
}
