/*
 * Shows the given message in yellow, waits three seconds, then, only if still logged in, moves to
 * the home field.
 */
using UnityEngine;
using System.Collections;

namespace MyRoomEdit
{
	public class MyRoomKickedOutTask
	{
		public Coroutine Execute(string message)
		{
			return CommonUtilBase.StartCoroutine(ExecuteTask(message));
		}

		public IEnumerator ExecuteTask(string message)
		{
			UGUI.InformTextWindow.ShowText(message, true, Color.yellow);
			yield return new WaitForSeconds(3f);

			if (NetManager.inst.isLogin)
			{
				CommonApi.MapChange(NetManager.inst.homeFieldNo, 0);
			}
		}
	}
}
