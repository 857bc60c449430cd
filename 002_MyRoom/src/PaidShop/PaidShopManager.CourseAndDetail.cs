/*
 * Runs the paid shop's web login and course refresh, and switches or closes the product detail
 * window. ShowWindowCoroutine keeps isBusy true until the login web view is gone and course info
 * is refreshed. ShowDetail either closes the detail window through WindowCloseTask or just clears
 * its info, then replays the product icon's click.
 */
using System.Collections;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace PaidShop
{
    public partial class PaidShopManager : MonoBehaviour
    {
        public IEnumerator ShowWindowCoroutine()
        {
            isBusy = true;
            var webViewWindow = PaidShopWebViewWindow.LoginWebShop(Module.gxo<string>(1963744753u));
            // A destroyed Unity object compares as false, so this waits one frame at a time until
            // the web view is closed.
            while (webViewWindow)
                yield return null;
            CommonUtilBase.CreateConnectDialog();
            bool isCourseChanged = false;
            // In the editor, isCourseChanged stays false and no course reselection request is
            // sent.
            if (!Application.isEditor)
            {
                yield return CommonUtilBase.StartCoroutine(MyPageCourseInfo.UpdateCourseInfo((obj) =>
                {
                    isCourseChanged = obj;
                }, GameSystem.inst));
                if (isCourseChanged && NetManager.inst.isLogin)
                {
                    // 選び直し処理
                    yield return CommonApi.ShopCourseAffectStart(obj =>
                    {
                    });
                }
            }
            CommonUtilBase.DeleteConnectDialog();
            isBusy = false;
        }

        public IEnumerator WindowCloseTask()
        {
            window.frameArea.SetTitle(StringTable.GetStringTable(StringTable.TableData.gemshop_title));
            window.frameArea.SetBackButton(PaidShopFrameArea.ButtonType.Close);
            window.frameArea.SetGemEnable(true, TorrelixSetting.Instance.GetDataOnPlatform().EnableGachaTicket);
            yield return detailWindow.CloseTask();
            detailWindow.ReleaseInfo(imageManager);
            window.interactable = true;
        }

        public IEnumerator ShowDetail(int? productId)
        {
            if (productId.HasValue)
            {
                var icon = window.GetProductIcon(productId.Value);
                // A missing icon, or a course or web view product, closes the whole detail window.
                // Other products only clear the old info.
                if (!icon || icon.type == IconType.Cource || icon.type == IconType.WebView)
                {
                    yield return WindowCloseTask();
                }
                else
                {
                    detailWindow.ReleaseInfo(imageManager);
                    window.interactable = true;
                }
                // The click is invoked only when the icon exists.
                if (icon)
                    icon.onClick.Invoke(icon);
            }
            else
            {
                // A null id only recalculates the detail window's bounds.
                detailWindow.UpdateBounds();
            }
        }
    }
}
