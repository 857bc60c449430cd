/*
 * Entry node for the party screen: Create instantiates its prefab, Awake records the static
 * instance, hides the main UI and opens the party-info window when a leader exists or the menu
 * window otherwise, and each delete method restores the main UI and tears the node down.
 */
using UnityEngine;
using UGUI;

public class PartyWindowManager : MonoBehaviour
{

	private PartyManager			partyManager;

	[HideInInspector]
	public PartyMenuWindow			PartyMenu;
	[HideInInspector]
	public PartyInfoWindow			PartyInfo;

	public static PartyWindowManager m_inst;
	//==================================================
	//!	@brief
	//!			生成
	//**************************************************
	public static GameObject Create()
	{
		return Instantiate((GameObject)Resources.Load("UGUI/UIRoot/PartyWindowNodeObject") );
	}
	//==================================================
	//!	@brief
	//!			初期化
	//**************************************************
	private void Awake()
	{
		// Static handle cleared in OnDestroy, so it is null whenever no node exists.
		m_inst = this;
		UIManager.MainUIVisible = false;

		partyManager = PartyManager.inst;

		//	ウインドウズ
		if (partyManager.leaderInfo.HasValue)
			PartyInfo = CommonApiBase.CreateUi("UGUIWindow", "PartyWindowObject").GetComponent<PartyInfoWindow>();
		else
			PartyMenu = CommonApiBase.CreateUi("03_Menu", "03_PartyWindowObject").GetComponent<PartyMenuWindow>();
	}
	//==================================================
	//!	@brief
	//!			メニュー消す
	//**************************************************
	public void PartyMenuAllDelete()
	{
		UIManager.MainUIVisible = true;
		// Only the menu window is destroyed here; a PartyInfo window is removed by
		// PartyInfoAllDelete.
		if (PartyMenu != null)
			DestroyImmediate(PartyMenu.gameObject);

		// Immediate destruction runs OnDestroy before this call returns, clearing m_inst and the
		// window references.
		DestroyImmediate(gameObject);
	}
	//==================================================
	//!	@brief
	//!			ウインドウ消す
	//**************************************************
	public void PartyInfoAllDelete()
	{
		UIManager.MainUIVisible = true;
		if (PartyInfo != null)
			DestroyImmediate(PartyInfo.gameObject);

		DestroyImmediate(gameObject);
	}
	//==================================================
	//!	@brief
	//!			破棄
	//**************************************************
	private void OnDestroy()
	{
		m_inst = null;
		partyManager = null;
		PartyMenu = null;
		PartyInfo = null;
	}

}
