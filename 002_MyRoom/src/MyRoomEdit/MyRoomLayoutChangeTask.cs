/*
 * Shows a fixed string-table notice in yellow, waits three seconds, then moves to the room of the
 * owner recorded in MyRoomEditManager.
 */
using UnityEngine;
using System.Collections;

namespace MyRoomEdit
{
	public class MyRoomLayoutChangeTask
	{
		public Coroutine Execute()
		{
			return CommonUtilBase.StartCoroutine(ExecuteTask());
		}

		public IEnumerator ExecuteTask()
		{
			UGUI.InformTextWindow.ShowText(StringTable.GetStringTable((StringTable.TableData)5187), true, Color.yellow);
			yield return new WaitForSeconds(3f);

			CommonApi.MapChangeCharactorRoom(MyRoomEditManager.GetInstance().owner);
		}
	}
}
