/*
 * Dropdown that keeps its blocker, list and items when the list closes and hands them back on the
 * next open. The Destroy overrides deactivate each object, park it under this dropdown and cache
 * it without calling the base; the Create overrides reactivate and re-parent a cached object, or
 * fall back to base creation when none is cached.
 */
using System.Collections.Generic;

namespace UnityEngine.UI
{
	[AddComponentMenu("UI/ReuseDropdown", 36), RequireComponent(typeof(RectTransform))]
	public class ReuseDropdown : Dropdown
	{
		protected GameObject cacheBlocker { get; set; }
		protected GameObject cacheDropdownList { get; set; }
		protected List<DropdownItem> cacheDropdownItemList { get; set; }

		protected override GameObject CreateBlocker(Canvas rootCanvas)
		{
			if (cacheBlocker)
			{
				cacheBlocker.transform.SetParent(rootCanvas.transform, false);
				cacheBlocker.SetActive(true);
				return cacheBlocker;
			}
			else
			{
				return base.CreateBlocker(rootCanvas);
			}
		}

		protected override GameObject CreateDropdownList(GameObject template)
		{
			if (cacheDropdownList)
			{
				cacheDropdownList.transform.SetParent(template.transform.parent, false);
				cacheDropdownList.SetActive(true);
				return cacheDropdownList;
			}
			else
			{
				return base.CreateDropdownList(template);
			}
		}

		/// <summary>
		/// Items are taken from the end of the cache, last in first out; a null or empty cache
		/// falls back to base.CreateItem.
		/// </summary>
		protected override DropdownItem CreateItem(DropdownItem itemTemplate)
		{
			if (cacheDropdownItemList != null)
			{
				if (cacheDropdownItemList.Count > 0)
				{
					var lastIndex = cacheDropdownItemList.Count - 1;
					var item = cacheDropdownItemList[lastIndex];
					cacheDropdownItemList.RemoveAt(lastIndex);
					item.transform.SetParent(itemTemplate.transform.parent, false);
					item.gameObject.SetActive(true);
					return item;
				}
			}

			return base.CreateItem(itemTemplate);
		}

		/// <summary>
		/// The blocker stays alive under this dropdown; CreateBlocker later moves it back under the
		/// root canvas.
		/// </summary>
		protected override void DestroyBlocker(GameObject blocker)
		{
			blocker.transform.SetParent(transform, false);
			blocker.gameObject.SetActive(false);
			cacheBlocker = blocker;
		}

		protected override void DestroyDropdownList(GameObject dropdownList)
		{
			// Only active items are moved to the cache; inactive ones stay in the list.
			var items = dropdownList.GetComponentsInChildren<DropdownItem>(false);

			for (var i = 0; i < items.Length; i++)
			{
				EscapeItem(items[i]);
			}

			// With active items moved out, this finds an item left in the list, reactivates it and
			// uses its parent as the container to resize.
			var escapeItem = dropdownList.GetComponentInChildren<DropdownItem>(true);
			escapeItem.gameObject.SetActive(true);
			var templateItem = template.GetComponentInChildren<DropdownItem>(true);
			var templateItemRectTransform = (RectTransform)templateItem.rectTransform.parent;

			var rectTransform = (RectTransform)escapeItem.rectTransform.parent;
			// The item container and the list get the template's sizes again, undoing any resize
			// made while the list was open.
			rectTransform.sizeDelta = templateItemRectTransform.sizeDelta;
			((RectTransform)dropdownList.transform).sizeDelta = template.sizeDelta;

			dropdownList.transform.SetParent(transform, false);
			dropdownList.gameObject.SetActive(false);
			cacheDropdownList = dropdownList;
		}

		private void EscapeItem(DropdownItem item)
		{
			// Clearing listeners keeps a reused toggle from carrying handlers from its earlier
			// use.
			item.toggle.onValueChanged.RemoveAllListeners();

			if (cacheDropdownItemList == null)
			{
				cacheDropdownItemList = new List<DropdownItem>();
			}
			cacheDropdownItemList.Add(item);
			item.gameObject.SetActive(false);
			item.transform.SetParent(transform, false);
		}
	}
}
