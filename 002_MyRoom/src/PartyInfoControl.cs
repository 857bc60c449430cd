/*
 * Keeps a party status panel alive across scene loads and places it near the screen's top-left
 * corner on start. Each frame it fills up to four member rows from the party manager's member list
 * and hides the rows past the member count.
 */
using UnityEngine;

public class PartyInfoControl : UiPanelControl
{

  public GameObject targetPc;
  private PartyManager partyMane;

  protected override void Awake()
  {
    base.Awake();
    DontDestroyOnLoad(gameObject);
  }

  void Start()
  {
    UIRoot root = GameObject.Find(OBT.Ui.INTERACTION_ROOT).GetComponent<UIRoot>();
    Vector3 vec = transform.gameObject.transform.position;
    // This is integer arithmetic: at 1280x720 pixels with a manualHeight of 720, x is -640/360 =
    // -1 and y is 360/360 = 1.
    vec.x = -Camera.main.pixelWidth / 2 / (root.manualHeight / 2);
    vec.y = Camera.main.pixelHeight / 2 / (root.manualHeight / 2);
    transform.position = vec;
    // The manager is cached here because Update reads its member list every frame.
    this.partyMane = PartyManager.inst;
  }

  public override void OnChildClick(GameObject component)
  {
    if (component.name == OBT.Ui.PARTY_FIND_MEMBER)
    {
      CommonApiBase.CreateUi(OBT.Ui.PARTY_MENU);
    }
    else if (component.name == "BTN_COLSE")
    {
      DestroyImmediate(gameObject, true);
    }
  }


  void Update()
  {
    float maxHeight = 160f;
    PartyMemberInfo[] memberInfoS = this.partyMane.memberInfoS;
    int num = 0;
    for (int index = 0; index < memberInfoS.Length; ++index)
    {
      PartyMemberInfo info = memberInfoS[index];
      GameObject info_bg = gameObject.transform.Find("PARTY_MENU_INFO_" + num).gameObject;
      CommonUtilBase.SetActiveRecursively(info_bg, true);
      info_bg.GetComponentInChildren<UILabel>().text = string.Format("{0}", info.name);

      Transform hpTrans = info_bg.transform.Find("HP_BAR");
      Vector3 hpScale = hpTrans.localScale;
      // A bar's width is its x scale, so a rate of 0.5 gives 80 of the full 160.
      hpScale.x = maxHeight * info.hpRate;
      hpTrans.localScale = hpScale;

      Transform mpTrans = info_bg.transform.Find("MP_BAR");
      Vector3 mpScale = mpTrans.localScale;
      mpScale.x = maxHeight * info.mpRate;
      mpTrans.localScale = mpScale;
      num++;
    }
    // num carries on from the member count, so with 3 members only row 3 is hidden.
    for (; num < 4; num++)
    {
      // Rows are shown and hidden by the same PARTY_MENU_INFO_ name.
      GameObject item_bg = gameObject.transform.Find("PARTY_MENU_INFO_" + num).gameObject;
      CommonUtilBase.SetActiveRecursively(item_bg, false);
    }
  }

}
