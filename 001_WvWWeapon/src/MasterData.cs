/*
 * Base class for master-data tables that parse lazily. Raw bytes are set through bytes. The first
 * read of elements then reads a header version and a record count and passes the stream to the
 * subclass's Create overload. Setting bytes again makes the next read parse anew. Find, the
 * Action-based Find and FindList give subclasses linear searches over the parsed array.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public abstract class MasterData<T>
{
    private T[] m_elements = null;
    private byte[] m_bytes = null;	

    protected T[] elements {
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
		
		// Cleared before parsing, so a subclass that reads or assigns elements inside its own
		// Create doesn't start a second parse.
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
        this.m_elements = null;
		this.m_bytes = null; 
    }

	protected T Find(System.Predicate<T> match) {
		T[] array = this.elements;
		if(array != null){
			for(int i = 0; i < array.Length; i++){
				if(match(array[i])){
					return array[i];	
				}
			}
		}
		// No match, or no data, gives default(T), which is null for the element classes here.
		return default(T);
	}

	protected void Find(System.Action<T> dst, System.Predicate<T> match) {
		T[] array = this.elements;
		if(array != null){
			for(int i = 0; i < array.Length; i++){
				if(match(array[i])){
					dst(array[i]);
					break;
				}
			}
		}
	}
    
    /// <summary>
    /// Unlike Find, dst is always called, with an empty list when nothing matches or no data is
    /// loaded.
    /// </summary>
    protected void FindList(System.Action<List<T>> dst, System.Predicate<T> match) {
        T[] array = this.elements;
		List<T> list = new List<T>();
        for (int i = 0; array != null && i < array.Length; i++)
        {
            if (match(array[i]))
            {
				list.Add(array[i]);
            }
        }
        dst(list);
    }

    protected delegate void ReadExec(T element, FileDataInputStream dis);

    /// <summary>
    /// By default this returns a delegate that reads nothing.
    /// </summary>
    protected virtual ReadExec GetVersionReadExec(short version)
    {
        return (T element, FileDataInputStream dis) =>
        {
        };
    }
}
