/*
 * Opens the recycle entry window. Create loads the player's unlocked items from the inventory list
 * and then from the garage, one request at a time, each behind a connect dialog. It enables the
 * coin button only if that list holds the item number configured under AVATARRECYCLE_USE_ITEMNO. A
 * click either closes the window or opens the select window or the coin window. The next window
 * receives WindowAction, so its result reaches this window's caller. This window destroys itself
 * on any click or on the back key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AvatarRecycleTopWindow : UiPanelControl
{
    [SerializeField]
    private UILabel m_TitleLabel = null;

    [SerializeField]
    private UILabel m_AvatarLabel = null;

    [SerializeField]
    private UILabel m_CoinButtonLabel = null;

    [SerializeField]
    private UIButton m_CoinButton = null;

    [SerializeField]
    private UILabel m_BackLabel = null;

    [SerializeField]
    private UILabel m_MsgLabel = null;

    /// <summary>
    /// Filled only by Init's callbacks and later passed to the coin window as the same list
    /// instance.
    /// </summary>
    List<InventoryListResponsePacket.Bag> m_ItemList = null;

    UIFocusableComponent m_FocusCom = null;

    public System.Action<GameConstants.WindowResult> WindowAction {
        get;
        set;
    }

    /// <summary>
    /// Use this instead of instantiating the prefab directly, since only this starts the loading
    /// coroutine.
    /// </summary>
    public static AvatarRecycleTopWindow Create() {
        AvatarRecycleTopWindow dialog = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "UI/Avatar/AvatarRecycleTopWindow").GetComponent<AvatarRecycleTopWindow>();
        dialog.StartCoroutine(dialog.Init());
        return dialog;
    }

    protected override void Awake() {
        base.Awake();

        // No-op default, so calls made before the caller assigns a handler do not hit a null
        // delegate.
        WindowAction = (GameConstants.WindowResult res) => {
        };

        m_ItemList = new List<InventoryListResponsePacket.Bag>();

        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Avatar_RecycleTitle);
        m_AvatarLabel.text = StringTable.GetStringTable(StringTable.TableData.Avatar_RecycleContrbution);
        m_CoinButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Avatar_RecycleButtonCoin);
        m_BackLabel.text = StringTable.GetStringTable(StringTable.TableData.Text_Exit);
        m_MsgLabel.text = StringTable.GetStringTable(StringTable.TableData.Avatar_RecycleMessage);

        SetFocus();
    }

    IEnumerator Init() {

        // Disabled until loading finishes, so the coin window cannot open with an incomplete list.
        IsCoinButton(false);

        CommonUtilBase.CreateConnectDialog();
        var request = CommonApi.GetInventoryItemListStart((InventoryListResponsePacket obj) => {
            foreach (InventoryListResponsePacket.Bag bag in obj.inBag) {
                // Locked items are left out of the list from both sources.
                if (!bag.locked) {
                    m_ItemList.Add(bag);
                }
            }
        });
        // Waiting here runs the garage request only after the inventory request finishes.
        yield return request;
        CommonUtilBase.DeleteConnectDialog();

        CommonUtilBase.CreateConnectDialog();
        var request2 = CommonApi.ListupGarageStart((InventoryListResponsePacket.Bag[] obj, int num) => {
            foreach (InventoryListResponsePacket.Bag bag in obj) {
                if (!bag.locked) {
                    m_ItemList.Add(bag);
                }
            }
        });
        yield return request2;
        CommonUtilBase.DeleteConnectDialog();

        var ret = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.AVATARRECYCLE_USE_ITEMNO);

        // Reads the first configured value; int.Parse throws if it is not an integer.
        var itemNo = int.Parse(ret.value[0]);

        foreach(InventoryListResponsePacket.Bag b in m_ItemList) {
            // One matching bag is enough, so the loop stops at the first.
            if(itemNo == b.itemNo) {
                IsCoinButton(true);
                break;
            }
        }

        yield break;
    }

    public override void OnChildClick(GameObject component) {
        string name = component.name;
        if (name == GameConstants.OVERLAY_POPUP_OFF) {
            // Reports the close to the caller. The select and coin branches leave reporting to the
            // next window.
            WindowAction(GameConstants.WindowResult.STARTSCENE_UNMOUNT);
        } else if (name == "AvatarRecycleAvatarBar") {
            AvatarRecycleSelectWindow.Create((GameConstants.WindowResult res) => {
                WindowAction(res);
            });
        } else if (name == "AvatarRecycleCoinButton") {
            AvatarRecycleCoinWindow coinWindow = AvatarRecycleCoinWindow.Create();
            coinWindow.WindowAction = WindowAction;
            coinWindow.Init(m_ItemList);
        }
        // Runs for every clicked child, including names that match no branch.
        Destroy(this.gameObject);
    }

    public override void OnBackKey() {
        WindowAction(GameConstants.WindowResult.STARTSCENE_UNMOUNT);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// ボタンを使用できるか設定
    /// </summary>
    /// <param name="flg"></param>
    private void IsCoinButton(bool flg) {
        // 押せるか
        m_CoinButton.isEnabled = flg;

        // ラベルの色
        if (flg) {
            m_CoinButtonLabel.color = Color.white;
        } else {
            m_CoinButtonLabel.color = Color.gray;
        }
    }

    /// <summary>強調するAnimation枠表示の設定</summary>
    void SetFocus() {
        // Focus moves through the avatar entry, the coin button and the back entry in list order.
        // The coin button is included even while disabled.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray
                () , UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }

    /// <summary>フォーカス対象のオブジェクトのリスト</summary>
    /// <returns>アニメーション枠のリスト</returns>
    List<GameObject> GetFocusObjList() {
        var focus_obj_list = new List<GameObject>();
        // The labels' parent objects are the focus targets, not the labels themselves.
        focus_obj_list.Add(m_AvatarLabel.transform.parent.gameObject);
        focus_obj_list.Add(m_CoinButton.gameObject);
        focus_obj_list.Add(m_BackLabel.transform.parent.gameObject);

        return focus_obj_list;
    }
}
