/*
 * Decides whether the field player's my room counts as open and stores the answer in is_opened.
 * UpdateStart runs UpdateTask as a coroutine. Unless a platform setting forces the room open, it
 * asks the server for the room's base info and treats only an OK result as open, then calls dst.
 */
using UnityEngine;

/// <summary>
/// AC馴店マイルーム状態取得
/// </summary>
public class AcShopMyRoomOpenStatusAcquisition : MyRoomEnter.IRoomOpenStatusAcquisition
{
    /// <summary>
    /// マイルームが開かれているかどうか
    /// </summary>
    private bool m_is_opened = false;

    /// <summary>
    /// マイルームが開かれているかどうか
    /// </summary>
    public bool is_opened
    {
        get { return this.m_is_opened; }
        set { this.m_is_opened = value; }
    }

    /// <summary>
    /// 取得開始
    /// </summary>
    public Coroutine UpdateStart(System.Action dst)
    {
        return CommonUtilBase.StartCoroutine(UpdateTask(dst));
    }

    /// <summary>
    /// 取得タスク
    /// </summary>
    public System.Collections.IEnumerator UpdateTask(System.Action dst)
    {
        // マイルーム不開示無視が　設定が有効な場合
        if (TorrelixSetting.Instance.GetDataOnPlatform().ACShopIgnoreMyRoomOpenCheck)
        {
            // 開かれているものとして扱う
            this.m_is_opened = true;

            // 処理を終了
            dst();

            // This early exit touches neither the connect counter nor authentication.
            yield break;
        }

        // NetManager取得
        var isNotAuthLogin = !NetManager.inst.isAuthLogin;
        // The counter is raised before the server work and lowered after it. Auth is started only
        // when not already logged in, and ended only in that case.
        ConnectCounter.GetInstance().PlusCount();

        // 認証開始
        if (isNotAuthLogin)
            yield return NetManager.inst.StartAuth();

        // マイルーム情報取得
        yield return CommonApi.GetMyRoomBaseInfo((result, my_room_base_info) =>
        {
            // マイルーム開示状態を保存
            this.m_is_opened = result == ServerApiResult.GAMEAPIRESULT_OK;
        }, PlayerController.inst.fieldPlayer.playerNo);

        // 認証終了
        if (isNotAuthLogin)
            NetManager.inst.EndAuth();

        ConnectCounter.GetInstance().MinusCount();

        // 処理を終了
        dst();
    }
}
