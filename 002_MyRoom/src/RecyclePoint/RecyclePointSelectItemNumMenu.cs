/*
 * A popup that lets the player choose how many of one inventory item to use and reports the choice
 * through a callback. A factory method creates one of two prefabs and records whether it has a
 * description area. The caller then runs Init as a coroutine, which fills the item bar, sets the
 * counter range from 1 to the given maximum, adds weapon or cloth unique info, and may load the
 * description text. OK passes the counter's value to the callback, while Cancel or the back key
 * passes 0, and each then destroys the panel. One flag, isClickTask, ignores input while Init runs
 * and after the first handled click.
 */
using System.Collections;
using System.Collections.Generic;
using RecyclePoint;
using UnityEngine;

namespace RecyclePoint {

    public class RecyclePointSelectItemNumMenu : UiPanelControl {
        [SerializeField] private UILabel titleTextLabel;
        [SerializeField] private UILabel countTextLabel;
        [SerializeField] private UILabel okButtonLabel;
        [SerializeField] private UILabel cancelButtonLabel;
        [SerializeField] private GameObject okButton;
        [SerializeField] private GameObject cancelButton;
        [SerializeField] private ItemDescPanel itemDescPanel;
        [SerializeField] private DispItemBarBase dispItemBar;
        [SerializeField] private CountInput countInput;

        /// <summary>
        /// Labels and focus are set here, so they are ready before the caller runs Init.
        /// </summary>
        protected override void Awake() {
            base.Awake();
            SetText();
            SetFocus();
        }

        void SetText() {
            titleTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_5542);
            countTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_5543);
            okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_10);
            cancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_2);
        }
        
        private int selectMax;
        private int nowCount;
        private bool isExistDetail;
        /// <summary>
        /// Set true while Init runs and on the first click or back key; Init clears it only at its
        /// end.
        /// </summary>
        private bool isClickTask = false;
        public static RecyclePointSelectItemNumMenu CreateNormal() {
            GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "RecyclePointSelectItemNumPanel");
            RecyclePointSelectItemNumMenu menu = obj.GetComponent<RecyclePointSelectItemNumMenu>();

            // Only this prefab shows a description, so only it makes Init wait for the description
            // to load.
            menu.isExistDetail = true;
            
            return menu;
        }

        public static RecyclePointSelectItemNumMenu CreateCountOnly() {
            GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "RecyclePointInputPanel");
            RecyclePointSelectItemNumMenu menu = obj.GetComponent<RecyclePointSelectItemNumMenu>();

            menu.isExistDetail = false;
            
            return menu;
        }
        
        /// <summary>
        /// Example: with initNum 3 and selectMax 10, the counter starts at 3 and stays within 1 to
        /// 10.
        /// </summary>
        public IEnumerator Init(System.Action<int> result, InventoryListResponsePacket.Bag selectItem, int initNum, int selectMax) {
            isClickTask = true;

            dispItemBar.SetItemInfo(selectItem);

            // The item bar's own count label is hidden; this panel shows the amount in countInput
            // instead.
            dispItemBar.ItemCountLabel.enabled = false;

            nowCount = initNum;
            countInput.MinCnt = 1;
            countInput.MaxCnt = selectMax;
            countInput.NowCnt = initNum;
            
            //itemProductElementのインフォを見て、武器装備品Listから探す
            if (selectItem.itemElement.isEquipUniqueInfo) {
                if (selectItem.itemElement.isWeapon) {
                    // A weapon lookup gives a nullable value, read through .Value, while a cloth
                    // lookup gives a reference. When either is null, the bar keeps only the basic
                    // item info.
                    var weaponUniqueInfos = RecyclePointManager.instance.GetWeaponUniqueInfo(selectItem.itemUniqueNo);
                    if (weaponUniqueInfos != null) {
                        dispItemBar.SetWeaponUniInfo(selectItem, weaponUniqueInfos.Value.wepPacket);
                    }
                } else {
                    var uniqueInfos = RecyclePointManager.instance.GetClothUniqueInfo(selectItem.itemUniqueNo);
                    if (uniqueInfos != null) {
                        dispItemBar.SetClothUniInfo(selectItem, uniqueInfos.clothPacket);
                    }
                }
            }

            this.selectMax = selectMax;

            // A null callback becomes a no-op, so the OK and Cancel handlers can call result
            // without a null check.
            if (result == null) {
                this.result = (select) => {
                    return;
                };
            } else {
                this.result = result;
            }
            
            if (isExistDetail) {
                yield return ItemDescription.SetDescription(info => {
                        // The text is cleared before the new description is added, so it does not
                        // keep an earlier one.
                        itemDescPanel.DescText = string.Empty;
                        itemDescPanel.DescText +=  info.desc;
                    }, selectItem);
            }

            isClickTask = false;
        }
        
        public override void OnBackKey() {
            if (isClickTask) {
                return;
            } else {
                isClickTask = true;
                ClickCancelButton();
            }
        }

        public override void OnChildClick(GameObject component) {
            if (isClickTask) {
                return;
            } else {
                isClickTask = true;
                CommonUtilBase.StartCoroutine(ClickTask(component));
            }
        }

        IEnumerator ClickTask(GameObject button) {
            // Buttons are told apart by GameObject name, and a click on any other child does
            // nothing here.
            if (button.name == "CancelButton") {
                ClickCancelButton();
            } else if (button.name == "OKButton") {
                ClickOKButton();
            }
            yield break;
        }
        
        System.Action<int> result;

        void ClickOKButton() {
            // The callback runs before Destroy, while the counter can still be read.
            result(countInput.NowCnt);

            Destroy(gameObject);
        }
        
        void ClickCancelButton() {
            result(0);

            Destroy(gameObject);
        }
        
        
        /// <summary>
        /// The focus list holds only this panel's controls, so that screens under the same parent
        /// stay active.
        /// </summary>
        private void SetFocus() {
            //同じ親要素の画面を非アクティブ化しないように、作成したパネルを自身で管理
            UIFocusableComponent uiFocusableComponent =
                UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
                    UIFocusableComponent.OperationMode.NORMAL, 
                    gameObject);
            
            focus = uiFocusableComponent;
        }
        UIFocusableComponent focus;
        /// <summary>
        /// Holds four objects: the OK and Cancel buttons, and the counter's up and down arrows.
        /// </summary>
        List<GameObject> GetFocusObjList() {
            List<GameObject> buttonList = new List<GameObject>();
            buttonList.Add(okButton);
            buttonList.Add(cancelButton);
            
            buttonList.Add(countInput.UpArrowObj);
            buttonList.Add(countInput.DownArrowObj);
        
            return buttonList;
        }
    }

}//RecyclePoint
