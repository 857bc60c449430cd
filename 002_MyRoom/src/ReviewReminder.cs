/*
 * Gates and runs an in-app review prompt that does its work only on iPhone players.
 * CheckReviewTask passes the caller's callback to a platform switch. On iPhone it answers true
 * only when the field number matches a configured constant, the reward flag is unset and the game
 * is not under review; on other platforms it answers false. ShowReviewPage asks for confirmation,
 * claims the review reward from the server under a connect dialog, then opens a URL built from the
 * app ID. The static isReceivedReward flag is the shared state: the reward response sets it and
 * the check reads it.
 */
using System;
using System.Collections;
using UnityEngine;



/// <summary>
/// 評価促進ギミック
/// </summary>
public static class ReviewReminder
{



    /// <summary>
    /// iOS処理
    /// </summary>
    private static class ReviewReminderForiOS
    {
        /// <summary> リズムアカ評価フィールドナンバー</summary>
        private const string SHOW_REVIEW_FIELD_NO = "ShowReviewFieldNoForiOS";

        /// <summary>
        /// 指定したフィールドナンバーでレビュー依頼を出す事が出来るかどうか
        /// 指定フィールドナンバーでない場合や、報酬受け取り済み、審査中の場合はNG
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static IEnumerator CanShowReviewPage(Action<bool> result, int fieldNo)
        {
            //レビュー依頼フィールドナンバーの設定
            if (fieldNo != GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry(SHOW_REVIEW_FIELD_NO))
            {
                // Each gate calls result exactly once before ending, so the caller always gets an
                // answer; for example, a configured value of 3 with fieldNo 5 yields false here.
                result(false);
                yield break;
            }

            //レビュー報酬を受け取っていたら表示しない
            if (isReceivedReward)
            {
                result(false);
                yield break;
            }

            //審査中だったら表示しないようにする
            if (GameSystemBase.isUnderReview)
            {
                result(false);
                yield break;
            }

            // All three gates passed, so the callback receives true.
            result(true);
            yield break;
        }


        /// <summary>
        /// 確認ダイアログを出し、評価促進報酬を受け取ってからレビューページを開く
        /// </summary>
        /// <returns></returns>
        public static IEnumerator ShowReviewPage()
        {
            //マイページへ飛ぶ確認ダイアログ
            bool isShow = false;
            // Waits until the yes/no dialog closes; the lambda copies the answer into isShow,
            // which stays false if the callback never runs.
            yield return CommonUtilBase.StartCoroutine(CommonApiBase.YesNoDialogTask((res) => {
                isShow = res;
            },
            StringTable.GetStringTable(StringTable.TableData.MYPAGE_JUMP_TITLE), StringTable.GetStringTable(StringTable.TableData.MYPAGE_JUMP_MESSAGE), StringTable.GetStringTable(StringTable.TableData.GENERAL_YES_CHAR), StringTable.GetStringTable(StringTable.TableData.GENERAL_NO_CHAR)));

            // Declining ends here, before any connect dialog, server call or URL is opened.
            if (!isShow) yield break;

            CommonUtilBase.CreateConnectDialog();

            //非ログイン状態なら認証する
            bool isLoging = NetManager.inst.isLogin;
            // Records whether this coroutine must authenticate, so that only a session started
            // here is ended afterwards.
            if (!isLoging)
            {
                yield return NetManager.inst.StartAuth();//認証開始
            }

            //評価促進報酬受け取りリクエスト
            yield return NetManager.inst.ExchangePacket<IosReviewGainResponse>((obj) => {

                // GAMEAPIRESULT_ALREADY_GAINED also sets the flag, so a reward the server already granted
                // stops the prompt on later checks; any other result leaves the flag false and the
                // prompt can appear again.
                if (obj.result == ServerApiResult.GAMEAPIRESULT_OK || obj.result == ServerApiResult.GAMEAPIRESULT_ALREADY_GAINED)
                {
                    //成功
                    ReviewReminder.isReceivedReward = true;
                }
            }, new IosReviewGainRequest(), 3f);

            //終了
            if (!isLoging)
            {
                // Ends only the authentication begun above; an existing login is left in place.
                NetManager.inst.EndAuth();
            }

            // Runs whatever the exchange returned, so the review page still opens when the reward
            // request fails.
            CommonUtilBase.DeleteConnectDialog();

            //マイページを開く
            string url = string.Empty;
            // Version 7 or later uses the gxm format string, and earlier versions use the gxp one;
            // both are formatted with GameConstants.iPhoneAppID.
            if (PluginUtil.GetIOSSystemVersion() >= 7f)
            {
                url = string.Format(Module.gxm<string>(541361330u), GameConstants.iPhoneAppID);
            }
            else
            {
                url = string.Format(Module.gxp<string>(1258529022u), GameConstants.iPhoneAppID);
            }

            Application.OpenURL(url);
        }
    }






    /// <summary>報酬受け取りフラグ</summary>
    public static bool isReceivedReward { private get; set; } = false;






    /// <summary>
    /// 評価促進ギミックを実行してくれる
    /// </summary>
    public static IEnumerator CheckReviewTask(Action<bool> canShow, int fieldNo)
    {
        // Only forwards; the answer reaches the caller through canShow, not through the coroutine.
        yield return CanShowReviewPage(canShow, fieldNo);
    }


    /// <summary>
    /// 評価依頼を出す事が出来るか確認する
    /// </summary>
    /// <returns></returns>
    private static IEnumerator CanShowReviewPage(Action<bool> result, int fieldNo)
    {
        // Any platform other than IPhonePlayer, including editor players, falls to the default and
        // reports false.
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                {
                    yield return ReviewReminderForiOS.CanShowReviewPage(result, fieldNo);
                }
                break;

            default:
                {
                    result(false);
                    yield break;
                }
        }
    }


    /// <summary>
    /// レビューページを開く処理
    /// </summary>
    /// <returns></returns>
    public static IEnumerator ShowReviewPage()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                {
                    yield return ReviewReminderForiOS.ShowReviewPage();
                }
                break;

            default:
                {
                    // Other platforms end at once with no dialog or server call.
                    yield break;
                }
        }
    }


}
