using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Shows a finished trade's outcome with texts supplied by the caller and a single OK button.
/// </summary>
public class TradeResultWindow : UiPanelControl
{
  [SerializeField]
  private UILabel TitleLabel;
  [SerializeField]
  private UILabel OkButtonLabel;
  [SerializeField]
  private UILabel ResultLabel;
  [SerializeField]
  private UILabel MessageLabel;
  [SerializeField]
  private UILabel TradeItemLabel;
  private UIFocusableComponent m_FocusCom;
  private System.Action<GameConstants.WindowResult> result;

  public static TradeResultWindow Create(
    System.Action<GameConstants.WindowResult> res,
    string title,
    string res_text,
    string mess_text,
    string item_text)
  {
    TradeResultWindow component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxl<string>(982372061U)).GetComponent<TradeResultWindow>();
    component.Init(res, title, res_text, mess_text, item_text);
    return component;
  }

  private void Init(
    System.Action<GameConstants.WindowResult> res,
    string title,
    string res_text,
    string mess_text,
    string item_text)
  {
    this.result = res;
    this.TitleLabel.text = title;
    this.OkButtonLabel.text = StringTable.GetStringTable((StringTable.TableData) 10);
    this.ResultLabel.text = res_text;
    this.MessageLabel.text = mess_text;
    this.TradeItemLabel.text = item_text;
    this.SetFocus();
  }

  public override void OnChildClick(GameObject component)
  {
    string name = component.name;
    // Only the OK button reacts; any other child click is ignored and the window stays open.
    if (name == null || !(name == Module.gxo<string>(2237303176U)))
      return;
    // The callback runs before the window is destroyed, so the caller still sees the window as
    // live inside it.
    this.result(GameConstants.WindowResult.OK);
    UnityEngine.Object.Destroy((UnityEngine.Object) this.gameObject);
  }

  private void SetFocus()
  {
    this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, this.gameObject);
  }

  public List<GameObject> GetFocusObjList()
  {
    List<GameObject> gameObjectList = new List<GameObject>();
    // The OK button is the only focusable object; it is the parent of its label, which must stay a
    // direct child.
    gameObjectList.Add(this.OkButtonLabel.transform.parent.gameObject);
    return gameObjectList;
  }
}
