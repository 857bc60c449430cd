/*
 * Keeps the uGUI layer objects as children of one persistent CanvasManager, stacked so that a
 * later sibling draws in front. Each layer is created by name on first use and inserted in enum
 * order. Layers can be shown or hidden by flag mask, and Reset clears their screens. Update routes
 * the back key to the front-most panel that accepts it. UpdateCanvasSize scales the canvas to a
 * fixed reference height.
 */
using System;
using System.Linq;
using UnityEngine;

namespace UGUI
{
	/// <summary>
	/// uGUI の画面を描く順に重ねるレイヤーの管理. 後ろのレイヤーほど手前に描かれる.
	/// </summary>
	public class CanvasManager : MonoBehaviour
	{
		/// <summary>レイヤー. 奥から手前の順 (課金ショップ (SystemMenu) の上にその画面やダイアログが重なる).</summary>
		[Flags]
		public enum Layer
		{
			/// <summary>
			/// Each layer is a single bit, so masks such as After3D and All can be passed to
			/// SetLayerVisible. The numeric order is the stacking order that GetLayer applies.
			/// </summary>
			BACKGROUND = 1 << 0,
			UNDER_SCREEN_OVERLAY = 1 << 1,
			HUD = 1 << 2,
			LAYER_1_SHIELD = 1 << 3,
			SystemMenu = 1 << 4,
			Content = 1 << 5,
			UI = 1 << 6,
			Normal2 = 1 << 7,
			Window_3 = 1 << 8,
			Depth2 = 1 << 9,
			PVP_EFFECT = 1 << 10,
			PopUp = 1 << 11,
			PopUpFront = 1 << 12,
			DialogMin = 1 << 13,
			Dialog = 1 << 14,
			PaidShopDialog = 1 << 15,
			MODAL_2 = 1 << 16,
			MESSAGE = 1 << 17,
			Information = 1 << 18,
			ItemCaption = 1 << 19,
			OVERLAY_UI = 1 << 20,
			OVER_BINBAN = 1 << 21,
			COMMON_SYSTEM = 1 << 22,
			System = 1 << 23,
			SYSTEM_ERROR = 1 << 24,
			LOAD = 1 << 25,
			Top = 1 << 26,
			BLUR_MOST_FRONT = 1 << 27,
			Static = 1 << 28,

			/// <summary>3D の後に描くレイヤー(画面全体を覆う前景).</summary>
			After3D = SystemMenu | COMMON_SYSTEM | System | SYSTEM_ERROR | LOAD | Top | BLUR_MOST_FRONT,
			/// <summary>
			/// This sets bits 0 through 28, the same bits as every single layer above.
			/// </summary>
			All = (1 << 29) - 1,
		}

		/// <summary>基準の画面の大きさ(高さを合わせる).</summary>
		private static readonly Vector2 REFERENCE_SIZE = new Vector2(1920f, 1080f);

		private static CanvasManager s_Instance;

		public static CanvasManager instance
		{
			get
			{
				// The manager is made lazily on first access and survives scene loads.
				// AddComponent runs Awake, which assigns s_Instance as well.
				if (s_Instance == null)
				{
					var obj = new GameObject("CanvasManager");
					DontDestroyOnLoad(obj);
					s_Instance = obj.AddComponent<CanvasManager>();
				}
				return s_Instance;
			}
		}

		/// <summary>uGUI を描くカメラ.</summary>
		public Camera uiCamera;

		/// <summary>キャンバスの大きさ.</summary>
		public Vector2 canvasSize { get; private set; }

		/// <summary>画面の 1 ピクセルがキャンバスでいくつか.</summary>
		public float screenToCanvasScale { get; private set; }

		/// <summary>キャンバスの 1 単位が画面で何ピクセルか.</summary>
		public float canvasToDeviceScreenScale { get; private set; }

		private void Awake()
		{
			s_Instance = this;
			UpdateCanvasSize();
		}

		/// <summary>
		/// 戻るキー. NGUI のウインドウがフォーカスを持たない時 (UIFocusableComponent が受けない時) は、
		/// 手前に表示中の画面から順に渡し、受け取った (true を返した) ところで止める.
		/// HUD (MainUI、Top レイヤー) は画面が開いていない時のものなので、最後に渡す.
		/// </summary>
		private void Update()
		{
			// The back key goes to the uGUI panels only when no focusable component holds the
			// focus.
			if (UIFocusManager.IsBackKeyDown(gameObject) && UIFocusManager.NowFocusComponent == null)
			{
				// OrderBy places false before true, so MainUI panels come first. Being stable, it
				// keeps the hierarchy order of the rest, and the backward loop therefore asks
				// MainUI last.
				var panels = GetComponentsInChildren<UIPanel>().OrderBy((panel) => !(panel is MainUI)).ToArray();
				// HUD は inputEvent で受けるウインドウが表示中の時は何もしないので、押下はそのウインドウに残す.
				bool leftToInputEvent = UiPanelControl.isInputEventShown;
				int i = panels.Length - 1;
				// The loop stops at the first panel whose OnBackKey returns true. If no panel
				// takes the key, i ends at -1.
				for (; i >= 0 && !panels[i].OnBackKey(); i--)
				{
				}
				// When MainUI takes the key while an inputEvent window is shown, the press is not
				// claimed and is left to that window.
				if (i >= 0 && !(panels[i] is MainUI && leftToInputEvent))
				{
					UIFocusManager.TakeBackKey(panels[i].gameObject);
				}
			}
		}

		/// <summary>画面の大きさからキャンバスの大きさを求め直す. 高さを基準に合わせる.</summary>
		public void UpdateCanvasSize()
		{
			// A zero screen size falls back to the reference size. For example, a 1280x720 screen
			// gives screenToCanvasScale 1.5, canvasToDeviceScreenScale 0.667 and canvasSize
			// 1920x1080, while a 2340x1080 screen gives a scale of 1 and a canvasSize of
			// 2340x1080.
			float height = Screen.height > 0 ? Screen.height : REFERENCE_SIZE.y;
			float width = Screen.width > 0 ? Screen.width : REFERENCE_SIZE.x;
			screenToCanvasScale = REFERENCE_SIZE.y / height;
			canvasToDeviceScreenScale = height / REFERENCE_SIZE.y;
			canvasSize = new Vector2(width * screenToCanvasScale, REFERENCE_SIZE.y);
		}

		/// <summary>レイヤーの親. 初めて使う時に作り、奥から手前の順に並べる.</summary>
		public Transform GetLayer(Layer layer)
		{
			string name = layer.ToString();
			var found = transform.Find(name);
			if (found != null)
			{
				return found;
			}
			var obj = new GameObject(name, typeof(RectTransform));
			obj.transform.SetParent(transform, false);
			// The new layer's index is the number of existing layers with smaller enum values. For
			// example, with BACKGROUND, HUD and Dialog present, SystemMenu gets index 2, placing
			// it between HUD and Dialog. Children whose names are not layers are not counted.
			int index = 0;
			foreach (Transform child in transform)
			{
				Layer other;
				if (child != obj.transform && Enum.TryParse(child.name, out other) && other < layer)
				{
					index++;
				}
			}
			obj.transform.SetSiblingIndex(index);
			return obj.transform;
		}

		/// <summary>layers に含まれるレイヤーの表示を切り替える.</summary>
		public void SetLayerVisible(Layer layers, bool visible)
		{
			foreach (Transform child in transform)
			{
				Layer layer;
				// A child is switched when it matches any bit of the mask.
				if (Enum.TryParse(child.name, out layer) && (layers & layer) != 0)
				{
					child.gameObject.SetActive(visible);
				}
			}
		}

		/// <summary>すべてのレイヤーの画面を消し、表示を戻す. メイン UI と頭上パネルは残す (UIManager.CreateMainUI が一度だけ作り、AllUIDelete の後も使い続ける).</summary>
		public void Reset()
		{
			// Every layer is made active again, which undoes SetLayerVisible. Destroy takes effect
			// after the frame, so destroying children during the iteration does not disturb it.
			foreach (Transform layer in transform)
			{
				layer.gameObject.SetActive(true);
				foreach (Transform child in layer)
				{
					if (child.GetComponents<MainUI>().Length == 0 && child.GetComponents<OverheadPanel.OverheadPanelRoot>().Length == 0)
					{
						Destroy(child.gameObject);
					}
				}
			}
		}
	}
}
