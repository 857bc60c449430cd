/*
 * Shows one shortcut slot, such as a skill, item, emotion, attack, jump, step, skill boost or an
 * empty slot, and forwards clicks on it. SetInfo stores the event receiver, the method name, the
 * kind, the data and the index, and then sets labels, icon atlas and frame according to the kind.
 * On click, the method named in callWhenSelected is sent to the receiver with this bar as its
 * argument, so SetInfo must run before any click. GetShortcutData hands the stored values to a
 * caller's callback. Start caches the container transform and the UIPanel on the container's
 * parent.
 */
using UnityEngine;

//====================================================================
//! ショートカットバークラス
//====================================================================
//
// スキル、アイテムのバーに使用する
// プレハブにくっつけてください

public class ShortCutBar : MonoBehaviour {
	[SerializeField]
	private UILabel m_shortCutName;

	[SerializeField]
	private UILabel m_skillLevelLabel;

	[SerializeField]
	private UILabel m_skillLevel;

	[SerializeField]
	private UILabel m_skillUseSp;

	[SerializeField]
	private UISprite m_itemTexture;

	[SerializeField]
	private UISprite m_frameTexture;

	// ショートカット番号表記
	[SerializeField]
	private UILabel m_shortCutNumLabel;

	// 選択時のイベント呼び出し先
	GameObject eventReceiver;

	// 選択時に呼び出す関数名
	string callWhenSelected;
	
	// ショートカットの種類
	ShortcutKind shortcutKind;
	
	// ショートカットデータ
	object shortcutData;
	
	// 自分のいるコンテナ
	Transform parent;
	
	// 自分のindex
	int myIndex;

	UIPanel m_panel;
	readonly int WINDOW_HALF_SIZE = 180;

    // ショートカットデータ取得
	public void GetShortcutData(System.Action<ShortcutKind, object, int, string> dst)
	{
		// Along with kind, data and index, the callback receives the name text as currently shown,
		// not one read from the data.
		dst( shortcutKind, shortcutData, myIndex, m_shortCutName.text);
	}

	/// <summary>
	/// 初回更新
	/// </summary>
	private void Start()
	{
		parent = transform.parent;
		// The panel is looked up two levels up, so the bar is expected to sit in a container under
		// a UIPanel object.
		m_panel = parent.parent.GetComponent<UIPanel>();
	}
	

	//====================================================================
	//! ショートカットバーに対してのデータ入力(変化しないので常時Updateしなくてよい)
	//--------------------------------------------------------------------
	public void SetInfo<T>(GameObject in_eventReceiver , string callName , T data , int index ) where T : ShortcutData
	{
		// 呼び出すイベントを取っておく
		eventReceiver = in_eventReceiver;
		callWhenSelected = callName;

		// Kindをとっておく
		shortcutKind = data.kind;
		// Data is stored as object; receivers must cast it back using the stored kind.
		shortcutData = data;

		myIndex = index;
		
		// とりあえず使いたいのでここに書く
		SkillShortcutData			skillData		= data as SkillShortcutData;
		// Each cast gives null unless data is that subclass; each case below checks only the cast
		// that matches it.
		ItemShortcutData			itemData		= data as ItemShortcutData;
		EmotionShortcutData			emoData			= data as EmotionShortcutData;
		SpecialShortcutData			specialData		= data as SpecialShortcutData;


		// 
		switch (data.kind)
		{
			case ShortcutKind.Skill:

				// スキルの使用時スキルレベル表記
				m_skillLevelLabel.text = StringTable.GetStringTable( StringTable.TableData.UiParts,148 );

				// The cost label is enabled before the data check, so a Skill kind without
				// SkillShortcutData keeps the label on with its old text and icon.
				m_skillUseSp.enabled = true;

				if( skillData != null )
				{
					// ここでIDからテーブルデータからスプライトを引っ張ってくる
					SkillItemElement element = GlobalResources.GLOBAL_RESOURCES.skillItemData.find( skillData.skillInfo.skillItemNo );

					// スキルのアイコンセット
					AtlasResources.inst.SetSkillSpriteAtlas( m_itemTexture , element.icon_texture_name );

					// BGセット
					m_frameTexture.atlas = m_itemTexture.atlas;
					m_frameTexture.spriteName = "05_11_waku01";

					m_shortCutName.text = element.japanese_name;

					m_skillLevel.text = element.skill_level.ToString();

					// 消費SPまたは消費Jexがある場合に表示する
					bool showSp = skillData.skillInfo.skillUseSp > 0 || skillData.skillInfo.skillUsejexp > 0;

					// The label is shown if either cost is positive; for example, SP 0 and Jex 5
					// shows only the Jex part.
					m_skillUseSp.enabled = showSp;
					m_skillUseSp.text = string.Empty;

					// 消費SPがある場合
					if( skillData.skillInfo.skillUseSp > 0 )
					{
						m_skillUseSp.text = string.Format( StringTable.GetStringTable( StringTable.TableData.Battle,118 ), skillData.skillInfo.skillUseSp ) + StringTable.GetStringTable( StringTable.TableData.UiParts, 43);
					}

					// 消費Jexがある場合
					if( skillData.skillInfo.skillUsejexp > 0 )
					{
						// The Jex text is appended after any SP text, so with both costs the label
						// reads SP first and then Jex.
						m_skillUseSp.text = m_skillUseSp.text + string.Format( StringTable.GetStringTable( StringTable.TableData.Battle, 121 ), skillData.skillInfo.skillUsejexp );
					}

					// ユニークスキルならレベル表記なし
					m_skillLevelLabel.enabled = !element.unique_flg;
					// Unique skills hide both the level caption and the level value.
					m_skillLevel.enabled = !element.unique_flg;
				}

				break;

			case ShortcutKind.Item:
				// For items, the level caption and value are reused to show a caption from the
				// table and the item count.
				m_skillLevelLabel.text = StringTable.GetStringTable( StringTable.TableData.UiParts,149 );

				// 表示はオフ
				m_skillUseSp.enabled = false;
				// Both level elements are re-enabled here, because an earlier call for another
				// kind may have hidden them.
				m_skillLevelLabel.enabled = true;
				m_skillLevel.enabled = true;

				if( itemData != null )
				{
					ItemInfo itemInfo = itemData.itemInfo;
					if( itemInfo != null )
					{
						// アイテムのアイコンセット
						AtlasResources.inst.SetItemSpriteAtlas( m_itemTexture , itemInfo.m_itemTexture );

						// BGセット
						m_frameTexture.atlas = m_itemTexture.atlas;
						m_frameTexture.spriteName = "05_12_waku02";

						m_shortCutName.text = itemInfo.m_itemName;
						m_skillLevel.text = itemInfo.m_itemNum.ToString();
						m_itemTexture.spriteName = itemInfo.m_itemTexture;
					}
				}

				break;

			// The atlas and frame are set even without data, but the name and icon change only
			// when emotion data and its element are both present, so old text can remain.
			case ShortcutKind.Emotion:
				m_skillLevelLabel.enabled = false;
				m_skillLevel.enabled = false;
				m_skillUseSp.enabled = false;

				// エモーションのアトラス
				m_itemTexture.atlas = AtlasResources.inst.emotion_atlas1;

				// フレーム
				m_frameTexture.atlas = m_itemTexture.atlas;
				m_frameTexture.spriteName = "05_12_waku02";

				if( emoData != null )
				{
					EmotionElement emoEle = emoData.emotionEle;
					if( emoEle != null )
					{
						// 名前表示
						m_shortCutName.text = emoEle.emotion_name;

						// エモーションのIcon
						m_itemTexture.spriteName = emoEle.iconPath;
					}
				}
				break;
				
			// These four kinds share the novice atlas and take their name and icon from a
			// SkillItemElement.
			case ShortcutKind.Attack:
			case ShortcutKind.Jump:
			case ShortcutKind.Step:
			case ShortcutKind.SkillBoost:
				m_skillLevelLabel.enabled = false;
				m_skillLevel.enabled = false;
				m_skillUseSp.enabled = false;

				m_itemTexture.atlas = AtlasResources.inst.novice_atlas1;

				// フレーム
				m_frameTexture.atlas = m_itemTexture.atlas;
				m_frameTexture.spriteName = "05_12_waku02";

				if( specialData != null )
				{
					SkillItemElement boostEle = specialData.ele;
					if( boostEle != null )
					{
						this.m_shortCutName.text = boostEle.japanese_name;
						m_itemTexture.spriteName = boostEle.icon_texture_name;
					}
				}
				break;

			// Any other kind shows a placeholder name from the table and the "icon_none" sprite on
			// the novice atlas.
			default:
				m_skillLevelLabel.enabled = false;
				m_skillLevel.enabled = false;
				m_skillUseSp.enabled = false;

				m_shortCutName.text = StringTable.GetStringTable( StringTable.TableData.UiParts, 1149 );

				m_itemTexture.atlas = AtlasResources.inst.novice_atlas1;
				m_itemTexture.spriteName = "icon_none";

				// フレーム
				m_frameTexture.atlas = m_itemTexture.atlas;
				m_frameTexture.spriteName = "05_10_waku00";
				break;
		}

		// 一応下にNo振っておくか
		m_shortCutNumLabel.text = myIndex.ToString();


	}

	//====================================================================
	//! クリック時に呼ばれるイベント
	//--------------------------------------------------------------------
	void OnClick()
	{
		// 選択時のイベントを呼び出す
		eventReceiver.SendMessage( callWhenSelected ,this , SendMessageOptions.DontRequireReceiver);
	}
}
