/*
 * Keeps a pointer icon beside a target RectTransform, docked at one of nine spots on the target's
 * world rectangle and turned to match. Create builds it on the item-caption canvas layer, and Init
 * stores the target, sets the dock (which places the icon at once) and rewinds the icon's child
 * tweeners. Each Update shows the icon while the target is active in the hierarchy and moves it
 * only when the target has moved. The object destroys itself after Duration seconds of visible
 * time, when the target hides after being shown if DestroyWhenHidden is set, or when the target is
 * gone.
 */
using UnityEngine;
using uTools;
using UGUI;
using UI = UGUI;
namespace Torrelix.AutoGuide
{
	public class UIAutoGuideFocus_UGUI : MonoBehaviour
	{
		public enum DockType
		{
			TopLeft,
			Top,
			TopRight,
			Left,
			Center,
			Right,
			BottomLeft,
			Bottom,
			BottomRight,
		}

		//表示するアイコン本体
		[SerializeField]
		private RectTransform focusIcon;
		//フォーカスを当てる対象のトランスフォーム
		private RectTransform focusTargetTransform;
		//表示時間(これを過ぎたら破棄する。Durationが0以下の場合破棄しない)
		public float Duration = -1;
		//一度表示された後に非表示になったら破棄する。
		public bool DestroyWhenHidden;
		
		//一度表示されたか？
		private bool shownOnce;
		
		//対象が表示されている時間。
		private float currentTime;
		
		//ドッキングポジション指定
		private DockType _dockPosition;

		/// <summary>
		/// Starts at Vector3.zero, but Init's DockPosition assignment has already placed the icon,
		/// so a target resting at the origin is still in place.
		/// </summary>
		private Vector3 prevPosition;

		//対象ゲームオブジェクト
		public GameObject FocusTarget
		{
			get
			{
				if (focusTargetTransform)
				{
					return focusTargetTransform.gameObject;
				}
				return null;
			}
		}

		public DockType DockPosition
		{
			get
			{
				return _dockPosition;
			}
			set
			{
				_dockPosition = value;
				UpdatePosition();
			}
		}

		//インスタンス生成
		public static UIAutoGuideFocus_UGUI Create(RectTransform focusTarget, DockType type = DockType.Center)
		{
			UIAutoGuideFocus_UGUI instance = UGUI.UIUtil.CreateUI<UIAutoGuideFocus_UGUI>("AutoGuideGuidePointer", CanvasManager.Layer.ItemCaption);
			instance.Init(focusTarget, type);
			return instance;
		}

		//初期化処理
		private void Init(RectTransform focusTarget, DockType type)
		{
			//フォーカス対象のトランスフォームを設定
			focusTargetTransform = focusTarget;

			// Init clears this flag, so a caller must set it after Create returns.
			DestroyWhenHidden = false;
			currentTime = 0;

			DockPosition = type;

			Tweener[] tweeners = focusIcon.GetComponentsInChildren<Tweener>(true);
			for (int i = 0; i < tweeners.Length; i++)
			{
				Tweener tweener = tweeners[i];
				tweener.ResetToBeginning();
			}

		}

		//更新処理
		private void Update()
		{
			//ターゲットが表示されているなら表示設定
			if (FocusTarget && FocusTarget.activeInHierarchy)
			{
				//表示時間を超えたら破棄する
				if (Duration > 0)
				{
					// Time counts only on frames when the target is active, so hidden time doesn't
					// count toward Duration.
					currentTime += Time.deltaTime;
					if (currentTime >= Duration)
					{
						Destroy(this.gameObject);
						return;
					}
				}
				shownOnce = true;
				//対象が移動していない間は位置を更新しない。
				if (prevPosition == focusTargetTransform.position)
				{
					// The icon is still activated here, so a target that is hidden and shown again
					// at the same spot shows the icon again.
					focusIcon.gameObject.SetActive(true);
					return;
				}
				prevPosition = focusTargetTransform.position;
				UpdatePosition();
				focusIcon.gameObject.SetActive(true);
			}
			else
			{
				focusIcon.gameObject.SetActive(false);
				//一度表示された後に非表示になり、フラグが立っているなら破棄する。
				if (DestroyWhenHidden && shownOnce)
				{
					Destroy(this.gameObject);
					return;
				}
			}
		}

		//遅延更新処理
		private void LateUpdate()
		{
			// Unity's null check is also true for a destroyed target, which removes the pointer
			// along with it.
			if (!FocusTarget)
			{
				Destroy(this.gameObject);
			}
		}

		//ターゲットの位置に合わせる
		public void UpdatePosition()
		{
			if (!focusTargetTransform)
			{
				return;
			}
			Vector3[] corners = new Vector3[4];
			focusTargetTransform.GetWorldCorners(corners);
			//左下、左上、右上、右下の順にコーナーが配列に入る

			//表示したい場所に合わせて、座標を指定する。
			//矢印の向きも合わせる。
			Vector3 point;
			float rot;
			switch (DockPosition)
			{
				// Angles are z rotations; for example, Top uses the midpoint of the top-left and
				// top-right corners with 180.
				case DockType.TopLeft:
					point = corners[1];
					rot = 225;
					break;
				case DockType.Top:
						point = (corners[2] + corners[1]) * 0.5f;
						rot = 180;
						break;
				case DockType.TopRight:
					point = corners[2];
					rot = 135;
					break;
				case DockType.Left:
						point = (corners[1] + corners[0]) * 0.5f;
						rot = 270;
						break;
				case DockType.Center:
						// Averaging the opposite corners 1 and 3 gives the rectangle's center.
						point = (corners[1] + corners[3]) * 0.5f;
						rot = 0;
						break;
				case DockType.Right:
						point = (corners[3] + corners[2]) * 0.5f;
						rot = 90;
						break;
				case DockType.BottomLeft:
					point = corners[0];
					rot = 315;
					break;
				case DockType.Bottom:
						point = (corners[3] + corners[0]) * 0.5f;
						rot = 0;
						break;
				case DockType.BottomRight:
					point = corners[3];
					rot = 45;
					break;
				default:
					point = Vector3.zero;
					rot = 0;
					break;
			}

			focusIcon.position = point;
			focusIcon.localEulerAngles = new Vector3(0, 0, rot);

		}
		
	}
}
