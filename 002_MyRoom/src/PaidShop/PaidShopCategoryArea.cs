/*
 * Unity component for the shop's category area. It exposes its serialized category cells and the
 * help button's click event, and on Awake it fills the help text from the string table.
 */
using UnityEngine;
using UnityEngine.UI;
using UGUI;

namespace PaidShop
{
	//----------------------------------------------------
	//
	//カテゴリー
	//
	//----------------------------------------------------
	public class PaidShopCategoryArea : MonoBehaviour
	{
		[SerializeField] private GameObject _categoryRoot;
		private GameObject categoryRoot { get { return this._categoryRoot; } }

		[SerializeField] private Button _helpButton;
		private Button helpButton { get { return this._helpButton; } }

		[SerializeField] private Text _helpText;
		private Text helpText { get { return this._helpText; } }

		[SerializeField] private PaidShopCategoryCell[] _categoryList;
		public PaidShopCategoryCell[] categoryList { get { return this._categoryList; } }

		/// <summary>
		/// Returns the button's own event, so listeners added here attach directly to the help
		/// button. Reading it with no button assigned in the inspector throws.
		/// </summary>
		public Button.ButtonClickedEvent onClickHelp { get { return this.helpButton.onClick; } }

		private void Awake()
		{
			this.SetText();
		}

		private void SetText()
		{
			this.helpText.text = StringTable.GetStringTable(StringTable.TableData.Common_AboutSpeedPoint);
		}
	}
}
