/*
 * Checks whether the player holds the item a quest needs to open, asks them to use it or buy it,
 * and reports the outcome through a callback. Create stores the callback and quest, and Start runs
 * InitInfo. InitInfo maps the quest's open_item_id to a configured item number and calls
 * CheckHaveOpenItem, which first claims a matching item from system mail and then searches the
 * inventory bag. Each path ends in WindowClose, which reports the result and destroys the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestOpenMenu : MonoBehaviour
{
    private InventoryListResponsePacket.Bag []Bag { get { return QuestOrderCategoryMenu.instance.Bag; } }
    private InventoryListResponsePacket.Bag []Garage { get { return QuestOrderCategoryMenu.instance.Garage; } }

    QuestElement m_questElement;

    /// <summary>
    /// Set by the CheckHaveOpenItem callbacks and passed on by WindowClose; it stays 0 when no item
    /// was found.
    /// </summary>
    long m_open_itemUniqueNo;

    Action<bool, long> m_Result = null;

    /// <summary>
    /// Start runs after Create returns, so InitInfo sees both the callback and the quest set.
    /// </summary>
    public static QuestOpenMenu Create(Action<bool, long> in_result, QuestElement _questElement)
    {
        var go = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "QuestOpenMenu");
        var ifr = go.GetComponent<QuestOpenMenu>();
        ifr.m_Result = in_result;
        ifr.m_questElement = _questElement;
        return ifr;
    }

    void Start()
    {
        StartCoroutine(InitInfo());
    }

    private IEnumerator InitInfo()
    {
        var list = GlobalResources.GLOBAL_RESOURCES.constData.FindList(GameConstants.QUEST_OPEN_ITEM);
        int resultCount = 0;
        // Each entry overwrites resultCount until one equals open_item_id. With entries 5 and 7,
        // id 7 stops at 7, and id 9 also ends holding 7, the last entry; an empty list leaves 0.
        foreach (var k in list)
        {
            resultCount = int.Parse(k.value[0]);
            if (m_questElement.open_item_id == int.Parse(k.value[0]))
            {
                break;
            }
        }

        if (resultCount > 0)
        {
            {
                // 所持しているか確認.
                bool isHaveItem = false;
                // yield return waits for the check, so isHaveItem is set before the branch below.
                yield return CheckHaveOpenItem((res, uid) =>
                {
                    isHaveItem = res;
                    m_open_itemUniqueNo = uid;
                }, resultCount);

                if (!isHaveItem)
                {
                    // 購入するウィンドウを開く.
                    QuestOpenItemBuyDialog.Create((res) =>
                    {
                        if (res == GameConstants.WindowResult.OK)
                        {
                            // After a purchase, the item is checked again by open_item_id, so a
                            // newly bought item's unique number reaches the callback.
                            StartCoroutine(CheckHaveOpenItem((have_item, uid) =>
                            {
                                m_open_itemUniqueNo = uid;
                                WindowClose(have_item);
                            }, m_questElement.open_item_id));
                        }
                        else if (res == GameConstants.WindowResult.Cancel)
                        {
                            WindowClose(false);
                        }
                        else if (res == GameConstants.WindowResult.FAILURE)
                        {
                            WindowClose(false);
                        }
                        else
                        {
                            WindowClose(false);
                        }
                    }, m_questElement);
                }
                else
                {
                    // 所持しているので使用を確認する.
                    var o = GlobalResources.GLOBAL_RESOURCES.itemData.find(resultCount);
                    // Names the held item from itemData; a yes reports true with the stored unique
                    // number.
                    YesNoExec.Create((res) =>
                    {
                        if (res)
                        {
                            WindowClose(true);
                        }
                        else
                        {
                            WindowClose(false);
                        }
                    }, StringTable.GetStringTable(StringTable.TableData.Err1037), StringTable.GetStringTable(StringTable.TableData.Err1036) + "、" + o.jpName, true);
                }
            }
        }
        else
        {
            WindowClose(false);
        }
    }

    private void WindowClose(bool b)
    {
        // Relies on m_Result being set, as Create does.
        m_Result(b, m_open_itemUniqueNo);
        Destroy(gameObject);
    }

    private IEnumerator CheckHaveOpenItem(Action<bool, long> result, int itemNo)
    {
        bool inBag = false;
        long itemUniqueNo = 0;
        // Nullable, so that no matching mail stays distinct from a found one; only the first match
        // is kept.
        MailInfo? mailInfo = null;
        CommonUtilBase.CreateConnectDialog();
        // メールアイテムからアイテムを獲得
        yield return CommonApi.MailLoadListStart(dst =>
        {
            for (int i = 0; i < dst.Length; i++)
            {
                var mail = dst[i];
                if (mail.appended_item_count > 0)
                {
                    if (mail.appended_item_no == itemNo)
                    {
                        mailInfo = mail;
                        break;
                    }
                }
            }
        }
            , MailGroup.SYSTEM);
        // 見つかった
        if (mailInfo.HasValue)
        {
            // メールからもらう
            {
                {
                    // Claims one item and ignores the response; the inventory request starts only
                    // after this finishes.
                    yield return CommonApi.MailGainItemStart(res =>
                    {
                    }, MailGroup.SYSTEM, mailInfo.Value.mail_no, 1);
                }
            }
        }
        // 倉庫から探す.
        yield return CommonApi.GetInventoryItemListStart(arg1=>{
            // Only the bag is scanned, and the first entry with itemNo supplies the unique number.
            foreach(var k in arg1.inBag) {
                if(k.itemNo == itemNo) {
                    inBag = true;
                    itemUniqueNo = k.itemUniqueNo;
                    break;
                }
            }
        });
        // The connect dialog is removed before the result is reported, whichever outcome it is.
        CommonUtilBase.DeleteConnectDialog();
        if (inBag)
        {
            result(true, itemUniqueNo);
        }
        else
        {
            result(false, 0);
        }
    }
}
