/*
 * Shows one background sprite while the shortcut mode is Emotion and another otherwise, refreshing
 * on enable and after each click runs the emotion shortcut action.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
	public class EmoChangeButton : MonoBehaviour
	{
		[SerializeField] AtlasImage backgroundImage;
		[SerializeField] Button button;

		void Awake()
		{
			button.onClick.AddListener(OnClick);
		}

		void OnClick()
		{
			MenuIconExec.IconClickAction(MenuIconDatas.IconKind.EmotionShortCutOn, forceExec: true);
			Refresh();
		}

		void OnEnable()
		{
			Refresh();
		}

		void Refresh()
		{
			if (ShortCutManager.m_inst.Mode == ShortcutMode.Emotion)
			{
				AtlasResources.inst.SetMainSpriteAtlas(backgroundImage, "btn_32");
			}
			else
			{
				AtlasResources.inst.SetMainSpriteAtlas(backgroundImage, "btn_31");
			}
		}
	}
}
