/*
 * Runs the graphics page of the options screen. It keeps every display option in one
 * GraphicSetting value, lets each button cycle or toggle its own field, and rewrites that button's
 * label to match. LoadSetting fills the value from PlayerPrefs and DefaultSetting resets it.
 * ChangeDispObj repaints every label from the value, and SaveSetting writes it back to PlayerPrefs
 * and pushes the shadow limit and custom quality elements into the running game. Clicks arrive
 * through OnChildClick, are dropped while the manager's IsUpdateTask is set, and are then
 * dispatched on the clicked GameObject's name. SetManager has to run before Start, since Start and
 * most label updates read the manager's text dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class OptionGraphicSettingWindow : UiPanelControl
{
	/// <summary>
	/// Working copy of every option on this page. Click handlers change it in memory and only
	/// SaveSetting writes it to PlayerPrefs; the name-display fields are the exception, since the
	/// name window's callback passes them to the manager's SaveSetting_IconWindow straight away.
	/// </summary>
	public struct GraphicSetting {
		public GraphicsQuality			gQuality;
		public GraphicsQualityDetailAccess.DetailElements	gqCustomElements;
		public PersonNum				personNum;
		public DistanceNum				distance;
		public NameNum					name;
		public ShadowNum				shadowNum;
		public EffectDraw				effect;
		public bool						dmgEffFlag;
		public DamageDraw				damage;
		public PvAttackDamageDisp		PvAtkDamageDisp;
		public PetDisp					petDisp;
		public SummonDisp				summonDisp;
		public ScreenResolution.ScreenSizeType	screenSizeType;
		public bool		myLifeBarAndNameEnable;			// 自分のライフバーと名前の表示設定
		public bool		showLifeBarIconEnable;			// 他人のライフバーにアイコンを表示する設定
	};

	/// <summary>
	/// NONE (0) is the unset value: PlayerPrefs.GetInt returns 0 for a missing key, LoadSetting and
	/// DefaultSetting replace it with a real level, and the button cycle skips it. The number of
	/// members also sets the cycle length in ClickDrawLODButton.
	/// </summary>
	public enum GraphicsQuality {
		NONE = 0,
		HIGHEST,		// 最高
		HIGH,			// 高
		MIDDLE,			// 中
		LOW,			// 低
		CUSTOM,			// カスタム
	};

	/// <summary>
	/// Starts at 1 so that 0 can mean no value; the button cycle wraps modulo 4 and turns the
	/// resulting 0 back into LOW.
	/// </summary>
	public enum PersonNum {
		LOW = 1,												//	少
		MIDDLE,													//	中(デフォルト)
		HIGH,													//	多
	};

	/// <summary>
	/// SHORT to LONG are 1 to 3; NONE only appears for a moment while cycling, where it is replaced
	/// with SHORT.
	/// </summary>
	public enum DistanceNum {
		NONE = 0,												//	未設定
		SHORT,												//	近(デフォルト)
		MIDDLE,													//	中
		LONG,													//	遠
	};
	
	/// <summary>
	/// Not cycled on this page; the value comes back from the name display window opened by
	/// ClickDrawNameButton and is stored under the ViewNameNum key.
	/// </summary>
	public enum NameNum {
		NON = 1,												//	なし
		PARTY,													//	パーティ以外
		ALL,													//	すべて(デフォルト)
	};
	
	/// <summary>
	/// Zero-based, so every value from 0 to 2 is valid, and SaveSetting uses it directly as an
	/// index into the FieldShadowLimit constant's value list.
	/// </summary>
	public enum ShadowNum {
		LOW = 0,												//	少(デフォルト)
		MIDDLE,													//	中
		HIGH,													//	多
	};

	/// <summary>
	/// Both the button cycle and LoadSetting turn NON into ALL, so this page never leaves NON set.
	/// </summary>
	public enum EffectDraw {
		NON = 0,												//	なし
		ALL,													//	すべて(デフォルト)
		ME,														// 自分のみ
		PARTY,													// 自パーティのみ
	};

	/// <summary>
	/// NON is skipped in the same way as for effects; DefaultSetting picks ME, but LoadSetting
	/// falls back to ALL when the stored value is 0.
	/// </summary>
	public enum DamageDraw {
		NON = 0,												// なし
		ALL,													// すべて
		ME,														// 自分のみ(デフォルト)
		PARTY,													// 自パーティのみ
	};

	/// <summary>
	/// Stored under GRA_PVATK_DAMAGE_DISP_PREFS_KEY; the button flips it modulo 2.
	/// </summary>
	public enum PvAttackDamageDisp
	{
		OFF = 0,												// 非表示
		ON = 1,													// 表示
	}

	/// <summary>
	/// PARTY is 0 and is also the value used when no pet setting has been stored.
	/// </summary>
	public enum PetDisp {
		PARTY = 0,												// 自分、パーティのみ()
		ALL,													// すべて
	};

	//in は下に行く程値が上がる
	public enum SummonDisp {
		ALL = 0,												//	すべて(デフォルト)
		PARTY,													//	自分、パーティのみ
		ME,														//	自分のみ
		NON,													//	なし
		/// <summary>
		/// Alias of ALL, used as the PlayerPrefs fallback in LoadSetting; because it shares ALL's
		/// value, UpdateSummonButtonText needs no separate case for it.
		/// </summary>
		DEFAULT	= ALL,											//	デフォルト値
	};

	/// <summary>
	/// Owning options manager, set by SetManager. It supplies the text dictionary, the IsUpdateTask
	/// click lock and the menu objects that are hidden while sub-windows are open, so it must be
	/// set before Start runs.
	/// </summary>
	OptionWindowManager m_Mane;

	[SerializeField]
	private GameObject m_DrawLODButton;
	[SerializeField]
	private GameObject m_LODDetailButton;
	[SerializeField]
	private GameObject m_DrawPersonNumButton;
	[SerializeField]
	private GameObject m_DrawDistanceButton;
	[SerializeField]
	private GameObject m_DrawNameButton;
	[SerializeField]
	private GameObject m_ClearCacheButton;

	[SerializeField]
	private GameObject		m_DrawEffectButton;
	[SerializeField]
	private GameObject		m_DrawDmgEffButton;
	[SerializeField]
	private GameObject		m_DrawDamageButton;
	[SerializeField]
	private GameObject		m_ScreenSizeButton;
	[SerializeField]
	private GameObject		m_ShadowNumButton;

	/// <summary>
	/// Public; the methods below read and write this struct in place.
	/// </summary>
	public GraphicSetting m_Setting;

	// スクロールバー
	[SerializeField]
	private UIScrollBar		m_ScrollBar;

	// ラベル
	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_CharaEasyDispNameLabel;
	[SerializeField]
	private UILabel m_DispPersonNumLabel;
	[SerializeField]
	private UILabel m_DispDistanceLabel;
	[SerializeField]
	private UILabel m_DispNameLabel;
	[SerializeField]
	private UILabel m_ClearCacheLabel;

	[SerializeField]
	private UILabel		m_DrawEffectLabel;
	[SerializeField]
	private UILabel		m_DrawDmgEffLabel;
	[SerializeField]
	private UILabel		m_DrawDamageLabel;
	[SerializeField]
	private UILabel		m_PvAttackDrawDamageLabel;
	[SerializeField]
	private UILabel		m_PetDispLabel;
	[SerializeField]
	private UILabel		m_SummonDispLabel;
	[SerializeField]
	private UILabel		m_ScreenSizeLabel;
	[SerializeField]
	private UILabel		m_ShadowNumLabel;

	[SerializeField]
	private UILabel		m_DrawLODButtonLabel;
	[SerializeField]
	private UILabel		m_LODDetailButtonLabel;
	[SerializeField]
	private UILabel		m_DrawPersonNumButtonLabel;
	[SerializeField]
	private UILabel		m_DrawDistanceButtonLabel;
	[SerializeField]
	private UILabel		m_DrawNameButtonLabel;
	[SerializeField]
	private UILabel m_ClearCacheButtonLabel;

	[SerializeField]
	private UILabel		m_DrawEffectButtonLabel;
	[SerializeField]
	private UILabel		m_DrawDmgEffButtonLabel;
	[SerializeField]
	private UILabel		m_DrawDamageButtonLabel;
	[SerializeField]
	private UILabel		m_PvAttackDrawDamageButtonLabel;
	[SerializeField]
	private UILabel		m_PetDispButtonLabel;
	[SerializeField]
	private UILabel		m_SummonDispButtonLabel;
	[SerializeField]
	private UILabel		m_ScreenSizeButtonLabel;
	[SerializeField]
	private UILabel		m_ShadowNumBunntoLabel;

	/// <summary>
	/// Keys this class owns in PlayerPrefs. The other option keys come from GameConstants or, for
	/// the life bar flags, from the string table.
	/// </summary>
	static readonly public string GRA_PVATK_DAMAGE_DISP_PREFS_KEY	= "GraPvDamageDispPrefs";
	static readonly public string GRA_PET_DISP_PREFS_KEY			= "GraPetDispPrefs";
	static readonly public string GRA_SUMMON_DISP_PREFS_KEY			= "GraSummonDispPrefs";
	static readonly public string GRA_SCREEN_SIZE_PREFS_KEY			= "GraScreenSizePrefs";
	/// <summary>
	/// PlayerPrefs key for the draw distance, read by LoadSetting and written by SaveSetting.
	/// </summary>
	static readonly public string DISTANCE							= "CharaLODCheckDistaceNum";

	//--------------------------------------------------------------

	protected override void Awake()
	{
		base.Awake();

		// Each button gets a UiComponentControl whose panelControll points back at this panel;
		// OnClickTask later tells the buttons apart by GameObject name.
		m_DrawLODButton.AddComponent<UiComponentControl>().panelControll	= this;
		m_LODDetailButton.AddComponent<UiComponentControl>().panelControll	= this;
		m_DrawPersonNumButton.AddComponent<UiComponentControl>().panelControll	= this;
		m_DrawDistanceButton.AddComponent<UiComponentControl>().panelControll	= this;
		m_DrawNameButton.AddComponent<UiComponentControl>().panelControll		= this;
		m_ClearCacheButton.AddComponent<UiComponentControl>().panelControll		= this;

		m_DrawEffectButton.AddComponent<UiComponentControl>().panelControll	= this;
		m_DrawDmgEffButton.AddComponent<UiComponentControl>().panelControll	= this;
		m_DrawDamageButton.AddComponent<UiComponentControl>().panelControll	= this;
		m_ScreenSizeButton.AddComponent<UiComponentControl>().panelControll	= this;
		m_ShadowNumButton.AddComponent<UiComponentControl>().panelControll	= this;
		// These three buttons have no field of their own and are reached as the parent object of
		// their label.
		m_PvAttackDrawDamageButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll	= this;
		m_PetDispButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll	= this;
		m_SummonDispButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll	= this;
		// When screen size setting is not enabled, the button and its title are destroyed and all
		// three references are set to null. SetText, ClickScreenSizeButton, ChangeDispObj and
		// GetFocusObjList check for null to skip them.
		if (!ScreenResolution.IsEnableScreenSizeSetting()) {
			Destroy	(m_ScreenSizeButton);
			Destroy	(m_ScreenSizeLabel.gameObject);
			m_ScreenSizeButton = null;
			m_ScreenSizeLabel = null;
			m_ScreenSizeButtonLabel = null;
		}
	}

	/// <summary>
	/// Fills the fixed title labels from the manager's text dictionary and the string table, so
	/// m_Mane must already be set. The screen size title is skipped when Awake removed it.
	/// </summary>
	private void SetText(){
		m_TitleLabel.text				= m_Mane.m_TextDict[8];

		m_CharaEasyDispNameLabel.text	= m_Mane.m_TextDict[49];
		m_DispPersonNumLabel.text		= m_Mane.m_TextDict[13];
		m_DispDistanceLabel.text		= m_Mane.m_TextDict[14];
		m_DrawEffectLabel.text			= StringTable.GetStringTable(StringTable.TableData.TITLE_DRAW_EFFECT_LABEL);
		m_DrawDmgEffLabel.text			= StringTable.GetStringTable(StringTable.TableData.TITLE_DRAW_DMG_EFF_LABEL);
		m_DrawDamageLabel.text			= StringTable.GetStringTable(StringTable.TableData.TITLE_DRAW_DAMAGE_LABEL);
		m_PvAttackDrawDamageLabel.text	= StringTable.GetStringTable(StringTable.TableData.TITLE_DRAW_ATTACK_DAMAGE_LABEL);
		m_PetDispLabel.text				= StringTable.GetStringTable(StringTable.TableData.TITLE_PET_DISP_LABEL);
		m_SummonDispLabel.text			= StringTable.GetStringTable(StringTable.TableData.TITLE_SUMMON_DISP_LABEL);
		if (m_ScreenSizeLabel != null) {
			m_ScreenSizeLabel.text		= StringTable.GetStringTable(StringTable.TableData.TITLE_SCREEN_SIZE_LABEL);
		}
		m_ShadowNumLabel.text			= StringTable.GetStringTable(StringTable.TableData.TITLE_SHADOW_NUM_LABEL);
		m_DispNameLabel.text			= StringTable.GetStringTable(StringTable.TableData.TITLE_HP_IND_DISP_LABEL);
		m_ClearCacheLabel.text			= m_Mane.m_TextDict[57];
		m_DrawNameButtonLabel.text		= StringTable.GetStringTable(StringTable.TableData.TITLE_HP_IND_DISP_BUT_LABEL);
	}

	/// <summary>
	/// Unity runs this after Awake. The titles are set first, then the detail button's visibility
	/// is set from whatever m_Setting holds at that point.
	/// </summary>
	void Start()
	{
		this.SetText();

		// 設定読み込み後、処理する
		SetupShowState();
	}

	//--------------------------------------------------------------
	public void SetupShowState() {
		// Callable from outside after m_Setting changes; it only refreshes the detail button's
		// visibility.
		SetupShowLODDetailButton();
	}
	//--------------------------------------------------------------
	/**
		詳細設定ボタンの表示・非表示を切り替える
	**/
	private void SetupShowLODDetailButton() {
		// The detail button is shown only for CUSTOM quality; every other level, NONE included,
		// hides it.
		if (m_Setting.gQuality == GraphicsQuality.CUSTOM) {
			m_LODDetailButton.SetActive(true);
		} else {
			m_LODDetailButton.SetActive(false);
		}
	}
	//--------------------------------------------------------------

	public void SetManager(OptionWindowManager in_Mane)
	{
		m_Mane = in_Mane;
	}

	public override void OnChildClick(GameObject component)
	{

		// ClickClearCacheButton raises this flag while its dialog is open, so every click on this
		// page is ignored until the dialog closes.
		if(m_Mane.IsUpdateTask){
			return;
		}

		OnClickTask(component);
	}

	private void OnClickTask(GameObject component)
	{
		// Dispatch matches the clicked GameObject's name exactly, so a button renamed in the scene
		// no longer reaches its handler; names not listed do nothing.
		switch (component.name) {
		case "DrawLODButton":
			ClickDrawLODButton();
			break;
		case "LODDetailButton":
			ClickLODDetailButton();
			break;
		case "DrawPersonNumButton":
			ClickDrawPersonNumButton();
			break;
		case "DrawDistanceButton":
			ClickDrawDistanceButton();
			break;
		case "DrawNameButton":
			ClickDrawNameButton();
			break;
		case "ClearCacheButton":
			ClickClearCacheButton ();
			break;
		case "DrawEffectButton":
			ClickDrawEffectButton ();
			break;
		case "DrawDmgEffButton":
			ClickDrawDamageEffectButton();
			break;
		case "DrawDamageButton":
			ClickDrawDamageButton ();
			break;
		case "PvAttackDrawDamageButton":
			ClickAttackDamageDraw();
			break;
		case "PetDispButton":
			ClickPetDispButton ();
			break;
		case "SummonDispButton":
			ClickSummonDispButton ();
			break;
		case "ScreenSizeButton":
			ClickScreenSizeButton ();
			break;
		case "ShadowNumButton":
			ClickShadowNumButton ();
			break;
		}
	}

	//--------------------------------------------------------------

	private void ClickDrawLODButton() {

		// cycle
		var e_count = System.Enum.GetValues(typeof(GraphicsQuality)).Length;
		// GraphicsQuality has six members, so values run from 0 to 5. From CUSTOM (5) the sum 6
		// wraps to 0, which is NONE and gets replaced, giving the cycle HIGHEST, HIGH, MIDDLE,
		// LOW, CUSTOM, HIGHEST. Adding a member moves the wrap point.
		m_Setting.gQuality = (GraphicsQuality)(((int)m_Setting.gQuality + 1) % e_count);
		if (m_Setting.gQuality == GraphicsQuality.NONE) {
			m_Setting.gQuality	= GraphicsQuality.HIGHEST;
		}

		// button state update
		switch (m_Setting.gQuality) {

		// Text keys 50 to 54 follow the enum order from HIGHEST to CUSTOM; ChangeDispObj uses the
		// same mapping.
		case GraphicsQuality.HIGHEST:
			m_DrawLODButtonLabel.text = m_Mane.m_TextDict[50];
			break;

		case GraphicsQuality.HIGH:
			m_DrawLODButtonLabel.text = m_Mane.m_TextDict[51];
			break;

		case GraphicsQuality.MIDDLE:
			m_DrawLODButtonLabel.text = m_Mane.m_TextDict[52];
			break;

		case GraphicsQuality.LOW:
			m_DrawLODButtonLabel.text = m_Mane.m_TextDict[53];
			break;

		case GraphicsQuality.CUSTOM:
			m_DrawLODButtonLabel.text = m_Mane.m_TextDict[54];
			break;
		}

		// 詳細設定ボタンの表示状態を変更する
		SetupShowLODDetailButton();
	}

	private void ClickLODDetailButton() {

		// 後で戻ってこれなくなるかもしれないので先に非表示にするやつら
		m_Mane.m_SelectCom.gameObject.SetActive(false);
		m_Mane.m_GraphicCom.gameObject.SetActive (false);

		// The detail window receives the current custom elements. Its callback shows the menus
		// again and stores the result only in m_Setting, so SceneManager gets it when SaveSetting
		// runs.
		OptionGraphicsQualityDetailSettingWindow.Create(delegate(GraphicsQualityDetailAccess.DetailElements elements) {

			m_Mane.m_SelectCom.gameObject.SetActive(true);
			m_Mane.m_GraphicCom.gameObject.SetActive (true);

			m_Setting.gqCustomElements = elements;

		}, m_Setting.gqCustomElements);
	}

	private void ClickDrawPersonNumButton()
	{
		// cycle
		m_Setting.personNum = (PersonNum)(((int)m_Setting.personNum + 1) % 4);
		// Values 1 to 3 cycle; HIGH (3) plus 1 gives 4, which wraps to 0 and is mapped back to
		// LOW.
		if ((int)m_Setting.personNum == 0)
		{
			m_Setting.personNum = PersonNum.LOW;
		}

		// button state update
		PersonNum type = m_Setting.personNum;
		// Text keys run in reverse: LOW uses 18, MIDDLE 17 and HIGH 16. The distance, shadow and
		// screen size buttons use the same three keys in the same way.
		if (type == PersonNum.LOW)
		{
			m_DrawPersonNumButtonLabel.text = m_Mane.m_TextDict[18];
		}
		else if (type == PersonNum.MIDDLE)
		{
			m_DrawPersonNumButtonLabel.text = m_Mane.m_TextDict[17];
		}
		else if (type == PersonNum.HIGH)
		{
			m_DrawPersonNumButtonLabel.text = m_Mane.m_TextDict[16];
		}
	}

	private void ClickDrawDistanceButton()
	{
		// cycle
		m_Setting.distance = (DistanceNum)(((int)m_Setting.distance + 1) % 4);
		// Same scheme as the person count: LONG (3) plus 1 wraps to 0, which is NONE, and is
		// replaced with SHORT.
		if ((int)m_Setting.distance == 0)
		{
			m_Setting.distance = DistanceNum.SHORT;
		}

		// button state update
		DistanceNum type = m_Setting.distance;
		if (type == DistanceNum.SHORT)
		{
			m_DrawDistanceButtonLabel.text = m_Mane.m_TextDict[18];
		}
		else if (type == DistanceNum.MIDDLE)
		{
			m_DrawDistanceButtonLabel.text = m_Mane.m_TextDict[17];
		}
		else if (type == DistanceNum.LONG)
		{
			m_DrawDistanceButtonLabel.text = m_Mane.m_TextDict[16];
		}
	}



	private void ClickDrawNameButton()
	{
        // menu button off
        m_Mane.m_SelectCom.gameObject.SetActive(false);
		m_Mane.m_GraphicCom.gameObject.SetActive (false);

		// The window receives a copy of the whole struct, since GraphicSetting is a value type.
		// The callback copies back only the two life bar flags and the name mode, then saves
		// through the manager at once instead of waiting for SaveSetting.
		OptionNameDispSettingWindow.Create(delegate(GraphicSetting setting) {

			m_Mane.m_SelectCom.gameObject.SetActive(true);
			m_Mane.m_GraphicCom.gameObject.SetActive (true);

			m_Setting.myLifeBarAndNameEnable = setting.myLifeBarAndNameEnable;
			m_Setting.showLifeBarIconEnable  = setting.showLifeBarIconEnable;
			m_Setting.name = setting.name;

			// 常に保存
			m_Mane.SaveSetting_IconWindow();

		}, m_Setting);

	}




	private void ClickShadowNumButton() {

		// cycle
		m_Setting.shadowNum = (ShadowNum)(((int)m_Setting.shadowNum + 1) % 3);

		// No zero check is needed because ShadowNum starts at 0, so modulo 3 cycles LOW, MIDDLE,
		// HIGH directly; for example, HIGH (2) plus 1 gives 3, which wraps to LOW.
		ChangeShadowNumButtonLabel();
	}

	//--------------------------------------------------------------
	private void ChangeShadowNumButtonLabel() {

		// button state update
		ShadowNum type = m_Setting.shadowNum;
		// Shared with ChangeDispObj, so a click and a full refresh show the same text for each
		// shadow level.
		if (type == ShadowNum.LOW)
		{
			m_ShadowNumBunntoLabel.text = m_Mane.m_TextDict[18];
		}
		else if ( type == ShadowNum.MIDDLE)
		{
			m_ShadowNumBunntoLabel.text = m_Mane.m_TextDict[17];
		}
		else if ( type == ShadowNum.HIGH)
		{
			m_ShadowNumBunntoLabel.text = m_Mane.m_TextDict[16];
		}
	}


	private void ClickDrawEffectButton()
	{
		// cycle
		m_Setting.effect = (EffectDraw)(((int)m_Setting.effect + 1) % 4);
		// NON (0) is skipped, so the cycle is ALL, ME, PARTY and back: PARTY (3) plus 1 gives 4,
		// modulo 4 gives 0, which is replaced with ALL.
		if (m_Setting.effect == EffectDraw.NON)
		{
			m_Setting.effect = EffectDraw.ALL;
		}

		// button state update
		EffectDraw type = m_Setting.effect;
		if (type == EffectDraw.ALL)
			m_DrawEffectButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GE_PARAM_ALL);
		else if (type == EffectDraw.ME)
			m_DrawEffectButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GE_PARAM_ME);
		else if (type == EffectDraw.PARTY)
			m_DrawEffectButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GE_PARAM_PARTY);
	}

	public void ClickDrawDamageEffectButton()
	{
		// ON_OFF_false holds true, so the comparison below equals the flag itself, and the label
		// shows the draw text while damage effects are on.
		bool	ON_OFF_false = true;

		m_Setting.dmgEffFlag = !m_Setting.dmgEffFlag;

		m_DrawDmgEffButtonLabel.text = CheckDispUnDispLabel(m_Setting.dmgEffFlag == ON_OFF_false);
	}



	private void ClickDrawDamageButton()
	{
		// cycle
		m_Setting.damage = (DamageDraw)(((int)m_Setting.damage + 1) % 4);
		// As with effects, NON is skipped, which gives the cycle ALL, ME, PARTY; the default ME is
		// one click away from ALL.
		if(m_Setting.damage == DamageDraw.NON)
		{
			m_Setting.damage = DamageDraw.ALL;
		}


		// button state update
		DamageDraw type = m_Setting.damage;
		if (type == DamageDraw.ALL)
			m_DrawDamageButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GE_PARAM_ALL);
		else if (type == DamageDraw.ME)
			m_DrawDamageButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GE_PARAM_ME);
		else if (type == DamageDraw.PARTY)
			m_DrawDamageButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GE_PARAM_PARTY);
	}

	private void ClickAttackDamageDraw()
	{
		// cycle
		m_Setting.PvAtkDamageDisp = (PvAttackDamageDisp)(((int)m_Setting.PvAtkDamageDisp +1) % 2);

		// Modulo 2 flips between OFF (0) and ON (1); the label shows the draw or hide text.
		m_PvAttackDrawDamageButtonLabel.text = CheckDispUnDispLabel(m_Setting.PvAtkDamageDisp == PvAttackDamageDisp.ON);
	}

	private void ClickPetDispButton()
	{
		// cycle
		m_Setting.petDisp = (PetDisp)(((int)m_Setting.petDisp + 1) % 2);

		// button state update
		PetDisp		type = m_Setting.petDisp;
		// ALL shows the GE_PARAM_GOOD_PET string and PARTY the self-and-party string; the summon
		// button reuses both for its own ALL and PARTY.
		if (type == PetDisp.ALL)
			m_PetDispButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GE_PARAM_GOOD_PET);
		else if (type == PetDisp.PARTY)
			m_PetDispButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GE_PARAM_ME_PARTY);
	}

	/// <summary>
	/// Unlike effects and damage, all four values are used here, NON included: ALL, PARTY, ME, NON,
	/// and then NON (3) plus 1 wraps back to ALL.
	/// </summary>
	private void ClickSummonDispButton()
	{
		// cycle
		m_Setting.summonDisp = (SummonDisp)(((int)m_Setting.summonDisp + 1) % 4);

		// button state update
		UpdateSummonButtonText(m_Setting.summonDisp);
	}

	//--------------------------------------------------------------
	private void UpdateSummonButtonText(SummonDisp type) {
		// button state update
		switch (type) {
			// Used by both the click and ChangeDispObj; a value outside the four cases leaves the
			// label unchanged.
			case SummonDisp.ALL:
				m_SummonDispButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GE_PARAM_GOOD_PET);
				break;
			case SummonDisp.PARTY:
				m_SummonDispButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GE_PARAM_ME_PARTY);
				break;
			case SummonDisp.ME:
				m_SummonDispButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GE_PARAM_ME);
				break;
			case SummonDisp.NON:
				m_SummonDispButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GE_PARAM_UN_DRAW);
				break;
		}
	}

	/// <summary>
	/// Wraps modulo 3 on the enum's integer value. The label is updated only when Awake kept the
	/// button, and the three types map to the same reversed text keys 18, 17 and 16 used by the
	/// other level buttons.
	/// </summary>
	private void ClickScreenSizeButton()
	{
		// cycle
		m_Setting.screenSizeType = (ScreenResolution.ScreenSizeType)(((int)m_Setting.screenSizeType + 1) % 3);

		// button state update
		if (m_ScreenSizeButtonLabel != null) {
			ScreenResolution.ScreenSizeType	type = m_Setting.screenSizeType;
			if (type == ScreenResolution.ScreenSizeType.FULL_SCREEN_GIVEN_PRIORITY) {
				m_ScreenSizeButtonLabel.text = m_Mane.m_TextDict[18];
			} else if (type == ScreenResolution.ScreenSizeType.SQUARE_NORMAL) {
				m_ScreenSizeButtonLabel.text = m_Mane.m_TextDict[17];
			} else if (type == ScreenResolution.ScreenSizeType.SQUARE_SMOOTHLY) {
				m_ScreenSizeButtonLabel.text = m_Mane.m_TextDict[16];
			}
		}
	}

	//--------------------------------------------------------------
	private void ClickClearCacheButton() {
		// Raising IsUpdateTask first makes OnChildClick ignore every further click until the
		// dialog answers; the callback lowers it again for either answer.
		m_Mane.IsUpdateTask = true;

		CommonUtilBase.StartCoroutine(CommonApiBase.YesNoDialogTask(
			(bool _yes) => {
				m_Mane.IsUpdateTask = false;
				if (_yes) {
					// Only the Yes answer starts the cache delete and app quit, and that coroutine
					// runs on this component rather than through CommonUtilBase like the dialog
					// does.
					StartCoroutine(CommonUtil.AppQuitAfterCacheDelete());
				}
			},
			string.Empty,
			m_Mane.m_TextDict[58],
			StringTable.GetStringTable(StringTable.TableData.GE_BUTTON_OK),
			StringTable.GetStringTable(StringTable.TableData.GE_BUTTON_CANCEL),
			true,
			null,
			null,
			null,
			true,
			true));
	}




	/// <summary>
	/// Only the person count, distance and name buttons lose their colliders; ButtonOn restores the
	/// same three.
	/// </summary>
	public void ButtonOff()
	{
		m_DrawPersonNumButton.GetComponent<BoxCollider>().enabled = false;
		m_DrawDistanceButton.GetComponent<BoxCollider>().enabled = false;
		m_DrawNameButton.GetComponent<BoxCollider>().enabled     = false;
	}

	public void ButtonOn()
	{
		m_DrawPersonNumButton.GetComponent<BoxCollider>().enabled = true;
		m_DrawDistanceButton.GetComponent<BoxCollider>().enabled = true;
		m_DrawNameButton.GetComponent<BoxCollider>().enabled     = true;
	}




	/// <summary>
	/// Resets every field of m_Setting to its default in memory and repaints the labels. Quality is
	/// the exception: an unset stored level becomes HIGH and is written to PlayerPrefs right away.
	/// </summary>
	public void DefaultSetting()
	{
		m_Setting.personNum = PersonNum.MIDDLE;

		m_Setting.distance	= DistanceNum.SHORT;
		m_Setting.name		= NameNum.ALL;
		m_Setting.shadowNum = ShadowNum.LOW;
		m_Setting.effect	= EffectDraw.ALL;
		m_Setting.dmgEffFlag= true;
		m_Setting.damage	= DamageDraw.ME;
		m_Setting.PvAtkDamageDisp = PvAttackDamageDisp.ON;
		m_Setting.petDisp	= PetDisp.PARTY;
		m_Setting.summonDisp= SummonDisp.ALL;
		m_Setting.myLifeBarAndNameEnable	= true;
		m_Setting.showLifeBarIconEnable		= true;

		// 品質はゲーム初回起動時のシステム判別した値に
		m_Setting.gQuality = (GraphicsQuality)PlayerPrefs.GetInt(GameConstants.GRA_LEVEL_PREFS_KEY);
		if (m_Setting.gQuality == GraphicsQuality.NONE) {
			m_Setting.gQuality = GraphicsQuality.HIGH;
			PlayerPrefs.SetInt(GameConstants.GRA_LEVEL_PREFS_KEY, (int)m_Setting.gQuality);
		}
		// Custom quality elements come from the scene manager's default set, not from the saved
		// custom set that LoadSetting uses.
		m_Setting.gqCustomElements = SceneManager.inst.GQAccess_Default;

		// 画面解像度のデフォルト値取得
		m_Setting.screenSizeType = ScreenResolution.GetDefaultScreenSizeType();

		SetupShowLODDetailButton();

		// ロケール変更時だけ書き換えるのがボタンから入った場合以外でもボタンテキストを更新する挙動が違和感があるため個別対応
		m_ClearCacheButtonLabel.text = m_Mane.m_TextDict[59];

		// 変更を反映させる(SaveSettingはしない)
		this.ChangeDispObj();
	}

	//--------------------------------------------------------------

	public void ChangeDispObj()
	{
		// Repaints every button label from m_Setting without changing it. The detail button's
		// visibility is not touched here, so DefaultSetting calls SetupShowLODDetailButton itself.
		GraphicsQuality qua = m_Setting.gQuality;

		m_LODDetailButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TITLE_LOD_DETAIL_BUT_LABEL);

		// Chara
		PersonNum per = m_Setting.personNum;
		if (per == PersonNum.LOW)
			m_DrawPersonNumButtonLabel.text = m_Mane.m_TextDict[18];
		else if (per == PersonNum.MIDDLE)
			m_DrawPersonNumButtonLabel.text = m_Mane.m_TextDict[17];
		else if (per == PersonNum.HIGH)
			m_DrawPersonNumButtonLabel.text = m_Mane.m_TextDict[16];

		DistanceNum dis = m_Setting.distance;
		if (dis == DistanceNum.SHORT)
			m_DrawDistanceButtonLabel.text = m_Mane.m_TextDict[18];
		else if (dis == DistanceNum.MIDDLE)
			m_DrawDistanceButtonLabel.text = m_Mane.m_TextDict[17];
		else if (dis == DistanceNum.LONG)
			m_DrawDistanceButtonLabel.text = m_Mane.m_TextDict[16];

		// Same text keys 50 to 54 as ClickDrawLODButton; a NONE value leaves the label as it was.
		switch(qua) {
			case GraphicsQuality.HIGHEST:
				m_DrawLODButtonLabel.text = m_Mane.m_TextDict[50];
				break;
			case GraphicsQuality.HIGH:
				m_DrawLODButtonLabel.text = m_Mane.m_TextDict[51];
				break;
			case GraphicsQuality.MIDDLE:
				m_DrawLODButtonLabel.text = m_Mane.m_TextDict[52];
				break;
			case GraphicsQuality.LOW:
				m_DrawLODButtonLabel.text = m_Mane.m_TextDict[53];
				break;
			case GraphicsQuality.CUSTOM:
				m_DrawLODButtonLabel.text = m_Mane.m_TextDict[54];
				break;
		}

		ChangeShadowNumButtonLabel();

		EffectDraw eff = m_Setting.effect;
		if (eff == EffectDraw.ALL)
			m_DrawEffectButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GE_PARAM_ALL);
		else if (eff == EffectDraw.ME)
			m_DrawEffectButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GE_PARAM_ME);
		else if (eff == EffectDraw.PARTY)
			m_DrawEffectButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GE_PARAM_PARTY);

		// Here the flag is passed directly, which gives the same text as
		// ClickDrawDamageEffectButton.
		m_DrawDmgEffButtonLabel.text =  CheckDispUnDispLabel( m_Setting.dmgEffFlag );

		DamageDraw dam = m_Setting.damage;
		if (dam == DamageDraw.ALL)
			m_DrawDamageButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GE_PARAM_ALL);
		else if (dam == DamageDraw.ME)
			m_DrawDamageButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GE_PARAM_ME);
		else if (dam == DamageDraw.PARTY)
			m_DrawDamageButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GE_PARAM_PARTY);

		m_PvAttackDrawDamageButtonLabel.text = CheckDispUnDispLabel( m_Setting.PvAtkDamageDisp == PvAttackDamageDisp.ON );

		PetDisp pet = m_Setting.petDisp;
		if (pet == PetDisp.ALL)
			m_PetDispButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GE_PARAM_GOOD_PET);
		else if (pet == PetDisp.PARTY)
			m_PetDispButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GE_PARAM_ME_PARTY);
		
		UpdateSummonButtonText(m_Setting.summonDisp);

		// Skipped when Awake removed the screen size button.
		if (m_ScreenSizeButtonLabel != null)
		{
			ScreenResolution.ScreenSizeType	type = m_Setting.screenSizeType;
			if (type == ScreenResolution.ScreenSizeType.FULL_SCREEN_GIVEN_PRIORITY) {
				m_ScreenSizeButtonLabel.text = m_Mane.m_TextDict[18];
			} else if (type == ScreenResolution.ScreenSizeType.SQUARE_NORMAL) {
				m_ScreenSizeButtonLabel.text = m_Mane.m_TextDict[17];
			} else if (type == ScreenResolution.ScreenSizeType.SQUARE_SMOOTHLY) {
				m_ScreenSizeButtonLabel.text = m_Mane.m_TextDict[16];
			}
		}
	}

	//--------------------------------------------------------------

	public void LoadSetting()
	{
		// A key never saved loads as the game reads it (OPCManager, NPCManager, FieldPlayerManager).
		m_Setting.personNum = (PersonNum)PlayerPrefs.GetInt("PersonNum", (int)PersonNum.MIDDLE);
		m_Setting.distance = (DistanceNum)PlayerPrefs.GetInt(DISTANCE, (int)DistanceNum.SHORT);
		m_Setting.name = (NameNum)PlayerPrefs.GetInt("ViewNameNum", (int)NameNum.ALL);
		// ShadowNum has no explicit default, so a missing key reads as 0, which is LOW.
		m_Setting.shadowNum = (ShadowNum)PlayerPrefs.GetInt("ShadowNum");

		// 品質
		m_Setting.gQuality = (GraphicsQuality)PlayerPrefs.GetInt(GameConstants.GRA_LEVEL_PREFS_KEY);
		// A missing level reads as 0 and is set to HIGHEST here and written back at once;
		// DefaultSetting uses HIGH for the same case.
		if ((int)m_Setting.gQuality == 0) {
			m_Setting.gQuality = GraphicsQuality.HIGHEST;
			PlayerPrefs.SetInt(GameConstants.GRA_LEVEL_PREFS_KEY, (int)m_Setting.gQuality);
		}

		// The user's saved custom elements; SaveSetting writes them back to the same property.
		m_Setting.gqCustomElements = SceneManager.inst.GQAccess_Custom;

		m_Setting.effect = (EffectDraw)PlayerPrefs.GetInt(GameConstants.GRA_EFFECT_DRAW_PREFS_KEY);
		// 0 is both the missing-key result and the NON value, so either one becomes ALL and is
		// stored right away.
		if((int)m_Setting.effect == 0)
		{
			m_Setting.effect = EffectDraw.ALL;
			PlayerPrefs.SetInt(GameConstants.GRA_EFFECT_DRAW_PREFS_KEY, (int)m_Setting.effect);
		}

		// Read with a default of 1, so a device that never saved this flag starts with damage
		// effects shown.
		m_Setting.dmgEffFlag	= (PlayerPrefs.GetInt(GameConstants.IS_DRAW_DAMAGEEFFECT_PREFS_KEY, 1) )== 1 ?  true	: false ;

		m_Setting.damage = (DamageDraw)PlayerPrefs.GetInt(GameConstants.GRA_DAMAGE_DRAW_PREFS_KEY);
		// Same rule as effects: a missing key or a stored NON becomes ALL and is written back,
		// while DefaultSetting uses ME.
		if((int)m_Setting.damage == 0) {
			m_Setting.damage = DamageDraw.ALL;
			PlayerPrefs.SetInt(GameConstants.GRA_DAMAGE_DRAW_PREFS_KEY, (int)m_Setting.damage);
		}

		int	win_val;
		// -1 marks a missing key because 0 is the valid OFF value. With nothing stored the mode is
		// OFF, while DefaultSetting sets ON.
		win_val = PlayerPrefs.GetInt( GRA_PVATK_DAMAGE_DISP_PREFS_KEY, -1 );
		if( win_val >= 0 ) {
			m_Setting.PvAtkDamageDisp = (PvAttackDamageDisp)win_val;
		} else {
			m_Setting.PvAtkDamageDisp = PvAttackDamageDisp.OFF;
		}

		int pet_win_val;
		// Same -1 marker; a missing key gives PARTY.
		pet_win_val = PlayerPrefs.GetInt( GRA_PET_DISP_PREFS_KEY, -1 );
		if( pet_win_val >= 0 ) {
			m_Setting.petDisp = (PetDisp)pet_win_val;
		} else {
			m_Setting.petDisp = PetDisp.PARTY;
		}

		m_Setting.summonDisp = (SummonDisp)PlayerPrefs.GetInt( GRA_SUMMON_DISP_PREFS_KEY, (int)SummonDisp.DEFAULT );

		// Same marker again; with nothing stored, the type comes from
		// ScreenResolution.GetDefaultScreenSizeType, as in DefaultSetting.
		int winValue = PlayerPrefs.GetInt( GRA_SCREEN_SIZE_PREFS_KEY, -1 );
		if (winValue >=0) {
			m_Setting.screenSizeType = (ScreenResolution.ScreenSizeType)winValue;
		} else {
			m_Setting.screenSizeType = ScreenResolution.GetDefaultScreenSizeType();
		}
		
		// The life bar flags are read through CommonApi, while SaveSetting writes them under keys
		// taken from the string table.
		m_Setting.myLifeBarAndNameEnable = CommonApi.LoadMyLifeBarEnable();
		// 他人のライフバーにアイコンを表示する設定
		m_Setting.showLifeBarIconEnable  = CommonApi.LoadLifeBarIconEnable();
	}

	//--------------------------------------------------------------

	public void SaveSetting()
	{
		// Writes every field, so all changes the buttons made since the last load or reset become
		// permanent here.
		PlayerPrefs.SetInt("PersonNum", (int)m_Setting.personNum);
		PlayerPrefs.SetInt(DISTANCE, (int)m_Setting.distance);
		PlayerPrefs.SetInt("ViewNameNum", (int)m_Setting.name);
		PlayerPrefs.SetInt("ShadowNum", (int)m_Setting.shadowNum);
		PlayerPrefs.SetInt(GameConstants.GRA_EFFECT_DRAW_PREFS_KEY, (int)m_Setting.effect);
		PlayerPrefs.SetInt( GameConstants.IS_DRAW_DAMAGEEFFECT_PREFS_KEY, m_Setting.dmgEffFlag ? 1 : 0 );
		PlayerPrefs.SetInt(GameConstants.GRA_DAMAGE_DRAW_PREFS_KEY, (int)m_Setting.damage);
		PlayerPrefs.SetInt(GRA_PVATK_DAMAGE_DISP_PREFS_KEY, (int)m_Setting.PvAtkDamageDisp);
		PlayerPrefs.SetInt(GRA_SUMMON_DISP_PREFS_KEY, (int)m_Setting.summonDisp);
		PlayerPrefs.SetInt(GameConstants.GRA_LEVEL_PREFS_KEY, (int)m_Setting.gQuality);
		PlayerPrefs.SetInt(GRA_PET_DISP_PREFS_KEY, (int)m_Setting.petDisp);
		PlayerPrefs.SetInt(GRA_SCREEN_SIZE_PREFS_KEY, (int)m_Setting.screenSizeType);
		// These two keys are string-table entries rather than constants.
		PlayerPrefs.SetInt(StringTable.GetStringTable( StringTable.TableData.GE_PLAYERPREFS_KEY_39 ), m_Setting.myLifeBarAndNameEnable ? 1 : 0);
		PlayerPrefs.SetInt(StringTable.GetStringTable( StringTable.TableData.GE_PLAYERPREFS_KEY_40 ), m_Setting.showLifeBarIconEnable  ? 1 : 0);

		// The FieldShadowLimit constant holds one entry per shadow level, and shadowNum 0 to 2
		// picks the entry. int.Parse throws if that text is not a number, and if the constant is
		// missing the limit keeps its current value.
		ConstElement shadow = GlobalResources.GLOBAL_RESOURCES.constData.Find("FieldShadowLimit");
		if (shadow != null) {
			FieldPlayerManager.inst.SHADOW_NUM_LIMIT = int.Parse(shadow.value[(int)m_Setting.shadowNum]);
		}

		// Published to the scene manager, where LoadSetting reads it back.
		SceneManager.inst.GQAccess_Custom = m_Setting.gqCustomElements;
	}

	//--------------------------------------------------------------

	public	List<GameObject> GetFocusObjList()
	{
		// A new list is built on each call. The detail button is included even while hidden, and
		// the screen size button only when Awake kept it.
		List<GameObject> List = new List<GameObject>();

		List.Add(m_DrawLODButton);
		List.Add(m_LODDetailButton);
		if (m_ScreenSizeButton != null) {
			List.Add(m_ScreenSizeButton);
		}
		List.Add(m_DrawPersonNumButton);
		List.Add(m_DrawDistanceButton);
		List.Add(m_DrawNameButton);

		List.Add(m_ShadowNumButton);
		List.Add(m_DrawEffectButton);
		List.Add(m_DrawDmgEffButton);
		List.Add(m_DrawDamageButton);
		// These three are the label parents, the same objects that received a UiComponentControl
		// in Awake.
		List.Add(m_PvAttackDrawDamageButtonLabel.transform.parent.gameObject);
		List.Add(m_PetDispButtonLabel.transform.parent.gameObject);		//m_PetDispButton
		List.Add(m_SummonDispButtonLabel.transform.parent.gameObject);	//m_SummonDispButton
		List.Add(m_ClearCacheButton);
		
		return List;
	}



	/// <summary>
	/// Returns the localized ON string for true and the OFF string for false.
	/// </summary>
	public static string CheckOnOffLabel( bool isOn ){

		string	label;

		if( isOn ){
			label = StringTable.GetStringTable(StringTable.TableData.GE_PARAM_ON);
		}else{
			label = StringTable.GetStringTable(StringTable.TableData.GE_PARAM_OFF);
		}

		return label;
	}

	/// <summary>
	/// Returns the draw string for true and the hide string for false; the damage effect and
	/// PvAttack damage buttons use it.
	/// </summary>
	public static string CheckDispUnDispLabel( bool isDisp ){

		string	label;

		if( isDisp ){
			label = StringTable.GetStringTable(StringTable.TableData.GE_PARAM_DRAW);
		}else{
			label = StringTable.GetStringTable(StringTable.TableData.GE_PARAM_UN_DRAW);
		}

		return label;
	}
}
