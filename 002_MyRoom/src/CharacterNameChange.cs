/*
 * Runs a character rename flow as a coroutine on its own temporary GameObject. It first asks the
 * server whether a rename is allowed, then loops a name input window until the player cancels or
 * the server accepts a new name. Each attempt goes through local checks and a confirmation window
 * before the rename request is sent for the given bag item. On success it updates the local player
 * and the character select entry. Windows are awaited by polling every frame, and the host object
 * is destroyed after dest is called on both exits.
 */
using System;
using System.Collections;
using UnityEngine;

public class CharacterNameChange : MonoBehaviour
{
    /// <summary>
    /// Each call builds a fresh GameObject to host the coroutine, so separate calls share no state.
    /// </summary>
    private static CharacterNameChange Create()
    {
        GameObject gameObject = new GameObject();
        return gameObject.AddComponent<CharacterNameChange>();
    }

    /// <summary>
    /// The returned Coroutine can be yielded by the caller to wait for the whole flow. dest
    /// receives whether the name changed and the entered name; on the early refusal path it gets
    /// false and an empty string.
    /// </summary>
    public static Coroutine CharacterNameChangeTask(Action<bool, string> dest, InventoryListResponsePacket.Bag bagItem)
    {
        CharacterNameChange characterNameChange = CharacterNameChange.Create();
        return characterNameChange.StartCoroutine(characterNameChange.CharacterNameChangeTaskInternal(dest, bagItem));
    }

    /// <summary>
    /// Callers yield on this to block until the player closes the window. The window is expected to
    /// deactivate itself when its button is pressed; it is destroyed here afterwards.
    /// </summary>
    private IEnumerator ShowOkWindow(string title, string body, string button)
    {
        OKWindow window = OKWindow.Create();
        window.SetText(title, body);
        window.SetButtonText(button);
        window.SetModal();
        while (window.gameObject.activeSelf)
        {
            yield return null;
        }
        UnityEngine.Object.Destroy(window.gameObject);
        yield break;
    }

    /// <summary>
    /// A result of OK shows nothing. restTime is in seconds and is turned into whole days rounded
    /// up: 90000 s is about 1.04 days, so the message shows 2.
    /// </summary>
    private IEnumerator ShowErrorDialog(string title, ServerApiResult result, int restTime = 0)
    {
        if (result == ServerApiResult.GAMEAPIRESULT_CHANGENAME_TIME_NOT_YET) {
            yield return this.ShowOkWindow(title, string.Format(StringTable.GetStringTable(StringTable.TableData.SERVERSEARCH_5560), Mathf.CeilToInt((float)restTime / 60f / 60f / 24f)), StringTable.GetStringTable(StringTable.TableData.SERVERSEARCH_5559));
        }
        else if (result == ServerApiResult.GAMEAPIRESULT_DESIGN_DATA_NOT_FOUND)
        {
            yield return this.ShowOkWindow(title, StringTable.GetStringTable(StringTable.TableData.SERVERSEARCH_5561), StringTable.GetStringTable(StringTable.TableData.SERVERSEARCH_5559));
        }
        else if (result == ServerApiResult.GAMEAPIRESULT_CHANGENAME_DUPLICATE_NAME)
        {
            yield return this.ShowOkWindow(title, StringTable.GetStringTable(StringTable.TableData.SERVERSEARCH_5570), StringTable.GetStringTable(StringTable.TableData.SERVERSEARCH_5559));
        }
        else if (result == ServerApiResult.GAMEAPIRESULT_SERVER_MAINTENANCE)
        {
            yield return this.ShowOkWindow(title, StringTable.GetStringTable(StringTable.TableData.SERVERSEARCH_5568), StringTable.GetStringTable(StringTable.TableData.SERVERSEARCH_5559));
        }
        else if (result == ServerApiResult.GAMEAPIRESULT_FAIL)
        {
            yield return this.ShowOkWindow(title, StringTable.GetStringTable(StringTable.TableData.SERVERSEARCH_5571), StringTable.GetStringTable(StringTable.TableData.SERVERSEARCH_5559));
        }
        else if (result != ServerApiResult.GAMEAPIRESULT_OK)
        {
            // Any other non-OK result falls back to the generic error text.
            yield return this.ShowOkWindow(title, StringTable.GetStringTable(StringTable.TableData.CMN_ERROR), StringTable.GetStringTable(StringTable.TableData.SERVERSEARCH_5559));
        }
        yield break;
    }

    private IEnumerator CharacterNameChangeTaskInternal(Action<bool, string> dest, InventoryListResponsePacket.Bag bagItem)
    {
        // A null callback is replaced by a no-op so the later dest calls need no null check.
        if (dest == null)
        {
            dest = delegate { };
        }

#region 変更可能かどうか確認
        CanChangeNameResponse canChangeNameResponse = null;
        // The exchange is yielded, so the handler has stored the response before the next line
        // reads its result.
        yield return NetManager.inst.ExchangePacket<CanChangeNameResponse>(delegate (CanChangeNameResponse res)
            {
                canChangeNameResponse = res;
            }, new CanChangeNameRequest());

        if (canChangeNameResponse.result != ServerApiResult.GAMEAPIRESULT_OK)
        {
            // rest_sec is passed along so the cool-time message can show the remaining days.
            yield return this.ShowErrorDialog(bagItem.itemElement.jpName, canChangeNameResponse.result, canChangeNameResponse.rest_sec);

            dest(false, string.Empty);
            UnityEngine.Object.Destroy(this.gameObject);
            yield break;
        }
#endregion

        // The current name is read once; it is used to reject an unchanged input and is shown as
        // the before value in the confirmation.
        string name = NetManager.inst.mainPlayer.playerName;
        bool updateName = false;
        string changeName = string.Empty;
#region 入力画面
        bool isClean = false;

        // One input window is reused for every attempt. It is shown again at the start of each
        // pass, hidden after input, and destroyed only after the loop.
        NameInputWindow nameInputWindow = NameInputWindow.Create(true);
        nameInputWindow.SetText(StringTable.GetStringTable(StringTable.TableData.SERVERSEARCH_5555),
                                StringTable.GetStringTable(StringTable.TableData.SERVERSEARCH_5556),
                                StringTable.GetStringTable(StringTable.TableData.SERVERSEARCH_5558),
                                StringTable.GetStringTable(StringTable.TableData.SERVERSEARCH_5559));
        nameInputWindow.DefaultText = StringTable.GetStringTable(StringTable.TableData.SERVERSEARCH_5557);
        nameInputWindow.SetModal();

        // The cool time comes from the constant data in seconds and falls back to 2592000 when
        // missing. The next line converts it to days for the confirmation text: 2592000 / 86400 =
        // 30.
        int? intValueTry = GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry("CHANGE_NAME_COOLTIME");
        if (!intValueTry.HasValue)
        {
            intValueTry = 2592000;
        }
        int num = Mathf.CeilToInt((float)intValueTry.Value / 60f / 60f / 24f);

        // The loop ends only on cancel or on a rename the server accepts. Empty input, an
        // unchanged name, a declined confirmation and a server error all return to the input
        // window.
        while (!isClean)
        {
            // Reset on each pass, so a window closed without the handler firing counts as a
            // cancel.
            bool isInputName = false;
            nameInputWindow.gameObject.SetActive(true);

            // The handler is reassigned on each pass; it stores both the button choice and the
            // text.
            nameInputWindow.OnPushButtonFunc = delegate (bool res, string inputName)
            {
                isInputName = res;
                changeName = inputName;
            };

            while (nameInputWindow.gameObject.activeSelf)
            {
                yield return null;
            }

            nameInputWindow.gameObject.SetActive(false);

            if (!isInputName)
            {
                isClean = true;
                updateName = false;
            }
            else if (string.IsNullOrEmpty(changeName))
            {
                yield return this.ShowOkWindow(bagItem.itemElement.jpName, StringTable.GetStringTable(StringTable.TableData.SERVERSEARCH_5567), StringTable.GetStringTable(StringTable.TableData.SERVERSEARCH_5559));
            }
            else if (changeName == name)
            {
                yield return this.ShowOkWindow(bagItem.itemElement.jpName, StringTable.GetStringTable(StringTable.TableData.SERVERSEARCH_5568), StringTable.GetStringTable(StringTable.TableData.SERVERSEARCH_5559));
            }
            else
            {
                // Null means the player has not answered yet; the wait below polls until the
                // confirm callback sets it.
                bool? isConfirm = default(bool?);

                NameChangeConfirmWindow nameChangeConfirmWindow = NameChangeConfirmWindow.Create(delegate (bool res)
                {
                    isConfirm = res;
                });
                nameChangeConfirmWindow.windowTitleLabelText = bagItem.itemElement.jpName;
                nameChangeConfirmWindow.beforeTextLabelText = name;
                nameChangeConfirmWindow.afterTextLabelText = changeName;
                nameChangeConfirmWindow.infoTextLabelText = string.Format(StringTable.GetStringTable(StringTable.TableData.SERVERSEARCH_5564), num);
                nameChangeConfirmWindow.applyButtonTextLabelText = StringTable.GetStringTable(StringTable.TableData.SERVERSEARCH_5565);
                nameChangeConfirmWindow.cancelButtonTextLabelText = StringTable.GetStringTable(StringTable.TableData.SERVERSEARCH_5566);

                while (!isConfirm.HasValue)
                {
                    yield return null;
                }

                UnityEngine.Object.Destroy(nameChangeConfirmWindow.gameObject);

                // If the player declines, no request is sent, isClean stays false and the input
                // window opens again.
                if (isConfirm.Value)
                {
                    ChangeNameByItemResponse changeNameResponse = null;
                    yield return NetManager.inst.ExchangePacket<ChangeNameByItemResponse>(delegate (ChangeNameByItemResponse res)
                        {
                            changeNameResponse = res;
                        }, new ChangeNameByItemRequest(bagItem.itemUniqueNo, changeName));

                    if (changeNameResponse.result != ServerApiResult.GAMEAPIRESULT_OK)
                    {
                        // After a server error the loop continues, so the player can enter another
                        // name.
                        yield return this.ShowErrorDialog(bagItem.itemElement.jpName, changeNameResponse.result, changeNameResponse.rest_sec);
                    }
                    else
                    {
                        // This runs only after the server accepts the name. It sets the name on
                        // the field player, calls LifeBarUpdate, and updates the character select
                        // entry for this player number.
                        FieldPlayerController playerController = PlayerController.inst.fieldPlayer.FieldPlayerCtrl;
                        playerController.fieldPlayer.playerName = changeName;
                        playerController.LifeBarUpdate(true, false);
                        CharacterSelectWindow.UpdateCharacterName(playerController.fieldPlayer.playerNo, changeName);

                        OKWindow okWindow = OKWindow.Create();
                        okWindow.SetModal();
                        okWindow.SetText(bagItem.itemElement.jpName, StringTable.GetStringTable(StringTable.TableData.SERVERSEARCH_5569));
                        okWindow.SetButtonText(StringTable.GetStringTable(StringTable.TableData.CMN_OK_BUTTON));
                        while (okWindow.gameObject.activeSelf)
                        {
                            yield return null;
                        }
                        UnityEngine.Object.Destroy(okWindow.gameObject);

                        // Both flags are set only after the success window is closed, so dest is
                        // never told of a change before the player sees it.
                        updateName = true;
                        isClean = true;
                    }
                }
            }
        }
#endregion

        // dest is called before the host object is destroyed. On cancel, changeName holds whatever
        // text the input handler last stored.
        UnityEngine.Object.Destroy(nameInputWindow.gameObject);
        dest(updateName, changeName);
        UnityEngine.Object.Destroy(this.gameObject);
        yield break;
    }
}
