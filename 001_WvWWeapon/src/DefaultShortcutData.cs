using UnityEngine;

public class DefaultShortcutData {
	public int element_count;
	public DefaultShortcutElement[] elements;
	
	public DefaultShortcutData()
	{
		element_count = 0;
		elements = null;
	}
	
	public bool create( byte[] bytes , int size ) 
	{
		ByteArrayInputStream ist = new ByteArrayInputStream( bytes , size );
		if ( ist == null )
		{
			return false;
		}
		bool ret = create( ist );
		ist = null;
		return ret;
	}

	public bool create( InputStream ist )
	{
		// Drops the previous rows so a reload replaces them.
		dispose();
		FileDataInputStream fdis = new FileDataInputStream( ist );
		short ver;
		fdis.readHeader( out ver );		
		element_count = fdis.readInt();

		if ( element_count > 0 )
		{
			elements = new DefaultShortcutElement[ element_count ];
		}
		
		for ( int i = 0; i < element_count; i++ )
		{
			fdis.seekElementAt( i );

			elements[i] = new DefaultShortcutElement();
			// Row layout is a byte index, a byte kind and an int id, then, from data version 1, an
			// int emoId.
			elements[i].index = fdis.readByte();
			elements[i].kind = fdis.readByte();
			elements[i].id = fdis.readInt();
			// Version 0 rows have no emoId, so the field keeps its initial value.
			if (ver >= 1) {
				elements[i].emoId = fdis.readInt();
			}
		}

		return true;
	}

	public void dispose()
	{
		if ( elements != null )
		{
			for ( int i = 0 ; i < element_count ; i++ )
			{
				elements[i].index = 0;
				elements[i].kind = 0;
				elements[i].id = 0;
			}
			elements = null;
			element_count = 0;
		}
	}
}
