/*
 * Builder for a RankGetWindow, which sets the register manager, ranks, my rank info, crystal,
 * close button and help book before GetWindow.
 */
namespace WvWRank
{
	//----<<インターフェース>>-----
	public interface IRankGetWindowBuilder
	{
		void CreateWindow();
		
		//コンテンツ用特殊マネージャー設定
		void SetRankRegisterManager();
		
		//情報設定
		void SetRanks();
		void SetMyRankInfo();
		void SetCrystal();
		
		void SetCloseButtonCommand();
		void SetHelpBookElement();

		//===<<パブリック関数>>===
		RankGetWindow GetWindow();
	}
}
