
/// <summary>
/// Holds an upgrade-list filter and tests an ItemElement against it. The filter covers main
/// category, weapon or armour sub kind, an equip level range and an item level.
/// CheckEnableFiltering is the single public test: it runs the main category, equip level, item
/// level and sub category checks in that order and rejects at the first one that fails. A zero
/// equip maximum or a zero item level turns that check off, and ALL turns a category check off. The
/// copy constructor duplicates every setting, so the copy can be changed without affecting its
/// source.
/// </summary>
public class UpgradeFilteringSetting
{
    /// <summary>
    /// 분류
    /// </summary>
    public enum MAIN_CATEGORY
    {
        ALL,
        WEAPON,  // 모든 종류
        CLOTH     // 모든 종류
    }

    /// <summary>Armour sub kinds; GENERAL to NANAYOSE are the supply armours (their numbers a guess: the next free ones).</summary>
    public enum SUB_CLOTH_CATEGORY { ALL, HEAD, TOP, BOTTOM, SHIELD = 52, GENERAL = 5, BEAUTY, GENUINE, NANAYOSE }

    public enum SUB_WEAPON_CATEGORY
    {
        ALL, SHORT_SWORD = 1, SWORD = 2, TWO_HAND_SWORD = 3, BLUNT = 4, AX = 5, GUN = 6,
        CANE = 8, ONE_HAND_CANE = 19, TWO_HAND_BOW = 7 , TWO_HAND_GUN = 10, KNUCKLE = 18,
        TWO_HAND_SPEAR = 13, SPEAR = 14, MAGIC_TOOL = 17
    }

    //수정할 아이템 유무
    public delegate bool CheckExec(ItemElement item);


    public UpgradeFilteringSetting()
    {
    }

    public UpgradeFilteringSetting(UpgradeFilteringSetting set)
    {
        mainCategory = set.mainCategory;
        weaponSubCategory = set.weaponSubCategory;
        clothSubCategory = set.clothSubCategory;
        equipLv.min = set.equipLv.min;
        equipLv.max = set.equipLv.max;
        itemLv = set.itemLv;
    }

    public MAIN_CATEGORY mainCategory { get; set; } = MAIN_CATEGORY.ALL;
    public SUB_WEAPON_CATEGORY weaponSubCategory { get; set; } = SUB_WEAPON_CATEGORY.ALL;
    public SUB_CLOTH_CATEGORY clothSubCategory { get; set; } = SUB_CLOTH_CATEGORY.ALL;

    public struct MinMaxSet
    {
        public int min;
        public int max;
        
        public MinMaxSet(int min, int max)
        {
            this.min = min;
            this.max = max;
        }
    }

    /// <summary>
    /// Both bounds start at zero, and a zero max switches the equip level check off (see
    /// CheckEquipLevel).
    /// </summary>
    MinMaxSet equipLv;

    public int equipMaxLevel
    {
        get { return equipLv.max; }
        set { equipLv.max = value; }
    }
    public int equipMinLevel
    {
        get { return equipLv.min; }
        set { equipLv.min = value; }
    }
    /// <summary>
    /// MinMaxSet is a struct, so the getter returns a copy: changing min on the returned value does
    /// not change this setting.
    /// </summary>
    public MinMaxSet equipLevel { get { return equipLv; } set { equipLv = value; } }
    public int itemLv { get; set; }

    /// <summary>
    /// 각종 필터를 통한 필터링
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public bool CheckEnableFiltering(ItemElement item)
    {
        // Any failing check ends the test. The sub category check runs last and also rejects items
        // that are neither weapon nor armour.
        if (CheckMainCategory(item) == false)
            return false;

        if (CheckEquipLevel(item) == false)
            return false;

        if (CheckItemLevel(item) == false)
            return false;

        if(CheckSubCategory(item) == false)
            return false;

        return true;
    }

    /// <summary>
    /// 메인 카테고리 체크
    /// </summary>
    private bool CheckMainCategory(ItemElement item)
    {
        // A WEAPON filter passes only weapons, and a CLOTH filter passes only armour.
        if (mainCategory == MAIN_CATEGORY.ALL)
            return true;
        else if (mainCategory == MAIN_CATEGORY.WEAPON && item.isWeapon == false)
            return false;
        else if (mainCategory == MAIN_CATEGORY.CLOTH && item.isArmor == false)
            return false;

        return true;
    }

    /// <summary>
    /// 서브 카테고리 체크
    /// </summary>
    private bool CheckSubCategory(ItemElement item)
    {
        // itemsubKind is cast to the enum and compared by number, so a weapon with sub kind 7
        // matches TWO_HAND_BOW.
        if (item.isWeapon)
        {
            if (weaponSubCategory == SUB_WEAPON_CATEGORY.ALL)
                return true;
            else if (weaponSubCategory == (SUB_WEAPON_CATEGORY)(item.itemsubKind))
                return true;

            return false;
        }
        else if(item.isArmor)
        {
            if (clothSubCategory == SUB_CLOTH_CATEGORY.ALL)
                return true;
            else if (clothSubCategory == (SUB_CLOTH_CATEGORY)(item.itemsubKind))
                return true;

            return false;
        }

        // Items that are neither weapon nor armour fail here even when both sub categories are
        // ALL.
        return false;
    }

    /// <summary>
    /// 강화레벨 체크
    /// </summary>
    private bool CheckEquipLevel(ItemElement item)
    {
        // With min 3 and max 3, an item at level 1 passes, because equal bounds act only as an
        // upper limit. With min 2 and max 5, only levels 2 to 5 pass.
        if (equipLv.max == 0)
            return true;
        else if (equipLv.min == equipLevel.max)
            return item.equipLv <= equipLevel.max;
        else if (equipLv.min > item.equipLv)
            return false;

        return equipLv.max >= item.equipLv;
    }

    /// <summary>
    /// 아이템레벨 체크(11 = 11이상)
    /// </summary>
    private bool CheckItemLevel(ItemElement item)
    {
        // A value of 0 disables this check. A value of 12 behaves like 11 and passes any item at
        // level 11 or above. A value of 5 passes only level 5.
        if (itemLv == 0)
            return true;
        else if (itemLv >= 11)
            return item.itemLv >= 11;

        return item.itemLv == itemLv;
    }
}
