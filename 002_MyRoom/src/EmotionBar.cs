/*
 * Displays one emotion as a UI row. Setting Element fills in its name and icon, IsShortcutRegist
 * shows or hides the shortcut mark, and ChangeColor switches the background between its selected
 * and unselected looks.
 */
using UnityEngine;

public class EmotionBar : MonoBehaviour
{
	[SerializeField]
	private UILabel m_EmotionNameLabel;

	[SerializeField]
	private UISprite m_EmotionTexture;

	[SerializeField]
	private UISlicedSprite m_Background;

	[SerializeField]
	private UILabel m_ShortcutMark;

	private EmotionElement m_Element;

	public EmotionElement Element
	{
		get
		{
			return m_Element;
		}
		set
		{
			m_Element = value;
			if (m_Element != null)
			{
				m_EmotionNameLabel.text = m_Element.emotion_name;
			}
			// The atlas is set even when the value is null. In that case the label and sprite name
			// keep their previous contents.
			m_EmotionTexture.atlas = AtlasResources.inst.emotion_atlas1;
			if (m_Element != null)
			{
				m_EmotionTexture.spriteName = m_Element.iconPath;
			}
		}
	}

	public bool IsShortcutRegist
	{
		set
		{
			m_ShortcutMark.enabled = value;
		}
	}

	public void ChangeColor(bool isSelect)
	{
		if (isSelect)
		{
			m_Background.spriteName = "bg_btn";
			// The selected background is a translucent green tint, with alpha 80 out of 255.
			m_Background.color = new Color32(84, byte.MaxValue, 0, 80);
		}
		else
		{
			m_Background.spriteName = "empty";
			m_Background.color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
		}
	}
}
