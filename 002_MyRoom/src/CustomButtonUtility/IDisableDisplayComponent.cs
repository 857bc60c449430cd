/*
 * Abstract MonoBehaviour base for components that display a button's enabled state through a
 * write-only flag.
 */
using UnityEngine;

namespace CustomButtonUtility
{
	public abstract class IDisableDisplayComponent : MonoBehaviour
	{

		public abstract bool is_enabled
		{
			set;
		}

	}

}
