/*
 * Abstract MonoBehaviour base for components that expose a button label's text and colour.
 */
using UnityEngine;

namespace CustomButtonUtility
{
	public abstract class ITextDisplayComponent : MonoBehaviour
	{

		public abstract string label_text
		{
			get;
			set;
		}

		public abstract Color label_color
		{
			get;
			set;
		}

	}

}
