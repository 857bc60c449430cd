namespace QuestUtilInfo
{
    /// <summary>
    /// One item handed in for a world quest: which copy, how many, and whether it comes from
    /// storage rather than the bag.
    /// </summary>
    public class WorldItemSendInfo
    {
        public long uniqueID;

        public int itemCount;

        public bool isGarage;
    }
}
