/*
 * Shows one guild skill as a selectable row. InfoUpdate fills the name, the icon (greyed out when
 * the skill is not learned) and the effect text, and starts a cooldown when the skill's end time
 * is still ahead. While the cooldown runs, Update recomputes the remaining seconds from that
 * absolute end time and rewrites the label once per minute. When the time runs out it shows the
 * cost text again and asks the owning menu to drop the skill from its in-use list. Clicks are
 * forwarded to the menu by method name.
 */
using UnityEngine;
using System;

public class GuildSkillBar : MonoBehaviour {
	//**************************************************
	//テクスチャ切り替えのための文字列
	//**************************************************
	private const string NON_SELECT_SPRITE = "windowFrameBlack";
	private const string SELECT_SPRITE = "windowFrameWhite";

	private readonly Color32 NON_SELECT_COLOR = new Color32(255,255,255,255);
	private readonly Color32 SELECT_COLOR = new Color32(84,255,0,80);
	private readonly int WINDOW_HALF_SIZE = 240;	//ウィンドウの高さの半分の値

	/// <summary>
	/// Returns the remaining seconds only while skill info is held and the cooldown is positive,
	/// otherwise 0.
	/// </summary>
	public float GetCoolTime() {
		if(skillInfo != null && coolEndTime > 0) {
			return coolEndTime;
		}
		return 0.0f;
	}

	[SerializeField]
	private UILabel SkillNameLabel;
	[SerializeField]
	private UILabel SkillEffectLabel;
	[SerializeField]
	private UISprite SkillTexture;
	[SerializeField]
	private UISlicedSprite Background;

	private GuildSkillMenu	eventReceiver = null;	//メニューを制御する親クラス
	private string				callWhenSelected = null;	//選択されたときによばれる関数

	private UIPanel			m_panel = null;
	private Transform 			parent = null;
	private GuildSkillElement	element = null;			//テーブル中のスキルのデータ
	private bool learnFlag 					= false;	//覚えているスキルなのかどうか
	private GuildSkillInfo? skillInfo			= null;	//取得したスキルならば中身あり
	//お試しスキルのクールタイム
	private float			coolEndTime		= 0.0f;	//使用して終了するまでの時間
	private DateTime		EnableTime;						//終了時の時間
	private float	beforeCoolEndTime	= 0.0f;			//前フレームの終了までの時間

	// Use this for initialization
	void Start () {
		parent = this.transform.parent;
		// Expects the grandparent object to carry a UIPanel.
		m_panel = parent.parent.GetComponent<UIPanel>();
	}

	// Update is called once per frame
	void Update () {
		// Once the remaining time reaches zero or below, this block stops running, so the expiry
		// branch fires a single time per cooldown.
		if(coolEndTime > 0) {
			coolEndTime = GetEnableTIme(EnableTime);
			// Example: with 150 s left, SetCoolEndTime shows 3 minutes and stores 180. When about
			// 119.9 s remain, the gap reaches 60, so the label drops to 2 minutes.
			if(beforeCoolEndTime - coolEndTime >= 60) {
				beforeCoolEndTime = coolEndTime;
				int minute = UnityEngine.Mathf.FloorToInt(coolEndTime / 60) + 1;
				SkillEffectLabel.text = string.Format( StringTable.GetStringTable( (StringTable.TableData)726 ), minute.ToString() );
			}

			if(coolEndTime <= 0) {
				SkillEffectLabel.text = string.Format( StringTable.GetStringTable( (StringTable.TableData)720 ), element.use_cost_point );
				if(skillInfo != null) {
					eventReceiver.RemoveUsingSkill((GuildSkillInfo)skillInfo);
				}
			}
		}
	}
	//スキルバーの情報を更新
	public void InfoUpdate( GuildSkillMenu in_eventReceiver ,string callName ,GuildSkillElement ele ,GuildSkillInfo? info, bool learn ) {
		eventReceiver				= in_eventReceiver;
		callWhenSelected			= callName;
		element						= ele;
		skillInfo					= info;
		learnFlag 					= learn;
		//スキルを持っていた場合クールタイムの時間を取得
		if(skillInfo != null && GetEnableTIme(((GuildSkillInfo)skillInfo).enable_time) > 0) {
			GuildSkillInfo gsi = ((GuildSkillInfo)skillInfo);
			SetCoolEndTime(gsi.enable_time);
		}
		else {
			coolEndTime = 0.0f;
			SkillEffectLabel.text = string.Format( StringTable.GetStringTable( (StringTable.TableData)720 ), element.use_cost_point );
		}
		SkillNameLabel.text	= element.skill_name;
		string	spriteName		= element.icon_path;
		if(learnFlag) {
			AtlasResources.inst.SetSkillSpriteAtlas(SkillTexture,spriteName);
		}
		else {
			AtlasResources.inst.SetSkillSpriteAtlasMono(SkillTexture,spriteName);
		}
		//レベルアップやランクアップは画面下部のエフェクト欄を更新しない
		if(element.skill_type != 1) {
			Vector3 localPos		= SkillNameLabel.transform.localPosition;
			SkillNameLabel.transform.localPosition = new Vector3(localPos.x,0,localPos.z);
			SkillEffectLabel.enabled = false;
		}
	}
	//スキルバーの情報を消す
	public void DummyInfoUpdate() {
		eventReceiver			= null;
		callWhenSelected		= string.Empty;
		element					= null;
		skillInfo				= null;
		coolEndTime				= 0.0f;
		SkillNameLabel.text		= StringTable.GetStringTable( (StringTable.TableData)728 );
	}
	//クールタイムの終了時刻をセットする
	private void SetCoolEndTime(DateTime endTIme) {
		EnableTime = endTIme;
		coolEndTime = GetEnableTIme(EnableTime);
		int minute = UnityEngine.Mathf.FloorToInt(coolEndTime / 60) + 1;
		// Rounds up to a whole minute so Update's 60-second step lands on minute boundaries.
		beforeCoolEndTime = minute * 60;
		SkillEffectLabel.text = string.Format( StringTable.GetStringTable( (StringTable.TableData)726 ), minute.ToString() );
		//使用中スキルリストに登録しておく
		if(skillInfo != null) {
			eventReceiver.AddUsingSkill((GuildSkillInfo)skillInfo);
		}
	}
	//クールタイムの終了時刻と今の時刻から差分の時間を計算する
	private float GetEnableTIme(DateTime enable_time) {
		// Ticks count 100 ns units, so multiplying by 1e-7 gives seconds. The result is negative
		// once the end time has passed.
		float deltaTime = (float)(enable_time.Ticks - DateTime.Now.Ticks) * 0.0000001f;
		return deltaTime;
	}
	//引数のIDを持っている場合選択されているここを選択されている色にする
	public void BackColorCheck(short effect_kind) {
		if(element.effect_kind == effect_kind) {
			// Assignment happens only on a change, so repeated checks leave an already-highlighted
			// bar untouched.
			if(Background.spriteName != SELECT_SPRITE) {
				Background.spriteName	= SELECT_SPRITE;
				Background.color		= SELECT_COLOR;
			}
		}
		else {
			//選択中じゃないときにウィンドウカラーが選択状態のものだったらウィンドウカラーを通常に戻す
			if(Background.spriteName != NON_SELECT_SPRITE) {
				Background.spriteName	= NON_SELECT_SPRITE;
				Background.color		= NON_SELECT_COLOR;
			}
		}
	}
	//選択されたときに呼ばれて親に通知する
	void OnClick() {
		if(eventReceiver != null) {
			// The bar passes itself so the menu can read GetElement and GetLearnFlag.
			// DontRequireReceiver keeps a missing handler from raising an error.
			eventReceiver.gameObject.SendMessage(callWhenSelected ,this ,SendMessageOptions.DontRequireReceiver);
		}
	}
	public GuildSkillElement GetElement() {
		return element;
	}
	public bool GetLearnFlag() {
		return learnFlag;
	}
}
