/*
 * A named command list with chat type, dialog message and command bars, plus a synchronous
 * Initialize.
 */
namespace WvWMenu
{
	//----<<インターフェース>>-----
	public interface ISimpleCommandListAcquisition
	{
		string name{get;}
		int chat_type{get;}
		string dialog_message{get;}
		SimpleCommandBar.BarMetaData[] commands{get;}

		void Initialize();
	}

}
