/*
 * Serializable voice entry with a sequential layout packed to 1 byte, holding name, path, ids and
 * the random, resident and release flags.
 */
using System;
using System.Runtime.InteropServices;
[StructLayout(LayoutKind.Sequential, Pack = 1)]
[Serializable]
public struct VoiceElement
{
    public string voiceName;
    public string voicePath;
    public int voiceId;
    public int itemNumber;
    public bool random;
    public bool resident;
    public bool release;
}
