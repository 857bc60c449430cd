/*
 * Drives the shop's frame: the title text, a back button whose icon switches between a close look
 * and a back look, the gem and ticket counts with their show toggles, and a loading mark. Callers
 * subscribe to the exposed button events and push values in through the setters. The component
 * keeps nothing beyond its serialized references, so each setter simply overwrites what was shown.
 */
using UnityEngine;
using UnityEngine.UI;
using UGUI;

namespace PaidShop
{
	//----------------------------------------------------
	//
	//枠エリア（タイトル、戻る／閉じるボタン、ジェム・チケット所持数）
	//
	//----------------------------------------------------
	public class PaidShopFrameArea : MonoBehaviour
	{
		/// <summary>
		/// Which look the back button takes; both send onClickClose.
		/// </summary>
		public enum ButtonType
		{
			/// <summary>
			/// Close shows the close icon and Back shows the back icon; SetBackButton sets both
			/// icons on each call.
			/// </summary>
			Close,
			Back,
		}

		[SerializeField] private Text _titleText;
		private Text titleText { get { return this._titleText; } }

		[SerializeField] private Button _backButton;
		private Button backButton { get { return this._backButton; } }

		[SerializeField] private GameObject _closeIcon;
		private GameObject closeIcon { get { return this._closeIcon; } }

		[SerializeField] private GameObject _backIcon;
		private GameObject backIcon { get { return this._backIcon; } }

		[SerializeField] private Button _killButton;
		private Button killButton { get { return this._killButton; } }

		[SerializeField] private GameObject _gemRoot;
		private GameObject gemRoot { get { return this._gemRoot; } }

		[SerializeField] private Text _gemText;
		private Text gemText { get { return this._gemText; } }

		[SerializeField] private Button _addGemButton;
		private Button addGemButton { get { return this._addGemButton; } }

		[SerializeField] private GameObject _ticketRoot;
		private GameObject ticketRoot { get { return this._ticketRoot; } }

		[SerializeField] private Text _ticketText;
		private Text ticketText { get { return this._ticketText; } }

		[SerializeField] private GameObject _loadingRoot;
		private GameObject loadingRoot { get { return this._loadingRoot; } }

		/// <summary>
		/// The buttons' own events, so listeners added here fire on the real click with no relay.
		/// </summary>
		public Button.ButtonClickedEvent onClickClose { get { return this.backButton.onClick; } }
		/// <summary>
		/// These are the buttons' own UnityEvents, so adding the same listener twice makes it run
		/// twice per click.
		/// </summary>
		public Button.ButtonClickedEvent onClickAddGem { get { return this.addGemButton.onClick; } }
		public Button.ButtonClickedEvent onClickKill { get { return this.killButton.onClick; } }

		public void SetTitle(string title)
		{
			this.titleText.text = title;
		}

		public void SetBackButton(ButtonType type)
		{
			// Each icon is compared with type on its own, so any value other than Close and Back
			// hides both icons.
			this.closeIcon.SetActive(type == ButtonType.Close);
			this.backIcon.SetActive(type == ButtonType.Back);
		}

		public void SetGem(int gem, int ticket)
		{
			// int.ToString writes plain digits with no group separators, and a negative value
			// keeps its minus sign.
			this.gemText.text = gem.ToString();
			this.ticketText.text = ticket.ToString();
		}

		public void SetGemEnable(bool isEnableGem, bool isEnableTicket)
		{
			// The two roots toggle independently, and hiding one leaves its text as SetGem last
			// set it.
			this.gemRoot.SetActive(isEnableGem);
			this.ticketRoot.SetActive(isEnableTicket);
		}

		/// <summary>
		/// Shows the loading mark while shop images are still being fetched.
		/// </summary>
		public void SetLoadingState(bool isLoading)
		{
			this.loadingRoot.SetActive(isLoading);
		}
	}
}
