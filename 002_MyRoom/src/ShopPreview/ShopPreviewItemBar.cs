/*
 * Represents one row of the shop preview item list, holding an icon, a name text and an avatar set
 * number. The row's LongPressButton forwards its click and long-press events to caller-assigned
 * callbacks that receive this row. ChangeColor tints the icon and name to show whether the row is
 * selected.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UGUI;

namespace ShopPreview
{
    public class ShopPreviewItemBar : MonoBehaviour
    {
        // =============================================
        // 参照・定数定義
        // =============================================
        [SerializeField] LongPressButton button;
        [SerializeField] Image iconImage;
        [SerializeField] Text itemNameText;


        // =============================================
        // フィールド
        // =============================================
        private int avatarSetNumber;


        // =============================================
        // プロパティ
        // =============================================
        public Image IconImage { get => iconImage; set => iconImage = value; }
        public Text ItemNameText { get => itemNameText; set => itemNameText = value; }
        public int AvatarSetNumber { get => avatarSetNumber; set => avatarSetNumber = value; }
        /// <summary>
        /// Only the setter is public, because the callbacks are read solely by the listeners
        /// registered in Awake.
        /// </summary>
        public Action<ShopPreviewItemBar> clickFunc { private get; set; }
        public Action<ShopPreviewItemBar> longPressFunc { private get; set; }


        // =============================================
        // 初期化
        // =============================================
        private void Awake()
        {
            // Unlike the canvas buttons, these lambdas invoke without a null check, so clickFunc
            // and longPressFunc must be set before the first click or long press.
            button.onClick.AddListener(() => { clickFunc(this); });
            button.onLongPressEnable.AddListener(() => { longPressFunc(this); });
        }

        public void ChangeColor(bool isSelect)
        {
            iconImage.color = isSelect ? UIUtil.DefaultSelectColor : UIUtil.DefaultNonSelectColor;
            itemNameText.color = isSelect ? UIUtil.DefaultSelectColor : UIUtil.DefaultNonSelectColor;
        }
    }
}
