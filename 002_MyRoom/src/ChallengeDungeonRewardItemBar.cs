/*
 * Shows one reward entry by setting a name label, then loading the icon sprite and drawing the
 * frame from the same atlas.
 */
using UnityEngine;

public class ChallengeDungeonRewardItemBar : MonoBehaviour
{
	[SerializeField]
	private UILabel m_ItemNameLabel;

	[SerializeField]
	private UISprite m_ItemTexture;

	[SerializeField]
	private UISprite m_FrameTexture;

	public void SetData(string name, string icon_name, string frame_name)
	{
		m_ItemNameLabel.text = name;
		AtlasResources.inst.SetItemSpriteAtlas(m_ItemTexture, icon_name);
		// Must follow the icon atlas lookup, because frame_name is resolved in whichever atlas
		// that call assigned.
		m_FrameTexture.atlas = m_ItemTexture.atlas;
		m_FrameTexture.spriteName = frame_name;
	}
}
