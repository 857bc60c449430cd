/*
 * Backs an equipment-set panel that exposes its labels, the parts scroll bar panel and callback
 * hooks, and routes child clicks to those hooks by the clicked object's name while AllowClick is
 * true. Awake makes the close and set-number buttons report clicks back to this panel and points
 * the effect viewport at the UI root's "back" camera. The focus helpers list the focusable objects
 * and link each parts bar sideways. The tutorial method shows or hides a tap-guide finger on the
 * close button.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class EquipSetWindow : UiPanelControl{

	[SerializeField]
	private UILabel titleLabel;
	[SerializeField]
	private UILabel closeButtonLabel;
	[SerializeField]
	private UILabel equipsetNoButtonLabel;
	[SerializeField]
	private ScrollBarPanel_lambda partsBarPanel;
	[SerializeField]
	private GameObject helpBookButtonObject = null;

	private GameObject guideFingerObj;

	public string TitleLabel
	{
		get { return titleLabel.text; }
		set { titleLabel.text = value; }
	}

	public string CloseButtonLabel
	{
		get { return closeButtonLabel.text; }
		set { closeButtonLabel.text = value; }
	}

	public string EquipsetNoButtonLabel
	{
		get { return equipsetNoButtonLabel.text; }
		set { equipsetNoButtonLabel.text = value; }
	}

	public ScrollBarPanel_lambda PartsBarPanel
	{
		get { return partsBarPanel; }
	}

	public GameObject HelpBookButtonObject
	{
	    get { return helpBookButtonObject; }
	}

	public GameObject cancelObject	{ get; private set; }

	/// <summary>
	/// TopObject is the set-number button, assigned in Awake, so it is null before Awake runs.
	/// </summary>
	public GameObject TopObject { get { return nextEquipsetNoObject; } }
	private GameObject nextEquipsetNoObject	{ get; set; }

	[SerializeField]
	private UIViewport effectCameraPV;

	/// <summary>
	/// Callbacks start as empty lambdas, so invoking one with nothing assigned does nothing instead
	/// of throwing.
	/// </summary>
	private Action onCloseButtonClick = () => { };

	public Action OnCloseButtonClick {
		get { return onCloseButtonClick; }
		set { onCloseButtonClick = value; }
	}

	public Action OnEquipSetNoChangeButtonClick = () => { };

	public Action<GameObject> OnPartsClick = (GameObject obj) => { };

	public Action OnHelpBookButtonClick = () => { };

	public Action OnBackKeyClick = () => { };

	public bool AllowClick { get; set;}

	protected override void Awake() {
		base.Awake();

		// The buttons are the labels' parent objects, and adding UiComponentControl to them is
		// what lets their clicks reach OnChildClick.
		cancelObject = closeButtonLabel.transform.parent.gameObject;
		cancelObject.AddComponent<UiComponentControl>().panelControll = this;
		nextEquipsetNoObject = equipsetNoButtonLabel.transform.parent.gameObject;
		nextEquipsetNoObject.AddComponent<UiComponentControl>().panelControll = this;


		AllowClick = true;

		UIRoot uiroot = GameSystemBase.UIRoot;
		if(uiroot != null) {
			Transform back = uiroot.transform.Find("back");
			if(back != null) {
				Camera backCamera = back.GetComponent<Camera>();
				effectCameraPV.sourceCamera = backCamera;
				// fullSize is the orthographic size divided by the viewport's height fraction; for
				// example, size 3.2 with a rect height of 0.5 gives 6.4.
				effectCameraPV.fullSize = backCamera.orthographicSize/backCamera.rect.height;
			}
		}
	}

	/// <summary>
	/// Matching uses exact object names: "help_button" and "help_icon" both open help, and any
	/// other name is ignored.
	/// </summary>
	public override void OnChildClick(GameObject component) {
		if(AllowClick){
			string chiledName = component.name;

			if(chiledName != null && chiledName.Equals("equipset_no_button")) {
				OnEquipSetNoChangeButtonClick();
			} else if(chiledName != null &&  chiledName.Equals("close_button")) {
				OnCloseButtonClick();
			} else if(chiledName != null && chiledName.Equals("icon_")) {
				OnPartsClick(component);
			} else if(chiledName != null && chiledName.Equals("help_button")) {
				OnHelpBookButtonClick();
			} else if(chiledName != null && chiledName.Equals("help_icon")) {
				OnHelpBookButtonClick();
			}
		}
	}

	public override void OnBackKey() {
		if(AllowClick){
			OnBackKeyClick();
		}
	}

	/// <summary>
	/// The list runs from the set-number button through every parts bar to the close button, and
	/// this order is the focus traversal order.
	/// </summary>
	public List<GameObject> GetFocusObjList() {
		List<GameObject> resultList = new List<GameObject>();

		resultList.Add(nextEquipsetNoObject);
		resultList.AddRange(partsBarPanel.GetAllBarArray());
		resultList.Add(cancelObject);

		return resultList;
	}

	public void SetFocusLink(UIFocusableComponent focus, GameObject left, GameObject right) {
		GameObject[] partsArray = partsBarPanel.GetAllBarArray();
		foreach(GameObject parts in partsArray){
			// Each bar gets null in two link slots and the caller's right and left objects, in
			// that order, in the others.
			focus.AddItemLinkElem(new UIFocusableItemLinkElem(parts.gameObject, null, null, right, left));
		}
	}

	public void CreateTutorialGuideFinger(EquipSetPartsController.TUTORIAL_STATE state)
	{
		switch(state)
		{
			// Any state other than CLOSE shows the finger, creating it only once at a fixed offset
			// on the close button and parenting it to this panel; later calls reactivate it.
			default:
				if (guideFingerObj)
				{
					guideFingerObj.SetActive(true);
				}
				else
				{
					guideFingerObj = TutorialGuideCreate.CreateTapGuide(new Vector3(120, -48, -100), 1.0f, 0.8f, 0, null,  closeButtonLabel.transform.parent.gameObject);
					guideFingerObj.transform.parent = transform;
				}
				break;
			// CLOSE only hides a finger that already exists and never creates one.
			case EquipSetPartsController.TUTORIAL_STATE.CLOSE:
				if (guideFingerObj)
				{
					guideFingerObj.SetActive(false);
				}
				break;
		}
	}

}
