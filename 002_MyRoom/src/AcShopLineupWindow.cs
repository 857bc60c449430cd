using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The lineup part of the AC shop buy window: one icon bar per product, and the chosen
/// product's icon, name and description beside the model view.
/// </summary>
public class AcShopLineupWindow : MonoBehaviour
{
	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;
	[SerializeField]
	private GameObject m_BarPrefab;
	[SerializeField]
	private ItemBarBase m_ItemBarBase;
	[SerializeField]
	private ItemDescPanel m_ItemDescPanel;
	[SerializeField]
	private GameObject m_ModelRoot;

	private List<AcShopIconBar> m_BarList = new List<AcShopIconBar>();
	private AcShopIconBar m_SelectBar;

	/// <summary>
	/// Called with the bar each time the chosen product changes.
	/// </summary>
	public Action<AcShopIconBar> InfoUpdateAction { get; set; }

	/// <summary>
	/// The chosen product, or null while none is chosen.
	/// </summary>
	public ACShopProductData SelectProductData
	{
		get { return (m_SelectBar != null) ? m_SelectBar.ProductData : null; }
	}

	/// <summary>
	/// Shows the chosen product's icon and name.
	/// </summary>
	public ItemBarBase ItemBarBase
	{
		get { return m_ItemBarBase; }
	}

	/// <summary>
	/// Shows or hides the model view, e.g. while a dialog is in front of it.
	/// </summary>
	public bool ModelDisp
	{
		set { m_ModelRoot.SetActive(value); }
	}

	/// <summary>
	/// Lists the products and chooses select_data, or the first product when it is not listed.
	/// </summary>
	public void Init(ACShopProductData[] items, ACShopProductData select_data)
	{
		m_ScrollBarPanel.AllBarDestroy();
		m_BarList.Clear();
		m_SelectBar = null;
		m_ScrollBarPanel.BarClickFunc = obj => SelectBar(obj.GetComponent<AcShopIconBar>());

		foreach (var item in items)
		{
			GameObject obj = NGUITools.AddChild(m_ScrollBarPanel.BarRoot.gameObject, m_BarPrefab);
			m_ScrollBarPanel.AddBar(obj);
			AcShopIconBar bar = obj.GetComponent<AcShopIconBar>();
			bar._ProductType = AcShopIconBar.ProductType.Item;
			bar.ProductID = item.product_id;
			bar.ProductData = item;
			bar.NameText = item.name;
			bar.Element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.game_id);
			bar.ChangeColor(false);
			m_BarList.Add(bar);
		}
		m_ScrollBarPanel.BarRoot.Reposition();
		m_ScrollBarPanel.ScrollReset();

		AcShopIconBar first = m_BarList.Find(bar => bar.ProductData == select_data);
		if (first == null && m_BarList.Count > 0)
		{
			first = m_BarList[0];
		}
		SelectBar(first);
	}

	private void SelectBar(AcShopIconBar bar)
	{
		if (bar == null)
		{
			return;
		}
		if (m_SelectBar != null)
		{
			m_SelectBar.ChangeColor(false);
		}
		m_SelectBar = bar;
		bar.ChangeColor(true);

		m_ItemBarBase.NameLabel.text = bar.ProductData.name;
		if (bar.Element != null)
		{
			m_ItemBarBase.SetItemIcon(bar.Element);
		}
		string desc = bar.ProductData.explain1;
		if (bar.Element != null && bar.Element.isPet)
		{
			desc = GetPetStatusEffect(GlobalResources.GLOBAL_RESOURCES.petsData.find(bar.Element.generalValue1));
		}
		m_ItemDescPanel.DescText = desc;

		if (InfoUpdateAction != null)
		{
			InfoUpdateAction(bar);
		}
	}

	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> focus_objs = new List<GameObject>(m_ScrollBarPanel.BarList);
		focus_objs.AddRange(m_ItemDescPanel.GetFocusObjList());
		return focus_objs;
	}

	/// <summary>
	/// The status text of a level 1 pet from the local data alone, for use without a server
	/// session: the level line and the pet's description. Empty for an unknown pet.
	/// </summary>
	public static string GetPetStatusEffect(PetsElement pet)
	{
		if (pet == null)
		{
			return string.Empty;
		}
		return string.Format("Lv：{0}\n\n{1}", 1, pet.pet_desc);
	}
}
