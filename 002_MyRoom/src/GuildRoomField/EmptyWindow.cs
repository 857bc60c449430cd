/*
 * Shows an empty flowerbed with a scrollable list of owned seeds and a plant button. Awake puts a
 * ChangeWindowComponent for RECOIL_WINDOW on the plant button's parent. SetWindowFactory and
 * SetPlantManager both fetch that component, so they need Awake to have run. SetPlantManager gives
 * the list a SeedBarCommand built from the plant manager and that component. SetSeeds wraps each
 * seed in bar metadata, hands the list over, and selects the first bar.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GuildRoomField
{
	/// <summary>
	/// 空の花壇を表示するウィンドウのクラス
	/// </summary>
	public class EmptyWindow : UiPanelControl {

		[SerializeField]
		UILabel   		m_title_label;
		[SerializeField]
		UILabel   		m_message_label;
		[SerializeField]
		UILabel   		m_plant_button_label;
		[SerializeField]
		BarListManager  m_scroll_panel;

		public string message_text{
			set{
				m_message_label.text = value;
			}
		}
			
		/// <summary>
		/// 初期化
		/// </summary>
		protected override void Awake(){
			// Base initialization runs before the plant button's parent gets its window-switching
			// component.
			base.Awake();
			(m_plant_button_label.transform.parent).gameObject.AddComponent<ChangeWindowComponent>().Set(this.transform.parent.gameObject, (int)WindowFactory.WindowType.RECOIL_WINDOW);
		}

		/// <summary>
		/// ウィンドウの切り替え用クラスを設定
		/// </summary>
		/// <param name="factory">最小クラス</param>
		public void SetWindowFactory(IWindowFactory factory){
			m_plant_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
		}

		public void SetPlantManager(IPlantManager plant_manager){
			// The command shares the plant button's ChangeWindowComponent, so seed bars and the
			// button switch windows through the same object.
			m_scroll_panel.bar_command = new SeedBarCommand(plant_manager, m_plant_button_label.transform.parent.GetComponent<ChangeWindowComponent>());
		}

		/// <summary>
		/// 初期化
		/// </summary>
		void Start(){
			m_plant_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

			m_title_label.text   = StringTable.GetStringTable(StringTable.TableData.EXTERIOR_EMPTY_FRAME_TITLE);
			m_plant_button_label.text = StringTable.GetStringTable(StringTable.TableData.EXTERIOR_PLANT_LABEL);

		}

		/// <summary>
		/// 所持している種を設定
		/// </summary>
		/// <param name="seeds">所持している種</param>
		public void SetSeeds(PossessionSeedInfo[] seeds){
			// The metadata array matches the seeds in length and order. The loop runs backwards,
			// but each index maps to the same index.
			SeedBar.BarMetaData[] metas = new SeedBar.BarMetaData[seeds.Length];

			for(int i = (seeds.Length - 1); i >= 0; --i){
				metas[i] = new SeedBar.BarMetaData(){seed_info = seeds[i]};
			}


			m_scroll_panel.meta_datas = metas;
			// The data must be assigned before FirstBarClick so there is a first bar to select.
			m_scroll_panel.FirstBarClick();
		}
			
		/// <summary>
		/// 画面がタッチされた
		/// </summary>
		/// <param name="component">コマンドが記録されている親</param>
		public override void OnChildClick(GameObject component) 
		{
			var command_component = component.GetComponent<ButtonCommandComponent>();

			if (command_component != null) 
			{
				command_component.Execute();
			}
		}

		/// <summary>
		/// メニューボタンのフォーカスを取得
		/// </summary>
		/// <returns>フォーカスを持つボタン</returns>
		public GameObject[] GetFocusObjects(){
			// The list's own focus objects come first, and the plant button is added last.
			var menu_object_list = new List<GameObject>(m_scroll_panel.GetFocusObjects());

			menu_object_list.Add(m_plant_button_label.transform.parent.gameObject);

			return menu_object_list.ToArray();
		}  
	}
}
