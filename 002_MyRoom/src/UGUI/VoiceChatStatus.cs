/*
 * Voice chat icon that picks among loading, ready, disabled and hidden looks from VoiceChatManager
 * and PartyManager state. Every callback simply calls refreshState again, and a click opens the
 * voice chat window with the main UI hidden until the window is cancelled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
	public class VoiceChatStatus : MonoBehaviour
	{
		[SerializeField]
		private Image _loadingImage;
		[SerializeField]
		private Button _button;

		private Image loadingImage { get { return _loadingImage; } }
		private Button button { get { return _button; } }

		/// <summary>
		/// Exposes the button's own event so other code can add listeners next to the one added in
		/// Awake.
		/// </summary>
		public Button.ButtonClickedEvent onClick { get { return button.onClick; } }

		private void Awake()
		{
			onClick.AddListener(TransmitOnClick);
		}

		void Start()
		{
			refreshState();
		}

		void OnEnable()
		{
			refreshState();
		}

		void refreshState()
		{
			// Unity's overloaded bool is false for a destroyed component, so late callbacks after
			// destruction return here.
			if (!this)
			{
				return;
			}

			if (global::VoiceChatManager.Instance != null)
			{
				if (global::VoiceChatManager.Instance.InRoom)
				{
					//ボイスチャットの準備ができていれば表示(アイコン有効)
					loadingImage.gameObject.SetActive(false);
					button.gameObject.SetActive(true);
					button.targetGraphic.color = Color.white;
				}
				else
				{
					if (global::VoiceChatManager.Instance.IsConnecting)
					{
						//ボイスチャットの準備を行っている(アイコンが回転)
						loadingImage.gameObject.SetActive(true);
						button.gameObject.SetActive(false);

						//ロード中はボタンを灰色にする
						button.targetGraphic.color = Color.gray;
					}
					else
					{
						//エラー発生のためアイコン無効
						loadingImage.gameObject.SetActive(false);
						button.gameObject.SetActive(true);
						button.targetGraphic.color = Color.gray;
					}
				}
			}
			else
			{
				// With no manager, the button is hidden when the party is missing or empty,
				// otherwise shown grey.
				loadingImage.gameObject.SetActive(false);

				// IF 補助ボイスチャットのルーム内にプレイヤーがいない場合、
				// 非表示
				if (global::PartyManager.inst == null
					|| global::PartyManager.inst.memberInfoS == null
					|| global::PartyManager.inst.memberInfoS.Length == 0)
				{
					button.gameObject.SetActive(false);
					return;
				}

				//ボイスチャットの準備ができていないのでアイコン無効
				button.gameObject.SetActive(true);
				button.targetGraphic.color = Color.gray;
			}
		}

		public void VoiceChatOnInitializedCallback()
		{
			refreshState();
		}

		public void VoiceChatOnKillCallback()
		{
			refreshState();
		}


		//サーバにログインし、ルーム入室が完了したタイミングで呼び出される
		public void OnReadyToTalkCallback(bool isReady)
		{
			refreshState();
		}

		//現在のパーティ編成が変更された場合に呼び出す
		public void OnRefreshParty()
		{
			refreshState();
		}

		void TransmitOnClick()
		{
			// Shortcut buttons are cancelled and the main UI hidden first. The window gets a
			// callback that makes the main UI visible again on cancel.
			global::ShortCutManager.m_inst.AllButtonCancel();

			global::UIManager.MainUIVisible = false;

			System.Action dispCancelCallback = () => { global::UIManager.MainUIVisible = true; };

			global::VoiceChatWindow.Create(dispCancelCallback);
		}
	}
}
