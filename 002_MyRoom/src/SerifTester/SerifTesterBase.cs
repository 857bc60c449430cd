using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SerifTester
{
	/** セリフ解析テスター基礎 */
	public class SerifTesterBase : MonoBehaviour
	{
	}

}
