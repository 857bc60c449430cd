/*
 * Keeps three lists of five fixed chat phrases and saves each list to its own binary file under
 * Application.temporaryCachePath. A PlayerPrefs key marks that a save succeeded. Loading treats a
 * missing key, a missing file or an unreadable file as empty, and LoadAllSettings then puts the
 * StringTable defaults in place for that list. SaveAllSettings writes all three files, replaces
 * the in-memory lists and raises onEdited with them.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

public class FixedChatMessageList
{
    /// <summary>
    /// Carries the three lists, in order, after SaveAllSettings.
    /// </summary>
    public class EditEvent : UnityEvent<string[], string[], string[]>
    {
    }

    /// <summary>
    /// Written first in every file and compared on read; a mismatch makes the file count as
    /// unreadable.
    /// </summary>
    private const int FileFormatMarker = 0x46435331;

    private FixedChatMessageList.EditEvent _onEdited = new FixedChatMessageList.EditEvent();

    /// <summary>
    /// Empty until LoadAllSettings or SaveAllSettings runs. The data properties return these arrays
    /// themselves, not copies.
    /// </summary>
    private string[] _data1 = new string[0];

    private string[] _data2 = new string[0];

    private string[] _data3 = new string[0];

    public virtual FixedChatMessageList.EditEvent onEdited
    {
        get
        {
            return this._onEdited;
        }
    }

    public string[] data1
    {
        get
        {
            return this._data1;
        }
    }

    public string[] data2
    {
        get
        {
            return this._data2;
        }
    }

    public string[] data3
    {
        get
        {
            return this._data3;
        }
    }

    public void SaveAllSettings(string[] messages1, string[] messages2, string[] messages3)
    {
        // The compound &= evaluates each SaveFixedStrings call, so all three files are written
        // even when an earlier one fails.
        bool flag = true;
        flag &= this.SaveFixedStrings(messages1, Application.temporaryCachePath + Module.gxl<string>(3995232095u));
        flag &= this.SaveFixedStrings(messages2, Application.temporaryCachePath + Module.gxp<string>(2865485080u));
        flag &= this.SaveFixedStrings(messages3, Application.temporaryCachePath + Module.gxm<string>(266132872u));
        // The lists are replaced and onEdited fires even when a write failed; only the PlayerPrefs
        // flag depends on success.
        this._data1 = messages1;
        this._data2 = messages2;
        this._data3 = messages3;
        if (flag)
        {
            PlayerPrefs.SetInt(Module.gxn<string>(2083111471u), 1);
        }
        this.onEdited.Invoke(messages1, messages2, messages3);
    }

    /// <summary>
    /// Expects at least five entries: fewer throws IndexOutOfRangeException, and extra entries are
    /// ignored. Returns false only when writing the table throws.
    /// </summary>
    private bool SaveFixedStrings(string[] messages, string path)
    {
        bool result = true;
        FixedStringTableData fixedStringTableData = new FixedStringTableData();
        fixedStringTableData.fixedString0 = messages[0];
        fixedStringTableData.fixedString1 = messages[1];
        fixedStringTableData.fixedString2 = messages[2];
        fixedStringTableData.fixedString3 = messages[3];
        fixedStringTableData.fixedString4 = messages[4];
        // FileMode.Create truncates an existing file. An exception from opening the file is
        // outside the try and propagates to the caller.
        using (FileStream fileStream = new FileStream(path, FileMode.Create))
        {
            try
            {
                FixedChatMessageList.WriteTableData(fileStream, fixedStringTableData);
            }
            catch (Exception)
            {
                result = false;
            }
        }
        return result;
    }

    public void LoadAllSettings()
    {
        string[] array = this.LoadFixedStrings(Application.temporaryCachePath + Module.gxm<string>(1469125790u));
        // Each list falls back to its defaults on its own, so one bad file does not reset the
        // other two.
        if (array.Length == 0)
        {
            array = this.GetDefaultFixedStrings1();
        }
        this._data1 = array;
        array = this.LoadFixedStrings(Application.temporaryCachePath + Module.gxl<string>(2218007830u));
        if (array.Length == 0)
        {
            array = this.GetDefaultFixedStrings2();
        }
        this._data2 = array;
        array = this.LoadFixedStrings(Application.temporaryCachePath + Module.gxn<string>(899947298u));
        if (array.Length == 0)
        {
            array = this.GetDefaultFixedStrings3();
        }
        this._data3 = array;
    }

    /// <summary>
    /// Returns either an empty array or exactly five entries, and any entry may be null if it was
    /// saved as null.
    /// </summary>
    public string[] LoadFixedStrings(string path)
    {
        if (!PlayerPrefs.HasKey(Module.gxn<string>(2083111471u)) || !File.Exists(path))
        {
            // Removes a PlayerPrefs key before reporting the file as empty.
            PlayerPrefs.DeleteKey(Module.gxl<string>(906249536u));
            return new string[0];
        }
        FixedStringTableData fixedStringTableData;
        using (Stream stream = File.OpenRead(path))
        {
            try
            {
                fixedStringTableData = FixedChatMessageList.ReadTableData(stream);
            }
            catch (Exception)
            {
                // A marker mismatch, a truncated file or any other read error is handled the same
                // as a missing file.
                PlayerPrefs.DeleteKey(Module.gxo<string>(4126170965u));
                return new string[0];
            }
        }
        return new string[]
		{
			fixedStringTableData.fixedString0,
			fixedStringTableData.fixedString1,
			fixedStringTableData.fixedString2,
			fixedStringTableData.fixedString3,
			fixedStringTableData.fixedString4
		};
    }

    private static void WriteTableData(Stream stream, FixedStringTableData data)
    {
        BinaryWriter writer = new BinaryWriter(stream);
        // Layout: a 32-bit marker, then five entries. Each entry is a bool presence flag, followed
        // by a length-prefixed string only when the flag is true.
        writer.Write(FixedChatMessageList.FileFormatMarker);
        FixedChatMessageList.WriteNullableString(writer, data.fixedString0);
        FixedChatMessageList.WriteNullableString(writer, data.fixedString1);
        FixedChatMessageList.WriteNullableString(writer, data.fixedString2);
        FixedChatMessageList.WriteNullableString(writer, data.fixedString3);
        FixedChatMessageList.WriteNullableString(writer, data.fixedString4);
        // Flush pushes the written bytes to the stream. The writer is not disposed, so closing the
        // stream is left to the caller's using block.
        writer.Flush();
    }

    private static FixedStringTableData ReadTableData(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        if (reader.ReadInt32() != FixedChatMessageList.FileFormatMarker)
        {
            throw new IOException();
        }
        FixedStringTableData data = new FixedStringTableData();
        data.fixedString0 = FixedChatMessageList.ReadNullableString(reader);
        data.fixedString1 = FixedChatMessageList.ReadNullableString(reader);
        data.fixedString2 = FixedChatMessageList.ReadNullableString(reader);
        data.fixedString3 = FixedChatMessageList.ReadNullableString(reader);
        data.fixedString4 = FixedChatMessageList.ReadNullableString(reader);
        return data;
    }

    private static void WriteNullableString(BinaryWriter writer, string value)
    {
        // The presence flag lets null round-trip as distinct from an empty string.
        writer.Write(value != null);
        if (value != null)
        {
            writer.Write(value);
        }
    }

    private static string ReadNullableString(BinaryReader reader)
    {
        return reader.ReadBoolean() ? reader.ReadString() : null;
    }

    /// <summary>
    /// Defaults come from StringTable, five per list to match the saved layout.
    /// </summary>
    public string[] GetDefaultFixedStrings1()
    {
        return new string[]
		{
			StringTable.GetStringTable(StringTable.TableData.CHAT_FIXEDLIST_DEFAULT_WORD_1_0),
			StringTable.GetStringTable(StringTable.TableData.CHAT_FIXEDLIST_DEFAULT_WORD_1_1),
			StringTable.GetStringTable(StringTable.TableData.CHAT_FIXEDLIST_DEFAULT_WORD_1_2),
			StringTable.GetStringTable(StringTable.TableData.CHAT_FIXEDLIST_DEFAULT_WORD_1_3),
			StringTable.GetStringTable(StringTable.TableData.CHAT_FIXEDLIST_DEFAULT_WORD_1_4)
		};
    }

    public string[] GetDefaultFixedStrings2()
    {
        return new string[]
		{
			StringTable.GetStringTable(StringTable.TableData.CHAT_FIXEDLIST_DEFAULT_WORD_2_0),
			StringTable.GetStringTable(StringTable.TableData.CHAT_FIXEDLIST_DEFAULT_WORD_2_1),
			StringTable.GetStringTable(StringTable.TableData.CHAT_FIXEDLIST_DEFAULT_WORD_2_2),
			StringTable.GetStringTable(StringTable.TableData.CHAT_FIXEDLIST_DEFAULT_WORD_2_3),
			StringTable.GetStringTable(StringTable.TableData.CHAT_FIXEDLIST_DEFAULT_WORD_2_4)
		};
    }

    public string[] GetDefaultFixedStrings3()
    {
        return new string[]
		{
			StringTable.GetStringTable(StringTable.TableData.CHAT_FIXEDLIST_DEFAULT_WORD_3_0),
			StringTable.GetStringTable(StringTable.TableData.CHAT_FIXEDLIST_DEFAULT_WORD_3_1),
			StringTable.GetStringTable(StringTable.TableData.CHAT_FIXEDLIST_DEFAULT_WORD_3_2),
			StringTable.GetStringTable(StringTable.TableData.CHAT_FIXEDLIST_DEFAULT_WORD_3_3),
			StringTable.GetStringTable(StringTable.TableData.CHAT_FIXEDLIST_DEFAULT_WORD_3_4)
		};
    }
}
