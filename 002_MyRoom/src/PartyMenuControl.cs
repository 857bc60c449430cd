/*
 * Opens the member info panel on start and keeps its handle, so the window button can destroy both
 * panels; the search button opens the party info panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class PartyMenuControl : UiPanelControl
{
  public GameObject targetPc;
  private GameObject memberMenu;

  void Start()
  {
    memberMenu = CommonApiBase.CreateUi(OBT.Ui.PARTY_MENU_INFO);
  }

  public override void OnChildClick(GameObject component)
  {
    var target = component.name;
    if (target != null)
    {
      if (target == OBT.Ui.PARTY_SEARCH_MEMBER)
      {
        CommonApiBase.CreateUi(OBT.Ui.PARTY_INFO);
      }
      else if (target == OBT.Ui.PARTY_WINDOW_BUTTON)
      {
        DestroyImmediate(gameObject, true);
        DestroyImmediate(memberMenu, true);
      }
    }
  }
}
