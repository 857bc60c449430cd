/*
 * Parses the login bonus table into per-day reward records, answers lookups by day, and remembers
 * the record with the highest day as the final one. create reads a header and a record count, then
 * each record's day and point. Item, shop coin and gacha ticket rewards are read from table
 * version 1, and a second set of rewards from version 2. The stream overload of create calls
 * dispose first, so each parse starts from an empty object.
 */
using UnityEngine;



public class LoginBonussData 
{
	public int element_count = 0;
	public LoginBonussElement[] elements = null;

    private LoginBonussElement finalDayData;

	public LoginBonussData()
	{
		element_count = 0;
		elements = null;
        finalDayData = null;
	}

    public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream bais = new ByteArrayInputStream (bytes, size);
		if( bais == null ) return false;
		
		bool res = this.create(bais);
		
		bais = null;
		return res;
	}
	
	public bool create(InputStream ist)
	{
		dispose();

		FileDataInputStream dis = new FileDataInputStream (ist);
		
		short version;
		
		dis.readHeader (out version);
		
		this.element_count = dis.readInt ();
		
		// With a zero or negative count, elements stays null and the loop below doesn't run.
		if( this.element_count > 0 ){
			this.elements = new LoginBonussElement[this.element_count];
		}
		
		for (int i=0; i<this.element_count; ++i) 
		{
			dis.seekElementAt(i);

            LoginBonussElement loginBonussElement = this.elements[i] = new LoginBonussElement();
			loginBonussElement.day 	= dis.readShort();
			loginBonussElement.point 	= dis.readInt();

			if (version >= 1) {
				loginBonussElement.item_no = dis.readInt ();
				loginBonussElement.item_num = dis.readInt ();
				loginBonussElement.gain_shop_coin	= dis.readInt ();
                loginBonussElement.gain_gacha_ticket = dis.readInt();
			}
            if (version >= 2)
            {
                loginBonussElement.item_no_2nd = dis.readInt();
                loginBonussElement.item_num_2nd = dis.readInt();
                loginBonussElement.gain_shop_coin_2nd = dis.readInt();
                loginBonussElement.gain_gacha_ticket_2nd = dis.readInt();
            }

            // Keeps the record with the greatest day; on equal days the earlier record stays, so
            // for days 1, 7, 7 the first day-7 record is kept.
            if (this.finalDayData == null || (this.finalDayData != null && this.finalDayData.day < loginBonussElement.day))
            {
                this.finalDayData = loginBonussElement;
            }
		}

		return true;
	}
	
	public void dispose()
	{
		// There is nothing to reset when elements is null, because finalDayData is then already
		// null: it is only set inside the record loop.
		if( this.elements != null ){
			for( int i=0; i<this.element_count; ++i ){
				if( this.elements[i] != null ){
					this.elements[i] = null;
				}
			}
			this.elements		= null;
			this.element_count	= 0;
            finalDayData = null;
		}
	}
	
	/// <summary>
	/// Searches linearly for the first record with this day. Because day is cast to short, 65537
	/// looks up day 1. Returns null when no record has the day.
	/// </summary>
	public LoginBonussElement find( int day )
	{
		for( int i=0; i<this.element_count; ++i )
		{
			if( this.elements[i].day == (short)day )
			{
				return this.elements[i];
			}
		}

        return null;		
	}

    public LoginBonussElement getFinalDay()
    {
        return finalDayData;
    }
}

public class LoginBonussElement
{
    /// <summary>登録日からの経過日数。</summary>
	public short day;

    /// <summary>その日にもらえる allcoin。</summary>
	public int point;

    /// <summary>報酬：アイテムID。</summary>
    public int item_no;

    /// <summary>報酬：アイテム数。</summary>
    public int item_num;

    /// <summary>報酬：ショップコイン。</summary>
    public int gain_shop_coin;

    /// <summary>報酬：ガチャiチケット。</summary>
    public int gain_gacha_ticket;

    /// <summary>2周目の報酬：アイテムID。</summary>
    public int item_no_2nd;

    /// <summary>2周目の報酬：アイテム数。</summary>
    public int item_num_2nd;

    /// <summary>2周目の報酬：ショップコイン。</summary>
    public int gain_shop_coin_2nd;

    /// <summary>2周目の報酬：ガチャiチケット。</summary>
    public int gain_gacha_ticket_2nd;

    public LoginBonussElement()
    {
    }

    /// <summary>
    /// Fills in the first-cycle rewards, then overwrites all four with the second-cycle values when
    /// is2ndCycle is set. Records from tables older than version 2 give zeros for the second cycle.
    /// </summary>
    public void GetBonusDetailInfo(bool is2ndCycle, out int dst_item_no, out int dst_item_num, out int dst_gain_shop_coin, out int dst_gain_gacha_ticket)
    {
        dst_item_no = item_no;
        dst_item_num = item_num;
        dst_gain_shop_coin = gain_shop_coin;
        dst_gain_gacha_ticket = gain_gacha_ticket;

        if (is2ndCycle)
        {
            dst_item_no = item_no_2nd;
            dst_item_num = item_num_2nd;
            dst_gain_shop_coin = gain_shop_coin_2nd;
            dst_gain_gacha_ticket = gain_gacha_ticket_2nd;
        }
    }
}
