/*
 * Groups default skill ids by job byte, in file order, from records made of one job byte and one
 * int id.
 */
using System.Collections.Generic;


public class JobDefaultSkillData : MasterDataDictionary<byte, List<int>>
{
	protected override void Create (FileDataInputStream dis, short version, int element_count)
	{
		CompactDictionary<byte, List<int>> elements = new CompactDictionary<byte, List<int>>();

		List<int> val = null;
		for (int i = 0; i < element_count; ++i)
		{
			dis.seekElementAt (i);

			byte key = dis.readByte ();
			if (!elements.TryGetValue (key, out val))
            {
                val = new List<int>();
                elements[key] = val;
			}
			val.Add (dis.readInt());
		}

		this.elements = elements;
	}

    /// <summary>
    /// Returns a new array of the job's skill ids, or null when no table is loaded or the job is
    /// absent.
    /// </summary>
    public int[] Find(byte jobId)
    {
        if(this.elements != null){
			List<int> list = null;
            if (this.elements.TryGetValue(jobId, out list))
            {
                return list.ToArray();
            }
		}
		return null;
	}
}
