/*
 * Chooses the folder ResourcePathData.GetPath puts in front; a place without a case there adds
 * none.
 */
namespace AsfGuildBattle
{
    //リソースパスの置き場所(イベントごとのフォルダ)
    public enum ScriptablePath
    {
        ASF_GUILD_BATTLE,
    }
}
