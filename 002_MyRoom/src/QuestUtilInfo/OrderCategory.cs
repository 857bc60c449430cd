/*
 * Quest order categories with explicit values 0 to 6, where NO_ORDER is 0.
 */
namespace QuestUtilInfo
{
    public enum OrderCategory
    {
        NO_ORDER = 0,
        NPC_ACCEPT_ORDER = 1,
        PC_ACCEPT_ORDER = 2,
        CLEAR_ORDER = 3,
        MAP_QUEST_JOIN = 4,
        NPC_REPORT_ORDER = 5,
        PC_REPORT_OREDR = 6
    }
}
