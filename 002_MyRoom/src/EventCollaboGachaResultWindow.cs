/*
 * Shows the items and pets gained from a gacha draw as a scrolling list of lineup bars, plus an OK
 * button. Create builds the window, fills one bar per gained item and then one per gained pet from
 * the response, and sets the texts. Clicking a bar highlights it, hides this window and opens a
 * status window for that bar's item; a coroutine waits for that window to close and then shows
 * this one again. The m_isClickTask flag blocks other input while a click is being handled, and OK
 * or the back key destroys the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EventCollaboGachaResultWindow : UiPanelControl
{
	private static readonly string RESOURCE_PATH = Module.gxo<string>(3966859750u);
	private static readonly string STATUS_RESOURCE_PATH = Module.gxo<string>(1117879008u);

	[SerializeField]
	private UILabel m_title_label;

	[SerializeField]
	private UILabel m_message_label;

	[SerializeField]
	private UILabel m_ok_button_label;

	[SerializeField]
	private ScrollBarPanel_lambda m_scroll_bar_panel;

	[SerializeField]
	private UIPanel m_scroll_panel;

	/// <summary>
	/// Filled by the list callback in CreateBar; item bars take the first indices and pet bars the
	/// rest.
	/// </summary>
	private List<CopperCoinGashaLineupBar> m_bar_list;

	private CopperCoinGashaLineupBar m_select_bar;

	private UIFocusableComponent m_focus;

	/// <summary>
	/// Cleared when the status window closes, or at once when a child click is not the OK button.
	/// </summary>
	private bool m_isClickTask;

	public static EventCollaboGachaResultWindow Create ( GameGachaDoResponse res, string SendMsg )
	{
		var	dialog = CommonApiBase.CreateUi("EventCollaboGachaResultWindow", RESOURCE_PATH).GetComponent<EventCollaboGachaResultWindow>();

		dialog.CreateBar(res);

		dialog.SetText(SendMsg);

		return	dialog;
	}

	protected override void Awake () 
	{
		base.Awake();

		// Routes clicks on the OK button's parent object to OnChildClick on this panel.
		m_ok_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		m_scroll_bar_panel.BarClickFunc = delegate( GameObject bar )
		{
			var	copper_bar = bar.GetComponent<CopperCoinGashaLineupBar>();

			ClickBar(copper_bar);
		};

		m_isClickTask = false;
	}

	private void SetText ( string SendMsg )
	{
		m_title_label.text = StringTable.GetStringTable(StringTable.TableData.EVENT_NAME_SCRATCH_GACHA);

		m_message_label.text = SendMsg;

		m_ok_button_label.text = StringTable.GetStringTable(StringTable.TableData.COMMON_OK);
	}

	public void CreateBar ( GameGachaDoResponse res )
	{
		// Removes bars left by an earlier call before the new set is built.
		m_scroll_bar_panel.AllBarDestroy();

		m_scroll_bar_panel.CreateAndSetBar<CopperCoinGashaLineupBar>(
			delegate(CopperCoinGashaLineupBar bar, int idx)
			{
				 
			},
			delegate(List<CopperCoinGashaLineupBar> list) 
			{
				m_bar_list = list;

				CompactDictionary<CopperCoinGashaWindow.LineupBarKind, CopperCoinGashaLineupBarInitializer>	initializer_bar_table = new CompactDictionary<CopperCoinGashaWindow.LineupBarKind, CopperCoinGashaLineupBarInitializer>();
				initializer_bar_table.Add(CopperCoinGashaWindow.LineupBarKind.USE_ITEM,		new CopperCoinGashaUseItemBarInitializer());
				initializer_bar_table.Add(CopperCoinGashaWindow.LineupBarKind.WAPON_ARMOR,  new CopperCoinGashaWeaponArmorBarInitializer());
				initializer_bar_table.Add(CopperCoinGashaWindow.LineupBarKind.AVATER,		new CopperCoinGashaAvatarBarInitializer());
				initializer_bar_table.Add(CopperCoinGashaWindow.LineupBarKind.PET,			new CopperCoinGashaPetBarInitializer());

				CopperCoinGashaLineupBarInitializer	bar_initializer = null;

				int	bar_idx = 0;

				// アイテム
				bar_idx = 0;
				// bar_idx carries on into the pet loop: with 3 items and 2 pets, 5 bars are made,
				// items fill bars 0 to 2 and pets fill bars 3 and 4.
				for (int idx = 0; idx < res.gain_item_infoS.Length; idx++, bar_idx++)
				{
					var	item = GlobalResources.GLOBAL_RESOURCES.itemData.find(res.gain_item_infoS[idx].item_no);

					// The avatar checks come first, so an item flagged as both an avatar weapon
					// and a weapon gets the avatar bar.
					if (item.isAvatarWeapon || item.isAvatarArmor) {
						bar_initializer = initializer_bar_table[CopperCoinGashaWindow.LineupBarKind.AVATER];
					}
					else
					if (item.isWeapon || item.isArmor) {
						bar_initializer = initializer_bar_table[CopperCoinGashaWindow.LineupBarKind.WAPON_ARMOR];
					}
					else {
						bar_initializer = initializer_bar_table[CopperCoinGashaWindow.LineupBarKind.USE_ITEM];
					}

					bar_initializer.InitializeBar(m_bar_list[bar_idx], item);

					m_bar_list[bar_idx].is_new = false;

				}

				// ペットアイテム
				for (int idx = 0; idx < res.gain_pet_infoS.Length; idx ++)
				{
					var	pet = GlobalResources.GLOBAL_RESOURCES.itemData.find(res.gain_pet_infoS[idx].pet_symbol_item_no);

					initializer_bar_table[CopperCoinGashaWindow.LineupBarKind.PET].InitializeBar(m_bar_list[bar_idx], pet);
					m_bar_list[bar_idx].is_new = false;
					bar_idx++;

				}
			},
			res.gain_item_infoS.Length + res.gain_pet_infoS.Length, 
			CopperCoinGashaLineupBar.BAR_RES_PATH
		);

		// NGUI clip range as center x, y and size: a 450 by 450 area centered on the panel origin.
		m_scroll_panel.clipRange = new Vector4(0f, 0f, 450f, 450f);

		// Reads m_bar_list as set by the callback above and highlights the first non-null bar as
		// the starting selection.
		foreach (var bar in m_bar_list)
		{
			if (bar != null)
			{
				bar.ChangeColor(true);

				m_select_bar = bar;

				break;
			}
		}

		SetFocus();
	}

	private void ClickBar ( CopperCoinGashaLineupBar bar )
	{
		if (m_isClickTask) return;

		m_isClickTask = true;

		if (m_select_bar != bar)
		{
			m_select_bar.ChangeColor(false);

			m_select_bar = bar;
		}

		m_select_bar.ChangeColor(true);

		// Started through CommonUtilBase because the next line deactivates this GameObject, which
		// would stop a coroutine run on this component.
		CommonUtilBase.StartCoroutine(ShowItemStatusWindow());

		gameObject.SetActive(false);
	}

	public override void OnChildClick ( GameObject component )
	{
		if (m_isClickTask) return;

		m_isClickTask = true;

		// Only the OK button keeps the flag set, since the window is then destroyed.
		if (component.name == "OK_Button") {
			ClickOKButton();
		}
		else {
			m_isClickTask = false;
		}
	}

	private void ClickOKButton()
	{
		// Detaches bar clicks so none reaches ClickBar while the object is being destroyed.
		m_scroll_bar_panel.BarClickFunc = delegate(GameObject obj) {};

		Object.Destroy(this.gameObject);
	}

	public override void OnBackKey()
	{
		if (m_isClickTask) return;

		m_isClickTask = true;

		ClickOKButton();

		// Unity destroys the object at the end of the frame, so the flag only blocks re-entry
		// during this call.
		m_isClickTask = false;
	}

	private void SetFocus()
	{
		List<GameObject>	list = new List<GameObject>();

		foreach (var bar in m_bar_list)
		{
			list.Add(bar.gameObject);
		}

		list.Add(m_ok_button_label.transform.parent.gameObject);

		// Drops the focus handler from an earlier CreateBar call so two are never active.
		if (m_focus != null) Object.Destroy(m_focus.gameObject);

		m_focus = UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);

		// Cancel moves focus to the OK button instead of closing; closing by key goes through
		// OnBackKey.
		m_focus.onCancelKeyAction = delegate()
		{
			m_focus.SelectObject(m_ok_button_label.transform.parent.gameObject, false);
		};

		m_focus.SelectObject(m_ok_button_label.transform.parent.gameObject, false);
	}

	private IEnumerator ShowItemStatusWindow()
	{
		var	prefab = CommonApiBase.CreateUi("CopperCoinGashaStatusWindow", STATUS_RESOURCE_PATH);

		CopperCoinGashaStatusWindow window = prefab.GetComponent<CopperCoinGashaStatusWindow>();

		// Uses the item of the bar that ClickBar last selected.
		window.Initialize(m_select_bar.element.itemNo);

		while (window.gameObject.activeSelf) yield return null;

		Object.Destroy(window.gameObject);

		m_isClickTask = false;

		gameObject.SetActive(true);
	}
}
