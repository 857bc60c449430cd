/*
 * Drives an icon made of three sprites: the item image, a frame, and a background tinted by
 * element. Callers get an instance from Create, then fill it from an item or pet record or from a
 * fixed sprite name. The fill paths run NormalState first, re-showing sprites that NonItemState
 * hid. astraColor remembers the background tint so SetNormalColor and SetDarkColor can restore or
 * dim it after SetColor tints the image and frame.
 */
using System;
using UnityEngine;

public class ItemIcon : MonoBehaviour
{
	// ItemSprite
	[SerializeField]
	private UISprite _itemSprite;

	// FrameSprite
	[SerializeField]
	private UISprite _frameSprite;

	[SerializeField]
	private UISprite astraBGSprite;
	/// <summary>
	/// Holds the background tint from the last item fill, or white otherwise, because
	/// SetNormalColor and SetDarkColor rebuild the background color from it.
	/// </summary>
	private Color astraColor = Color.white;

	public GameObject itemSpriteObj
	{
		get { return _itemSprite.gameObject; }
	}

	public UISprite itemSprite { get { return this._itemSprite; } set { this._itemSprite = value; } }
	public UISprite frameSprite { get { return this._frameSprite; } set { this._frameSprite = value; } }

	public static ItemIcon Create(Transform parent) {
		GameObject itemIconObj = null;
		GameObject resource = (GameObject)Resources.Load("Prefabs/ItemIcon");

		itemIconObj = UnityEngine.Object.Instantiate(resource);

		// Passing false keeps the prefab's local position, rotation and scale under the new parent
		// instead of preserving its world placement.
		itemIconObj.transform.SetParent(parent, false);

		// Returns null if the prefab has no ItemIcon component.
		return itemIconObj.GetComponent<ItemIcon>();
	}

	public void SetItemInfo(ItemElement itemInfo) {
		NormalState();
		SetIcon(itemInfo.iconPath);
		if (itemInfo.isAstra) {
			astraBGSprite.enabled = true;
			SetAstraElementColor(itemInfo);
		} else {
			// Resets the tint so a later SetNormalColor does not bring back a previous item's
			// element color.
			astraColor = Color.white;
			astraBGSprite.enabled = false;
		}
		SetFrame(itemInfo.isAvatar);
	}

	public void SetPetIcon(PetsElement petInfo) {
		NormalState();
		SetIcon(petInfo.icon_path);
		astraBGSprite.enabled = false;
		SetFrame(false);
		astraColor = Color.white;
	}

	/// <summary>
	/// アイコンセット
	/// </summary>
	/// <param name="iconPath">usageSpritePath</param>
	public void SetIcon(string iconPath) {
		AtlasResources.inst.SetItemSpriteAtlas(this._itemSprite, iconPath);

		// The frame takes whatever atlas the item sprite ended up with, so the frame sprite names
		// must exist in that atlas.
		this._frameSprite.atlas = this._itemSprite.atlas;
	}

	/// <summary>
	/// アイコンセット
	/// </summary>
	/// <param name="iconPath">usageSpritePath</param>
	public void SetIcon(UIAtlas atlas, string iconPath) {
		_itemSprite.atlas = atlas;
		_itemSprite.spriteName = iconPath;
		_frameSprite.atlas = atlas;
	}

	/// <summary>
	/// アイコンセット:非アバター
	/// </summary>
	public void SetNonAvatarIcon() {
		SetIcon("square_thumb_no_image");
		SetFrame(true);
	}

	public void SetMagicStone() {
		SetIcon("momonaco_resource_image/m_icon_altar11_104");
		astraBGSprite.enabled = false;
	}

	public void SetGachaTicket() {
		SetIcon("momonaco_resource_image/m_icon_ticket001_104");
		astraBGSprite.enabled = false;
	}

	// 通常フレーム or アバターフレーム
	private void SetFrame(bool isAvatar) {
		_frameSprite.spriteName = isAvatar ? "thumb" : "frame_thumb_non";
	}

	// 属性背景色
	private void SetAstraElementColor(ItemElement itemInfo) {
		astraBGSprite.color = CommonUtil.GetAstraElementColor(itemInfo);
		astraColor = astraBGSprite.color;
	}


	public void SetIconEnable(bool isEnable) {
		this.gameObject.SetActive(isEnable);
	}

	/// <summary>
	/// Loads placeholder sprites before hiding them, so a later NormalState alone shows the
	/// placeholder rather than a stale icon.
	/// </summary>
	public void NonItemState() {
		SetNonItemIcon();
		_itemSprite.enabled = false;
		_frameSprite.enabled = false;
		astraBGSprite.enabled = false;
	}

	public void SetNonItemIcon() {
		SetIcon("momonaco_resource_image/m_frame_thumb_201");
		_frameSprite.spriteName = "frame_thumb_non";
	}

	public void NormalState() {
		_itemSprite.enabled = true;
		_frameSprite.enabled = true;
		astraBGSprite.enabled = true;
	}

	/// <summary>
	/// 画像変化
	/// </summary>
	/// <param name="setColor">変化色</param>
	public void SetColor(ref Color setColor) {
		itemSprite.color = setColor;
		frameSprite.color = setColor;
		// Re-enables the frame even after NonItemState has hidden it.
		frameSprite.enabled = true;
	}

	/// <summary>
	/// 画像変化
	/// </summary>
	/// <param name="setColor">変化色</param>
	public void SetColor(Color setColor) {
		SetColor(ref setColor);
	}

	/// <summary>
	/// 画像のみ標準色へ戻す
	/// </summary>
	public void SetNormalColor() {
		SetColor(Color.white);
		astraBGSprite.color = astraColor;
	}

	/// <summary>
	/// 画像のみ暗くして差別化
	/// </summary>
	public void SetDarkColor() {
		SetColor(Color.gray);
		// Blends the tint halfway toward gray: red (1,0,0,1) becomes (0.75,0.25,0.25,1).
		astraBGSprite.color = astraColor * 0.5f + Color.gray * 0.5f;
	}
}
