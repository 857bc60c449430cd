/*
 * Two startup coroutines query the web API and turn the JSON "data" field into a boolean.
 * CheckReviewMode writes its answer to GameSystemBase.isUnderReview, while IsUnderGatchaAnimation
 * passes its answer to a callback. Both share the timeoutWebApi field: each request overwrites it.
 * When the platform's IgnoreWebApiOnTimeout setting is on, a recorded timeout makes the later
 * check skip its request, so the order of calls matters.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class InitGameSystem : MonoBehaviour {

    IEnumerator CheckReviewMode() {
        var isReviewMode = false;
        string freeText = null;

        // Only iPhone players query the server. On other platforms, or after a tolerated earlier
        // timeout, isReviewMode stays false and isUnderReview is cleared.
        if(TorrelixSetting.Instance.IgnoreStartupWebApiAllOnPlatform == false
            && Application.platform == RuntimePlatform.IPhonePlayer
            && (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout == false || this.timeoutWebApi == false)) {
            string wwwText = null;
            string wwwError = null;

            var webApiRequestParam = WWWUtil.GetWebApiRequestParamForSettings(2, 1);
            // The request gets a 10 second limit when timeouts are tolerated and 20 seconds
            // otherwise.
            var timeoutSec = (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout ? 10f : 20f);
            object wwwCoroutine = WWWUtil.WebAPIRequestTask((text, error, status) => {
                wwwText = text;
                wwwError = error;
            }, GameConstants.WebAPIHttpHost, "GetStopGameModeConstants", webApiRequestParam, this, 3, timeoutSec, true, false);

            yield return wwwCoroutine;

            // This result decides whether the dialog below appears and whether
            // IsUnderGatchaAnimation skips its request.
            this.timeoutWebApi = CommonUtilBase.HasTimeoutError(wwwError);
            if(wwwText == null || wwwError != null) {
                if(this.timeoutWebApi == false || TorrelixSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout == false) {
                    yield return this.ShowOfficialSiteDialog(StringTable.SystemUI1, (21).ToString(), wwwError, true);
                }
                // Returning here skips the final assignment, so isUnderReview keeps whatever value
                // it had before.
                yield break;
            }

            var json = new JSONObject(wwwText);
            var reviewData = json.GetField("data");
            var freeTextData = json.GetField("free_text");
            if(reviewData == null || freeTextData == null) {
                yield break;
            }
            isReviewMode = reviewData.b;
            freeText = freeTextData.str;
            if(isReviewMode == true) {
                // Review mode needs both the flag and a version match: data true with free_text
                // "1.2.0" against appliVersion "1.2.1" yields false.
                isReviewMode &= (freeText == GameSystemBase.appliVersion);
            }
        }
        GameSystemBase.isUnderReview = isReviewMode;
    }

    /// <summary>
    /// The callback is invoked exactly once on every path, and every skip or failure reports false.
    /// </summary>
    IEnumerator IsUnderGatchaAnimation(System.Action<bool> result) {
        var isUnderGatchaAnimation = false;

        if(TorrelixSetting.Instance.IgnoreStartupWebApiAllOnPlatform == true) {
            result.Invoke(false);
            yield break;
        }

        // Players without isPubPlayer set get false without any request being sent.
        if(this.isPubPlayer == false) {
            result.Invoke(false);
            yield break;
        }

        if(TorrelixSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout == true && this.timeoutWebApi == true) {
            result.Invoke(false);
            yield break;
        }

        string wwwText = null;
        string wwwError = null;

        var webApiRequestParam = WWWUtil.GetWebApiRequestParamForSettings(1, 1);
        var timeoutSec = (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout ? 10f : 20f);
        object wwwCoroutine = WWWUtil.WebAPIRequestTask((text, error, status) => {
            wwwText = text;
            wwwError = error;
        }, GameConstants.WebAPIHttpHost, "GetCurrentGatchaAnimation", webApiRequestParam, this, 3, timeoutSec, true, false);

        yield return wwwCoroutine;

        this.timeoutWebApi = CommonUtilBase.HasTimeoutError(wwwError);
        if(wwwText == null || wwwError != null) {
            // The error dialog is suppressed only for a timeout while IgnoreWebApiOnTimeout is on.
            if(this.timeoutWebApi == false || TorrelixSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout == false) {
                yield return this.ShowOfficialSiteDialog(StringTable.SystemUI1, (23).ToString(), wwwError, true);
            }
            result.Invoke(false);
            yield break;
        }

        var json = new JSONObject(wwwText);
        var jsonData = json.GetField("data");
        if(jsonData == null) {
            result.Invoke(false);
            yield break;
        }
        isUnderGatchaAnimation = jsonData.b;
        result.Invoke(isUnderGatchaAnimation);
    }
}
