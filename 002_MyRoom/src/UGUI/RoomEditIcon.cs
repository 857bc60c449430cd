/*
 * Creates a room-edit button for one menu kind and runs that kind's menu action when the button is
 * clicked, unless the player is dead.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
	/// <summary>
	/// 部屋編集用
	/// </summary>
	public class RoomEditIcon : MonoBehaviour
	{

		public MenuIconDatas.IconKind type
		{
			get;
			private set;
		}

		/// <summary>
		/// 生成
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public static RoomEditIcon Create(MenuIconDatas.IconKind type)
		{
			var icon = UIUtil.CreateUI<RoomEditIcon>("RoomEditIcon");
			icon.type = type;
			// The label shows the kind's name, passed through the message formatter.
			icon.label.text = UIUtil.GetModifiedMessage(MenuIcon.GetIconName(type));
			// Every kind gets the same room-edit sprite, whatever its type.
			AtlasResources.inst.SetMainSpriteAtlas(icon.image, "MenuIcon_RoomStyleEdit");
			return icon;
		}


		[SerializeField]
		private AtlasImage _image;
		private AtlasImage image { get { return _image; } }

		[SerializeField]
		private Text _label;
		private Text label { get { return _label; } }

		[SerializeField]
		private Button _button;
		private Button button { get { return _button; } }

		private void Awake()
		{
			// Registered once per instance in Awake, so each click runs ClickAction once.
			button.onClick.AddListener(ClickAction);
		}

		private void ClickAction()
		{
			if (!PlayerController.inst.IsDead)
			{
				MenuIconExec.IconClickAction(type);
			}
		}
	}
}
