/*
 * Sends the guild room layout request and, when the reply arrives, switches to the layout view
 * map. The connection counter is raised before the request and lowered in the callback, whatever
 * the result.
 */
using System;

namespace GuildRoomEdit
{
    //GuildRoom画面に切り替わるときの処理をマネージャー化しました

    public class GoGuildRoomManager : IGoGuildRoomManager
    {
        /// <summary>
        /// Created on the first call and reused for every later request.
        /// </summary>
        static Action<ServerApiResult> GUILDAPI_CALLBACK;

        //ギルドハウスへ
        public void GoGuildRoom()
        {
            ConnectCounter.GetInstance().PlusCount();

            if (GUILDAPI_CALLBACK is null)
            {
                GUILDAPI_CALLBACK = new Action<ServerApiResult>(CallBackGuildAPIResult);
            }

            CommonApi.GuildRoomHouseLayoutStart(GUILDAPI_CALLBACK, false);
        }

        //ギルドAPIのコールバック
        static void CallBackGuildAPIResult(ServerApiResult result)
        {
            ConnectCounter.GetInstance().MinusCount();

            CommonApi.MapChangeInConstElement(GameConstants.GUILD_ROOM_HOUSE_LAYOUT_VIEW_MAP, 0);
        }
    }
}
