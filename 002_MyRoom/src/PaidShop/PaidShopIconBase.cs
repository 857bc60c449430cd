/*
 * Base for paid-shop icon buttons that show a title, an optional time-limit label and a badge,
 * filled from either a gacha record or a product record. A caller passes one record to a SetInfo
 * overload. That overload stores the record, picks the IconType from the record's fields and
 * writes its name into the title. It then shows or hides the time row depending on whether
 * PaidShopUtil.GetLimitString returns text. productId later reads back whichever record was
 * stored, and subclasses reach the serialized widgets through protected getters and override the
 * empty resource and price hooks.
 */
using UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace PaidShop
{
    /// <summary>
    /// ショップアイコンのベース
    /// </summary>
    public abstract class PaidShopIconBase : ButtonControlBase<PaidShopIconBase>
    {
        #region "私たちのメンバー"
        //-------------------------------------------
        // 非公開のフィールド
        //-------------------------------------------
        [SerializeField]
        private Text _titleText;    // タイトルテキスト

        /// <summary>
        /// Written only in the branches that activate _timeRoot; when the row is hidden this text
        /// is left as it was.
        /// </summary>
        [SerializeField]
        private Text _timeText;     // 時間表示テキスト

        /// <summary>
        /// SetInfo toggles this whole object, not just the text, to show or hide the time row.
        /// </summary>
        [SerializeField]
        private GameObject _timeRoot;   // 時間表示のルートオブジェクト

        [SerializeField]
        private Image _badgeIcon;   // バッジアイコン

        //-------------------------------------------
        // 非公開のプロパティ
        //-------------------------------------------
        /// <summary>
        /// タイトルテキスト
        /// </summary>
        protected Text titleText
        {
            // The fields are serialized and assigned in the Inspector, and these getters give
            // subclasses read-only access to them.
            get { return _titleText; }
        }

        /// <summary>
        /// 時間表示テキスト
        /// </summary>
        protected Text timeText
        {
            get { return _timeText; }
        }

        /// <summary>
        /// 時間表示のルートオブジェクト
        /// </summary>
        protected GameObject timeRoot
        {
            get { return _timeRoot; }
        }

        /// <summary>
        /// バッジアイコン
        /// </summary>
        protected Image badgeIcon
        {
            get { return _badgeIcon; }
        }
        #endregion

        #region "所有者メンバー"
        //-------------------------------------------
        // 所有者に管理されるアクセサーとメソッド
        //-------------------------------------------
        /// <summary>
        /// アイコンの種類
        /// </summary>
        /// <value>The type.</value>
        public IconType type { get; private set; }

        /// <summary>
        /// ガチャ詳細情報
        /// </summary>
        /// <value>The gacha detail info.</value>
        public GachaDetailInfo gachaDetailInfo { get; private set; }

        /// <summary>
        /// プロダクトデータ
        /// </summary>
        /// <value>The product data.</value>
        public ProductData productData { get; private set; }

        /// <summary>
        /// Gets the product identifier.
        /// </summary>
        /// <value>The product identifier.</value>
        public int productId
        { 
            get 
            {
                // The gacha record is checked first, so if both SetInfo overloads have been
                // called, gacha_id wins. A result of 0 means neither record has been assigned.
                if (gachaDetailInfo != null)
                {
                    return gachaDetailInfo.gacha_id;
                }
                else if (productData != null)
                {
                    return productData.product_id;
                }

                return 0;
            }
        }

        /// <summary>
        /// バッジ表示フラグ
        /// </summary>
        /// <value><c>true</c> if badge enable; otherwise, <c>false</c>.</value>
        public virtual bool badgeEnable 
        { 
            // activeSelf reads the badge object's own flag, so this can be true while a parent
            // object is inactive.
            get { return badgeIcon.gameObject.activeSelf; }
            protected set
            {
                // The setter is protected, so outside callers go through SetBadgeEnable, which
                // also refits the title.
                badgeIcon.gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// バッジ表示状態を設定する
        /// </summary>
        /// <param name="isOn">On/Off</param>
        public void SetBadgeEnable(bool isOn)
        {
            // タイトルテキストのバッジ表示状態の切り替え
            badgeEnable = isOn;

            // タイトルがバッジアイコンで隠れないように
            // サイズを再計算する
            UIUtil.FitTextParentRect(titleText, false, true);
        }

        /// <summary>
        /// ガチャ情報から表示情報を登録する
        /// </summary>
        /// <param name="info">Info.</param>
        public virtual void SetInfo(GachaDetailInfo info)
        {
            // ----ガチャ情報----
            gachaDetailInfo = info;

            // タイプの決定
            switch (info.category_id)
            {
                // The Free and WebView categories map straight to their types, and every other
                // category is split by inGameGachaElement below.
                case GachaWindowManager.GachaCategory.Free:
                    type = IconType.FreeGacha;
                    break;

                case GachaWindowManager.GachaCategory.WebView:
                    type = IconType.WebView;
                    break;

                default:
                    {
                        // A gacha with no inGameGachaElement becomes Gacha, and one that has it
                        // becomes GameGacha.
                        if (info.inGameGachaElement == null)
                        {
                            type = IconType.Gacha;
                        }
                        else
                        {
                            type = IconType.GameGacha;
                        }
                    }
                    break;
            }

            titleText.text = info.name;

            // 時間表示の決定
            string limitString = PaidShopUtil.GetLimitString(info.purchase_end_date, info.sale_limit_date); // 販売終了時間めもり

            // A null or empty limit string hides the time row. After either branch, this overload
            // always clears the badge.
            if(string.IsNullOrEmpty(limitString))
            {
                // 時間表示オフ
                timeRoot.SetActive(false);
            }
            else
            {
                // 時間表示オン
                timeRoot.SetActive(true);
                timeText.text = limitString;
            }

            // 限定表示アイコンの制御
            badgeEnable = false;
        }

        /// <summary>
        /// 商品情報から表示情報を登録する
        /// </summary>
        /// <param name="info">Info.</param>
        public virtual void SetInfo(ProductData info)
        {
            // ----商品情報----
            productData = info;

            // product_type is compared with the string returned by Module.gxo. A match takes the
            // Cource branch, and any other value, null included, takes the Item branch.
            if (info.product_type != Module.gxo<string>(1337409468u))
            {
                // ----アイテム表示----
                type = IconType.Item;

                titleText.text = info.name;

                // 購入時間
                string limitString = PaidShopUtil.GetLimitString(info.purchase_end_date, info.sale_limit_date);

                // Unlike the gacha overload, the badge is cleared only when there is no limit
                // string. With a limit, badgeEnable keeps its previous state.
                if (string.IsNullOrEmpty(limitString))
                {
                    timeRoot.SetActive(false);
                    badgeEnable = false;
                }
                else
                {
                    timeRoot.SetActive(true);
                    timeText.text = limitString;
                }
            }
            else
            {
                // ----コース表示（、チャージ表示）----
                type = IconType.Cource;

                titleText.text = info.name;

                // 購入時間
                string limitString = PaidShopUtil.GetLimitString(info.purchase_end_date, info.sale_limit_date);

                // Same steps as the Item branch; only the assigned type differs.
                if (string.IsNullOrEmpty(limitString))
                {
                    timeRoot.SetActive(false);
                    badgeEnable = false;
                }
                else
                {
                    timeRoot.SetActive(true);
                    timeText.text = limitString;
                }
            }
        }

        /// <summary>
        /// リソースを読み込む
        /// </summary>
        /// <param name="manager">Manager.</param>
        public virtual void RequestResource(PaidShopImageManager manager)
        {
        }

        /// <summary>
        /// リソースを解放する
        /// </summary>
        /// <param name="manager">Manager.</param>
        public virtual void ReleaseResource(PaidShopImageManager manager)
        {
        }

        /// <summary>
        /// 価格表示を更新する
        /// </summary>
        public virtual void UpdatePrice()
        {
        }
        #endregion
    }
}
