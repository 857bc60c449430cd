/*
 * Manages the player's shortcut bar: six touch-button controllers, page switching across normal,
 * emotion and boarding modes, skill and item cooldowns, and saving each slot to PlayerPrefs under
 * keys built from the character number. Awake publishes the instance and works out the slot limit,
 * and Start reads cooldown constants and the saved page counts. Update waits until GameSystemBase
 * reports its init has finished, then creates the working arrays and starts the one-time initial
 * data load. After that it ticks the controllers each frame and handles pending item use, material
 * creation and equip-list refresh. Saving writes each slot both to the in-memory Shortcut and to
 * PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UGUI;

/// <summary>
/// ショートカット関連管理クラス.
/// </summary>
public partial class ShortCutManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so it is null before Awake has run; if a second instance wakes, it replaces
	/// the first.
	/// </summary>
	public static ShortCutManager m_inst;


	/// <summary>
	/// ショートカットに持つことのできる最大数.
	/// </summary>
	public static int SHORTCUT_MAX_COUNT { get; private set; }


	private SealedSkillManager m_sealed_skill_manager = new SealedSkillManager();

	/// <summary>
	/// アイテム使用のクールタイム.
	/// </summary>
	float				m_ItemUsedCoolTime = 2f;
	/// <summary>
	/// These are defaults. Start overwrites each one with value[0] of its const entry when that
	/// entry exists.
	/// </summary>
	float				m_PvItemUsedCoolTime = 10.0f;
	float				m_SiegeItemUsedCoolTime = 2f;

	private float m_ShortCutEquipCoolTime = 60f;

	/// <summary>
	/// タッチボタン単位の処理をまとめたクラス.
	/// </summary>
	public readonly UGUI.SkillTouchButtonController[] shortcutControllers = new UGUI.SkillTouchButtonController[] {
		new UGUI.SkillTouchButtonController(1),
		new UGUI.SkillTouchButtonController(2),
		new UGUI.SkillTouchButtonController(3),
		new UGUI.SkillTouchButtonController(4),
		new UGUI.SkillTouchButtonController(5),
		new UGUI.SkillTouchButtonController(6)
	};

	/// <summary>
	/// ショートカットページ移動ボタン.
	/// </summary>
	public readonly UGUI.ChangeTouchButtonController changeController = new UGUI.ChangeTouchButtonController();

	/// <summary>
	/// ショートカット更新イベント用構造体.
	/// </summary>
	private ShortCutManager.OnUpdateShortCutEvent _onUpdateShortCut = new ShortCutManager.OnUpdateShortCutEvent();

	/// <summary>
	/// イベントを取得する
	/// </summary>
	public ShortCutManager.OnUpdateShortCutEvent onUpdateShortCut{
		get{
			return this._onUpdateShortCut;
		}
	}

	/// <summary>
	/// 使用中アイテムのリスト
	/// </summary>
	private byte[] ItemUseArray;
	/// <summary>
	/// One-based button number, where 0 means nothing is reserved. Update runs
	/// CreateMaterialCheckTask on shortcutControllers[n - 1] and then clears it, so a reservation
	/// runs once.
	/// </summary>
	private byte m_CreateExecReservation = 0;
	/// <summary>
	/// While nonzero, Update casts it to TouchButtonManager.ButtonType and passes it to SetNow
	/// every frame.
	/// </summary>
	private byte m_CreatingButtonNo = 0;
	/// <summary>
	/// Created in SequentialAwake. An expired entry stays in the list until SkillCoolingCheck or
	/// SkillCoolingAdd meets it for the same skill.
	/// </summary>
	private List<SkillInstance> CoolingSkills;

	/// <summary>
	/// しょーとかっとのもーど.
	/// 0  通常時
	/// 1  エモーション
	/// </summary>
	private ShortcutMode		 m_mode		= ShortcutMode.Normal;
	public ShortcutMode Mode
	{
		get {
			return m_mode;
		}
		set {
			// Only a real change refreshes the buttons and the icon, so assigning the current mode
			// again costs nothing.
			if (m_mode != value) {
				m_mode = value;
				ShortCutButtonUpdate();
				// The second kind is Off only in Normal mode, so both Emotion and Boarding show
				// the On icon.
				GameSystem.inst.menuIconDatas.onIconImageSwitch.Invoke(MenuIconDatas.IconKind.EmotionShortCutOff, (value == ShortcutMode.Normal) ? MenuIconDatas.IconKind.EmotionShortCutOff : MenuIconDatas.IconKind.EmotionShortCutOn);
			}
		}
	}

	private EquipListResponsePacket m_EqListPacket;
	/// <summary>
	/// Countdown to the next equip-list refresh, reduced by Time.deltaTime in Update only while
	/// m_EqListUpdate is set.
	/// </summary>
	private float m_EqListUpdateInterval = 0.0f;
	private bool m_EqListUpdate = false;
	private InventoryListResponsePacket.Bag[] m_ItemList;
	// Invalidフィールド移動フラグ.
	private bool	isRecoveryInvalidField		= false;
	public bool	IsRecoveryInvalidField
	{
		get {
			return isRecoveryInvalidField;
		}
	}

	private int m_NormalShortcutPageMax = 0;
	/// <summary>
	/// 通常ショートカットのページ数.
	/// </summary>
	public int NormalShortCutPageMax {
		set {
			m_NormalShortcutPageMax = value;
			if (m_mode == ShortcutMode.Normal) {
				// Keeps the page index in range: with index 3 and a new max of 2, the bar jumps
				// back to page 0. This check only runs while in Normal mode.
				if (ShortCutIndex >= value) { ShortCutChange(0); }
			}
		}
	}

	private int m_EmoShortcutPageMax = 0;
	/// <summary>
	/// エモーションショートカットのページ数.
	/// </summary>
	public int EmoShortCutPageMax {
		set {
			m_EmoShortcutPageMax = value;
			if (m_mode == ShortcutMode.Emotion) {
				if (ShortCutIndex >= value) { ShortCutChange(0); }
			}
		}
	}

	/// <summary>
	/// ショートカットのページ数.
	/// </summary>
	public int ShortcutPageMax {
		get {
			switch (m_mode) {
			case ShortcutMode.Emotion:
				return m_EmoShortcutPageMax;
			case ShortcutMode.Boarding:
				// Boarding has one page per weapon skill in skillList, or 0 pages while the list
				// is null.
				return (skillList != null) ? skillList.Count : 0;
			default:
				return m_NormalShortcutPageMax;
			}
		}
		// In Boarding mode nothing is stored, but the current index is still checked against the
		// given value.
		set {
			switch (m_mode) {
			case ShortcutMode.Normal:
				m_NormalShortcutPageMax = value;
				break;
			case ShortcutMode.Emotion:
				m_EmoShortcutPageMax = value;
				break;
			}
			// For example, in Boarding mode with value 0 and index 0, this still calls
			// ShortCutChange(0).
			if (ShortCutIndex >= value) { ShortCutChange(0); }
		}
	}


	// 自分のキャラクターのしょーとかっと情報.
	private Shortcut	m_CharaShortcut;
	public Shortcut	myCharaShortcut	{
		get {
			return m_CharaShortcut;
		} set {
			m_CharaShortcut = value;
		}
	}
	// エモーションの自分のキャラクターのしょーとかっと情報.
	private EmotionShortcut		m_emoCharaShortcut;
	public EmotionShortcut		myEmotionCharaShortcut	{
		get {
			return m_emoCharaShortcut;
		} set {
			m_emoCharaShortcut = value;
		}
	}
	/// <summary>
	/// ログインするキャラクターの番号.
	/// </summary>
	private int		m_loginCharaNo		= 0;
	public int		loginCharaNo	{
		get {
			return m_loginCharaNo;
		} set {
			// Changing the character replaces both shortcut objects with new empty ones, which
			// drops whatever the previous character had loaded.
			m_loginCharaNo = value;
			m_CharaShortcut = new Shortcut();
			m_emoCharaShortcut = new EmotionShortcut ();
		}
	}

	private int shortCutIndex = 0;
	/// <summary>
	/// ショートカットのページ識別番号.
	/// 0始まり.
	/// 1ページ目なら0, 2ページ目なら1.
	/// </summary>
	public int ShortCutIndex {
		get {
			return shortCutIndex;
		} set {
			// There is no range check here. Every assignment fires onPageChanged, even when the
			// value is unchanged.
			shortCutIndex = value;
			// ショートカットページ変更をイベントに通知.
			changeController.onPageChanged.Invoke(value);
		}
	}


	private bool isPvpWatching = false;
	public bool IsPvpWatching {
		get {
			return isPvpWatching;
		} set {
			isPvpWatching = value;
			// The watching state is copied into NetManager.isDamageAnnul, so the two always change
			// together.
			NetManager.inst.isDamageAnnul = value;
		}
	}

	// デバッグ用フラグ
	private	bool			m_DebugSkillFlag	= false;
	public bool DebugSkillFlag {
		get {
			return m_DebugSkillFlag;
		} set {
			m_DebugSkillFlag = value;
		}
	}

	// デバッグ用.
	/// <summary>
	/// 自キャラが瀕死時にショートカットアイテムを使用できなくするフラグ.
	/// </summary>
	private bool m_ShortcutItemUnavailable = false;
	public bool ShortcutItemUnavailable {
		get {
			return m_ShortcutItemUnavailable;
		} set {
			m_ShortcutItemUnavailable = value;
		}
	}

	/// <summary>
	/// Supplies the Boarding page count in ShortcutPageMax.
	/// </summary>
	private List<WvWWeaponSkillTableElement> skillList;
	private Shortcut weaponSkill;

	/// <summary>
	/// 戦場ルールか
	/// </summary>
	private bool isPvRule {
		get {
			// The field lookup is dereferenced without a check, so a channel with no matching
			// field entry throws here.
			FieldElement fieldElem  = GlobalResources.GLOBAL_RESOURCES.fieldData.find(NetManager.inst.channelFieldNo);
			// True for SUPERPV, PVP1, PVP3, PVP4, PVP5, PVP6 and SIEGE; every other rule is false.
			return (fieldElem.field_rule == FieldVsRule.SUPERPV ||
					fieldElem.field_rule == FieldVsRule.PVP1 ||
					fieldElem.field_rule == FieldVsRule.PVP3 ||
					fieldElem.field_rule == FieldVsRule.PVP5 ||
					fieldElem.field_rule == FieldVsRule.SIEGE ||
					fieldElem.field_rule == FieldVsRule.PVP4 ||
					fieldElem.field_rule == FieldVsRule.PVP6
			);
		}
	}

	private void SequentialAwake()
	{
		// Three bytes for pending item use. Update only looks at element 0 to decide whether to
		// call ItemUseCheck.
		ItemUseArray = new byte[3];
		CoolingSkills = new List<SkillInstance>();
		m_EqListUpdateInterval = 0.0f;
	}

	// Awake
	void Awake(){
		m_inst = this;
		// The limit is value[1] times the six controllers, so "5" gives 30. With no const entry
		// the fallback is also 30. A non-numeric value makes int.Parse throw.
		ConstElement constelement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.SHORTCUT_MAX_NUM);
		// 1ページ表示スキル数 * 1バンドの表示ページ数 = ショートカット最大登録数.
		SHORTCUT_MAX_COUNT = (constelement != null) ? int.Parse(constelement.value [1]) * shortcutControllers.Length : 30;
	}

	// Use this for initialization
	void Start(){
		// アイテム使用のクールタイムを取得.
		ConstElement constelement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.ITEM_USED_COOL_TIME);
		if (constelement != null) {
			m_ItemUsedCoolTime	= float.Parse(constelement.value [0]);
		}

		constelement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.PV_ITEM_USED_COOL_TIME);
		if (constelement != null) {
			m_PvItemUsedCoolTime = float.Parse(constelement.value[0]);
		}

		constelement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.SIEGE_ITEM_USED_COOL_TIME);
		if (constelement != null) {
			m_SiegeItemUsedCoolTime = float.Parse (constelement.value [0]);
		}

		constelement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.SHORTCUT_EQUIP_COOL_TIME);
		if (constelement != null) {
			m_ShortCutEquipCoolTime = float.Parse (constelement.value [0]);
		}

		// ショートカットのページ数とエモーションのページ数を取得
		m_NormalShortcutPageMax = CommonApi.LoadShortcutPage ();
		// These assign the fields directly rather than using the setters, so loading the counts
		// never resets the current page.
		m_EmoShortcutPageMax = CommonApi.LoadEmotionShortcutPage ();
	}

	/// <summary>
	/// Stays false until the first frame after init finishes, and keeps Update from touching arrays
	/// that do not exist yet.
	/// </summary>
	bool b_init = false;

	void Update () 
	{
		// Setup is put off until the game reports its init has finished. SequentialAwake creates
		// ItemUseArray and CoolingSkills, so nothing below may touch them until b_init is true.
		if (!b_init) {
			if (!GameSystemBase.isInitFinished) {
				return;
			}
			SequentialAwake();
			b_init = true;
			// The shortcuts are checked against the learned skills and the bag only once. b_init is
			// set before this call, so it is not repeated.
			StartCoroutine(GetInitializeData(false, null, null, 0f));
		}
		
		// Only the first POKET_ITEM_COUNT controllers are ticked here.
		for ( int i = 0; i < POKET_ITEM_COUNT; i++ )
		{
			shortcutControllers[i].Update();
		}

		if ( ItemUseArray[0] > 0 ) {
			ItemUseCheck();
		}

		if ( m_CreateExecReservation > 0 ) {
			CreateMaterialCheckTask(shortcutControllers[m_CreateExecReservation - 1]);
			m_CreateExecReservation = 0;
		}
		
		if ( m_CreatingButtonNo > 0 ) {
			TouchButtonManager.SetNow((TouchButtonManager.ButtonType)m_CreatingButtonNo);
		}

		// Everything above runs even when not logged in. Only the equip-list refresh needs a
		// login.
		if ( !NetManager.inst.isLogin ) {
			return;
		}

		if ( m_EqListUpdate ) {
			m_EqListUpdateInterval -= Time.deltaTime;
			// EqListUpdate clears m_EqListUpdate at once and sets it again with a new interval when
			// the list has arrived, so one refresh runs at a time.
			if ( m_EqListUpdateInterval <= 0.0f ) {
				StartCoroutine(EqListUpdate());
			}
		}
	}

	/// <summary>
	/// ショートカットに登録しているスキルのクールタイムが終了しているかを判定し、結果を返す
	/// </summary>
	/// <returns>
	/// クールタイム中であればリストのスキル情報を返し、そうでなければ引数のスキル情報を返す
	/// </returns>
	public SkillInstance SkillCoolingCheck( SkillInstance in_skill )
	{
		// Matches entries by skill_no. An expired match is removed and i is stepped back so the
		// next entry is not skipped. The first match still cooling is returned. Example:
		// CoolEndTime 10 at Time.time 12 removes the entry and returns in_skill. At exactly 10 the
		// skill is still cooling, because the test is strict.
		for ( int i = 0; i < CoolingSkills.Count; i++ ) {
			if ( CoolingSkills[i].normalSkill.skill_no != in_skill.normalSkill.skill_no ) {
				continue;
			} else {
				if ( (Time.time) > CoolingSkills[i].CoolEndTime ) {
					CoolingSkills.Remove(CoolingSkills[i]);
					i--;
					continue;
				}
			}
			return CoolingSkills[i];
		}

		return in_skill;
	}

	/// <summary>
	/// スキルのクールタイムをリストに記録する
	/// </summary>
	public void SkillCoolingAdd( SkillInstance in_skill )
	{
		// Only expired entries of the same skill are pruned, so an unexpired earlier entry
		// survives next to the new one. SkillCoolingCheck then returns whichever comes first in
		// the list.
		for ( int i = 0; i < CoolingSkills.Count; i++ ) {
			if ( CoolingSkills[i].normalSkill.skill_no != in_skill.normalSkill.skill_no ) {
				continue;
			} else {
				if ( Time.time > CoolingSkills[i].CoolEndTime ) {
					CoolingSkills.RemoveAt(i);i--;
				}
			}
		}
		CoolingSkills.Add(in_skill);
	}

	public void ShortcutReset( int in_shortCutIndex ) {
		// リセットする.
		ShortcutData data = new ShortcutData();
		// Clears the slot for the logged-in character by saving empty data with kind Non and an
		// empty value.
		this.ShortcutSave (data, ShortcutKind.Non, in_shortCutIndex, string.Empty, m_loginCharaNo);
	}
	
	public void ShortcutSave<T>( T data, ShortcutKind kind, int in_shortCutIndex, string value, float coolStartTime, float coolEndTime ) where T : ShortcutData {
		// PlayerPrefs.
		this.ShortcutSaveImpl<T>(data, kind, in_shortCutIndex, value, m_loginCharaNo, coolStartTime, coolEndTime);
	}
	/// <summary>
	/// This overload and the one below pass 0 for both cooldown times, so no cooldown keys are
	/// written.
	/// </summary>
	public void ShortcutSave<T>( T data, ShortcutKind kind, int in_shortCutIndex, string value ) where T : ShortcutData {
		// PlayerPrefs.
		this.ShortcutSaveImpl<T>(data, kind, in_shortCutIndex, value, m_loginCharaNo, 0, 0);
	}
	public void ShortcutSave<T>( T data, ShortcutKind kind, int in_shortCutIndex, string value, int charaNo ) where T : ShortcutData {
		// PlayerPrefs.
		this.ShortcutSaveImpl<T>(data, kind, in_shortCutIndex, value, charaNo, 0, 0);
	}
	private void ShortcutSaveImpl<T>( T data, ShortcutKind kind, int in_shortCutIndex, string value, int charaNo, float coolStartTime, float coolEndTime ) where T : ShortcutData {
		// With no Shortcut object, nothing is saved, neither in memory nor in PlayerPrefs.
		if ( myCharaShortcut == null ) {
			return;
		}
		myCharaShortcut.ShortcutSet<T>(in_shortCutIndex, data);
		
		// The key is the character number, then the constant, then the slot. For example,
		// character 2 and slot 7 give "2" + SHORTCUT_SRLEVEL + "7". The kind is stored as its int
		// value.
		PlayerPrefs.SetInt(charaNo.ToString() + GameConstants.SHORTCUT_SRLEVEL + in_shortCutIndex, (int)kind);
		PlayerPrefs.SetString(charaNo.ToString() + GameConstants.SHORTCUT_VALUE + in_shortCutIndex, value);

		// Cooldown keys exist only for item slots.
		if (kind != ShortcutKind.Item) {
			return;
		}

		//================   上位互換対応　引数が増えたから、一応、追加:ここから   ================
		if (coolStartTime > 0) {
			PlayerPrefs.SetFloat(charaNo.ToString() + GameConstants.SHORTCUT_COOLDOWN_START + in_shortCutIndex, coolStartTime);
		}
		
		if (coolEndTime > 0) {
			PlayerPrefs.SetFloat(charaNo.ToString() + GameConstants.SHORTCUT_COOLDOWN_END + in_shortCutIndex, coolEndTime);
			// 現在時間を保存.
			PlayerPrefs.SetString(charaNo.ToString() + GameConstants.SHORCCUT_CURRENT_TIME + in_shortCutIndex, System.DateTime.Now.Ticks.ToString());
		}
		//================   ここまで.
	}
	
	/// <summary>
	/// Forwards to LoadShortcut with the argument order swapped, and finishes when that routine
	/// finishes.
	/// </summary>
	public IEnumerator LoadShortCut( System.Action dst, int in_charaNo ) {
		yield return LoadShortcut(in_charaNo, dst);
	}

	/// <summary>
	/// 指定のキャラクターナンバーのショートカットセーブデータを削除.
	/// </summary>
	/// <param name="in_charaNo">キャラナンバー.</param>
	public void DeleteShortCutData( int in_charaNo )
	{
		// Relies on SHORTCUT_MAX_COUNT having been set in Awake. Before that it is 0 and no keys
		// are removed.
		for (int i = 0; i < (ShortCutManager.SHORTCUT_MAX_COUNT); ++i)
		{
			if ( PlayerPrefs.HasKey( in_charaNo.ToString()+GameConstants.SHORTCUT_VALUE+i ) ) {
				PlayerPrefs.DeleteKey( in_charaNo.ToString()+GameConstants.SHORTCUT_VALUE+i );
			}
			if ( PlayerPrefs.HasKey( in_charaNo.ToString()+GameConstants.SHORTCUT_SRLEVEL+i ) ) {
				PlayerPrefs.DeleteKey( in_charaNo.ToString()+GameConstants.SHORTCUT_SRLEVEL+i );
			}
			if ( PlayerPrefs.HasKey( in_charaNo.ToString()+GameConstants.SHORTCUT_COOLDOWN_START+i ) ) {
				PlayerPrefs.DeleteKey( in_charaNo.ToString()+GameConstants.SHORTCUT_COOLDOWN_START+i );
			}
			if ( PlayerPrefs.HasKey( in_charaNo.ToString()+GameConstants.SHORTCUT_COOLDOWN_END+i ) ) {
				PlayerPrefs.DeleteKey( in_charaNo.ToString()+GameConstants.SHORTCUT_COOLDOWN_END+i );
			}
			if ( PlayerPrefs.HasKey( in_charaNo.ToString()+GameConstants.SHORT_SEALEDSKILLLEVEL+i ) ) {
				PlayerPrefs.DeleteKey( in_charaNo.ToString()+GameConstants.SHORT_SEALEDSKILLLEVEL+i );
			}
		}
	}
}
