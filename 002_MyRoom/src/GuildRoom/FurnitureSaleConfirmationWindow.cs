/*
 * Create instantiates the prefab under the UI root, fills the name list and total through
 * SetFurnitures, then stores the callback. Awake first shows a zero total, which SetFurnitures
 * replaces. Start sets the fixed texts, links both buttons to this panel and builds focus over the
 * list collider and the two buttons. Either button or the back key invokes the callback once and
 * destroys the window.
 */
namespace GuildRoom
{
    using UnityEngine;
    using System;

    /// <summary>
    /// Confirmation dialog listing the pieces to sell with their total sale value; the caller gets
    /// true on sale, false on cancel or back key.
    /// </summary>
    public class FurnitureSaleConfirmationWindow : UiPanelControl
    {
        public static readonly string kResourcePath = "Prefabs/Ui/GuildRoom/FurnitureSaleConfirmationWindow";

        [SerializeField]
        private UILabel m_title_label;
        [SerializeField]
        private UILabel m_sale_furniture_label;
        [SerializeField]
        private UILabel m_furnitures_label;
        [SerializeField]
        private UILabel m_total_label;
        [SerializeField]
        private UILabel m_total_value_label;
        [SerializeField]
        private UILabel m_message_label;
        [SerializeField]
        private UILabel m_sale_button_label;
        [SerializeField]
        private UILabel m_cancel_button_label;
        [SerializeField]
        private GameObject m_scroll_collider;

        private UIFocusableComponent m_focus;
        /// <summary>
        /// Set through call_back. If it is null, the window still closes without notifying anyone.
        /// </summary>
        private Action<bool> m_call_back;

        public static FurnitureSaleConfirmationWindow Create( Action<bool> dst, Furniture[] furnitures )
        {
            var result = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, kResourcePath, false ).GetComponent<FurnitureSaleConfirmationWindow>();

            result.SetFurnitures( furnitures );

            // Stored after SetFurnitures, which does not use it.
            result.call_back = dst;

            return result;
        }

        public Action<bool> call_back
        {
            set
            {
                m_call_back = value;
            }
        }

        protected string furnitures_label_text
        {
            set
            {
                m_furnitures_label.text = value;
            }
        }

        protected string total_value_label_text
        {
            set
            {
                m_total_value_label.text = value;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // Formats zero into the string-table template until SetFurnitures supplies the real
            // sum.
            m_total_value_label.text = string.Format( StringTable.GetStringTable( StringTable.TableData.FURNITURE_SALE_BASE_SALE_GP ), 0 );
        }
        
        public virtual void SetFurnitures( Furniture[] Furnitures )
        {
            // index is the running sale_gp total, not a position. For two pieces worth 100 and 250
            // it ends at 350.
            var index = 0;
            var furnitures_name = string.Empty;

            foreach ( var furniture in Furnitures )
            {
                var element = furniture.furniture_element;

                // A piece with no furniture_element is left out of both the name list and the
                // total.
                if ( element == null )
                {
                    continue;
                }

                index += element.sale_gp;

                // Each name is followed by a newline, so the label shows one piece per line and
                // ends with a trailing newline.
                furnitures_name = furnitures_name + element.name + "\n";
            }
            m_furnitures_label.text = furnitures_name;

            m_total_value_label.text = string.Format( StringTable.GetStringTable( StringTable.TableData.FURNITURE_SALE_BASE_SALE_GP ), index );
        }

        private void Start()
        {
            // Each button object is the parent of its label, and the labels only supply its text.
            m_sale_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            m_cancel_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

            m_title_label.text = StringTable.GetStringTable( StringTable.TableData.FURNITURE_SALE_SALE_CONFIRMATION_TITLE );
            m_sale_furniture_label.text = StringTable.GetStringTable( StringTable.TableData.FURNITURE_SALE_SALE_FURNITURE_NAME );
            m_total_label.text = StringTable.GetStringTable( StringTable.TableData.FURNITURE_SALE_TOTAL_STATUS );
            m_message_label.text = StringTable.GetStringTable( StringTable.TableData.FURNITURE_SALE_CONFIRMATION_MESSAGE );
            m_sale_button_label.text = StringTable.GetStringTable( StringTable.TableData.FURNITURE_SALE_YES );
            m_cancel_button_label.text = StringTable.GetStringTable( StringTable.TableData.DEFAULT_NO );

            // Focus is built after the texts and links are set.
            UpdateFocusObjects();
        }

        public override void OnChildClick( GameObject component )
        {
            // The sale button reports true to the callback and closes this window, so its sale is
            // sent once.
            if ( component == m_sale_button_label.transform.parent.gameObject )
            {
                if ( m_call_back != null )
                {
                    m_call_back( component == m_sale_button_label.transform.parent.gameObject );
                }
                Destroy( this.gameObject );
            }

            // The cancel button reports false and destroys the window, as the back key does.
            if ( component == m_cancel_button_label.transform.parent.gameObject )
            {
                OnBackKey();
            }
        }

        public override void OnBackKey()
        {
            if ( m_call_back != null )
            {
                m_call_back( false );
            }
            Destroy( this.gameObject );
        }

        private void UpdateFocusObjects()
        {
            // Focus order is the scroll collider first, then sale, then cancel.
            var focus_objects = new GameObject[]{m_scroll_collider
                                                ,m_sale_button_label.transform.parent.gameObject
                                                ,m_cancel_button_label.transform.parent.gameObject};

            if ( m_focus != null )
            {
                // Destroyed immediately so the old focus controller is gone before the new one is
                // created on this window.
                DestroyImmediate( m_focus.gameObject );
            }

            m_focus = UIFocusableComponent.CreateAndSetFocus( focus_objects, UIFocusableComponent.OperationMode.NORMAL, this.gameObject );
        }
    }
}
