/*
 * Loads voice settings rows from a versioned binary table and indexes them by pack, so that
 * lookups scan only that pack's slice of the array. create(InputStream) reads each row and records
 * the distinct pack IDs and voice types. It also builds one DataRange per pack: the range starts
 * at the pack's first row and ends at the first row of the next new pack, or at the row count for
 * the last pack. FindElem, FindPacks and FindFilePath all call GetDataRange first and then scan
 * the rows from start up to, but not including, end. File paths are resolved through the VoiceData
 * captured by create(byte[], int), so that overload must run before any path lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class VoiceSettingsData
{
	public struct ProbabilityData
	{
		//! 確率
		public int probability;

		//! 漏れ
		public int excess;
	}


	/// <summary>
	/// Set from GlobalResources in create(byte[], int), and only when GlobalResources has one. The
	/// FindFilePath, FindFilePaths and GetRandomVoicePath calls dereference it.
	/// </summary>
	private VoiceData voiceData = null;

	//! データ数
	public int element_count;
	//! データ参照
	public VoiceSettingsElement[] elements;

	//! ボイスIDリスト
	private List<string> voiceId = new List<string>();
	//! ボイスタイプリスト
	private List<string> voiceType = new List<string>();
	//! ボイスIDリストの演算開始&終了管理
	public struct DataRange
	{
		//! ボイスId
		public string packId;
		//! 検索開始箇所
		public int startData;
		//! 検索終了箇所
		public int endData;
	}
	/// <summary>
	/// Holds one entry per distinct pack, in order of first appearance. endData is exclusive and
	/// stays 0 until the next new pack or the end of loading sets it.
	/// </summary>
	private List<DataRange> voiceRange = new List<DataRange>();

	public VoiceSettingsData()
	{
		this.element_count = 0;
		this.elements = null;
	}


	//! 初期化
	public bool create(byte[] bytes, int size)
	{
		GlobalResources gr = GlobalResources.GLOBAL_RESOURCES;

		if (gr.voiceData != null)
		{
			voiceData = gr.voiceData;
		}

		ByteArrayInputStream bais = new ByteArrayInputStream(bytes, size);
		if (bais == null)
		{
			return false;
		}

		bool ret = create(bais);
		bais = null;
		return ret;
	}

	//! 解放
	public void dispose()
	{
		if (this.elements != null)
		{
			for (int i = 0; i < element_count; ++i)
			{
				// VoiceSettingsElement is a struct, since it is used with Nullable, so these
				// writes change the array slots themselves.
				elements[i].packId = string.Empty;
				elements[i].voiceType = string.Empty;
				elements[i].voiceId = 0;
				elements[i].probability = 0;
				elements[i].sexType = 0;
			}

			this.elements = null;
			this.element_count = 0;
		}
	}


	//! ストリーム初期化
	public bool create(InputStream ist)
	{
		// dispose clears elements; voiceId, voiceType and voiceRange are cleared here so a
		// second create rebuilds ranges from the new rows only.
		this.dispose();
		voiceId.Clear();
		voiceType.Clear();
		voiceRange.Clear();

		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);

		// When the count is zero or less, elements stays null and the loop below does nothing, so
		// the range-based lookups find nothing.
		element_count = dis.readInt();
		if (element_count > 0)
		{
			this.elements = new VoiceSettingsElement[element_count];
		}

		string key = null;
		int index = 0;

		for (int j = 0; j < element_count; ++j)
		{
			// Rows are parsed only for version 1. For any other version the array slots keep their
			// default values and no ranges are built.
			if (version == 1)
			{
				dis.seekElementAt(j);

				this.elements[j].packId = dis.readUtf8Len1();
				// A pack is new the first time its ID appears. When it is, the range of the
				// previous new pack (held in key) is closed at this row before a range for this
				// pack is opened.
				if (!voiceId.Contains(this.elements[j].packId))
				{
					// Example: with packs A, A, B, row 2 is the first B, so A's range gets endData
					// 2 and B's range starts at 2.
					if (voiceRange.Count != 0)
					{
						for (int i = 0; i < voiceRange.Count; ++i)
						{
							if (voiceRange[i].packId == key)
							{
								DataRange range = voiceRange[i];
								range.endData = j;
								voiceRange[i] = range;
							}
						}
					}

					key = this.elements[j].packId;

					voiceId.Add(this.elements[j].packId);

					DataRange range2 = new DataRange();
					range2.packId = this.elements[j].packId;
					range2.startData = j;
					range2.endData = 0;
					voiceRange.Add(range2);
					// 最大値を入力します.
					index = voiceRange.Count - 1;
				}
				this.elements[j].voiceType = dis.readUtf8Len1();
				if (!voiceType.Contains(this.elements[j].voiceType))
				{
					voiceType.Add(this.elements[j].voiceType);
				}
				this.elements[j].voiceId = dis.readInt();
				this.elements[j].probability = dis.readInt();
				this.elements[j].sexType = dis.readByte();
			}
		}

		//  最後まで確認して終了とする.
		if (version == 1)
		{
			// The last pack opened has no following pack to close it, so its end is set to the row
			// count. With packs A, A, B, B, B this gives A [0,2) and B [2,5).
			for (int i = 0; i < voiceRange.Count; ++i)
			{
				if (voiceRange[i].packId == key)
				{
					DataRange range = voiceRange[i];
					range.endData = element_count;
					voiceRange[i] = range;
				}
			}
		}

		return true;
	}

	//! ボイスID確認
	public bool CheckVoiceId(string id)
	{
		if(voiceId.Contains(id))
		{
			return true;
		}
		return false;
	}

	//! ボイスタイプ確認
	public bool CheckVoiceType(string type)
	{
		if (voiceType.Contains(type))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// When packId has no range, Start and End are left as the caller passed them. Every caller
	/// passes 0 and 0, so its scan is empty.
	/// </summary>
	public void GetDataRange(string packId, ref int Start, ref int End)
	{
		for(int i = 0; i < voiceRange.Count; i++)
		{
			if (voiceRange[i].packId == packId)
			{
				Start = voiceRange[i].startData;
				End = voiceRange[i].endData;
				break;
			}
		}
	}

	//! 要素検索
	public VoiceSettingsElement? FindElem(string packId, byte sex_type, string voiceType)
	{
		// Returns the first row in the pack's range whose sex type and voice type both match
		// exactly, or null.
		int Start = 0;
		int End = 0;

		GetDataRange(packId, ref Start, ref End);
		for(int i = Start; i < End; i++)
		{
			if (elements[i].packId == packId && elements[i].sexType == sex_type && elements[i].voiceType == voiceType)
			{
				return elements[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Uses the same range scan as the other FindElem, but matches on voice ID instead.
	/// </summary>
	public VoiceSettingsElement? FindElem(string packId, int voiceId)
	{
		int Start = 0;
		int End = 0;

		GetDataRange(packId, ref Start, ref End);
		for (int i = Start; i < End; i++)
		{
			if (elements[i].packId == packId && elements[i].voiceId == voiceId)
			{
				return elements[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Returns null, not an empty array, when the pack has no rows in its range.
	/// </summary>
	public VoiceSettingsElement?[] FindPacks(string packId)
	{
		int Start = 0;
		int End = 0;

		GetDataRange(packId, ref Start, ref End);
		int count = End - Start;
		List<VoiceSettingsElement?> retList = new List<VoiceSettingsElement?>(count < 0 ? 0 : count);
		for (int i = Start; i < End; i++)
		{
			if (elements[i].packId == packId)
			{
				retList.Add(elements[i]);
			}
		}

		if (retList.Count != 0)
		{
			return retList.ToArray();
		}

		return null;
	}

	//! ファイルパス検索
	public string FindFilePath(string packId, string type)
	{
		// Only the voice type is compared. The first row of the pack with that type supplies the
		// voice ID passed to VoiceData.
		int Start = 0;
		int End = 0;

		GetDataRange(packId, ref Start, ref End);
		for (int i = Start; i < End; i++)
		{
			if (elements[i].voiceType == type)
			{
				return voiceData.FindFilePath(packId, elements[i].voiceId, false);
			}
		}

		return null;
	}

	/// <summary>
	/// Resolves the row through FindElem, so a missing row yields null without consulting
	/// VoiceData.
	/// </summary>
	public string FindFilePath(string packId, byte sex_type, string voiceType)
	{
		VoiceSettingsElement? em = FindElem(packId, sex_type, voiceType);
		if (em != null)
		{
			return voiceData.FindFilePath(packId, em.Value.voiceId, false);
		}

		return null;
	}

	/// <summary>
	/// Skips the settings rows and asks VoiceData directly.
	/// </summary>
	public string FindFilePath(string packId, int voiceId)
	{
		return voiceData.FindFilePath(packId, voiceId, false);
	}

	//! ボイスパスの検索(UTY)
	public string[] FindFilePaths(string packId)
	{
		return voiceData.FindFilePaths(packId);
	}

	/// <summary>性別からPackIdリストを取得</summary>
	public string[] GetVoicePackSexType(byte sexType)
	{
		// Each pack is classified by the sex type of its first row only.
		List<string> list = new List<string>();
		for (int i = 0; i < this.voiceRange.Count; i++)
		{
			if (this.elements[this.voiceRange[i].startData].sexType == sexType)
			{
				list.Add(this.voiceRange[i].packId);
			}
		}

		return list.ToArray();
	}

	/// <summary>ボイスのランダムパスを返す</summary>
	/// <remarks>ファイルが見つからなければEmpty</remarks>
	public string GetRandomVoicePath(int itemNumber)
	{
		string[] files = voiceData.AssembleFilePaths(itemNumber);
		if (files == null || files.Length == 0)
		{
			return string.Empty;
		}

		// UnityEngine.Random.Range with int bounds excludes the upper bound, so any index from 0
		// to Length-1 can be picked.
		return files[UnityEngine.Random.Range(0, files.Length)];
	}
}

/* VoiceSettingsData */
