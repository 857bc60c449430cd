/*
 * A Graphic whose mesh is always emptied, so it renders nothing.
 */
using UnityEngine;
using UnityEngine.UI;


namespace UGUI
{
	public class InvisibleGraphic : Graphic
	{
		protected override void OnPopulateMesh(VertexHelper vh)
		{
			base.OnPopulateMesh(vh);
			vh.Clear();
		}
	}
}
