/*
 * Fixed asset names for the guild battle event, with no folder; ResourcePathData.GetPath puts the
 * event folder in front of them.
 */
namespace AsfGuildBattle
{
    //イベントのプレハブとスプライトの名前
    public static class I18nText
    {
        public const string EVENT_START_EFFECT_PATH = "EventStartEffect";
        public const string EVENT_FINISH_EFFECT_PATH = "EventFinishEffect";
        public const string RESULT_WINDOW_PATH = "ResultWindow";
        public const string CMN_BACKGROUND_RANKING_BAR_GREEN = "cmn_background_ranking_bar_green";
        public const string CMN_BACKGROUND_GRAY = "cmn_background_gray";
    }
}
