/*
 * Runs the flow for placing a build object: BuildExec creates the WvWBuildWeaponManager singleton,
 * loads the player's crystal count from the server, then shows the build menu until it closes, and
 * finally destroys the manager. While the menu is open, BuildConfirmExec checks the selected
 * element's cost against the stored crystal count and asks for confirmation. After confirmation,
 * TransferBuild sends the create request. On success it leaves callbacks on the mob manager, so
 * setup finishes when the server-spawned object arrives. Because BuildConfirmExec reads the
 * manager's BuildMenu and PossessionCrystal, it only works between Create and Destroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WvWWeapon;

namespace WvWBuildWeapon
{
    /// <summary>
    /// 実行インターフェースクラス.
    /// </summary>
    public class WvWBuildWeaponExec
    {
        /// <summary>
        /// 構築ゲームオブジェクト生成処理独自メニュー処理実行
        /// </summary>
        /// <param name="wvwObjID">生成する爆弾や建造物ID</param>
        public static IEnumerator BuildExec(int wvwObjID)
        {
            // The manager must exist and be initialised before either coroutine below touches
            // inst, and it stays alive until Destroy, after the menu has closed.
            WvWBuildWeaponManager.Create();
            WvWBuildWeaponManager.inst.Init(wvwObjID);
            // The crystal count is fetched before the menu is built, so
            // UpdateDispPossessionCrystal in BuildWeaponMenuExec has a value to show.
            yield return CommonUtilBase.StartCoroutine(UpdatePossessionCrystal());
            yield return CommonUtilBase.StartCoroutine(BuildWeaponMenuExec());
            WvWBuildWeaponManager.Destroy();
        }

        /// <summary>
        /// 独自メニューの作成
        /// </summary>
        private static IEnumerator BuildWeaponMenuExec()
        {
            var obj = WvWBuildWeaponMenu.Create();
            WvWBuildWeaponManager.inst.BuildMenu = obj.GetComponent<WvWBuildWeaponMenu>();
            WvWBuildWeaponManager.inst.BuildMenu.UpdateDispPossessionCrystal();
            // Unity's overloaded null check turns true once the menu GameObject is destroyed, so
            // this holds BuildExec open for as long as the menu exists.
            while (obj != null)
                yield return null;
        }

        /// <summary>
        /// 保有クリスタル情報の更新
        /// </summary>
        private static IEnumerator UpdatePossessionCrystal()
        {
            ChrStatResponsePacket packet = null;
            // packet is read right after the yield, so this relies on the response callback having
            // set it by the time the exchange finishes.
            yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(res => packet = res, new ChrStatRequestPacket());
            WvWBuildWeaponManager.inst.PossessionCrystal = packet.inHaveMoney;
        }

        /// <summary>
        /// 構築最終選択確認独自メニュー
        /// </summary>
        /// <param name="dst">独自ダイヤログの返り値</param>
        public static IEnumerator BuildConfirmExec(System.Action<GameConstants.WindowResult> dst, WvWControlObjectMenuElement selectedElement)
        {
            bool isOK = false;
            var buildMenu = WvWBuildWeaponManager.inst.BuildMenu.gameObject;
            // The build menu is hidden during confirmation, and every cancel path shows it again
            // before returning.
            buildMenu.SetActive(false);
            // If the player cannot afford the element, no dialog appears. For example, a cost of
            // 300 with 200 crystals reports Cancel at once.
            if (selectedElement.summon_need_cost > WvWBuildWeaponManager.inst.PossessionCrystal)
            {
                dst(GameConstants.WindowResult.Cancel);
                buildMenu.SetActive(true);
                yield break;
            }
            yield return CommonUtilBase.StartCoroutine(BuildConfirmMenuExec(res => isOK = res));
            if (!isOK)
            {
                dst(GameConstants.WindowResult.Cancel);
                buildMenu.SetActive(true);
                yield break;
            }
            // YES is reported once TransferBuild returns, and on this path the build menu stays
            // hidden.
            yield return CommonUtilBase.StartCoroutine(TransferBuild(selectedElement.id));
            dst(GameConstants.WindowResult.YES);
            UIManager.MainUIVisible = true;
        }

        /// <summary>
        /// 構築最終選択確認独自メニューの作成
        /// </summary>
        /// <param name="dst">YES, NOボタンのイベント返り値</param>
        private static IEnumerator BuildConfirmMenuExec(System.Action<bool> dst)
        {
            if (dst == null)
            {
                dst = res => { };
            }
            YesNoWindowWithButton yesNoWindowWithButton;
            OkWindowExec okWindowExec;
            while (true)
            {
                // select starts at 0, so closing the window without a callback counts as the same
                // answer as button 0, which is a cancel.
                sbyte select = 0;
                yesNoWindowWithButton = YesNoWindowWithButton.CreateWithButton2(res => select = res);
                yesNoWindowWithButton.SetMsgLabel(StringTable.GetStringTable(StringTable.TableData.STR1003515), StringTable.GetStringTable(StringTable.TableData.STR1003516));
                yesNoWindowWithButton.SetButtonLabel(StringTable.GetStringTable(StringTable.TableData.STR1000223), StringTable.GetStringTable(StringTable.TableData.STR1003511), StringTable.GetStringTable(StringTable.TableData.STR1000005));

                while (yesNoWindowWithButton != null)
                    yield return null;

                // Only 1 confirms. Any value other than 0 or 1 opens the scrolling message window,
                // and the loop then asks again.
                if (select == 1)
                {
                    dst(true);
                    yield break;
                }
                if (select == 0)
                {
                    dst(false);
                    yield break;
                }

                bool isSelectEnd = false;
                okWindowExec = OkWindowExec.CreateLabelScrollMenu(res => isSelectEnd = res, StringTable.GetStringTable(StringTable.TableData.STR1003517), StringTable.GetStringTable(StringTable.TableData.STR1003514));

                while (okWindowExec != null)
                    yield return null;

                // A true result from the message window loops back to the yes/no window. A false
                // result cancels the build.
                if (!isSelectEnd)
                {
                    dst(false);
                    yield break;
                }
            }
        }

        /// <summary>
        /// 転送
        /// </summary>
        /// <param name="createWeaponID">作成対象のWvWWeaponID</param>
        public static IEnumerator TransferBuild(int createWeaponID)
        {
            WvWWeaponCreateResponsePacket packet = null;

            CommonUtilBase.CreateConnectDialog();

            //生成するための通信
            yield return NetManager.inst.ExchangePacket<WvWWeaponCreateResponsePacket>(res => packet = res, new WvWWeaponCreateRequestPacket(createWeaponID));

            CommonUtilBase.DeleteConnectDialog();

            // On an error result, the error window is shown and no callbacks are installed, so
            // game play is never marked invalid.
            if (packet.Result != ServerApiResult.GAMEAPIRESULT_OK)
            {
                //建造失敗
                yield return CommonUtilBase.StartCoroutine(BuildWeaponErrorExec(packet.Result));

                yield break;
            }

            // Game play stays marked invalid, and the modal waiting dialog stays open, until the
            // mob manager calls dstModInfo below. That happens after this coroutine has already
            // ended.
            SceneManager.invalidGamePlay = true;

            var dialog = WaitingDialog.Create(StringTable.GetStringTable(StringTable.TableData.STR1003518), Module.gxp<string>(1750478288u), 0.7f, 4);
            dialog.SetModal();

            //生成するサーバーのmobが自分だけ作成時の操作権を与える
            SceneManager.mobManager.createCheckMatch = (controller, check) => check == packet.MobSeatNo;

            SceneManager.mobManager.dstModInfo = (weapon) => {

                    SceneManager.invalidGamePlay = false;

                    dialog.Destroy();

                    // A null weapon still clears the invalid flag and closes the dialog, but skips
                    // boarding setup.
                    if (weapon == null)
                    {
                        return;
                    }

                    //建造物または爆弾を生成する
                    InstallationWeapon.InstallationWeaponExec.InitBoarding(weapon, packet.WvWWeaponId,　packet.LifeTime);
                };

            UIManager.MainUIVisible = true;
        }

        /// <summary>
        /// 構築エラー発生時メニュー
        /// </summary>
        /// <param name="result">サーバーの処理結果</param>
        private static IEnumerator BuildWeaponErrorExec(ServerApiResult result)
        {
            string title = string.Empty;
            string message = string.Empty;

            // Results other than these two cases leave title and message as empty strings, and the
            // OK window is still shown.
            switch (result)
            {
                case ServerApiResult.WVW_BUILD_WVW_OUT_PLAY_AREA_ERROR:
                    title = StringTable.GetStringTable(StringTable.TableData.STR1003522);
                    message = StringTable.GetStringTable(StringTable.TableData.STR1003523);
                    break;
                case ServerApiResult.WVW_BUILD_WVW_LIMIT_OVER_ERROR:
                    title = StringTable.GetStringTable(StringTable.TableData.STR1003522);
                    message = StringTable.GetStringTable(StringTable.TableData.STR1003524);
                    break;
            }
            
            var okWindowExec = OkWindowExec.Create(res => { }, title, message);

            while (okWindowExec != null)
            {
                yield return null;
            }
        }
    }
}
