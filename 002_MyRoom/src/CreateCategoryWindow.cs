/*
 * Builds a list of crafting recipe categories, shows the recipe names of the chosen category, and
 * opens the follow-up window for it. Start loads learned skills for the skill type, then Init
 * waits for recipe data, filters recipes in GetNumRecipesOpenInfo, groups them by category name in
 * CategoryAdd and builds one bar per category plus optional extra bars in CreateBar. Bars call
 * CategorySelect by method name with their index, and special index values lead to the weapon
 * custom and recycle views instead of a category. The enter button acts on selectCategoryIndex,
 * and the follow-up windows hide this one and, on return, call PanelInit and then Init to rebuild
 * it. categoryNames, CategoryLists and barList are shared state that Init rebuilds together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;

/// <summary>
/// Handles its buttons by overriding OnChildClick and OnBackKey from UiPanelControl.
/// </summary>
public class CreateCategoryWindow : UiPanelControl {

	[SerializeField]
	private UILabel			TitleLabel;
	[SerializeField]
	private UILabel			EnterLabel;
	/// <summary>
	/// The parent GameObject of this label is treated as the close button: GetFocusObjList adds it
	/// and the cancel key selects it.
	/// </summary>
	[SerializeField]
	private UILabel			CloseLabel;			// 閉じる場合のボタンを押せなくしたりするために指定

	/// <summary>
	/// Parent of every created bar; Reposition lays the bars out after CreateBar has added all of
	/// them.
	/// </summary>
	[SerializeField]
	private UIGrid			Grid;
	/// <summary>
	/// Each bar gets a UIDragPanelContents pointing here so that dragging on a bar scrolls this
	/// panel; PanelInit resets its position and clip range.
	/// </summary>
	[SerializeField]
	private UIDraggablePanel parentDraggablePanel;

	// カテゴリーリスト
	CompactDictionary<string, List<ClientRecipesElement>>	CategoryLists;
	// カテゴリーバーリスト
	List<CreateItemBar>		barList;

	// カテゴリーバープレファブ
	GameObject					barPrefab;
	/// <summary>
	/// Index sent by the weapon custom bar in place of a category position; CategorySelect and
	/// OnClickTask compare selectCategoryIndex against it, so it must differ from every real
	/// category index and from both recycle values.
	/// </summary>
	const int					CUSTOM_CAT_NO		= 9999999;

	// カテゴリー選択したときのメソッド名と渡すカテゴリー番号
	const string				SELECT_METHOD_NAME	= "CategorySelect";

	// アイコン名
	const string				ICON_NAME			= "cr_skill5";

	/// <summary>
	/// Passed unchanged to every bar's SetInfo.
	/// </summary>
	const float					WINDOW_HALF_SIZE	= 200f;

	// 武器カスタムを追加するイベント番号
	const int					ADD_WEAPON_CUSTOM_EVENT_NO	= 1;

	#region レシピリストの表示変更で使用

	/// <summary>
	/// Hidden by Init when no category is available.
	/// </summary>
	[SerializeField]
	private GameObject			RecipeListWindow;
	[SerializeField]
	private UILabel				RecipeCategoryName;		// カテゴリーの名前表示
	[SerializeField]
	private UILabel				RecipeTitleLabel;		// カテゴリーのタイトル"レシピ"の表示
	[SerializeField]
	private UILabel				RecipeListLabel;		// レシピ一覧
	[SerializeField]
	private UIPanel				RecipeParentPanel;		// レシピリスト(本文)のPanel

	// 初期表示位置
	readonly Vector3			DEFAULT_PANEL_POS		= new Vector3(-15f, 15f, 0f);
	// クリップレンジ
	readonly Vector4			DEFAULT_PANEL_CLIPRANGE	= new Vector4(0f, 0f, 410f, 400f);
	// 初期位置
	readonly Vector3 			DEFAULT_RECIPE_PANEL_POS	= new Vector3(-15f, -40f, 0f);
	#endregion

	#region 職人かどうか

	/// <summary>
	/// Its collider is switched on while the recipe text is replaced and off afterwards, and its
	/// localScale.y is the height the list label is measured against.
	/// </summary>
	[SerializeField]
	private GameObject			DetailWindow;				// レシピのリストが描かれるウィンドウ
	#endregion

	#region エンターボタン

	[SerializeField]
	private GameObject			EnterButton;				// エンターを押すボタンオブジェクト
	[SerializeField]
	private UISlicedSprite		EnterButtonBack;			// エンターを押すボタンの画像
	/// <summary>
	/// Grey applied to the enter label and its background when Init finds no category to choose.
	/// </summary>
	readonly Color32			OFF_BUTTON_COLOR		= new Color32(121, 121, 121, 255);	// 押せないボタンの画像
	#endregion

	#region ヘルプ


	[SerializeField]
	private GameObject			helpBookButton;			// 「？」ボタン
	/// <summary>
	/// Stays null when no enabled help entry exists; null hides the help button and makes
	/// OnClickHelpBook return at once.
	/// </summary>
	private HelpBookElement		helpBookElement;			// ヘルプブックの情報
	#endregion

	/// <summary>
	/// Index sent by the recycle bar, which CreateBar adds only for the NPC type with event number
	/// 1.
	/// </summary>
	private readonly int		AVA_RECYCLE_CAT_NO = 19999999;

	/// <summary>
	/// Index sent by the second recycle bar, which also needs the constant RECYCLE_FIRST_DISPLAY to
	/// have "true" as its first value.
	/// </summary>
	private readonly int		AVA_RECYCLE2_CAT_NO = 29999999;

	#region スキル習得のチェック


	/// <summary>
	/// Skill numbers filled by Start only for the SKILL type, so it stays empty for other types;
	/// IsLearnSkill reads it.
	/// </summary>
	private List<int>			LearnSkills;
	#endregion

	#region カテゴリーの選択


	/// <summary>
	/// Category names in display order; a bar's index is its position here, and each name is also a
	/// key in CategoryLists.
	/// </summary>
	private List<string>		categoryNames = new List<string>();
	// カテゴリーの選択番号
	private int					selectCategoryIndex;
	/// <summary>
	/// Empty while a special bar (custom or recycle) is selected.
	/// </summary>
	private string				selectCategoryName = string.Empty;
	public string GetSelectCategoryName() { return selectCategoryName; }
	#endregion

	/// <summary>
	/// Set in Init before GetNumRecipesOpenInfo runs, because its isPeriod check reads this time.
	/// </summary>
	private DateTime				m_ServerTime;

	/// <summary>
	/// Created once in Awake by SetFocus; CreateBar replaces its parts with the current bars.
	/// </summary>
	private UIFocusableComponent	m_FocusCom;

	// スキルを習得しているかの確認をする
	private bool IsLearnSkill(int skillId)
	{
		// A recipe skill counts as learned when some learned skill is on the same node per
		// CompareSkill_Node and has at least the same skill_level; e.g. a requirement of level 2
		// is met by a learned level 3 on that node but not by level 1.
		var orgSkillElement = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(skillId);
		for(int index = 0; index < LearnSkills.Count; index++)
		{
			var learnSkillElement = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(LearnSkills[index]);
			// 一致する場合はtrue
			if( learnSkillElement.skill_level >= orgSkillElement.skill_level &&
				GlobalResources.GLOBAL_RESOURCES.skillItemData.CompareSkill_Node(skillId, LearnSkills[index]) )
			{
				return true;
			}
		}
		// Also reached when LearnSkills is empty, so in SKILL mode such recipes are dropped unless
		// the debug skill flag is set.
		return false;
	}


	protected 
	override void Awake() {
		// Runs before Start: sets the fixed label texts, loads the bar prefab and creates the
		// collections that Start, Init and DeleteBar use.
		base.Awake();

		TitleLabel.text		= StringTable.GetStringTable(StringTable.TableData.MATERIAL_SELECT);
		RecipeTitleLabel.text		= StringTable.GetStringTable(StringTable.TableData.MATERIAL_RECIPE);
		EnterLabel.text		= StringTable.GetStringTable(StringTable.TableData.MATERIAL_SELECT_ENTER);
		CloseLabel.text		= StringTable.GetStringTable(StringTable.TableData.MATERIAL_SELECT_CLOSE);

		// Loaded once and reused for every bar CreateBar makes.
		barPrefab			= Resources.Load(GameConstants.PATH_UI_WINDOW_CREATER_SELECT_BAR) as GameObject;
		
		CategoryLists		= new CompactDictionary<string, List<ClientRecipesElement>>();

		barList = new List<CreateItemBar>();
		LearnSkills = new List<int>();

		// SetFocus reads barList through GetFocusObjList, so barList must exist first; it is still
		// empty here, so the first focus list holds only the enter, close and help buttons.
		SetHelpBookElement();
		SetFocus();
	}

	IEnumerator Start()
	{
		// The connect dialog stays up until the end of Init deletes it.
		CommonUtil.CreateConnectDialog();

		if( CreateWindowManager.m_inst.createType == CreateWindowManager.CreateType.SKILL )
		{

			// Learned skills must be loaded before Init so that IsLearnSkill in CategoryAdd sees
			// them; the regular and reincarnation bonus lists are both added and the slot list is
			// not used.
			yield return CommonApi.LerningSkillLoadListStart(
					(skillitem_noS, slot_skillitem_noS, reincarnation_bonus_skillitem_noS) => 
					{
						LearnSkills.AddRange(skillitem_noS);
						LearnSkills.AddRange(reincarnation_bonus_skillitem_noS);
					}, false, false);
		}
		yield return Init();
	}



	/// <summary>
	/// Rebuilds the whole list; it runs from Start and again after a follow-up window returns with
	/// a result that asks for a refresh.
	/// </summary>
	IEnumerator Init()
	{
		TitleLabel.text	= StringTable.GetStringTable(StringTable.TableData.MATERIAL_SELECT);

		// 既存のクラフトを削除する
		DeleteBar();

		// The category state is emptied before refilling so that names and recipes are not added
		// twice on a rebuild.
		categoryNames.Clear();
		foreach( var categoryName in categoryNames )
		{
			CategoryLists[categoryName].Clear();
		}
		CategoryLists.Clear();

		// サーバー時間を取得する
		yield return CommonApi.GetServerTimeOnLocale((t) =>
			{
				m_ServerTime = t;
			});

		// Replaced by the callback, which GetNumRecipesOpenInfo calls once at its end with the
		// sorted recipe numbers.
		int[] openRecipes = new int[0];
		yield return GetNumRecipesOpenInfo((array) => 
			{
				openRecipes = array;
			});

		CategoryAdd(openRecipes);

		CreateBar();

		// selectCategoryIndex is 0 on the first run and after PanelInit, so the first category is
		// preselected; callers reset it with PanelInit before calling Init.
		if( categoryNames.Count > 0 &&
			CategoryLists[categoryNames[selectCategoryIndex]] != null )
		{
			CategorySelect(selectCategoryIndex);
		}
		else
		{
			// With no category, the recipe list is hidden and the enter button loses its collider
			// and turns grey so it cannot be pressed.
			CommonUtil.SetActiveRecursively(RecipeListWindow, false);

			EnterButton.GetComponent<Collider>().enabled = false;
			EnterLabel.color				= OFF_BUTTON_COLOR;
			EnterButtonBack.color			= OFF_BUTTON_COLOR;
		}

		CommonUtil.DeleteConnectDialog();
	}

	#region レシピを出すかのチェック

	/// <summary>
	/// レシピを出すかの確認
	/// </summary>
	/// <param name="opens">出すレシピ番号を受け取る処理</param>
	IEnumerator GetNumRecipesOpenInfo( Action<int[]> opens  )
	{
		// Recipe numbers that pass every check below; a failed check skips the recipe with
		// continue.
		List<int>	openRecipes = new List<int>();

		// DBがダウンロード終わるまで待つ
		while( CreateWindowManager.m_inst.LoadEndFlag == false )
		{
			// Polls once per frame until the manager reports that the recipe data has finished
			// loading.
			yield return null;
		}

		ClientRecipesElement[]	elements = GlobalResources.GLOBAL_RESOURCES.clientRecipesData.elements;
		ClientRecipesElement[]	checkElements = elements;



		for( int index = 0; index < checkElements.Length; index++)
		{
			ClientRecipesElement element = checkElements[index];

			// ロケール制限
			if(!element.isPermitLocale)
			{
				continue;
			}

			if( element.hide == 1 )
			{
				continue;
			}

			// A recipe number already accepted is skipped, so each number appears once in the
			// result.
			if( openRecipes.Contains(element.recipe_no) )
			{
				continue;
			}

			// 公開SHOP番号がある場合はそのSHOPかを確認する
			if( element.recipeType != ClientRecipesElement.RecipeType.SKILL )
			{
				// Non-skill recipes need a positive shop_no equal to the current shop; skill
				// recipes skip the shop check.
				if( element.shop_no <= 0 )
				{
					continue;
				}
				if( element.shop_no != CreateWindowManager.Shop_no )
				{
					continue;
				}
			}

			// The player level must lie within the recipe's range, both ends included; e.g. with
			// min 10 and max 20, levels 10 and 20 pass and 21 fails.
			if( element.releas_level_min > PlayerController.inst.playerStatus.level ||
				element.releas_level_max < PlayerController.inst.playerStatus.level )
			{
				continue;
			}

			if( !element.isPeriod(m_ServerTime) )
			{
				continue;
			}

			// キーになる素材が必要な場合は所持数を確認する
			ClientRecipesElement.CreateMaterialInfo keyMaterial = element.key_material_info;
			// A recipe without a key material (item number or needed count of zero or less) is
			// accepted without looking at the inventory.
			if( keyMaterial.item_no <= 0 || keyMaterial.need_count <= 0 )
			{
				openRecipes.Add(element.recipe_no);
				continue;
			}

			// Counts are summed across bags and the loop stops once the need is met; e.g. needing
			// 5 with bags of 3 and 4 gives 3, then 7, which is enough.
			InventoryListResponsePacket.Bag[] bags = CreateWindowManager.m_inst.GetMaterialItemsAll(keyMaterial.item_no, keyMaterial.item_level, true);
			int		haveCount	= 0;
			bool	isEnough	= false;
			for( int bagIndex = 0; bagIndex < bags.Length; bagIndex++ )
			{
				haveCount += bags[bagIndex].itemCount;
				if( keyMaterial.need_count <= haveCount )
				{
					isEnough = true;
					break;
				}
			}

			if( isEnough )
			{
				openRecipes.Add(element.recipe_no);
			}
		}

		// Ascending order by recipe number; CategoryAdd keeps this order when it groups the
		// recipes.
		openRecipes.Sort((obj1, obj2) => obj1 - obj2);
		opens.Invoke(openRecipes.ToArray());
	}
	#endregion

	#region レシピを取り出して表示する

	// レシピ取り出し
	public 
	void PanelInit()
	{
		// Resets the selection so the next Init selects the first category, and moves the bar list
		// back to its starting scroll position and clip range.
		selectCategoryIndex = 0;
		selectCategoryName = string.Empty;
		// 表示位置を初期化
		parentDraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
		parentDraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
	}

	// カテゴリーバーの作成
	void CreateBar()
	{
		// Each category bar gets its position in categoryNames as its index, which CategorySelect
		// uses to find the name again.
		if( categoryNames.Count > 0)
		{
			for(int index = 0; index < categoryNames.Count; index++)
			{

				//生成
				GameObject bar		= CommonApi.CreatePreUI(barPrefab, Grid.transform); 
				// A bar that could not be created is skipped; the other bars keep their indexes
				// because the index is passed explicitly.
				if( bar == null )
				{
					continue;
				}
				var prefabCom		= bar.AddComponent<UIDragPanelContents>();

				//ドラッグパネルをいれる
				prefabCom.draggablePanel = parentDraggablePanel;

				// Every created bar goes into barList so that DeleteBar can destroy it and
				// CategorySelect can update its highlight.
				CreateItemBar com = bar.GetComponent<CreateItemBar>();
				// スクロールイベントを止める
				com.NewLabelEnable(false);
				// バーリストに追加する
				barList.Add(com);
				// 情報設定
				com.SetInfo(gameObject,
					SELECT_METHOD_NAME, categoryNames[index], index, WINDOW_HALF_SIZE);
				// アイコン設定
				com.IconSet(AtlasResources.inst.creater_atlas1, ICON_NAME);
			}
		}
		else
		{
			// 表示するカテゴリーが無い場合
			GameObject			eBar			= CommonApi.CreatePreUI(barPrefab, Grid.transform);
			// A single placeholder bar with the "none" text and index -1 stands in when there are
			// no categories.
			if( eBar != null )
			{
				var eDraggablePanelCom				= eBar.AddComponent<UIDragPanelContents>();
				eDraggablePanelCom.draggablePanel	= parentDraggablePanel;
				CreateItemBar emptyBar				= eBar.GetComponent<CreateItemBar>();
				// 情報設定
				emptyBar.SetInfo(gameObject, SELECT_METHOD_NAME, StringTable.GetStringTable(StringTable.TableData.MATERIAL_SELECT_NONE), -1, WINDOW_HALF_SIZE);
				emptyBar.IconSet(AtlasResources.inst.creater_atlas1, ICON_NAME);
				// スクロールイベントを止める
				emptyBar.NewLabelEnable(false);
				// バーリストに追加する
				barList.Add(emptyBar);
			}
		}

		// 武器カスタム追加
		if( CreateWindowManager.m_inst.createType != CreateWindowManager.CreateType.SKILL &&
			isWeaponCustomBar() &&
			CreateWindowManager.EventNo == ADD_WEAPON_CUSTOM_EVENT_NO )
		{
			// The weapon custom bar appears only outside the SKILL type, when a locked weapon part
			// is held and the event number is 1.
			GameObject			cBar			= CommonApi.CreatePreUI(barPrefab, Grid.transform);
			if( cBar != null )
			{
				var cDraggablePanelCom				= cBar.AddComponent<UIDragPanelContents>();
				cDraggablePanelCom.draggablePanel	= parentDraggablePanel;
				CreateItemBar customBar				= cBar.GetComponent<CreateItemBar>();
				// 情報設定
				customBar.SetInfo(gameObject, "CategorySelect", StringTable.GetStringTable(StringTable.TableData.MATERIAL_SELECT_SLOT), CUSTOM_CAT_NO, WINDOW_HALF_SIZE);
				customBar.IconSet(AtlasResources.inst.creater_atlas1, "cr_skill12_1");
				// スクロールイベントを止める
				customBar.NewLabelEnable(false);
				// バーリストに追加する
				barList.Add(customBar);
			}
		}

		// Recycle bars appear only for the NPC type with event number 1.
		if (CreateWindowManager.m_inst.createType == CreateWindowManager.CreateType.NPC &&
			CreateWindowManager.EventNo == ADD_WEAPON_CUSTOM_EVENT_NO)
		{
			//リサイクル追加
			GameObject		cr			= CommonApi.CreatePreUI(barPrefab, Grid.transform);
			if( cr != null )
			{
				var recyclerDraggablePanel	= cr.AddComponent<UIDragPanelContents>();
				recyclerDraggablePanel.draggablePanel = parentDraggablePanel;
				var RecyclerBar				= cr.GetComponent<CreateItemBar>();
				RecyclerBar.SetInfo(gameObject, SELECT_METHOD_NAME, StringTable.GetStringTable(StringTable.TableData.MATERIAL_RECIPE_RECYCLE), AVA_RECYCLE_CAT_NO, WINDOW_HALF_SIZE);
				RecyclerBar.IconSet(AtlasResources.inst.creater_atlas1, "cr_skill12_3");
				RecyclerBar.NewLabelEnable(false);
				barList.Add(RecyclerBar);
			}

			// The second recycle bar depends on this constant; when the entry is missing, that bar
			// is not added.
			ConstElement value				= GlobalResources.GLOBAL_RESOURCES.constData.Find("RECYCLE_FIRST_DISPLAY");

			//強化転生リサイクル追加
			if( value != null && value.value[0] == "true" )
			{
				GameObject		cr2			= CommonApi.CreatePreUI(barPrefab, Grid.transform);
				if( cr2 != null )
				{
					var recyclerDraggablePanel2	= cr2.AddComponent<UIDragPanelContents>();
					recyclerDraggablePanel2.draggablePanel = parentDraggablePanel;
					CreateItemBar RecyclerBar2	= cr2.GetComponent<CreateItemBar>();
					RecyclerBar2.SetInfo(gameObject, SELECT_METHOD_NAME, StringTable.GetStringTable(StringTable.TableData.MATERIAL_RECIPE_RECYCLE2), AVA_RECYCLE2_CAT_NO, WINDOW_HALF_SIZE);
					RecyclerBar2.IconSet(AtlasResources.inst.creater_atlas1, "cr_skill12_1");
					RecyclerBar2.NewLabelEnable(false);
					barList.Add(RecyclerBar2);
				}
			}
		}

		// Laid out once after all bars are added; the focus parts are then replaced so keyboard
		// focus covers the new bars.
		Grid.Reposition();
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	// カテゴリーバーの削除
	void DeleteBar()
	{
		// DestroyImmediate removes the old bars at once rather than at the end of the frame, so
		// they are gone before CreateBar adds the new ones in the same Init call.
		if( barList != null)
		{

			for(int index = 0; index < barList.Count; index++)
			{
				DestroyImmediate(barList[index].gameObject);
			}
			barList.Clear();
		}
	}

	#endregion

	#region レシピの表示と非表示

	// カテゴリーの選択
	void CategorySelect(int index)
	{
		// Reached by name from the bars; the three special values show fixed text, and any other
		// index is taken as a position in categoryNames.
		if(index == CUSTOM_CAT_NO)
		{
			selectCategoryIndex = index;
			SelectCustomBar();
		}
		else if(index == AVA_RECYCLE_CAT_NO)
		{
			selectCategoryIndex = index;
			SelectRecycleBar();
		}
		else if(index == AVA_RECYCLE2_CAT_NO)
		{			
			selectCategoryIndex = index;
			SelectRecycle2Bar();
		}
		else
		{
			// The name is stored so that the enter button can pass it to the item select window.
			selectCategoryIndex = index;
			selectCategoryName	= categoryNames[selectCategoryIndex];
			RecipeSetInfo(CategoryLists[selectCategoryName]);
		}

		// Every bar receives the selected index so it can set its own background colour for
		// selected or not selected.
		foreach( var bar in barList )
		{
			bar.BackColorCheck(index);
		}
	}

	// レシピ再利用リストを表示
	void SelectRecycleBar( )
	{
		// Shows a fixed explanation text instead of a recipe list, with an empty category name.
		selectCategoryName = string.Empty;
		RecipeCategoryName.text		= selectCategoryName;
		RecipeListLabel.text		= string.Empty;

		// The collider is on while the text and panel position change and is switched off again at
		// the end of the method.
		DetailWindow.GetComponent<Collider>().enabled = true;

		RecipeParentPanel.transform.localPosition = DEFAULT_RECIPE_PANEL_POS;

		RecipeParentPanel.clipRange				= DEFAULT_PANEL_CLIPRANGE;
		RecipeListLabel.text					= StringTable.GetStringTable(StringTable.TableData.MATERIAL_RECIPE_RECYCLE_COMMENT);

		// The label height in window units is relativeSize.y times localScale.y; it is compared
		// with DetailWindow's scale.y less a margin of 10.
		Vector2 listSize = RecipeListLabel.relativeSize;
		// リストがデフォルトのクリップサイズより大きい場合画面の一番下にくるようにする
		if( listSize.y * RecipeListLabel.transform.localScale.y > DetailWindow.transform.localScale.y - 10 )
		{
			RecipeParentPanel.transform.localPosition = DEFAULT_RECIPE_PANEL_POS;
		}
		DetailWindow.GetComponent<Collider>().enabled = false;
	}


	// レシピ強化リストを表示
	void SelectRecycle2Bar( )
	{
		// Same steps as SelectRecycleBar, but with the explanation text for the second recycle
		// bar.
		selectCategoryName = string.Empty;

		DetailWindow.GetComponent<Collider>().enabled = true;

		RecipeCategoryName.text		= selectCategoryName;
		RecipeListLabel.text		= string.Empty;

		RecipeParentPanel.transform.localPosition = DEFAULT_RECIPE_PANEL_POS;
		RecipeParentPanel.clipRange				= DEFAULT_PANEL_CLIPRANGE;

		RecipeListLabel.text					= StringTable.GetStringTable(StringTable.TableData.MATERIAL_RECIPE_RECYCLE2_COMMENT);

		Vector2 listSize = RecipeListLabel.relativeSize;
		// リストがデフォルトのクリップサイズより大きい場合画面の一番下にくるようにする
		if( listSize.y * RecipeListLabel.transform.localScale.y > DetailWindow.transform.localScale.y - 10 )
		{
			RecipeParentPanel.transform.localPosition = DEFAULT_RECIPE_PANEL_POS;
		}
		DetailWindow.GetComponent<Collider>().enabled = false;
	}


	// 自由レシピ画面
	void SelectCustomBar()
	{
		// Same steps as the recycle views, with the explanation text for the weapon custom bar.
		selectCategoryName = string.Empty;
		
		RecipeCategoryName.text		= selectCategoryName;
		RecipeListLabel.text		= string.Empty;

		DetailWindow.GetComponent<Collider>().enabled = true;

		RecipeParentPanel.transform.localPosition = DEFAULT_RECIPE_PANEL_POS;

		RecipeParentPanel.clipRange				= DEFAULT_PANEL_CLIPRANGE;
		RecipeListLabel.text					= StringTable.GetStringTable(StringTable.TableData.MATERIAL_SELECT_COMMENT);

		Vector2 listSize = RecipeListLabel.relativeSize;
		// リストがデフォルトのクリップサイズより大きい場合画面の一番下にくるようにする
		if (listSize.y * RecipeListLabel.transform.localScale.y > DetailWindow.transform.localScale.y - 10)
		{
			RecipeParentPanel.transform.localPosition = DEFAULT_RECIPE_PANEL_POS;
		}
		DetailWindow.GetComponent<Collider>().enabled = false;
	}
	#endregion

	#region レシピの表示のためのデータ取得

	// カテゴリー追加
	private void CategoryAdd(int[] openRecipes)
	{
		// Looks up each accepted number in the recipe data; numbers that are not found give null
		// entries, which the loop below skips.
		ClientRecipesElement[] createRecipes = new ClientRecipesElement[openRecipes.Length];
		for (int index2 = 0; index2 < openRecipes.Length; index2++)
		{
			createRecipes[index2] = GlobalResources.GLOBAL_RESOURCES.clientRecipesData.find(openRecipes[index2]);
		}

		foreach( var recipe in createRecipes )
		{
			if (recipe == null) continue;

			// カテゴリー名が無いものは表示しない
			if (recipe.category_name == string.Empty) continue;

			// NPC type keeps NPC recipes that need no skill; SKILL type keeps skill recipes whose
			// skill is learned or when the debug flag is set; Evolution drops every recipe; other
			// types keep all.
			if (CreateWindowManager.m_inst.createType == CreateWindowManager.CreateType.NPC)
			{
				if (recipe.recipeType != ClientRecipesElement.RecipeType.NPC) continue;

				// 技能が必要なレシピは表示しない
				if (recipe.usable_skill > 0) continue;
			}
			else if (CreateWindowManager.m_inst.createType == CreateWindowManager.CreateType.SKILL)
			{
				if (recipe.recipeType != ClientRecipesElement.RecipeType.SKILL) continue;

				if (recipe.usable_skill == 0) continue;

				// 達人技能が必須な場合は、技能を入手しているかを判定する
				if (IsLearnSkill(recipe.usable_skill) == false && !ShortCutManager.m_inst.DebugSkillFlag) continue;
			}
			else if (CreateWindowManager.m_inst.createType == CreateWindowManager.CreateType.Evolution)
			{
				continue;
			}

			// The first recipe with a new name creates its list, so names first appear in recipe
			// number order.
			if (categoryNames.Contains(recipe.category_name) == false)
			{
				categoryNames.Add(recipe.category_name);
				CategoryLists.Add(recipe.category_name, new List<ClientRecipesElement>());
			}
			CategoryLists[recipe.category_name].Add(recipe);
		}

		// Sorting happens only when there are two or more names.
		if (categoryNames.Count >= 2)
		{
			// Every type other than SKILL orders its names by the NPC category list.
			var list = CreateWindowManager.m_inst.createType != CreateWindowManager.CreateType.SKILL ?
				GlobalResources.GLOBAL_RESOURCES.clientRecipesData.npc_category_name_list : GlobalResources.GLOBAL_RESOURCES.clientRecipesData.skill_category_name_list;
			var comp = new Comparison<string>(
				(obj1, obj2) =>
				{
					// Names are ordered by their position in the master list; a name not found
					// there gets -1 and sorts first. E.g. with list [A, B, C], names [C, A] become
					// [A, C].
					return list.FindIndex(it => it == obj1) - list.FindIndex(it => it == obj2); 
				}
			);
			// 区分ごとに並び替え
			categoryNames.Sort(comp);	
		}
	}
	#endregion

	#region メッセージの段落

	// レシピのリスト表示
	private void RecipeSetInfo(List<ClientRecipesElement> list)
	{
		// Fills the detail view with the selected category's name and its recipe names, starting
		// from the default panel position and clip range.
		RecipeCategoryName.text = selectCategoryName;

		RecipeListLabel.text		= string.Empty;

		DetailWindow.GetComponent<Collider>().enabled = true;

		RecipeParentPanel.transform.localPosition = DEFAULT_RECIPE_PANEL_POS;
		RecipeParentPanel.clipRange				= DEFAULT_PANEL_CLIPRANGE;

		RecipeListSetting(list);

		Vector2 listSize = RecipeListLabel.relativeSize;
		// リストがデフォルトのクリップサイズより大きい場合画面の一番下にくるようにする
		if( listSize.y * RecipeListLabel.transform.localScale.y > DetailWindow.transform.localScale.y - 10 )
		{
			RecipeParentPanel.transform.localPosition = DEFAULT_RECIPE_PANEL_POS;
		}
		DetailWindow.GetComponent<Collider>().enabled = false;
	}

	/// <summary>
	/// リストにレシピ名を設定する
	/// </summary>
	/// <param name="list">List.</param>
	void RecipeListSetting(List<ClientRecipesElement> list)
	{
		// Writes one line per recipe with a leading bullet; e.g. two recipes X and Y give "・X",
		// newline, "・Y", newline. An empty list gives empty text.
		StringBuilder sb = new StringBuilder();
		for( int count = 0; count < list.Count; count++ )
		{
			sb.Append("・").Append(list[count].recipe_name).AppendLine();
		}
	
		RecipeListLabel.text	  = sb.ToString();
	}

	#endregion

	#region ヘルプ

	// ヘルプブックのデータ取得
	private void SetHelpBookElement()
	{
		
		// The lookup result is nullable; a help book is looked up only when an entry exists and is
		// enabled.
		var data		= GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.CreateCategoryWindow);
		// ヘルプブックが設定されているかみる
		if(data.HasValue && data.Value.isEnable)
		{
			helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(data.Value.help_book_id);
		}
		// ヘルプブックが無い場合はボタンを隠す
		if(helpBookElement == null)
		{
			// The help button is hidden when there is no entry, when the entry is disabled, or
			// when the help book lookup returns null.
			helpBookButton.SetActive(false);
		}

	}
	#endregion

	#region ボタン判定

	// 押したところの判定
	public override void OnChildClick(GameObject component)
	{
		// The click is handled in a coroutine; the clicked object's name chooses the action.
		StartCoroutine(OnClickTask(component));
	}

	IEnumerator OnClickTask(GameObject component)
	{
		string name = component.name;
		if( name == null )
		{
			yield break;
		}
		// The enter button acts on the current selection: the weapon custom window, one of the
		// recycle windows, or the item select window for the chosen category.
		if( name == "Button_enter")
		{
			if( selectCategoryIndex == CUSTOM_CAT_NO )
			{
				// The weapon type window's callback resets and rebuilds this list whatever the
				// result.
				GameObject inst		= Instantiate(Resources.Load(GameConstants.CREAETE_WEP_TYPE)) as GameObject;
				CreateWepTypeManager com
									= inst.GetComponent<CreateWepTypeManager>();
				com.Init(gameObject, (arg1)=> { PanelInit(); StartCoroutine(Init()); });
			}
			else if( selectCategoryIndex == AVA_RECYCLE_CAT_NO )
			{
				ClickAvatarRecycleBar();
			}
			else if( selectCategoryIndex == AVA_RECYCLE2_CAT_NO )
			{
				ClickAvatarRecycle2Bar();
			}
			else
			{
				// This window hides while the item select window is open with the selected
				// category's recipes and name; Back shows it again, YES shows and rebuilds it, and
				// any other result closes the whole create window.
				gameObject.SetActive(false);
				//クラフト画面を生成
				CreateItemSelectWindow.Create((GameConstants.WindowResult res) =>
				{
					switch( res)
					{
						case GameConstants.WindowResult.Back:
							gameObject.SetActive(true);
							break;
						case GameConstants.WindowResult.YES:
							gameObject.SetActive(true);
							PanelInit();
							StartCoroutine(Init());
							break;
						default:
							CreateWindowManager.m_inst.Delete();
							break;
					}
				}, CategoryLists[categoryNames[selectCategoryIndex]], selectCategoryName);
			}
			yield break;
		}
		// Closing removes the whole create window through its manager.
		if( name == "Button_close")
		{
			CreateWindowManager.m_inst.Delete();

			yield break;
		}
		// This button opens the help book.
		if( name == "Recipe_underbutton")
		{
			// 外部情報へ
			OnClickHelpBook();
			yield break;
		}
	}
	#region リサイクル処理

	/// <summary>
	/// アバター再利用クラフト処理
	/// </summary>
	void ClickAvatarRecycleBar()
	{
		// Handles results the same way as the item select window: Back shows, YES shows and
		// rebuilds, any other result closes everything.
		gameObject.SetActive(false);
		//クラフト画面を生成
		var recycleTop	= AvatarRecycleTopWindow.Create();
		recycleTop.WindowAction = (GameConstants.WindowResult res) =>
		{
			switch( res)
			{
				case GameConstants.WindowResult.Back:
					gameObject.SetActive(true);
					break;
				case GameConstants.WindowResult.YES:
					gameObject.SetActive(true);
					PanelInit();
					StartCoroutine(Init());
					break;
				default:
					CreateWindowManager.m_inst.Delete();
					break;
			}
		};
	}

	void ClickAvatarRecycle2Bar()
	{
		// Every result of this window shows and rebuilds this list; none of them closes the create
		// window.
		gameObject.SetActive(false);
		//クラフト画面を生成
		WindowManager.Create((res) => 
		{
			gameObject.SetActive(true);
			PanelInit();
			StartCoroutine(Init());
		}, WindowManager.AVATAR_RECYCLE_2_WINDOW2);
		
	}


	#endregion

	// ヘルプブックの表示
	private void OnClickHelpBook()
	{
		// Without a help book, nothing happens and this window stays visible.
		if(helpBookElement == null) return;
		// Hidden while the help content is shown; its callback makes this window visible again.
		gameObject.SetActive(false);
		//ヘルプブックを生成
		var help		= HelpContentExec.Create(res => 
			{
				gameObject.SetActive(true);
			}, helpBookElement);
	}
	#endregion

	public override void OnBackKey()
	{
		// The back key closes the whole create window, the same as the close button.
		CreateWindowManager.m_inst.Delete();
	}

	#region 武器レシピカスタムを持っているか

	/// <summary>
	/// 武器レシピカスタムを持っているか
	/// </summary>
	/// <returns><c>true</c>, if weapon receipe custom bar was ised, <c>false</c> otherwise.</returns>
	private bool isWeaponCustomBar()
	{
		// Looks in the warehouse and then in the bag, and returns true at the first locked item of
		// the weapon part kind; false when neither holds one.
		var warehouseItems = CreateWindowManager.m_inst.GetWarehouseItems();
		foreach(var bag in warehouseItems)
		{
			var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);

			if(item.itemKind == (int)ItemElementBase.NewItemKind.WEAPON_PART &&
					bag.locked)
			{
				return true;
			}
		}

		var bagItems = CreateWindowManager.m_inst.GetBagItems();
		foreach(var bag in bagItems)
		{
			var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);

			if (item.itemKind == (int)ItemElementBase.NewItemKind.WEAPON_PART &&
					bag.locked)
			{
				return true;
			}
		}

		return false;
	}
	#endregion

	#region フォーカス

	/// <summary>
	/// フォーカスの生成
	/// </summary>
	private void SetFocus()
	{
		//-フォーカス判定の追加
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.VERTICAL,
			gameObject);
		
		//-登録ボタン追加
		m_FocusCom.onSubmitKeyAction = (obj) =>
		{
			// On submit, only an object named EnterButton is handled, by selecting EnterButton;
			// any other object is left as it is.
			if(obj != null)
			{
				var name = obj.name;
				if (name != null)
				{
					if (name == "EnterButton") m_FocusCom.SelectObject(EnterButton, false);
				}
			}
		};

		//-閉じるボタン追加
		m_FocusCom.onCancelKeyAction = () =>
		{
			// Cancel moves the selection to the close button, the parent of CloseLabel.
			m_FocusCom.SelectObject(CloseLabel.transform.parent.gameObject, false);
		};
	}

	private List<GameObject> GetFocusObjList()
	{
		// Focus order is the category bars from top to bottom, then the enter, close and help
		// buttons, to match the vertical focus mode.
		var objList = new List<GameObject>();
		foreach (var categoryBar in barList) objList.Add(categoryBar.gameObject);
		objList.Add(EnterLabel.transform.parent.gameObject);
		objList.Add(CloseLabel.transform.parent.gameObject);
		// The help button is found as the child named Button_help of this window.
		objList.Add(transform.Find("Button_help").gameObject);
		return objList;
	}
	#endregion
}
