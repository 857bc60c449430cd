/*
 * Loads PvP presets from a binary stream into presetList, which ItemList also exposes. Each load
 * clears the list, reads a header and a count, then for each index reads an id, a name, a job id
 * and a comma-separated skill list.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// プリセットPvPデータ
/// </summary>
public class PresetPvPData 
{
	public List<PresetPvPElement> presetList = new List<PresetPvPElement>();

	public List<PresetPvPElement> ItemList {
		get {
			return presetList;
		}
	}
	
	public bool create(byte[] bytes, int size) {
		ByteArrayInputStream bis = new ByteArrayInputStream(bytes, size);
		if( bis == null ) return false;
		
		bool result = this.create(bis);
		bis = null;
		
		return result;
	}
	
	public bool create(InputStream ist) {
		Clear ();
		
		var bis = new FileDataInputStream(ist);
		
		short version;
		bis.readHeader(out version);
		
		int i = 0;
		int count = bis.readInt();
		for(i = 0; i < count; ++i) 
		{
			bis.seekElementAt(i);
			
			var ele = new PresetPvPElement();
			
			ele.id = bis.readInt();
			ele.preset_name = bis.readUtf8Len1();
			ele.job_id = bis.readInt();

			// Pieces that do not parse as integers are dropped: "101,,abc,205" gives skills [101,
			// 205].
			string[] skillStrings = bis.readUtf8Len1().Split( ',' );
			ele.skills = new List<int>();
			foreach(string skillString in skillStrings) {
				int skillID = 0;
				if(int.TryParse(skillString, out skillID)) {
					ele.skills.Add(skillID);
				}
			}

			string str;
            // Outside Japanese, a name found under "FeaturePreset" + id + "_1", e.g.
            // "FeaturePreset7_1" for id 7, replaces the one read from the data.
            if (StringTable.languageType != LanguageType.Japanese && StringTable.XlsDataDictionary.TryGetValue("FeaturePreset" + ele.id + "_1", out str))
            {
                ele.preset_name = str;
            }

			presetList.Add(ele);
		}
		
		return true;
	}

	public void Clear () {
		presetList.Clear ();
	}
}

/// <summary>
/// プリセットPvPデータ
/// </summary>
public class PresetPvPElement 
{
	public int			id;                 // プリセットID
	public string		preset_name;        // 名称
	public int			job_id;             // 職業ID
	public List<int>	skills;				        // PVで開放するスキル
};
