/*
 * Combines the FurnitureCreateUI panel with a scrolling list of production bars. Status setters
 * are passed straight to the child panel. Once a situation manager has been assigned, Update asks
 * it to refresh every m_update_interval seconds. When the refresh completes, the bar list is
 * rebuilt from the manager's situations using the stored factory, authority flag and selection
 * manager. Every rebuild destroys all bars, creates new ones, and then recreates the focus
 * component so the new bars can be navigated.
 */
using UnityEngine;

namespace GuildRoom
{
	public class FurnitureCreateWindow : UiPanelControl
	{
		public static readonly string kResourcePath = @"GuildRoom/FurnitureCreateWindow";

		[SerializeField]
		FurnitureCreateUI m_furniture_create;
		[SerializeField]
		UILabel m_right_title_label;
		[SerializeField]
		ScrollBarPanel_lambda m_scroll_panel;
		[SerializeField]
		float m_update_interval = 5f;

		/// <summary>
		/// Starts at 0, so the first Update after a manager is assigned refreshes at once.
		/// </summary>
		float m_rest_time;

		IProductionSituationManager m_situation_manager;
		ISelectProductionSituationManager m_select_frame_manager;
		IWindowFactory m_factory;
		UIFocusableComponent m_focus;

		bool m_authority;

		public IProductionSituationManager situation_manager { set { m_situation_manager = value; } }
		public ISelectProductionSituationManager select_frame_manager { set { m_select_frame_manager = value; } }
		public bool authority { set { m_authority = value; } }

		protected override void Awake()
		{
			base.Awake();
		}

		public void SetWindowFactory(IWindowFactory factory)
		{
			m_factory = factory;
			m_furniture_create.SetWindowFactory(factory);
		}

		void Start()
		{
			// The list button opens the craft list window, and the close button returns to the
			// housing window.
			m_furniture_create.SetFurnitureListWindow((int)IWindowFactory.WindowType.FURNITURE_CREATE_LIST);
			m_furniture_create.SetBackWindow((int)IWindowFactory.WindowType.HOUSING);

			m_right_title_label.text = StringTable.GetStringTable(StringTable.TableData.FurnitureList_Title);

			// Clicking a bar runs its command, which SetProductionSituation attaches.
			m_scroll_panel.BarClickFunc = bar =>
				{
					ButtonCommandComponent button_command = bar.GetComponent<ButtonCommandComponent>();
					if (button_command != null)
					{
						button_command.Execute();
					}
				};

			UpdateFocusObjects();
		}

		void Update()
		{
			// Polling stays off until a caller assigns situation_manager.
			if (m_situation_manager == null)
			{
				return;
			}

			// With the default 5-second interval at about 60 frames per second, a refresh is
			// requested roughly every 300 frames.
			m_rest_time -= Time.deltaTime;
			if (m_rest_time > 0.0f)
			{
				return;
			}

			m_rest_time = m_update_interval;

			// Captured so the callback can test it later; Unity makes a destroyed object compare
			// equal to null, so a reply that arrives after the window is gone skips the rebuild.
			GameObject game_object = gameObject;

			m_situation_manager.UpdateProductionSituation(
				() =>
				{
					if (game_object != null)
					{
						SetProductionSituation(m_situation_manager.situations, m_factory, m_authority, m_select_frame_manager);
					}
				});
		}

		public void SetHousingLevel(int level)
		{
			m_furniture_create.SetHousingLevel(level);
		}

		public void SetHeldFurniture(int now, int max)
		{
			m_furniture_create.SetHeldFurniture(now, max);
		}

		public void SetGP(long gp)
		{
			m_furniture_create.SetGP(gp);
		}

		public void SetStoneMax(int stone_max)
		{
			m_furniture_create.SetStoneMax(stone_max);
		}

		public void SetWoodMax(int wood_max)
		{
			m_furniture_create.SetWoodMax(wood_max);
		}

		public void SetMaterialAmount(int stone_amount, int wood_amount)
		{
			m_furniture_create.SetMaterialAmount(stone_amount, wood_amount);
		}

		public void SetProductionSituation(ProductionSituation[] situations, IWindowFactory factory, bool authority, ISelectProductionSituationManager select_situation_manager)
		{
			m_scroll_panel.AllBarDestroy();
			// The first callback fills bar index from 0 to situations.Length - 1 with its matching
			// situation.
			m_scroll_panel.CreateAndSetBar<FurnitureCreateBar>(
				(bar, index) =>
				{
					FurnitureCreateBar.BarMetaData meta = new FurnitureCreateBar.BarMetaData
					{
						situation = situations[index]
					};
					bar.MetaData = meta;

					// Each bar receives a command holding this window's object, the factory, the
					// authority flag and the selection manager.
					bar.gameObject.AddComponent<FurnitureCreateBarCommand>().Set(gameObject, factory, authority, select_situation_manager);
				},
				_ =>
				{
				},
				situations.Length,
				FurnitureCreateHourglassBar.kResourcePath
			);

			// The focus is rebuilt because the old focus component held bars that have just been
			// destroyed.
			UpdateFocusObjects();
		}

		public override void OnChildClick(GameObject component)
		{
			ButtonCommandComponent command_component = component.GetComponent<ButtonCommandComponent>();
			if (command_component != null)
			{
				command_component.Execute();
			}
		}

		void UpdateFocusObjects()
		{
			// The focus order puts the panel's two buttons first and then the bars, arranged
			// vertically.
			System.Collections.Generic.List<GameObject> focus_objects = new System.Collections.Generic.List<GameObject>(m_furniture_create.GetFocusObjects());
			focus_objects.AddRange(m_scroll_panel.BarList.ToArray());

			if (m_focus != null)
			{
				// DestroyImmediate removes the old focus object before the new one is created in
				// the same frame.
				DestroyImmediate(m_focus.gameObject);
			}

			m_focus = UIFocusableComponent.CreateAndSetFocus(focus_objects.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
		}
	}
}
