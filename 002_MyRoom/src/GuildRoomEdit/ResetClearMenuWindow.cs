/*
 * Shows the reset/clear menu window of the guild room editor. Its left-hand menu switches to the
 * deploy or publish windows. Its right-hand panel holds reset and clear buttons that open their
 * own windows. Awake adds only the window-change commands, for deploy, publish menu, reset and
 * clear, so SetWindowFactory may run any time after Awake. Start adds the close command and the
 * click hooks for all six buttons, sets the label texts and builds horizontal focus navigation.
 * Clicks and the back key run the button command found on the clicked or close button object.
 */
using UnityEngine;

namespace GuildRoomEdit
{
public class ResetClearMenuWindow : UiPanelControl
{
  [SerializeField]
  UILabel m_left_title_label;
  [SerializeField]
  UILabel m_deploy_menu_button_label;
  [SerializeField]
  UILabel m_reset_clear_menu_button_label;
  [SerializeField]
  UILabel m_publish_menu_button_label;
  [SerializeField]
  UILabel m_close_button_label;

  [SerializeField]
  UILabel m_right_title_label;
  [SerializeField]
  UILabel m_reset_button_label;
  [SerializeField]
  UILabel m_reset_message_label;
  [SerializeField]
  UILabel m_clear_button_label;
  [SerializeField]
  UILabel m_clear_message_label;

  /// <summary>
  /// Created by UpdateFocusObjects and kept so a later rebuild can destroy it first.
  /// </summary>
  UIFocusableComponent m_focus;

  public static readonly string kResourcePath = "UI/GuildRoomEdit/ResetClearMenuWindow";

  /// <summary>
  /// Unlike PublishMenuWindow, this Awake sets no label texts and adds no click hooks; both happen
  /// in Start.
  /// </summary>
  protected override void Awake()
  {
    base.Awake();
    // The reset/clear menu button gets no ChangeWindowComponent, so clicking it does not change
    // windows.
    m_deploy_menu_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(this.gameObject, (int)IWindowFactory.Create.DeployMenu);
    m_publish_menu_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(this.gameObject, (int)IWindowFactory.Create.PublishMenu);
    m_reset_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(this.gameObject, (int)IWindowFactory.Create.ResetWindow);
    m_clear_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(this.gameObject, (int)IWindowFactory.Create.ClearWindow);
  }

  /// <summary>
  /// Four commands share the factory. It must be called after Awake, since before then GetComponent
  /// finds nothing and returns null.
  /// </summary>
  public void SetWindowFactory(IWindowFactory factory)
  {
    var c1 = m_deploy_menu_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>();
    var c2 = m_publish_menu_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>();
    var c3 = m_reset_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>();
    var c4 = m_clear_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>();
    c1.window_factory = factory;
    c2.window_factory = factory;
    c3.window_factory = factory;
    c4.window_factory = factory;
  }

  /// <summary>
  /// Private and non-virtual, unlike PublishMenuWindow.Start. The close command, the click hooks,
  /// the texts and the focus setup all happen here, once per instance.
  /// </summary>
  void Start()
  {
    // Closing destroys this window's parent object.
    m_close_button_label.transform.parent.gameObject.AddComponent<CloseWindowComponent>().destroy_object = this.transform.parent.gameObject;
    // Every button, including close and the reset/clear menu button, reports clicks to this panel
    // through OnChildClick.
    m_deploy_menu_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
    m_reset_clear_menu_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
    m_publish_menu_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
    m_close_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
    m_reset_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
    m_clear_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

    m_left_title_label.text = global::StringTable.GetStringTable(StringTable.TableData._4723);
    m_deploy_menu_button_label.text = global::StringTable.GetStringTable(StringTable.TableData._4724);
    m_reset_clear_menu_button_label.text = global::StringTable.GetStringTable(StringTable.TableData._4725);
    m_publish_menu_button_label.text = global::StringTable.GetStringTable(StringTable.TableData._4726);
    m_close_button_label.text = global::StringTable.GetStringTable(StringTable.TableData._0);
    // The right title shares the string table entry of the reset/clear menu button.
    m_right_title_label.text = global::StringTable.GetStringTable(StringTable.TableData._4725);
    m_reset_button_label.text = global::StringTable.GetStringTable(StringTable.TableData._4728);
    m_reset_message_label.text = global::StringTable.GetStringTable(StringTable.TableData._4729);
    m_clear_button_label.text = global::StringTable.GetStringTable(StringTable.TableData._4730);
    m_clear_message_label.text = global::StringTable.GetStringTable(StringTable.TableData._4731);

    UpdateFocusObjects();
  }

  /// <summary>
  /// Objects without a ButtonCommandComponent are ignored.
  /// </summary>
  public override void OnChildClick(GameObject component)
  {
    var c = component.GetComponent<ButtonCommandComponent>();
    if (c != null)
    {
      c.Execute();
    }
  }

  /// <summary>
  /// Needs a ButtonCommandComponent on the close button object; otherwise GetComponent returns null
  /// and the call throws.
  /// </summary>
  public override void OnBackKey()
  {
    m_close_button_label.transform.parent.gameObject.GetComponent<ButtonCommandComponent>().Execute();
  }

  void UpdateFocusObjects()
  {
    // Horizontal focus moves through the buttons in this order: reset/clear menu, publish menu,
    // close, reset, clear, deploy.
    GameObject[] objects = new GameObject[6];
    objects[0] = m_reset_clear_menu_button_label.transform.parent.gameObject;
    objects[1] = m_publish_menu_button_label.transform.parent.gameObject;
    objects[2] = m_close_button_label.transform.parent.gameObject;
    objects[3] = m_reset_button_label.transform.parent.gameObject;
    objects[4] = m_clear_button_label.transform.parent.gameObject;
    objects[5] = m_deploy_menu_button_label.transform.parent.gameObject;

    if (m_focus != null)
    {
      // Any previous focus object is destroyed immediately, so only one is attached after the
      // rebuild.
      GameObject.DestroyImmediate(m_focus.gameObject);
    }
    m_focus = UIFocusableComponent.CreateAndSetFocus(objects, UIFocusableComponent.OperationMode.HORIZONTAL, this.gameObject);
  }
}
}
