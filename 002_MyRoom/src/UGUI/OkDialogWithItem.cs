/*
 * OK dialog that also shows an item's icon, name and count. Create instantiates the prefab on the
 * dialog layer, fills in the title, message and button, stores the result callback and gives the
 * button focus; the caller then calls SetItem.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace UGUI
{
	public class OkDialogWithItem : OkDialog
	{
		private const string ITEM_UI_PATH = "UGUI/Dialog/OkDialogWithItem";

		[SerializeField]
		private Text _itemNameText;
		private Text itemNameText { get { return _itemNameText; } }

		[SerializeField]
		private Text _numText;
		private Text numText { get { return _numText; } }

		[SerializeField]
		private AtlasImage _iconImage;
		private AtlasImage iconImage { get { return _iconImage; } }

		/// <summary>
		/// The name passes through UIUtil.GetModifiedMessage and the count goes into the common
		/// number format. A null or empty sprite name hides the icon instead of loading a sprite.
		/// </summary>
		public void SetItem(string sptiteName, string name, int num)
		{
			itemNameText.text = UIUtil.GetModifiedMessage(name);
			numText.text = string.Format(StringTable.GetStringTable(StringTable.TableData.CommonNumber), num);
			if (!string.IsNullOrEmpty(sptiteName))
			{
				AtlasResources.inst.SetItemSpriteAtlas(iconImage, sptiteName);
				iconImage.gameObject.SetActive(true);
			}
			else
			{
				iconImage.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Uses the shared OK string as the button text.
		/// </summary>
		public static OkDialogWithItem Create(Action<bool> resultAction, string title, string message, DialogBase.BackgroundType bgType = BackgroundType.Solid)
		{
			return Create(resultAction, title, message, StringTable.GetStringTable(StringTable.TableData.CUIConnectDialog_ok), bgType);
		}

		public static OkDialogWithItem Create(Action<bool> resultAction, string title, string message, string buttonText, DialogBase.BackgroundType bgType = BackgroundType.Solid)
		{
			var dialog = UIUtil.CreatePanelUI<OkDialogWithItem>(ITEM_UI_PATH, CanvasManager.Layer.Dialog);
			dialog.titleText.text = UIUtil.GetModifiedMessage(title);
			dialog.messageText.text = UIUtil.GetModifiedMessage(message);
			dialog.resultAction = resultAction;
			dialog.buttonText.text = buttonText;
			dialog.SetBackgroundType(bgType);

			// Selecting the button gives it initial focus so it can be confirmed without pointing.
			dialog.button.Select();
			return dialog;
		}
	}
}
