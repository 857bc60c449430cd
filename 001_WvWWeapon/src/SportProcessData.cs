/*
 * Loads tournament process rows from a headered binary stream into an array, following the same
 * path as SportData. The byte[] overload wraps the bytes, and the stream overload disposes old
 * rows, reads the version and count, then seeks to each element. Each row holds map numbers,
 * limits, battle timing and eight preliminary round offsets parsed from text. Description and note
 * strings are read only in newer versions, then replaced by localized text for languages other
 * than Japanese. Find returns the row with a matching process number or null.
 */
using System;

public class SportProcessData
{
	public SportProcessElement[] elements;
	private int element_count;

	public bool create(byte[] bytes, int size){
		ByteArrayInputStream _is = new ByteArrayInputStream(bytes, size);
		if(_is == null){
			return false;
		}
		
		bool _ret = this.create(_is);
		
		_is = null;
		
		return _ret;
	}

	public bool create(InputStream ist)
    {
		this.dispose();
		
		FileDataInputStream	_is = new FileDataInputStream(ist);
		
		short ver = 0;
		
		_is.readHeader(out ver);
		
		this.element_count = _is.readInt();
		
		if(this.element_count > 0){
			this.elements = new SportProcessElement[ this.element_count ];
		}
		
		for(int i = 0; i < this.element_count; i++)
        {
			_is.seekElementAt(i);
			SportProcessElement element = this.elements[i] = new SportProcessElement();
			
	        element.tournament_process_no = _is.readInt();
			element.tournament_type = _is.readByte();
			element.recipt_map = _is.readInt();
			element.edit_map = _is.readInt();
			element.preliminary_waiting_map = _is.readInt();
            element.inspe_map = _is.readInt();
			element.team_max_limit = _is.readInt();
			element.period_limit = _is.readInt();
			// The period_limit column is followed by the battle_map column.
			element.battle_map = _is.readInt();
			// battle_time is in minutes. SportElement adds it as minutes to each round start.
			element.battle_time = _is.readInt();
			element.battle_team_count = _is.readShortAsInt();
			element.team_member_max = _is.readShortAsInt();
			
			//予選各ラウンド開始タイム
			element.preliminary_tournament_rounds = new TimeSpan[8];
			for(int time_index=0; time_index<element.preliminary_tournament_rounds.Length; time_index++){
				String time_st = _is.readUtf8Len1();
				// The text is split on commas and colons into days, hours and minutes. "1,09:30"
				// becomes 1 day 9 hours 30 minutes. Extra parts are ignored, and fewer than three
				// throw.
				String[] times = time_st.Split(new char[]{',',':'});
				element.preliminary_tournament_rounds[time_index] = new TimeSpan( int.Parse(times[0]) , int.Parse(times[1]), int.Parse(times[2]), 0);
			}
			// Version 1 adds the three period descriptions, version 2 the two entry notes, and
			// version 3 the reserve member count. Older data leaves them null or 0.
			if(ver>=1){
				element.pre_entry_description = _is.readUtf8Len2();
				element.preliminary_description = _is.readUtf8Len2();
				element.finals_description = _is.readUtf8Len2();
			}
			if(ver >= 2){
				element.not_individual_entry_notes = _is.readUtf8Len2();
				element.not_team_entry_notes = _is.readUtf8Len2();
			}
			if(ver >= 3){
				element.sub_member_max = _is.readShortAsInt();
			}
			if(StringTable.languageType != LanguageType.Japanese){
				string lang;
				// Suffixes _1 to _5 map in turn to the pre-entry, preliminary and finals
				// descriptions, then the two entry notes. Each lookup tries the nine-digit padded
				// number first, so process 5 tries "SportProcess000000005_1" before
				// "SportProcess5_1".
				if(StringTable.XlsDataDictionary.TryGetValue("" + typeof(SportProcessData).Name.Replace("Data", "") + string.Format("{0:000000000}", element.tournament_process_no) + "_" + "1", out lang)
					|| StringTable.XlsDataDictionary.TryGetValue("" + typeof(SportProcessData).Name.Replace("Data", "") + element.tournament_process_no + "_" + "1", out lang)){
					element.pre_entry_description = lang;
				}
				if(StringTable.XlsDataDictionary.TryGetValue("" + typeof(SportProcessData).Name.Replace("Data", "") + string.Format("{0:000000000}", element.tournament_process_no) + "_" + "2", out lang)
					|| StringTable.XlsDataDictionary.TryGetValue("" + typeof(SportProcessData).Name.Replace("Data", "") + element.tournament_process_no + "_" + "2", out lang)){
					element.preliminary_description = lang;
				}
				if(StringTable.XlsDataDictionary.TryGetValue("" + typeof(SportProcessData).Name.Replace("Data", "") + string.Format("{0:000000000}", element.tournament_process_no) + "_" + "3", out lang)
					|| StringTable.XlsDataDictionary.TryGetValue("" + typeof(SportProcessData).Name.Replace("Data", "") + element.tournament_process_no + "_" + "3", out lang)){
					element.finals_description = lang;
				}
				if(StringTable.XlsDataDictionary.TryGetValue("" + typeof(SportProcessData).Name.Replace("Data", "") + string.Format("{0:000000000}", element.tournament_process_no) + "_" + "4", out lang)
					|| StringTable.XlsDataDictionary.TryGetValue("" + typeof(SportProcessData).Name.Replace("Data", "") + element.tournament_process_no + "_" + "4", out lang)){
					element.not_individual_entry_notes = lang;
				}
				if(StringTable.XlsDataDictionary.TryGetValue("" + typeof(SportProcessData).Name.Replace("Data", "") + string.Format("{0:000000000}", element.tournament_process_no) + "_" + "5", out lang)
					|| StringTable.XlsDataDictionary.TryGetValue("" + typeof(SportProcessData).Name.Replace("Data", "") + element.tournament_process_no + "_" + "5", out lang)){
					element.not_team_entry_notes = lang;
				}
			}

        }

		return true;
	}

	public void dispose()
    {
		if(this.elements != null)
        {
			for(int i = 0; i < this.element_count; i++)
            {
				if(this.elements[i] != null)
                {
					this.elements[i] = null;
				}
			}
			this.elements = null;
			this.element_count = 0;
		}
	}

    public SportProcessElement Find(int id)
    {
        // The scan is linear, so when numbers repeat, the first matching row is returned.
        foreach (var data in this.elements)
        {
            if (data.tournament_process_no == id)
            {
                return data;
            }
        }

        return null;
    }
}
