/*
 * Shows a scrollable list of weapon or armor bars from the item bag so one can be picked as a
 * material for an owning selection window. One of the two Create overloads ties the window to its
 * owner, and a SetInfo overload then rebuilds the bars and records the material slot and the item
 * kind. A chosen bar leads to SelectExec, which hides both windows and opens a detail window. On a
 * YES answer the detail window's callback hands the slot, the returned id and the kind back to the
 * owner via MaterialSet, and on any other answer it only shows both windows again.
 */
using System.Collections.Generic;

using UnityEngine;

public class MaterialSelectItemBagWindow : UiPanelControl 
{
    //==========================================
    const string SELECT_METHOD_NAME = "SelectExec";
    /// <summary>
    /// Both SetInfo overloads put the scroll panel back to this position, so an earlier scroll does
    /// not carry over into a new list.
    /// </summary>
    readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15f, -30f, 0f);
    /// <summary>
    /// Clip range for the scroll panel in NGUI form: center at 0,0 with a visible area 430 wide and
    /// 400 high.
    /// </summary>
    readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 430f, 400f);
    /// <summary>
    /// Handed unchanged to each bar in its SetInfo call.
    /// </summary>
    const float WINDOW_HALF_SIZE = 200.0f;
    
    [SerializeField]
    UILabel TitleLabel;
    
    [SerializeField]
    UILabel MessageLabel;

    [SerializeField]
    UIGrid Grid;

    [SerializeField]
    UIDraggablePanel parentDraggablePanel;

    //-------------------
    List<CreateMaterialBar> barList;

    GameObject barPrefab;
    /// <summary>
    /// Material slot given by the latest SetInfo call and passed back to the owner in MaterialSet.
    /// </summary>
    int materialIndex;

    /// <summary>
    /// Only the array that matches selectType is read in SelectExec; the other one may be stale or
    /// null.
    /// </summary>
    CreateMaterialSelectWindow.WeaponItemInfo[] WeaponItemInfoArray;
    CreateMaterialSelectWindow.ArmorItemInfo[] ArmorItemInfoArray;

    /// <summary>
    /// Only one of the two owner fields is set, depending on which Create overload built the
    /// window.
    /// </summary>
    CreateMaterialSelectWindow npcSelectWindow;
    CreateSkillMaterialSelectWindow skillSelectWindow;
    // どちらのタイプのウィンドウを選択したか
    SelectType selectType = SelectType.Weapon	;

    //==========================================
    public enum SelectType
    {
        Weapon,
        Armor,
    }

    //==========================================
    public int GetMaterialIndex()
    {
        return materialIndex;
    }

    //==========================================
    public SelectType GetSelectType()
    {
        return selectType;
    }

    //==========================================
    public static MaterialSelectItemBagWindow Create(
        CreateMaterialSelectWindow in_selectWindow)
    {		
        MaterialSelectItemBagWindow ret =
            CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "MaterialSelectItemBagWindow").GetComponent<MaterialSelectItemBagWindow>();
        ret.npcSelectWindow = in_selectWindow;

        return ret;
    }

    //==========================================
    public static MaterialSelectItemBagWindow Create(
        CreateSkillMaterialSelectWindow in_selectWindow)
    {
        MaterialSelectItemBagWindow ret =
            CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "MaterialSelectItemBagWindow").GetComponent<MaterialSelectItemBagWindow>();
        ret.skillSelectWindow = in_selectWindow;

        return ret;
    }

    //==========================================
    protected override void Awake()
    {
        base.Awake();

        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CreateMaterialTitle);
        MessageLabel.text = StringTable.GetStringTable(StringTable.TableData.CreateMaterialMessage);

        // The weapon bar prefab is used for both weapon and armor lists.
        barPrefab   = Resources.Load("Prefabs/CreateBarPrefab/CreateWeaponBar") as GameObject;
        barList     = new List<CreateMaterialBar>();
    }



    //==========================================
    // 武器の表示情報を表示用に変換して保持
    // 表示制御
    public void SetInfo(
        CreateMaterialSelectWindow.WeaponItemInfo[] array, 
        int in_materialIndex,
        long[] selectIdArray)
    {
        // Old bars are removed first so that a second call does not add to the previous list.
        DeleteBar();
        parentDraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
        materialIndex = in_materialIndex;

        parentDraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
        selectType = SelectType.Weapon;

        WeaponItemInfoArray = array;
        // サンプルのデータを取得
        ItemElement sampleData = GlobalResources.GLOBAL_RESOURCES.itemData.find(WeaponItemInfoArray[0].bag.itemNo);

        for (int i = 0; i < WeaponItemInfoArray.Length; i++)
        {
            GameObject barObj = CommonApiBase.CreatePreUI(barPrefab, Grid.transform);

            if (barObj != null)
            {
                UIDragPanelContents dragPanel = barObj.AddComponent<UIDragPanelContents>();
                dragPanel.draggablePanel = parentDraggablePanel;

                CreateMaterialBar bar = barObj.GetComponent<CreateMaterialBar>();
                // The bar receives its own index i; the same index later picks the entry in
                // SelectExec.
                bar.SetInfo(gameObject, SELECT_METHOD_NAME, StringTable.GetStringTable(StringTable.TableData.BUKI), sampleData, i, WINDOW_HALF_SIZE);
                barList.Add(bar);
                bar.SetWeaponInfo(WeaponItemInfoArray[i], sampleData);

                // A bar whose unique number is in selectIdArray gets BackColorCheck with its own
                // index; selectIdArray must not be null.
                int selectColorElem = IsSelecting(WeaponItemInfoArray[i].bag.itemUniqueNo, selectIdArray) ? 1 : 0;
                if (selectColorElem == 1)
                {
                    bar.BackColorCheck(i);
                }
            }
        }

        // Lays out the new bars now that all of them are children of the grid.
        Grid.Reposition();
    }

    // 防具の表示情報を表示用に変換して保持
    // 表示制御
    public void SetInfo(
        CreateMaterialSelectWindow.ArmorItemInfo[] array, 
        int in_materialIndex,
        long[] selectIdArray)
    {
        DeleteBar();
        parentDraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;

        parentDraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
        materialIndex = in_materialIndex;

        selectType = SelectType.Armor;

        ArmorItemInfoArray = array;
        // サンプルのデータを取得
        ItemElement sampleData = GlobalResources.GLOBAL_RESOURCES.itemData.find(ArmorItemInfoArray[0].bag.itemNo);

        for (int i = 0; i < ArmorItemInfoArray.Length ; i++)
        {
            GameObject barObj = CommonApiBase.CreatePreUI(barPrefab, Grid.transform);
            if (barObj != null)
            {
                UIDragPanelContents dragPanel = barObj.AddComponent<UIDragPanelContents>();
                dragPanel.draggablePanel = parentDraggablePanel;

                CreateMaterialBar bar = barObj.GetComponent<CreateMaterialBar>();
                // Armor bars get the same label text and arguments as weapon bars; only the info
                // call below differs.
                bar.SetInfo(gameObject, SELECT_METHOD_NAME, StringTable.GetStringTable(StringTable.TableData.BUKI), sampleData, i, WINDOW_HALF_SIZE);
                barList.Add(bar);

                bar.SetArmorInfo(ArmorItemInfoArray[i], sampleData);
                int selectColorElem = 
                    IsSelecting(ArmorItemInfoArray[i].bag.itemUniqueNo, selectIdArray) ? 1 : 0;
                if (selectColorElem == 1)
                {
                    bar.BackColorCheck(i);
                }

            }
        }

        Grid.Reposition();
    }

    //==========================================
    void DeleteBar()
    {
        if (barList != null)
        {
            for (int i = 0; i < barList.Count; ++i)
            {
                DestroyImmediate(barList[i].gameObject);            
            }
            barList.Clear();
        }
    }

    //==========================================
    void SelectExec(int index)
    {
        if (CreateWindowManager.m_inst.createType == CreateWindowManager.CreateType.SKILL)
        {
            // Both windows are hidden while the detail window is open, and each callback path
            // shows them again.
            skillSelectWindow.gameObject.SetActive(false);
            gameObject.SetActive(false);
            switch (selectType)
            {
            case SelectType.Weapon:
                MaterialSelectItemDetailWindow.Create(
                    (GameConstants.WindowResult res, long uid) =>
                    {
                        if (res == GameConstants.WindowResult.YES)
                        {
                            gameObject.SetActive(true);
                            skillSelectWindow.gameObject.SetActive(true);
                            // The lambda reads materialIndex and selectType when it runs, not when
                            // it was made, so a SetInfo call made before the answer would change
                            // what is sent.
                            skillSelectWindow.MaterialSet(materialIndex, uid, selectType);
                        }
                        else
                        {
                            gameObject.SetActive(true);
                            skillSelectWindow.gameObject.SetActive(true);
                        }
                        return;
                    }, WeaponItemInfoArray[index]);
                break;

            case SelectType.Armor:
                MaterialSelectItemDetailWindow.Create(
                    (GameConstants.WindowResult res, long uid) =>
                    {
                        if (res == GameConstants.WindowResult.YES)
                        {
                            gameObject.SetActive(true);
                            skillSelectWindow.gameObject.SetActive(true);
                            skillSelectWindow.MaterialSet(materialIndex, uid, selectType);
                        }
                        else
                        {
                            gameObject.SetActive(true);
                            skillSelectWindow.gameObject.SetActive(true);
                        }
                        return;
                    }, ArmorItemInfoArray[index]);
                break;
            }
        }
        else
        {
            // Same flow as the SKILL branch, only with the NPC selection window as owner.
            npcSelectWindow.gameObject.SetActive(false);
            gameObject.SetActive(false);

            switch (selectType)
            {
            case SelectType.Weapon:
            {
                MaterialSelectItemDetailWindow.Create(
                    (GameConstants.WindowResult res, long uid) =>
                    {
                            if (res == GameConstants.WindowResult.YES)
                            {
                                gameObject.SetActive(true);
                                npcSelectWindow.gameObject.SetActive(true);
                                npcSelectWindow.MaterialSet(materialIndex, uid, selectType);
                            }
                            else
                            {
                                gameObject.SetActive(true);
                                npcSelectWindow.gameObject.SetActive(true);
                            }
                            return;
                    }, WeaponItemInfoArray[index]);
            }
            break;
                        
            case SelectType.Armor:
                {
                    MaterialSelectItemDetailWindow.Create(
                        (GameConstants.WindowResult res, long uid) =>
                        {
                            if (res == GameConstants.WindowResult.YES)
                            {
                                gameObject.SetActive(true);
                                npcSelectWindow.gameObject.SetActive(true);
                                npcSelectWindow.MaterialSet(materialIndex, uid, selectType);
                            }
                            else
                            {
                                gameObject.SetActive(true);
                                npcSelectWindow.gameObject.SetActive(true);
                            }
                            return;
                        }, ArmorItemInfoArray[index]);
                }
                break;
            }
        }

        // Runs right after the detail window is opened, without waiting for its answer, and gives
        // every bar the picked index.
        foreach(CreateMaterialBar bar in barList)
        {
            bar.BackColorCheck(index);
        }
    }

    //==========================================
    bool IsSelecting(
        long in_id,
        long[] array)
    {
        long[] list = (array);
        for (int i = 0; i < list.Length; ++i)
        {
            long compId = list[i];
            if (compId != in_id)
            {
                continue;
            }

            return true;
        }

        return false;
    }

    //==========================================
    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> ret = new List<GameObject>();

        foreach(CreateMaterialBar bar in barList)
        {
            ret.Add(bar.gameObject);
        }
        return ret;
    }
}
