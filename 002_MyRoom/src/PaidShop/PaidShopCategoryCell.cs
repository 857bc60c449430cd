/*
 * A category button cell that shows its category name, toggles a select image and the title
 * colour, and shows or hides a notify badge. On Awake it runs the base setup, then hides the
 * badge, takes its title from the serialized category type, and starts unselected. The badge state
 * has no field of its own; it is the badge object's active flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UGUI;

namespace PaidShop
{
	//----------------------------------------------------
	//
	//カテゴリーのセル
	//
	//----------------------------------------------------
	public class PaidShopCategoryCell : ButtonControlBase<PaidShopCategoryCell>
	{
		[SerializeField] private Text _titleText;
		private Text titleText { get { return this._titleText; } }

		[SerializeField] private Image _selectImage;
		private Image selectImage { get { return this._selectImage; } }

		[SerializeField] private GameObject _notifyBadge;
		private GameObject notifyBadge { get { return this._notifyBadge; } }

		[SerializeField] private PaidShopCategory _type;
		public PaidShopCategory type { get { return this._type; } }

		//----------------------------------------------------
		protected override void Awake()
		{
			base.Awake();
			// Runs after base.Awake, so the cell starts with the badge hidden whatever the prefab
			// had.
			this.badgeEnable = false;
			this.titleText.text = PaidShopUtil.GetCategoryName(this.type);
			this.SetSelect(false);
		}

		//----------------------------------------------------
		public void SetSelect(bool isOn)
		{
			if (isOn)
			{
				this.titleText.color = UIUtil.DefaultSelectColor;
				this.selectImage.gameObject.SetActive(true);
			}
			else
			{
				this.titleText.color = UIUtil.DefaultNonSelectColor;
				this.selectImage.gameObject.SetActive(false);
			}
		}

		//----------------------------------------------------
		public void SetBadgeEnable(bool isOn)
		{
			this.badgeEnable = isOn;

			// After the badge is shown or hidden, the title text's parent rect is refitted to the
			// text.
			UIUtil.FitTextParentRect(this.titleText, false, true);
		}

		//----------------------------------------------------
		public bool badgeEnable
		{
			// Reads activeSelf, so the value stays in step with every SetActive call on the badge
			// object.
			get { return this.notifyBadge.activeSelf; }
			private set { this.notifyBadge.SetActive(value); }
		}
	}
}
