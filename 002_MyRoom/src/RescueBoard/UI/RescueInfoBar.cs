/*
 * Exposes one rescue bar's room name, count and creator labels through read-only properties, next
 * to a freely settable Index.
 */
using UnityEngine;

namespace RescueBoard.UI {
	public class RescueInfoBar : MonoBehaviour {
		[SerializeField] private UILabel roomNameLabel = null;
		[SerializeField] private UILabel numLabel = null;
		[SerializeField] private UILabel roomCreatorNameLabel = null;
		public int Index { get; set; }

		public UILabel RoomNameLabel { get { return this.roomNameLabel; } }
		public UILabel NumLabel { get { return this.numLabel; } }
		public UILabel RoomCreateNameLabel { get { return this.roomCreatorNameLabel; } }
	}
}
