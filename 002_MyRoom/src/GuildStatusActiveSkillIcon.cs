/*
 * Displays one guild skill as a clickable icon with a frame and a name label, and reports clicks
 * to an object chosen by the caller. InitInfo binds the target, the message name and the skill,
 * and loads the icon. SelectExec recolors the frame and shows the name. ResetInfo returns the icon
 * to the empty sprites and unbinds everything, so later clicks send nothing. All three share the
 * stored skill element, so SelectExec(true) relies on InitInfo having run first.
 */
using UnityEngine;

/// <summary>
///クリック可能なギルドスキルアイコンUI
/// </summary>
public class GuildStatusActiveSkillIcon : MonoBehaviour 
{
	/// <summary>
	/// スキル枠
	/// </summary>
	[SerializeField]
	private UISprite m_SkillFrameSprite;

	/// <summary>
	/// スキルアイコン
	/// </summary>
	[SerializeField]
	private UISprite m_SkillIconSprite;

	/// <summary>
	/// スキル名
	/// </summary>
	[SerializeField]
	private UILabel m_SkillNameLabel;

	#region private members

	/// <summary>
	/// イベントコールバック用
	/// </summary>
	private string m_eventName = string.Empty;

	/// <summary>
	/// イベントの送り先
	/// </summary>
	private GameObject m_eventSendObj;

	/// <summary>
	/// スキルデータ
	/// </summary>
	private GuildSkillElement m_skill_element;

	/// <summary>
	/// 空のフレームスプライト
	/// </summary>
	private readonly string DEFAULT_FRAME_SPRITE = "BackSkillIconFrame.png__GUI__010_GuildSkillIcon__010_GuildSkillIcon_prefab";

	/// <summary>
	/// 空のアイコンスプライト
	/// </summary>
	private readonly string DEFAULT_ICON_SPRITE = "AllBack.png__GUI__011_skillicon__011_skillicon_prefab";

	/// <summary>
	/// 非選択時のカラー
	/// </summary>
	private readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);

	/// <summary>
	/// セット時のカラー
	/// </summary>
	private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 255);
	#endregion

	public void InitInfo(GameObject _eventSendObj, string _eventName, GuildSkillElement _skill_element)
	{
		m_eventSendObj = _eventSendObj;
		m_eventName = _eventName;
		m_skill_element = _skill_element;

		// スキルのアイコン登録
		AtlasResources.inst.SetSkillSpriteAtlas(m_SkillIconSprite, m_skill_element.icon_path);

		// スキルのアイコン登録枠
		m_SkillFrameSprite.atlas = m_SkillIconSprite.atlas;
	}

	public void ResetInfo()
	{
		// スプライトの初期化
		m_SkillIconSprite.atlas = AtlasResources.inst.novice_atlas1;
		m_SkillFrameSprite.atlas = AtlasResources.inst.novice_atlas1;
		// Atlases are assigned before sprite names, so each name is resolved in the atlas just
		// set.
		m_SkillIconSprite.spriteName = DEFAULT_ICON_SPRITE;
		m_SkillFrameSprite.spriteName = DEFAULT_FRAME_SPRITE;
		m_SkillNameLabel.text = string.Empty;

		// 内部変数の初期化
		m_eventSendObj = null;
		m_eventName = string.Empty;
		m_skill_element = null;
	}

	public void SelectExec(bool _select)
	{
		if(_select)
		{
			m_SkillFrameSprite.color = SELECT_COLOR;
			// The name label is filled only on selection; InitInfo leaves it as it was, and
			// deselecting does not clear it.
			m_SkillNameLabel.text = m_skill_element.skill_name;
			return;
		}
		m_SkillFrameSprite.color = NON_SELECT_COLOR;
	}

	/// <summary>
	/// 呼び出し元にメッセージを飛ばす
	/// </summary>
	private void OnClick()
	{
		if (m_eventSendObj != null)
		{
			// Passes this component itself, so the receiver can tell which icon was clicked;
			// DontRequireReceiver keeps a missing handler from logging an error.
			m_eventSendObj.SendMessage( m_eventName, this, SendMessageOptions.DontRequireReceiver );
		}
	}
}
