/*
 * Drives one shop tile. It holds what the tile represents (type, ID, prize or product data, item
 * element) and sizes and paints the tile's image, collider, name label and frame. Setting
 * ImageDimention, directly or through the four-argument SetImg, lays out the collider, label and
 * frame. SetImg then scales the image sprite to the stored size and stops any spin that
 * SetLoadingMode started.
 */
using UnityEngine;

public class AcShopIconBar : MonoBehaviour {
	public enum ProductType : int
	{
		Gacha = 0,
		Item,
		Course,
		Pet,
		WebView
	}

	[SerializeField] UILabel m_NameLabel;
	[SerializeField] UISprite m_ImgSprite;
	[SerializeField] TweenRotation m_ImgTweenRota;

	[SerializeField] UISprite m_IconSprite;
	[SerializeField] UISprite m_IconFrame;

	[SerializeField] UISprite m_Frame;	//	商品枠スプライト

	bool m_isCloseItem = false;

	private ProductType m_ProductType;		//	商品種別
	private int			m_ProductID;

	GachaPrize m_PrizeData;
	private ACShopProductData m_ProductData;

	private ItemElement			m_Element;
	
	readonly UnityEngine.Color32 NON_SELECT_COLOR = new UnityEngine.Color32(255, 255, 255, 255);
	readonly UnityEngine.Color32 SELECT_COLOR = new UnityEngine.Color32(84, 255, 0, 80);

	readonly UnityEngine.Color32 CLOSE_ITEM_COLOR = new UnityEngine.Color32(128, 128, 128, 255);

	/// <summary>
	/// Reference size of 200x200; layout offsets are measured from it.
	/// </summary>
	readonly int imgDefW = 200;
	readonly int imgDefH = 200;
	/// <summary>
	/// Starts at the reference size, so offsets stay zero until ImageDimention is set.
	/// </summary>
	UnityEngine.Vector2 imgDimention = new UnityEngine.Vector2(200, 200);


	public ProductType _ProductType
	{
		get{ return m_ProductType;}
		set{ m_ProductType = value;}
	}

	public string NameText
	{
		get{ return m_NameLabel.text;}
		set{ m_NameLabel.text = value;}
	}

	public int ProductID
	{
		get { return m_ProductID;}
		set{ m_ProductID = value;}
	}

	public GachaPrize PrizeData
	{
		get{ return m_PrizeData;}
		set{ m_PrizeData = value;}
	}

	public ACShopProductData ProductData
	{
		get{ return m_ProductData;}
		set{ m_ProductData = value;}
	}

	public ItemElement Element
	{
		get { return m_Element; }
		set {
			m_Element = value;

			// The icon and its frame are only switched on here; setting null leaves them as they
			// were.
			if(m_Element != null && m_IconSprite != null)
			{
				m_IconSprite.enabled = true;
				m_IconFrame.enabled = true;

				AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite,m_Element.iconPath);

				// The frame draws its "Rare" sprite from the same atlas the icon was loaded into.
				m_IconFrame.atlas = m_IconSprite.atlas;
				m_IconFrame.spriteName = "Rare";

			}
		}
	}

	public Vector2 ImageDimention
	{
		get{ return imgDimention;}
		set
		{
			imgDimention = value;
			UpdateDimention(imgDimention);
		}
	}

	/// <summary>
	/// Shifts the centre by half the size change so the top-left corner stays put. For example,
	/// 300x100 gives posX = (300-200)/2 = 50 and posY = -(100-200)/2 = 50.
	/// </summary>
	void UpdateDimention(Vector2 dimention)
	{
		float posY = 0;
		float posX = 0;

		//	コライダーのサイズ調整

		if(dimention.x != imgDefW || dimention.y != imgDefH)
		{
			posX = (dimention.x - imgDefW)/2;
			posY = -(dimention.y - imgDefH)/2;
		}

		// A BoxCollider must exist on this object or a child, or the next line throws.
		BoxCollider collider = base.GetComponentInChildren<BoxCollider>();

		collider.size = new Vector3(dimention.x,dimention.y,1);
		collider.center = new Vector3(posX,posY,0);


		//	テキスト改行サイズ調整
		m_NameLabel.lineWidth = (int)dimention.x;


		//	選択画像拡大縮小
		if(m_ImgSprite != null)
			m_ImgSprite.transform.localPosition = new Vector3(posX,posY,0);

		if(m_Frame != null)
		{
			m_Frame.transform.localScale = new Vector3(dimention.x,dimention.y,1);
			m_Frame.transform.localPosition = new Vector3(posX,posY,0);
		}
	}

	/// <summary>
	/// Item icons stay hidden until Element is assigned.
	/// </summary>
	void Awake()
	{
		//	アイテム項目非表示
		if(m_IconSprite != null)
			m_IconSprite.enabled = false;

		if(m_IconFrame != null)
			m_IconFrame.enabled = false;
	}

	public void SetImg(UIAtlas atlas,string sp_name,int w,int h)
	{
		// The size is set first so the overload below scales the sprite to it.
		ImageDimention = new Vector2(w,h);
		SetImg(atlas,sp_name);
	}


	public void SetImg(UIAtlas atlas,string sp_name)
	{
		m_ImgSprite.atlas = atlas;
		m_ImgSprite.spriteName = sp_name;

		//	サイズ調整
		m_ImgSprite.transform.localScale = new Vector3(imgDimention.x,imgDimention.y,1);


		// Clears any tilt left by the loading spin.
		m_ImgSprite.transform.localRotation = Quaternion.identity;
		if(m_ImgTweenRota != null)
		{
			m_ImgTweenRota.enabled = false;
		}
	}

	/// <summary>
	/// Shows a spinning 80x80 loading sprite, ignoring the stored image size, until SetImg replaces
	/// it.
	/// </summary>
	public void SetLoadingMode()
	{
		m_ImgSprite.atlas = AtlasResources.inst.main_atlas1;
		m_ImgSprite.spriteName = "Com_loading";
		m_ImgSprite.transform.localScale = new Vector3(80,80,1);
		m_ImgSprite.transform.localRotation = Quaternion.identity;
		if(m_ImgTweenRota != null)
		{
			m_ImgTweenRota.enabled = true;
		}
	}

	/// <summary>
	/// Both branches use the same sprite; only the tint differs, and the selected tint is partly
	/// transparent.
	/// </summary>
	public void ChangeColor(bool isSelect)
	{
		if(m_Frame != null)
		{
			if(isSelect)
			{
				m_Frame.spriteName = "Com_content_select_bottom";
				m_Frame.color = SELECT_COLOR;
			}
			else
			{
				m_Frame.spriteName = "Com_content_select_bottom";
				m_Frame.color = NON_SELECT_COLOR;
			}
		}
	}	

	public void SetCloseItem()
	{
		m_isCloseItem = true;
		m_NameLabel.color = CLOSE_ITEM_COLOR;
	}

	public void ResetSelectColor()
	{
		// Restores the label to opaque white.
		m_isCloseItem = false;
		m_NameLabel.color = NON_SELECT_COLOR;
	}
}
