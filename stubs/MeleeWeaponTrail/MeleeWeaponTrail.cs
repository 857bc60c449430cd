// Stands in for MeleeWeaponTrail, the asset that draws a fading ribbon behind a swung weapon:
// a component on the weapon model whose Use switches the ribbon on and off.
using UnityEngine;

public class MeleeWeaponTrail : MonoBehaviour
{
	/// <summary>Whether the ribbon is drawn while the weapon moves.</summary>
	public bool Use { get; set; } = true;
}
