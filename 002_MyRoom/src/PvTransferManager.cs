/*
 * On start, shows a modal go/exit dialog whose message depends on world selection and on whether
 * the server is international. It waits for the player to answer, then removes the dialog and
 * itself. If the player chose go, it sends a transfer command to the PvP reception field entrance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UGUI;

public class PvTransferManager : MonoBehaviour
{
	// Use this for initialization
	IEnumerator Start()
	{
		var dialog = CommonApiBase.CreateUi(Module.gxp<string>(1156402853u), Module.gxo<string>(1861856468u));
		var messageBox = dialog.AddComponent<YesNoWindow>();

		// Only world selection on a non-international server gets the transfer message. Every
		// other case shows the unavailable message with the same buttons.
		if (ChannelSelectWindow.isWorldSelect)
		{
			if (ChannelSelectWindow.IsInternationalServer())
			{
				messageBox.SetText(StringTable.GetStringTable(StringTable.TableData.DIAG_TITLE_INFO), StringTable.GetStringTable(StringTable.TableData.DIAG_MESSAGE_INFO_UNAVAILABLE));
			}
			else
			{
				messageBox.SetText(StringTable.GetStringTable(StringTable.TableData.DIAG_TITLE_INFO), StringTable.GetStringTable(StringTable.TableData.WK_PVP_TRANSFER_USER_TO_FIELD_MAIN_DIAG_MESSAGE));
			}
		}
		else
		{
			messageBox.SetText(StringTable.GetStringTable(StringTable.TableData.DIAG_TITLE_INFO), StringTable.GetStringTable(StringTable.TableData.DIAG_MESSAGE_INFO_UNAVAILABLE));
		}

		messageBox.SetButtonText(StringTable.GetStringTable(StringTable.TableData.DIAG_BUTTON_GO), StringTable.GetStringTable(StringTable.TableData.DIAG_BUTTON_EXIT));
		messageBox.SetModal();
		messageBox.SetHelpBookElement(UiWindowNameEnum.PvTransferManager);

		// Polls once per frame, because the dialog becomes inactive when the player answers.
		while (dialog.activeSelf)
		{
			yield return null;
		}

		// The result is read before DestroyImmediate removes the dialog and its component.
		bool result = messageBox.m_result;
		DestroyImmediate(dialog);
		// Destroy takes effect at the end of the frame, and no yield follows it, so the command
		// below is still sent.
		Destroy(gameObject);

		if (!result) yield break;

		{
			// This entrance's field number, position and angle become the arguments of the
			// transfer command.
			var fieldEntranceElement = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(FieldSpecialInfo.SystemFieldPvpReception.fieldId, 0);

			// ワールドに帰るための入口へ転送コマンド送信
			GameCommandApi.RequestCommand(Module.gxn<string>(3697905512u), fieldEntranceElement.field_no, fieldEntranceElement.position_x, fieldEntranceElement.position_y, fieldEntranceElement.position_z, fieldEntranceElement.angle);
		}
	}
}
