/*
 * Builds and drives a status preview window with an added OK button. The director calls the
 * builder in a fixed order: it creates the window first, then sets the button texts, the item and
 * the button commands, and returns the window. The window class adds OK-button text, command and
 * enable setters to its base window, and places the OK button in the focus order just before the
 * close button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ItemExchange
{
	public class StatusPreviewWindowDirector
	{
		public StatusPreviewWindow Create(IStatusPreviewWindowBuilder builder)
		{
			builder.CreateWindow();
			builder.SetOKButtonText();
			builder.SetCloseButtonText();
			builder.SetItem();
			builder.SetOKButtonCommand();
			builder.SetCloseButtonCommand();
			return builder.GetWindow();
		}
	}

	public class StatusPreviewWindow : CopperCoinGashaStatusWindow
	{
		[SerializeField]
		private UITextButton m_ok_button;

		public static StatusPreviewWindow Create()
		{
			// Instantiates the window's UI under the UI root and returns its StatusPreviewWindow
			// component.
			return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, new string(new char[] { 'U', 'I', '/', 'W', 'i', 'n', 'd', 'o', 'w', '/', 'S', 't', 'a', 't', 'u', 's', 'P', 'r', 'e', 'v', 'i', 'e', 'w', 'W', 'i', 'n', 'd', 'o', 'w', '.', 'p', 'r', 'e', 'f', 'a', 'b' })).GetComponent<StatusPreviewWindow>();
		}

		protected override void Awake()
		{
			base.Awake();
			// SetOKButtonCommand later looks up the ActionCommandComponent added here; the label
			// set here is a default that SetOKButtonText can replace.
			this.m_ok_button.gameObject.AddComponent<ActionCommandComponent>();
			this.m_ok_button.label_text = StringTable.GetStringTable(StringTable.TableData.ItemExchange_OK);
		}

		public override GameObject[] GetFocusObjects()
		{
			List<GameObject> list = new List<GameObject>(new GameObject[]
			{
				this.preview_button,
				this.status_button
			});
			list.AddRange(this.item_desc_panel.GetFocusObjList().ToArray());
			list.AddRange(new GameObject[]
			{
				this.m_ok_button.gameObject,
				this.close_button
			});
			return list.ToArray();
		}

		public void SetOKButtonText(string text)
		{
			this.m_ok_button.label_text = text;
		}

		public void SetCloseButtonText(string text)
		{
			this.close_button_label_text = text;
		}

		public void SetOKButtonCommand(Action command)
		{
			this.m_ok_button.GetComponent<ActionCommandComponent>().action = command;
		}

		public void SetCloseButtonCommand(Action command)
		{
			// Expects close_button to already carry an ActionCommandComponent.
			this.close_button.GetComponent<ActionCommandComponent>().action = command;
		}

		public void SetOKButtonEnabled(bool enabled)
		{
			this.m_ok_button.is_enabled = enabled;
		}

		public void Delete()
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
