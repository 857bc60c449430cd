/*
 * A Unity UI menu for furniture crafting. It shows the warehouse stack, the housing level, the
 * count of items being made and a bar list of those items, plus buttons that run commands set by
 * the caller. Create builds the prefab, and Awake fills every label with zero placeholders. The
 * caller then hands over acquisition objects through the Set methods, and each update callback
 * refreshes its labels. Clicking a bar either collects a finished item and shows the result, or
 * hides the menu while a build screen runs for that slot. Focus navigation is rebuilt whenever the
 * bar list changes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MyRoom;

namespace MyRoom
{
	// 家具作成メニューウィンドウ
	public class FurnitureCreateMenuWindow : UiPanelControl
	{
		// 左側ラベル
		[SerializeField]
		private UILabel m_left_title_label;
		// ハウジングレベルラベル
		[SerializeField]
		private UILabel m_housing_level_label;
		// 倉庫数ラベル
		[SerializeField]
		private UILabel m_warehouse_stack_label;
		// 家具一覧ボタン
		[SerializeField]
		private UITextButton m_furniture_list_button;
		// 作成中数ラベル
		[SerializeField]
		private UILabel m_creating_count_label;
		// 閉じるボタン
		[SerializeField]
		private UITextButton m_close_button;
		// 右側ラベル
		[SerializeField]
		private UILabel m_right_title_label;
		// 素材で作る
		[SerializeField]
		private UITextButton m_furniture_mat_button;
		// お金で作る
		[SerializeField]
		private UITextButton m_furniture_gold_button;
		// 作成中家具一覧
		[SerializeField]
		private BarListManager m_bar_list;
		
		/// <summary>
		/// Holds the single focus controller. UpdateFocus destroys the old one before it makes a
		/// replacement.
		/// </summary>
		private UIFocusableComponent m_focus;

		/// <summary>
		/// The acquisition objects are kept so that a successful collection can restart their
		/// updates later.
		/// </summary>
		private IFurnitureWarehouseStackAcquisition m_warehouse_stack_acquisition;
		private ICreateingRecipeListAcquisition m_creating_recipe_acquisition;
		private ILevelAcquisition m_level_acquisition;
		/// <summary>
		/// This is dereferenced when a finished bar is clicked, so SetCreateFurnitureAcceptManager
		/// must be called before then, or a NullReferenceException follows.
		/// </summary>
		private ICreateFurnitureAcceptManager m_accept_manager;


		public static FurnitureCreateMenuWindow Create()
		{
			GameObject ui = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "UI/Cost/FurnitureCreateMenuWindow");
			return ui.GetComponent<FurnitureCreateMenuWindow>();
		}


		protected override void Awake()
		{
			base.Awake();

			// The Set command methods later fetch this component with GetComponent, so they depend
			// on Awake having run first.
			m_furniture_list_button.gameObject.AddComponent<ActionCommandComponent>();
			m_close_button.gameObject.AddComponent<ActionCommandComponent>();
			m_furniture_mat_button.gameObject.AddComponent<ActionCommandComponent>();
			m_furniture_gold_button.gameObject.AddComponent<ActionCommandComponent>();
			
			m_furniture_list_button.SetPanelControl(this);
			m_close_button.SetPanelControl(this);
			m_furniture_mat_button.SetPanelControl(this);
			m_furniture_gold_button.SetPanelControl(this);

			m_left_title_label.text = StringTable.GetStringTable(StringTable.TableData.MyRoomFurnitureButton);
			m_right_title_label.text = StringTable.GetStringTable(StringTable.TableData.MyRoomProductionFurniture);

			// Zeros are shown until the acquisition callbacks supply real counts.
			m_warehouse_stack_label.text = String.Format(StringTable.GetStringTable(StringTable.TableData.FurnitureWarehouseStack), 0, 0);
			m_furniture_list_button.label_text = StringTable.GetStringTable(StringTable.TableData.FurnitureList);
			m_housing_level_label.text = String.Format(StringTable.GetStringTable(StringTable.TableData.FurnitureSlot), 0);
			m_creating_count_label.text = String.Format(StringTable.GetStringTable(StringTable.TableData.ProductionFurniture), 0, 0);
			m_close_button.label_text = StringTable.GetStringTable(StringTable.TableData.CommonClose);
			m_furniture_mat_button.label_text = StringTable.GetStringTable(StringTable.TableData.ProductionFurnitureMat);
			m_furniture_gold_button.label_text = StringTable.GetStringTable(StringTable.TableData.ProductionFurnitureGold);

			//作成中家具一覧のクリックアクションを登録
			m_bar_list.SetBarClickAction(ClickFurnitureCreatingBar);

			//一覧に変化があったらフォーカス更新
			m_bar_list.list_chagne_event = UpdateFocus;
		}


		public void SetCreateFurnitureAcceptManager(ICreateFurnitureAcceptManager manager)
		{
			this.m_accept_manager = manager;
		}


		// 家具置き場のスタック数表示
		public void SetWarehouseStack(IFurnitureWarehouseStackAcquisition acquisition)
		{
			m_warehouse_stack_acquisition = acquisition;
			// The local copy lets the callback detect a destroyed window, because Unity's
			// overloaded null comparison is true for destroyed objects.
			GameObject game_object = gameObject;

			// The callback formats the current count against the maximum, for example 3 and 50
			// into the warehouse text.
			m_warehouse_stack_acquisition.UpdateStart(delegate
			{
				if(game_object == null)
				{
					return;
				}

				//倉庫数
				m_warehouse_stack_label.text = String.Format(StringTable.GetStringTable(StringTable.TableData.FurnitureWarehouseStack),
				                                             m_warehouse_stack_acquisition.furniture_count, 
				                                             m_warehouse_stack_acquisition.max);
			});
		}


		// ハウジングレベル表示
		public void SetHousingLevel(ILevelAcquisition acquisition)
		{
			m_level_acquisition = acquisition;
			GameObject game_object = gameObject;

			m_level_acquisition.UpdateStart(delegate
			                                {
				if(game_object == null)
				{
					return;
				}

				m_housing_level_label.text = String.Format(StringTable.GetStringTable(StringTable.TableData.FurnitureSlot),
				                                            m_level_acquisition.level);

			});
		}


		// 家具一覧ボタンの挙動を設定
		public void SetFurnitureListButtonCommand(System.Action dst)
		{
			// Any earlier action is replaced. The caller's action runs first, then the window is
			// destroyed, and Unity completes that at the end of the frame.
			m_furniture_list_button.GetComponent<ActionCommandComponent>().action = delegate
			{
				dst();

				GameObject.Destroy(this.gameObject);
			};
		}


		// 作成状況を指定
		public void SetProductionSituation(ICreateingRecipeListAcquisition acquisition)
		{
			m_creating_recipe_acquisition = acquisition;
			GameObject game_object = gameObject;

			m_creating_recipe_acquisition.UpdateStart(delegate
			                                          {
				if(game_object == null)
				{
					return;
				}

				//作成状況
				FurnitureCreatingBar.BarMetaData[] datas = m_creating_recipe_acquisition.creating_recipes;

				// The new array replaces the whole bar list rather than merging with it.
				m_bar_list.meta_datas = datas;

				// The first value is the number of entries in the list, so two creating recipes
				// against a max of 5 give 2 and 5.
				m_creating_count_label.text = String.Format(StringTable.GetStringTable(StringTable.TableData.ProductionFurniture), 
				                                            datas.Length, 
				                                            m_creating_recipe_acquisition.max);
				
				//リストの内容変わるので、フォーカス更新
				UpdateFocus();
			});
		}


		// 閉じるボタンのコマンドを設定
		public void SetCloseButtonCommand(System.Action dst)
		{
			m_close_button.GetComponent<ActionCommandComponent>().action = delegate
			{
				dst();

				GameObject.Destroy(this.gameObject);
			};
		}


		// 家具作成画面で作成ボタン(素材)が押された時に呼び出してもらいたいコマンドを設定
		public void SetFurnitureCreateButton_Material_Command(System.Action dst)
		{
			m_furniture_mat_button.GetComponent<ActionCommandComponent>().action = delegate
			{
				dst();

				GameObject.Destroy(this.gameObject);
			};
		}
		
		
		// 家具作成画面で作成ボタン(金)が押された時に呼び出してもらいたいコマンドを設定
		public void SetFurnitureCreateButton_Gold_Command(System.Action dst)
		{
			m_furniture_gold_button.GetComponent<ActionCommandComponent>().action = delegate
			{
				dst();

				GameObject.Destroy(this.gameObject);
			};
		}

		
		/// <summary>
		/// The first focus build happens here, after Awake, using whatever bars exist at that
		/// moment.
		/// </summary>
		void Start()
		{
			UpdateFocus();
		}


		private void UpdateFocus()
		{
			if(m_focus != null)
				GameObject.Destroy(m_focus.gameObject);

			// Navigation is vertical over the objects from GetFocusObjects, and their order is the
			// navigation order.
			m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(),
			                                                 UIFocusableComponent.OperationMode.VERTICAL,
			                                                 gameObject);
		}

		
		protected virtual GameObject[] GetFocusObjects()
		{
			// Up and down walk through the list button, then each bar, then close, material and
			// gold.
			var list = new List<GameObject>{m_furniture_list_button.gameObject};
			list.AddRange(m_bar_list.GetFocusObjects());
			list.AddRange(new GameObject[]{m_close_button.gameObject, m_furniture_mat_button.gameObject, m_furniture_gold_button.gameObject});
			return list.ToArray();
		}
		
		/// <summary>
		/// Clicks on objects without a ButtonCommandComponent are ignored.
		/// </summary>
		public override void OnChildClick(GameObject component)
		{
			var c = component.GetComponent<ButtonCommandComponent>();
			if(c != null)
				c.Execute();
		}

		/// <summary>
		/// The back key behaves exactly like the close button, running its command and destroying
		/// the window.
		/// </summary>
		public override void OnBackKey()
		{
			OnChildClick(m_close_button.gameObject);
		}

		// 作成中家具をクリックされた時
		private void ClickFurnitureCreatingBar(BarBase bar)
		{
			// The cast assumes every bar carries FurnitureCreatingBar.BarMetaData. Any other type
			// throws InvalidCastException.
			var		meta_data = (FurnitureCreatingBar.BarMetaData)bar.MetaData;

			//すでに作成終わっていたら受け取り
			if(meta_data.is_finished)
			{
				// The slot index is set before AcceptStart, so the manager knows which slot to
				// collect.
				m_accept_manager.frame_index = meta_data.frame_index;
				GameObject game_object = gameObject;

				m_accept_manager.AcceptStart(result =>
				{
					string				item_name = string.Empty;
					string				title;
					string				content;
					MyRoomRecipeElement	recipe;

					// The failure texts are the default. OK replaces both title and content.
					// NOT_YET_FINISH replaces only the content and keeps the failure title. Any
					// other result keeps the generic failure text.
					title = StringTable.GetStringTable(StringTable.TableData.CreateFurnitureFailedTitle);
					content = StringTable.GetStringTable(StringTable.TableData.CreateFurnitureFailedContent);

					// If no recipe matches, the item name stays empty and the success message is
					// formatted with an empty name.
					recipe = GlobalResources.GLOBAL_RESOURCES.myRoomRecipeData.Find(meta_data.recipe_id);
					if(recipe != null)
					{
						item_name = recipe.create_item_name;
					}

					if(result == ServerApiResult.GAMEAPIRESULT_OK)
					{
						title = StringTable.GetStringTable(StringTable.TableData.CreateFurnitureSuccessTitle);
						content = String.Format(StringTable.GetStringTable(StringTable.TableData.CreateFurnitureSuccessConfirmationMessage), item_name);
					}
					else if(result == ServerApiResult.GAMEAPIRESULT_MYROOM_NOT_YET_FINISH)
					{
						content = StringTable.GetStringTable(StringTable.TableData.CreateFurnitureNotFinishErrorFailedContent);
					}

					// メッセージ表示中は作成メニューを隠す
					if(game_object)
					{
						game_object.SetActive(false);
					}

					// The menu stays hidden until the dialog is confirmed.
					OKWindowWithMultiMessage.Create(delegate
					{
						// If the window was destroyed while the dialog was open, confirming does
						// nothing more.
						if(!game_object)
						{
							return;
						}

						// 作成メニュー出現
						game_object.SetActive(true);

						// Only on success are the three Set calls repeated with the stored
						// acquisitions. This restarts their updates so the warehouse, creating
						// list and level reflect the collected item.
						if(result == ServerApiResult.GAMEAPIRESULT_OK)
						{
							// ハウジングの家具情報を取り直す
							SetWarehouseStack(m_warehouse_stack_acquisition);
							SetProductionSituation(m_creating_recipe_acquisition);
							SetHousingLevel(m_level_acquisition);
						}
					},
					title,
					content);
				});
				// The return stops finished bars from ever reaching the build screen below.
				return;
			}

			// For a bar that is still in progress, the menu is hidden and a build process is
			// opened for that bar's slot.
			FurnitureBuildExec	build_exec;

			// 作成メニューを消去
			gameObject.SetActive(false);

			// 作成工程を作成中家具のものにする
			build_exec = FurnitureBuildExec.CreateExecObj(delegate
			{
				// 作成メニュー出現
				gameObject.SetActive(true);

				// When the build process calls back, only the creating list and its count are
				// refreshed, the same way SetProductionSituation does. The warehouse and level
				// labels are left as they were.
				m_creating_recipe_acquisition.UpdateStart(delegate
				{
					FurnitureCreatingBar.BarMetaData[] datas = m_creating_recipe_acquisition.creating_recipes;

					m_bar_list.meta_datas = datas;

					m_creating_count_label.text = String.Format(StringTable.GetStringTable(StringTable.TableData.ProductionFurniture),
					                                            datas.Length,
					                                            m_creating_recipe_acquisition.max);

					UpdateFocus();
				});
			});

			// The selected bar's slot index and finish time are passed by reference before
			// StartExec, so the process starts already bound to that slot.
			build_exec.SetSelectFurnitureBuildInfo(ref meta_data.frame_index, ref meta_data.finish_time);
			build_exec.StartExec();
		}
	}
}
