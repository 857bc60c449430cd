/*
 * Builds the settings panel for creating a tech battle room and turns the player's choices into a
 * room-creation request. Create instantiates the prefab and stores the chosen element, its active
 * campaign and a result callback, and Init must then be called to fill the labels, wire the
 * handlers, compute the combat-power range and apply the starting recruit type. Clicks and the
 * back key go through delegate fields that are cleared before each action, so repeated input is
 * ignored until they are registered again. The create path hides the panel and hands every setting
 * to a coroutine on TechBattleManager. That coroutine's response either closes the panel with
 * COMPLETE or shows it again for editing.
 */
using System.Collections.Generic;
using Torrelix;
using UnityEngine;

public class TechBattleRoomCreateSettingMenu : UiPanelControl {
	[SerializeField]
	private UILabel leftTitleLabel;      //タイトル

	[SerializeField]
	private UILabel rightTitleLabel;    //ルームタイトル

	[SerializeField]
	private UILabel courseLabel;

	[SerializeField]
	private UILabel courseTextLabel;

	[SerializeField]
	private UILabel ruleLabel;

	[SerializeField]
	private UILabel ruleTextLabel;

	[SerializeField]
	private UILabel targetScoreLabel;

	[SerializeField]
	private UILabel targetScoreTextLabel;

	[SerializeField]
	private UILabel costLabel;

	[SerializeField]
	private UILabel costTextLabel;

	[SerializeField]
	private UILabel keyItemLabel;

	[SerializeField]
	private UILabel keyItemTextLabel;

	[SerializeField]
	private UILabel supInspectionLabel;

	[SerializeField]
	private UILabel supInspectionTextLabel;

	[SerializeField]
	private UILabel limitlLevleLabel;

	[SerializeField]
	private UILabel limitlLevleTextLabel;

	[SerializeField]
	private UILabel bestscoreLabel;

	[SerializeField]
	private UILabel bestscoreTextLabel;

	[SerializeField]
	private UILabel participationNumLabel;

	[SerializeField]
	private UILabel participationNumTextLabel;

	[SerializeField]
	private UILabel menberSettingTextLabel;    //メンバー設定

	//部屋設定
	[SerializeField]
	private GameObject settingAreaRoot;

	[SerializeField]
	private UILabel m_inspectionLabel;

	[SerializeField]
	private UILabel m_inspectionMinLabel;

	[SerializeField]
	private UILabel m_inspectionMaxLabel;

	[SerializeField]
	private UILabel m_inspectionCenterLabel;

	[SerializeField]
	private InputCheck combatPowerMinInput;

	[SerializeField]
	private InputCheck combatPowerMaxInput;

	[SerializeField]
	private UICheckbox notificationCheckBox;     //通知チェックボックス

	[SerializeField]
	private UILabel notificationTextLabel;     //通知チェックボックスのテキスト

	[SerializeField]
	private Collider notificationCollider;

	//ボタン
	[SerializeField]
	private GameObject backButtonObj;               //戻るボタン

	[SerializeField]
	private UILabel backButtonLabel;

	[SerializeField]
	private GameObject createButtonObj;               //作成ボタン

	[SerializeField]
	private UILabel createButtonLabel;

	[SerializeField]
	private ItemDescPanel techBattleInfoDesc;     //ミッション説明パネル
	[SerializeField]
	private PullDownListButton recruitTypePullDownButton;

	/// <summary>
	/// Set only by Create; every method after Awake reads it, so Init before Create would fail on a
	/// null element.
	/// </summary>
	private TechnicalBattleElement	selectTechBattleInfo;  //受け取り値の値

	/// <summary>
	/// Active campaign for the element, possibly null; a null value makes descHeader empty and is
	/// still passed to the cost label helper and the create request.
	/// </summary>
	private RoutineCampaignElement	campaignElement { get; set; }

	/// <summary>
	/// Read from constant data in Init with a fallback of 1800 when the constant is absent, then
	/// passed unchanged to CheckCreateRoom.
	/// </summary>
	private int	startWaitTime;  //技術部屋作成から開始可能になるまでの時間
	/// <summary>
	/// Called with Back or COMPLETE just before the panel destroys itself.
	/// </summary>
	private System.Action<GameConstants.WindowResult> result;
	/// <summary>
	/// A null value here means the matching input is ignored; ResetClickButtonFnc nulls these and
	/// RegistClickButtonFnc restores them.
	/// </summary>
	private System.Action clickBackButtonFnc;
	private System.Action clickCreateButtonFnc;
	private System.Action	backKeyFnc;
	/// <summary>
	/// Current recruit type; kept in step with the pulldown and sent with the create request.
	/// </summary>
	private TechBattleManager.recruitType nowType;

	[SerializeField]
	private GameObject pullDownButtonObj;

	[SerializeField]
	private UISprite pullDownButtonSprite;

	[SerializeField]
	private Collider pullDownButtonCollider;

	[SerializeField]
	private UISprite pullDownAllowSprite;

	private UIFocusableComponent focusCom;

	/// <summary>
	/// Current bounds typed by the player; the Limit fields are the outer bounds used when parsing
	/// input, and InitLimitInput overwrites all four, including the 999999 start value.
	/// </summary>
	private int		combatPowerMin;
	private int		combatPowerMinLimit;
	private int		combatPowerMax = 999999;
	private int		combatPowerMaxLimit;

	//初期化
	protected override void Awake(){
		base.Awake();

		// Runs in Awake, so the focus list uses only the serialized objects and does not depend on
		// Init.
		SetForcus();
	}

	public static TechBattleRoomCreateSettingMenu Create(System.Action<GameConstants.WindowResult> dst, TechnicalBattleElement selectElement ) { 
		// CreateUi instantiates the prefab under the UI root and the script is fetched from the
		// new object, so the prefab must carry this component.
		TechBattleRoomCreateSettingMenu menu = CommonApiBase.CreateUi (GameConstants.UI_ROOT_PATH, PrefabPath.uiTechBattleRoomCreateSettingMenu).GetComponent<TechBattleRoomCreateSettingMenu>();
		menu.selectTechBattleInfo = selectElement;
		menu.campaignElement = RoutineCampaignUtil.FindActiveCampaign(selectElement);

		menu.result = dst;

		return menu;
	}
	
	public void Init() {
		ConstElement	constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.TECH_BATTLE_START_WAIT_TIME);
		// Takes the first entry of the constant's value array; int.Parse throws if it is not a
		// plain integer.
		startWaitTime = constElement != null ? int.Parse(constElement.value[0]) : 1800;

		RegistClickButtonFnc();

		SetText();
		//設定類を非表示
		if ( selectTechBattleInfo.course == 1 ) {
			settingAreaRoot.SetActive(false);
		}

		// Each object gets a UiComponentControl whose panelControll is this panel; OnChildClick
		// and OnChildSubmit then switch on the object's name.
		backButtonObj.AddComponent<UiComponentControl>().panelControll = this;
		createButtonObj.AddComponent<UiComponentControl>().panelControll = this;

		InitLimitInput();
		combatPowerMinInput.gameObject.AddComponent<UiComponentControl> ().panelControll = this;
		combatPowerMaxInput.gameObject.AddComponent<UiComponentControl> ().panelControll = this;

		// Course 3 starts as Party and every other course as All; ChangeRecruitType applies the
		// checkbox and input state before the pulldown is built.
		nowType = selectTechBattleInfo.course == 3 ? TechBattleManager.recruitType.Party : TechBattleManager.recruitType.All;
		ChangeRecruitType ( nowType );

		InitPullDown();
	}

	//テキストを設定
	private void SetText() {
		TechnicalBattleElement.Type	type = (TechnicalBattleElement.Type)selectTechBattleInfo.type;
		TechnicalBattleElement.Course	course = (TechnicalBattleElement.Course)selectTechBattleInfo.course;
		int	targetScore = TechBattleManager.GetTargetScore( selectTechBattleInfo.id );
		int	myBestScore = TechBattleManager.Inst.GetMyBestScore( selectTechBattleInfo.id );

		//メインパネル左
		leftTitleLabel.text = selectTechBattleInfo.name;

		courseLabel.text = TechBattleManager.GetCourseNameText( course );
		ruleLabel.text = TechBattleManager.GetRuleNameText( type );
		targetScoreLabel.text = TechBattleManager.GetTargetScoreText( type, targetScore );
		// Generic score texts; the branch below prefixes the target text, so it must run after
		// these assignments.
		bestscoreLabel.text = TechBattleManager.GetBestScoreText( type, myBestScore );

		//メインパネル右
		courseTextLabel.text = StringTable.GetStringTable( StringTable.TableData.TECHBATTLE_COURSE );
		ruleTextLabel.text = StringTable.GetStringTable( StringTable.TableData.TECHBATTLE_RULE );

		// The rush rule shows the target with a "versus" prefix. Every other type shows it with an
		// "under" prefix and uses the low-mission label, so these labels must be set after the
		// generic score text.
		if ( type == TechnicalBattleElement.Type.Rush ) {
			targetScoreTextLabel.text = StringTable.GetStringTable( StringTable.TableData.TECHBATTLE_MISSION_HIGH );
			targetScoreLabel.text = StringTable.GetStringTable( StringTable.TableData.VERSUS ) + targetScoreLabel.text;
			bestscoreTextLabel.text = StringTable.GetStringTable( StringTable.TableData.TECHBATTLE_MISSION_HIGH ) + StringTable.GetStringTable( StringTable.TableData.TECHBATTLE_MISSION_BEST_SCORE );
		} else {
			targetScoreTextLabel.text = StringTable.GetStringTable( StringTable.TableData.TECHBATTLE_MISSION_LOW );
			targetScoreLabel.text = StringTable.GetStringTable( StringTable.TableData.UNDER ) + targetScoreLabel.text;

			bestscoreTextLabel.text = StringTable.GetStringTable( StringTable.TableData.TECHBATTLE_MISSION_BEST_SCORE );
		}

		costTextLabel.text = StringTable.GetStringTable( StringTable.TableData.USUAL_USE_MATERIAL );

		int	pay = selectTechBattleInfo.cost_dp;
		costLabel.text = RoutineCampaignUtil.GetDPValueWithArrow( pay, campaignElement );

		participationNumTextLabel.text = StringTable.GetStringTable( StringTable.TableData.TECHBATTLE_ADD_PARTICIPATION );
		// A participationNum of 0 falls back to the course's maximum join count.
		participationNumLabel.text = selectTechBattleInfo.participationNum != 0
				? selectTechBattleInfo.participationNum.ToString()
				: TechBattleManager.GetMaxJoinMember( (TechnicalBattleElement.Course)selectTechBattleInfo.course ).ToString();

		menberSettingTextLabel.text = StringTable.GetStringTable( StringTable.TableData.TECHBATTLE_MEMBER_SETTING );

		if ( selectTechBattleInfo.key_Item == 0) {      //なしなら
			keyItemLabel.text = StringTable.GetStringTable( StringTable.TableData.DEFAULT );
		} else {
			// The item is looked up by the element's key item id and its jpName used directly, so
			// the id must exist in the item data.
			ItemElement	itemInfo = GlobalResources.GLOBAL_RESOURCES.itemData.find( selectTechBattleInfo.key_Item );

			keyItemLabel.text = itemInfo.jpName;
		}
		keyItemTextLabel.text = StringTable.GetStringTable( StringTable.TableData.KEY_ITEM );

		supInspectionTextLabel.text = StringTable.GetStringTable( StringTable.TableData.SUPPOSITION_INSPECTION );
		supInspectionLabel.text = string.IsNullOrEmpty( selectTechBattleInfo.supposition_inspection ) 
			? StringTable.GetStringTable(StringTable.TableData.DEFAULT) 
			: selectTechBattleInfo.supposition_inspection;

		limitlLevleTextLabel.text = StringTable.GetStringTable( StringTable.TableData.TECHBATTLE_LIMIT_LEVLE );
		// A combatPowerLimit of 0 shows the max-level text instead of a number.
		limitlLevleLabel.text = selectTechBattleInfo.combatPowerLimit == 0
			? StringTable.GetStringTable( StringTable.TableData.MAXLEVEL )
			: selectTechBattleInfo.combatPowerLimit.ToString();


		m_inspectionLabel.text = StringTable.GetStringTable ( StringTable.TableData.COMBAT_POWER );

		SetDescription();

		rightTitleLabel.text = StringTable.GetStringTable( StringTable.TableData.ROOM_SETTING );
		//ボタン部分
		backButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.BACK );
		createButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.CREATE );
		notificationTextLabel.text = StringTable.GetStringTable( StringTable.TableData.TECHBATTLE_NOTIFICATION_DESC );
	}

	//ミッション説明部分
	private string descHeader {
		get {
			// The campaign header is prepended only while a campaign is active.
			if ( campaignElement == null )	return string.Empty;
			return RoutineCampaignUtil.routineCampaignTextLine + StringTable.GetStringTable( StringTable.TableData.MISSION_DESC );
		}
	}

	private void SetDescription() {
		// An empty description picks a stock text by type; a type outside the four cases leaves
		// DescText as it was.
		if ( string.IsNullOrEmpty( selectTechBattleInfo.description ) ) {
			switch (  (TechnicalBattleElement.Type)selectTechBattleInfo.type ) {
				case TechnicalBattleElement.Type.Rush:
					techBattleInfoDesc.DescText = descHeader + StringTable.GetStringTable( StringTable.TableData.TECHBATTLE_DESCRIPTION_0 );
					break;
				case TechnicalBattleElement.Type.BossRush:
					techBattleInfoDesc.DescText = descHeader + StringTable.GetStringTable( StringTable.TableData.TECHBATTLE_DESCRIPTION_1 );
					break;
				case TechnicalBattleElement.Type.FreeWay:
					techBattleInfoDesc.DescText = descHeader + StringTable.GetStringTable( StringTable.TableData.TECHBATTLE_DESCRIPTION_2 );
					break;
				case TechnicalBattleElement.Type.Quick:
					techBattleInfoDesc.DescText = descHeader + StringTable.GetStringTable( StringTable.TableData.TECHBATTLE_DESCRIPTION_3 );
					break;
			}
		} else {
			techBattleInfoDesc.DescText = descHeader + selectTechBattleInfo.description;
		}
	}

	//-----ボタン処理--------------------------------------------------
	private void RegistClickButtonFnc() {
		clickBackButtonFnc = ClickBackButton;	//戻るボタン

		clickCreateButtonFnc = ClickCreateButton;// 作成ボタン

		backKeyFnc = ClickBackButton;
	}

	//すべてのボタン押下処理を解除
	private void ResetClickButtonFnc() {
		clickBackButtonFnc = null;
		clickCreateButtonFnc = null;

		backKeyFnc = null;
	}

	/// <summary>
	/// Uses clickBackButtonFnc, so the back key is ignored whenever the handlers are cleared.
	/// </summary>
	public override void OnBackKey() {
		if ( clickBackButtonFnc != null ) {
			clickBackButtonFnc();
		}
	}

	public override void OnChildClick( GameObject component ) {
		// Names other than the two button constants are ignored.
		switch ( component.name ) {		//ボタン表示中だったら
			case GameConstants.WINDOW_COMPONENT_BACK_BUTTON:
				if ( clickBackButtonFnc != null ) {
					clickBackButtonFnc();
				}
				break;
			case GameConstants.WINDOW_COMPONENT_SUB_BUTTON:
				if ( clickCreateButtonFnc != null ) {
					clickCreateButtonFnc();
				}
				break;
		}

	}

	public override void OnChildSubmit( GameObject component ) {
		switch ( component.name ) {
			case GameConstants.WINDOW_COMPONENT_SUB_BUTTON:
				// The SUB_BUTTON name is handled here as the minimum input, passing
				// combatPowerMinLimit and the player's Inspection as the first two arguments.
				combatPowerMin = CommonUtilBase.StringToInt (combatPowerMinLimit, PlayerController.inst.playerStatus.Inspection, combatPowerMinInput.text);
				// Keeps min no higher than max: with max 5000, a parsed min of 7000 becomes 5000.
				combatPowerMin = Mathf.Min (combatPowerMin, combatPowerMax);
				combatPowerMinInput.text = combatPowerMin.ToString ();
				break;
			case GameConstants.WINDOW_COMPONENT_BACK_BUTTON:
				// The BACK_BUTTON name is handled as the maximum input and parsed with
				// combatPowerMinLimit and combatPowerMaxLimit.
				combatPowerMax = CommonUtilBase.StringToInt (combatPowerMinLimit, combatPowerMaxLimit, combatPowerMaxInput.text);
				// Keeps max no lower than min: with min 3000, a parsed max of 2000 becomes 3000.
				combatPowerMax = Mathf.Max (combatPowerMin, combatPowerMax);
				combatPowerMaxInput.text = combatPowerMax.ToString ();
				break;
		}
	}

	//キャンセル押した処理
	private void ClickBackButton() {
		// Handlers are cleared first so nothing fires again between the callback and destruction.
		ResetClickButtonFnc();

		result(GameConstants.WindowResult.Back);

		Destroy(gameObject);
	}

	//作成ボタン押した処理
	private void ClickCreateButton() {
		ResetClickButtonFnc();

		// The panel is deactivated, so the coroutine runs on TechBattleManager; a coroutine
		// started on this inactive object would not run.
		gameObject.SetActive(false);

		TechBattleManager.Inst.StartCoroutine ( TechBattleManager.CheckCreateRoom ( (response) => {
			// Battle means the room was created: report COMPLETE and close.
			if (response == GameConstants.WindowResult.Battle) {
				result ( GameConstants.WindowResult.COMPLETE );

				Destroy(gameObject);
			}
			else if (response == GameConstants.WindowResult.Back) {
				// Back reshows the panel with its settings kept and re-enables input; other
				// responses leave it hidden with handlers cleared.
				gameObject.SetActive (true);

				RegistClickButtonFnc ();
			}
		}, gameObject, selectTechBattleInfo, campaignElement, startWaitTime,
		selectTechBattleInfo.lv_limit, ReincarnationUtilBase.GetMaxLevelFromReinCountMax(), 0, ReincarnationUtilBase.GetReincarnationCountMax(),
		notificationCheckBox.isChecked, nowType, combatPowerMin, combatPowerMax)
		);
	}

	private void InitPullDown () {
		// Options depend on the course; the callback maps the chosen name back to a recruit type.
		List<string> list = TechBattleManager.Inst.GetRecruitTypeNameList((TechnicalBattleElement.Course)selectTechBattleInfo.course);
		recruitTypePullDownButton.Init(list, (string selectName) => {
			TechBattleManager.recruitType selectType = TechBattleManager.Inst.GetRecruitType(selectName);
			// Reselecting the current type does nothing, so the limits are not reset.
			if(selectType == nowType)	return;
			ChangeRecruitType ( selectType );
			nowType = selectType;
		});
		// With one option or none there is nothing to choose, so the button sprite, arrow and
		// collider are disabled.
		if ( list.Count <= 1 ) {
			pullDownButtonSprite.enabled = false;
			pullDownButtonCollider.enabled = false;
			pullDownAllowSprite.enabled = false;
		}
	}

	private void ChangeRecruitType(TechBattleManager.recruitType type) {
		if(type == TechBattleManager.recruitType.All){
			// All: notification is forced off and locked, the range is reset and the inputs can be
			// edited.
			notificationCheckBox.isChecked = false;

			notificationTextLabel.color = Color.gray;
			notificationCheckBox.enabled = false;
			notificationCollider.enabled = false;

			InitLimitInput();
			InspectionInputChangeState(true);
		}else if(type == TechBattleManager.recruitType.Party || type == TechBattleManager.recruitType.Guild){
			// Party or Guild: notification is turned on and editable, the range is reset to its
			// defaults and the inputs are locked; other types change nothing.
			notificationCheckBox.isChecked = true;
			notificationCheckBox.enabled = true;
			notificationCollider.enabled = true;

			notificationTextLabel.color = Color.white;

			InitLimitInput();
			InspectionInputChangeState(false);
		}
	}

	private void InitLimitInput(){
		//自動設定用の情報取得
		RangeInt range = Torrelix.CommonUtil.CalcRecruitmentCombatRange (PlayerController.inst.playerStatus.Inspection);

		//最低のみ　デフォルト値設定。入力時の制限値設定
		if (PlayerController.inst.playerStatus.Inspection < selectTechBattleInfo.combatPowerLimit) {
			combatPowerMinLimit = selectTechBattleInfo.combatPowerLimit;
			combatPowerMaxLimit = range.end;
			combatPowerMin = combatPowerMinLimit;
			combatPowerMax = combatPowerMaxLimit;

			combatPowerMinInput.text = combatPowerMin.ToString();
			combatPowerMaxInput.text = combatPowerMax.ToString();
			return;
		}

		//最低なし 「おすすめ自動」デフォルト値設定。入力時の制限値設定
		combatPowerMaxLimit = range.end;
		combatPowerMax = combatPowerMaxLimit;

		combatPowerMinLimit = range.start;
		combatPowerMin = combatPowerMinLimit;

		combatPowerMinInput.text = combatPowerMin.ToString();
		combatPowerMaxInput.text = combatPowerMax.ToString();
	}

	private void InspectionInputChangeState(bool enable){
		// Disabling the colliders blocks taps on the inputs; the grey labels show the locked
		// state.
		combatPowerMaxInput.GetComponent<BoxCollider> ().enabled = enable;
		combatPowerMinInput.GetComponent<BoxCollider> ().enabled = enable;

		Color	col = enable ? Color.white : Color.gray;
		m_inspectionLabel.color = col;
		m_inspectionMinLabel.color = col;
		m_inspectionMaxLabel.color = col;
		m_inspectionCenterLabel.color = col;
	}

	private void SetForcus(){
		focusCom = UIFocusableComponent.CreateAndSetFocus (GetFocusObjList().ToArray (), UIFocusableComponent.OperationMode.NORMAL, gameObject);
	}

	private List<GameObject> GetFocusObjList(){
		// Focus order is back, pulldown, notification checkbox, create; the combat-power inputs
		// are not in the list.
		List<GameObject> list = new List<GameObject> ();
		list.Add (backButtonObj);
		list.Add (pullDownButtonObj);
		list.Add (notificationCheckBox.gameObject);
		list.Add (createButtonObj);

		return list;
	}
}
