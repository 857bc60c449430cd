/*
 * Write-only command index and chat type, plus a synchronous Remark.
 */
namespace WvWMenu
{
	//----<<インターフェース>>-----
	public interface ISimpleCommandManager
	{
		int command_index{set;}
		int chat_type{set;}

		void Remark();
	}

}
