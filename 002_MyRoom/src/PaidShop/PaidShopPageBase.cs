/*
 * Base for a shop page that receives its image manager and its gacha, product and free-gacha data
 * through SetInfo, then builds its content on the first ActivePage. Subclasses fill iconCells in
 * CreatePage. The base asks each cell to request its images on activation and release them on
 * deactivation, and passes price refreshes to every cell.
 */
using System.Collections.Generic;
using UGUI;
using UnityEngine;

namespace PaidShop {
public abstract class PaidShopPageBase : MonoBehaviour {
	public virtual List<PaidShopIconBase> iconCells { get; protected set; }
	private UGUI.ButtonControlBase<PaidShopIconBase>.ClickEvent _onClickIcon = new UGUI.ButtonControlBase<PaidShopIconBase>.ClickEvent();
	public virtual ButtonControlBase<PaidShopIconBase>.ClickEvent onClickIcon { get { return _onClickIcon; } }
	private PaidShopImageManager manager { get; set; }

	private List<GachaDetailInfo> gachaList { get; set; }

	private List<ProductData> productList { get; set; }
	private FreeGachaRemainData freeData { get; set; }
	private bool isCreated {
		get;
		set;
	}
	public virtual bool scrollEnable { get; set; }

	/// <summary>
	/// The list exists from Awake on, so ActivePage and InactivePage can loop over it even when
	/// CreatePage adds no cells.
	/// </summary>
	protected virtual void Awake() {
		iconCells = new List<PaidShopIconBase>();
	}

	public void ActivePage() {
		// The page is built only on the first activation; later activations reuse the built
		// page. Its cells request their resources on every activation, as InactivePage releases
		// them on every deactivation.
		if (!isCreated) {
			CreatePage(manager, gachaList, productList, freeData);
			isCreated = true;
		}
		for (int i = 0; i < iconCells.Count; i++) {
			PaidShopIconBase cell = iconCells[i];
			cell.RequestResource(manager);
		}
	}

	public void InactivePage() {
		for (int i = 0; i < iconCells.Count; i++) {
			PaidShopIconBase cell = iconCells[i];
			cell.ReleaseResource(manager);
		}
	}

	protected virtual void CreatePage(PaidShopImageManager manager, List<GachaDetailInfo> gachaList, List<ProductData> productList, FreeGachaRemainData freeData) {}

	/// <summary>
	/// Call this before the first ActivePage, since CreatePage reads these stored values; calling
	/// it after the page is built does not rebuild it.
	/// </summary>
	public virtual void SetInfo(PaidShopImageManager manager,  List<GachaDetailInfo> gachaList, List<ProductData> productList, FreeGachaRemainData freeData) {
		this.manager = manager;
		this.gachaList = gachaList;
		this.productList = productList;
		this.freeData = freeData;
	}

	public void UpdatePrice() {
		for (int i = 0; i < iconCells.Count; i++) {
			iconCells[i].UpdatePrice();
		}
	}
}
}
