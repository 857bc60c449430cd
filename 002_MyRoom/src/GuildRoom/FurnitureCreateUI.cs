/*
 * Displays the furniture-crafting status (housing level, held furniture, GP, and stone and wood
 * against their caps) and hosts two buttons, a furniture-list button and a close button. The
 * buttons are the parent objects of their labels. Awake adds a ChangeWindowComponent to each
 * button, so SetWindowFactory, SetFurnitureListWindow and SetBackWindow can only run after Awake.
 * Each setter stores its value and rewrites a localized label. The stone and wood labels show an
 * amount together with a max, so whichever setter runs uses the other value already stored. Clicks
 * and the back key are both passed to a ButtonCommandComponent.
 */
using UnityEngine;

namespace GuildRoom
{
	public class FurnitureCreateUI : UiPanelControl
	{
		[SerializeField]
		UILabel m_title_label;
		[SerializeField]
		UILabel m_housing_level_label;
		[SerializeField]
		UILabel m_held_furniture_label;
		[SerializeField]
		UILabel m_furniture_list_label;
		[SerializeField]
		UILabel m_gp_label;
		[SerializeField]
		UILabel m_gp_value_label;
		[SerializeField]
		UILabel m_stone_label;
		[SerializeField]
		UILabel m_wood_label;
		[SerializeField]
		UILabel m_close_button_label;

		/// <summary>
		/// Cached values behind the read-only properties, kept so that later setters can rebuild
		/// the combined labels.
		/// </summary>
		int m_housing_level;
		long m_gp;
		int m_stone_amount;
		int m_stone_max;
		int m_wood_amount;
		int m_wood_max;

		public Color gp_value_label_color { set { m_gp_value_label.color = value; } }
		public Color stone_label_color { set { m_stone_label.color = value; } }
		public Color wood_label_color { set { m_wood_label.color = value; } }

		public int housing_level { get { return m_housing_level; } }
		public long gp { get { return m_gp; } }
		public int stone_amount { get { return m_stone_amount; } }
		public int wood_amount { get { return m_wood_amount; } }

		/// <summary>
		/// Each button is the parent of its label's transform, so moving a label in the prefab
		/// changes which object acts as the button.
		/// </summary>
		protected GameObject furniture_create_button { get { return m_furniture_list_label.transform.parent.gameObject; } }
		protected GameObject close_button { get { return m_close_button_label.transform.parent.gameObject; } }
		protected override void Awake()
		{
			base.Awake();

			// Each ChangeWindowComponent points back at this panel's own object as the window it
			// belongs to.
			m_furniture_list_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().window_object = gameObject;
			m_close_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().window_object = gameObject;
			// Guild room craft: the window's focus is its own, so the back key reaches this part by its inputEvent.
			inputEvent += BackEvent;
		}

		public void SetWindowFactory(IWindowFactory factory)
		{
			// GetComponent finds the component added in Awake, and the result is used with no null
			// check, so a call before Awake would throw.
			m_furniture_list_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
			m_close_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
		}

		public void SetFurnitureListWindow(int window_type)
		{
			m_furniture_list_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().next_window_type = window_type;
		}

		public void SetBackWindow(int window_type)
		{
			m_close_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().next_window_type = window_type;
		}

		void Start()
		{
			// Points each button at this panel, alongside the ChangeWindowComponent added in
			// Awake.
			m_furniture_list_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			m_close_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

			m_title_label.text = StringTable.GetStringTable(StringTable.TableData.FurnitureCreate_Title);
			m_furniture_list_label.text = StringTable.GetStringTable(StringTable.TableData.FurnitureCreate_Craftable_Furniture_List);
			m_gp_label.text = StringTable.GetStringTable(StringTable.TableData.FurnitureCreate_GP);
			m_close_button_label.text = StringTable.GetStringTable(StringTable.TableData.Common_Close);
		}

		public void SetHousingLevel(int level)
		{
			m_housing_level = level;
			m_housing_level_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.FurnitureCreate_HoldingLevel), level);
		}

		public void SetHeldFurniture(int now, int max)
		{
			m_held_furniture_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.FurnitureCreate_HoldingFurnitureNumber), now, max);
		}

		public void SetGP(long gp)
		{
			m_gp = gp;
			m_gp_value_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.PlayerStatusInfo_My_GP), m_gp);
		}

		/// <summary>
		/// Uses the stored amount, which stays 0 until SetMaterialAmount runs, so SetStoneMax(100)
		/// called first shows 0 and 100.
		/// </summary>
		public void SetStoneMax(int stone_max)
		{
			m_stone_max = stone_max;
			m_stone_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.FurnitureCreate_MaterialStone), m_stone_amount, m_stone_max);
		}

		public void SetWoodMax(int wood_max)
		{
			m_wood_max = wood_max;
			m_wood_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.FurnitureCreate_MaterialWood), m_wood_amount, m_wood_max);
		}

		/// <summary>
		/// Both labels are rebuilt with the maxes stored earlier; a max that was never set shows as
		/// 0.
		/// </summary>
		public void SetMaterialAmount(int stone_amount, int wood_amount)
		{
			m_stone_amount = stone_amount;
			m_wood_amount = wood_amount;

			m_stone_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.FurnitureCreate_MaterialStone), m_stone_amount, m_stone_max);
			m_wood_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.FurnitureCreate_MaterialWood), m_wood_amount, m_wood_max);
		}

		/// <summary>
		/// A clicked object without a ButtonCommandComponent is ignored.
		/// </summary>
		public override void OnChildClick(GameObject component)
		{
			ButtonCommandComponent command_component = component.GetComponent<ButtonCommandComponent>();
			if (command_component != null)
			{
				command_component.Execute();
			}
		}

		public override void OnBackKey()
		{
			// The close button object must carry a ButtonCommandComponent, because GetComponent's
			// result is executed without a null check.
			m_close_button_label.transform.parent.gameObject.GetComponent<ButtonCommandComponent>().Execute();
		}

		/// <summary>
		/// Returns a new array on each call, with the list button before the close button, and this
		/// order sets the focus order.
		/// </summary>
		public GameObject[] GetFocusObjects()
		{
			GameObject[] focus_objects = {
					m_furniture_list_label.transform.parent.gameObject,
					m_close_button_label.transform.parent.gameObject
			};

			return focus_objects;
		}
	}
}
