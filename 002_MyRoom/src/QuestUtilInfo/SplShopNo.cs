/*
 * Single-member enum; ALL_QUEST is 0, which is also default(SplShopNo).
 */
namespace QuestUtilInfo
{
    public enum SplShopNo
    {
        ALL_QUEST = 0
    }
}
