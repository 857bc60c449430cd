/*
 * Switches to the guild room exterior map by its constant map id and reports OK to the callback at
 * once, without waiting for a server result.
 */
namespace GuildRoom
{
    using System;
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public class GoLayoutMapManager : IGoLayoutMapManager
    {
        public void GoLayoutMap(Action<ServerApiResult> dst)
        {
            CommonApi.MapChangeInConstElement(GameConstants.GUILD_ROOM_EXTERIOR_MAP_ID, 0);
            dst(ServerApiResult.GAMEAPIRESULT_OK);
        }
    }
}
