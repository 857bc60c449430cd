/*
 * Picks which pet screen to open when the manager is created. Start reads the first-pet
 * achievement number from constant data, falling back to 1012. It then fetches the
 * cleared-achievement list behind a connect dialog. If that achievement is absent, it shows a
 * notice and then the gift window, waiting for each to close. Otherwise it opens the manage
 * window. The manager destroys itself when the gift window reports OK or Cancel, or when the
 * manage window reports any result.
 */
using UnityEngine;
using System.Collections;
using static GameConstants;
using System.Collections.Generic;

// ペット管理ウィンドウ管理コンポーネント
public class PetWindowManager : MonoBehaviour
{
    // コンポーネント作成
    public static PetWindowManager Create()
    {
        // The component is added to a bare GameObject, and Unity then runs Start as a coroutine
        // that drives the whole flow.
        GameObject window_manager = new GameObject("PetWindowManager");
        PetWindowManager manager = window_manager.AddComponent<PetWindowManager>();

        return manager;
    }

	IEnumerator Start()
	{
        // 取得チェック
        int achieve_no = 1012;
        bool isGained = false;

        ConstElement constEle = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.PET_FIRST_GAIN_ACHIEVE_NO);
        if (constEle != null)
        {
            // Only the first entry of value is parsed, and int.Parse throws if it is not an
            // integer.
            achieve_no = int.Parse(constEle.value[0]);
        }

        CommonUtilBase.CreateConnectDialog();
        // トロフィー獲得一覧取得
        yield return CommonApi.AchieveGetClearListStart((ids) =>
        {
            foreach (int id in ids)
            {
                // isGained is captured by this callback. It is read only after the yield, once the
                // list has been processed.
                if (id == achieve_no)
                    isGained = true;
            }
        });
        CommonUtilBase.DeleteConnectDialog();

        if (!isGained)
        {
            // 初ペット
            OkWindowExec okWindow = OkWindowExec.Create((res) =>
                {
                }, StringTable.GetStringTable(StringTable.TableData.ID3916), StringTable.GetStringTable(StringTable.TableData.ID3917));
            // Unity's null comparison becomes true once the window is destroyed, so this loop
            // waits one frame at a time until the window closes.
            while (okWindow != null)
                yield return null;

            // ペットギフト受け取りにいく
            PetGiftWindow giftWindow = PetGiftWindow.Create((res) =>
                {
                    // The gift taken (OK) or declined (Cancel), this manager closes and the field comes back.
                    if (res == WindowResult.OK || res == WindowResult.Cancel)
                        Destroy(gameObject);
                }, this);
            while (giftWindow != null)
                yield return null;
        }
        else
        {
            // ペット管理ウィンドウ表示
            PetManageWindow.Create((res) =>
                {
                    Destroy(gameObject);
                });
        }
	}
}
