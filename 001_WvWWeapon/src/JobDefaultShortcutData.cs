/*
 * Builds, for each job id byte, the ordered list of default shortcut entries from a master-data
 * table, and hands out copies of that list on request. Records that share a job byte are appended
 * to one list in file order.
 */
using System.Collections.Generic;


public class JobDefaultShortcutData : MasterDataDictionary<byte, List<JobDefaultShortcutElement>>
{
	protected override void Create (FileDataInputStream dis, short version, int element_count)
	{
		CompactDictionary<byte, List<JobDefaultShortcutElement>> elements = new CompactDictionary<byte, List<JobDefaultShortcutElement>>();

		List<JobDefaultShortcutElement> val = null;
		for (int i = 0; i < element_count; ++i)
		{
			dis.seekElementAt (i);

			// Each record is a job byte, an index byte, a kind byte and then an int id; the first
			// record seen for a job creates its list.
			byte key = dis.readByte ();
			if (!elements.TryGetValue (key, out val)){
                val = new List<JobDefaultShortcutElement>();
                elements[key] = val;
			}
            byte index = dis.readByte();
            byte kind = dis.readByte();
			int id = dis.readInt();
			val.Add (new JobDefaultShortcutElement (index, kind, id));
		}

		this.elements = elements;
	}

	/// <summary>
	/// Returns a fresh array, so callers can't alter the stored list; null when no table is loaded
	/// or the job has no entries.
	/// </summary>
	public JobDefaultShortcutElement[] Find(byte jobId){
		if(this.elements != null){
			List<JobDefaultShortcutElement> list = null;
            if (this.elements.TryGetValue(jobId, out list))
            {
                return list.ToArray();
            }
		}
		return null;
	}
}


public class JobDefaultShortcutElement : IShortcutElement
{
	private JobDefaultShortcutElement(){
	}

	public JobDefaultShortcutElement(byte index, byte kind, int id){
		this.index = index;
		this.kind = kind;
		this.id = id;
	}

    public byte index { get; private set; }
    public byte kind { get; private set; }
    public int id { get; private set; }
}
