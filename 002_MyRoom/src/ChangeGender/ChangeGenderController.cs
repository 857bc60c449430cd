/*
 * Runs a gender-change flow for a selected item: asks the player to confirm in a yes/no window,
 * sends a change request to the server behind a connect dialog, then applies the returned gender,
 * face and hair to the player's avatar or shows a failure message. Create makes a new GameObject
 * with this controller and stores the callback, item UID and item element, so they are set before
 * Unity calls Start. Start drives the whole sequence as a coroutine, and Close reports the outcome
 * through OnClose and destroys the controller's GameObject.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

namespace ChangeGender
{
	public class ChangeGenderController : MonoBehaviour
	{
		/// <summary>
		/// UID sent in the change request; it is set only through Create.
		/// </summary>
		private long selectItemUID = 0L;
		private ItemElement selectItemElement = null;

		/// <summary>
		/// Defaults to an empty delegate so Close can invoke it without a null check; Create
		/// replaces it with the caller's callback.
		/// </summary>
		public event Action<bool> OnClose = delegate (bool result) {};

		public static ChangeGenderController Create(Action<bool> onClose, ItemElement itemEle, long itemUID)
		{
			var gameObj = new GameObject();
			var item = gameObj.AddComponent<ChangeGenderController>();

			item.OnClose = onClose;
			item.selectItemUID = itemUID;
			item.selectItemElement = itemEle;

			return (item);
		}

		private IEnumerator Start()
		{
			bool doChange = false;

			var yesNo = YesNoWindow.Create((result) => doChange = result);
			yesNo.SetButtonText(StringTable.GetStringTable(StringTable.TableData.YESNO_YES), StringTable.GetStringTable(StringTable.TableData.YESNO_NO));
			yesNo.SetText(
				StringTable.GetStringTable(StringTable.TableData.CHANGE_GENDER_START),
				string.Format(StringTable.GetStringTable(StringTable.TableData.CHANGE_GENDER_START_MSG), selectItemElement.jpName));

			// Waits until the yes/no window's GameObject is deactivated, then destroys it and
			// reads the answer stored by the result lambda.
			yield return new WaitWhile(() => yesNo.gameObject.activeSelf);

			GameObject.Destroy(yesNo.gameObject);

			if (doChange == false)
			{
				Close(false);
				yield break;
			}

			yield return StartChangeGender();
		}

		private IEnumerator StartChangeGender()
		{
			CommonUtilBase.CreateConnectDialog();

			ChrGenderChangeResponse resultPacket = null;
			// The callback stores the response; if none arrives, resultPacket stays null and the
			// coroutine ends without calling Close.
			yield return NetManager.inst.ExchangePacket<ChrGenderChangeResponse>(dst => resultPacket = dst,
				new ChrGenderChangeRequestPacket(selectItemUID));
			
			CommonUtilBase.DeleteConnectDialog();

			if (resultPacket == null)
				yield break;

			if (resultPacket.result == ServerApiResult.GAMEAPIRESULT_OK)
			{
				yield return ChangeSuccess(resultPacket);
			}
			else
			{
				yield return ChangeFailed(resultPacket);
			}
		}

		private IEnumerator ChangeSuccess(ChrGenderChangeResponse response)
		{
			var dispAvatar = PlayerController.inst.GetAvatar;

			// Set new avatar to be used
			dispAvatar.sex_no = response.gender;
			dispAvatar.face_id_org = response.face_type;
			dispAvatar.hair_id_org = response.hair_type;
			
			// Preference key built from the player number; a non-empty stored value other than the
			// one compared below is deleted once the avatar has changed.
			string stringKey  = PlayerController.inst.fieldPlayer.playerNo + Module.gxm<string>(3222390781u);
			string stringVal  = PlayerPrefs.GetString(stringKey, string.Empty);
			
			if (string.IsNullOrEmpty(stringVal) != true && stringVal != Module.gxo<string>(2962431105u))
				PlayerPrefs.DeleteKey(stringKey);
			
			// Rebuilds the avatar from the new sex, face and hair ids set above.
			dispAvatar.SetFromIds();

			var okw = OkWindowExec.Create(result => { }, StringTable.GetStringTable(StringTable.TableData.CHANGE_GENDER_END), 
				StringTable.GetStringTable(StringTable.TableData.CHANGE_GENDER_END_MSG));

			yield return new WaitWhile(() => okw);

			Close(true);
		}

		private IEnumerator ChangeFailed(ChrGenderChangeResponse response)
		{
			// Change failed
			var okw = OkWindowExec.Create(result => { }, StringTable.GetStringTable(StringTable.TableData.CHANGE_GENDER_FAILED),
				string.Format(StringTable.GetStringTable(StringTable.TableData.CHANGE_GENDER_FAILED_MSG), selectItemElement.jpName));

			yield return new WaitWhile(() => okw);

			Close(false);
		}

		/// <summary>
		/// Receives true only from ChangeSuccess; a declined prompt or a failed change passes
		/// false.
		/// </summary>
		private void Close(bool doneChange)
		{
			OnClose(doneChange);

			GameObject.Destroy(gameObject);
		}
	}
}
