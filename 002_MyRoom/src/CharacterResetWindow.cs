/*
 * Runs a character reset from a confirmation dialog shown as soon as the panel starts. Choosing No
 * closes the UI; choosing Yes shows a connecting dialog and calls the server reset. On success it
 * refreshes shortcuts from the inventory when a shortcut manager exists, reruns the avatar update
 * coroutine, then hides the connecting dialog and shows a completion notice. On failure it hides
 * the dialog and shows the result code. Every path ends with the window manager closing the UI.
 */
using UnityEngine;

//キャラクターリセットウインドウクラス
public class CharacterResetWindow : UiPanelControl
{
    [SerializeField]
    private WindowManager m_window_manager;

    void Start()
    {
        m_window_manager.ShowYesNoWindow(this.gameObject, StringTable.GetStringTable(StringTable.TableData.CharacterResetWindowTextMessage), StringTable.GetStringTable(StringTable.TableData.WithdrawConfimal), -9.0f,
        (bool res) =>
        {
            if (res == false)
            {
                m_window_manager.CloseUI();
                return;
            }

            // The connecting dialog stays up until the avatar update finishes or the reset fails.
            CommonUtilBase.CreateConnectDialog();

            CommonApi.EventCharacterReset((server_api_result) =>
            {
                if (server_api_result == ServerApiResult.GAMEAPIRESULT_OK)
                {
                    // The shortcut refresh runs asynchronously and is not awaited, so the
                    // completion window can appear before it finishes.
                    if (ShortCutManager.m_inst != null)
                    {
                        //ショートカットリセット
                        CommonApi.GetInventoryItemListStart(bag =>
                        {
                            ShortCutManager.m_inst.SetDefaultShortcutData(bag.inBag);
                            ShortCutManager.m_inst.ShortCutButtonUpdate();
                        });
                    }

                    StartCoroutine(CommonApi.UpdatePlayerAvater(() =>
                    {
                        CommonUtilBase.DeleteConnectDialog();
                        m_window_manager.ShowOKWindow(this.gameObject, StringTable.GetStringTable(StringTable.TableData.CharacterResetComplete), StringTable.GetStringTable(StringTable.TableData.AvatarResetConfirmText), -9.0f,
                        () =>
                        {
                            m_window_manager.CloseUI();
                        });
                    }));
                    // Returning here keeps the success path out of the failure handling below.
                    return;
                }

                CommonUtilBase.DeleteConnectDialog();
                // The failure body is the result enum's name rather than a localized string.
                m_window_manager.ShowOKWindow(this.gameObject, StringTable.GetStringTable(StringTable.TableData.AvatarResetFailedTitle), server_api_result.ToString(), -9.0f,
                () =>
                {
                    m_window_manager.CloseUI();
                });
            });

        }, StringTable.GetStringTable(StringTable.TableData.YES), StringTable.GetStringTable(StringTable.TableData.NO));
    }
}
