using System.Collections.Generic;
/// <summary>
/// 仮想通貨の獲得申請可能な数を取得する
/// </summary>
public class GetVirtualCurrencyListResponsePacket : ResponsePacket
{

	/// <summary>
	/// 仮想通貨情報
	/// </summary>
	private List<VirtualCurrencyInfo> virtualCurrencyInfoList;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public GetVirtualCurrencyListResponsePacket() : base()
	{
	}
	/// <summary>
	/// 仮想通貨情報取得
	/// </summary>
	/// <returns>物販情報</returns>
	public List<VirtualCurrencyInfo> VirtualCurrencyInfoList
	{
		// This is null until ReadResponse runs, and an empty list after a reply with a zero count.
		get { return virtualCurrencyInfoList; }
	}
	/// <summary>
	/// レスポンス情報のデシリアライズ
	/// </summary>
	/// <param name="response">シリアライズ化されるレスポンス情報</param>
	public override bool ReadResponse(BinaryInputStream response)
	{
		// A fresh list is made on every read, so parsing twice does not append to old entries.
		this.virtualCurrencyInfoList = new List<VirtualCurrencyInfo>();

		// Each entry is four ints followed by two strings, start then end time, read in that
		// order.
		int virtualCurrencyInfoListNum = response.ReadInt();

		for (int i = 0; i < virtualCurrencyInfoListNum; ++i)
		{
			//物販イベント用 イベント番号
			var eventNo = response.ReadInt();
			//物販情報 アカウントナンバー
			var accountNo = response.ReadInt();
			//物販情報 キャラクターナンバー
			var characterNo = response.ReadInt();
			//物販情報 獲得申請可能数
			var applyCount = response.ReadInt();
			//物販情報 イベント開始時間
			var startTime = response.ReadStdString(true);
			//物販情報 イベント終了時間
			var endTime = response.ReadStdString(true);

			// Entries are stored in reply order. No deduplication is done.
			this.virtualCurrencyInfoList.Add(new VirtualCurrencyInfo(eventNo,accountNo,characterNo,applyCount,startTime,endTime));
		}
		// 成功
		return true;
	}
}
