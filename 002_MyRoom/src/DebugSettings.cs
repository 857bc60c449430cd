/*
 * Holds an inspector-set array of test occupation records and applies one record's sex and part
 * names to an AvatarDisplay, turning each name into a part id through
 * AvatarDisplay.PartIdFromName. Awake marks the GameObject DontDestroyOnLoad, so the component
 * survives scene loads.
 */
using System;
using UnityEngine;

public class DebugSettings : MonoBehaviour
{
    [Serializable]
    public class ProtoTestOccupationData
    {
        public int      row;
        public int      column;
        public int      sex;
        public string   name;
        public string   faceName;
        public string   hairName;
        public string   topName;
        public string   bottomName;
        public string   weaponName;
        public int      attackId;
        public int      skillIdA;
        public int      skillIdB;
        public int      slillIdC;
    }

    public ProtoTestOccupationData[]    protoTestOccupationDataS;

    // Use this for initialization
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void CreateOccupationAvatarTest(AvatarDisplay avaDisp, ProtoTestOccupationData data)
    {
        // Only sex and the five appearance parts are copied; row, column, name and the attack and
        // skill ids are not read here.
        avaDisp.sex_no          =  data.sex;
        avaDisp.face_id         = AvatarDisplay.PartIdFromName(data.faceName);
        avaDisp.hair_id         = AvatarDisplay.PartIdFromName(data.hairName);
        avaDisp.tops_id         = AvatarDisplay.PartIdFromName(data.topName);
        avaDisp.bottoms_id      = AvatarDisplay.PartIdFromName(data.bottomName);
        avaDisp.rightweapon_id  = AvatarDisplay.PartIdFromName(data.weaponName);
    }
}
