/*
 * Shows a portal's name label above the portal, but only while the local player is close to it.
 * Create binds the panel to a PortalController. dispEnable measures horizontal distance to the
 * player, and position3D lifts the anchor by the portal's name height.
 */
using UGUI;
using UnityEngine.UI;

namespace OverheadPanel
{
	public class OverheadPanelPortal : OverheadPanelAbstract
	{
		
		[UnityEngine.SerializeField]
		private Text _nameLabel;
		private Text nameLabel { get { return this._nameLabel; } }

		PortalController controller;
		UnityEngine.RectTransform rectTra;

		public string portalName { set { nameLabel.text = UIUtil.GetModifiedMessage(value); } }
		public UnityEngine.Color nameColor { set { nameLabel.color = value; } }

		public override bool   existOwner { get { return   controller; } }
		public override bool   dispEnable { get {
			// With no local player there is nothing to measure from, so the label stays hidden.
			if (PlayerController.inst == null)		return false;
			var diff = PlayerController.inst.transform.position - this.controller.transform.position;
			// Height is zeroed so only horizontal distance counts. The limit 225 is 15 squared, so
			// an offset of 9 and 12 gives 81+144=225 and stays hidden, while anything nearer
			// shows.
			diff.y = 0f;
			return diff.sqrMagnitude < 225.0f;
		} }
		public override bool   lerpPosition { get { return false; } }
		public override UnityEngine.Vector3 position3D { get {
			var add3D = this.controller.transform.position;
			add3D.y += controller.DispNameTall;
			return add3D;
		} }
		public override UnityEngine.RectTransform rectTransform { get { return rectTra; } }

		public static OverheadPanelPortal Create(PortalController controller, UnityEngine.RectTransform parent)
		{
			var panel = UIUtil.CreateUI<OverheadPanelPortal>(COP(@"y{uxL`Z{p`lf"), parent);
			panel.name = controller.name;
			panel.controller = controller;
			panel.rectTra = panel.RectTransform();
			return panel;
		}
		
		
	}
}
