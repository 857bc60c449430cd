/*
 * Runs a panel for registering one pending shortcut into a slot. Create instantiates the prefab
 * and calls Init, which fills the preview from the given info, builds the pending shortcutData,
 * switches ShortCutManager to the requested mode and builds one bar per filled slot of the current
 * page. Picking a bar, by click or by a numbered key in Update, hands the target and source data
 * to ShortCutChangeExec. Success reports true and destroys the panel; cancel shows it again.
 * PageUpdate, subscribed to onUpdateShortCut in Awake, rebuilds the bars for a new page, and
 * OnDestroy restores the earlier mode and clears the registration flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// ショートカット登録ウィンドウ管理クラス
public class ShortCutRegistExec : UiPanelControl
{
	// *********************************
	// 			変数の宣言
	// *********************************
	[SerializeField]
	UILabel	TitleLabel;
	[SerializeField]
	UILabel CancelButtonLabel;
	[SerializeField]
	UILabel PageLabel, PageNumLabel;
	[SerializeField]
	GameObject m_LeftPageObj, m_RightPageObj;
	[SerializeField]
	UILabel ShortCutNameLabel;
	[SerializeField]
	UILabel SkillLevelTextLabel, SkillLevelLabel, SkillUseSpLabel;
	[SerializeField]
	UISprite ItemTexture = null;
	[SerializeField]
	UILabel pageDiscLabel;
	[SerializeField]
	UIDraggablePanel parentDraggablePanel;
	[SerializeField]
	UIGrid m_Grid = null;

	/// <summary>
	/// Holds the bars of the current page in creation order. DeleteBar empties it, GetFocusObjList
	/// and init_focus_items_link read it, and ShortcutPressExec searches it by slot index.
	/// </summary>
	private List<ShortCutBar> barList;				// ショートカットバーを格納したリスト
	private GameObject m_barPrefab;	// ショートカットバープレハブ

	/// <summary>
	/// Zero-based page. With N slots per page, page p covers slot indices p*N to p*N+N-1 of the
	/// manager's shortcut array.
	/// </summary>
	private int numPage = 0;						// 作成中のページ数
	/// <summary>
	/// Filled by whichever SetLabel overload Init picks. SelectExec sends it as the source data
	/// unless it matches the target bar's entry.
	/// </summary>
	public System.Object shortcutData = null;						// 登録予定のデータ

	/// <summary>
	/// Stays Non when no SetLabel overload ran. In that case the close button and the back key do
	/// nothing.
	/// </summary>
	ShortcutKind m_shortCutKind = ShortcutKind.Non;	// ショートカット種類

	/// <summary>
	/// Called with false on close or back, and with true after ShortCutChangeExec reports success.
	/// </summary>
	private System.Action<bool> result;		// 結果を送るためのデリゲート

	/// <summary>
	/// Mode the manager had before Init overwrote it. OnDestroy writes it back.
	/// </summary>
	private ShortcutMode m_mode;

	/// <summary>
	/// Set in Awake, so it refers to the most recently awakened panel.
	/// </summary>
	public static ShortCutRegistExec m_inst = null;

	/// <summary>
	/// Passed to every bar's SetInfo together with this GameObject as the target for a selection.
	/// It matches the SelectExec method, so the two names must stay in step.
	/// </summary>
	private readonly string SELECT_METHOD_NAME = "SelectExec";
	private readonly string SHORTCUT_PRESS_METHOD_NAME = "ShortcutPressExec";

	private UIFocusableComponent m_FocusCom;
	private List<GameObject> focusList;

	/// <summary>
	/// Is -1 until the first page build. After that it is the number of bars, which the focus
	/// ignore rule in SetFocus compares against.
	/// </summary>
	private int barlist_count = -1;

	/// <summary>
	/// Scroll position and clip range that PageUpdate restores, so every new page starts
	/// unscrolled.
	/// </summary>
	private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15, 0, -1);
	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0, 0, 520, 360);
	// *********************************

	// *********************************
	// 			各処理の実装
	// *********************************
	public static ShortCutRegistExec Create<T>(System.Action<bool> res, T info, ShortcutKind kind, ShortcutMode mode = ShortcutMode.Normal)
	{
		var ui = CommonApiBase.CreateUi("CommonPrefab","ShortCutRegistExec");
		var exec = ui.GetComponent<ShortCutRegistExec>();
		// Init uses barList and m_FocusCom, which Awake and SetFocus create, so Awake has to have
		// run on the new object first.
		exec.Init(res, info, kind, mode);
		return exec;
	}

	/// <summary>
	/// Casts info by kind. If the kind and the actual type do not match, no SetLabel runs, which
	/// leaves shortcutData null and m_shortCutKind at Non.
	/// </summary>
	void Init<T>(System.Action<bool> res, T info, ShortcutKind kind, ShortcutMode mode) {
		// 結果通知処理の設定
		result = res;

		// タイトルの設定
		if(mode == ShortcutMode.Normal){
			// Only Normal and Emotion modes set a title. Any other mode keeps the prefab's label
			// text.
			this.TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SHORTCUT_01);
		}
		else if(mode == ShortcutMode.Emotion){
			this.TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SHORTCUT_EMOTION_01);
		}

		// 情報の設定
		if(kind == ShortcutKind.Item){
			var info_item = (object)info as ItemInfo;
			if(info_item != null) SetLabel(info_item);
		}
		else if(kind == ShortcutKind.Skill){
			var info_skill = (object)info as SkillInfo;
			if(info_skill != null) SetLabel(info_skill);
		}
		else if (kind == ShortcutKind.Emotion)
		{
			var info_ele = (object)info as EmotionElement;
			if(info_ele != null) SetLabel(info_ele);
		}
		else {
			var skillItemEle = (object)info as SkillItemElement;
			if(skillItemEle != null) SetLabel(skillItemEle);
		}

		HelpBookManager.m_inst.HelpUpdateMessage(6);

		// The old mode is saved before it is overwritten. CreateExec reads the new mode right
		// after to choose between the emotion list and the normal list.
		m_mode = ShortCutManager.m_inst.Mode;
		ShortCutManager.m_inst.Mode = mode;

		// ショートカットバーの作成
		CreateExec();
	}

	protected override void Awake(){
		base.Awake();

		// リストの初期化
		m_barPrefab = Resources.Load("SHORTCUT/Common_Button/pu_sc_select_button") as GameObject;
		barList = new List<ShortCutBar>();

		// 文字の更新
		this.CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SHORTCUT_11);
		this.pageDiscLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_29);

		// パネルの位置を補正
		var pos = this.transform.localPosition;
		// Places the panel 310 units right of the UI root's left edge. With a width of 1280, x
		// becomes -640 + 310 = -330.
		this.transform.localPosition = new Vector3(-GameSystemBase.UIRootWidth * 0.5f + 310, pos.y, pos.z);

		m_inst = this;

		// イベントの追加
		ShortCutManager.m_inst.onUpdateShortCut.AddListener(PageUpdate);
		// barList is still empty here, so the first focus list holds only the page buttons and the
		// cancel button.
		SetFocus();
	}

	/// <summary>
	/// Runs after Init. It waits for the server's page count, then requests page numPage. Setting
	/// isShortcutRegist is what lets Update start reading slot keys.
	/// </summary>
	IEnumerator Start ()
	{
		// 接続ウィンドウ作成
		CommonUtilBase.CreateConnectDialog();

		// サーバから最終ページ数更新
		yield return CommonApi.UpdateShortcutPageMax(
			(int dst) => {
			},
			this
		);

		// ショートカットバー更新
		ShortCutManager.m_inst.ShortCutChange(numPage);
		// ショートカットボタンのアクティブをオン
		UIManager.shortcutActive = true;

		// ショートカット開放フラグを設定
		UIManager.inst.isShortcutRegist = true;

		// ボタンの更新
		ShortCutManager.m_inst.ShortCutButtonUpdate();
		// 接続ウィンドウ削除
		CommonUtilBase.DeleteConnectDialog();
	}

	void Update() {
		// 登録中でなければ何もしない
		if(!UIManager.inst.isShortcutRegist) return;

		// キー操作でのショートカットの押下
		for(int i = 0; i < ShortCutManager.POKET_ITEM_COUNT; i++)
		{
			// Key buttons 1..POKET_ITEM_COUNT map to slot positions on the current page.
			// ShortcutPressExec picks the bar made for that slot.
			var button = (TouchButtonManager.ButtonType)(1 + i);
			// Button type k (1..N) stands for the k-th slot of the page shown.
			if(TouchButtonManager.On(button))
			{
				ShortcutPressExec(button);
			}
		}
	}

	// *********************************
	// 			登録パネル生成処理
	// *********************************
	void CreateExec() {
		// ショートカットバーの削除
		DeleteBar();

		ShortcutData[] tmpLists = null;	// 一時登録用ショートカットリスト

		// Absolute index of the page's first slot in the manager's array.
		var pageStart = numPage * ShortCutManager.POKET_ITEM_COUNT;

		// ショートカットデータ取得
		ShortcutMode mode = ShortCutManager.m_inst.Mode;
		if(mode == ShortcutMode.Emotion)
		{
			tmpLists = ShortCutManager.m_inst.myEmotionCharaShortcut.shortcutData;
		}
		else
		{
			tmpLists = ShortCutManager.m_inst.myCharaShortcut.shortcutData;
		}

		// バーの作成
		for(int i = pageStart; i < pageStart + ShortCutManager.POKET_ITEM_COUNT; i++)
		{
			// The array must reach at least (numPage+1)*N entries. A null slot gets no bar, so
			// bars can have gaps in their indices.
			var shortcutData = tmpLists[i];
			if(shortcutData == null)continue;

			switch(shortcutData.kind)
			{
			case ShortcutKind.Skill:
				var skillData = tmpLists[i] as SkillShortcutData;
				// Bars get the 1-based absolute slot i+1. ShortcutPressExec relies on this
				// numbering.
				this.CreateBar(skillData, i + 1);
				break;

			case ShortcutKind.Item:
				var itemData = tmpLists[i] as ItemShortcutData;
				this.CreateBar(itemData, i + 1);
				break;

			case ShortcutKind.Emotion:
				var emotionData = tmpLists[i] as EmotionShortcutData;
				this.CreateBar(emotionData, i + 1);
				break;
			// These four kinds share SpecialShortcutData. Unknown kinds go through as the base
			// ShortcutData.
			case ShortcutKind.Attack:
			case ShortcutKind.Jump:
			case ShortcutKind.Step:
			case ShortcutKind.SkillBoost:
				var mySkillEmotionData = tmpLists[i] as SpecialShortcutData;
				this.CreateBar(mySkillEmotionData, i + 1);
				break;
			default:
				this.CreateBar(shortcutData, i + 1);
				break;
			}
		}

		// グリッドの配置の更新
		m_Grid.Reposition();

		// ページ数に応じてラベルを切り替え
		LabelUpdate();

		// フォーカス対象の更新
		focusList = GetFocusObjList();
		// The old bars were destroyed, so the focus parts and links are rebuilt from the new list.
		m_FocusCom.SetParts(focusList, false);
		init_focus_items_link();
	}

	// 作成したものを登録
	void CreateBar<T>(T data, int index) where T : ShortcutData{
		// ショートカットバー作成
		GameObject obj = CommonApiBase.CreatePreUI(m_barPrefab, m_Grid.transform);

		var component = obj.GetComponent<ShortCutBar>();

		if(obj != null)
		{
			// Lets a drag that starts on a bar scroll parentDraggablePanel.
			var dragPanel = obj.AddComponent<UIDragPanelContents>();
			dragPanel.draggablePanel = parentDraggablePanel;
		}

		// リストへ登録
		barList.Add(component);

		// 登録処理
		component.SetInfo(this.gameObject ,SELECT_METHOD_NAME, data, index);
	}

	// バーの削除
	void DeleteBar(){
		// リストが生成されてないならreturn
		if(barList == null) return;

		// バーの消去
		for (var index = 0; index < barList.Count;index++ ) {
			// Immediate destruction removes the old bars from the grid before Reposition runs
			// later in the same CreateExec call.
			Object.DestroyImmediate (barList[index].gameObject);
		}

		// リストの初期化
		barList.Clear ();
	}
	// *********************************



	// *********************************
	// 			ラベル更新処理
	// *********************************
	// アイテム
	public void SetLabel(ItemInfo in_itemInfo){
		// Item previews reuse the skill-level labels to show the owned count under GUILD_188.
		m_shortCutKind = ShortcutKind.Item;

		// 情報の設定
		this.ShortCutNameLabel.text = in_itemInfo.m_itemName;

		// ショートカットに保持する情報の作成
		var info = new ItemShortcutData(in_itemInfo);
		shortcutData = info;

		// 所持数の表示
		SkillLevelTextLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_188);
		SkillLevelLabel.text = in_itemInfo.m_itemNum.ToString();

		SkillUseSpLabel.enabled = false;

		AtlasResources.inst.SetItemSpriteAtlas(this.ItemTexture, in_itemInfo.m_itemTexture);
	}

	// スキル
	public void SetLabel(SkillInfo in_skillInfo){
		m_shortCutKind = ShortcutKind.Skill;
		// Finds the skill item entry for this skill. An already registered instance is used when
		// one exists, so SkillCoolingCheck sees its state; otherwise a fresh instance is built.
		SkillItemElement index = GlobalResources.GLOBAL_RESOURCES.skillItemData.find ((in_skillInfo.skillItemNo));
		SkillInstance check = null;

		check = ShortCutManager.m_inst.GetRegistSkillInstance(index.skill_item_no);
		if(check == null)
		{
			check = new SkillInstance(index);
		}
		bool sp_visible;

		// ショートカットに保持する情報の作成
		var info = new SkillShortcutData(ShortCutManager.m_inst.SkillCoolingCheck(check), in_skillInfo);
		shortcutData = info;

		// 情報の設定
		this.ShortCutNameLabel.text = in_skillInfo.skillName;
		SkillLevelTextLabel.text = "";

		// スキルレベルの保持
		SkillLevelTextLabel.enabled = !index.unique_flg;
		SkillLevelLabel.enabled = !index.unique_flg;
		SkillLevelLabel.text = in_skillInfo.skillLevel.ToString();

		// SP表示
		SkillUseSpLabel.enabled = true;
		// SP 10 and jexp 5 give the COMMON_25 text plus "%" followed by the COMMON_24 text. SP 0
		// and jexp 5 give only the COMMON_24 text. SP 0 and jexp 0 hide the label.
		if(in_skillInfo.skillUseSp > 0) {
			SkillUseSpLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.COMMON_25), info.skillInfo.skillUseSp) + "%";
		}
		else{
			sp_visible = in_skillInfo.skillUsejexp > 0;
			SkillUseSpLabel.enabled = sp_visible;
			SkillUseSpLabel.text = string.Empty;
		}

		if(info.skillInfo.skillUsejexp > 0)
		{
			SkillUseSpLabel.text = SkillUseSpLabel.text + string.Format(StringTable.GetStringTable(StringTable.TableData.COMMON_24), info.skillInfo.skillUsejexp);
		}

		AtlasResources.inst.SetSkillSpriteAtlas(this.ItemTexture, in_skillInfo.textureName);
	}

	// エモーション
	public void SetLabel(EmotionElement in_emotionEle){
		m_shortCutKind = ShortcutKind.Emotion;

		// ショートカットに保持する情報の作成
		var info = new EmotionShortcutData(in_emotionEle);
		shortcutData = info;

		// 情報の設定
		this.ShortCutNameLabel.text = in_emotionEle.emotion_name;

		// スキルレベルの保持
		SkillLevelTextLabel.enabled = false;
		SkillLevelLabel.enabled = false;

		// SP
		SkillUseSpLabel.enabled = false;

		// Emotion icons are set on the sprite directly from emotion_atlas1, not through a helper.
		this.ItemTexture.atlas = AtlasResources.inst.emotion_atlas1;
		this.ItemTexture.spriteName = in_emotionEle.iconPath;
	}

	// スキルエモーション
	public void SetLabel(SkillItemElement in_skillItemEle) {
		// Triggers 7, 8, 9 and 11 pick Attack, Jump, Step and SkillBoost. Any other trigger leaves
		// m_shortCutKind as it was.
		if (in_skillItemEle.trigger == 7) 
		{
			// 攻撃が押された
			m_shortCutKind = ShortcutKind.Attack;
		}
		else if (in_skillItemEle.trigger == 8)
		{
			// ジャンプが押された
			m_shortCutKind = ShortcutKind.Jump;
		}
		else if (in_skillItemEle.trigger == 9)
		{
			// ステップが押された
			m_shortCutKind = ShortcutKind.Step;
		}
		else if (in_skillItemEle.trigger == 11)
		{
			// スキルブーストが押された
			m_shortCutKind = ShortcutKind.SkillBoost;
		}

		// ショートカットに保持する情報の作成
		var info = new SpecialShortcutData(in_skillItemEle);
		shortcutData = info;

		// 情報の設定
		this.ShortCutNameLabel.text = in_skillItemEle.japanese_name;

		SkillLevelTextLabel.enabled = false;
		SkillLevelLabel.enabled = false;

		SkillUseSpLabel.enabled = false;
		AtlasResources.inst.SetSkillSpriteAtlas(this.ItemTexture, in_skillItemEle.icon_texture_name);
	}



	// *********************************


	// changeキーのクリック
	void SelectExec(ShortCutBar bar){
		// The pending data is the default source. Each block below swaps in an empty ShortcutData
		// when the target bar already holds the same entry: the same skillNo, item unique ID,
		// emotion_no or skill_item_no.
		System.Object beforeData = shortcutData;

		ShortcutKind kind = ShortcutKind.Non;
		System.Object selectData = null;
		int index = 0;
		string beforeName = string.Empty;

		// 現在保持しているものを取得
		bar.GetShortcutData((k, d, i, n) =>
			{
				kind = k;
				selectData = d;
				index = i;
				beforeName = n;
			}
		);

		// キャラのスキルかどうか
		if (this.m_shortCutKind == ShortcutKind.Skill && kind == ShortcutKind.Skill) 
		{
			var skillInfo = shortcutData as SkillShortcutData;
			var selectSkillInfo = selectData as SkillShortcutData;
			if (skillInfo != null && selectSkillInfo != null) {
				// キャラのスキルと置き換え対象のスキルが同じか
				if (skillInfo.skillInfo != null && selectSkillInfo.skillInfo != null) {
					if (skillInfo.skillInfo.skillNo == selectSkillInfo.skillInfo.skillNo) {
						beforeData = new ShortcutData();
					}
				}
			}
		}

		// キャラのアイテムかどうか
		if (m_shortCutKind == ShortcutKind.Item && kind == ShortcutKind.Item) 
		{
			var itemInfo = shortcutData as ItemShortcutData;
			var selectItemInfo = selectData as ItemShortcutData;
			if (itemInfo != null && selectItemInfo != null) {
				// Only positive unique IDs count, so two items with ID 0 are never treated as the
				// same.
				if (itemInfo.itemUniqueID > 0 && selectItemInfo.itemUniqueID > 0) {
					if (itemInfo.itemUniqueID == selectItemInfo.itemUniqueID) {
						beforeData = new ShortcutData();
					}
				}
			}
		}

		// キャラのエモーションかどうか
		if (m_shortCutKind == ShortcutKind.Emotion && kind == ShortcutKind.Emotion) 
		{
			var emotionInfo = shortcutData as EmotionShortcutData;
			var selectemotionInfo = selectData as EmotionShortcutData;
			if (emotionInfo != null && selectemotionInfo != null) {
				if (emotionInfo.emotionEle != null && selectemotionInfo.emotionEle != null) {
					// キャラのエモーションと置き換え対象のエモーションが同じか
					if (emotionInfo.emotionEle.emotion_no == selectemotionInfo.emotionEle.emotion_no) {
						beforeData = new ShortcutData();
					}
				}
			}
		}
			
		// ジャンプかどうか
		if (m_shortCutKind == ShortcutKind.Jump && kind == ShortcutKind.Jump) 
		{
			var jumpInfo = shortcutData as SpecialShortcutData;
			var selectjumpInfo = selectData as SpecialShortcutData;
			if (jumpInfo != null && selectjumpInfo != null) {
				if (jumpInfo.ele != null && selectjumpInfo.ele != null) {
					// キャラのジャンプと置き換え対象のジャンプが同じか
					if (jumpInfo.ele.skill_item_no == selectjumpInfo.ele.skill_item_no) {
						beforeData = new ShortcutData();
					}
				}
			}
		}

		// ステップかどうか
		if (m_shortCutKind == ShortcutKind.Step && kind == ShortcutKind.Step) 
		{
			var stepInfo = shortcutData as SpecialShortcutData;
			var selectstepInfo = selectData as SpecialShortcutData;
			if (stepInfo != null && selectstepInfo != null) {
				if (stepInfo.ele != null && selectstepInfo.ele != null) {
					// キャラのステップと置き換え対象のステップが同じか
					if (stepInfo.ele.skill_item_no == selectstepInfo.ele.skill_item_no) {
						beforeData = new ShortcutData();
					}
				}
			}
		}

		// 攻撃かどうか
		if (m_shortCutKind == ShortcutKind.Attack && kind == ShortcutKind.Attack) 
		{
			var attackInfo = shortcutData as SpecialShortcutData;
			var selectattackInfo = selectData as SpecialShortcutData;
			if (attackInfo != null && selectattackInfo != null) {
				if (attackInfo.ele != null && selectattackInfo.ele != null) {
					// キャラの攻撃と置き換え対象の攻撃が同じか
					if (attackInfo.ele.skill_item_no == selectattackInfo.ele.skill_item_no) {
						beforeData = new ShortcutData();
					}
				}
			}
		}

		// スキルブーストかどうか
		if (m_shortCutKind == ShortcutKind.SkillBoost && kind == ShortcutKind.SkillBoost) 
		{
			var skillBoostInfo = shortcutData as SpecialShortcutData;
			var selectskillBoostInfo = selectData as SpecialShortcutData;
			if (skillBoostInfo != null && selectskillBoostInfo != null) {
				if (skillBoostInfo.ele != null && selectskillBoostInfo.ele != null) {
					// キャラのスキルブーストと置き換え対象のスキルブーストが同じか
					if (skillBoostInfo.ele.skill_item_no == selectskillBoostInfo.ele.skill_item_no) {
						beforeData = new ShortcutData();
					}
				}
			}
		}

		// ショートカットボタンのアクティブをオフ
		UIManager.shortcutActive = false;

		// The panel is hidden while ShortCutChangeExec is open. The callback below either destroys
		// it or shows it again.
		CommonUtilBase.SetActiveRecursively(this.gameObject, false);
		ShortCutChangeExec.Create(
			(bool res)=> {
				if(res)
				{
					// Success is reported before the panel is destroyed, so result runs while the
					// panel still exists.
					result(true);
					Object.DestroyImmediate(this.gameObject);
				}
				else
				{
					CommonUtilBase.SetActiveRecursively(this.gameObject, true);
					// ショートカットボタンのアクティブをオン
					UIManager.shortcutActive = true;
				}
			},
			selectData, // 登録先の情報
			beforeData, // 登録元の情報
			index, // バー
			beforeName // 登録先の名前
		);
	}

	// ShortcutPressExec
	void ShortcutPressExec(TouchButtonManager.ButtonType type)
	{
		// ShortCutChange (0) is the one button without a slot.
		if(type != TouchButtonManager.ButtonType.ShortCutChange)
		{
			// Matches the i+1 numbering from CreateExec. On page 1 with N slots, button 3 gives
			// N+3, the bar for absolute slot N+2. If that slot is empty, no bar matches and
			// nothing happens.
			int i = numPage * ShortCutManager.POKET_ITEM_COUNT + (int)type;
			foreach (ShortCutBar bar in barList)
			{
				int barIndex = 0;
				bar.GetShortcutData((k, d, idx, n) => { barIndex = idx; });
				if (barIndex == i)
				{
					SelectExec(bar);
					break;
				}
			}
			return ;
		}
		else
		{
			// PageUpdate returns at once when the manager's index already equals numPage.
			PageUpdate(ShortCutManager.m_inst.ShortCutIndex);
		}
	}

	// ページの更新処理
	public void PageUpdate(int in_page){
		// ページ数が同じならreturn
		if(this.numPage == in_page){
			return ;
		}
		m_LeftPageObj.GetComponent<Collider>().enabled = false;
		m_RightPageObj.GetComponent<Collider>().enabled = false;

		// ページ数の設定
		this.numPage = in_page;

		// ページ数の補正
		if (this.numPage >= 0) {
			// Wraps the page: with a maximum of 3, page 3 becomes 0 and page -1 becomes 2.
			if (this.numPage >= ShortCutManager.m_inst.ShortcutPageMax) {
				this.numPage = 0;
			}
		}
		else{
			this.numPage = ShortCutManager.m_inst.ShortcutPageMax - 1;
		}

		this.parentDraggablePanel.transform.localPosition = this.DEFAULT_PANEL_POS;
		this.parentDraggablePanel.panel.clipRange = this.DEFAULT_PANEL_CLIPRANGE;
		CreateExec();
		m_LeftPageObj.GetComponent<Collider>().enabled = true;
		m_RightPageObj.GetComponent<Collider>().enabled = true;
	}

	// ラベルアップデート
	void LabelUpdate()
	{
		// Shows the 1-based page over the maximum, for example numPage 0 of 3 appears as "1/3"
		// after the SHORTCUT_02 text.
		PageLabel.text = StringTable.GetStringTable(StringTable.TableData.SHORTCUT_02) + (numPage+1) + "/" + ShortCutManager.m_inst.ShortcutPageMax;
		PageNumLabel.text = (numPage+1) + "";
	}

	// 子どうしの「クリック」にあたる処理
	public override void OnChildClick(GameObject component) {

		// The close button reports false and destroys the panel only when a kind was set. The page
		// buttons work out a wrapped neighbour page and pass it to ShortCutManager.ShortCutChange
		// instead of rebuilding here.
		int page = this.numPage;
		var objectName = component.name;

		switch(objectName)
		{
		// 終了がクリックされた場合
		case "pu_sc_close_button":
			switch(m_shortCutKind)
			{
			case ShortcutKind.Skill:
			case ShortcutKind.Item:
			case ShortcutKind.Emotion:
			case ShortcutKind.Attack:
			case ShortcutKind.Jump:
			case ShortcutKind.Step:
			case ShortcutKind.SkillBoost:
				result(false);
				Object.DestroyImmediate(this.gameObject);
				break;
			default:
				break;
			}
			break;
		// 左ページ
		case "pu_sc_left_button":
			page -= 1;
			break;
		// 右ページ
		case "pu_sc_right_button":
			page += 1;
			break;
		default:
			break;
		}

		// ページが変わらないならreturn
		if(page == numPage) {
			return;
		}

		// ページ数の補正
		if(page >= 0) {
			if(page >= ShortCutManager.m_inst.ShortcutPageMax) {
				page = 0;
			}
		}
		else{
			page = ShortCutManager.m_inst.ShortcutPageMax - 1;
		}
		ShortCutManager.m_inst.ShortCutChange(page);
	}

	// 閉じるボタンに対応するシステムキーが押された時点で呼ばれるコールバック
	public override void OnBackKey()
	{
		// Follows the same rule as the close button, so an unset kind ignores the back key.
		switch(m_shortCutKind) {
		case ShortcutKind.Skill:
		case ShortcutKind.Item:
		case ShortcutKind.Emotion:
		case ShortcutKind.Attack:
		case ShortcutKind.Jump:
		case ShortcutKind.Step:
		case ShortcutKind.SkillBoost:
			result(false);
			Object.DestroyImmediate(this.gameObject);
			break;
		default:
			break;
		}
	}

	void OnDestroy()
	{
		// Clears the flags only when Start had set registration, then restores the saved mode and
		// refreshes the buttons. The manager steps run only when a manager instance is present.
		if(UIManager.inst.isShortcutRegist) {
			UIManager.shortcutActive = false;
			UIManager.inst.isShortcutRegist = false;
		}

		if(ShortCutManager.m_inst) {
			ShortCutManager.m_inst.onUpdateShortCut.RemoveListener(PageUpdate);

			// ショートカット更新前のモードで戻す
			ShortCutManager.m_inst.Mode = m_mode;

			// ボタンの更新
			ShortCutManager.m_inst.ShortCutButtonUpdate();
		}
	}

	/// <summary>
	/// Turns off default left and right moves. When at least one bar exists, default moves are
	/// skipped for every item listed after the bars, meaning the page buttons and cancel, so those
	/// rely on the explicit links.
	/// </summary>
	private void SetFocus()
	{
		this.focusList = this.GetFocusObjList();
		this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.focusList.ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
		this.m_FocusCom.disableDefaultLRMove = true;
		this.m_FocusCom.SetCancelButtonChange(this.CancelButtonLabel.transform.parent.gameObject);
		this.m_FocusCom.defaultMoveIgnoreCond = (GameObject _selobj) =>
		{
			return 0 < this.barlist_count && this.focusList.IndexOf(_selobj) >= this.barlist_count;
		};
	}

	/// <summary>
	/// With no bars, the links are cleared and barlist_count 0 switches off the ignore rule.
	/// Otherwise the first bar, last bar, both page buttons and the cancel button are linked to one
	/// another.
	/// </summary>
	private void init_focus_items_link()
	{
		if (this.barList.Count == 0)
		{
			this.barlist_count = 0;
			this.m_FocusCom.ResetItemLinkElem();
			return;
		}
		GameObject first_bar = this.barList[0].gameObject;
		GameObject last_bar = this.barList[this.barList.Count - 1].gameObject;
		this.barlist_count = this.barList.Count;

		this.m_FocusCom.ResetItemLinkElem();
		this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(first_bar, this.CancelButtonLabel.transform.parent.gameObject, null));
		this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(last_bar, null, this.m_LeftPageObj));
		this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(this.m_LeftPageObj, last_bar, this.CancelButtonLabel.transform.parent.gameObject, this.m_RightPageObj));
		this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(this.m_RightPageObj, last_bar, this.CancelButtonLabel.transform.parent.gameObject, null, this.m_LeftPageObj));
		this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(this.CancelButtonLabel.transform.parent.gameObject, this.m_LeftPageObj, first_bar));
	}

	/// <summary>
	/// The order is bars first, then left, right and cancel. The index test in SetFocus depends on
	/// the bars coming first.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		var list = new List<GameObject>();
		foreach (ShortCutBar temp_bar in this.barList)
		{
			list.Add(temp_bar.gameObject);
		}
		list.Add(this.m_LeftPageObj);
		list.Add(this.m_RightPageObj);
		list.Add(this.CancelButtonLabel.transform.parent.gameObject);
		return list;
	}
}
