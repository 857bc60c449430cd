/*
 * Shows the items the harvest manager holds for acceptance as a paged reward box, and lets the
 * player accept one item or all of them. Choosing one item hides this window and the bag window
 * and opens an accept dialog. When that dialog closes, the list is reloaded on OK; otherwise only
 * the bag window is re-initialised. Accept-all passes everything through the manager and then
 * shows one of two windows: a result window if nothing failed, or a message if any item failed.
 * Both harvest_manager and harvest_item_select_bag_window must be assigned before InfoUpdate runs
 * or any click arrives.
 */
using System.Collections;
using UnityEngine;

namespace GuildRoomField
{
    /// <summary>
    /// 収穫アイテムの受取りダンジョン報酬Windowのクラス
    /// </summary>
    public class HarvestItemSelectWindow : ChallengeDungeonRewardBoxWindow
    {
        public static readonly string kResourcePath = "";

        private HarvestItemSelectBagWindow m_harvest_item_select_bag_window;
        private IHarvestManager m_harvest_manager;

        public HarvestItemSelectBagWindow harvest_item_select_bag_window
        {
            // Also stores the bag in the base class's cd_reward_bag, so the base window and this
            // class use the same bag window.
            set { m_harvest_item_select_bag_window = value; cd_reward_bag = value; }
        }

        public IHarvestManager harvest_manager
        {
            set { m_harvest_manager = value; }
        }

        public bool is_empty
        {
            get
            {
                // True both before any items were loaded (null) and when the loaded array has no
                // entries.
                if (box_items == null)
                {
                    return true;
                }
                else
                {
                    return box_items.Length == 0;
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // Assigned after base.Awake so the base initialisation has already run when the title
            // is set.
            title_text = StringTable.GetStringTable((StringTable.TableData)4769);
        }

        protected override IEnumerator InfoUpdate()
        {
            // The box contents come straight from the manager, so this dereferences
            // m_harvest_manager and fails if it was never assigned.
            box_items = m_harvest_manager.accept_items;

            // The page count is recomputed before the bar is drawn, because the number of items
            // may have changed since the last update.
            UpdateMaxPage();

            UpdateBar(bar_page_control.NowPage);

            // The coroutine ends at once; all work is done synchronously on its first step.
            yield break;
        }

        protected override void SelectExec(CatalogItemInfo in_item)
        {
            // Entries with item_no 0 or below are ignored, and neither window is hidden.
            if (in_item.item_no <= 0)
            {
                return;
            }

            // The manager records the chosen item before the accept dialog opens.
            m_harvest_manager.accept_request_item = in_item;

            m_harvest_item_select_bag_window.gameObject.SetActive(false);

            gameObject.SetActive(false);

            HarvestItemSelectAcceptWindow.Create((in_res) =>
            {
                // The bag window is shown again whatever the dialog result; this window comes back
                // only on OK.
                m_harvest_item_select_bag_window.gameObject.SetActive(true);

                if (in_res == GameConstants.WindowResult.OK)
                {
                    gameObject.SetActive(true);
                    StartCoroutine(InfoUpdate());
                }
                else
                {
                    // On any result other than OK this window stays hidden, and the bag window
                    // rebuilds itself.
                    StartCoroutine(m_harvest_item_select_bag_window.Init());
                }
            },
            in_item,
            m_harvest_manager,
            transform.parent.gameObject);
        }

        public override void OnChildClick(GameObject component)
        {
            string name = component.name;

            // Only the child named "AcceptAll" reacts; clicks on other children are ignored.
            if (name != null && name == "AcceptAll")
            {
                AcceptAllTask();
            }
        }

        private void AcceptAllTask()
        {
            m_harvest_manager.AcceptAll((success_items, failure_items) =>
            {
                if (failure_items.Length <= 0) // すべてのアイテムを受け渡し完了した場合、受け取ったアイテム情報を表示する
                {
                    HarvestResultWindow result_window = null;

                    // The result window is created under the same parent as this window.
                    result_window = CommonApiBase.CreateUi(transform.parent.gameObject, GameConstants.UI_ROOT_PATH, HarvestResultWindow.kResourcePath, false)
                                        .GetComponent<HarvestResultWindow>();

                    HarvestInfo[] info = new HarvestInfo[success_items.Length];
                    // The loop runs backwards but writes each entry at its own index, so info
                    // keeps the order of success_items; each item is also reported to quest
                    // progress.
                    for (int i = info.Length - 1; i >= 0; i--)
                    {
                        info[i] = new HarvestInfo
                                  {
                                      item_id = success_items[i].item_no,
                                      amount = success_items[i].item_amount
                                  };

                        SceneManager.questProgressManager.SetTargetItemInfo(info[i].item_id, info[i].amount);
                    }
                    result_window.SetHarvestResult(info);
                    // Closing the result window closes the bag window as well.
                    result_window.callback = () => m_harvest_item_select_bag_window.CloseWindow();

                    // Both windows are hidden while the result window is open.
                    m_harvest_item_select_bag_window.gameObject.SetActive(false);
                    gameObject.SetActive(false);
                }
                else // 受け渡せなかったアイテムがある場合
                {
                    // On confirmation both windows are shown again, and both the list and the bag
                    // are reloaded, because some items stayed unaccepted.
                    OKWindowWithMultiMessage.Create(() =>
                                                    {
                                                        m_harvest_item_select_bag_window.gameObject.SetActive(true);
                                                        gameObject.SetActive(true);

                                                        StartCoroutine(InfoUpdate());
                                                        StartCoroutine(m_harvest_item_select_bag_window.Init());
                                                    },
                                                    StringTable.GetStringTable((StringTable.TableData)4843),
                                                    StringTable.GetStringTable((StringTable.TableData)4841));
                }
            });
        }
    }
}
