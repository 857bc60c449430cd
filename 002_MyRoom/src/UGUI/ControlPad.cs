/*
 * Groups the on-screen stick, page-change button, skill buttons and emote button under one
 * component, exposing them read-only and switching their input on or off together. Awake creates
 * the touch screen and clears the skill buttons. Static helpers read pad axes and buttons, with
 * keyboard axes or keys as fallbacks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
	public class ControlPad : MonoBehaviour
	{
		public TouchScreen touchScreen { get; private set; }

		public TouchStick touchStick { get { return _touchStick; } }
		public ChangeTouchButton pageChangeButton { get { return _pageChangeButton; } }
		public SkillTouchButton[] skillButtons { get { return _skillButtons; } }
		public EmoChangeButton emoChangeButton { get { return _emoChangeButton; } }
		public GameObject skillRoot { get { return _skillRoot; } }

		[SerializeField] TouchStick _touchStick;
		[SerializeField] ChangeTouchButton _pageChangeButton;
		[SerializeField] SkillTouchButton[] _skillButtons;
		[SerializeField] EmoChangeButton _emoChangeButton;
		[SerializeField] GameObject _skillRoot;		// スキル関連のUI(スキルランプも含めて)

		public bool inputEnable
		{
			get
			{ 
				// True when any listed component is enabled, or when every skill button is; an
				// empty skill array counts as all enabled.
				return 
				enabled || 
				touchScreen.enabled ||
				touchStick.enabled ||
				pageChangeButton.enabled ||
				System.Array.TrueForAll(skillButtons, button => button.enabled);
			}
			// touchScreen is assigned in Awake, so setting this before Awake runs would
			// dereference null.
			set
			{			   
				enabled = value;
				touchScreen.enabled = value;
				touchStick.enabled = value ;
				pageChangeButton.enabled = value ;
				System.Array.ForEach(skillButtons, button => button.enabled = value);
				TouchButtonManager.Reset();//スティック、ボタン系のタッチ入力を解除
				touchStick.ResetStick();//スティックを常に初期位置に戻す
			}
		}

		void Awake()
		{
			touchScreen = TouchScreen.Create();
			System.Array.ForEach(skillButtons, button=> button.SetNone());
		}

		// キー割り当てての入力軸を返す
		static Vector2 GetSideInput()
		{
			float SideX = PadInput.GetAxis(PadInput.Axes.Horizontal);
			// 入力で＋だと向かう方向が変わるので反転する
			float SideY = -PadInput.GetAxis(PadInput.Axes.Vertical);
			// Each pad axis wins unless it reads exactly zero; e.g. pad X 0 and keyboard
			// Horizontal 0.5 give x 0.5.
			return new Vector2(
					SideX != 0.0f ? SideX : Input.GetAxis( "Horizontal" ),
					SideY != 0.0f ? SideY : Input.GetAxis( "Horizontal2" )
					);
		}

		// 上下キーから上下入力を返す
		static Vector2 GetUpDownInput()
		{
			return new Vector2(
					PadInput.GetAxis(PadInput.Axes.Horizontal2),
					PadInput.GetAxis(PadInput.Axes.Vertical2)
					);
		}

		// カメラの上下入力を返す
		static float GetCameraInput()
		{
			// Left gives +10 per second scaled by frame time, e.g. 0.2 at deltaTime 0.02; right
			// gives the negative only when left is not held.
			float CameraInput = PadInput.GetButton( PadInput.Axes.CameraLeft ) ? 10.0f * Time.deltaTime : 0.0f;
			if( CameraInput == 0.0f ) {
				CameraInput = PadInput.GetButton(PadInput.Axes.CameraRight) ? -10.0f * Time.deltaTime : 0.0f;
			}
			if( CameraInput == 0.0f ) {
				// This fallback is multiplied by 5 without Time.deltaTime, so it scales per frame,
				// not per second.
				CameraInput = ( Input.GetAxis( "Horizontal3" ) ) * 5f;
			}
			return CameraInput;
		}

		// エモ変更ボタンが押されているか
		static bool GetEmoChange()
		{
			return PadInput.GetButtonDown( PadInput.Axes.EmoChange );
		}

		//決定ボタンが押されているか
		static bool GetDecide()
		{
			// Fires only on the frame the pad button or E goes down; GetCancel reads the release
			// of the same inputs.
			bool CheckDicide = PadInput.GetButtonDown( PadInput.Axes.EmoShortcut );
			CheckDicide = CheckDicide || Input.GetKeyDown(KeyCode.E); 
			return CheckDicide;
		}

		//キャンセルボタンが離されたか
		static bool GetCancel()
		{
			bool CheckUp = PadInput.GetButtonUp( PadInput.Axes.EmoShortcut );
			CheckUp = CheckUp || Input.GetKeyUp(KeyCode.E); 
			return CheckUp;
		}
	}
}
