/*
 * Shows one product item in a modal panel with two tabs: a text detail view and a 3D avatar
 * preview. Create instantiates the panel, stores the close callback and calls SetInfo. SetInfo
 * fills the labels, decides whether the preview tab may be used, and then calls DispUpdate, which
 * highlights the active tab and switches the matching object trees on or off. Clicks are routed by
 * GameObject name through OnChildClick. The close button and the back key both report Close to the
 * callback before the panel is destroyed, and OnDestroy ends the preview.
 */
using UnityEngine;

public class ProductItemDetailWindow : UiPanelControl
{
	#region SerializeField

	[SerializeField]
	private UILabel TitleLabel;
	[SerializeField]
	private UILabel DetailButtonLabel;
	[SerializeField]
	private UILabel PreviewButtonLabel;
	[SerializeField]
	private UILabel BackButtonLabel;
	[SerializeField]
	private UISlicedSprite DetailButtonBack;
	[SerializeField]
	private UISlicedSprite PreviewButtonBack;
	[SerializeField]
	private GameObject PreviewButtonObj;

	[SerializeField]
	private GameObject DetailModeObj;
	[SerializeField]
	private GameObject DetailWindow;
	[SerializeField]
	private UILabel ItemNameLabel;
	[SerializeField]
	private UILabel ItemEffectLabel;
	[SerializeField]
	private UISprite ItemTexture;
	[SerializeField]
	private UISprite FrameTexture;
	[SerializeField]
	private UILabel ItemDetailLabel;
	[SerializeField]
	private UIGrid RankRoot;

	[SerializeField]
	private GameObject PreviewModeObj;
	[SerializeField]
	private AvatarPreview PreviewControl;
	[SerializeField]
	private Camera PreviewCam;
	[SerializeField]
	private UISlicedSprite PreviewBack;

	#endregion

	#region PrivateField

	private ItemElement selectEle;
	private System.Action<GameConstants.WindowResult> result;
	protected ItemBarCommonParts CommonParts;

	/// <summary>
	/// DispUpdate uses these sprite names and colours to mark the selected tab; OFF_BUTTON_COLOR
	/// greys out the preview button when preview is not allowed.
	/// </summary>
	private readonly string NON_SELECT_SPRITE = "SquareColor_Gray";
	private readonly string SELECT_SPRITE = "UI_SquareColor_White";
	private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);
	private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);

	private enum Mode
	{
		Detail,
		Preview,
	}
	/// <summary>
	/// SetInfo only resets this field to Detail for item kinds that cannot be previewed, so a panel
	/// left in Preview stays in Preview when it receives another previewable item.
	/// </summary>
	private Mode dispMode = Mode.Detail;
	#endregion


	public ProductItemDetailWindow()
	{

	}
		

	public static ProductItemDetailWindow Create(System.Action<GameConstants.WindowResult> res, ItemElement productItem)
	{
		var window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, nameof(ProductItemDetailWindow)).GetComponent<ProductItemDetailWindow>();
		// The callback is assigned before SetInfo, and both close paths invoke it without a null
		// check.
		window.result = res;
		window.SetInfo(productItem);
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.UiNumericalValue__);
		DetailButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Uye1686_________);
		PreviewButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Uye1687_______);
		BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Uye1);
		CommonParts.GetRankIcon(RankRoot);
	}

	private void Start()
	{
		// The preview is moved under PreviewModeObj and reset, then hidden until the Preview tab
		// is chosen.
		PreviewControl.transform.parent = PreviewModeObj.transform;
		PreviewControl.ResetRootPos();
		PreviewControl.ResetModelTransform();
		PreviewControl.ResetPreviewCamera();

		CommonUtilBase.SetActiveRecursively(PreviewModeObj, false);

		var basePos = transform.localPosition;
		var pos = PreviewBack.transform.localPosition;
		var scale = PreviewBack.transform.localScale;
		// These lines turn PreviewBack's UI-space box into viewport fractions. For example, with
		// UIRootWidth 1280, basePos.x 0, pos.x 200 and scale.x 400: x = (0+200-200+5+640)/1280 ≈
		// 0.504 and width = (400-10)/1280 ≈ 0.305, which insets the camera 5 units on each side.
		float x = (basePos.x + pos.x - scale.x / 2f + 5 + GameSystemBase.UIRootWidth / 2f) / GameSystemBase.UIRootWidth;
		float y = ((pos.y - scale.y*0.58f) / GameSystemBase.UIRootHeight) + 0.50f + (pos.y / GameSystemBase.UIRootHeight);
		float width = (scale.x -10) / GameSystemBase.UIRootWidth;
		float height = (scale.y * 0.5f / GameSystemBase.UIRootHeight) + 0.44f + (pos.y/GameSystemBase.UIRootHeight);
		PreviewCam.rect = new Rect(x, y, width, height);
	}




	public void SetInfo(ItemElement ele)
	{
		selectEle = ele;

		ItemNameLabel.text = ele.jpName;
		AtlasResources.inst.SetItemSpriteAtlas(ItemTexture, ele.iconPath);
		// The frame shares the icon's atlas, so the spriteName chosen below is looked up in that
		// atlas.
		FrameTexture.atlas = ItemTexture.atlas;
		// 品目別アイコン
		if (ele.itemKind == 6 || ele.itemKind == 7)
		{
			FrameTexture.spriteName = "eqp_accessory";
		}
		else
		{
			FrameTexture.spriteName = "EmptySprite";
		}

		// The label is cleared first so that the appended effect text does not pile up on repeated
		// SetInfo calls.
		ItemEffectLabel.text = string.Empty;
		ItemEffectLabel.text += ItemBagUIManager.ItemEffectGet(ele);

		var descriprion = ele.jpDescription;
		ItemDetailLabel.text = string.Empty;
		// A non-empty description is followed by a blank line before the status text, which is
		// always appended.
		if (descriprion != string.Empty)
		{
			ItemDetailLabel.text = descriprion + "\n";
		}
		var itemInfo = new ItemInfo(0, ele.itemNo, 1);
		ItemDetailLabel.text += "\n" + ItemBagUIManager.ItemStatusText(ele, itemInfo, default(ItemBagUIManager.EquipStatus), CreateWindowManager.m_inst.GetEquipElementData(), null, 0);

		// The collider is on only when the rendered text is taller than the window minus 10. With
		// a window scale of 300 and text height 295, the test is 295 > 290, so it is enabled.
		var y = ItemDetailLabel.relativeSize.y * ItemDetailLabel.transform.localScale.y;
		if (y > DetailWindow.transform.localScale.y - 10)
		{
			DetailWindow.GetComponent<Collider>().enabled = true;
		}
		else
		{
			DetailWindow.GetComponent<Collider>().enabled = false;
		}
		CommonParts.SetInfo(ele,false);

		// These kinds force Detail mode and disable and grey out the preview button. All other
		// kinds re-enable the button but keep the current mode.
		if (ele.itemKind == 1
			|| ele.itemKind == 4
			|| ele.itemKind == 5
			|| ele.itemKind == 0
			|| (ele.itemKind == 3 && (ele.itemsubKind == 4 || ele.itemsubKind == 42)))
		{
			dispMode = Mode.Detail;
			PreviewButtonObj.GetComponent<Collider>().enabled = false;
			PreviewButtonBack.color = OFF_BUTTON_COLOR;
			PreviewButtonLabel.color = OFF_BUTTON_COLOR;
		}
		else
		{
			PreviewButtonObj.GetComponent<Collider>().enabled = true;
			PreviewButtonBack.color = UnityEngine.Color.white;
			PreviewButtonLabel.color = UnityEngine.Color.white;
		}
		DispUpdate();
	}

	private void DispUpdate()
	{
		// Each entry into Preview calls PreviewStart again, including a repeated click on an
		// already selected Preview tab.
		switch(dispMode)
		{
			case Mode.Detail:
				DetailButtonBack.color = SELECT_COLOR;
				DetailButtonBack.spriteName = SELECT_SPRITE;
				PreviewButtonBack.color = UnityEngine.Color.white;
				PreviewButtonBack.spriteName = NON_SELECT_SPRITE;
				CommonUtilBase.SetActiveRecursively(DetailModeObj, true);
				CommonUtilBase.SetActiveRecursively(PreviewModeObj, false);
				break;
			case Mode.Preview:
				DetailButtonBack.color = UnityEngine.Color.white;
				DetailButtonBack.spriteName = NON_SELECT_SPRITE;
				PreviewButtonBack.color = SELECT_COLOR;                          
				PreviewButtonBack.spriteName = SELECT_SPRITE;
				CommonUtilBase.SetActiveRecursively(DetailModeObj, false);
				CommonUtilBase.SetActiveRecursively(PreviewModeObj, true);
				PreviewControl.PreviewStart(selectEle);
				break;
		}
	}

	private void OnDestroy()
	{
		// PreviewEnd runs on destroy whether or not the preview was ever started.
		PreviewControl.PreviewEnd();
	}

	public override void OnChildClick(GameObject component)
	{
		// Clicks are dispatched by GameObject name, so these strings must match the names of the
		// prefab's child objects.
		if (component.name == "ModalWindowCloseButton")
		{
			result(GameConstants.WindowResult.Close);
			Destroy(gameObject);
		}
		else if (component.name == "Preview Button")
		{
			dispMode = Mode.Preview;
			DispUpdate();
		}
		else if (component.name == "Detail Button")
		{
			dispMode = Mode.Detail;
			DispUpdate();
		}
	}

	public override void OnBackKey()
	{
		result(GameConstants.WindowResult.Close);
		// Reports Close just like the close button, but destroys the panel immediately rather than
		// at the end of the frame.
		DestroyImmediate(gameObject);
	}
}
