/*
 * Pairs a write-only field_no with a Remark that takes no arguments and is synchronous.
 */
namespace WvWMenu
{
	//----<<インターフェース>>-----
	public interface IRescueCommandManager
	{
		int field_no{set;}

		void Remark();
	}
}
