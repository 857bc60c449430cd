/*
 * Shows the publish menu window of the guild room editor. Its left-hand menu switches to the
 * deploy or reset/clear windows. Its right-hand panel holds a publish button. In Awake, the
 * deploy, reset/clear and publish buttons get window-change commands, and all five buttons are
 * hooked into this panel's click handling. SetWindowFactory hands one factory to those
 * window-change commands. Start adds the close command, which destroys this window's parent
 * object, and builds horizontal focus navigation. Clicks and the back key both run the button
 * command found on the relevant button object.
 */
using UnityEngine;

namespace GuildRoomEdit
{
/// <summary>
/// Each UILabel sits on a button, and the button object is taken as the label's transform parent
/// throughout.
/// </summary>
public class PublishMenuWindow : UiPanelControl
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
  UILabel m_main_message_label;
  [SerializeField]
  UILabel m_sub_message_label;
  [SerializeField]
  UILabel m_publish_button_label;

  /// <summary>
  /// Created by UpdateFocusObjects; kept so that a rebuild can destroy the previous instance first.
  /// </summary>
  UIFocusableComponent m_focus;

  public static readonly string kResourcePath = "UI/GuildRoomEdit/PublishMenuWindow";

  /// <summary>
  /// Write-only and protected, so subclasses can replace the main message after Awake has set its
  /// default text.
  /// </summary>
  protected string main_message_label_text { set { m_main_message_label.text = value; } }

  protected override void Awake()
  {
    base.Awake();
    // The publish menu button gets no ChangeWindowComponent, only a UiComponentControl, so
    // clicking it does not switch windows.
    m_deploy_menu_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(this.gameObject, (int)IWindowFactory.Create.DeployMenu);
    m_reset_clear_menu_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(this.gameObject, (int)IWindowFactory.Create.ResetClearMenu);
    m_publish_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(this.gameObject, (int)IWindowFactory.Create.PublishWindow);
    m_deploy_menu_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
    m_reset_clear_menu_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
    m_publish_menu_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
    m_publish_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
    m_close_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

    // The right title and the publish button use the same string table entry as the publish menu
    // button.
    m_left_title_label.text = global::StringTable.GetStringTable(StringTable.TableData._4723);
    m_deploy_menu_button_label.text = global::StringTable.GetStringTable(StringTable.TableData._4724);
    m_reset_clear_menu_button_label.text = global::StringTable.GetStringTable(StringTable.TableData._4725);
    m_publish_menu_button_label.text = global::StringTable.GetStringTable(StringTable.TableData._4726);
    m_close_button_label.text = global::StringTable.GetStringTable(StringTable.TableData._0);
    m_right_title_label.text = global::StringTable.GetStringTable(StringTable.TableData._4726);
    m_main_message_label.text = global::StringTable.GetStringTable(StringTable.TableData._4732);
    m_sub_message_label.text = global::StringTable.GetStringTable(StringTable.TableData._4733);
    m_publish_button_label.text = global::StringTable.GetStringTable(StringTable.TableData._4726);
  }

  /// <summary>
  /// Must run after Awake, because GetComponent returns null before the components are added there.
  /// Each of the three window-change commands receives the same factory.
  /// </summary>
  public void SetWindowFactory(IWindowFactory factory)
  {
    var c1 = m_deploy_menu_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>();
    var c2 = m_reset_clear_menu_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>();
    var c3 = m_publish_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>();
    c1.window_factory = factory;
    c2.window_factory = factory;
    c3.window_factory = factory;
  }

  /// <summary>
  /// Protected and virtual so subclasses can extend it; the close command is added here rather than
  /// in Awake.
  /// </summary>
  protected virtual void Start()
  {
    // Closing destroys the parent of this window's object, not just the panel itself.
    m_close_button_label.transform.parent.gameObject.AddComponent<CloseWindowComponent>().destroy_object = this.transform.parent.gameObject;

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
  /// Needs a ButtonCommandComponent on the close button object; without one, GetComponent returns
  /// null and the call throws.
  /// </summary>
  public override void OnBackKey()
  {
    m_close_button_label.transform.parent.gameObject.GetComponent<ButtonCommandComponent>().Execute();
  }

  void UpdateFocusObjects()
  {
    // The array order sets the sequence for horizontal focus movement: publish menu, close,
    // publish, deploy, reset/clear.
    GameObject[] objects = new GameObject[5];
    objects[0] = m_publish_menu_button_label.transform.parent.gameObject;
    objects[1] = m_close_button_label.transform.parent.gameObject;
    objects[2] = m_publish_button_label.transform.parent.gameObject;
    objects[3] = m_deploy_menu_button_label.transform.parent.gameObject;
    objects[4] = m_reset_clear_menu_button_label.transform.parent.gameObject;

    if (m_focus != null)
    {
      // Any earlier focus object is destroyed immediately, so at most one stays attached.
      GameObject.DestroyImmediate(m_focus.gameObject);
    }
    m_focus = UIFocusableComponent.CreateAndSetFocus(objects, UIFocusableComponent.OperationMode.HORIZONTAL, this.gameObject);
  }
}
}
