using System.Collections.Generic;

/// <summary>
/// Rows of build level and stat add rate. Find scans linearly and returns the first exact match, or
/// null.
/// </summary>
public class CrystalCaseSoulGemBuildLvStatusAddData {
	/// <summary>
	/// ItemList exposes this same list, so edits made by callers change what Find sees, and Clear
	/// empties it for them too.
	/// </summary>
	public List< CrystalCaseSoulGemBuildLvStatusAddElement > itemList = new List<CrystalCaseSoulGemBuildLvStatusAddElement>();
	public List<CrystalCaseSoulGemBuildLvStatusAddElement> ItemList { get { return itemList; } }

	public bool create( byte[] bytes )
	{
		// Null input returns false and leaves the previous rows in place.
		if ( bytes == null )
		{
			return false;
		}
		ByteArrayInputStream ist = new ByteArrayInputStream( bytes , bytes.Length );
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
		// Clears first, so reloading replaces the rows rather than appending to them.
		Clear();
		FileDataInputStream fdis = new FileDataInputStream( ist );
		short ver;
		fdis.readHeader( out ver );
		// A count of zero or less leaves the list empty and still returns true.
		int count = fdis.readInt();
		
		for ( int i = 0; i < count; i++ )
		{
			fdis.seekElementAt( i );
			CrystalCaseSoulGemBuildLvStatusAddElement element = new CrystalCaseSoulGemBuildLvStatusAddElement();
			// Read order must match the row layout: an int build level, then a float rate.
			element.buildLv = fdis.readInt();
			element.addRate = fdis.readFloat();
			
			itemList.Add( element );
		}
		return true;
	}
	
	public CrystalCaseSoulGemBuildLvStatusAddElement Find( int lv )
	{
		CrystalCaseSoulGemBuildLvStatusAddElement element = null;
		foreach ( CrystalCaseSoulGemBuildLvStatusAddElement e in itemList )
		{
			if ( e.buildLv == lv )
			{
				element = e;
				break;
			}
		}
		return element;
	}

	public void Clear()
	{
		itemList.Clear();
	}
}

public class CrystalCaseSoulGemBuildLvStatusAddElement {
	public int buildLv;
	public float addRate;
}


/// <summary>
/// Same pattern keyed by equipLevel; statusAddId is kept but Find ignores it.
/// </summary>
public class CrystalCaseSoulGemEqLvStatusAddData {
	public List< CrystalCaseSoulGemEqLvStatusAddElement > itemList = new List<CrystalCaseSoulGemEqLvStatusAddElement>();
	public List<CrystalCaseSoulGemEqLvStatusAddElement> ItemList { get { return itemList; } }
	
	public bool create( byte[] bytes )
	{
		if ( bytes == null )
		{
			return false;
		}
		ByteArrayInputStream ist = new ByteArrayInputStream( bytes , bytes.Length );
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
		Clear();
		FileDataInputStream fdis = new FileDataInputStream( ist );
		short ver;
		fdis.readHeader( out ver );
		int count = fdis.readInt();
		
		for ( int i = 0; i < count; i++ )
		{
			fdis.seekElementAt( i );
			CrystalCaseSoulGemEqLvStatusAddElement element = new CrystalCaseSoulGemEqLvStatusAddElement();
			element.statusAddId = fdis.readInt();
			element.equipLevel = fdis.readInt();
			element.addRate = fdis.readFloat();
			
			itemList.Add( element );
		}
		return true;
	}
	
	/// <summary>
	/// If several statusAddId values share one level, the first row in file order is returned.
	/// </summary>
	public CrystalCaseSoulGemEqLvStatusAddElement Find( int equipLv )
	{
		CrystalCaseSoulGemEqLvStatusAddElement element = null;
		foreach ( CrystalCaseSoulGemEqLvStatusAddElement e in itemList )
		{
			if ( e.equipLevel == equipLv )
			{
				element = e;
				break;
			}
		}
		return element;
	}
	
	public void Clear()
	{
		itemList.Clear();
	}
}

public class CrystalCaseSoulGemEqLvStatusAddElement {
	public int statusAddId;
	public int equipLevel;
	public float addRate;
}



/// <summary>
/// Same pattern keyed by itemLevel. Find likewise ignores statusAddId, so the first row in file
/// order at a level wins.
/// </summary>
public class CrystalCaseSoulGemStatusAddData {
	public List< CrystalCaseSoulGemStatusAddElement > itemList = new List<CrystalCaseSoulGemStatusAddElement>();
	public List<CrystalCaseSoulGemStatusAddElement> ItemList { get { return itemList; } }
	
	public bool create( byte[] bytes )
	{
		if ( bytes == null )
		{
			return false;
		}
		ByteArrayInputStream ist = new ByteArrayInputStream( bytes , bytes.Length );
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
		Clear();
		FileDataInputStream fdis = new FileDataInputStream( ist );
		short ver;
		fdis.readHeader( out ver );
		int count = fdis.readInt();
		
		for ( int i = 0; i < count; i++ )
		{
			fdis.seekElementAt( i );
			CrystalCaseSoulGemStatusAddElement element = new CrystalCaseSoulGemStatusAddElement();
			element.statusAddId = fdis.readInt();
			element.itemLevel = fdis.readInt();
			element.addRate = fdis.readFloat();
			
			itemList.Add( element );
		}
		return true;
	}
	
	public CrystalCaseSoulGemStatusAddElement Find( int lv )
	{
		CrystalCaseSoulGemStatusAddElement element = null;
		foreach ( CrystalCaseSoulGemStatusAddElement e in itemList )
		{
			if ( e.itemLevel == lv )
			{
				element = e;
				break;
			}
		}
		return element;
	}
	
	public void Clear()
	{
		itemList.Clear();
	}
}

public class CrystalCaseSoulGemStatusAddElement {
	public int statusAddId;
	public int itemLevel;
	public float addRate;
}


/// <summary>
/// Same pattern keyed by lv, with no id column: an int level, then a float rate.
/// </summary>
public class CrystalCaseStatusAddData {
	public List< CrystalCaseStatusAddElement > itemList = new List<CrystalCaseStatusAddElement>();
	public List<CrystalCaseStatusAddElement> ItemList { get { return itemList; } }
	
	public bool create( byte[] bytes )
	{
		if ( bytes == null )
		{
			return false;
		}
		ByteArrayInputStream ist = new ByteArrayInputStream( bytes , bytes.Length );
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
		Clear();
		FileDataInputStream fdis = new FileDataInputStream( ist );
		short ver;
		fdis.readHeader( out ver );
		int count = fdis.readInt();
		
		for ( int i = 0; i < count; i++ )
		{
			fdis.seekElementAt( i );
			CrystalCaseStatusAddElement element = new CrystalCaseStatusAddElement();
			element.lv = fdis.readInt();
			element.addRate = fdis.readFloat();
			
			itemList.Add( element );
		}
		return true;
	}
	
	/// <summary>
	/// Exact level match only; a level between two rows gives null, not the nearer row.
	/// </summary>
	public CrystalCaseStatusAddElement Find( int lv )
	{
		CrystalCaseStatusAddElement element = null;
		foreach ( CrystalCaseStatusAddElement e in itemList )
		{
			if ( e.lv == lv )
			{
				element = e;
				break;
			}
		}
		return element;
	}
	
	public void Clear()
	{
		itemList.Clear();
	}
}

public class CrystalCaseStatusAddElement {
	public int lv;
	public float addRate;
}
