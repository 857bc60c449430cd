/*
 * Runs the exit-tutorial flow as a coroutine. It asks a yes/no question and, on yes, reads the
 * home field and entrance from const data and calls the change-home server API under a connecting
 * dialog. It then re-enables login notifications. On failure it shows an OK message. On success it
 * records the home field and requests a game command that moves the player to the tutorial-exit
 * destination. WindowClose undoes the gameplay lock and hidden main UI and destroys this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UGUI;

public class TutorialExitTransfer : MonoBehaviour
{
	private void Start()
	{
		base.StartCoroutine(this.InitInfo());
	}

	private IEnumerator InitInfo()
	{
		YesNoExec yesno = null;
		// ここに居たら、ホームにもどる。
		bool res = false;
		yesno = YesNoExec.Create(delegate(bool _res)
		{
			res = _res;
		}, StringTable.GetStringTable(StringTable.TableData.SYSTEM_046), StringTable.GetStringTable(StringTable.TableData.SYSTEM_047));
		// Destroyed Unity objects compare false, so this waits until the dialog object is gone; by
		// then res holds the player's answer.
		while (yesno)
		{
			yield return null;
		}
		if (!res)
		{
			this.WindowClose();
			yield break;
		}
		CommonUtilBase.CreateConnectDialog();
		int fieldNo = 0;
		int entranceNo = 0;
		this.GetTutorialAfterHomeInfo(ref fieldNo, ref entranceNo);
		ServerApiResult result = ServerApiResult.None;
		// Waits for the server call; result stays None unless the callback runs.
		yield return CommonApi.ChangeHomeStart(delegate(ServerApiResult obj)
		{
			result = obj;
		}, fieldNo, entranceNo);
		CommonUtilBase.DeleteConnectDialog();
		// The notify-disable key is per player, built by appending the field player's number to
		// the constant.
		PlayerPrefs.DeleteKey(GameConstants.LOGIN_NOTIFY_DISABLE + PlayerController.inst.fieldPlayer.playerNo);
		GameSystemBase.NotifyEnable = true;
		if (result != ServerApiResult.GAMEAPIRESULT_OK)
		{
			OkWindowExec message = null;
			message = OkWindowExec.Create(delegate(bool okRes)
			{
			}, StringTable.GetStringTable(StringTable.TableData.SYSTEM_046), StringTable.SystemUI1);
			while (message)
			{
				yield return null;
			}
			this.WindowClose();
			yield break;
		}
		NetManager.inst.homeFieldNo = fieldNo;
		// fieldNo still holds the home field, so a missing TUTORIAL_AFTER_FIELD entry sends the player
		// to the home field, entrance 1.
		this.GetTutorialAfterField(ref fieldNo, ref entranceNo);
		// The entrance number is narrowed to a byte for the lookup.
		FieldEntranceElement fieldEntranceElement = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(fieldNo, (byte)entranceNo);
		if (fieldEntranceElement == null)
		{
			// Without an entrance record, only the field number is sent with the command.
			GameCommandApi.RequestCommand(Module.gxp<string>(528262789u), new object[]
			{
				fieldNo
			});
			yield break;
		}
		GameCommandApi.RequestCommand(Module.gxp<string>(528262789u), new object[]
		{
			fieldEntranceElement.field_no,
			fieldEntranceElement.position_x,
			fieldEntranceElement.position_y,
			fieldEntranceElement.position_z,
			fieldEntranceElement.angle
		});
		this.WindowClose();
		yield break;
	}

	private void WindowClose()
	{
		// Both flags are reset before this object is destroyed, so every path that calls this
		// restores play and the main UI.
		SceneManager.invalidGamePlay = false;
		UIManager.MainUIVisible = true;
		TutorialExitTransfer.Destroy(base.gameObject);
	}

	private void GetTutorialAfterHomeInfo(ref int fieldNo, ref int entranceNo)
	{
		ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.TUTORIAL_AFTER_HOME);
		// value[0] is the field and value[1] the entrance; with no entry, the defaults 10002 and 1
		// apply.
		fieldNo = ((constElement == null) ? 10002 : int.Parse(constElement.value[0]));
		entranceNo = ((constElement == null) ? 1 : int.Parse(constElement.value[1]));
	}

	private void GetTutorialAfterField(ref int fieldNo, ref int entranceNo)
	{
		ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.TUTORIAL_AFTER_FIELD);
		// Unlike the home lookup, a missing entry keeps the caller's fieldNo and resets only the
		// entrance to 1.
		fieldNo = ((constElement == null) ? fieldNo : int.Parse(constElement.value[0]));
		entranceNo = ((constElement == null) ? 1 : int.Parse(constElement.value[1]));
	}
}
