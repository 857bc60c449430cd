/*
 * Runs a furniture shop window with a bar list of products, a status preview and price for the
 * selected one, the player's money, warehouse fill, and buy and close buttons. Callers inject the
 * buy manager, preview factory, warehouse source and money source through the Set methods. The
 * manager's id holds the current selection, which bar clicks write and money updates and buying
 * read. Buying hides the window behind a yes/no dialog and then a result dialog, after which the
 * window reappears and reloads warehouse and money.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MyRoom
{
    public class FurnitureBuyWindow : UiPanelControl
    {
        [SerializeField]
        private UILabel m_left_title_label;

        [SerializeField]
        private UILabel m_warehouse_label;

        [SerializeField]
        private UILabel m_warehouse_stack_label;

        [SerializeField]
        private UITextButton m_back_button;

        [SerializeField]
        private UILabel m_right_title_label;

        [SerializeField]
        private UILabel m_price_name_label;

        [SerializeField]
        private UILabel m_price_value_label;

        [SerializeField]
        private UILabel m_possession_name_label;

        [SerializeField]
        private UILabel m_possession_value_label;

        [SerializeField]
        private UITextButton m_buy_button;

        [SerializeField]
        private BarListManager m_bar_list;

        [SerializeField]
        private StatusPreviewUI m_status_preview;

        UIFocusableComponent m_focus;

        IFurnitureBuyManager m_furniture_buy_manager;

        IFurnitureWarehouseStackAcquisition m_warehouse_stack_acquisition;

        IPossessionMoneyAcquisition m_money_acquisition;

        IStatusPreviewInfoFactory m_furniture_status_preview_info_factory;

        /// <summary>
        /// Last money value reported by the money source; it stays 0 until the first report, so any
        /// price above 0 counts as unaffordable before then.
        /// </summary>
        int m_money;


        public static FurnitureBuyWindow Create()
        {
            return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "FurnitureBuyWindow").GetComponent<FurnitureBuyWindow>();
        }


        protected override void Awake()
        {
            base.Awake();

            // The back button's action is left empty here and assigned by SetBackButtonCommand.
            m_back_button.gameObject.AddComponent<ActionCommandComponent>();

            ActionCommandComponent buy_button_action_component = m_buy_button.gameObject.AddComponent<ActionCommandComponent>();
            buy_button_action_component.action = ClickBuyButton;

            m_right_title_label.text = string.Empty;

            m_left_title_label.text = StringTable.GetStringTable(StringTable.TableData.myroom_buy_ui_title);

            m_buy_button.SetPanelControl(this);

            m_warehouse_label.text = StringTable.GetStringTable(StringTable.TableData.myroom_buy_warehouse);

            // Shows 0 of 0 until the callback registered in SetWarehouseStack supplies real
            // counts.
            m_warehouse_stack_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.myroom_buy_warehouse_amount), 0, 0);

            m_price_name_label.text = StringTable.GetStringTable(StringTable.TableData.myroom_buy_price);

            m_price_value_label.text = string.Empty;

            m_possession_name_label.text = StringTable.GetStringTable(StringTable.TableData.my_room_buy_owned);

            m_possession_value_label.text = string.Empty;

            m_back_button.label_text = StringTable.GetStringTable(StringTable.TableData.close);

            m_back_button.SetPanelControl(this);

            m_buy_button.label_text = StringTable.GetStringTable(StringTable.TableData.my_room_buy);

            m_bar_list.SetBarClickAction(ClickFurnitureBuyBar);

            m_bar_list.list_chagne_event = this.UpdateFocus;

            // Stays disabled until a selected product's price is known to be covered by m_money.
            m_buy_button.is_enabled = false;
        }


        public void SetFurnitureBuyManager(IFurnitureBuyManager manager)
        {
            m_furniture_buy_manager = manager;
        }


        public void SetFurnitureStatusPreviewInfoFactory(IStatusPreviewInfoFactory factory)
        {
            m_furniture_status_preview_info_factory = factory;
        }


        public void SetWarehouseStack(IFurnitureWarehouseStackAcquisition warehouse_stack_acquisition)
        {
            m_warehouse_stack_acquisition = warehouse_stack_acquisition;

            GameObject game_object = this.gameObject;

            // The callback checks the captured GameObject with Unity's destroyed-object
            // comparison, so a report arriving after the window is destroyed does not touch its
            // labels.
            m_warehouse_stack_acquisition.UpdateStart(() =>
            {
                if (game_object == null)
                {
                    return;
                }

                int count = m_warehouse_stack_acquisition.furniture_count;
                int max = m_warehouse_stack_acquisition.max;
                m_warehouse_stack_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.myroom_buy_warehouse_amount), count, max);
            });
        }


        /// <summary>
        /// Wraps the caller's action so the window destroys itself right after it runs; OnBackKey
        /// goes through the same path.
        /// </summary>
        public void SetBackButtonCommand(Action dst)
        {
            m_back_button.GetComponent<ActionCommandComponent>().action = () =>
            {
                dst();
                GameObject.Destroy(this.gameObject);
            };
        }


        /// <summary>
        /// Replaces the list contents, then rebuilds focus so navigation covers the new bars.
        /// </summary>
        public void SetProducts(FurnitureBuyBar.BarMetaData[] meta_datas)
        {
            m_bar_list.meta_datas = meta_datas;

            m_bar_list.FirstBarClick();

            UpdateFocus();
        }


        /// <summary>
        /// Each money report also recomputes buy availability for the selected id, so
        /// SetFurnitureBuyManager must be called first. For example, money 500 with price 300
        /// enables buying, and price 800 disables it.
        /// </summary>
        public void SetPossessionG(IPossessionMoneyAcquisition money_acquisition)
        {
            m_money_acquisition = money_acquisition;

            GameObject game_object = this.gameObject;

            m_money_acquisition.UpdateStart(() =>
            {
                if (game_object == null)
                {
                    return;
                }

                m_money = m_money_acquisition.possession_money;
                m_possession_value_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.myroom_buy_price_amount), m_money);

                MyRoomShopItemElement element = GlobalResources.GLOBAL_RESOURCES.myRoomShopItemData.Find(m_furniture_buy_manager.id);

                // An id missing from shop data leaves the button state unchanged.
                if (element == null)
                {
                    return;
                }

                m_buy_button.is_enabled = m_money >= element.purchase_price;
            });
        }


        void Start()
        {
            UpdateFocus();
        }


        /// <summary>
        /// Destroys the old focus object first so only one exists; runs at Start, after SetProducts
        /// and on every bar list change.
        /// </summary>
        void UpdateFocus()
        {
            if (m_focus != null) Destroy(m_focus.gameObject);
            m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
        }


        /// <summary>
        /// Focus order is product bars, back button, preview items, then buy button; subclasses may
        /// override it.
        /// </summary>
        protected virtual GameObject[] GetFocusObjects()
        {
            List<GameObject> game_objects = new List<GameObject>(m_bar_list.GetFocusObjects());

            game_objects.Add(m_back_button.gameObject);
            game_objects.AddRange(m_status_preview.GetFocusObjects());
            game_objects.Add(m_buy_button.gameObject);

            return game_objects.ToArray();
        }


        public override void OnChildClick(GameObject component) 
        {
            // Only children carrying a ButtonCommandComponent do anything when clicked; others are
            // ignored.
            ButtonCommandComponent component_ = component.GetComponent<ButtonCommandComponent>();

            if (component_ != null)
            {
                component_.Execute();
            }
        }


        /// <summary>
        /// Routes the back key through the back button so it behaves exactly like clicking close.
        /// </summary>
        public override void OnBackKey()
        {
            OnChildClick(m_back_button.gameObject);
        }


        /// <summary>
        /// Looks up the selected id again and quietly aborts if the shop entry or its item data is
        /// missing.
        /// </summary>
        void ClickBuyButton() 
        {
            MyRoomShopItemElement e = GlobalResources.GLOBAL_RESOURCES.myRoomShopItemData.Find(m_furniture_buy_manager.id);

            if (e == null)
            {
                return;
            }

            ItemElement item_element = e.item_element;

            if (item_element == null)
            {
                return;
            }

            string item_name = string.Empty;
            item_name = item_element.jpName;

            // The window stays hidden while the confirmation is open; "no" shows it again, and
            // "yes" keeps it hidden until the result dialog closes.
            this.gameObject.SetActive(false);

            YesNoWindowWithMultiMessage.Create(
                result =>
                {

                    if (result)
                    {
                        ClickFurnitureBuyYesButton(item_name);
                        return;
                    }

                    this.gameObject.SetActive(true);
                },
                "family",
                GameObject.Find(GameConstants.UI_ROOT_PATH),
                StringTable.GetStringTable(StringTable.TableData.my_room_buy),
                new string[]{ item_name, StringTable.GetStringTable(StringTable.TableData.my_room_buy__1) }, 
                StringTable.GetStringTable(StringTable.TableData.yes),
                StringTable.GetStringTable(StringTable.TableData.no)
            );
        }


        /// <summary>
        /// Buys the selected id, then shows an OK dialog with either a success message naming the
        /// item or a failure message.
        /// </summary>
        void ClickFurnitureBuyYesButton(string item_name)
        {
            GameObject game_object = this.gameObject;

            m_furniture_buy_manager.BuyStart(result =>
            {
                string[] messages = new string[2];

                if (result == ServerApiResult.GAMEAPIRESULT_OK)
                {
                    messages[0] = string.Format(StringTable.GetStringTable(StringTable.TableData.my_room_buy__0), item_name);
                    messages[1] = StringTable.GetStringTable(StringTable.TableData.my_room_buy__2);
                }
                else
                {
                    messages[0] = StringTable.GetStringTable(StringTable.TableData.myroom_get_itemlistdata_failed);
                }

                OKWindowWithMultiMessage.Create(
                    () =>
                    {
                        // Runs only if the window still exists: shows it again and re-registers
                        // the warehouse and money sources so labels and the buy button reflect the
                        // purchase.
                        if (game_object)
                        {
                            this.gameObject.SetActive(true);

                            SetWarehouseStack(m_warehouse_stack_acquisition);
                            SetPossessionG(m_money_acquisition);
                        }
                    },
                    "family",
                    GameObject.Find(GameConstants.UI_ROOT_PATH),
                    StringTable.GetStringTable(StringTable.TableData.myroom_buy_ui_title),
                    messages, 
                    StringTable.GetStringTable(StringTable.TableData.ok)
                );
            });
        }


        /// <summary>
        /// Every bar in this list must carry FurnitureBuyBar.BarMetaData, or the cast throws. An id
        /// missing from shop data leaves the previous selection, preview and price untouched.
        /// Otherwise the id becomes the manager's selection, which money updates and the buy button
        /// then use.
        /// </summary>
        void ClickFurnitureBuyBar(BarBase bar) 
        {
            FurnitureBuyBar.BarMetaData bar_meta_data = (FurnitureBuyBar.BarMetaData)bar.MetaData;

            MyRoomShopItemElement item_element = GlobalResources.GLOBAL_RESOURCES.myRoomShopItemData.Find(bar_meta_data.id);

            if (item_element == null)
            {
                return;
            }

            m_furniture_buy_manager.id = bar_meta_data.id;

            m_status_preview.SetInfo(m_furniture_status_preview_info_factory.CreateStatusPreviewInfo(item_element.item_id));

            m_price_value_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.myroom_buy_price_amount), item_element.purchase_price);

            // Compares against the last money report, which is 0 before any report arrives.
            m_buy_button.is_enabled = (m_money >= item_element.purchase_price);
        }
    }
}
