/*
 * Shows one shop category button, whose one sprite holds either a category icon or a spinning
 * loading icon, plus a selection highlight that starts hidden.
 */
using UnityEngine;

public class AcShopCategoryBar : MonoBehaviour
{
	[SerializeField]
	private UISprite m_ImgSprite;

	[SerializeField]
	private TweenRotation m_ImgTweenRota;

	[SerializeField]
	private UISprite m_SelectSprite;

	private AcShopTopWindow.AcShopCategory m_Category;

	public AcShopTopWindow.AcShopCategory Category
	{
		get
		{
			return m_Category;
		}
		set
		{
			m_Category = value;
		}
	}

	private void Awake()
	{
		m_ImgTweenRota.enabled = false;
		ChangeSelect(false);
	}

	public void SetImg(UIAtlas atlas, string sp_name)
	{
		m_ImgSprite.atlas = atlas;
		m_ImgSprite.spriteName = sp_name;
		// Icons are drawn at 125 units against 80 for the loading icon. Rotation is reset so the
		// icon does not keep the angle where the loading spin stopped.
		m_ImgSprite.transform.localScale = new Vector3(125f, 125f, 1f);
		m_ImgSprite.transform.localRotation = Quaternion.identity;
		if (m_ImgTweenRota != null)
		{
			m_ImgTweenRota.enabled = false;
		}
	}

	public void SetLoadingMode()
	{
		m_ImgSprite.atlas = AtlasResources.inst.main_atlas1;
		m_ImgSprite.spriteName = "zz_icon_loading";
		m_ImgSprite.transform.localScale = new Vector3(80f, 80f, 1f);
		m_ImgSprite.transform.localRotation = Quaternion.identity;
		// The tween spins the loading icon until SetImg stops it.
		if (m_ImgTweenRota != null)
		{
			m_ImgTweenRota.enabled = true;
		}
	}

	public void ChangeSelect(bool isSelect)
	{
		if (isSelect)
		{
			m_SelectSprite.enabled = true;
		}
		else
		{
			m_SelectSprite.enabled = false;
		}
	}
}
