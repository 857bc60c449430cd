/*
 * Shows a panel for writing one guild notification, with a title, the guild's name, a text input,
 * and Send and Back buttons. Awake adds an action holder to each button label's parent object, and
 * the action setters look that holder up, so their actions can only be assigned once Awake has
 * run. Input text goes through the same filtering when it is read, written or submitted. Start
 * gives the input and both buttons horizontal focus navigation, and the back key is sent to the
 * Back button.
 */
using System;
using UnityEngine;


namespace GuildPushNotifications {

public class GuildWindow : UiPanelControl {
  [SerializeField] private UILabel m_title_label;
  [SerializeField] private UILabel m_guild_name_label;
  [SerializeField] private UIInput m_text_input;
  [SerializeField] private UILabel m_send_button_label;
  [SerializeField] private UILabel m_back_button_label;
  private UIFocusableComponent m_focus = null;

  public static GuildWindow Create() {
    return CommonApiBase.CreateUi(
        GameConstants.UI_ROOT_PATH,
        "GUILD_PUSH_NOTIFICATIONS_WINDOW",
        false
        ).GetComponent<GuildWindow>();
  }

  /// <summary>
  /// Write-only. It finds the ActionCommandComponent that Awake added to the label's parent, so
  /// assigning it before Awake leaves no component to set.
  /// </summary>
  public Action send_button_action {
    set {
      m_send_button_label.transform
                         .parent
                         .gameObject
                         .GetComponent<ActionCommandComponent>()
                         .action = value;
    }
  }

  public Action back_button_action {
    set {
      m_back_button_label.transform
                         .parent
                         .gameObject
                         .GetComponent<ActionCommandComponent>()
                         .action = value;
    }
  }

  /// <summary>
  /// Both directions run the text through changeString and then ReplaceInvalidChars, so callers
  /// only ever read or store the filtered form.
  /// </summary>
  public string input_text {
    get {
      return MailMakeWindow.ReplaceInvalidChars(
          GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(
            m_text_input.text));
    }
    set {
      m_text_input.text = MailMakeWindow.ReplaceInvalidChars(
          GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(value));
    }
  }

  protected override void Awake() {
    base.Awake();
    // Each button label's parent object counts as the clickable button. The action setters,
    // OnBackKey and UpdateFocus all reach the button through this same parent.
    m_send_button_label.transform
                       .parent
                       .gameObject
                       .AddComponent<ActionCommandComponent>();
    m_back_button_label.transform
                       .parent
                       .gameObject
                       .AddComponent<ActionCommandComponent>();
    m_title_label.text = StringTable.GetStringTable(
        StringTable.TableData.GUILD_PUSH_NOTIFICATIONS_WINDOW);
    m_send_button_label.text = StringTable.GetStringTable(
        StringTable.TableData.GUILD_PUSH_NOTIFICATIONS_WINDOW);
    m_back_button_label.text = StringTable.GetStringTable(
        StringTable.TableData.BACK);
    m_text_input.label.text = StringTable.GetStringTable(
        StringTable.TableData.GUILD_PUSH_NOTIFICATIONS_GUILD_INPUT_LABEL);
  }

  public void SetGuildName(string name) {
    m_guild_name_label.text = name;
  }

  private void Start() {
    UpdateFocus();
  }

  /// <summary>
  /// A clicked child without a ButtonCommandComponent is ignored.
  /// </summary>
  public override void OnChildClick(GameObject component) {
    ButtonCommandComponent button_command =
      component.GetComponent<ButtonCommandComponent>();
    if (null != button_command) {
      button_command.Execute();
    }
  }
  public override void OnChildSubmit(GameObject component) {
    // Submitting the input rewrites its text in place, using the same filtering as input_text.
    if (component == m_text_input.gameObject) {
      m_text_input.text = MailMakeWindow.ReplaceInvalidChars(
          GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(
            m_text_input.text));
    }
  }
  /// <summary>
  /// The back key acts as a click on the Back button's object, so it runs whatever
  /// back_button_action holds.
  /// </summary>
  public override void OnBackKey() {
    OnChildClick(
        m_back_button_label
        .transform
        .parent
        .gameObject);
  }

  private void UpdateFocus() {
    // This array order (input, then Send, then Back) sets the order of horizontal focus moves.
    GameObject[] targets = {
      m_text_input.gameObject,
      m_send_button_label
        .transform
        .parent
        .gameObject,
      m_back_button_label
        .transform
        .parent
        .gameObject,
    };

    // Any earlier focus object is destroyed first, so repeated calls leave only one focus handler
    // on this panel.
    if (null != m_focus) {
      GameObject.Destroy(m_focus.gameObject);
    }

    m_focus = UIFocusableComponent.CreateAndSetFocus(
        targets,
        UIFocusableComponent.OperationMode.HORIZONTAL,
        gameObject);
  }
}
}  // namespace GuildPushNotifications
