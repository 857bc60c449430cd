/*
 * Drives getting on and off an installed weapon. BoardingExec asks the player to confirm, sends a
 * get-into request keyed by the object table's attribute, and on success resolves the returned
 * seat to a field mob. The InitBoarding overloads then bind the player, shortcuts and camera to
 * that weapon and switch to the boarding icons. DeplaningExec sends a get-out request and then
 * Depianing unwinds those same subsystems. The parameterless InitBoarding resets player, shortcut,
 * camera and menu state without touching the weapon or the server. All state lives in shared
 * singletons, since the class has no fields.
 */
using UnityEngine;
using System.Collections;
using System;

namespace InstallationWeapon
{
    /// <summary>
    /// 設置武器乗り降り用
    /// </summary>
    public class InstallationWeaponExec
    {
        /// <summary>
        /// 乗船処理を行う
        /// </summary>
        /// <param name="objID"></param>
        public static IEnumerator BoardingExec(int objID)
        {

            // These locals are filled only by the response callback. If the exchange never calls
            // it, result stays at its default and is checked against OK below.
            SeatNo seatNo = default(SeatNo);
            int uniqueID = 0;
            int lifeTime = 0;
            bool isOk = false;
            ServerApiResult result = default(ServerApiResult);
            var windowExec = default(OkWindowExec);

            // The table entry must exist and have an attribute; that attribute is the id sent to
            // the server, so a missing one (0) ends boarding here with the main UI restored.
            WvWObjectElement table = GlobalResources.GLOBAL_RESOURCES.wvwObjectData.FindByID(objID);
            if (table == null
                    || table.addAttr == 0)
            {
                // メインUI表示
                UIManager.MainUIVisible = true;
                yield break;
            }

            // 乗船確認
            yield return CommonUtilBase.StartCoroutine(CheckBoading((res) => isOk = res));
            if (!isOk)
            {
                // メインUI表示
                UIManager.MainUIVisible = true;
                yield break;
            }

            // The connect dialog spans only the exchange. It is deleted before any result is
            // inspected, so an error window never appears on top of it.
            CommonUtilBase.CreateConnectDialog();
            // 乗船に画面を切り替える
            yield return TransferBoading(response =>
            {
                // The callback only copies the response into locals. Every decision is made after
                // the coroutine resumes.
                result = response.Result;
                seatNo = response.MobSeatNo;
                uniqueID = response.WvWWeaponId;
                lifeTime = response.LifeTime;
            }, table.addAttr);
            CommonUtilBase.DeleteConnectDialog();

            // Any result other than OK shows an error and restores the main UI. Seat, id and
            // lifetime are ignored in that case.
            if (result != ServerApiResult.GAMEAPIRESULT_OK)
            {
                // エラー表示
                yield return CommonUtilBase.StartCoroutine(DispBoardingError(result));
                // メインUI表示
                UIManager.MainUIVisible = true;
                yield break;
            }

            // True means the seat resolved to a mob, and the overload then handles the UI itself.
            // That includes the case where the mob is not a weapon, which only restores the main
            // UI and shows no error.
            if (InitBoarding(seatNo, uniqueID, lifeTime))
            {
                yield break;
            }

            // Reached only when no mob exists for the returned seat.
            windowExec = OkWindowExec.Create(
                (res) => { },
                StringTable.GetStringTable(StringTable.TableData.UI_GAME_ERROR),
                StringTable.GetStringTable(StringTable.TableData.GTAG_ERROR_25)
                );

            // Polls once per frame until the window object tests false, so the main UI is restored
            // only after the player dismisses the error.
            while (windowExec)
            {
                yield return null;
            }

            // メインUI表示
            UIManager.MainUIVisible = true;
        }

        /// <summary>
        /// 乗船初期処理を行う
        /// </summary>
        /// <param name="seatNo"></param>
        /// <param name="weaponUniqueID"></param>
        /// <param name="weaponLifeTime"></param>
        /// <returns></returns>
        public static bool InitBoarding(SeatNo seatNo, int weaponUniqueID, int weaponLifeTime)
        {
            // A null result is what makes BoardingExec show the generic error window.
            FieldPlayerController weapon = SceneManager.mobManager.GetMobBySeatId(seatNo);
            if (weapon == null)
            {
                return false;
            }
            // The return value reflects only the seat lookup. It is true even when the overload
            // below rejects the mob as not being a weapon.
            InitBoarding(weapon, weaponUniqueID, weaponLifeTime);

            return true;
        }
        /// <summary>
        /// 乗船初期処理を行う
        /// </summary>
        /// <param name="weapon"></param>
        /// <param name="weaponUniqueID"></param>
        /// <param name="weaponLifeTime"></param>
        public static void InitBoarding(FieldPlayerController weapon, int weaponUniqueID, int weaponLifeTime)
        {
            // A mob that is not an InstallationWeaponController is treated as not boardable: the
            // main UI is restored and nothing else changes.
            InstallationWeaponController boardingWeapon = weapon as InstallationWeaponController;
            if (boardingWeapon != null)
            {
                // メインUI表示
                UIManager.MainUIVisible = true;
                // 武器に乗る
                boardingWeapon.Boarding(weaponUniqueID, weaponLifeTime);
                // weaponInfo is checked after Boarding has run on the weapon. If it is still null,
                // the weapon is told to deplane and the player, shortcuts, camera and icons are
                // never switched.
                if (boardingWeapon.weaponInfo == null)
                {
                    boardingWeapon.Deplaning();
                    return;
                }
                // 武器情報設定
                PlayerController.inst.Boarding(boardingWeapon);
                // Shortcuts receive only the skill rows for this weapon's table id whose team
                // value equals the local player's team type.
                ShortCutManager.m_inst.ChangeBoardingMode(GlobalResources.GLOBAL_RESOURCES.wvwWeaponSkillTableData.FindTableList(boardingWeapon.weaponInfo.weaponSkillTableId, (int team) => team == (int)PlayerController.inst.fieldPlayer.teamType, true));

                PlayerCamera.inst.Boarding(boardingWeapon.weaponInfo);

            }
            else
            {
                UIManager.MainUIVisible = true;
                return;
            }

            // 乗船用アイコンに切り替え
            BoardingIconState();

        }

        /// <summary>
        /// 乗船確認を行う
        /// </summary>
        /// <param name="dst"></param>
        /// <returns></returns>
        static IEnumerator CheckBoading(System.Action<bool> dst)
        {
            // dst receives the Yes/No answer. BoardingExec starts from false, so it proceeds only
            // if true is reported.
            var execWindow = YesNoExec.Create(
                dst,
                StringTable.GetStringTable(StringTable.TableData.UI_GAME_ATTENTIONS),
                StringTable.GetStringTable(StringTable.TableData.UI_GAME_BOARDING_CONFIRMED)
                );
            execWindow.SetHelpBookElement(UiWindowNameEnum.InstallationWeaponExec);
            // Waits frame by frame until the window object tests false, so the caller resumes only
            // after the dialog is gone.
            while (execWindow)
            {
                yield return null;
            }
        }
        /// <summary>
        /// 乗船移動処理
        /// </summary>
        /// <param name="dst">完了時アクション</param>
        /// <param name="objID">武器乗船用オブジェクトID</param>
        /// <returns></returns>
        static Coroutine TransferBoading(System.Action<WvWWeapon.WvWWeaponGetIntoResponsePacket> dst, int objID)
        {
            // The parameter named objID carries table.addAttr from BoardingExec, not the object
            // id. The returned Coroutine is what the caller yields on.
            return NetManager.inst.ExchangePacket<WvWWeapon.WvWWeaponGetIntoResponsePacket>(
                response => dst(response),
                new WvWWeapon.WvWWeaponGetIntoRequestPacket(objID)
                );
        }
        /// <summary>
        /// 乗船時エラー発生処理を行う
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        static IEnumerator DispBoardingError(ServerApiResult result)
        {
            string msg = string.Empty;
            string addMsg = string.Empty;
            switch (result)
            {
                // A general failure has its own message; every other failure uses the same text as
                // the generic error after a failed seat lookup.
                case ServerApiResult.GAMEAPIRESULT_FAIL:
                    msg = StringTable.GetStringTable(StringTable.TableData.UI_GAME_ERROR);
                    addMsg = StringTable.GetStringTable(StringTable.TableData.GTAG_ERROR_18);
                    break;
                default:
                    msg = StringTable.GetStringTable(StringTable.TableData.UI_GAME_ERROR);
                    addMsg = StringTable.GetStringTable(StringTable.TableData.GTAG_ERROR_25);
                    break;
            }
            var windowExec = OkWindowExec.Create(
                res => { },
                msg,
                addMsg
                );
            while (windowExec)
            {
                yield return null;
            }
        }

        /// <summary>
        /// 降船処理を行う
        /// </summary>
        /// <param name="dst"></param>
        /// <returns></returns>
        public static IEnumerator DeplaningExec(System.Action dst)
        {
            // A null callback becomes a no-op so the final call cannot throw.
            if (dst == null)
            {
                dst = () => { };
            }
            WvWWeapon.WvWWeaponGetOutResponsePacket responseData = null;

            { // 通信を行う
                CommonUtilBase.CreateConnectDialog();

                // The response is stored but never examined. The local teardown below runs once
                // the exchange finishes, whatever the server returned.
                yield return TransferDeplaning(response => { responseData = response; });

                CommonUtilBase.DeleteConnectDialog();
            }

            // Local teardown happens before dst, so the callback sees the player already off the
            // weapon.
            Depianing();
            dst();
        }

        /// <summary>
        /// 降船時処理を行う
        /// </summary>
        public static void Depianing()
        {
            // メインメニュー表示
            UIManager.mainMenuActive = true;
            // 通常操作に戻す
            ShortCutManager.m_inst.ChangeDeplaning();
            // 乗船武器から降りた時の処理
            PlayerController.inst.boardingWeapon.Deplaning();
            // 降船状態に設定
            PlayerController.inst.Deplaning();

            // Camera teardown comes last, after the weapon and player have left the boarding
            // state.
            PlayerCamera.inst.Deplaning();
        }
        /// <summary>
        /// 降船移動処理
        /// </summary>
        /// <param name="dst"></param>
        /// <returns></returns>
        static Coroutine TransferDeplaning(System.Action<WvWWeapon.WvWWeaponGetOutResponsePacket> dst)
        {
            return NetManager.inst.ExchangePacket<WvWWeapon.WvWWeaponGetOutResponsePacket>(
                response => dst(response),
                new WvWWeapon.WvWWeaponGetOutRequestPacket()
                );
        }

        /// <summary>
        /// 乗船処理初期化
        /// </summary>
        public static void InitBoarding()
        {
            // 乗っている「状態」を解除する
            PlayerController.inst.Deplaning();
            // 通常操作に戻す
            ShortCutManager.m_inst.ChangeDeplaning();

            // This reset is a subset of Depianing: the weapon's own Deplaning is not called and no
            // request is sent.
            PlayerCamera.inst.Deplaning();

            // メインメニュー表示
            UIManager.mainMenuActive = true;
        }

        /// <summary>
        /// Applies a weapon move response. The mob at response.mobSeatNumber is placed at once,
        /// with rotation built from the X and Y values and Z fixed at 0. A crew member other than
        /// the local player is then snapped onto that weapon's seat.
        /// </summary>
        public static void UpdateBoardingWeaponWhithFieldPlayer(MoveWvWWeaponResponsePacket response, FieldPlayerController crewPlayer)
        {
            InstallationWeaponController boardingWeapon;
            var fieldPlayer = SceneManager.fieldPlayerManager.GetFieldPlayerBySeatId(response.mobSeatNumber);
            if (fieldPlayer == null)
            {
                return;
            }
            fieldPlayer.SetPositionImmediate(response.inPos, new Vector3(response.inRotX, response.inRotY, 0f));
            //同期時生命時間がResponseの時間がLifeTime分戻ってしまうのでリセットを行います
            fieldPlayer.ResetAliveTime();

            //乗船時生成されていない場合はNull参照
            if (crewPlayer == null)
            {
                return;
            }
            // The local player's own character is never repositioned here. Only other crew members
            // follow the weapon.
            if (crewPlayer.isOwnPC)
            {
                return;
            }

            // If the mob in the response is not a weapon, its position update still stands but no
            // crew is moved.
            boardingWeapon = fieldPlayer as InstallationWeaponController;
            if (boardingWeapon == null)
            {
                //エラーか、乗船武器ではない為、何も行わない
                return;
            }
            // The crew takes the seat transform's position and the weapon's rotation, and its
            // alive time is reset just like the weapon's.
            crewPlayer.transform.position = boardingWeapon.seatTrans.position;
            crewPlayer.transform.rotation = boardingWeapon.transform.rotation;
            crewPlayer.ResetAliveTime();
        }

        /// <summary>
        /// Called at the end of a successful InitBoarding. It hides the main menu and shows the
        /// boarding shortcut button, while Depianing and the parameterless InitBoarding turn the
        /// main menu back on.
        /// </summary>
        public static void BoardingIconState()
        {
            // メインメニュー非表示
            UIManager.mainMenuActive = false;
            // 乗船用アイコンに切り替える
            ShortCutManager.m_inst.DispBoardingShortcutChangeButton();
        }
    }
}
