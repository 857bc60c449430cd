using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TradeReplyWindow : UiPanelControl
{
  [SerializeField]
  private UILabel TitleLabel;
  [SerializeField]
  private UILabel StartButtonLabel;
  [SerializeField]
  private UILabel CancelButtonLabel;
  [SerializeField]
  private UILabel BackButtonLabel;
  [SerializeField]
  private UILabel ItemTextLabel;
  [SerializeField]
  private UILabel SumTextLabel;
  [SerializeField]
  private UILabel TextLabel;
  [SerializeField]
  private UILabel AddressLabel;
  [SerializeField]
  private UILabel PlayerNoLabel;
  [SerializeField]
  private UILabel SumLabel;
  [SerializeField]
  private TradeItemBar[] selectItemBar;
  private TradeListResponse.TradeDisplayInfo tradeInfo;
  private UIFocusableComponent m_FocusCom;
  private System.Action<GameConstants.WindowResult> result;
  private readonly string SELECT_METHOD_NAME = nameof(SelectExec);
  private readonly Color32 OFF_BUTTON_COLOR = new Color32((byte)121, (byte)121, (byte)121, (byte)255);

  public static TradeReplyWindow Create(
    System.Action<GameConstants.WindowResult> res,
    TradeListResponse.TradeDisplayInfo info,
    string name,
    int playerNo)
  {
    TradeReplyWindow component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxl<string>(707319266U)).GetComponent<TradeReplyWindow>();
    component.Init(res, info, name, playerNo);
    return component;
  }

  private void Init(
    System.Action<GameConstants.WindowResult> res,
    TradeListResponse.TradeDisplayInfo info,
    string name,
    int playerNo)
  {
    this.result = res;
    this.tradeInfo = info;
    this.TitleLabel.text = StringTable.GetStringTable((StringTable.TableData) 3084);
    this.CancelButtonLabel.text = StringTable.GetStringTable((StringTable.TableData) 2);
    this.ItemTextLabel.text = StringTable.GetStringTable((StringTable.TableData) 3063);
    this.PlayerNoLabel.text = string.Format(Module.gxp<string>(3793475233U), (object) StringTable.GetStringTable((StringTable.TableData) 3059), (object) playerNo);
    // The coroutine runs synchronously up to its first yield, so the sum and non-weapon slots are
    // filled before the remaining labels are set.
    this.StartCoroutine(this.InfoUpdate());
    this.StartButtonLabel.text = StringTable.GetStringTable((StringTable.TableData) 1091);
    this.BackButtonLabel.text = StringTable.GetStringTable((StringTable.TableData) 1);
    this.SumTextLabel.text = StringTable.GetStringTable((StringTable.TableData) 3064);
    this.TextLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData) 3085), (object) name);
    this.AddressLabel.text = name;
    this.SetFocus();
  }

  private IEnumerator InfoUpdate()
  {
    // The shown sum is the offered money minus the commission, e.g. money 1000 and commission 50
    // give 950.
    this.SumLabel.text = CommonUtil.GetTextOfMoneyAmount(this.tradeInfo.money - this.tradeInfo.commission_amount, true) + Module.gxn<string>(1059982662U);
    MinimumItemInfo[] items = this.tradeInfo.itemS;
    for (int i = 0; i < this.selectItemBar.Length; i++)
    {
      ItemElement itemElement = null;
      // A slot gets an item only when the offer has an entry at that index with a positive item
      // number and amount; extra slots and unknown items fall through to the empty, greyed-out
      // state.
      if (i < items.Length && items[i].item_no > 0 && items[i].item_amount > 0)
        itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(items[i].item_no);
      // Empty slots keep no Bag, so SelectExec returns early for them and no detail window opens.
      if (itemElement == null)
      {
        this.selectItemBar[i].SetBag(null, 0);
        this.selectItemBar[i].SetLabel(string.Empty, string.Empty);
        this.selectItemBar[i].ButtonOffMode(this.OFF_BUTTON_COLOR);
        continue;
      }
      InventoryListResponsePacket.Bag bag = default(InventoryListResponsePacket.Bag);
      bag.itemNo = items[i].item_no;
      bag.itemUniqueNo = items[i].item_uid;
      bag.itemCount = items[i].item_amount;
      bag.locked = false;
      // Weapons wait for a server lookup before the bar is filled, so later slots stay unset until
      // each earlier weapon lookup finishes.
      if (itemElement.isWeapon)
        yield return CommonUtil.GetWeaponUniqueInfoInAuction(items[i].item_uid, 0L, (uid, res) => bag.uneven_reduce = res.weapon_type);
      this.selectItemBar[i].SetBag(bag, bag.itemCount);
      this.selectItemBar[i].SetEventReceiver(this.gameObject, this.SELECT_METHOD_NAME);
      this.selectItemBar[i].Index = i;
    }
  }

  /// <summary>
  /// Called by the item bars through the event method name registered in InfoUpdate.
  /// </summary>
  private void SelectExec(int index)
  {
    InventoryListResponsePacket.Bag? bag = this.selectItemBar[index].Bag;
    if (!bag.HasValue)
      return;
    // The reply window is hidden while the detail window is open and shown again whichever result
    // the detail window returns; hiding stops the slots' fill, so it runs again.
    this.gameObject.SetActive(false);
    TradeItemDetailWindow.Create(res =>
    {
      this.gameObject.SetActive(true);
      this.StartCoroutine(this.InfoUpdate());
    }, bag.Value);
  }

  public override void OnChildClick(GameObject component)
  {
    this.StartCoroutine(this.OnClickTask(component));
  }

  protected virtual IEnumerator OnClickTask(GameObject component)
  {
    string name = component.name;
    if (name != null)
    {
      if (name == Module.gxl<string>(3225062297U))
      {
        // Accounts whose language is blocked from trading get only a notice, and the window
        // reappears once it is dismissed.
        if (!GameConstants.CheckAccountTradeBlockLang(StringTable.languageType))
        {
          YesNoExec.Create(res =>
          {
            if (!res)
              return;
            // Accepting only reports Yes to the caller; the caller carries out the acceptance.
            this.result(GameConstants.WindowResult.YES);
            Object.Destroy((Object) this.gameObject);
          }, StringTable.GetStringTable((StringTable.TableData) 3083), StringTable.GetStringTable((StringTable.TableData) 3086));
        }
        else
        {
          this.gameObject.SetActive(false);
          OkWindowExec.Create(res => this.gameObject.SetActive(true), StringTable.GetStringTable((StringTable.TableData) 5), StringTable.GetStringTable((StringTable.TableData) 7));
        }
      }
      else if (name == Module.gxo<string>(3542977709U))
      {
        YesNoExec.Create(res =>
        {
          if (!res)
            return;
          // Refusing goes to the server here; the result window and the Cancel report follow
          // whatever ServerApiResult comes back, since it is not checked.
          CommonUtilBase.CreateConnectDialog();
          CommonApi.TradeRefuseStart(s_res =>
          {
            CommonUtilBase.DeleteConnectDialog();
            OkWindowExec.Create(o_res =>
            {
              // The caller receives Cancel both after a refusal and on a plain close, so it cannot
              // tell them apart from the result alone.
              this.result(GameConstants.WindowResult.Cancel);
              Object.Destroy((Object) this.gameObject);
            }, StringTable.GetStringTable((StringTable.TableData) 3100), StringTable.GetStringTable((StringTable.TableData) 3088));
          }, this.tradeInfo.display_no);
        }, StringTable.GetStringTable((StringTable.TableData) 3083), StringTable.GetStringTable((StringTable.TableData) 3087));
      }
      else if (name == Module.gxn<string>(2662823938U))
      {
        this.result(GameConstants.WindowResult.Cancel);
        Object.Destroy((Object) this.gameObject);
      }
    }
    yield break;
  }

  public override void OnBackKey()
  {
    // The back key is ignored while an overlay such as a confirmation is open, so it cannot close
    // the window underneath.
    if (OverlayUiPanelControl.isExist)
      return;
    this.result(GameConstants.WindowResult.Cancel);
    Object.Destroy((Object) this.gameObject);
  }

  private void SetFocus()
  {
    // Focus order runs left to right: every item bar, then the start, cancel and back buttons.
    this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, this.gameObject);
  }

  public List<GameObject> GetFocusObjList()
  {
    List<GameObject> gameObjectList = new List<GameObject>();
    foreach (TradeItemBar tradeItemBar in this.selectItemBar)
      gameObjectList.Add(tradeItemBar.gameObject);
    // Each button is taken as the parent of its label, so the labels must stay direct children of
    // their buttons.
    gameObjectList.Add(this.StartButtonLabel.transform.parent.gameObject);
    gameObjectList.Add(this.CancelButtonLabel.transform.parent.gameObject);
    gameObjectList.Add(this.BackButtonLabel.transform.parent.gameObject);
    return gameObjectList;
  }
}
