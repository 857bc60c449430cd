/*
 * Runs the crystal purchase window: it lists the crystal packs on offer, totals the chosen
 * crystals and their cost, and sends the purchase after a yes/no confirmation. A count manager
 * shared with every pack row holds the chosen total and calls back into the window to refresh the
 * cost and the buy button. After Awake, the caller hands in the money manager and the crystal
 * manager and sets the back button's action, which also runs after the result dialog. Start builds
 * the rows from constant data and then links controller focus across them.
 */
using System.Collections.Generic;
using UnityEngine;
using static StringTable;

namespace WvW
{
	public class CrystalChangeWindow : UiPanelControl
	{
		[SerializeField]
		UILabel                 m_title_label;
		[SerializeField]
		UILabel                 m_message_label;
		[SerializeField]
		UILabel                 m_crystal_name_label;
		[SerializeField]
		UILabel                 m_crystal_value_label;
		[SerializeField]
		UILabel                 m_cost_name_label;
		[SerializeField]
		UILabel                 m_cost_value_label;
		[SerializeField]
		UILabel                 m_possession_money_name_label;
		[SerializeField]
		UILabel                 m_possession_money_value_label;
		[SerializeField]
		UITextButton            m_buy_button;
		[SerializeField]
		UITextButton            m_back_button;
		[SerializeField]
		BarListManager          m_bar_list;
		UIFocusableComponent    m_focus;

		CrystalCountManager     m_crystal_count_manager;
		CrystalBuyManager       m_crystal_buy_manager;
		int                     m_money;
		float                   m_exchange_crystal_rate = 10f;

		public static CrystalChangeWindow Create()
		{
			return (CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, ConstValue.CRYSTAL_CHANGE_WINDOW_OBJECT_NAME)).GetComponent<CrystalChangeWindow>();
		}

		protected override void Awake()
		{
			base.Awake();
			// The buy manager reads the same constant row; its rate (1 without the row) is the
			// one kept below.
			var value = GlobalResources.GLOBAL_RESOURCES.constData.Find(ConstValue.CRYSTAL_CHANGE_EXCHANGE_RATE_NAME);
			if (value != null)
			{
				float.TryParse( value.value[0], out m_exchange_crystal_rate );
			}

			m_crystal_buy_manager = new CrystalBuyManager();
			m_crystal_buy_manager.Initialize();
			m_exchange_crystal_rate = m_crystal_buy_manager.exchange_crystal_rate;

			m_crystal_count_manager = new CrystalCountManager();
			m_crystal_count_manager.Initialize();
			// Every count change from any row reaches UpdateBuyCrystalInfo through this callback.
			m_crystal_count_manager.callback = UpdateBuyCrystalInfo;

			m_title_label.text			   = StringTable.GetStringTable(TableData._4080_CRYSTAL_CHANGE_TITLE);
			m_message_label.text		   = string.Format(StringTable.GetStringTable(TableData._4083_CRYSTAL_CHANGE_LIMIT_FORMAT), m_crystal_count_manager.max_count);
			m_crystal_name_label.text	   = StringTable.GetStringTable(TableData._4085_CRYSTAL_CHANGE_BUY_CRYSTAL_NAME);
			m_crystal_value_label.text	   = 0.ToString();
			m_cost_name_label.text		   = StringTable.GetStringTable(TableData._4086_CRYSTAL_CHANGE_COST);                      
			m_cost_value_label.text		   = 0.ToString(); 
			m_possession_money_name_label.text = StringTable.GetStringTable(TableData._4087_CRYSTAL_CHANGE_POSSESSION_MONEY);        
			m_possession_money_value_label.text= string.Empty;
			m_buy_button.label_text = StringTable.GetStringTable(TableData._4088_CRYSTAL_CHANGE_BUTTON_NAME);
			m_back_button.label_text = StringTable.GetStringTable(TableData._1_BACK);

			m_back_button.gameObject.AddComponent<ActionCommandComponent>();
			m_buy_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickBuyButton;

			// Stays disabled until UpdateBuyCrystalInfo finds at least one crystal chosen and
			// enough money.
			m_buy_button.is_enabled = false;
		}

		void Start()
		{
			var datas = GlobalResources.GLOBAL_RESOURCES.constData.FindList(ConstValue.CRYSTAL_CHANGE_BUY_WHITLIST_NAME).ToArray();

			int max;
			// One row per whitelist entry, in the order the constant data lists them.
			CrystalChangeBar.BarMetaData[] bar_datas = new CrystalChangeBar.BarMetaData[max = datas.Length];

			for (int i = 0; i < max; ++i)
			{
				var t_data = datas[i];
				int crystal_count;
				// An entry that does not parse gives a pack of 0 crystals.
				int.TryParse(t_data.value[0], out crystal_count);
				// The cost is truncated: at rate 10 a pack of 5 costs 50, and at rate 1.5 a pack
				// of 3 costs 4.
				bar_datas[i] = new CrystalChangeBar.BarMetaData(crystal_count, m_crystal_count_manager, (int)(crystal_count * m_exchange_crystal_rate));
			}

			m_bar_list.meta_datas = bar_datas;
			SetFocus();
		}

		public void SetBackButtonCommand(System.Action command)
		{
			m_back_button.GetComponent<ActionCommandComponent>().action = command;
		}

		public void SetMoney(MoneyManager money_manager)
		{
			// Must run after Awake, because it writes into the buy manager created there; m_money
			// is a snapshot taken only here.
			m_crystal_buy_manager.money_manager = money_manager;
			m_money = money_manager.money;
			m_possession_money_value_label.text = CommonUtil.GetTextOfMoneyAmount(m_money, false);
			UpdateBuyCrystalInfo();
		}

		public void SetCrystalManager(CrystalManager crystal_manager)
		{
			m_crystal_buy_manager.crystal_manager = crystal_manager;
			// The limit shown is what is left after the crystals already held: a maximum of 100
			// with 30 held leaves 70.
			m_crystal_count_manager.max_count -= crystal_manager.crystal;
			m_message_label.text = string.Format(StringTable.GetStringTable(TableData._4083_CRYSTAL_CHANGE_LIMIT_FORMAT), m_crystal_count_manager.max_count);
		}

		public override void OnChildClick(GameObject component)
		{
			var action_command = component.GetComponent<ButtonCommandComponent>();
			if (action_command != null)
			{
				action_command.Execute();
			}
		}

		public override void OnBackKey()
		{
			OnChildClick(m_back_button.gameObject);
		}

		void ClickBuyButton()
		{
			if (m_buy_button.is_enabled == false)
			{
				return;
			}

			// Captured so the dialog callback can check that the window object still exists before
			// showing it again.
			GameObject game_object = gameObject;

			YesNoWindowWithMultiMessage.Create((bool result) =>
			{
				if (result)
				{
					ClickCrystalBuyDialogYesButton();
				}
				else
				{
					if (game_object)
					{
						game_object.SetActive(true);
					}
				}
			}, StringTable.GetStringTable(TableData._4089_CRYSTAL_CHANGE_BUY_CONFIRMATION_TITLE),
			string.Format(StringTable.GetStringTable(TableData._4090_CRYSTAL_CHANGE_BUY_CONFIRMATION_MESSAGE), m_crystal_count_manager.crystal_count),
			StringTable.GetStringTable(TableData._11_TITLE_YES),
			StringTable.GetStringTable(TableData._12_TITLE_NO));
			// The buy manager gets the count while the dialog is open, so the amount bought is the
			// one named in the confirmation.
			m_crystal_buy_manager.crystal_count = m_crystal_count_manager.crystal_count;
			// The window is hidden while the dialog is open; a No answer shows it again, and a Yes
			// answer leaves it hidden.
			gameObject.SetActive(false);
		}

		void ClickCrystalBuyDialogYesButton()
		{
			m_crystal_buy_manager.BuyCrystal((ServerApiResult result) => {
				string final_message = string.Format(StringTable.GetStringTable(TableData._4091_CRYSTAL_CHANGE_SUCCESS_MESSAGE), m_crystal_count_manager.crystal_count);
				string final_title = StringTable.GetStringTable(TableData._4093_CRYSTAL_CHANGE_BUY_SUCCESSED_TITLE);

				// Only a shortage of money changes the dialog text; after OK, the back button's
				// action runs in both cases.
				if (result == ServerApiResult.GAMEAPIRESULT_TOO_LOW_MONEY)
				{
					final_message = StringTable.GetStringTable(TableData._4092_CRYSTAL_CHANGE_SHORTAGE_OF_MONEY);
					final_title = StringTable.GetStringTable(TableData._4089_CRYSTAL_CHANGE_BUY_CONFIRMATION_TITLE);
				}
				OKWindowWithMultiMessage.Create(() => {
					OnChildClick(m_back_button.gameObject);
				}, final_title, final_message);
			});
		}

		void UpdateBuyCrystalInfo()
		{
			int final_crystal = m_crystal_count_manager.crystal_count;
			// Same truncation as the row costs: 25 crystals at rate 10 cost 250.
			int total_money = (int)(final_crystal * m_exchange_crystal_rate);
			m_crystal_value_label.text = $"{final_crystal}";
			m_cost_value_label.text = $"{total_money}";
			// Buying needs at least one crystal and a cost no higher than the money cached by
			// SetMoney.
			m_buy_button.is_enabled= m_money >= total_money && (final_crystal >= 1);
			m_possession_money_value_label.color = m_money >= total_money ? Color.white : Color.red;
		}

		void SetFocus()
		{
			var list = GetFocusObjList();

			m_focus = UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, gameObject);
			m_focus.selectedObject = m_back_button.gameObject;

			// The list is read as pairs in two columns, with back and buy as the last pair; each
			// object links to its partner and to the same column in the pairs before and after it.
			// The indexing needs an even count of at least four.
			int max = list.Count;
			m_focus.AddItemLinkElem(new UIFocusableItemLinkElem(list[0], null, list[2], null, list[1]));
			m_focus.AddItemLinkElem(new UIFocusableItemLinkElem(list[1], null, list[3], list[0], null));
			int i = 2;
			for (; i < max - 2; i += 2)
			{
				// For 6 objects this loop runs once and links 2 and 3 to the pair 0,1 and to the
				// pair 4,5.
				m_focus.AddItemLinkElem(new UIFocusableItemLinkElem(list[i], list[i - 2], list[i + 2], null, list[i + 1]));
				m_focus.AddItemLinkElem(new UIFocusableItemLinkElem(list[i + 1], list[i - 1], list[i + 3], list[i], null));
			}
			m_focus.AddItemLinkElem(new UIFocusableItemLinkElem(list[max - 2], list[max - 4], null, null, list[max - 1]));
			m_focus.AddItemLinkElem(new UIFocusableItemLinkElem(list[max - 1], list[max - 3], null, list[max - 2], null));
		}

		List<GameObject> GetFocusObjList()
		{
			List<GameObject> list = new List<GameObject>();
			for (int i = 0; i < m_bar_list.bar_list.Count; ++i)
			{
				CrystalChangeBar bar = m_bar_list.bar_list[i] as CrystalChangeBar;
				list.AddRange(bar.GetFocusObjects());
			}

			// Back and buy are added last, so they form the final pair, with back in the first
			// column.
			list.Add(m_back_button.gameObject);
			list.Add(m_buy_button.gameObject);

			return list;
		}
	}
}
