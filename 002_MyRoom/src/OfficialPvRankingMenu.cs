/*
 * Shows a menu for picking the preliminary or the final ranking of an official PvP session, built
 * from a prefab by Create. Create stores the close callback, the session element and the team
 * number on the new instance. Each ranking button hides this menu and opens an
 * OfficialPvRankingWindow for the stored session, and the menu is shown again when that window
 * calls back. The close button and the back key both report WindowResult.None through the stored
 * callback and then destroy the menu.
 */
using UnityEngine;

public class OfficialPvRankingMenu : UiPanelControl
{
	[SerializeField] private UILabel TitleLabel;
	[SerializeField] private UILabel PreliminaryRankButtonLabel;
	[SerializeField] private UILabel FinalRankButtonLabel;
	[SerializeField] private UILabel BackButtonLabel;
	
	protected OfficialPvElement PvInSessionEle;
	
	private System.Action<GameConstants.WindowResult> result;
	private int myTeamNo;
	private UIFocusableComponent m_FocusCom;

	public static OfficialPvRankingMenu Create(System.Action<GameConstants.WindowResult> res, OfficialPvElement ele, int in_myTeamNo)
	{
		GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Prefabs/UI/OfficialPvView/OfficialPv1vs1RankingMenu");
		OfficialPvRankingMenu rankMenu = obj.GetComponent<OfficialPvRankingMenu>();
      
        rankMenu.result = res;
		rankMenu.PvInSessionEle = ele;
        rankMenu.myTeamNo = in_myTeamNo;
        return rankMenu;
	}
	
	protected override void Awake()
    {
        base.Awake();

		// Labels are filled from the string table here, so the prefab text is replaced on every
		// creation.
		TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_RANKING_TITLE);
		PreliminaryRankButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_PRELIMINARY_RANKING);
		FinalRankButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_FINAL_RANKING);
		BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_BACK);
        SetFocus();
    }

	public override void OnChildClick(GameObject component)
	{
		string name = component.name;
		
		if(name == "PreliminaryRankButton")
		{
			this.gameObject.SetActive(false);
	        // The two ranking branches differ only in the third argument: false opens the
	        // preliminary ranking and true the final one. The menu is reactivated whatever bool
	        // the window passes back.
	        OfficialPvRankingWindow.Create((bool res) =>
	        {
	            this.gameObject.SetActive(true);
	        }, PvInSessionEle, false, true, myTeamNo);
		}
		else if(name == "FinalRankButton")
		{
			this.gameObject.SetActive(false);
	        OfficialPvRankingWindow.Create((bool res) =>
	        {
	            this.gameObject.SetActive(true);
	        }, PvInSessionEle, true, true, myTeamNo);
		}
		else if(name == "CloseButton")
		{
			result(GameConstants.WindowResult.None);
			Destroy(this.gameObject);
		}
	}
	
	public override void OnBackKey()
	{
		// While OverlayUiPanelControl.isExist is true the back key does nothing, so an overlay
		// cannot close this menu from underneath.
		if (OverlayUiPanelControl.isExist)
			return;

		result(GameConstants.WindowResult.None);
		Destroy(this.gameObject);
	}

    private void SetFocus()
    {
        this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }

	public System.Collections.Generic.List<GameObject> GetFocusObjList()
	{
		System.Collections.Generic.List<GameObject> btnList = new System.Collections.Generic.List<GameObject>();
		
		// Each focus target is the label's parent object, which is taken to be the button itself;
		// the order here (preliminary, final, back) is the order of the focus list.
		btnList.Add(PreliminaryRankButtonLabel.transform.parent.gameObject);
		
		btnList.Add(FinalRankButtonLabel.transform.parent.gameObject);
		
		btnList.Add(BackButtonLabel.transform.parent.gameObject);
		
		return btnList;
	}
}
