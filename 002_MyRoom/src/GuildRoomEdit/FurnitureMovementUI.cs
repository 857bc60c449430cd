/*
 * Runs the on-screen UI for moving one piece of furniture. MovementSrart loads the furniture's
 * prefab, spawns it, turns the camera and input toward it and hands it to the move manager. From
 * then on, Update drives the move manager each frame and shows the OK or NG sprite depending on
 * whether the spot is valid. Placing it, or confirming a cancel, gives the camera and input back
 * to the player, destroys the panel and reports true or false through the callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoomEdit
{
	public class FurnitureMovementUI : UiPanelControl {
		[SerializeField]
		private GameObject m_placement_button = null;
		[SerializeField]
		private GameObject m_cancel_button = null;
		[SerializeField]
		private UISprite m_placement_ok_sprite = null;
		[SerializeField]
		private UISprite m_placement_ng_sprite = null;
		[SerializeField]
		private Vector2 m_ok_button_position = Vector2.zero;
		[SerializeField]
		private Vector2 m_cancel_button_position = Vector2.zero;

		/// <summary>
		/// Set by MovementSrart and called with true after placement or false after a confirmed
		/// cancel.
		/// </summary>
		System.Action<bool> m_call_back = null;
		/// <summary>
		/// Stays null until MovementSrartTask runs, which keeps Update idle until then.
		/// </summary>
		IFurnitureMoveManager m_move_manager=null;

		/// <summary>
		/// While this is set, a second cancel dialog cannot open. OnBackKey tests it with Unity's
		/// object truth check, and OnChildClick compares it with null.
		/// </summary>
		YesNoWindowWithMultiMessage m_cancel_dialog = null;

		static public FurnitureMovementUI Create() {
			GameObject top_ui = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui_guild_furniture_move", false);
			return top_ui.GetComponent<FurnitureMovementUI>();
		}

		void Start() {
			// The panel holds no focus: the back key reaches it by its inputEvent.
			inputEvent += BackEvent;
			Vector2 ui_size = new Vector2(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight);
			// Buttons are placed from the bottom-right corner of the UI root. For a 1280 by 720
			// root and an offset of (-100, 80), the button lands at (540, -280).
			m_placement_button.transform.localPosition = new Vector3(ui_size.x * 0.5f + m_ok_button_position.x, -ui_size.y * 0.5f + m_ok_button_position.y, m_placement_button.transform.localPosition.z);
			m_cancel_button.transform.localPosition = new Vector3(ui_size.x * 0.5f + m_cancel_button_position.x, -ui_size.y * 0.5f + m_cancel_button_position.y, m_cancel_button.transform.localPosition.z);
		}

		void Update() {
			if ( m_move_manager == null ) return;

			m_move_manager.Update();

			bool is_placement = m_move_manager.CanPlacement();
			m_placement_ok_sprite.gameObject.SetActive(is_placement);
			m_placement_ng_sprite.gameObject.SetActive(!is_placement);
		}

		public void MovementSrart(System.Action<bool> dst, GuildRoom.Furniture furniture, IEditManager edit_manager, IFurnitureMoveManager move_manager) {
			StartCoroutine(MovementSrartTask(dst, furniture, edit_manager, move_manager));
		}

		IEnumerator MovementSrartTask(System.Action<bool> dst, GuildRoom.Furniture furniture, IEditManager edit_manager, IFurnitureMoveManager move_manager) {
			m_call_back = dst;
			m_move_manager = move_manager;

			UnityEngine.Object prefab = null;

			FurnitureElement element = furniture.furniture_element;
			if(element != null) {
				yield return AssetBundleManager.LoadResourceStart(
						( string path, UnityEngine.Object o) => {
							prefab = o;
							// If the panel was destroyed during the load, Unity's bool check makes
							// this false, so the prefab is dropped.
							if ( !this ) prefab = null;
						},
						element.resource_path, AssetBundleManager.UnloadTiming.SceneLoad, AssetBundleManager.LOAD_PRIORITY.NORMAL);

				// When the resource is missing or the panel is gone, the task ends without
				// spawning anything, so the move manager never starts.
				if ( !prefab ) yield break;

				GameObject floor_object = GameObject.Instantiate( prefab ) as GameObject;

				// Camera and input now follow the spawned furniture; placement, cancel and
				// OnDestroy each switch them back.
				PlayerController.inst.is_camera_man = true;
				PlayerCamera.inst.SetTarget( floor_object.transform );
				UIManager.stickActive = true;
				UIManager.touchScreenActive = true;

				// From here on, Update advances this manager and reflects its placement check
				// every frame.
				move_manager.MovementSrart(furniture, floor_object);
			}

			yield break;
		}

		public override void OnChildClick( GameObject component ) {
			if( component == m_placement_button ) {
				// Placement is refused while the spot is invalid, which is the same test that
				// shows the NG sprite.
				if( !m_move_manager.CanPlacement() ) return;
				m_move_manager.PlacementFurniture();
							PlayerController.inst.is_camera_man = false;
							PlayerCamera.inst.SetTarget( PlayerController.inst.transform );
							UIManager.touchScreenActive = false;
							UIManager.stickActive = false;

							// Unity defers Destroy to the end of the frame, so the callback below
							// still runs, and OnDestroy then resets the camera again.
							Destroy(this.gameObject);
							m_call_back(true);
			}else if( component == m_cancel_button ) {
				if( m_cancel_dialog != null ) return;
				// Cancelling needs confirmation; only a yes result abandons the move and closes
				// the panel.
				m_cancel_dialog = YesNoWindowWithMultiMessage.Create( ( bool result ) => {
					if( result ) {
						m_move_manager.PlacementCancel();

							PlayerController.inst.is_camera_man = false;
							PlayerCamera.inst.SetTarget( PlayerController.inst.transform );
							UIManager.touchScreenActive = false;
							UIManager.stickActive = false;

							Destroy(this.gameObject);
							m_call_back(false);
					}
				}, StringTable.GetStringTable( (StringTable.TableData)4827 ), StringTable.GetStringTable( (StringTable.TableData)4828 ), StringTable.GetStringTable( (StringTable.TableData)4827 ), StringTable.GetStringTable( (StringTable.TableData)2 ));
			}
		}

		public override void OnBackKey() {
			if (m_cancel_dialog) return;
			// The back key opens the same confirmation as the cancel button.
			m_cancel_dialog = YesNoWindowWithMultiMessage.Create( ( bool result ) => {
				if( result ) {
					m_move_manager.PlacementCancel();

					PlayerController.inst.is_camera_man = false;
					PlayerCamera.inst.SetTarget(PlayerController.inst.transform);
					UIManager.touchScreenActive = false;
					UIManager.stickActive = false;

					Destroy(this.gameObject);
					m_call_back(false);
				}
			}, StringTable.GetStringTable((StringTable.TableData)4827), StringTable.GetStringTable((StringTable.TableData)4828), StringTable.GetStringTable((StringTable.TableData)4827), StringTable.GetStringTable((StringTable.TableData)2));
			
		}

		/// <summary>
		/// Gives the camera back to the player however the panel ends, including when it is
		/// destroyed without placing or cancelling.
		/// </summary>
		void OnDestroy() {
			PlayerController.inst.is_camera_man = false;
			PlayerCamera.inst.SetTarget(PlayerController.inst.transform);
		}
    }
}
