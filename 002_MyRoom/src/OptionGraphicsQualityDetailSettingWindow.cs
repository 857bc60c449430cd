/*
 * A modal window that lets the user step graphics detail levels for six categories and hands the
 * edited set back through a callback. Create instantiates the prefab and stores the callback and
 * starting elements on it, so Start can fill every label from them. Start then attaches a
 * UiComponentControl to each button, so clicks arrive in OnChildClick. OnChildClick maps the
 * clicked object's name to a button index and runs the matching handler. Each category handler
 * advances its value with GetNextCategory and refreshes that button's text. Return or the back key
 * reports the elements and destroys the window.
 */
using System;
using System.Collections.Generic; // Dictionary<,>

using UnityEngine;

public class OptionGraphicsQualityDetailSettingWindow : UiPanelControl {
  [SerializeField] private UILabel  m_TitleLabel  = null;
  [SerializeField] private GameObject m_PlayerButton = null;
  /// <summary>
  /// Each Labels pairs a category's caption label with the label on its toggle button.
  /// </summary>
  [SerializeField] private Labels     m_PlayerLabels = default;
  [SerializeField] private GameObject m_OPCButton    = null;
  [SerializeField] private Labels     m_OPCLabels    = default;
  [SerializeField] private GameObject m_MapButton    = null;
  [SerializeField] private Labels     m_MapLabels    = default;
  [SerializeField] private GameObject m_MonsterButton = null;
  [SerializeField] private Labels     m_MonsterLabels = default;
  [SerializeField] private GameObject m_ImageButton   = null;
  [SerializeField] private Labels     m_ImageLabels   = default;
  [SerializeField] private GameObject m_EffectButton  = null;
  [SerializeField] private Labels     m_EffectLabels  = default;
  [SerializeField] private GameObject m_ReturnButton      = null;
  [SerializeField] private UILabel    m_ReturnButtonLabel = null;

  /// <summary>
  /// Receives the edited elements when the window closes; may be null, which is why it is invoked
  /// with ?. below.
  /// </summary>
  private Action<GraphicsQualityDetailAccess.DetailElements> m_Result { get; set; }
  /// <summary>
  /// Working values changed by each click; passed to m_Result only on close.
  /// </summary>
  private GraphicsQualityDetailAccess.DetailElements m_Elements;

  /// <summary>
  /// The integer values of these members are the dictionary keys in OnChildClick, and the return
  /// button uses EFFECT + 1 (6), so a member added after EFFECT would share the return button's
  /// key.
  /// </summary>
  enum BUTTON_ELEMENTS {
    PLAYER,
    OPC,
    MAP,
    MONSTER,    
    IMAGE,
    EFFECT,
  };

  /// <summary>
  /// The panel is only usable through this factory: without it m_Elements keeps its default and
  /// m_Result stays null, so closing reports nothing.
  /// </summary>
  public static GameObject Create(
      Action<GraphicsQualityDetailAccess.DetailElements> result,
      GraphicsQualityDetailAccess.DetailElements elements) {
    var panel = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH,
                                       "Option_quality_tweaq")
                    .GetComponent<OptionGraphicsQualityDetailSettingWindow>();
    panel.m_Result   = result;
    panel.m_Elements = elements;
    return panel.gameObject;
  }

  protected override void Awake() {
    base.Awake();
  }

  /// <summary>
  /// The labels read m_Elements, so this relies on Create having assigned it right after
  /// instantiation.
  /// </summary>
  void Start() {
    SetTexts();
    SetButtonTexts();
    AddButtonPanelControl();
    SetFocus();
  }

  void SetTexts() {
    m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GRAPHIC_SETTING);
    m_PlayerLabels.name.text = StringTable.GetStringTable(StringTable.TableData.CHARACTER);
    m_OPCLabels.name.text    = StringTable.GetStringTable(StringTable.TableData.STALL);
    m_MapLabels.name.text    = StringTable.GetStringTable(StringTable.TableData.MAP);
    m_MonsterLabels.name.text = StringTable.GetStringTable(StringTable.TableData.ENEMY);
    m_ImageLabels.name.text  = StringTable.GetStringTable(StringTable.TableData.IMAGE);
    m_EffectLabels.name.text = StringTable.GetStringTable(StringTable.TableData.EFFECT);
  }

  void SetButtonTexts() {
    m_PlayerLabels.button.text = GetButtonText(m_Elements.player);
    m_OPCLabels.button.text    = GetButtonText(m_Elements.opc);
    m_MapLabels.button.text    = GetButtonText(m_Elements.map);
    m_MonsterLabels.button.text = GetButtonText(m_Elements.monster);
    m_ImageLabels.button.text  = GetButtonText(m_Elements.image);
    m_EffectLabels.button.text = GetButtonText(m_Elements.effect);
    m_ReturnButtonLabel.text   = StringTable.GetStringTable(StringTable.TableData.RETURN);
  }

  void AddButtonPanelControl() {
    // Each button forwards its clicks to this panel through panelControll, which ends in
    // OnChildClick.
    m_PlayerButton .AddComponent<UiComponentControl>().panelControll = this;
    m_OPCButton    .AddComponent<UiComponentControl>().panelControll = this;
    m_MapButton    .AddComponent<UiComponentControl>().panelControll = this;
    m_MonsterButton.AddComponent<UiComponentControl>().panelControll = this;
    m_ImageButton  .AddComponent<UiComponentControl>().panelControll = this;
    m_EffectButton .AddComponent<UiComponentControl>().panelControll = this;
    m_ReturnButton .AddComponent<UiComponentControl>().panelControll = this;
  }

  public override void OnChildClick(GameObject component) {
    // Built once on the first click and kept in a static field, so all instances share it. Keys
    // are the field names from nameof, so a button GameObject must be named exactly like its
    // field, e.g. "m_PlayerButton", or its clicks do nothing.
    if (null == s_ButtonNameToElements) {
      s_ButtonNameToElements = new Dictionary<string, int>(7);
      s_ButtonNameToElements.Add(nameof(m_PlayerButton), (int)BUTTON_ELEMENTS.PLAYER);
      s_ButtonNameToElements.Add(nameof(m_OPCButton)   , (int)BUTTON_ELEMENTS.OPC);
      s_ButtonNameToElements.Add(nameof(m_MapButton)   , (int)BUTTON_ELEMENTS.MAP);
      s_ButtonNameToElements.Add(nameof(m_MonsterButton), (int)BUTTON_ELEMENTS.MONSTER);
      s_ButtonNameToElements.Add(nameof(m_ImageButton) , (int)BUTTON_ELEMENTS.IMAGE);
      s_ButtonNameToElements.Add(nameof(m_EffectButton), (int)BUTTON_ELEMENTS.EFFECT);
      s_ButtonNameToElements.Add(nameof(m_ReturnButton), (int)BUTTON_ELEMENTS.EFFECT + 1);
    }

    var name = component.name;
    // Names not in the table fall through without any action.
    if (null != name && s_ButtonNameToElements.TryGetValue(name, out int element)) {
      switch (element) {
        case (int)BUTTON_ELEMENTS.PLAYER: ClickPlayerButton(); break;
        case (int)BUTTON_ELEMENTS.OPC   : ClickOPCButton();    break;
        case (int)BUTTON_ELEMENTS.MAP   : ClickMapButton();    break;
        case (int)BUTTON_ELEMENTS.MONSTER: ClickMonsterButton(); break;
        case (int)BUTTON_ELEMENTS.IMAGE : ClickImageButton();  break;
        case (int)BUTTON_ELEMENTS.EFFECT: ClickEffectButton(); break;
        case (int)BUTTON_ELEMENTS.EFFECT + 1: ClickReturnButton(); break;
      }
    }
  }

  /// <summary>
  /// The back key closes the same way as Return, so edits are kept and reported rather than
  /// discarded.
  /// </summary>
  public override void OnBackKey() {
    ClickReturnButton();
  }

  void ClickPlayerButton()
  {
    m_Elements.player = GetNextCategory(BUTTON_ELEMENTS.PLAYER, m_Elements.player);
    m_PlayerLabels.button.text = GetButtonText(m_Elements.player);
  }

  void ClickOPCButton()
  {
    m_Elements.opc = GetNextCategory(BUTTON_ELEMENTS.OPC, m_Elements.opc);
    m_OPCLabels   .button.text = GetButtonText(m_Elements.opc);
  }

  void ClickMapButton()
  {
    m_Elements.map = GetNextCategory(BUTTON_ELEMENTS.MAP, m_Elements.map);
    m_MapLabels.button.text = GetButtonText(m_Elements.map);
  }

  void ClickMonsterButton()
  {
    m_Elements.monster = GetNextCategory(BUTTON_ELEMENTS.MONSTER, m_Elements.monster);
    m_MonsterLabels.button.text = GetButtonText(m_Elements.monster);
  }

  void ClickImageButton()
  {
    m_Elements.image = GetNextCategory(BUTTON_ELEMENTS.IMAGE, m_Elements.image);
    m_ImageLabels.button.text = GetButtonText(m_Elements.image);
  }

  void ClickEffectButton()
  {
    m_Elements.effect = GetNextCategory(BUTTON_ELEMENTS.EFFECT, m_Elements.effect);
    m_EffectLabels.button.text = GetButtonText(m_Elements.effect);
  }

  void ClickReturnButton()
  {
    // The callback runs before Destroy, so it receives the final values while the window still
    // exists.
    m_Result?.Invoke(m_Elements);
    Destroy(gameObject);
  }

  /// <summary>
  /// Returns the value a click moves the given category to; the button kind chooses between a
  /// two-step toggle and a full cycle.
  /// </summary>
  GraphicsQualityDetailAccess.DETAIL_CATEGORY GetNextCategory(BUTTON_ELEMENTS elements, GraphicsQualityDetailAccess.DETAIL_CATEGORY category)
  {
    switch(elements)
    {
    case BUTTON_ELEMENTS.PLAYER:
    case BUTTON_ELEMENTS.MAP:
    case BUTTON_ELEMENTS.MONSTER:
    case BUTTON_ELEMENTS.IMAGE:
    case BUTTON_ELEMENTS.EFFECT:
      // These five only flip between two levels: HIGHEST goes to LOW, and any other value (LOW,
      // MIDDLE or HIGH) goes to HIGHEST.
      return ((category == GraphicsQualityDetailAccess.DETAIL_CATEGORY.HIGHEST) ?
          GraphicsQualityDetailAccess.DETAIL_CATEGORY.LOW : GraphicsQualityDetailAccess.DETAIL_CATEGORY.HIGHEST);

    case BUTTON_ELEMENTS.OPC:
      {
        // OPC cycles through every enum value by adding one modulo the member count; with four
        // members numbered 0 to 3, the value 3 becomes (3 + 1) % 4 = 0. This stepping works only
        // while the members are numbered contiguously from zero.
        var numOfCategory = System.Enum.GetValues(typeof(GraphicsQualityDetailAccess.DETAIL_CATEGORY)).Length;
        return (GraphicsQualityDetailAccess.DETAIL_CATEGORY)(((int)category + 1) % numOfCategory);
      }

    default:
      break;
    }

    // Reached only for an undefined button value; the category is returned unchanged.
    return category;
  }

  string GetButtonText(GraphicsQualityDetailAccess.DETAIL_CATEGORY category)
  {
    // A category outside the four shown cases leaves the button text empty.
    string text = string.Empty;
    switch(category)
    {
    case GraphicsQualityDetailAccess.DETAIL_CATEGORY.LOW    : text = StringTable.GetStringTable(StringTable.TableData.GRAPHIC_QUALITY_LOW); break;
    case GraphicsQualityDetailAccess.DETAIL_CATEGORY.MIDDLE : text = StringTable.GetStringTable(StringTable.TableData.GRAPHIC_QUALITY_MIDDLE); break;
    case GraphicsQualityDetailAccess.DETAIL_CATEGORY.HIGH   : text = StringTable.GetStringTable(StringTable.TableData.GRAPHIC_QUALITY_HIGH); break;
    case GraphicsQualityDetailAccess.DETAIL_CATEGORY.HIGHEST: text = StringTable.GetStringTable(StringTable.TableData.GRAPHIC_QUALITY_HIGHEST); break;
    default: break;
    }
    return text;
  }

  void SetFocus()
  {
    // The focus component receives the buttons in the order GetFocusObjList adds them.
    UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),UIFocusableComponent.OperationMode.NORMAL, gameObject);
  }

  private static System.Collections.Generic.Dictionary<string, int>
      s_ButtonNameToElements;

  System.Collections.Generic.List<GameObject> GetFocusObjList()
  {
    // The order of adding sets the sequence handed to the focus component, with the return button
    // last.
    List<GameObject> obj = new List<GameObject>();

    obj.Add(m_PlayerButton);
    obj.Add(m_OPCButton);
    obj.Add(m_MapButton);
    obj.Add(m_MonsterButton);
    obj.Add(m_ImageButton);
    obj.Add(m_EffectButton);
    obj.Add(m_ReturnButton);

    return obj;
  }

  [System.Serializable]
  public struct Labels {
    public UILabel name;
    public UILabel button;
  }
}
