/*
 * Furniture-creation category window that reuses the base category window's prefab and adds a
 * label listing the recipes of the tapped category. Awake sets the fixed titles once.
 * SetFurnitureCategories stores the housing level, material items and delivery recipe ids, then
 * hands the bar metadata to the base class. A later bar tap passes those stored values and the
 * bar's category id to the global recipe lookup, and writes the formatted recipe names to the
 * label.
 */
using UnityEngine;

namespace MyRoom
{
    /// <summary>
    /// 家具作成カテゴリ選択ウィンドウ
    /// </summary>
    public class CreateCategorySelectWindow : FurnitureCategorySelectWindow
    {
        /// <summary>
        /// プレハブをレゾースしてインスタンスをもってくる
        /// </summary>
        public new static CreateCategorySelectWindow Create()
        {
            // The component is taken from the base window's prefab, so it has to be on that
            // prefab; otherwise GetComponent returns null.
            return CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "FurnitureCategorySelectWindow" ).GetComponent<CreateCategorySelectWindow>();
        }

        [SerializeField]
        UILabel m_right_title_label = null;

        [SerializeField]
        UILabel m_menu_label = null;

        [SerializeField]
        UILabel m_recipe_list_label = null;

        [SerializeField]
        Collider m_recipe_list_scroll = null;

        /// <summary>
        /// Until SetFurnitureCategories runs, a bar tap uses level 0 and the empty arrays below.
        /// </summary>
        int m_housing_level = 0;

        MyRoomRecipeCategoryElement.CATEGORY m_category;

        /// <summary>
        /// カテゴリ種選択(IN/OUT)
        /// </summary>
        public MyRoomRecipeCategoryElement.CATEGORY category
        {
            get { return m_category; }

            set { m_category = value; }
        }

        MyRoomRecipeElement.MaterialInfo[] m_items = new MyRoomRecipeElement.MaterialInfo[0];

        int[] m_delivery_recipes = new int[0];

        /// <summary>
        /// アタッチ時に一度だけ通す
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            ok_button.SetPanelControl( this );
            cancle_button.SetPanelControl( this );

            // 一度だけ通す場合は必ず以下に記述すること

            // タイトルを設定
            title_label_text    = StringTable.GetStringTable( StringTable.TableData.STRING_MY_ROOM_CONSTRUCTION );
            // (右カテゴリ)タイトルを設定
            cancle_button.label_text = StringTable.GetStringTable( StringTable.TableData.STRING_HOUSING_RETURN );
            m_right_title_label.text = StringTable.GetStringTable( StringTable.TableData.STRING_CONMENU_TITLE_FACILITY );
            // (メニュー)タイトルを設定
            m_menu_label.text        = StringTable.GetStringTable( StringTable.TableData.STRING_CONMENU_FACILITY );
            // (レシピリスト)タイトルを設定
            m_recipe_list_label.text = string.Empty;
        }

        /// <summary>
        /// 家具情報リストを設定
        /// </summary>
        public void SetFurnitureCategories( FurnitureCategoryBar.BarMetaData[] meta_datas, int housing_level, MyRoomRecipeElement.MaterialInfo[] items, int[] delivery_recipes )
        {
            // These are stored before the base call, so any later tap uses them.
            m_housing_level = housing_level;

            m_items = items;

            m_delivery_recipes = delivery_recipes;

            SetFurnitureCategories( meta_datas );
        }

        /// <summary>
        /// TabView用ボタン取得
        /// </summary>
        protected override GameObject[] GetFocusObjects()
        {
            // Copies the base focus objects and appends the recipe list scroll, so the scroll
            // comes last.
            var list = new System.Collections.Generic.List<GameObject>( base.GetFocusObjects() );

            list.Add( m_recipe_list_scroll.gameObject );

            return list.ToArray();
        }

        /// <summary>
        /// リスト要素をタップした場合の動作
        /// </summary>
        protected override void ClickFurnitureCategoryBar( BarBase bar )
        {
            base.ClickFurnitureCategoryBar( bar );

            // Throws InvalidCastException if the bar holds any other metadata type.
            var meta_data   = (FurnitureCategoryBar.BarMetaData)bar.MetaData;   // metaデータを取得

            // (レシピリスト)タイトルを設定
            var recipes = GlobalResources.GLOBAL_RESOURCES.myRoomRecipeData.FindAll( meta_data.category_id, m_housing_level, m_items, m_delivery_recipes );
            var title = string.Empty;
            // A null result leaves title empty, which clears the label.
            if ( recipes != null )
            {
                foreach ( var recipe in recipes )
                {
                    var name = recipe.create_item_name;
                    // Unnamed recipes add nothing. Named ones are formatted with the confirm
                    // string and joined with no separator, so names A and B give format(A)
                    // directly followed by format(B).
                    title += string.IsNullOrEmpty( name ) ?
                             string.Empty :
                             string.Format( StringTable.GetStringTable( StringTable.TableData.STRING_CONFIRM_RECIPE ), name );
                }
            }
            m_recipe_list_label.text = title;
        }
    }
}
