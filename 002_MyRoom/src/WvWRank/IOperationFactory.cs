/*
 * Creates the rank list, crystal and my rank info fetchers plus the rank register manager.
 */
namespace WvWRank
{
	//サーバーからの処理取得コマンド生成
	public interface IOperationFactory
	{
		IRankListAcquisition CreateRankListAcquisition();
		ICrystalAcquisition CreateCrystalAcquisition();
		IMyRankInfoAcquisition CreateMyRankInfoAcquisition();
		IRankRegisterManager CreateRankRegisterManager();
	}
}
