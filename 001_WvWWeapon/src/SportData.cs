/*
 * Loads sport tournament rows from a headered binary stream into a plain array. The byte[] create
 * wraps the bytes and calls the stream create, which clears old rows with dispose, reads the
 * version and count, then seeks to each element and reads its fields. Dates are parsed from
 * yyyyMMdd text, and for languages other than Japanese the names are replaced from the string
 * table. Find matches by tournament number, and FindInSession filters by type and the requested
 * periods using SportElement's checks.
 */
using System;
using System.Collections.Generic;

public class SportData
{
	public SportElement[] elements;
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
		
		// With a count of zero or less, elements stays null after dispose. Find and FindInSession
		// then search an empty array.
		if(this.element_count > 0){
			this.elements = new SportElement[ this.element_count ];
		}
		
		for(int i = 0; i < this.element_count; i++)
        {
			_is.seekElementAt(i);
			SportElement element = this.elements[i] = new SportElement();
			
	        element.tournament_no = _is.readInt();
			element.tournament_type = _is.readByte();
			element.tournament_name = _is.readUtf8Len1();		
			element.reward_acceptance_period = _is.readByte();
			element.entry_period = _is.readByte();		
	        // ParseExact needs exactly eight digits in year-month-day order and gives midnight of
	        // that day. Any other shape throws FormatException out of create.
	        element.preliminary_start_date = System.DateTime.ParseExact(_is.readUtf8Len1(), "yyyyMMdd", null);
	        element.preliminary_held_days = _is.readShortAsInt();
	        element.finals_start_date = System.DateTime.ParseExact(_is.readUtf8Len1(), "yyyyMMdd", null);
			element.finals_held_days = _is.readShortAsInt();
			element.process_no = _is.readInt();
			// tournament_process starts null. preliminary_start_time and SportElement's round
			// methods dereference it, so it must be set before they are used.
			element.tournament_process = null;

			// Data below version 2 leaves entry_cancel_period at 0, which makes
			// IsEntryCancelPeriod's window empty.
			if(ver >= 2){
				element.entry_cancel_period	= _is.readInt();
			}
			if(StringTable.languageType != LanguageType.Japanese){
				string lang;
				// The zero-padded key is tried first. Tournament 42 tries "Sport000000042_1", then
				// "Sport42_1".
				if(StringTable.XlsDataDictionary.TryGetValue("" + typeof(SportData).Name.Replace("Data", "") + string.Format("{0:000000000}", element.tournament_no) + "_" + "1", out lang)
					|| StringTable.XlsDataDictionary.TryGetValue("" + typeof(SportData).Name.Replace("Data", "") + element.tournament_no + "_" + "1", out lang)){
					element.tournament_name = lang;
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

    public SportElement Find(int id)
    {
        // The scan is linear, so the first row with a matching number wins.
        foreach (var data in this.elements ?? new SportElement[0])
        {
            if (data.tournament_no == id)
            {
                return data;
            }
        }

        return null;
    }

    public SportElement[] FindInSession(System.DateTime now_time,byte tournament_type, bool is_entry, bool is_preliminary, bool is_finlas, bool is_reward_acceptance)
    {
        List<SportElement> list = new List<SportElement>();

        foreach (var data in this.elements ?? new SportElement[0])
        {
            if (data.tournament_type != tournament_type)
            {
                continue;
            }

            // The else-if chain adds each tournament at most once, even when several requested
            // periods match.
            if (is_entry && data.IsEntryPeriod(now_time))
            {
                list.Add(data);
            }
            else if (is_preliminary && data.IsPreliminaryPeriod(now_time))
            {
                list.Add(data);
            }
            else if (is_finlas && data.IsFinlasPeriod(now_time))
            {
                list.Add(data);
            }
            else if (is_reward_acceptance && data.IsRewardAcceptancePeriod(now_time))
            {
                list.Add(data);
            }
        }

        return list.ToArray();
    }
}
