using UnityEngine;
using UnityEngine.UI;
using UGUI;

namespace PaidShop
{
	/// <summary>
	/// One entry of the lottery page's index: the subcategory name and icon, linked to the grid
	/// cell of its group; clicking it scrolls the content to that group.
	/// </summary>
	public class PaidShopGachaIndexCell : ButtonControlBase<PaidShopGachaIndexCell>
	{
		[SerializeField] private Text _nameText;
		[SerializeField] private RawImage _iconImage;
		[SerializeField] private GameObject _selectRoot;
		private Text nameText { get { return _nameText; } }
		private RawImage iconImage { get { return _iconImage; } }
		private GameObject selectRoot { get { return _selectRoot; } }

		/// <summary>The grid cell of the group this entry stands for.</summary>
		public PaidShopPickupGridCell gridCell { get; set; }

		/// <summary>
		/// The icon stays hidden until its texture arrives, so a missing image leaves no picture.
		/// </summary>
		public void SetInfo(PaidShopImageManager manager, string subCategoryName, string iconUrl)
		{
			nameText.text = subCategoryName;
			iconImage.gameObject.SetActive(false);
			manager.RequestImage(OnIconImageLoaded, PaidShopImageInfo.ImageType.Icon, iconUrl);
		}

		public void SetSelect(bool isSelect)
		{
			selectRoot.SetActive(isSelect);
		}

		private void OnIconImageLoaded(Texture2D icon)
		{
			if (icon)
			{
				iconImage.gameObject.SetActive(true);
				iconImage.texture = icon;
			}
		}
	}
}
