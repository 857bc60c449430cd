/*
 * Shows a modal list of transport destinations for the current channel field and reports the
 * player's choice through a callback. The list keeps menu-enabled entries, minus those whose field
 * is held by a force other than the player's team. Start waits for area info, builds one bar per
 * remaining destination and sets up focus navigation. Clicking a bar selects it. Use passes the
 * selected element to the callback, while Cancel or the back key pass null, and each then destroys
 * the window.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class WvWObjectConsoleTransportWindow : UiPanelControl
{

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_UseButtonLabel;

	[SerializeField]
	private UILabel m_CancelButtonLabel;

	[SerializeField]
	private ScrollBarPanel_lambda m_BarScrollPanel;

	[SerializeField]
	private UISprite m_UseButtonSprite;

	[SerializeField]
	private BoxCollider m_UseButtonCol;

	private List<WvWObjectConsoleTransportBar> m_BarList;

	private WvWObjectConsoleTransportBar m_SelectBar;

	private Action<WvWTransportElement> m_Result;

	private UIFocusableComponent m_FocusCom;

	public static WvWObjectConsoleTransportWindow Create( Action<WvWTransportElement> result )
	{
		WvWObjectConsoleTransportWindow window = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, Module.gxn<string>(885087805u) ).GetComponent<WvWObjectConsoleTransportWindow>();
		// The callback is set only here. Use, cancel and back all invoke it without a null check,
		// so the window should be opened through Create.
		window.m_Result = result;
		return window;
	}

	protected override void Awake()
	{
		base.Awake();

		m_TitleLabel.text = StringTable.GetStringTable( (StringTable.TableData) 4100 );
		m_CancelButtonLabel.text = StringTable.GetStringTable( (StringTable.TableData) 2 );
		m_UseButtonLabel.text = StringTable.GetStringTable( (StringTable.TableData) 4101 );
		// Starting with an empty list lets the focus loop in Start run even when no bars are
		// created.
		m_BarList = new List<WvWObjectConsoleTransportBar>();
	}

	private void Delete()
	{
		UnityEngine.Object.Destroy( this.gameObject );
	}

	IEnumerator Start()
	{
		WvWTransportElement[] wvwTransData = GlobalResources.GLOBAL_RESOURCES.wvwTransportData.find_list( NetManager.inst.channelFieldNo );

		List<WvWTransportElement> transportList = new List<WvWTransportElement>();
		for ( int i = 0; i < wvwTransData.Length; i++ )
		{
			if ( !wvwTransData[i].transport_menu_enable )
			{
				continue;
			}

			transportList.Add( wvwTransData[i] );
		}

		// The added component routes button clicks to this panel's OnChildClick.
		m_UseButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_CancelButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		int transportCount = 0;

		WvWAreaInfo[] areaInfos = null;
		// If the callback never assigns a result, areaInfos stays null and no destinations are
		// filtered out.
		yield return CommonApi.WvWGetAreaInfo(( res ) =>
		{
			areaInfos = res;	
		});

		// Destinations whose field the player's force does not hold are removed from the list.
		if ( areaInfos != null )
		{
			// This scans every entry, including menu-disabled ones. Remove simply returns false
			// for entries that were never added.
			for ( int i = 0; i < wvwTransData.Length; i++ )
			{
				for ( int j = 0; j < areaInfos.Length; j++ )
				{
					if ( wvwTransData[i].trans_field != areaInfos[j].field_no )
					{
						continue;
					}

					// For example, with teamType 1, an area with force_no 1 keeps the destination
					// and force_no 2 removes it.
					if ( (int) NetManager.inst.mainPlayer.teamType == areaInfos[j].force_no )
					{
						continue;
					}

					transportList.Remove( wvwTransData[i] );
					break;
				}
			}
		}

		transportCount = transportList.Count;
		if ( transportCount > 0 )
		{
			// Bar 0 is selected as it is created, so Use always has a bar to return.
			m_BarScrollPanel.CreateAndSetBar<WvWObjectConsoleTransportBar>(( bar, idx ) =>
			{
				bar.name = "TransportBar";
				bar.SetParameter( transportList[idx] );
				if( idx == 0 )
				{
					SelectBar_Set( bar );
				}
			} ,
			( list ) =>
			{
				m_BarList = list;
			} , transportCount, WvWObjectConsoleTransportBar.ResPath, this );

			m_UseButtonCol.enabled = true;
			m_UseButtonLabel.color = Color.white;
			m_UseButtonSprite.color = Color.white;
		}
		else
		{
			// With no destinations, the Use button is greyed and its collider disabled, so the
			// null m_SelectBar is never read.
			m_UseButtonSprite.color = new Color32( 121, 121, 121, 255 );
			m_UseButtonLabel.color = new Color32( 121, 121, 121, 255 );
			m_UseButtonCol.enabled = false;
		}

		List<GameObject> compoenetList = new List<GameObject>();

		foreach ( var elem in m_BarList )
		{
			compoenetList.Add( elem.gameObject );
		}

		compoenetList.Add( m_UseButtonLabel.transform.parent.gameObject );
		compoenetList.Add( m_CancelButtonLabel.transform.parent.gameObject );

		// Focus order is each bar, then Use, then Cancel.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( compoenetList.ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, this.gameObject );
	}

	public override void OnChildClick( GameObject component )
	{
		StartCoroutine( OnClickTask( component ) );
	}

	private IEnumerator OnClickTask( GameObject component )
	{
		if ( component.name == "UI_UseButton" )
		{
			// Unity defers Destroy to the end of the frame, so the callback still runs on a live
			// object.
			Delete();
			m_Result( m_SelectBar.TransportElem );
		}
		else if ( component.name == Module.gxo<string>(3964213098u) )
		{
			m_Result( null );
			Delete();
		}

		// This is a separate check, so a bar click is handled on its own path.
		if ( component.name == Module.gxm<string>(2105570631u) )
		{
			WvWObjectConsoleTransportBar changedElement = component.GetComponent<WvWObjectConsoleTransportBar>();
			if ( changedElement != null )
			{
				SelectBar_Set( changedElement );
			}
		}

		yield break;
	}
	public override void OnBackKey()
	{
		m_Result( null );
		Delete();
	}

	private void SelectBar_Set( WvWObjectConsoleTransportBar bar )
	{
		// Reselecting the current bar changes no colours.
		if ( m_SelectBar == bar )
		{
			return;
		}

		// The first selection has no previous bar to reset.
		if( m_SelectBar != null )
		m_SelectBar.ChangeNormalColor();

		m_SelectBar = bar;

		m_SelectBar.ChangeSelectColor();
	}
}
