/*
 * Shows an NPC's name and an optional icon in a UI panel that floats above the NPC. Create
 * instantiates the panel under a parent RectTransform and binds it to an NPCController. The
 * overridden properties then tell the base panel whether the owner still exists, whether to show
 * the panel, and which 3D point to anchor it to.
 */
using UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace OverheadPanel
{
	public class OverheadPanelNPC : OverheadPanelAbstract
	{
		[SerializeField]
		private Text _nameLabel;
		private Text nameLabel { get { return this._nameLabel; } }

		[SerializeField] 
		private AtlasImage _iconImage;
		private AtlasImage iconImage { get { return this._iconImage; } }
		
		NPCController controller;
		RectTransform rectTra;

		public string npcName { set {
			nameLabel.text = UIUtil.GetModifiedMessage(value);
		} }
		
		
		public string iconName { set {
			// A null or empty icon name hides the icon object instead of loading a sprite.
			if (string.IsNullOrEmpty(value))
			{
				iconImage.gameObject.SetActive(false);
			}
			else
			{
				AtlasResources.inst.SetMainSpriteAtlas(iconImage, value);
				iconImage.gameObject.SetActive(true);
			}
		} }
		
		/// <summary>
		/// Uses Unity's object-to-bool conversion, so an unset or destroyed controller reads as
		/// false.
		/// </summary>
		public override bool   existOwner { get { return   controller; } }
		public override bool   dispEnable { get { return   controller.isRendering; } }
		public override bool   lerpPosition { get { return false; } }
		public override Vector3 position3D { get {
			Vector3 add3D = this.controller.transform.position;
			// The anchor is raised by the NpcElement's height so the panel sits above the NPC
			// rather than at its feet.
			add3D.y += controller.NpcElement.tall;
			return add3D;
		} }
		public override RectTransform rectTransform { get { return rectTra; } }

		public static OverheadPanelNPC Create(NPCController controller, RectTransform parent)
		{
			var panel = UIUtil.CreateUI<OverheadPanelNPC>(COP(@"utz_zkmx[gn{sK"), parent);
			panel.name = controller.NpcElement.name;
			panel.controller = controller;
			panel.rectTra = panel.RectTransform();
			return panel;
		}
		
		
	}
}
