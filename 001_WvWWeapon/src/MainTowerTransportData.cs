/*
 * Parses transport destination records and names each one after its field through FieldData.
 * create reads a header and a count, then for each record the transport id, map id and price.
 * After those come the columns added in later table versions, in a fixed order: unlock quest ids
 * (1), shop number (2), cost_dp (3), four skipped strings (4) and needInspection (5). FindAll
 * filters the parsed array by shop number or by any predicate.
 */
using UnityEngine;

public class MainTowerTransportData
{
	public int element_count = 0;
	public MainTowerTransportElement[] elements = null;
	
	public MainTowerTransportData()
	{
		element_count = 0;
		elements = null;
	}
    public bool create(byte[] bytes, int size, FieldData fieldData)
	{
		ByteArrayInputStream bais = new ByteArrayInputStream (bytes, size);
		if( bais == null ) return false;
		
		bool res = this.create(bais,fieldData);
		
		bais = null;
		return res;
	}
	
    public bool create(InputStream ist, FieldData fieldData)
	{
		dispose();
		
		FileDataInputStream dis = new FileDataInputStream (ist);
		
		short version;
		
		dis.readHeader (out version);
		
		this.element_count = dis.readInt ();
		
		if( this.element_count > 0 ){
			this.elements = new MainTowerTransportElement[this.element_count];
		}
		
		// Each version check reads its columns only when the table is at least that version; a
		// version-3 table fills shop_no and cost_dp, while needInspection stays 0.
		for (int i=0; i<this.element_count; ++i) 
		{
			dis.seekElementAt(i);

			MainTowerTransportElement transportElement = this.elements[i] = new MainTowerTransportElement();
			transportElement.transportId  		= dis.readInt();
			transportElement.mapId 			= dis.readInt();	
            transportElement.price = dis.readInt();

            // A map id with no matching field leaves name as the constructor's string.Empty.
            FieldElement field = fieldData.find(transportElement.mapId);
            if (field != null)
            {
                transportElement.name = field.field_jname;
            }

			if (version >= 1) {
				transportElement.unlock_quest_id1 = dis.readInt ();
				transportElement.unlock_quest_id2 = dis.readInt ();
			}

			if (version >= 2) {
				transportElement.shop_no = dis.readInt ();
			}

			if(version >= 3){
				transportElement.cost_dp		= dis.readShort ();
			}

            // These four strings are read past and not kept, so the needInspection int that
            // follows in version 5 starts at the right offset.
            if (version >= 4)
			{
				dis.skipUtf8Len1();
	            dis.skipUtf8Len1();
	            dis.skipUtf8Len1();
	            dis.skipUtf8Len1();
            }

			if(version >= 5){
				transportElement.needInspection = dis.readInt ();
			}


        }
		return true;
	}
	
	public void dispose()
	{
		if( this.elements != null ){
			for( int i=0; i<this.element_count; ++i ){
				if( this.elements[i] != null ){
					this.elements[i] = null;
				}
			}
			this.elements		= null;
			this.element_count	= 0;
		}
	}

	/// <summary>
	/// Needs at least one parsed record: with a zero count, elements is null, and Array.FindAll
	/// rejects a null array with ArgumentNullException.
	/// </summary>
	public MainTowerTransportElement[] FindAll(int shop_no)
	{
		return System.Array.FindAll (this.elements, (MainTowerTransportElement element) => {
			return element.shop_no == shop_no;
		});
	}

    public MainTowerTransportElement[] FindAll(System.Predicate<MainTowerTransportElement> match)
    {
        return System.Array.FindAll(this.elements, match);
    }
}


public class MainTowerTransportElement
{
	public int transportId;
	public int mapId;
	public string name;
    public int price;
	public short cost_dp;
	public int unlock_quest_id1;
	public int unlock_quest_id2;
	public int shop_no;
	public int needInspection;

	public MainTowerTransportElement()
	{
		this.transportId = 0;
		this.mapId = 0;
		this.name = string.Empty;
        this.price = 0;
		this.cost_dp = 0;
		this.unlock_quest_id1 = 0;
		this.unlock_quest_id2 = 0;
		this.shop_no = 0;
		this.needInspection = 0;
	}
}
