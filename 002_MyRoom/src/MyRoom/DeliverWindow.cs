/*
 * Shows a list of deliverable items, lets the player confirm or cancel, and on confirm sends one
 * delivery request per chosen item through an injected IDeliverManager. SetDeliverManager and
 * SetDeliverItems must be called before the deliver button is pressed, and SetCancelButtonCommand
 * supplies what cancelling does. The confirm path hides the window, shows a message after each
 * request, waits for that message to close, and then finishes through the cancel button's command.
 * Keyboard focus is rebuilt whenever the items or the bar list change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace MyRoom
{
    public class DeliverWindow : UiPanelControl
    {
        [SerializeField] private UILabel m_title_label = null ;
        [SerializeField] private UILabel m_message_label1 = null ;
        [SerializeField] private UILabel m_message_label2 = null ;
        [SerializeField] private UITextButton m_deliver_button = null ;
        [SerializeField] private UITextButton m_cancel_button = null ;
        [SerializeField] private BarListManager m_bar_list = null ;

        private UIFocusableComponent m_focus = null;

        private IDeliverManager m_deliver_manager;

        private DeliverBar.BarMetaData[] m_meta_datas = null;

        public static DeliverWindow Create() {
            return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Prefab/MyRoom/UI/SelectDeliverWindow").GetComponent<DeliverWindow>();
        }

        protected override void Awake()
        {
            base.Awake();
            // The cancel button gets an empty command component here; its action is only filled in
            // by SetCancelButtonCommand.
            m_deliver_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickDeliverButton ;
            m_cancel_button.gameObject.AddComponent<ActionCommandComponent>() ;

            m_title_label.text = StringTable.GetStringTable(StringTable.TableData.TreeDeliver_TitleMessage);
            m_message_label1.text = StringTable.GetStringTable(StringTable.TableData.TreeDeliver_Message1);
            m_message_label2.text = StringTable.GetStringTable(StringTable.TableData.TreeDeliver_Message2);
            m_deliver_button.label_text = StringTable.GetStringTable(StringTable.TableData.Common_HaveOK);

            m_cancel_button.label_text = StringTable.GetStringTable(StringTable.TableData.Common_Cancel);
            // When the bar list changes, the focus set is rebuilt so it covers the current bars.
            m_bar_list.list_chagne_event = UpdateFocus ;
        }

        public void SetDeliverManager(IDeliverManager deliver_manager) {
            m_deliver_manager = deliver_manager ;
        }

        public void SetDeliverItems(DeliverBar.BarMetaData[] meta_datas) {
            m_meta_datas = meta_datas;
            m_bar_list.meta_datas = meta_datas;
            UpdateFocus();
        }

        /// <summary>
        /// The supplied action runs first, then the window destroys itself.
        /// </summary>
        public void SetCancelButtonCommand(System.Action dst) {
            m_cancel_button.GetComponent<ActionCommandComponent>().action = () => {
                dst();
                MonoBehaviour.Destroy(gameObject);
            } ;
        }

        private void Start()
        {
            UpdateFocus();
        }

        private void UpdateFocus() {
            // The previous focus object is destroyed before a new one is made, so only one focus
            // set exists at a time.
            if (m_focus != null) {
                MonoBehaviour.Destroy(m_focus.gameObject);
            }
            m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.NORMAL, gameObject) ;
        }

        /// <summary>
        /// Bars come first in focus order, followed by the deliver button and then the cancel
        /// button.
        /// </summary>
        protected virtual GameObject[] GetFocusObjects() {
            var dst = new List<GameObject>(m_bar_list.GetFocusObjects());
            dst.AddRange(new GameObject[] { m_deliver_button.gameObject, m_cancel_button.gameObject });
            return dst.ToArray();
        }

        /// <summary>
        /// Only children carrying a ButtonCommandComponent react. Clicks on anything else are
        /// ignored.
        /// </summary>
        public override void OnChildClick(GameObject component)
        {
            var button_command = component.GetComponent<ButtonCommandComponent>();
            if (button_command != null) {
                button_command.Execute();
                return;
            }
        }

        public override void OnBackKey()
        {
            OnChildClick(m_cancel_button.gameObject);
        }

        private void ClickDeliverButton() {
            // The coroutine runs on CommonUtilBase rather than on this object, because the task
            // deactivates this gameObject, and Unity stops coroutines on inactive objects.
            CommonUtilBase.StartCoroutine(ClickDeliverButtonTask()) ;
        }

        private IEnumerator ClickDeliverButtonTask() {
            gameObject.SetActive(false);

            for (int i = 0 ; i < m_meta_datas.Length ; ++ i) {
                var meta_data = m_meta_datas[i];
                // Items with a count of zero or less send no request and show no message.
                if (meta_data.deliver_count <= 0) {
                    continue;
                }

                // The same manager is reused for every item, so its id and amount are overwritten
                // before each DeliverStart.
                m_deliver_manager.item_id = meta_data.item_id ;
                m_deliver_manager.item_amount = meta_data.deliver_count ;

                // Starts as None, so if the callback never reports OK, the start message is kept.
                var result = ServerApiResult.None;
                yield return m_deliver_manager.DeliverStart( (deliver_result) => { result = deliver_result; });

                var item_name = string.Empty;
                var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(meta_data.item_id);
                if (item != null) {
                    item_name = item.jpName;
                }

                var ok_message = StringTable.GetStringTable(StringTable.TableData.Common_HaveOK);
                // The start message is the default. It is replaced by the item message only when
                // the server returns GAMEAPIRESULT_OK.
                var item_message = string.Format(StringTable.GetStringTable(StringTable.TableData.TreeDeliver_OK_Start_Message), item_name);
                if (result == ServerApiResult.GAMEAPIRESULT_OK) {
                    item_message = string.Format(StringTable.GetStringTable(StringTable.TableData.TreeDeliver_OK_Item_Message), item_name);
                }
                // The task waits one frame at a time until ok_window reads as null, so each
                // message is shown one after another.
                var ok_window = OKWindowWithMultiMessage.Create(()=>{}, ok_message, item_message);

                while(ok_window != null) yield return null ;
            }
            // After all items are processed, the cancel button's command runs, which closes the
            // window.
            OnChildClick(m_cancel_button.gameObject);
        }
    }
}
