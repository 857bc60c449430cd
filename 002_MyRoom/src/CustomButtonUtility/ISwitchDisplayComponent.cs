/*
 * Abstract MonoBehaviour base for components that display a button's on state through a write-only
 * flag.
 */
using UnityEngine;

namespace CustomButtonUtility
{
	public abstract class ISwitchDisplayComponent : MonoBehaviour
	{

		public abstract bool is_on
		{
			set;
		}
	}

}
