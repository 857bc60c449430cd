/*
 * Drives a crafting window that lists owned recipes and, for the selected one, shows its
 * materials, build time, cost and a status preview, then lets the player create the item or go to
 * material delivery. The owner creates it with Create, injects the create manager and preview
 * factory, and calls SetRecipes and SetPossessionG; both load asynchronously and re-run
 * ClickRecipeBar when their data arrives. ClickRecipeBar is the single place that recomputes the
 * labels and the button states from the selected bar and the cached money. Creation goes through a
 * confirm dialog, then the create manager, then either a success dialog that reloads everything or
 * a no-free-slot dialog that may hand off to the shop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MyRoom
{
	public class RecipeSelectWindow : UiPanelControl
	{
		[SerializeField]private UILabel m_left_title_label;
		[SerializeField]private UITextButton m_close_button;
		[SerializeField]private UILabel m_right_title_label;
		[SerializeField]private UILabel m_need_count_label;
		[SerializeField]private UILabel m_deliver_count_label;
		[SerializeField]private UILabel m_only_money_label;
		[SerializeField]private UILabel m_time_name_label;
		[SerializeField]private UILabel m_time_value_label;
		[SerializeField]private UILabel m_cost_name_label;
		[SerializeField]private UILabel m_cost_value_label;
		[SerializeField]private UILabel m_possession_g_name_label;
		[SerializeField]private UILabel m_possession_g_value_label;
		[SerializeField]private UITextButton m_detail_button;
		[SerializeField]private UITextButton m_create_button;
		[SerializeField]private UITextButton m_deliver_button;
		[SerializeField]private BarListManager m_recipe_list;
		[SerializeField]private BarListManager m_material_list;
		[SerializeField]private BoxCollider m_material_list_collider;
		[SerializeField]private StatusPreviewUI m_status_preview;
		[SerializeField]private UITextButton m_back_button;
		[SerializeField]private GameObject m_material_window;
		[SerializeField]private GameObject m_status_preview_window;

		private UIFocusableComponent m_focus;
		/// <summary>
		/// Remembered so that SetPossessionG can re-evaluate the same bar once the money value
		/// arrives.
		/// </summary>
		private BarBase m_select_recipe_bar;
		/// <summary>
		/// Cached possession money. It stays 0 until the SetPossessionG callback fires, so until
		/// then every recipe with a positive cost fails the cost check.
		/// </summary>
		private int m_money;

		private IFurnitureCreateManager m_create_manager;
		private IRecipeListAcquisition m_recipe_list_acquisition;
		private IPossessionMoneyAcquisition m_money_acquisition;
		private IStatusPreviewInfoFactory m_furniture_status_preview_info_factory;

		private int m_select_recipe_id;
		private int m_select_furniture_id;
		private MyRoomRecipeCategoryElement.CATEGORY m_category;

		/// <summary>
		/// Invoked after the shop opened from the no-free-slot dialog finishes.
		/// SetShopReturnCommand must supply it before that path runs.
		/// </summary>
		private Action shopReturnAction;

		public RecipeSelectWindow()
		{
		}

		public static RecipeSelectWindow Create()
		{
			return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "RecipeSelectWindow").GetComponent<RecipeSelectWindow>();
		}

		// -------------------------------------------------

		// 選択したレシピ
		public int select_recipe_id { get { return m_select_recipe_id; } }

		// 選択したレシピから作成されるアイテム
		public int select_furniture_id { get { return m_select_furniture_id; } }

		// 選択したレシピのカテゴリ
		public MyRoomRecipeCategoryElement.CATEGORY category { get { return m_category; } }

		protected override void Awake()
		{
			base.Awake();

			// 在庫アイテムUIの雛形設定
			m_left_title_label.text = StringTable.GetStringTable(StringTable.TableData.OWNED_RECIPE_LIST);
			
			// "もどる"ボタン
			m_close_button.label_text = StringTable.GetStringTable(StringTable.TableData.BACK);
			// No action is attached here; SetCloseButtonCommand assigns it later. Until then a
			// click finds a component with no action.
			m_close_button.gameObject.AddComponent<ActionCommandComponent>();

			// 右タイトル行の雛形設定
			m_right_title_label.text = StringTable.GetStringTable(StringTable.TableData.MATERIAL_LIST);

			// 右タイトルの必要個数ラベル
			m_need_count_label.text = StringTable.GetStringTable(StringTable.TableData.NECESSARY_MATERIAL);

			// 右タイトルの搬入個数ラベル
			m_deliver_count_label.text = StringTable.GetStringTable(StringTable.TableData.CARRY_IN_NUM_TITLE);

			// 金貨のみ表記
			m_only_money_label.enabled = false;
			m_only_money_label.text = StringTable.GetStringTable(StringTable.TableData.ONLY_MONEY);

			// 右タイトルの作成時間文字列
			m_time_name_label.text = StringTable.GetStringTable(StringTable.TableData.MAKE_TIME_TITLE);

			// 右タイトルの作成時間値文字列
			m_time_value_label.text = string.Empty;

			// 右タイトルの作成費用文字列
			m_cost_name_label.text = StringTable.GetStringTable(StringTable.TableData.MAKE_COST_TITLE);

			// 右タイトルの作成費用値文字列
			m_cost_value_label.text = string.Empty;
			
			// 右タイトルの所持G文字列
			m_possession_g_name_label.text = StringTable.GetStringTable(StringTable.TableData.MY_GOLD);

			// 右タイトルの所持G値文字列
			m_possession_g_value_label.text = string.Empty;

			// 詳細ボタン
			m_detail_button.label_text = StringTable.GetStringTable(StringTable.TableData.DETAIL);
			m_detail_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickDetailButton;

			// 作成ボタン
			m_create_button.label_text = StringTable.GetStringTable(StringTable.TableData.CREATE_RECIPE);
			m_create_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickCreateButton;

			// レシピ搬入ボタン
			m_deliver_button.label_text = StringTable.GetStringTable(StringTable.TableData.CARRY_IN_RECIPE);
			// Like the close button, the action is supplied later by SetDeliverButtonCommand.
			m_deliver_button.gameObject.AddComponent<ActionCommandComponent>();

			// レシピ一覧-セット
			m_recipe_list.SetBarClickAction(ClickRecipeBar);
			// The recipe list regenerates its bar objects, so the focus chain is rebuilt whenever
			// it changes.
			m_recipe_list.list_chagne_event = UpdateFocus;

			// ステータスプレビューの戻る
			m_back_button.label_text = StringTable.GetStringTable(StringTable.TableData.RETURN);
			m_back_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickBackButton;

			// "もどる"ボタン
			m_close_button.SetPanelControl(this);

			// 詳細ボタン
			m_detail_button.SetPanelControl(this);
			
			// 作成ボタン
			m_create_button.SetPanelControl(this);
			
			// レシピ搬入ボタン
			m_deliver_button.SetPanelControl(this);

			// 戻るボタン
			m_back_button.SetPanelControl(this);

			// Every action button stays disabled until ClickRecipeBar receives a non-null bar.
			m_detail_button.is_enabled = false;
			m_create_button.is_enabled = false;
			m_deliver_button.is_enabled = false;
		}

		public void SetFurnitureCreateManager(IFurnitureCreateManager manager)
		{
			m_create_manager = manager;
		}

		public void SetFurnitureStatusPreviewInfoFactory(IStatusPreviewInfoFactory factory)
		{
			m_furniture_status_preview_info_factory = factory;
		}

		public void SetRecipes(IRecipeListAcquisition recipe_list_acquisition)
		{
			// Clears the selection and disables the buttons before the reload, so stale recipe
			// details are not shown while the request is pending.
			ClickRecipeBar(null);

			m_recipe_list_acquisition = recipe_list_acquisition;

			var game_object = gameObject;
			recipe_list_acquisition.UpdateStart(() =>
			{
				// Unity's overloaded equality makes a destroyed GameObject compare equal to null,
				// so a late callback after the window closes does nothing.
				if (null == game_object)
				{
					return;
				}

				// オブジェクトを再生成する
				m_recipe_list.meta_datas = m_recipe_list_acquisition.recipes;
				
				// 先頭のバー/フォーカスを更新する
				m_recipe_list.FirstBarClick();
				UpdateFocus();
			});
		}

		public void SetPossessionG(IPossessionMoneyAcquisition money_acquisition)
		{
			m_money_acquisition = money_acquisition;
	
			var game_object = gameObject;
			money_acquisition.UpdateStart(() =>
			{
				if (null == game_object)
				{
					return;
				}

				// 所持Gをゲットしたら、文字列に設定
				m_money = m_money_acquisition.possession_money;
				m_possession_g_value_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.NEED_COST_TITLE), m_money);
				// Re-runs the current selection so the cost check and the red or white colour use
				// the new money. With no selection this resets to the empty state.
				ClickRecipeBar(m_select_recipe_bar);
			});
		}

		public void SetCloseButtonCommand(Action dst)
		{
			GameObject im_object = gameObject;
			// im_object is captured once here. The callback runs first, then the whole window is
			// destroyed.
			m_close_button.GetComponent<ActionCommandComponent>().action = () =>
			{
				dst();
				UnityEngine.Object.Destroy(im_object);
			};
		}

		public void SetDeliverButtonCommand(Action dst)
		{
			m_deliver_button.GetComponent<ActionCommandComponent>().action = () =>
			{
				dst();
				// gameObject is read when the click happens, after dst has run.
				UnityEngine.Object.Destroy(gameObject);
			};
		}

		public void SetShopReturnCommand(Action dst)
		{
			shopReturnAction = dst;
		}

		private void Start()
		{
			// ステータスプレビューを非表示にしておく
			m_status_preview_window.SetActive(false);

			// 最後にフォーカスをセットする
			UpdateFocus();
		}

		private void UpdateFocus()
		{
			if (null != m_focus)
			{
				// The old focus component lives on its own GameObject, so that object is destroyed
				// before a new one is created. This avoids two focus handlers existing at once.
				UnityEngine.Object.Destroy(m_focus.gameObject);
			}

			m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.HORIZONTAL, gameObject);
		}

		/// <summary>
		/// The order sets the horizontal focus traversal: recipe bars, close button, material list,
		/// detail, create, deliver, preview items, then the back button.
		/// </summary>
		protected virtual GameObject[] GetFocusObjects()
		{
			var list = new List<GameObject>(m_recipe_list.GetFocusObjects());
			{
				list.AddRange(new []
				{
					m_close_button.gameObject,
					m_material_list_collider.gameObject,
					m_detail_button.gameObject,
					m_create_button.gameObject,
					m_deliver_button.gameObject,
				});
				list.AddRange(m_status_preview.GetFocusObjects());
				list.Add(m_back_button.gameObject);
			}

			return list.ToArray();
		}

		public override void OnChildClick(GameObject component)
		{
			// クリックバックを実行する
			var com = component.GetComponent<ButtonCommandComponent>();
			if (null != com)
			{
				com.Execute();
			}
		}

		/// <summary>
		/// Routes through the close button, so the back key performs whatever SetCloseButtonCommand
		/// assigned, including destroying the window.
		/// </summary>
		public override void OnBackKey()
		{
			OnChildClick(m_close_button.gameObject);
		}

		// レシピバーをクリックしたとき
		private void ClickRecipeBar(BarBase bar)
		{
			m_select_recipe_bar = bar;

			// バーがnullならば、初期化状態にする
			var has_no_bar = (null == bar);
			// A null bar comes from SetRecipes or a money refresh with nothing selected. It blanks
			// the values, restores the white money colour and empties the material list.
			if (has_no_bar)
			{
				m_time_value_label.text = string.Empty;
				m_cost_value_label.text = string.Empty;
				m_possession_g_value_label.color = Color.white;
				m_detail_button.is_enabled = false;
				m_create_button.is_enabled = false;
				m_deliver_button.is_enabled = false;
				m_material_list.meta_datas = new RecipeMaterialBar.BarMetaData[0];
				return;
			}

			var meta_data = (RecipeBar.BarMetaData)bar.MetaData;

			var recipe = GlobalResources.GLOBAL_RESOURCES.myRoomRecipeData.Find(meta_data.recipe_id);
			if (null == recipe)
			{
				// Returns early on an unknown recipe id, leaving the previous labels and button
				// states untouched.
				return;
			}

			var time_span = recipe.create_time;
			// TotalHours is truncated, so days fold into hours. For example, 1 day 2h 30m is
			// formatted with 26 and 30.
			m_time_value_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.TIME), (int)time_span.TotalHours, time_span.Minutes);
			var cost = recipe.cost;
			m_cost_value_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.NEED_COST_TITLE), cost);
			var is_create_ok = false;

			// 選択している作成アイテムUIデータを更新する
			m_select_recipe_id = recipe.id;
			m_select_furniture_id = recipe.create_item;
			// The create manager keeps the chosen recipe. ClickCreateButton and
			// ClickCreateYesButton read it back from there rather than from m_select_recipe_id.
			m_create_manager.recipe_id = recipe.id;
			m_category = GlobalResources.GLOBAL_RESOURCES.myRoomRecipeCategoryData.Find(recipe.category).category;

			// 素材一覧を更新する
			var materials = meta_data.deliver_infos;
			m_material_list.meta_datas = materials;

			m_status_preview.SetInfo(m_furniture_status_preview_info_factory.CreateStatusPreviewInfo(recipe.create_item));

			// 素材が足りているかどうか
			var is_material_short = false;
			var material_count = recipe.material_item_count;
			// Only the first material_count entries of the deliver infos are checked, so that
			// array must hold at least that many. The first entry whose is_ok is false marks the
			// recipe as short.
			if (material_count >= 1)
			{
				m_only_money_label.enabled = false;
				for (var i = 0; i < material_count; ++i)
				{
					if (!materials[i].is_ok)
					{
						is_material_short = true;
						break;
					}
				}
			}
			else
			{
				// 金貨のみで作成できる
				m_only_money_label.enabled = true;
				is_material_short = false;
			}

			// G所持数が値段よりも多くあるでしょうか
			var is_cost_ok = (m_money >= cost);
			if (!is_material_short && is_cost_ok)
			{
				is_create_ok = true;
			}
			m_possession_g_value_label.color = is_cost_ok ? Color.white : Color.red;

			// 詳細ボタン
			m_detail_button.is_enabled = true;

			// 素材と費用が足りていれば作成可能、素材が足りていなければ搬入可能にする
			m_create_button.is_enabled = is_create_ok;
			// Deliver is offered exactly when materials are short, regardless of money.
			m_deliver_button.is_enabled = is_material_short;
		}

		private void ClickDetailButton()
		{
			// Swaps the material panel for the status preview. ClickBackButton reverses this.
			m_material_window.SetActive(false);
			m_status_preview_window.SetActive(true);
		}

		private void ClickCreateButton()
		{
			// Looks up the recipe stored on the create manager. An unknown id makes the button do
			// nothing.
			var recipe = GlobalResources.GLOBAL_RESOURCES.myRoomRecipeData.Find(m_create_manager.recipe_id);
			if (null == recipe)
			{
				return;
			}

			// 家具IDからItemDataのItemUIDataを取得してアイテムの名前を取り出す
			var item_name = string.Empty;
			var item_data = GlobalResources.GLOBAL_RESOURCES.itemData.find(recipe.create_item);
			item_name = (null == item_data) ? string.Empty : item_data.jpName;

			// 作成ウィンドウを開いて良いのかどうか
			gameObject.SetActive(false);
			YesNoWindowWithMultiMessage.Create(result =>
			{
				if (!result)
				{
					gameObject.SetActive(true);
					return;
				}

				ClickCreateYesButton();
			}
			, StringTable.GetStringTable(StringTable.TableData.MESSAGE_RECIPE_MAKE)
			, string.Format(StringTable.GetStringTable(StringTable.TableData.MESSAGE_RECIPE_MAKE_CONFIRM), item_name)
			, StringTable.GetStringTable(StringTable.TableData.YES)
			, StringTable.GetStringTable(StringTable.TableData.NO));
		}

		private void ClickCreateYesButton()
		{
			var recipe = GlobalResources.GLOBAL_RESOURCES.myRoomRecipeData.Find(m_create_manager.recipe_id);
			if (null == recipe)
			{
				return;
			}
			var item_name = recipe.create_item_name;

			var game_object = gameObject;
			// exist_empty_slot decides the path. True shows a success message, with a different
			// text when the result code marks the cadet case; false shows the no-free-slot dialog.
			m_create_manager.CreateStart((result, exist_empty_slot) =>
			{
				if (exist_empty_slot)
				{
					var title = StringTable.GetStringTable(StringTable.TableData.MESSAGE_RECIPE_MAKE);
					var message = string.Format(StringTable.GetStringTable(StringTable.TableData.MESSAGE_RECIPE_MAKE_SUCCESS), item_name);
					if (result == ServerApiResult.GAMEAPIRESULT_MYROOM_CREATE_FURNITURE_CADET)
					{
						message = string.Format(StringTable.GetStringTable(StringTable.TableData.MESSAGE_RECIPE_MAKE_SUCCESS_CADET), item_name);
					}

					OKWindowWithMultiMessage.Create(() =>
						{	// 作成が終了したので、ウィンドウを開く
							// The window may have been destroyed while the request was in flight,
							// so the OK callback checks it before reactivating.
							if (!game_object)
							{
								return;
							}

							game_object.SetActive(true);
							// Reloads the recipes and money, since creation consumes materials and
							// money. The selection resets to the first bar.
							UpdateStatus();
						},
						title,
						message);
					return;
				}

				// 空きスロットがない
				YesNoWindowWithMultiMessage.Create(is_yes =>
					{
						// The yes answer only reopens and refreshes the window.
						if (is_yes)
						{
							// ウィンドウを開く
							if (game_object)
							{
								game_object.SetActive(true);
								UpdateStatus();
							}
							return;
						}

						// ショップウィンドウへ
						AcShopManager.Create(shop_window_result =>
						{
							// 親ウィンドウの表示
							shopReturnAction();
						}
						, AcShopTopWindow.AcShopCategory.SALE_ID);	// セール

						// 閉じる
						if (game_object)
						{
							UnityEngine.Object.Destroy(game_object);
						}
				},
				Module.gxm<string>(796735339u),
				GameSystemBase.UIRoot.gameObject,
				StringTable.GetStringTable(StringTable.TableData.MESSAGE_RECIPE_MAKE),
				new String[] { StringTable.GetStringTable(StringTable.TableData.MESSAGE_RECIPE_MOVE_HOUSE_LIST) },
				StringTable.GetStringTable(StringTable.TableData.RECONFIRM),
				StringTable.GetStringTable(StringTable.TableData.CANCEL));
			});
		}

		// ステータスプレビューの戻るを押した時
		private void ClickBackButton()
		{
			m_material_window.SetActive(true);
			m_status_preview_window.SetActive(false);		
		}

		private void UpdateStatus()
		{
			// SetRecipes is called first, so the selection is cleared. The money callback may land
			// before or after the recipe reload, and each one re-runs ClickRecipeBar with whatever
			// bar is current.
			SetRecipes(m_recipe_list_acquisition);
			SetPossessionG(m_money_acquisition);
		}
	}
}
