namespace AsfGuildBattle
{
    //イベントのリソースパスを組み立てる
    public static class ResourcePathData
    {
        /// <summary>
        /// The folder of the place followed by the name, e.g. "ui/AsfGuildBattle/ResultWindow".
        /// </summary>
        public static string GetPath(ScriptablePath place, string name)
        {
            switch (place)
            {
                case ScriptablePath.ASF_GUILD_BATTLE:
                    return "ui/AsfGuildBattle/" + name;
            }
            return name;
        }
    }
}
