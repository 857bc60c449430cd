using UnityEngine;

namespace UGUI
{
	/// <summary>
	/// uGUI の画面の基底. CanvasManager のレイヤーの下に置かれる.
	/// </summary>
	public class UIPanel : MonoBehaviour
	{
		/// <summary>戻るキー. 処理した時は true を返す.</summary>
		public virtual bool OnBackKey()
		{
			return false;
		}
	}
}
