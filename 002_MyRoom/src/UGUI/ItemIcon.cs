/*
 * Drives an icon built from three atlas images: the item sprite, a frame, and a background that is
 * tinted for astra items. Create instantiates a prefab loaded from Resources under a parent and
 * returns its ItemIcon. SetItemInfo and SetPetIcon first call NormalState to re-enable all three
 * images, then set the icon, the background and the frame sprite, while NonItemState hides the
 * images again. astraColor keeps the background tint so SetNormalColor and SetDarkColor can
 * restore or dim it after SetColor tints the icon and frame.
 */
using UnityEngine;

namespace UGUI
{
	public class ItemIcon : UnityEngine.MonoBehaviour
	{
		[SerializeField]
		AtlasImage _itemSprite;

		public GameObject itemSpriteObj
		{
			get { return _itemSprite.gameObject; }
		}

		[SerializeField]
		AtlasImage _frameSprite;

		public AtlasImage itemSprite
		{
			get { return _itemSprite; }
			set { _itemSprite = value; }
		}

		public AtlasImage frameSprite
		{
			get { return _frameSprite; }
			set { _frameSprite = value; }
		}

		[SerializeField]
		AtlasImage astraBGSprite;
		/// <summary>
		/// Background tint last applied; reset to white for items that are not astra, so the color
		/// methods never reapply an old tint.
		/// </summary>
		Color astraColor = Color.white;

		public static ItemIcon Create(Transform parent)
		{
			var obj = (GameObject)Resources.Load(Module.gxm<string>(934044346u));
			GameObject item = GameObject.Instantiate<GameObject>(obj);
			// Passing false keeps the prefab's local transform values, so the icon is laid out
			// relative to the parent.
			item.transform.SetParent(parent, false);
			return item.GetComponent<ItemIcon>();
		}
		/// <summary>
		/// アイテム情報設定
		/// </summary>
		/// <param name="itemInfo">アイテム情報</param>
		public void SetItemInfo(ItemElement itemInfo)
		{
			NormalState();
			SetIcon(itemInfo.iconPath);
			if (itemInfo.isAstra)
			{
				astraBGSprite.enabled = true;
				AtlasResources.inst.SetItemSpriteAtlas(astraBGSprite, Module.gxm<string>(683680160u));
				SetAstraElementColor(itemInfo);
			}
			else
			{
				astraColor = Color.white;
				astraBGSprite.enabled = false;
			}
			SetFrame(itemInfo.isAvatar);

		}

		public void SetPetIcon(PetsElement petInfo)
		{
			NormalState();
			SetIcon(petInfo.icon_path);
			astraColor = Color.white;
			astraBGSprite.enabled = false;
			SetFrame(false);
		}

		public void SetIcon(string iconPath)
		{
			AtlasResources.inst.SetItemSpriteAtlas(_itemSprite, iconPath);
			// The frame is moved to the atlas just loaded for the item sprite, so frame sprite
			// names set later are looked up there.
			_frameSprite.atlas = _itemSprite.atlas;
		}

		/// <summary>
		/// 画像の設定
		/// </summary>
		/// <param name="atlas">atlas</param>
		/// <param name="iconPath">icon path</param>
		public void SetIcon(UIAtlas atlas, string iconPath)
		{
			_itemSprite.atlas = atlas;
			_itemSprite.spriteName = iconPath;
			_frameSprite.atlas = atlas;

		}
		//非アバター画像
		public void SetNonAvatarIcon()
		{
			SetIcon(Module.gxm<string>(2222614722u));
			SetFrame(true);
		}
		//魔石の設定
		public void SetMagicStone()
		{
			// Only the icon and background change; the frame keeps its current sprite and enabled
			// state.
			SetIcon(Module.gxl<string>(2133679812u));
			astraBGSprite.enabled = false;
		}
		//ガチャチケットの設定
		public void SetGachaTicket()
		{
			SetIcon(Module.gxp<string>(873675446u));
			astraBGSprite.enabled = false;
		}
		//フレームの状態を設定
		void SetFrame(bool isAvatar)
		{
			// Avatar items get one frame sprite and all other items get another.
			_frameSprite.spriteName = isAvatar ? Module.gxn<string>(1939345709u) : Module.gxp<string>(1047115924u);
		}
		//属性カラー
		void SetAstraElementColor(ItemElement itemInfo)
		{
			astraBGSprite.color = CommonUtil.GetAstraElementColor(itemInfo);
			// Read back from the image so the darkening blend starts from the tint actually
			// applied.
			astraColor = astraBGSprite.color;
		}

		/// <summary>
		/// アイコンの有効無効状態を設定する.
		/// </summary>
		/// <param name="isEnable">有効にする場合はtrue</param>
		public void SetIconEnable(bool isEnable)
		{
			this.gameObject.SetActive(isEnable);
		}

		/// <summary>
		/// 「アイテムなし」の状態にする.
		/// </summary>
		public void NonItemState()
		{
			//「アイテムなし」の画像にする.
			SetNonItemIcon();

			//アイテムブロック、アイテム枠、属性ブロックを隠す.
			_itemSprite.enabled = false;
			_frameSprite.enabled = false;
			astraBGSprite.enabled = false;
		}

		/// <summary>
		/// 「アイテムなし」の画像にする.
		/// </summary>
		public void SetNonItemIcon()
		{
			SetIcon(Module.gxn<string>(2534995196u));
			// Set after SetIcon because SetIcon only changes the frame's atlas, not its sprite
			// name.
			_frameSprite.spriteName = Module.gxm<string>(3715463649u);
		}

		/// <summary>
		/// 通常の状態に戻す.
		/// </summary>
		public void NormalState()
		{
			//アイテムブロック、属性ブロック、アイテム枠を復活させる.
			_itemSprite.enabled = true;
			_frameSprite.enabled = true;
			astraBGSprite.enabled = true;
		}

		/// <summary>
		/// カラーを取得して状態を設定する。
		/// 消灯状態の関係上、enableも設定する
		/// </summary>
		/// <param name="setColor">Set color.</param>
		public void SetColor(ref Color setColor)
		{
			// astraBGSprite is not changed here; SetNormalColor and SetDarkColor handle it.
			this.itemSprite.color = setColor;
			this.frameSprite.color = setColor;
			this.frameSprite.enabled = true;

		}
		public void SetColor(Color setColor)
		{
			SetColor(ref setColor);
		}

		public void SetNormalColor()
		{
			SetColor(Color.white);
			this.astraBGSprite.color = this.astraColor;
		}

		public void SetDarkColor()
		{
			SetColor(Color.gray);
			// Blends the stored tint halfway toward gray, e.g. white (1,1,1,1) with gray
			// (0.5,0.5,0.5,1) gives (0.75,0.75,0.75,1), while icon and frame get plain gray.
			this.astraBGSprite.color = this.astraColor * 0.5f + Color.gray * 0.5f;
		}
	}
}
