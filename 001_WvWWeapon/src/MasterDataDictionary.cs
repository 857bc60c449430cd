/*
 * Base class for lazily parsed master-data tables that are stored as a key-to-value map and work
 * like MasterData. Bytes set through bytes are turned into the map on the next read of elements,
 * by the subclass's Create overload.
 */
using UnityEngine;
using System.IO;

public abstract class MasterDataDictionary<T1, T2>
{
    private CompactDictionary<T1, T2> m_elements = null;
    private byte[] m_bytes = null;	

    protected CompactDictionary<T1, T2> elements {
        get {
            if(this.m_elements == null || this.m_bytes != null)
            {
                Create();
            }
            return this.m_elements;
        }
        set
        {
            this.m_elements = value;
        }
    }

    public byte[] bytes {
        set {
            this.m_bytes = value;
        }
    }

	protected void Create() 
	{
		if (this.m_bytes == null) {
			return;
		}
		ByteArrayInputStream bais = new ByteArrayInputStream (this.m_bytes, this.m_bytes.Length);
		
		// Dropped before parsing, so a read of elements from inside the subclass Create returns
		// without parsing again.
		this.m_bytes = null;
		
		if (bais == null) {
			return;
		}
		
		FileDataInputStream dis = new FileDataInputStream (bais);
		
		bais = null;
		
		short version;
		
		dis.readHeader (out version);
		
		int element_count = dis.readInt ();

		this.Create (dis, version, element_count);

        dis = null;
	}
	
	protected abstract void Create(FileDataInputStream dis, short version, int element_count);

    public virtual void Dispose()
    {
        if (this.m_elements != null)
        {
            GenericDictionaryExtention.Clear(this.m_elements);
        }
        this.m_elements = null;
		this.m_bytes = null; 
    }
    
    /// <summary>
    /// Looks the key up in the lazily built map through GenericDictionaryExtention.TryGetValue;
    /// result starts at default(T2).
    /// </summary>
    protected T2 FindInternal(T1 key) {
        T2 result = default(T2);
		GenericDictionaryExtention.TryGetValue (this.elements, key, out result);
		return result;
    }
}
