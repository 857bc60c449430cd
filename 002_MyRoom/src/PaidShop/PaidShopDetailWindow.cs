/*
 * A detail panel that shows either one gacha or one purchasable product, filling its texts, tag
 * labels, spin buttons or purchase counter, and one image. SetGachaInfo or SetProductInfo fill it
 * and request an image whose callback, OnLoadedImage, places it by aspect ratio; ReleaseInfo
 * cancels that same request and clears both data fields, so it belongs between two Set calls.
 * Clicks pass only when isBusy is false, the isManagerBusy delegate returns false and the needed
 * data is set. Spin and purchase clicks are raised as events, while list, preview and probability
 * clicks run coroutines that hold isBusy until the child window reports back. isManagerBusy must
 * be assigned before any click, since invoking a null delegate throws.
 */
using System.Collections;
using System.Collections.Generic;
using UGUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PaidShop
{
	public class PaidShopDetailWindow : MonoBehaviour
	{
		/// <summary>
		/// Raised with the set and spin type of the clicked gacha button; listeners decide how to
		/// run the spin.
		/// </summary>
		public class SpinGachaEvent : UnityEvent<GachaSpinData>
		{
		}

		/// <summary>
		/// Raised with the product and the chosen quantity, which is between 1 and maxStack.
		/// </summary>
		public class ProductClickEvent : UnityEvent<ProductData, int>
		{
		}

		[SerializeField]
		private Text _titleText;
		[SerializeField]
		private Text _descriptionText;
		[SerializeField]
		private Text _detailText;
		[SerializeField]
		private Text _listText;
		[SerializeField]
		private Text _buyText;
		[SerializeField]
		private Text _buyValueText;
		[SerializeField]
		private GameObject _gachaRoot;
		[SerializeField]
		private GameObject _buyRoot;
		[SerializeField]
		private GameObject _tagRoot;
		[SerializeField]
		private GameObject _tagTemplate;
		[SerializeField]
		private Button _detailButton;
		[SerializeField]
		private Button _listButton;
		[SerializeField]
		private Button _previewButton;
		[SerializeField]
		private RepeatButton _minusButton;
		[SerializeField]
		private RepeatButton _plusButton;
		[SerializeField]
		private Button _buyButton;
		[SerializeField]
		private PaidShopGachaButton[] _gachaButtons;
		[SerializeField]
		private RawImage _fullscreenImage;
		[SerializeField]
		private RawImage _iconImage;
		[SerializeField]
		private ScrollRect _scrollView;
		[SerializeField]
		private PaidShopDetailWindowSwipe _swipeComponent;
		private SpinGachaEvent _onClickGacha = new SpinGachaEvent();
		private ProductClickEvent _onClickProduct = new ProductClickEvent();

		private Text titleText => _titleText;
		private Text descriptionText => _descriptionText;
		private Text detailText => _detailText;
		private Text listText => _listText;
		private Text buyText => _buyText;
		private Text buyValueText => _buyValueText;
		private GameObject gachaRoot => _gachaRoot;
		private GameObject buyRoot => _buyRoot;
		private GameObject tagRoot => _tagRoot;
		private GameObject tagTemplate => _tagTemplate;
		private Button detailButton => _detailButton;
		private Button listButton => _listButton;
		private Button previewButton => _previewButton;
		private RepeatButton minusButton => _minusButton;
		private RepeatButton plusButton => _plusButton;
		private Button buyButton => _buyButton;
		private PaidShopGachaButton[] gachaButtons => _gachaButtons;
		private RawImage fullscreenImage => _fullscreenImage;
		private RawImage iconImage => _iconImage;
		private ScrollRect scrollView => _scrollView;
		private PaidShopDetailWindowSwipe swipeComponent => _swipeComponent;
		public virtual SpinGachaEvent onClickGacha => _onClickGacha;
		public virtual ProductClickEvent onClickProduct => _onClickProduct;
		private BlurView blurComponent { get; set; }
		private ShopLineup.ShopLineupWindow lineupWindow { get; set; }
		private ShopPreview.ShopPreviewWindow previewWindow { get; set; }
		/// <summary>
		/// Created in Awake; the preview window's shutdown button is wired to raise it.
		/// </summary>
		public Button.ButtonClickedEvent onClickKill { get; private set; }
		public Button.ButtonClickedEvent onClickPrev => swipeComponent.onClickPrev;
		public Button.ButtonClickedEvent onClickNext => swipeComponent.onClickNext;
		private List<GameObject> tagObjectList { get; set; }
		/// <summary>
		/// Set by every coroutine below while it runs; the list and preview coroutines leave it set
		/// until their child window calls back.
		/// </summary>
		public bool isBusy { get; private set; }
		public GachaDetailInfo gachaDetailInfo { get; private set; }
		public ProductData productData { get; private set; }
		// デリゲート
		public System.Func<bool> isManagerBusy { get; set; }
		private AvatarPreviewPack previewPack { get; set; }
		/// <summary>
		/// Kept between 1 and maxStack by the plus and minus handlers; reset to 1 for each new
		/// product.
		/// </summary>
		private int purchaseNum { get; set; }
		private int maxStack { get; set; }

		/// <summary>
		/// Instantiates the detail prefab under parent and stores previewPack, which the lineup and
		/// preview windows later receive.
		/// </summary>
		public static PaidShopDetailWindow Create(Transform parent, AvatarPreviewPack previewPack)
		{
			GameObject go = UIUtil.CreateUI("UI/HogeHoge/Gacha/GachaDetail", parent);
			PaidShopDetailWindow window = go.GetComponent<PaidShopDetailWindow>();
			window.previewPack = previewPack;

			return window;
		}

		private void Awake()
		{
			tagObjectList = new List<GameObject>();

			onClickKill = new Button.ButtonClickedEvent();

			// 購入の場合
			minusButton.onClick.AddListener(OnClickMinus);
			plusButton.onClick.AddListener(OnClickPlus);
			buyButton.onClick.AddListener(OnClickPurchaseItem);

			// ガチャ選択のボタン
			listButton.onClick.AddListener(OnClickList);
			previewButton.onClick.AddListener(OnClickPreview);
			detailButton.onClick.AddListener(OnClickDetail);

			// One handler serves all gacha buttons because each button passes itself, so the
			// handler reads its spin type and set from it.
			for (int i = 0; i < gachaButtons.Length; ++i)
			{
				gachaButtons[i].onClick.AddListener(OnClickSpinGacha);
			}
			SetText();
		}

		private void OnDestroy()
		{
			// The lineup and preview windows are created once and reused, and are not children of
			// this object, so they are destroyed here.
			if (lineupWindow)
			{
				Destroy(lineupWindow.gameObject);
			}
			if (previewWindow)
			{
				Destroy(previewWindow.gameObject);
			}
		}

		private void SetText()
		{
			listText.text = StringTable.GetStringTable(StringTable.TableData.DAILYGACHA_ALL);
			detailText.text = StringTable.GetStringTable(StringTable.TableData.DAILYGACHA_PERCENTAGE);
		}

		/// <summary>
		/// Switches the panel to gacha mode. productData is not cleared here, so callers are
		/// expected to call ReleaseInfo first; otherwise UpdateTag would still prefer this gacha
		/// but a later purchase click could use the old product.
		/// </summary>
		public void SetGachaInfo(PaidShopImageManager imageManager, GachaDetailInfo info)
		{
			gachaDetailInfo = info;
			titleText.text = info.name.Replace(ContextedLogger.Beginning, ContextedLogger.Ending);
			descriptionText.text = info.explain1;

			listButton.gameObject.SetActive(true);
			// The probability button appears only when a URL exists, matching the check in
			// OnClickDetail.
			detailButton.gameObject.SetActive(!string.IsNullOrEmpty(info.probability_url));
			previewButton.gameObject.SetActive(info.category_id == GachaWindowManager.GachaCategory.Avatar);

			gachaRoot.SetActive(true);
			buyRoot.SetActive(false);

			UpdateTag();
			SetGachaButton();

			// The banner is preferred over the icon; ReleaseInfo repeats this same choice so its
			// cancel matches the request.
			if (!string.IsNullOrEmpty(info.banner_img_url))
			{
				imageManager.RequestImage(OnLoadedImage, PaidShopImageInfo.ImageType.Banner, info.banner_img_url);
			}
			else
			{
				imageManager.RequestImage(OnLoadedImage, PaidShopImageInfo.ImageType.Icon, info.icon_img_url);
			}
		}

		/// <summary>
		/// Switches the panel to purchase mode. The description comes from explain1 for one product
		/// type, from the item's own text for voice, emotion and furniture items, or from a
		/// generated item description; it stays empty when the item is not found and the type does
		/// not match.
		/// </summary>
		public void SetProductInfo(PaidShopImageManager imageManager, ProductData info)
		{
			productData = info;
			var itemData = GlobalResources.GLOBAL_RESOURCES.itemData;

			titleText.text = info.name.Replace(ContextedLogger.LineFeed, " ");
			descriptionText.text = string.Empty;

			ItemElement elem = itemData.find(info.game_id);

			if (info.product_type == "product_type_placeholder")
			{
				descriptionText.text = UIUtil.GetModifiedMessage(info.explain1);
				if (elem != null && elem.IsElementFixEquip())
				{
					Text text = descriptionText;
					text.text += "\n" + StringTable.GetStringTable(StringTable.TableData.PURCHASEDECO_4);
				}
			}
			else if (elem != null)
			{
				if (elem.isVoice || elem.isEmotion || elem.isFurniture)
				{
					descriptionText.text = UIUtil.GetModifiedMessage(elem.jpDescription);
				}
				else
				{
					descriptionText.text = UIUtil.GetModifiedMessage(ItemDescription.CreateDescription(elem));
				}
			}

			UpdateTag();
			listButton.gameObject.SetActive(false);

			detailButton.gameObject.SetActive(false);
			previewButton.gameObject.SetActive(false);

			gachaRoot.SetActive(false);
			buyRoot.SetActive(true);

			purchaseNum = 1;
			// An item missing from the item table is treated as single-stack, so the counter
			// buttons are hidden and the quantity stays 1.
			maxStack = (elem != null) ? elem.maxStack : 1;
			bool isMultiple = maxStack > 1;
			plusButton.gameObject.SetActive(isMultiple);
			minusButton.gameObject.SetActive(isMultiple);
			SetPurchaseNum();

			// Gacha buttons depend on gachaDetailInfo, not on the product, so after ReleaseInfo
			// this hides all three.
			SetGachaButton();

			if (!string.IsNullOrEmpty(info.detail_img_url))
			{
				imageManager.RequestImage(OnLoadedImage, PaidShopImageInfo.ImageType.Banner, info.detail_img_url);
			}
			else
			{
				imageManager.RequestImage(OnLoadedImage, PaidShopImageInfo.ImageType.Icon, info.icon_img_url);
			}
		}

		/// <summary>
		/// Configures the three spin buttons from gacha_set; it indexes buttons 0 to 2, so the
		/// array needs at least three entries. Ticket spins count only when the platform setting
		/// enables them, and in-game gachas always use the Game spin type.
		/// </summary>
		private void SetGachaButton()
		{
			// ガチャボタン更新
			if (gachaDetailInfo != null && gachaDetailInfo.gacha_set.Length > 0)
			{
				bool isInGameGacha = gachaDetailInfo.inGameGachaElement != null;
				bool isFreeGacha = (gachaDetailInfo.category_id == GachaWindowManager.GachaCategory.Free);

				// FREE枠はセットを変えない
				if (isFreeGacha)
				{
					// Free gachas show a single button using the last set, e.g. with three sets it
					// uses gacha_set[2].
					gachaButtons[0].SetGachaSet(SpinType.Free, gachaDetailInfo.gacha_set[gachaDetailInfo.gacha_set.Length - 1]);
					gachaButtons[0].gameObject.SetActive(true);
					gachaButtons[1].gameObject.SetActive(false);
					gachaButtons[2].gameObject.SetActive(false);
				}
				else if (gachaDetailInfo.gacha_set.Length != 1)
				{
					bool is_coin_available_2 = gachaDetailInfo.gacha_set[1].is_coin_available;
					bool enableTicketButton = TorrelixSetting.Instance.GetDataOnPlatform().EnableGachaTicket;
					bool is_ticket_available_2 = (enableTicketButton) ? gachaDetailInfo.gacha_set[1].is_ticket_available : false;

					// With two or more sets, button 0 spins set 0 (paid as set 0 allows) and button 2
					// spins set 1; in-game lotteries always use the Game spin type.
					gachaButtons[0].SetGachaSet(isInGameGacha ? SpinType.Game : (gachaDetailInfo.gacha_set[0].is_coin_available ? SpinType.Beads : SpinType.Real), gachaDetailInfo.gacha_set[0]);
					gachaButtons[0].gameObject.SetActive(true);
					gachaButtons[2].SetGachaSet(isInGameGacha ? SpinType.Game : (is_ticket_available_2 ? SpinType.Real : SpinType.Beads), gachaDetailInfo.gacha_set[1]);
					gachaButtons[2].gameObject.SetActive(true);

					// Button 1 is an extra choice for set 1, shown only when both coin and ticket
					// can pay for it.
					if (is_coin_available_2 && is_ticket_available_2)
					{
						gachaButtons[1].gameObject.SetActive(true);
						gachaButtons[1].SetGachaSet(isInGameGacha ? SpinType.Game : SpinType.Beads, gachaDetailInfo.gacha_set[1]);
					}
					else
					{
						gachaButtons[1].gameObject.SetActive(false);
					}
				}
				else
				{
					// Single set: button 0 uses Beads when coins are accepted, else Real; button 1
					// adds a Real option only when both coin and enabled tickets are accepted.
					bool is_coin_available_1 = gachaDetailInfo.gacha_set[0].is_coin_available;
					bool enableTicketButton = TorrelixSetting.Instance.GetDataOnPlatform().EnableGachaTicket;
					bool is_ticket_available_1 = (enableTicketButton) ? gachaDetailInfo.gacha_set[0].is_ticket_available : false;

					gachaButtons[0].SetGachaSet(isInGameGacha ? SpinType.Game : (is_coin_available_1 ? SpinType.Beads : SpinType.Real), gachaDetailInfo.gacha_set[0]);
					gachaButtons[0].gameObject.SetActive(true);

					if (is_coin_available_1 && is_ticket_available_1)
					{
						gachaButtons[1].SetGachaSet(isInGameGacha ? SpinType.Game : SpinType.Real, gachaDetailInfo.gacha_set[0]);
						gachaButtons[1].gameObject.SetActive(true);
					}
					else
					{
						gachaButtons[1].gameObject.SetActive(false);
					}
					gachaButtons[2].gameObject.SetActive(false);
				}
			}
			else
			{
				gachaButtons[0].gameObject.SetActive(false);
				gachaButtons[1].gameObject.SetActive(false);
				gachaButtons[2].gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Gacha data wins over product data when both are set; with neither, all tag objects are
		/// hidden.
		/// </summary>
		public void UpdateTag()
		{
			// タグメニュー更新
			if (gachaDetailInfo != null)
			{
				SetTag(PaidShopUtil.GetTagString(gachaDetailInfo));
			}
			else if (productData != null)
			{
				SetTag(PaidShopUtil.GetTagString(productData));
			}
			else
			{
				SetTag(null);
			}
		}

		/// <summary>
		/// Only gachas flagged switch_prices have their buttons rebuilt; products and other gachas
		/// are left as they are.
		/// </summary>
		public void UpdatePrice()
		{
			if (gachaDetailInfo != null)
			{
				// 価格データが更新された場合はガチャボタンを再描画
				if (gachaDetailInfo.switch_prices)
				{
					SetGachaButton();
				}
			}
			return;
		}

		/// <summary>
		/// Forces the content size to be recalculated, then scrolls to the top, since a normalized
		/// vertical position of 1 is the top of a ScrollRect.
		/// </summary>
		public void UpdateLayout()
		{
			// コンテンツサイズを再取得
			LayoutRebuilder.MarkLayoutForRebuild(scrollView.content.RectTransform());
			scrollView.verticalNormalizedPosition = 1f;
		}

		public void UpdateBounds()
		{
			swipeComponent.PageResetAnimation();
		}

		private void SetPurchaseNum()
		{
			buyText.text = string.Format(StringTable.GetStringTable(StringTable.TableData.PURCHASEDECO_1), purchaseNum);
			// The shown total is quantity times unit price, e.g. 3 at a price of 120 shows 360.
			buyValueText.text = (purchaseNum * productData.price).ToString();
		}

		/// <summary>
		/// Tag objects are pooled: the pool only grows and extra entries are hidden. With 5 pooled
		/// and 3 strings, subCount is -2, nothing is added, entries 0 to 2 get text and 3 and 4 are
		/// hidden.
		/// </summary>
		private void SetTag(List<string> tagStrings)
		{
			if (tagStrings == null)
			{
				for (int i = 0; i < tagObjectList.Count; ++i)
				{
					tagObjectList[i].SetActive(false);
				}
				return;
			}

			int subCount = tagStrings.Count - tagObjectList.Count;
			for (int i = 0; i < subCount; ++i)
			{
				tagObjectList.Add(Instantiate(tagTemplate, tagRoot.transform));
			}

			for (int i = 0; i < tagObjectList.Count; ++i)
			{
				if (i < tagStrings.Count)
				{
					tagObjectList[i].SetActive(true);
					var text = tagObjectList[i].GetComponentInChildren<Text>();
					text.text = tagStrings[i];
				}
				else
				{
					tagObjectList[i].SetActive(false);
				}
			}
		}

		/// <summary>
		/// Cancels the pending image request using the same type and URL choice the Set methods
		/// made, so a late callback does not paint the next item, then resets every view to empty.
		/// </summary>
		public void ReleaseInfo(PaidShopImageManager imageManager)
		{
			if (gachaDetailInfo != null)
			{
				if (!string.IsNullOrEmpty(gachaDetailInfo.banner_img_url))
				{
					imageManager.CancelRequestImage(OnLoadedImage, PaidShopImageInfo.ImageType.Banner, gachaDetailInfo.banner_img_url);
				}
				else
				{
					imageManager.CancelRequestImage(OnLoadedImage, PaidShopImageInfo.ImageType.Icon, gachaDetailInfo.icon_img_url);
				}
			}
			if (productData != null)
			{
				if (!string.IsNullOrEmpty(productData.detail_img_url))
				{
					imageManager.CancelRequestImage(OnLoadedImage, PaidShopImageInfo.ImageType.Banner, productData.detail_img_url);
				}
				else
				{
					imageManager.CancelRequestImage(OnLoadedImage, PaidShopImageInfo.ImageType.Icon, productData.icon_img_url);
				}
			}
			gachaDetailInfo = null;
			productData = null;

			fullscreenImage.texture = null;
			iconImage.texture = null;
			previewButton.gameObject.SetActive(false);

			fullscreenImage.gameObject.SetActive(false);
			iconImage.gameObject.SetActive(false);
			listButton.gameObject.SetActive(false);
			detailButton.gameObject.SetActive(false);

			gachaRoot.SetActive(false);
			buyRoot.SetActive(false);
			UpdateTag();

			titleText.text = string.Empty;
			descriptionText.text = string.Empty;
		}

		/// <summary>
		/// The callback can arrive after this component is destroyed; Unity's object check then
		/// reads false and the texture is ignored.
		/// </summary>
		private void OnLoadedImage(Texture2D texture)
		{
			if (!this)
			{
				return;
			}

			if (texture)
			{
				float aspectRatio = (float)texture.width / (float)texture.height;
				// Textures no wider than 1.77 times their height go to the icon slot and wider
				// ones to the fullscreen slot, e.g. 1920 by 1080 gives about 1.78 and goes
				// fullscreen. A null texture leaves both slots hidden.
				if (aspectRatio <= 1.77f)
				{
					iconImage.texture = texture;
					iconImage.gameObject.SetActive(true);
				}
				else
				{
					fullscreenImage.texture = texture;
					fullscreenImage.gameObject.SetActive(true);
				}
			}
			return;
		}

		private void OnClickPlus()
		{
			purchaseNum++;
			// Clamped to maxStack, e.g. with maxStack 5, a click at 5 gives 6 and is clamped back
			// to 5.
			purchaseNum = Mathf.Min(maxStack, purchaseNum);
			SetPurchaseNum();
		}

		private void OnClickMinus()
		{
			purchaseNum--;
			purchaseNum = Mathf.Max(1, purchaseNum);
			SetPurchaseNum();
		}

		/// <summary>
		/// The list, preview and probability handlers apply the same three guards, and each
		/// coroutine they start sets isBusy, so repeated clicks cannot open a second window.
		/// </summary>
		private void OnClickList()
		{
			if (isBusy)
			{
				return;
			}
			if (gachaDetailInfo == null)
			{
				return;
			}
			if (isManagerBusy.Invoke())
			{
				return;
			}

			StartCoroutine(ListTask());
		}

		private void OnClickPreview()
		{
			if (isBusy)
			{
				return;
			}
			if (gachaDetailInfo == null)
			{
				return;
			}
			if (isManagerBusy.Invoke())
			{
				return;
			}

			StartCoroutine(PreviewTask());
		}

		private void OnClickDetail()
		{
			if (isBusy)
			{
				return;
			}
			if (gachaDetailInfo == null)
			{
				return;
			}
			if (isManagerBusy.Invoke())
			{
				return;
			}
			if (!string.IsNullOrEmpty(gachaDetailInfo.probability_url))
			{
				StartCoroutine(DetailTask());
			}
		}

		/// <summary>
		/// The spin data is built from the clicked button, so its spin type and set are those
		/// SetGachaButton last assigned.
		/// </summary>
		private void OnClickSpinGacha(PaidShopGachaButton button)
		{
			if (isBusy)
			{
				return;
			}
			if (isManagerBusy.Invoke())
			{
				return;
			}
			if (gachaDetailInfo == null)
			{
				return;
			}
			GachaSpinData data = new GachaSpinData();
			data.info = gachaDetailInfo;
			data.type = button.spinType;
			data.set = button.gachaSet;
			onClickGacha.Invoke(data);
		}

		private void OnClickPurchaseItem()
		{
			if (isBusy)
			{
				return;
			}
			if (productData == null)
			{
				return;
			}
			if (isManagerBusy.Invoke())
			{
				return;
			}
			onClickProduct.Invoke(productData, purchaseNum);
		}

		/// <summary>
		/// Loads the prize list when it is missing or shorter than gacha_prize_count, e.g. count 50
		/// with 20 loaded triggers a reload. In-game gachas use their own list request and keep the
		/// old data when it returns null.
		/// </summary>
		private IEnumerator ListTask()
		{
			isBusy = true;
			if (gachaDetailInfo.gacha_prize == null || gachaDetailInfo.gacha_prize_count > gachaDetailInfo.gacha_prize.Length)
			{
				CommonUtilBase.CreateConnectDialog();
				if (gachaDetailInfo.inGameGachaElement != null)
				{
					object o = PaidShopUtil.GetGameGachaPrizeList(list =>
					{
						if (list != null)
						{
							gachaDetailInfo.gacha_prize = list.ToArray();
							gachaDetailInfo.gacha_prize_count = list.Count;
						}
					}, gachaDetailInfo.gacha_id);
					yield return o;
				}
				else
				{
					object o = PaidShopUtil.GetGachaPrizeList((list, res) =>
					{
						gachaDetailInfo.gacha_prize = list;
					}, gachaDetailInfo.gacha_id, 0, true, this);
					yield return o;
				}
				CommonUtilBase.DeleteConnectDialog();
			}
			// isBusy is released only by the close callback given at creation; the reused window
			// keeps that same callback.
			if (!lineupWindow)
			{
				lineupWindow = ShopLineup.ShopLineupWindow.Create(() => { isBusy = false; }, false);
				lineupWindow.SetAvatarPreviewPack(previewPack);
			}
			lineupWindow.SetGachaInfo(gachaDetailInfo);
			StartCoroutine(lineupWindow.OpenTask());
		}

		/// <summary>
		/// Uses the same prize reload rule as ListTask, but always through the regular prize
		/// request.
		/// </summary>
		private IEnumerator PreviewTask()
		{
			isBusy = true;
			if (gachaDetailInfo.gacha_prize == null || gachaDetailInfo.gacha_prize_count > gachaDetailInfo.gacha_prize.Length)
			{
				CommonUtilBase.CreateConnectDialog();
				var task = PaidShopUtil.GetGachaPrizeList((list, res) =>
				{
					gachaDetailInfo.gacha_prize = list;
				}, gachaDetailInfo.gacha_id, 0, true, this);
				yield return task;
				CommonUtilBase.DeleteConnectDialog();
			}

			if (!previewWindow)
			{
				// The close callback clears isBusy, and the shutdown button forwards to
				// onClickKill so listeners of this window can react.
				previewWindow = ShopPreview.ShopPreviewWindow.Create(_ => { isBusy = false; });
				previewWindow.ShutDownButtonFunc = onClickKill.Invoke;
			}
			previewWindow.SetInfo(gachaDetailInfo, previewPack);
			StartCoroutine(previewWindow.OpenTask());
		}

		/// <summary>
		/// Opens the probability page in a web view and keeps isBusy set while the web view object
		/// exists; Unity's object check turns false once it is destroyed.
		/// </summary>
		private IEnumerator DetailTask()
		{
			isBusy = true;
			var webview = PaidShopWebViewWindow.LoginWebShop(gachaDetailInfo.probability_url);
			yield return new WaitWhile(() => webview);
			isBusy = false;
		}

		/// <summary>
		/// If the panel is already visible, only the swipe page-change animation runs; otherwise a
		/// blur view is made once, placed as the first child so it draws behind the other children,
		/// captured, and the panel is woken over 0.25 seconds.
		/// </summary>
		public IEnumerator OpenTask()
		{
			isBusy = true;

			if (gameObject.activeSelf)
			{
				swipeComponent.PageChangeAnimation();
			}
			else
			{
				if (!blurComponent)
				{
					blurComponent = BlurView.Create(transform);
					blurComponent.transform.SetSiblingIndex(0);
				}
				blurComponent.Capture();

				yield return UIUtil.Wakeup(gameObject, 0.25f);
			}

			isBusy = false;
		}

		/// <summary>
		/// The swipe position is reset only after the panel has been put to sleep, so the next open
		/// starts from a reset position.
		/// </summary>
		public IEnumerator CloseTask()
		{
			isBusy = true;
			yield return UIUtil.Sleep(gameObject, 0.25f);
			swipeComponent.ResetPosition();
			isBusy = false;
		}
	}
}
