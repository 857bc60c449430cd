/*
 * StatusEffectData keeps a list of status effects keyed by texture name plus id, and raises
 * (string, int) events when an entry is added or removed by timeout, revive, explicit delete or
 * clear. StatusEffectIcons shows up to twelve icons cloned from a prefab, and its
 * OnAddIcon/OnDeleteIcon take the same (string, int) shape. An entry may carry an end time on
 * Time.time, which is checked only when Update is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StatusEffectData
{
	public class UpdateEvent : UnityEngine.Events.UnityEvent<string, int> { }

	private class Element
	{
		public string texName;
		public int id;
		public float endTime;
		public bool reviveReset;
	}

	UpdateEvent _onAddStatusEffect = new UpdateEvent();
	UpdateEvent _onRemoveStatusEffect = new UpdateEvent();

	public virtual UpdateEvent onAddStatusEffect { get { return _onAddStatusEffect; } }
	public virtual UpdateEvent onRemoveStatusEffect { get { return _onRemoveStatusEffect; } }

	List<Element> list = new List<Element>();

	public void Update()
	{
		list.RemoveAll(element =>
		{
			// An endTime of 0 marks an effect with no timeout, so only timed entries whose end has
			// passed are dropped here.
			if (element.endTime > 0.0f && element.endTime < Time.time)
			{
				onRemoveStatusEffect.Invoke(element.texName, element.id);
				return true;
			}
			return false;
		});
	}

	public void OnRevive()
	{
		list.RemoveAll(element =>
		{
			if (element.reviveReset)
			{
				onRemoveStatusEffect.Invoke(element.texName, element.id);
				return true;
			}
			return false;
		});
	}

	public void Add(string texName, int id = 0, bool reviveReset = false, float dispTime = 0.0f)
	{
		{
			// Adding an entry already present does nothing: no event fires and its end time is not
			// extended.
			var element = list.Find(_element => _element.id == id && _element.texName == texName);

			if (element != null)
			{
				return;
			}
		}

		{
			var element = new Element();
			element.texName = texName;
			element.id = id;
			// Example: dispTime 5 at Time.time 100 gives endTime 105, removed on the first Update
			// after 105; dispTime 0 or less never expires.
			element.endTime = dispTime > 0.0f ? Time.time + dispTime : 0.0f;
			element.reviveReset = reviveReset;

			list.Add(element);

			onAddStatusEffect.Invoke(element.texName, element.id);
		}
	}

	public void Delete(string texName, int id = 0)
	{
		var element = list.Find(_element => _element.id == id && _element.texName == texName);

		if (element != null)
		{
			list.Remove(element);

			onRemoveStatusEffect.Invoke(element.texName, element.id);	// INVOKE
		}
	}

	/// <summary>
	/// Removes every entry, raising one remove event per entry.
	/// </summary>
	public void Clear()
	{
		list.RemoveAll(element =>
		{
			onRemoveStatusEffect.Invoke(element.texName, element.id);    // INVOKE
			return true;
		});
	}
}

namespace UGUI
{
	public class StatusEffectIcons : MonoBehaviour
	{
		[SerializeField]
		private AtlasImage _iconPrefab;

		private AtlasImage iconPrefab { get { return _iconPrefab; } }

		private void Awake()
		{
			// The list is created here, so OnAddIcon and OnDeleteIcon must not run before Awake.
			iconList = new List<Icon>(IconCountMax);
		}

		public void OnAddIcon(string texName, int id)
		{
			// Icons are matched by id and by the clone's current sprite name.
			if (iconList.Exists(x => (x.id == id) && (x.image.spriteName == texName)))
			{
				return;
			}

			// 最大表示数を超えたら破棄

			if (iconList.Count >= IconCountMax)
			{
				// Index 0 is the oldest icon, so adding a thirteenth icon destroys the first one
				// shown.
				var last = iconList[0];
				iconList.RemoveAt(0);
				Destroy(last.image.gameObject);
			}

			// 追加

			var icon = new Icon();
			// The clone is placed under the prefab's own parent. It is kept and shown only if the
			// atlas sprite can be set.
			icon.image = Instantiate(iconPrefab, iconPrefab.transform.parent);
			if (AtlasResources.inst.SetMainSpriteAtlas(icon.image, texName))
			{
				icon.id = id;
				icon.image.gameObject.SetActive(true);

				iconList.Add(icon);
			}
			else
			{
				Destroy(icon.image.gameObject);
			}
		}

		public void OnDeleteIcon(string texName, int id)
		{
			var index = iconList.FindIndex(x => (x.id == id) && (x.image.spriteName == texName));
			if (index >= 0)
			{
				var icon = iconList[index];
				Destroy(icon.image.gameObject);
				iconList.RemoveAt(index);
			}
		}

		private struct Icon
		{
			public int id;
			public AtlasImage image;
		}

		private const int IconCountMax = 12;

		private List<Icon> iconList { get; set; }
	}
}
