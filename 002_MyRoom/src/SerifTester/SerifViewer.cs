using UnityEngine;
using UnityEngine.UI;


namespace SerifTester
{
	/** セリフビューア */
	public class SerifViewer : SerifTesterBase
	{
	}

}
