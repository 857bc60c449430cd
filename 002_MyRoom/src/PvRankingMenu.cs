/*
 * Runs a menu that lets the player open one of two ranking screens or close it. On wake it fills
 * the four labels from the string table and registers the three buttons for focus navigation.
 * Opening a ranking hides this panel, and the new screen's bool callback decides what happens
 * next: false shows the menu again, true destroys it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvRankingMenu : UiPanelControl
{
	[SerializeField]
	private UILabel TitleLabel;
	[SerializeField]
	private UILabel PvRankingButtonLabel;
	[SerializeField]
	private UILabel GvRankingButtonLabel;
	[SerializeField]
	private UILabel CloseButtonLabel;

	//フォーカス
	private UIFocusableComponent m_FocusCom;


	public static PvRankingMenu Create()
	{
		// Instantiates the "PvRankingMenu" prefab under the UI root, so that prefab must carry
		// this component or the result is null.
		PvRankingMenu result = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "PvRankingMenu").GetComponent<PvRankingMenu>();
		return result;
	}

	protected override void Awake()
	{

		base.Awake();

		TitleLabel.text = StringTable.GetStringTable (StringTable.TableData.PARTY_RANKING);
		PvRankingButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.PARTY_RANKING_NORMAL);
		GvRankingButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.PARTY_RANKING_GUILD);
		CloseButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.PARTY_RANKING_CLOSE);

		SetFocus();

	}

	public override void OnChildClick( GameObject component )
	{

		string objName = component.name;

		if (objName == "PvRankingButton") {
			// The whole hierarchy is hidden, not destroyed, so that a failed open (res false) can
			// bring the menu back unchanged.
			CommonUtilBase.SetActiveRecursively( this.gameObject, false );
			PvRanking.Create (res => {
				if (!res) {
					CommonUtilBase.SetActiveRecursively( this.gameObject, true );
					return;
				}

				// On a successful open the menu removes itself, so only the ranking screen
				// remains.
				DestroyImmediate (this.gameObject);
			});
		} else if (objName == "GvRankingButton") {
			CommonUtilBase.SetActiveRecursively( this.gameObject, false );
			GvgRanking.Create (res => {
				if (!res) {
					CommonUtilBase.SetActiveRecursively( this.gameObject, true );
					return;
				}

				DestroyImmediate (this.gameObject);
			});
		} else if (objName == "BackButton") {
			// Clicks from objects with any other name fall through and are ignored.
			DestroyImmediate (this.gameObject);
		}

	}

	//back
	public override void OnBackKey()
	{
		DestroyImmediate( this.gameObject );

	}

	//******************************
	//フォーカス
	//******************************
	private void SetFocus()
	{

		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.ButtonOnly, this.gameObject );

	}

	public System.Collections.Generic.List< GameObject > GetFocusObjList()
	{

		System.Collections.Generic.List<GameObject> focusbtns = new List<GameObject>();

		// Focus targets are each label's parent object, so every label must sit directly under its
		// button; the buttons are added in this order: normal, guild, close.
		focusbtns.Add( PvRankingButtonLabel.transform.parent.gameObject );
		focusbtns.Add( GvRankingButtonLabel.transform.parent.gameObject );

		focusbtns.Add( CloseButtonLabel.transform.parent.gameObject );

		return focusbtns;

	}

}
