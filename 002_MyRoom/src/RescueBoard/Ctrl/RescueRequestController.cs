/*
 * Runs a one-shot rescue request for a room from a button on the player's overhead panel. Create
 * sets the room uid, and each click starts RequestRescue. That coroutine greys the background,
 * awaits the server exchange, shows a confirmation window and greys the label once the window
 * closes.
 */
using System.Collections;
using System.Collections.Generic;
using UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace RescueBoard.Ctrl {
	/// <summary>
	/// 「救助依頼をだす」ボタンビュー
	/// </summary>
	public class RescueRequestController : MonoBehaviour {

		[SerializeField] private Text rescueIconLabel = null;
		[SerializeField] private Image backSprite = null;
		[SerializeField] private Button _button = null;

		/// <summary>
		/// Set when the request begins and never cleared, so every later click does nothing.
		/// </summary>
		bool done = false;

		long roomUid;

		Button button { get { return _button; } }

		private void Awake() {
			this.rescueIconLabel.text = StringTable.GetStringTable(StringTable.TableData.K_HUD_RESCUE_BUTTON);
			button.onClick.AddListener(OnClick);
		}

		void OnClick() {
			if (done) {
				return;
			}

			StartCoroutine(RequestRescue());
		}

		public static RescueRequestController Create(long room_uid) {
			var ui = UIUtil.CreateUI<RescueRequestController>(DescriptionUIPath.RESCUE_REQUEST_PATH, PlayerController.inst.overheadPanel.rectTransform);
			ui.roomUid = room_uid;
			return ui;
		}

		IEnumerator RequestRescue() {
			done = true;
			backSprite.color = Color.gray;

			yield return NetManager.inst.ExchangePacket<ReliefSetingsResponsePacket>(
				(res) => {
					// 返ってきた
				}, new ReliefSetingsRequestPacket(roomUid, true));

			OkWindowExec okw = OkWindowExec.Create(
				(result) => {
				},
				StringTable.GetStringTable(StringTable.TableData.K_HUD_RESCUE_BUTTON),
				StringTable.GetStringTable(StringTable.TableData.K_HUD_RESCUE_CONFIRM_CONTENT));

			// A destroyed Unity object tests false, so this waits until the confirmation window is
			// closed.
			yield return new WaitWhile(() => okw);

			this.rescueIconLabel.color = Color.gray;
		}
	}
}
