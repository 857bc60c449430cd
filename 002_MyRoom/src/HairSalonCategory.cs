/*
 * Holds the selectable entries of one hair salon category and the entry the player has picked, and
 * feeds that choice to the list bars, the price bar and the preview avatar. CreateElemntList fills
 * the list from the global salon tables, filtered by the avatar's sex and by cleared quests.
 * SelectCurrentCharaSetting then preselects the entry that matches the avatar's current value and
 * records its page and bar slot. Change detection compares the selected ID against the live avatar
 * value on each read, so IsChanged, SendChangeID and the shown price follow whatever the player's
 * avatar holds at that moment. The price, item and model setup methods read SelectElement, so a
 * selection must exist before they run.
 */
using System.Collections.Generic;

public class HairSalonCategory
{
    public HairSalonMenu.SalonCategory SalonCategory { get; private set; }
    private List<IHairSatonTypeElement> ElementList { get; set; }
    public IHairSatonTypeElement SelectElement { get; private set; }
    public int BeforeSelectBarIndex { get; private set; }
    public int BeforeSelectPage { get; private set; }

    /// <summary>
    /// Reports 0 rather than throwing if the list is null.
    /// </summary>
    public int ElementListCount => ElementList?.Count ?? 0;
    public bool IsSelected => SelectElement != null;
    /// <summary>
    /// False while nothing is selected; true only when the selected ID differs from the avatar's
    /// current value for this category.
    /// </summary>
    public bool IsChanged => IsSelected && GetSalonKindTargetID() != SelectElement.ID;
    public int SendChangeID
    {
        get
        {
            // -1 means there is no change to send for this category.
            return IsChanged ? SelectElement.ID : -1;
        }
    }

    public HairSalonCategory(HairSalonMenu.SalonCategory kind)
    {
        SalonCategory = kind;
        ElementList = new List<IHairSatonTypeElement>();
        BeforeSelectBarIndex = 0;
        // The page is 1-based while the bar index is 0-based, which matches
        // SelectCurrentCharaSetting storing page + 1.
        BeforeSelectPage = 1;
        SelectElement = null;
    }
    public void CreateElemntList(HashSet<int> questClearNoList)
    {
        // Clearing first means a repeated call rebuilds the list instead of appending duplicates.
        ElementList.Clear();
        var sex = PlayerController.inst.GetAvatar.sex_no;
        switch (SalonCategory)
        {
            case HairSalonMenu.SalonCategory.HairType:
                var hairTypeDatas = GlobalResources.GLOBAL_RESOURCES.hairSalonTypeData.elements;
                for (var i = 0; i < hairTypeDatas.Length; i++)
                {
                    // The sex filter needs a matching entry in charaHairTypeList for each salon
                    // hair type, because the sex is read straight from the Find result.
                    var info = GlobalResources.GLOBAL_RESOURCES.charaHairTypeList.Find(partsInfo => partsInfo.id == hairTypeDatas[i].hair_type_id);
                    var infoSex = info.sex;
                    var equalSex = sex == infoSex;
                    // A clear_quest of 0 needs no quest; any other value must appear in
                    // questClearNoList.
                    var satisfyCondition = hairTypeDatas[i].clear_quest == 0 ? true : questClearNoList.Contains(hairTypeDatas[i].clear_quest);
                    var isDevelopServer = GameSystemBase.isDevelopServer;
                    var isDebug = HairSalonManager.IsDebug;
                    // Debug mode on a development server bypasses both the sex and the quest
                    // filter and lists every entry.
                    if((equalSex && satisfyCondition) || (isDebug && isDevelopServer))
                        ElementList.Add(hairTypeDatas[i]);
                }
                break;
            case HairSalonMenu.SalonCategory.HairColor:
                var hairColorDatas = GlobalResources.GLOBAL_RESOURCES.hairSalonColorData.elements;
                for (var i = 0; i < hairColorDatas.Length; i++)
                {
                    // Colors have no sex filter, so only the quest condition and the debug bypass
                    // decide inclusion.
                    var satisfyCondition = hairColorDatas[i].clear_quest == 0 ? true : questClearNoList.Contains(hairColorDatas[i].clear_quest);
                    var isDevelopServer = GameSystemBase.isDevelopServer;
                    var isDebug = HairSalonManager.IsDebug;
                    if(satisfyCondition || (isDebug && isDevelopServer))
                        ElementList.Add(hairColorDatas[i]);
                }
                break;
            case HairSalonMenu.SalonCategory.FaceType:
                var faceTypeDatas = GlobalResources.GLOBAL_RESOURCES.hairSalonFaceTypeData.elements;
                for (var i = 0; i < faceTypeDatas.Length; i++)
                {
                    // Face types use the same sex lookup as hair types, here against
                    // charaFaceTypeList.
                    var info = GlobalResources.GLOBAL_RESOURCES.charaFaceTypeList.Find(partsInfo => partsInfo.id == faceTypeDatas[i].face_type_id);
                    var infoSex = info.sex;
                    var equalSex = sex == infoSex;
                    var satisfyCondition = faceTypeDatas[i].clear_quest == 0 ? true : questClearNoList.Contains(faceTypeDatas[i].clear_quest);
                    var isDevelopServer = GameSystemBase.isDevelopServer;
                    var isDebug = HairSalonManager.IsDebug;
                    if((equalSex && satisfyCondition) || (isDebug && isDevelopServer))
                        ElementList.Add(faceTypeDatas[i]);
                }
                break;
            case HairSalonMenu.SalonCategory.SkinColor:
                var skinColorDatas = GlobalResources.GLOBAL_RESOURCES.hairSalonSkinColorData.elements;
                for (var i = 0; i < skinColorDatas.Length; i++)
                {
                    // Skin colors, like hair colors, are filtered by the quest condition alone.
                    var satisfyCondition = skinColorDatas[i].clear_quest == 0 ? true: questClearNoList.Contains(skinColorDatas[i].clear_quest);
                    var isDevelopServer = GameSystemBase.isDevelopServer;
                    var isDebug = HairSalonManager.IsDebug;
                    if(satisfyCondition || (isDebug && isDevelopServer))
                        ElementList.Add(skinColorDatas[i]);
                }
                break;
        }
    }
    public void SelectCurrentCharaSetting()
    {
        int barIndex = 0, page = 0;
        SelectElement = null;
        for (int i = 0; i < ElementList.Count; i++)
        {
            if (GetSalonKindTargetID() == ElementList[i].ID)
            {
                // There are ten bars per page. For example, a match at index 23 gives bar 3 and
                // page 2, which is stored as BeforeSelectPage 3.
                barIndex = i % 10;
                page = i / 10;
                SelectElement = ElementList[i];
                break;
            }
        }
        // If the avatar's value is not in the list, the first entry is selected and the position
        // stays at bar 0, page 1. This step requires a non-empty list.
        if (SelectElement == null)
            SelectElement = ElementList[0];

        BeforeSelectBarIndex = barIndex;
        BeforeSelectPage = page + 1;
    }
    /// <summary>
    /// The element is stored as given, so IsChanged and the price bar reflect it on their next
    /// read.
    /// </summary>
    public void SetSelectElement(IHairSatonTypeElement elecctElement)
    {
        SelectElement = elecctElement;
    }
    public void SetupBar(HairSalonBar bar, int index)
    {
        // An index past the end of the list hides the bar, so on the last page the slots beyond
        // the remaining entries are switched off.
        if (index < ElementList.Count)
        {
            bar.gameObject.SetActive(true);
            // Each bar is reset to its unselected color and cleared before the new element is
            // assigned.
            bar.ChangeColor(false);
            bar.ResetInfo();
            bar.SetSalonElement(SalonCategory, ElementList[index]);
        }
        else
        {
            bar.gameObject.SetActive(false);
        }
    }
    public void SetupPriceBarElement(HairSalonPriceBar priceBar)
    {
        // The name stays empty for a category the switch does not cover.
        var name = string.Empty;
        var salonCategory = SalonCategory;
        switch (salonCategory)
        {
            case HairSalonMenu.SalonCategory.HairType: name = HairSalonMenu.GetHairTypeInfo(SelectElement.ID).name; break;
            case HairSalonMenu.SalonCategory.HairColor: name = HairSalonMenu.GetHairColorInfo(SelectElement.ID).name; break;
            case HairSalonMenu.SalonCategory.FaceType: name = HairSalonMenu.GetFaceTypeInfo(SelectElement.ID).name; break;
            case HairSalonMenu.SalonCategory.SkinColor: name = HairSalonMenu.GetSkinColorInfo(SelectElement.ID).name; break;
        }
        // SetPrice receives -1 when the selection equals the avatar's current value; otherwise it
        // receives the element's price.
        var changeID = IsChanged ? SelectElement.Price: -1;
        priceBar.TypeNameText = name;
        priceBar.SetPrice(changeID);
    }
    public void SetupPriceBarItem(HairSalonPriceBar priceBarList, CompactDictionary<int, bool> dic)
    {
        // The notice appears only when the selected item number is a key in dic and the selection
        // is a change. The bool stored under that key chooses the Which_2 text for true and
        // Which_1 for false, each filled with the item name followed by the required count.
        if (dic.ContainsKey(SelectElement.ItemNo) && IsChanged)
        {
            ItemElement itemInfo = GlobalResources.GLOBAL_RESOURCES.itemData.find(SelectElement.ItemNo);
            if (dic[SelectElement.ItemNo])
                priceBarList.ItemNoticeText = string.Format(StringTable.GetStringTable(StringTable.TableData.Which_2), itemInfo.jpName + "" + SelectElement.ItemCount);
            else
                priceBarList.ItemNoticeText = string.Format(StringTable.GetStringTable(StringTable.TableData.Which_1), itemInfo.jpName + "" + SelectElement.ItemCount);
            priceBarList.ItemNoticeLabelEnable = true;
        }
        else
        {
            priceBarList.ItemNoticeLabelEnable = false;
        }
    }
    /// <summary>
    /// Only the fields for this category are written: the original ID plus either a resource ID or
    /// a color. The other categories' fields on the display are left as they were.
    /// </summary>
    public void SetupCharaModel(AvatarDisplay avaterDisplay)
    {
        switch (SalonCategory)
        {
            case HairSalonMenu.SalonCategory.HairType:
                avaterDisplay.hair_id_org = HairSalonMenu.GetHairTypeInfo(SelectElement.ID).id;
                avaterDisplay.hair_id = HairSalonMenu.GetHairTypeInfo(SelectElement.ID).resourceId;
                break;
            case HairSalonMenu.SalonCategory.HairColor:
                avaterDisplay.hair_color_id_org = HairSalonMenu.GetHairColorInfo(SelectElement.ID).id;
                avaterDisplay.hair_color = HairSalonMenu.GetHairColorInfo(SelectElement.ID).color;
                break;
            case HairSalonMenu.SalonCategory.FaceType:
                avaterDisplay.face_id_org = HairSalonMenu.GetFaceTypeInfo(SelectElement.ID).id;
                avaterDisplay.face_id = HairSalonMenu.GetFaceTypeInfo(SelectElement.ID).resourceId;
                break;
            case HairSalonMenu.SalonCategory.SkinColor:
                avaterDisplay.body_color_id_org = HairSalonMenu.GetSkinColorInfo(SelectElement.ID).id;
                avaterDisplay.body_color = HairSalonMenu.GetSkinColorInfo(SelectElement.ID).color;
                break;
        }
    }
    /// <summary>
    /// Overwrites the remembered page and bar slot as given, without checking them against the list
    /// length.
    /// </summary>
    public void SetBeforeSelect(int beforeSelectPage, int beforeSelectBarIndex)
    {
        BeforeSelectPage = beforeSelectPage;
        BeforeSelectBarIndex = beforeSelectBarIndex;
    }
    /// <summary>
    /// Maps the category to the avatar field it edits; a category outside the switch yields 0.
    /// </summary>
    private int GetSalonKindTargetID()
    {
        switch (SalonCategory)
        {
            case HairSalonMenu.SalonCategory.HairType: return PlayerController.inst.GetAvatar.hair_id_org;
            case HairSalonMenu.SalonCategory.HairColor: return PlayerController.inst.GetAvatar.hair_color_id_org;
            case HairSalonMenu.SalonCategory.FaceType: return PlayerController.inst.GetAvatar.face_id_org;
            case HairSalonMenu.SalonCategory.SkinColor: return PlayerController.inst.GetAvatar.body_color_id_org;
        }
        return 0;
    }
}
