/*
 * Caches war-field occupation data from two server calls run in sequence and joins it per area.
 * UpdateInfo must finish as a coroutine before any lookup. It replaces the area list, sorts it by
 * field number, and rebuilds the field and object dictionaries. GetWvWField joins the area at a
 * list position with its field info and its obelisk state. GetBattleWvWField and FieldNoToIndex
 * query the same caches.
 */
using System.Collections;
using System.Collections.Generic;
using System;



public class WvWOccupationControler
{
    /// <summary>
    /// Any part stays null when no matching data was cached.
    /// </summary>
    public class WvWField
    {
        public WvWFieldInfo? FieldInfo {get; set;}
        public WvWAreaInfo? AreaInfo {get;set;}
        public WvWFieldOBj? ObjInfo {get;set;}
    }
    /// <summary>
    /// After UpdateInfo this list is sorted ascending by field_no, so list positions match
    /// FieldNoToIndex.
    /// </summary>
    private List<WvWAreaInfo> m_AreaInfos = new List<WvWAreaInfo>();
    private CompactDictionary<int, WvWFieldInfo> m_FieldInfos = new CompactDictionary<int, WvWFieldInfo>();
    private CompactDictionary<int, WvWFieldOBj> m_ObjInfos = new CompactDictionary<int, WvWFieldOBj>();

    public List<WvWAreaInfo> AreaInfos
    {
        get{ return m_AreaInfos;}
    }

    public int AreaInfoCount
    {
        get{ return m_AreaInfos.Count;}
    }

    public WvWOccupationControler()
    {}

    public IEnumerator UpdateInfo()
    {
        yield return CommonApi.WvWGetAreaInfo((dst)=>{
            m_AreaInfos.Clear();
            // The list is cleared first, so a null result leaves it empty rather than stale.
            if(dst == null) return;
            foreach(var info in dst)
            {
                m_AreaInfos.Add(info);
            }
            m_AreaInfos.Sort((info1,info2)=>
            {
                // Subtraction comparator: field numbers 3 and 5 give -2, so field 3 sorts first.
                return info1.field_no - info2.field_no;
            });
        });

        yield return CommonApi.WvWGetFieldInfo((fieldInfo, objInfo)=>{
            m_FieldInfos.Clear();
            if(fieldInfo != null)
            {
                for(int i = 0; i < fieldInfo.Length; i++)
                {
                    var info = fieldInfo[i];
                    // Keyed by field_no so GetWvWField can join it to an area.
                    m_FieldInfos.Add(info.field_no, info);
                }
            }
            m_ObjInfos.Clear();
            if(objInfo != null)
            {
                for(int i = 0; i < objInfo.Length; i++)
                {
                    var info = objInfo[i];
                    m_ObjInfos.Add(info.id, info);
                }
            }
        });
    }

    public WvWField GetWvWField(int index)
    {

        // An out-of-range index returns null instead of throwing.
        if(index >= 0 && index < m_AreaInfos.Count)
        {
            var field = new WvWField();
            field.AreaInfo = m_AreaInfos[index];
            if(m_FieldInfos.ContainsKey(field.AreaInfo.Value.field_no))
            {
                field.FieldInfo = m_FieldInfos[field.AreaInfo.Value.field_no];
            }
            // The obelisk for the area's field supplies the id that keys m_ObjInfos.
            WvWObjectElement obj = GlobalResources.GLOBAL_RESOURCES.wvwObjectData.FindObeliskByFieldID(field.AreaInfo.Value.field_no);
            if(obj != null && m_ObjInfos.ContainsKey(obj.id))
            {
                field.ObjInfo = m_ObjInfos[obj.id];
            }
            return field;
        }
        return null;

    }

    /// <summary>
    /// Adds a field number once the running sum of force_pc_num reaches pcNum. For example, {2,3}
    /// with pcNum 4 gives 2 and then 5, so the field is added; a total below pcNum skips the field.
    /// </summary>
    public List<int> GetBattleWvWField(int pcNum)
    {
        List<int> list = new List<int>();
        foreach(var val in m_FieldInfos.GetEnumerable())
        {
            int count = 0;
            WvWFieldInfo info = val.Value;
            int[] force_pc_num = info.force_pc_num;
            for(int i = 0; i < force_pc_num.Length; i++)
            {
                int num = force_pc_num[i];
                count += num;
                if(count >= pcNum)
                {
                    list.Add(info.field_no);
                    break;
                }
            }
        }

        return list;
    }

    public int FieldNoToIndex(int fieldNo)
    {
        // Returns -1 when no cached area has that field number.
        return m_AreaInfos.FindIndex(info => info.field_no == fieldNo);
    }

}
