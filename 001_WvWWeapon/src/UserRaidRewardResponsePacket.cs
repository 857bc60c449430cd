/// <summary>
/// USER RAID終了を要求する
/// </summary>
public class UserRaidRewardResponsePacket : ResponsePacket
{
	/// <summary>
	/// 結果コード
	/// </summary>
	public ServerApiResult	result;

    /// <summary>
    /// 報酬情報
    /// </summary>
    public UserRaidRewardInfo   reward_info;



	/// <summary>
	/// コンストラクタ
	/// </summary>
	public UserRaidRewardResponsePacket() : base()
	{
	}

	/// <summary>
	/// レスポンス情報のデシリアライズ
	/// </summary>
	/// <param name="response">シリアライズ化されるレスポンス情報</param>
	public override bool ReadResponse( BinaryInputStream response )
	{
		// 結果コード
		this.result = (ServerApiResult)response.ReadInt();
        // This flag decides which layout follows: when true, the full reward block, which includes
        // a unique id and a bag flag for each item, comes first.
        bool is_reward = response.ReadBool();

        if(is_reward)
        {
            // 報酬情報
            this.reward_info.add_exp = response.ReadInt();
            this.reward_info.add_jexp = response.ReadInt();
            this.reward_info.add_money = response.ReadInt();
            this.reward_info.reward_rank = response.ReadInt();
            this.reward_info.item_infoS = new UserRaidItemInfo[response.ReadShortAsInt()];
            for (int i = 0; i < this.reward_info.item_infoS.Length; i++)
            {
                this.reward_info.item_infoS[i].id = response.ReadInt();
                // unique_id is read with ReadLongLong, so it is the widest field in each item
                // record and the next read starts after it.
                this.reward_info.item_infoS[i].unique_id = response.ReadLongLong();
                this.reward_info.item_infoS[i].num = response.ReadInt();
                this.reward_info.item_infoS[i].send_bag = response.ReadBool();
            }
        }
        // Any bytes left after the first part are a second reward block, and this check keeps
        // payloads that lack it readable.
        if (!response.EndOfStream())//個数違いで前方互換
        {
            // When the full block was already read, the second block is consumed and discarded:
            // four ints, a count read with ReadShortAsInt, then two ints per element.
            if (is_reward)
            { 

                response.ReadInt();
                response.ReadInt();
                response.ReadInt();
                response.ReadInt();
                // The count has to be read to know how many int pairs to skip; for example, a
                // count of 3 skips 6 ints.
                int element_num = response.ReadShortAsInt();
                for (int i = 0; i < element_num; i++)
                {
                    response.ReadInt();
                    response.ReadInt();
                }
            }
            else
            {
                // 報酬情報
                this.reward_info.add_exp = response.ReadInt();
                // Without the flag, rewards come from this shorter block, where each item carries
                // only id and num, so unique_id and send_bag are not set by this path.
                this.reward_info.add_jexp = response.ReadInt();
                this.reward_info.add_money = response.ReadInt();
                this.reward_info.reward_rank = response.ReadInt();
                this.reward_info.item_infoS = new UserRaidItemInfo[response.ReadShortAsInt()];
                for (int i = 0; i < this.reward_info.item_infoS.Length; i++)
                {
                    this.reward_info.item_infoS[i].id = response.ReadInt();
                    this.reward_info.item_infoS[i].num = response.ReadInt();
                }
            }
        }

		// 成功
		return true;
	}
}
