/*
 * Drives one row in a guild style list, showing the style name, an in-use marker and a selectable
 * background, and passing clicks to a caller-chosen object. The owner calls InfoUpdate to store
 * the event target, method name and style data, and calls SelectExec to switch the highlight. Once
 * enable info is stored, Update re-applies the stored values every frame. OnClick sends the
 * configured message with this bar as its argument, so the receiver can read the style through the
 * properties.
 */
using UnityEngine;

/// <summary>
/// ギルドスタイル選択バー.
/// </summary>
public class GuildStyleBar : MonoBehaviour
{
	#region SERIALIZE

	[SerializeField]
	private UILabel m_styleNameLabel;
	[SerializeField]
	private UISlicedSprite m_backSprite;
	[SerializeField]
	private UISprite m_usingSprite;

	#endregion

	#region PRIVATE

	/// <summary>
	/// イベントオブジェクト.
	/// </summary>
	private GameObject m_eventObj;

	/// <summary>
	/// 選択イベント名.
	/// </summary>
	private string m_eventName = string.Empty;

	/// <summary>
	/// 情報.
	/// </summary>
	private GuildStyleElement m_element;
	private GuildStyleEnableInfo? m_enableInfo;
	private GuildStyleStatusInfo? m_statusInfo;

	#endregion

	#region CONST

	private const string NON_SELECT_SPRITE = "windowFrameBlack";
	private const string SELECT_SPRITE = "windowFrameWhite";

	private readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
	/// <summary>
	/// The alpha of 80 out of 255 gives the selected background a translucent green tint, while the
	/// unselected state uses opaque white.
	/// </summary>
	private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);

	#endregion

	#region PROPERTY

	/// <summary>
	/// ギルドスタイル要素取得.
	/// </summary>
	public GuildStyleElement StyleElement { get { return m_element; } }
	public GuildStyleEnableInfo? StyleEnableInfo { get { return m_enableInfo; } }
	public GuildStyleStatusInfo? StyleStatusInfo { get { return m_statusInfo;  } }

	#endregion

	#region UNITY_FUNC

	/// <summary>
	/// 更新.
	/// </summary>
	void Update()
	{
		// Nothing is re-applied until InfoUpdate has stored a non-null enable info.
		if (StyleEnableInfo != null)
		{
			InfoUpdate(m_eventObj, m_eventName, m_element, m_enableInfo, m_statusInfo);
		}
	}

	#endregion
	#region FUNC

	/// <summary>
	/// 情報更新.
	/// </summary>
	/// <param name="_element">ギルドスタイル要素</param>
	public void InfoUpdate(GameObject _eventObj, string _eventName, GuildStyleElement _element, GuildStyleEnableInfo? _enableInfo, GuildStyleStatusInfo? _statusInfo)
	{
		m_eventObj = _eventObj;
		m_eventName = _eventName;
		m_element = _element;
		m_styleNameLabel.text = m_element.style_name;
		m_enableInfo = _enableInfo;
        // The marker shows only when enable info exists and RestDay is positive, so a RestDay of 0
        // hides it.
        CommonUtilBase.SetActiveRecursively(m_usingSprite.gameObject, (m_enableInfo != null && m_enableInfo.Value.RestDay > 0));
		m_statusInfo = _statusInfo;
    }

	/// <summary>
	/// 選択.
	/// </summary>
	/// <param name="_select">選択フラグ</param>
	public void SelectExec(bool _select)
	{

		// Only the background visuals change; the selection state is not stored.
		if (_select == true)
		{
			m_backSprite.spriteName = SELECT_SPRITE;
			m_backSprite.color = SELECT_COLOR;
		}
		else
		{
            m_backSprite.spriteName = NON_SELECT_SPRITE;
			m_backSprite.color = NON_SELECT_COLOR;
        }
	}

	/// <summary>
	/// クリックイベント.
	/// </summary>
	private void OnClick()
	{
		// Clicks before the first InfoUpdate are ignored because no target has been set.
		if (m_eventObj != null)
		{
			// DontRequireReceiver lets the message go unhandled without raising an error.
			m_eventObj.SendMessage(m_eventName, this, SendMessageOptions.DontRequireReceiver);
		}
	}
	#endregion
}
