/*
 * A party settings panel with two toggles. Member info visibility is read from and written back to
 * the party manager, while experience sharing is held only in this component. Every change
 * rewrites the button labels.
 */
using UnityEngine;

public class PartySettingControl : UiPanelControl
{
  public bool memberVisible = true;
  public bool expShare;

  void Start()
  {
    memberVisible = CommonUtilBase.FindUnityComponent<PartyManager>().memberInfoUiShowable;
    updateLabelText();
  }

  private void updateLabelText()
  {
    string str;
    GameObject memberVisibleObject = transform.Find(OBT.Ui.PARTY_MEMBER_INFO_VISIBLE).gameObject;
    // The labels name the action rather than the state: while members are visible, the button
    // shows the hide text.
    memberVisibleObject.GetComponentInChildren<UILabel>().text = memberVisible == true ? OBT.Text.HIDE : OBT.Text.SHOW;
    GameObject expShareObject = transform.Find(OBT.Ui.PARTY_EXPERIENCE_SHARE).gameObject;
    expShareObject.GetComponentInChildren<UILabel>().text = expShare == true ? OBT.Text.ON : OBT.Text.OFF;
    if (expShare)
      str = OBT.Text.EXP_SHARE_ON;
    else
      str = OBT.Text.EXP_SHARE_OFF;
    GameObject pickupItemObject = transform.Find(OBT.Ui.PICKUP_ITEM_MYTEAM_OFSET).gameObject;
    pickupItemObject.GetComponentInChildren<UILabel>().text = str;
  }

  public override void OnChildClick(GameObject component)
  {
    var target = component.name;
    if (target != null)
    {
      if (target == OBT.Ui.CLOSE_NAME)
      {
        DestroyImmediate(gameObject, true);
      }
      else if (target == OBT.Ui.PARTY_MEMBER_INFO_VISIBLE)
      {
        memberVisible = !memberVisible;
        // The manager's flag is updated as soon as the button is clicked, so the change takes
        // effect before the panel closes.
        CommonUtilBase.FindUnityComponent<PartyManager>().memberInfoUiShowable = memberVisible;
        updateLabelText();
      }
      else if (target == OBT.Ui.PICKUP_ITEM_MYTEAM_OFSET || target == OBT.Ui.PARTY_EXPERIENCE_SHARE)
      {
        expShare = !expShare;
        updateLabelText();
      }
    }
  }

}
