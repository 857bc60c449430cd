using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Screen step for a player-hosted raid: fetch the raid id, confirm, create a room, look it up,
/// enter the match; every failure path ends in WindowClose.
/// </summary>
public class UserRaidTransfer : MonoBehaviour {

    void Start() {
		StartCoroutine(InitInfo());
	}

	private System.Collections.IEnumerator InitInfo() {

		// Communication screen display.
		CommonUtilBase.CreateConnectDialog();
		// Starts as an error so a callback that never runs still reads as failure.
		ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
		int raid_uid = 0;

		// Wait for communication completion.
		yield return CommonApi.UserRaidGetStartUID(res => {
			result = res.result;
			raid_uid = res.raid_uid;
		});
		CommonUtilBase.DeleteConnectDialog();

		// Error screen (Server).
		if( result != ServerApiResult.GAMEAPIRESULT_OK ) {
			string title = StringTable.GetStringTable(StringTable.TableData.ST4330);
			string message = string.Empty;
			if( result == ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER ) {
				message = StringTable.GetStringTable(StringTable.TableData.ST4331);
			}
			else {
				message = StringTable.SystemUI1;
			}
			OkWindowExec.Create(_ret => {
				WindowClose();
			}, title, message);
			yield break;
		}

		bool yes = false;
		YesNoExec yes_no = YesNoExec.Create(new System.Action<bool>(_res => yes = _res), StringTable.GetStringTable(StringTable.TableData.ST4330),
		                                    StringTable.GetStringTable(StringTable.TableData.ST4332));
		// Help book.
		yes_no.SetHelpBookElement(UiWindowNameEnum.UserRaidTransfer);

		// Wait for input end.
		while( yes_no ) {
			// The dialog object compares false once destroyed, so this loops until the player
			// answers.
			yield return null;
		}
		if( !yes ) {
			WindowClose();
			yield break;
		}

		// Filled by the room call but never checked; only the server result decides the error
		// path.
		MapApiResult result_as_mapapi = MapApiResult.Success;

		// Communication screen display.
		CommonUtilBase.CreateConnectDialog();
		// Wait for communication completion.
		yield return CommonApi.UserRaidMakeRoomStart((arg1, arg2) => {
				result = arg1;
				result_as_mapapi = arg2;
			}, 0, 200, 86400, 30, string.Empty, string.Empty,
				FieldVsRule.FieldTypeSG, 1, raid_uid,
				1, 999);
		CommonUtilBase.DeleteConnectDialog();

		// Error screen (Server).
		if( result != ServerApiResult.GAMEAPIRESULT_OK ) {
			// Unlike the first error dialog, this one closes the window after the wait loop, not
			// in its callback.
			OkWindowExec okwin = OkWindowExec.Create(new System.Action<bool>(_ret => {}), StringTable.GetStringTable(StringTable.TableData.ST4330), StringTable.SystemUI1);
			// Wait for input end.
			while( okwin ) {
				yield return null;
			}
			WindowClose();
			yield break;
		}

		// Wait for complete.
		CommonUtilBase.CreateConnectDialog();
		// Stays 0 if the callback never runs or no room is found; that is treated as a failure
		// before entering.
		long room_uid = 0L;
		yield return CommonApi.UserRaidListRoomStart((arg1, arg2) => room_uid = arg1, 0);
		CommonUtilBase.DeleteConnectDialog();

		// Error screen (Room).
		if( room_uid == 0L ) {
			OkWindowExec.Create(_ret => {
				WindowClose();
			}, StringTable.GetStringTable(StringTable.TableData.ST4330), StringTable.SystemUI1);
			yield break;
		}

		// Transmit to game.
		CommonApi.PvpEnterMap(room_uid);
	}

	void WindowClose() {
		SceneManager.invalidGamePlay = false;
		// Back the UI.
		UIManager.MainUIVisible = true;
		Destroy(gameObject);
	}
}
