/*
 * Drives one row of the shop lineup: an item icon, a name text and a number text, plus the product
 * data that row stands for. Callers fill in ProductType, ProductID, PrizeData and ItemElement, and
 * set TapFunc to be told which bar was tapped. Awake hides the icon, clears PrizeData, resets the
 * colours and hooks the button to OnTap. Assigning a non-null ItemElement makes the icon visible
 * and loads it. ChangeColor, SetCloseItem and ResetSelectColor switch the row between its
 * selected, unselected and ended-sale looks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UGUI;

namespace ShopLineup {
    //===================================================
    /// <summary>
    /// <para>ショップラインナップのアイテムバークラス</para>
    /// </summary>
    //=================================================== 
    public class ShopLineupItemBar : MonoBehaviour {
        /// <summary>
        /// This class never branches on the type. It only stores it through ProductType so that the
        /// tap handler can read it.
        /// </summary>
        public enum PRODUCT_TYPE {
            GACHA,      // ガチャ
            ITEM,       // アイテム
            COURSE,     // コース
            PET,        // ペット
            WEBVIEW,    // WEBビュー
        }

        /// <summary>
        /// itemIcon may be left empty, because Awake and the ItemElement setter test it first.
        /// ResetSelectColor and SetCloseItem call it directly, and the texts and button are used
        /// without checks.
        /// </summary>
        [SerializeField] private ItemIcon itemIcon      = null;
        [SerializeField] private Text     itemNameText  = null;
        [SerializeField] private Text     numberText    = null;
        [SerializeField] private Button   button        = null;
        
        //===================================================
        // プロパティ
        //===================================================
        /// <summary>
        /// アイコン
        /// </summary>
        public ItemIcon ItemIcon {
            get { return itemIcon; }
            set { this.itemIcon = value; }
        }

        /// <summary>
        /// アイテム名テキスト
        /// </summary>
        public Text ItemNameText {
            get { return itemNameText; }
            set { this.itemNameText = value; }
        }

        /// <summary>
        /// ナンバーテキスト
        /// </summary>
        public Text NumberText {
            get { return numberText; }
            set { this.numberText = value; }
        }

        /// <summary>
        /// プロダクトのタイプ
        /// </summary>
        private PRODUCT_TYPE productType = PRODUCT_TYPE.GACHA;
        
        /// <summary>
        /// プロダクトのタイプ
        /// </summary>
        public PRODUCT_TYPE ProductType {
            get { return productType; }
            set { this.productType = value; }
        }

        /// <summary>
        /// プロダクトのID
        /// </summary>
        private int productID = 0;
        
        /// <summary>
        /// プロダクトのID
        /// </summary>
        public int ProductID {
            get { return productID; }
            set { this.productID = value; }
        }

        /// <summary>
        /// ガチャ商品データ
        /// </summary>
        private PaidShop.GachaPrize prizeData = null;
        
        /// <summary>
        /// ガチャ商品データ
        /// </summary>
        public PaidShop.GachaPrize PrizeData {
            get { return prizeData; }
            set { this.prizeData = value; }
        }

        /// <summary>
        /// アイテムエレメント
        /// </summary>
        private ItemElement itemElement = null;
        
        /// <summary>
        /// アイテムエレメント
        /// </summary>
        public ItemElement ItemElement {
            get { return itemElement; }
            set {
                // The value is stored before the check, so ItemElement always returns the last
                // value assigned, even null.
                itemElement = value;

                // Assigning null does not hide the icon again; it keeps whatever it last showed.
                if( itemElement != null ) {
                    if( itemIcon ) {
                        itemIcon.gameObject.SetActive( true );
                        itemIcon.SetItemInfo( itemElement );
                    }
                }
            }
        }
                
        //===================================================
        // プロパティ
        //===================================================
        /// <summary>
        /// タップされた際のコールバック
        /// </summary>
        public Action<ShopLineupItemBar> TapFunc {
            // The getter is private, so outside code can register a handler but cannot read it or
            // call it.
            private get;set;
        }

        //=================================================== 
        // <summary>
        // 初期化
        // </summary>
        //=================================================== 
        private void Awake() {
            if (itemIcon) {
                // The icon stays hidden until a non-null ItemElement is assigned.
                itemIcon.gameObject.SetActive( false );
            }

            // A bar starts with no prize data until a caller sets PrizeData.
            prizeData = null;
            // Every bar starts in the normal, unselected look.
            ResetSelectColor();
            button.onClick.AddListener(OnTap);
        }
                
        //===================================================
        // <summary>
        // 選択中の色に変化
        // </summary>
        // <param name="isSelect">Yesだと選択中の色にする</param>
        //=================================================== 
        public void ChangeColor( bool isSelect ) {
            // Only the two texts change here, so an icon darkened by SetCloseItem stays dark after
            // either branch.
            if ( isSelect ) {
                itemNameText.color = UIUtil.DefaultSelectColor;
                numberText.color   = UIUtil.DefaultSelectColor;
                return;
            }

            itemNameText.color = UIUtil.DefaultNonSelectColor;
            numberText.color   = UIUtil.DefaultNonSelectColor;
        }
                
        //===================================================
        // <summary>
        // 販売が終了したとする設定
        // </summary>
        //=================================================== 
        public void SetCloseItem(){
            // The icon's dark colour stays until ResetSelectColor runs, because ChangeColor never
            // touches the icon.
            itemIcon.SetDarkColor();

            itemNameText.color = UIUtil.DefaultUnavailableColor;
            numberText.color   = UIUtil.DefaultUnavailableColor;
        }

        //======================================== 
        // <summary>
        // カラーをリセットする
        // </summary>
        //======================================== 
        public void ResetSelectColor() {
            // This is the only method that restores the icon's normal colour, and it also puts
            // both texts back to the unselected colour.
            itemIcon.SetNormalColor();

            itemNameText.color = UIUtil.DefaultNonSelectColor;
            numberText.color   = UIUtil.DefaultNonSelectColor;
        }

        //======================================== 
        // <summary>
        // タップ
        // </summary>
        //======================================== 
        private void OnTap() {
            if( TapFunc != null ) {
                // The bar passes itself, so one handler can serve many bars and find out which was
                // tapped, for example through ProductType and ProductID.
                TapFunc.Invoke( this );
            }
        }
    }
}
