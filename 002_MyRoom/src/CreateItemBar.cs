using UnityEngine;

public class CreateItemBar : MonoBehaviour {

  [SerializeField] private UILabel Label;
  [SerializeField] private UISlicedSprite Background;
  [SerializeField] private UILabel NewLabel;
  [SerializeField] private Transform itemIconRoot;

  /// <summary>
  /// Set by SetInfo; OnClick sends the callWhenSelected message to this object, so SetInfo must run
  /// before the bar is clicked.
  /// </summary>
  private GameObject eventReceiver;
  private string callWhenSelected;
  private int recipe_no;
  private readonly string NON_SELECT_SPRITE = "item_01";
  private readonly string SELECT_SPRITE = "item_02";
  private readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
  private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);
  private UIPanel m_panel;
  private Transform parent;
  private float windowSize;
  private ItemIcon itemIcon;

  public void NewLabelEnable (bool enable) {
    NewLabel.enabled = enable;
  }

  private void Awake () {
    // Creating the icon in Awake lets either IconSet overload be called right after instantiation,
    // before Start has run.
    itemIcon = ItemIcon.Create(this.itemIconRoot);
  }

  private void Start () {
    this.parent = this.transform.parent;
    this.m_panel = this.parent.parent.GetComponent<UIPanel>();
  }

  /// <summary>
  /// Shows the selected look when select_recipe_no matches this bar's recipe_no; the sprite name
  /// check skips reassigning sprite and color when the state is already correct.
  /// </summary>
  public void BackColorCheck(int select_recipe_no){
    if( recipe_no == select_recipe_no ){
      if( Background.spriteName != SELECT_SPRITE ){
        Background.spriteName = SELECT_SPRITE;
        Background.color = SELECT_COLOR;
      }
    }else{
      if( Background.spriteName != NON_SELECT_SPRITE ){
        Background.spriteName = NON_SELECT_SPRITE;
        Background.color = NON_SELECT_COLOR;
      }
    }
  }
  public void SetInfo( GameObject in_eventReceiver,string callName, string in_name, int in_recipe_no, float in_windowSize ){
    eventReceiver    = in_eventReceiver;
    callWhenSelected = callName;
    recipe_no        = in_recipe_no;
    windowSize       = in_windowSize;

    Label.text = in_name;

  }

  public void IconSet(UIAtlas atlas, string spriteName) {
    itemIcon.SetIcon(atlas, spriteName);
  }

  public void IconSet(ItemElement itemInfo) {
    itemIcon.SetItemInfo(itemInfo);
  }

  void OnClick()
  {
    // A negative recipe_no makes the bar ignore clicks.
    if( recipe_no < 0 )
      return;
    // DontRequireReceiver means no error is raised if the receiver has no method named
    // callWhenSelected; the recipe number is passed as its argument.
    eventReceiver.SendMessage(callWhenSelected, recipe_no, SendMessageOptions.DontRequireReceiver);
  }
}
