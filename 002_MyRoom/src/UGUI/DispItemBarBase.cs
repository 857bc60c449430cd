/*
 * Fills one row of an item list UI with a name, an item icon, a count, parameter text, rank icons
 * and an element icon. Most entry points first clear the row with Reset and then fill it in.
 * ParamText and ElementIconPath show the parameter layout and the element icon only while they
 * have content. Rank, slot and description parts are handed to commonParts, which Awake sets up.
 * The unique-info methods give CommonUtil a callback that fills the name, parameters, element icon
 * and slot icons once the data arrives, either at once or as a coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

namespace UGUI
{
    /// <summary>
    ///  アイテム行情報表示UI基底
    /// </summary>
    public class DispItemBarBase : MonoBehaviour
    {
        const string NML_ITEM_WAKU = "waku";

        const string BLUE_ITEM_WAKU = "waku_blue";

        const string FILL_SLOT_ICON = "Jewel_yellow";

        const string EMPTY_SLOT_ICON = "Jewel_space";


        /// <summary> 名前表示テキスト </summary>
        [SerializeField]
        protected Text m_NameText = null;
        /// <summary>名前表示用テキスト</summary>
        public Text NameText { get { return m_NameText; } set { m_NameText = value; } }


        /// <summary> アイテムアイコン </summary>
        [SerializeField]
        ItemIcon m_ItemIcon = null;

        /// <summary>アイテムアイコンのAtlasImage</summary>
        public AtlasImage IconSprite { get { return m_ItemIcon.itemSprite; } set { m_ItemIcon.itemSprite = value; }  }

        /// <summary>アイテムアイコンの背景</summary>
        public AtlasImage IconWaku { get { return m_ItemIcon.frameSprite; } set { m_ItemIcon.frameSprite = value; } }


        /// <summary>アイテムの数表示テキスト</summary>
        [SerializeField]
        Text m_ItemCountText = null;

        /// <summary>アイテムの数表示用テキスト</summary>
        public Text ItemCountText { get { return m_ItemCountText; } set { m_ItemCountText = value; } }


        /// <summary> 武器等の性能表示テキスト </summary>
        [SerializeField]
        Text m_ParamText = null;

        /// <summary>パラメータ用テキスト</summary>
        public string ParamText
        {
            get { return m_ParamText.text; }

            set
            {
                // The raw value is assigned first, and the trailing-newline loop below then trims
                // the label's own text in place.
                m_ParamText.text = value;

                // Trailing line breaks are stripped one whole newline at a time so the text does not
                // end in a blank line.
                while(m_ParamText.text.EndsWith(Environment.NewLine)){
                    m_ParamText.text = m_ParamText.text.Remove(m_ParamText.text.Length - Environment.NewLine.Length);
                }//end loop

                   
                // A value made only of newlines is trimmed to empty, so it hides the parameter
                // layout just as an empty string does. For example, with "\n" as the newline,
                // "\n\n" becomes "" and m_ParamLayoutObj is deactivated.
                if( String.IsNullOrEmpty(m_ParamText.text) )
                {
                    m_ParamLayoutObj.SetActive(false);
                }
                else
                {
                    //Layout更新 
                    m_ParamLayoutObj.SetActive(true);
                }
            }
        }

        /// <summary> 武器等の性能表示テキスト </summary>
        [SerializeField]
        GameObject m_ParamLayoutObj = null;

        /// <summary> 武器レアリティ表示用ルート </summary>
        [SerializeField]
        GridLayoutGroup m_RankRoot;
        /// <summary>武器レアリティ表示アイコン</summary>
        public GridLayoutGroup RankIconRoot {
            get { return m_RankRoot; }
            set { m_RankRoot = value; }
        }

        /// <summary> 武器レアリティ表示"/"テキスト </summary>
        [SerializeField]
        Text m_SlashText = null;

        /// <summary> 属性アイコン表示 </summary>
        [SerializeField]
        AtlasImage	m_ElementIcon	= null;

        /// <summary>属性アイコンのAtlasImage</summary>
        public AtlasImage ElementIcon {
            get { return m_ElementIcon; }
            set { m_ElementIcon = value;}
        }

        /// <summary>属性アイコンのファイルパス</summary>
        public string ElementIconPath {
            // Reads the sprite name currently on the image, not the last value passed to the
            // setter.
            get { return m_ElementIcon.spriteName; }
            set
            {
                // A null or empty path hides the icon and stops before any atlas lookup.
                if(String.IsNullOrEmpty(value))
                {
                    m_ElementIcon.gameObject.SetActive(false);
                    return;
                }

                // The icon is shown only when the atlas lookup reports success. On failure its
                // visibility stays as it was, which after Reset means hidden.
                if( AtlasResources.inst.SetMainSpriteAtlas(m_ElementIcon, value) )
                {
                    m_ElementIcon.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>共通パーツ管理</summary>
        ItemBarCommonParts commonParts;

        /// <summary>ランクアイコンの取得 </summary>
        void Awake()
        {
            // The rank root and the slash text are handed to the common parts here, before any Set
            // call can use them.
            commonParts.GetRankIcon(m_RankRoot, m_SlashText);

            // The element icon starts hidden and only appears once ElementIconPath gets a path
            // that loads.
            if(m_ElementIcon) m_ElementIcon.gameObject.SetActive(false);
        }

        /// <summary> Nullの場合のItemInfo設定 </summary>
        public void ItemNone()
        {
            // The name is set after Reset, because Reset blanks it.
            Reset();
            m_NameText.text = StringTable.GetStringTable(StringTable.TableData.ID_1615);
        }

        /// <summary> 缶バッチアイテム以外の情報を設定 </summary>
        public void SetItemInfo(InventoryListResponsePacket.Bag item)
        {
            // The bag holds only an item number, so its ItemElement is looked up from the global
            // item data before the full overload is called.
            ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
            SetItemInfo(ele, item);
            // The count must be written after the delegate call, because that overload ends by
            // clearing the count text.
            m_ItemCountText.text = item.itemCount.ToString();
        }

        /// <summary>アイテムの情報を設定</summary>
        public void SetItemInfo(ItemElement ele, InventoryListResponsePacket.Bag? item = null, bool enable_pet_special = false)
        {
            // Clears every field first, so nothing from a previously shown item survives into this
            // row.
            Reset();

            m_ItemIcon.SetItemInfo(ele);

            m_NameText.text = ele.jpName;

            // Bag-specific info is applied before SetInfo, and only when a bag entry was passed.
            if(item != null)
            {
                commonParts.SetInfoEx(item.Value);
            }

            //コモンパーツにお任せ
            commonParts.SetInfo(ele, enable_pet_special);

            string param_text;
            // Weapons get weapon parameter text. Armor that is not an accessory gets clothing
            // text. Accessories and all other items get an empty string, which hides the parameter
            // layout.
            if(ele.isWeapon) {
                param_text = CommonUtil.GetWeaponParamText(null, ele, null);
            }else {
                if(ele.isArmor) {
                    param_text = ele.isAccessory ? String.Empty : CommonUtil.GetClothParamText(null, ele);
                }else {
                    param_text = String.Empty;
                }
            }
            // Assigned through the property so that trimming and the layout's visibility are
            // applied.
            this.ParamText = param_text;

            // A bare ItemElement carries no count, so the count is left blank. The bag overload
            // fills it in afterwards.
            m_ItemCountText.text = String.Empty;
        }



        /// <summary>人工王冠・悪魔の蜜の情報を設定</summary>
        public virtual void SetWeaponUniInfo(InventoryListResponsePacket.Bag item, ItemInfoWeaponResponsePacket wepPacket)
        {
            // The callback fills in the name, parameters, element icon and slot icons from the
            // unique info. This method does not call Reset, so anything the callback does not
            // touch keeps its earlier value.
            CommonUtil.GetWeaponUniqueInfo(item, wepPacket, (_1) =>
            {
                SetUniqueInfo(_1.name, _1.param, _1.ElementIconPath);
                commonParts.SetSlotIcon(_1);
            }, true
            );           
            
        }

        /// <summary>人工王冠・悪魔の蜜の情報を設定</summary>
        public IEnumerator SetWeaponUniInfo(InventoryListResponsePacket.Bag item)
        {
            // The caller's coroutine waits on the CommonUtil enumerator. The row is updated only
            // when that enumerator invokes the callback.
            yield return CommonUtil.GetWeaponUniqueInfo(item,
                (_1) =>
                {
                    SetUniqueInfo(_1.name, _1.param, _1.ElementIconPath);
                    commonParts.SetSlotIcon(_1);
                }
            );
        }


        /// <summary>人工王冠・悪魔の蜜の情報を設定</summary>
        public virtual void SetClothUniInfo(
            InventoryListResponsePacket.Bag item, ItemInfoClothingResponsePacket clothPacket)
        {
            CommonUtil.GetClothUniqueInfo(item, clothPacket, (_1) =>
            {
                SetUniqueInfo(_1.name, _1.param, _1.ElementIconPath);
                commonParts.SetSlotIcon(_1);
            }, true
            );
        }

        /// <summary>人工王冠・悪魔の蜜の情報を設定</summary>
        public IEnumerator SetClothUniInfo(InventoryListResponsePacket.Bag item)
        {
            yield return CommonUtil.GetClothUniqueInfo(item,
                (_1) =>
                {
                    SetUniqueInfo(_1.name, _1.param, _1.ElementIconPath);
                    commonParts.SetSlotIcon(_1);
                }
            );
        }

        /// <summary>ユニーク情報のUI更新</summary>
        void SetUniqueInfo(string itemName, string paramText, string iconPath)
        {
            // Goes through the ParamText and ElementIconPath properties, so the parameter layout
            // and the element icon are shown or hidden to match the new values.
            m_NameText.text = itemName;
            ParamText = paramText;
            ElementIconPath = iconPath;
        }

        /// <summary>アイテム詳細画面表示用の情報設定</summary>
        public void SetItemDescInfo(ItemDescription.ItemDescInfo info, ItemElement ele )
        {
            m_NameText.text = info.name;
            // Accessories have their parameter text cleared before display, so no parameter block
            // is shown for them.
            if(ele != null && ele.isAccessory)
            {
                info.param = String.Empty;
            }
            ParamText = info.param;

            // With no ItemElement the icon is hidden rather than left showing a previous item.
            if(ele != null)
            {
                m_ItemIcon.SetIconEnable(true);

                m_ItemIcon.SetItemInfo(ele);
            }
            else
            {
                m_ItemIcon.SetIconEnable(false);
            }

            //点数表示
            commonParts.SetDescription(info);
            ElementIconPath = info.attIconName; 
        }


        /// <summary>
        /// Returns the row to its empty state: no parameter layout, no name, a hidden element icon,
        /// no count, cleared common parts and a placeholder icon. Every setter except the
        /// unique-info, description and icon-only methods calls this first.
        /// </summary>
        void Reset()
        {
            ParamText = String.Empty;
            m_NameText.text = String.Empty;

            if (m_ElementIcon) m_ElementIcon.gameObject.SetActive(false);
            m_ItemCountText.text = String.Empty;

            // The common parts are cleared along with the row's own fields, so rank and slot
            // display is reset too.
            commonParts.Reset();

            m_ItemIcon.SetNonItemIcon();
        }

        /// <summary> 魔法石の数設定 </summary>
        public void SetShopCoinInfo(int num)
        {
            // Reset runs before the name, count and icon are set, so those three values are the
            // only ones that remain.
            Reset();
            m_NameText.text = StringTable.GetStringTable(StringTable.TableData.ID_2860);
            // The count is shown as a plain integer string. For example, 1200 is displayed as
            // "1200".
            m_ItemCountText.text = num.ToString();
            m_ItemIcon.SetMagicStone();
        }

        /// <summary> ガチャチケットの数設定 </summary>
        public void SetGachaTicketInfo(int num)
        {
            Reset();
            m_NameText.text = StringTable.GetStringTable(StringTable.TableData.ID_2861);
            m_ItemCountText.text = num.ToString();
            m_ItemIcon.SetGachaTicket();
        }


        /// <summary>アイテムアイコン修正</summary>
        public void SetItemIcon(ItemElement item)
        {
            // Changes only the icon. The name, count and parameter text are left as they are.
            m_ItemIcon.SetItemInfo(item);
        }

        /// <summary>アイテムアイコンの表示切り替え</summary>
        public void SetItemIconEnable(bool isEnable)
        {
            m_ItemIcon.SetIconEnable(isEnable);
        }

        /// <summary>アイテムアイコンをプレビューに表示</summary>
        public void SetItemIconPath(string path)
        {
            m_ItemIcon.SetIcon(path);
        }

        #region [REFERENCE] Race LocalCache Path
        /// <summary>リソースの取得</summary>
        public static string[] RaceIconPash = new string[]{
            string.Empty,   //ない
            "Textures/ItemDescription/Race/Race1",   // ドラゴン
            "Textures/ItemDescription/Race/Race2", // アンデッド
            "Textures/ItemDescription/Race/Race3",  // 虫
            "Textures/ItemDescription/Race/Race4",  // 動物
            "Textures/ItemDescription/Race/Race5", // 人間
            "Textures/ItemDescription/Race/Race6",  // 悪魔
            "Textures/ItemDescription/Race/Race7",  // 魔獣
            "Textures/posui_jp/test/lava_2_icon_Boss"   // ロボ
        };
        #endregion
    }
}
