using UnityEngine;

namespace SerifTester
{
	/** セリフ解析テスター */
	public class SerifTesterManager : MonoBehaviour
	{
	}

}
