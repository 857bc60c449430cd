/*
 * Loads the emotion table and tracks which emotions are released for the local player. create
 * clears earlier data and reads each record from its own start. It marks emotions with item number
 * 0 as released at once, and swaps in localized names and descriptions. The find methods differ
 * only in which unreleased entries they let through. Release flags can be set from a list of
 * released emotion numbers, or saved to and loaded from a per-player file as one bool per element
 * in table order.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * エモーションデータ概要.
 */
public class EmotionData
{
	public int					element_count;
	public EmotionElement[]		elements;
	private bool isDebugEmotionMode;
	public bool IsDebugEmotionMode 
	{
	    get { return isDebugEmotionMode; }
		set { isDebugEmotionMode = value; }
	}
	/// <summary>
	/// Appended to the player number to form the save file name, e.g. player 42 gives
	/// "42_EmotionReleaseData.dat" under Application.persistentDataPath.
	/// </summary>
	public string resourceName = "_EmotionReleaseData.dat";
	
	/**
	 * [コンストラクタ]
	 */
	public EmotionData()
	{
		element_count	= 0;
		elements		= null;
	}

	/**
	 * データを作成.
	 */
	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream bais = new ByteArrayInputStream(bytes, size);
		if(bais == null){ return false; }

		bool result = create(bais);

		bais = null;
		return result;
	}

	/**
	 * データを作成.
	 */
	public bool create(InputStream ist)
	{
		dispose();

		FileDataInputStream fdis = new FileDataInputStream(ist);
	
		short version;
		fdis.readHeader(out version);

		element_count = fdis.readInt();

		if(element_count > 0){
			elements = new EmotionElement[element_count];
		}

		for(int i= 0;i < element_count;i++)
		{
			fdis.seekElementAt(i);

			EmotionElement element = elements[i] = new EmotionElement();
			fdis.readByte();									// CSV用途
			element.weapon_category		= fdis.readByte();		// 武器カテゴリ
			element.emotion_name		= fdis.readUtf8Len1();	// 感情の技名
			element.motion_type1		= fdis.readUtf8Len1();	// 読み込みモーション種別_1
			element.motion_type2		= fdis.readUtf8Len1();	// 読み込みモーション種別_2
			element.motion_type3		= fdis.readUtf8Len1();	// 読み込みモーション種別_3
			element.motion1_playTime	= fdis.readFloat();		// 再生時間_1
			element.emotion_Description	= fdis.readUtf8Len2();	// 感情の技説明
			element.iconPath 			= fdis.readUtf8Len1();	// アイコン画像のZip上のパス
			// Here any non-zero byte means true, e.g. 2 reads as true.
			element.weapon_Disp			= fdis.readByte() != 0 ? true : false; // 武器表示フラグ
        	element.loopFlag			= fdis.readByte() != 0 ? true : false; // ループする
			element.break_time			= fdis.readFloat();		// ブレンド時間
			element.motion3_playTime	= fdis.readFloat();		// 再生時間_3
			element.action_tag_name		= fdis.readUtf8Len1();	// アクションタグ名
			fdis.readBool();									// AnimationClip ランダムフラグ
			element.clear_quest			= fdis.readInt();		// 感情欄解放に必要なクエスト
			element.effect				= fdis.readInt();		// 技発動演出番号
			element.itemNumber			= fdis.readInt();		// アイテムNO
			// An emotion with item number 0 is released as soon as it is loaded.
			if(elements[i].itemNumber == 0)
				elements[i].release = true;
			element.emotion_no			= fdis.readInt();		// 仕様書下にある技番号
			if(StringTable.languageType != LanguageType.Japanese) {

				string langString;
				// Localization keys use emotion_no, not the array index, e.g. "Emotion5_1" for the
				// name and "Emotion5_2" for the description.
				if(StringTable.XlsDataDictionary.TryGetValue(("Emotion" + element.emotion_no) + "_1", out langString)) {
					// 技名
					element.emotion_name = langString;
				}

				if(StringTable.XlsDataDictionary.TryGetValue(("Emotion" + element.emotion_no) + "_2", out langString)) {
					// 技説明
					element.emotion_Description = langString;
				}
			}
			
		}

		return true;
	}

	/**
	 * 解放.
	 */
	public void dispose()
	{
		if(elements != null)
		{
			for(int i= 0;i < element_count;i++)
			{
				if(elements[i] != null)
				{
					elements[i] = null;
				}
			}

			elements		= null;
			element_count	= 0;
		}
	}
	
	/**
	 * 要素を探して返却.
	 */
	public EmotionElement find(int emotionNo, bool isOpsPlayer = false)
	{
		for(int i= 0;i < element_count;i++)
		{
			// An unreleased entry is found only in debug mode or when isOpsPlayer is true.
			if (elements [i].release == true || IsDebugEmotionMode == true || isOpsPlayer == true) {
				if (elements [i].emotion_no == emotionNo) {
					return elements [i];
				}
			}
		}
		return null;
	}

	// 未解放でも情報取得.
	public EmotionElement findTargetUnRelease(int emotionNo, bool isOpsPlayer = false)
	{
		for(int i= 0;i < element_count;i++)
		{
			if (elements [i].emotion_no == emotionNo) {
				return elements [i];
			}
		}
		return null;
	}

	/**
	 * 要素を探して返却.
	 */
	public EmotionElement findItem(int itemNumber)
	{
		for(int i= 0;i < element_count;i++)
		{
			// In debug mode the condition holds for the first element, so that element is returned
			// whatever itemNumber was asked for.
			if (elements [i].itemNumber == itemNumber || IsDebugEmotionMode == true ) {
				return elements [i];
			}
		}
		return null;
	}
	
	/**
	 * 要素を探して返却.
	 */
	public EmotionElement findShop(int emotionNo, bool bShopShow)
	{
		for(int i= 0;i < element_count;i++)
		{
			if (elements [i].release == true || bShopShow == true || IsDebugEmotionMode == true) {
				if (elements [i].emotion_no == emotionNo) {
					return elements [i];
				}
			}
		}
		return null;
	}

	public void IsReleaseCheck(int[] releaseId){
		int index = -1;
		// Array.Sort reorders the caller's array in place, and BinarySearch below needs it sorted.
		// E.g. {7, 3} becomes {3, 7}: emotion 3 is found and released, while emotion 5 is released
		// only if its itemNumber is 0.
		System.Array.Sort(releaseId);
		for(int i= 0;i < element_count;i++){
			index = System.Array.BinarySearch (releaseId, elements [i].emotion_no);
			elements [i].release = index >= 0 || elements [i].itemNumber == 0;
		}
	}

	public void SetReleaseData(bool[] releaseData) {
		// Flags are applied by position, not by emotion_no, so the array must follow the current
		// element order.
		for(int i= 0;i < releaseData.Length;i++){
			elements[i].release = releaseData[i];
		}
	}

	public bool[] GetReleaseData() {
		List < bool > data = new List<bool>();
		for(int i= 0;i < element_count;i++){
			data.Add(elements[i].release);
		}
		return data.ToArray();
	}

	public void SaveReleaseData(int playerNo){
		string path = Application.persistentDataPath + "/" + playerNo + resourceName;
		// An existing file is never overwritten; DeleteReleaseData must run before a newer state
		// can be saved.
		if(!System.IO.File.Exists(path)){
			CommonUtilBase.Seialize (path, GetReleaseData());
		}
	}
	public void LoadReleaseData(int playerNo){
		string path = Application.persistentDataPath + "/" + playerNo + resourceName;
		// Nothing changes when no file exists; otherwise the saved flags replace the current ones
		// by position.
		if (System.IO.File.Exists (path)) {
			bool[] releaseData = CommonUtilBase.Deserialize<bool[]>(path);
			SetReleaseData(releaseData);
		}
	}


	public void DeleteReleaseData(int playerNo){
		string path = Application.persistentDataPath + "/" + playerNo + resourceName;
		if (System.IO.File.Exists (path)) {
			System.IO.File.Delete (path);
		}
	}
}
