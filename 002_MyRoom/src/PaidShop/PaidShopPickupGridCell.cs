/*
 * Serialized holder that exposes a pickup grid cell's root object and its title and description
 * texts as read-only properties.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PaidShop {
public class PaidShopPickupGridCell : MonoBehaviour {
	[SerializeField] private GameObject _gridRoot;
	[SerializeField] private Text _titleText;
	[SerializeField] private Text _descriptionText;
	public GameObject gridRoot { get { return _gridRoot; } }
	public Text titleText { get { return _titleText; } }
	public Text descriptionText { get { return _descriptionText; } }
}
}
