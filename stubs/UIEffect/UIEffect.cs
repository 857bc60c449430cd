// Stands in for Coffee.UIExtensions.UIEffect, the uGUI effect component (greyscale, tone and colour
// filters on a Graphic). No renderer runs here: the component is switched on and off through
// Behaviour.enabled, which is all that its callers do with it.
using UnityEngine;

namespace Coffee.UIExtensions
{
	public class UIEffect : MonoBehaviour
	{
	}
}
