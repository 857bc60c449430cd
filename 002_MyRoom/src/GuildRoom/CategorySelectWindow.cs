/*
 * Runs a window that lists category bars for the user to pick from. Awake builds one BarCommand
 * and hands it to the bar list. Picking a bar makes the command write that bar's category into the
 * ISelectCategoryManager given by SetSelectCategoryManager, and then both a bar pick and the
 * cancel button run the same Callback. Callback either runs the caller's callback or, when none is
 * set, destroys the window. Focus targets are rebuilt at Start and whenever the bar list raises
 * its change event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoom
{
	public class CategorySelectWindow : UiPanelControl
	{
		[SerializeField]
		private UILabel m_title_label;
		[SerializeField]
		private UILabel m_cancel_button_label;
		[SerializeField]
		private BarListManager m_bar_list;
		[SerializeField]
		private BarPageControl m_bar_page_control;
		private CategorySelectWindow.BarCommand m_bar_command;
		private UIFocusableComponent m_focus;
		private System.Action m_callback;
		public System.Action callback
		{
			set
			{
				this.m_callback = value;
			}
		}
		/// <summary>
		/// Instantiates the window under the UI root, with the path taken from
		/// Belmeren.CipherString, and returns its CategorySelectWindow component.
		/// </summary>
		public static CategorySelectWindow Create()
		{
			return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Belmeren.CipherString.Get(252687392u), false).GetComponent<CategorySelectWindow>();
		}
		protected override void Awake()
		{
			base.Awake();
			this.m_cancel_button_label.text = StringTable.GetStringTable(StringTable.TableData.UI_COMMON_IIE);
			this.m_bar_command = new CategorySelectWindow.BarCommand();
			// The command and the cancel button share Callback, so picking and cancelling close
			// the window the same way; a pick only adds the category write before it.
			this.m_bar_command.callback = new System.Action(this.Callback);
			// The cancel button is the label's parent object and gets its command at runtime;
			// OnBackKey later sends clicks to this same object.
			this.m_cancel_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>().action = new System.Action(this.Callback);
			this.m_title_label.text = StringTable.GetStringTable(StringTable.TableData.UI_COMMON_KAITEN_KIJYUA_TITLE);
			this.m_bar_list.bar_command = this.m_bar_command;
		}
		/// <summary>
		/// Call before the user picks a bar. Until then the command skips the category write and
		/// only runs the callback.
		/// </summary>
		public void SetSelectCategoryManager(ISelectCategoryManager select_category_manager)
		{
			this.m_bar_command.select_category_manager = select_category_manager;
		}
		public void SetCategories(CategoryBar.BarMetaData[] meta_datas)
		{
			this.m_bar_list.meta_datas = meta_datas;
		}
		private void Start()
		{
			// Registers a rebuild for later list changes, then builds the focus list once for the
			// current contents.
			this.m_bar_list.list_chagne_event = new System.Action(this.UpdateFocusObjects);
			this.UpdateFocusObjects();
		}
		public override void OnChildClick(GameObject component)
		{
			ButtonCommandComponent buttonCommand = component.GetComponent<ButtonCommandComponent>();
			if (buttonCommand != null)
			{
				buttonCommand.Execute();
			}
		}
		public override void OnBackKey()
		{
			this.OnChildClick(this.m_cancel_button_label.transform.parent.gameObject);
		}
		/// <summary>
		/// Targets are added in order: bars, then page controls, then cancel. The previous focus
		/// object is destroyed so old targets are not left behind, though Destroy only takes effect
		/// at the end of the frame.
		/// </summary>
		private void UpdateFocusObjects()
		{
			List<GameObject> list = new List<GameObject>(this.m_bar_list.GetFocusObjects());
			list.AddRange(this.m_bar_page_control.GetFocusObjList().ToArray());
			list.Add(this.m_cancel_button_label.transform.parent.gameObject);
			if (this.m_focus != null)
			{
				UnityEngine.Object.Destroy(this.m_focus.gameObject);
			}
			this.m_focus = UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
		}
		/// <summary>
		/// Returns after the caller's callback, so the caller then owns closing the window; the
		/// window destroys itself only when no callback was set.
		/// </summary>
		private void Callback()
		{
			if (this.m_callback != null)
			{
				this.m_callback();
				return;
			}
			UnityEngine.Object.Destroy(base.gameObject);
		}
		public class BarCommand : IBarCommand
		{
			private ISelectCategoryManager m_select_category_manager;
			private System.Action m_callback;
			public ISelectCategoryManager select_category_manager
			{
				set
				{
					this.m_select_category_manager = value;
				}
			}
			public System.Action callback
			{
				set
				{
					this.m_callback = value;
				}
			}
			public void Execute(BarBase bar)
			{
				// Expects every bar given to this command to carry CategoryBar.BarMetaData; any
				// other type throws InvalidCastException at this cast.
				CategoryBar.BarMetaData barMetaData = (CategoryBar.BarMetaData)bar.MetaData;
				if (this.m_select_category_manager != null)
				{
					this.m_select_category_manager.furniture_category = barMetaData.category;
				}
				if (this.m_callback != null)
				{
					this.m_callback();
				}
			}
		}
	}
}
