/*
 * Creates the force info, recent log and field info fetchers and the simple and rescue command
 * managers, while the simple command list fetchers are returned together as one array.
 */
namespace WvWMenu
{
	//サーバーからの処理取得コマンド生成
	public interface IOperationFactory
	{
		IForceInfoAcquisition CreateForceInfoAcquisition();
		IRacentLogListAcquisition CreateRacentLogListAcquisition();
		ISimpleCommandListAcquisition[] CreateSimpleCommandListAcquisitions();
		IFieldInfoAcquisition CreateFieldInfoAcquisition();
		ISimpleCommandManager CreateSimpleCommandManager();
		IRescueCommandManager CreateRescueCommandManager();
	}


}
