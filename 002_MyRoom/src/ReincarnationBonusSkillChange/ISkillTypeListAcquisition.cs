/*
 * Takes a write-only skill_item_id and offers a synchronous Update and the resulting skill bars.
 */
namespace ReincarnationBonusSkillChange
{
	//----<<インターフェース>>-----
	public interface ISkillTypeListAcquisition
	{
		SkillBar.BarMetaData[] skill_items { get; }
		int skill_item_id { set; }

		void Update();
	}
}
