/*
 * Shows a result window for one furniture item. SetFurniture looks the item up by id and fills the
 * message, name, icon and status preview. Start sets the fixed texts, builds focus and plays a UI
 * effect. In Awake the OK button, which is the grandparent of its label, gets a
 * ChangeWindowComponent set with this window and 19. Its window factory comes from
 * SetWindowFactory, and OK and the back key both run that button's command.
 */
using System;
using UnityEngine;

namespace GuildRoom
{
	public class CreateCompliteWindow : UiPanelControl
	{
		[SerializeField]
		private UILabel m_title_label;
		[SerializeField]
		private UILabel m_message_label1;
		[SerializeField]
		private UILabel m_item_name_label;
		[SerializeField]
		private UISprite m_icon_sprite;
		[SerializeField]
		private UILabel m_message_label2;
		[SerializeField]
		private UILabel m_ok_button_label;
		[SerializeField]
		private StatusPreviewUI m_status_preview;
		private UIFocusableComponent m_focus;
		public static readonly string kResourcePath = Belmeren.CipherString.Get(18599210u);
		protected override void Awake()
		{
			base.Awake();
			this.m_ok_button_label.transform.parent.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(this.gameObject, 19);
		}
		/// <summary>
		/// Relies on the ChangeWindowComponent added in Awake, so call it only after the window has
		/// been instantiated.
		/// </summary>
		public void SetWindowFactory(IWindowFactory factory)
		{
			this.m_ok_button_label.transform.parent.parent.GetComponent<ChangeWindowComponent>().window_factory = factory;
		}
		public void SetFurniture(int id)
		{
			FurnitureElement furnitureElement = GlobalResources.GLOBAL_RESOURCES.furnitureData.Find(id);
			// An unknown id leaves the labels, icon and preview untouched instead of failing.
			if (furnitureElement != null)
			{
				// The table entry is used as a format string, with the furniture name as its first
				// argument.
				this.m_message_label1.text = string.Format(StringTable.GetStringTable(StringTable.TableData.UI_MOJI_KENTIKU_05_01), furnitureElement.name);
				this.m_item_name_label.text = furnitureElement.name;
				AtlasResources.inst.SetItemSpriteAtlas(this.m_icon_sprite, furnitureElement.icon_name);
				FurnitureStatusPreveiwInfo info = new FurnitureStatusPreveiwInfo(id);
				this.m_status_preview.SetInfo(info);
			}
		}
		private void Start()
		{
			// Links the OK button back to this panel through panelControll before focus is built.
			this.m_ok_button_label.transform.parent.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			this.m_title_label.text = StringTable.GetStringTable(StringTable.TableData.UI_MOJI_KENTIKU_05_06);
			this.m_message_label2.text = StringTable.GetStringTable(StringTable.TableData.UI_MOJI_KENTIKU_05_02);
			this.m_ok_button_label.text = StringTable.GetStringTable(StringTable.TableData.UI_COMMON_HAI);
			this.UpdateFocusObjects();
			UIEffect effect = UIEffect.Create();
			effect.transform.parent = this.gameObject.transform;
			// The callback turns off autoDestroy on the effect it creates. The effect is parented
			// to this window, so destroying the window also destroys it. The effect name comes
			// from Belmeren.CipherString.
			effect.AddEffect(delegate(EffectController result)
			{
				result.autoDestroy = false;
			}, Belmeren.CipherString.Get(3101985320u), 0f, 0f);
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
			// Runs the OK button's command directly, so the back key does whatever pressing OK
			// does.
			this.m_ok_button_label.transform.parent.parent.gameObject.GetComponent<ButtonCommandComponent>().Execute();
		}
		private void UpdateFocusObjects()
		{
			System.Collections.Generic.List<GameObject> list = new System.Collections.Generic.List<GameObject>();
			list.Add(this.m_ok_button_label.transform.parent.parent.gameObject);
			list.AddRange(this.m_status_preview.GetFocusObjects());
			if (this.m_focus != null)
			{
				// DestroyImmediate removes the old focus at once, so it never exists alongside the
				// new one being created on the next line.
				UnityEngine.Object.DestroyImmediate(this.m_focus.gameObject);
			}
			this.m_focus = UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
		}
	}
}
