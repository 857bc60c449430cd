/*
 * Pickup shop icon that shows a gacha or product with a fixed detail text and two loaded images,
 * an icon and a sale ribbon. RequestResource hides both images and asks the image manager for
 * them, and each load callback shows its image only when a texture arrives. ReleaseResource hides
 * and clears both images and cancels the same requests, matched by the same callback, image type
 * and URL.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PaidShop {
public class PaidShopPickupIconCell : PaidShopIconBase {
	[SerializeField] private RawImage _iconImage;
	[SerializeField] private RawImage _saleImage;
	[SerializeField] private Text _detailText;
	public RawImage iconImage { get { return _iconImage; } }
	public RawImage saleImage { get { return _saleImage; } }
	public Text detailText { get { return _detailText; } }

	public override void SetInfo(GachaDetailInfo info) {
		base.SetInfo(info);
		detailText.text = StringTable.GetStringTable(StringTable.TableData.MNB_WEB_SHOP_ORIGINAL_RATE);
	}

	public override void SetInfo(ProductData info) {
		base.SetInfo(info);
		detailText.text = StringTable.GetStringTable(StringTable.TableData.MNB_WEB_SHOP_ORIGINAL_RATE);
	}

	public override void RequestResource(PaidShopImageManager manager) {
		// Both images stay hidden until their loads complete, so a reused cell shows no old
		// texture.
		iconImage.gameObject.SetActive(false);
		saleImage.gameObject.SetActive(false);
		if (gachaDetailInfo != null) {
			manager.RequestImage(OnIconImageLoaded, PaidShopImageInfo.ImageType.Icon, gachaDetailInfo.icon_img_url);
			manager.RequestImage(OnSaleImageLoaded,  PaidShopImageInfo.ImageType.Icon, gachaDetailInfo.ribbon_img_url);
		}
		if (productData != null) {
			manager.RequestImage(OnIconImageLoaded, PaidShopImageInfo.ImageType.Icon, productData.icon_img_url);
			manager.RequestImage(OnSaleImageLoaded,  PaidShopImageInfo.ImageType.Icon, productData.ribbon_img_url);
		}
	}

	public override void ReleaseResource(PaidShopImageManager manager) {
		iconImage.gameObject.SetActive(false);
		// Clearing the texture drops this cell's reference to the loaded image while the page is
		// inactive.
		iconImage.texture = null;
		saleImage.gameObject.SetActive(false);
		saleImage.texture = null;
		if (gachaDetailInfo != null) {
			manager.CancelRequestImage(OnIconImageLoaded, PaidShopImageInfo.ImageType.Icon, gachaDetailInfo.icon_img_url);
			manager.CancelRequestImage(OnSaleImageLoaded,  PaidShopImageInfo.ImageType.Icon, gachaDetailInfo.ribbon_img_url);
		}
		if (productData != null) {
			manager.CancelRequestImage(OnIconImageLoaded, PaidShopImageInfo.ImageType.Icon, productData.icon_img_url);
			manager.CancelRequestImage(OnSaleImageLoaded,  PaidShopImageInfo.ImageType.Icon, productData.ribbon_img_url);
		}
	}

	private void OnIconImageLoaded(Texture2D icon) {
		// A null or destroyed texture leaves the image hidden, as RequestResource left it.
		if (icon) {
			iconImage.gameObject.SetActive(true);
			iconImage.texture = icon;
		}
	}

	private void OnSaleImageLoaded(Texture2D ribbon) {
		if (ribbon) {
			saleImage.gameObject.SetActive(true);
			saleImage.texture = ribbon;
		}
	}
}
}
