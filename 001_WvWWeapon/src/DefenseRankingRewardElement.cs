/**
 * 防衛戦ランキング報酬データ情報
 */
public class DefenseRankingRewardElement {
	///////////////////////////////////////////////////////////
	// 定数.
	///////////////////////////////////////////////////////////
	public const int ITEM_MAX = 5;

	///////////////////////////////////////////////////////////
	// 変数.
	///////////////////////////////////////////////////////////
	public int		defense_id;
	public int		reward_min_rank;
	public int		reward_max_rank;
	public int[]	item;
	public int[]	item_num;

	/**
	 * [コンストラクタ]
	 */
	public DefenseRankingRewardElement(){
		defense_id = 0;
		reward_min_rank = 0;
		reward_max_rank = 0;
		// The arrays stay null until DefenseRankingRewardData.Create allocates them with ITEM_MAX
		// slots each.
		item = null;
		item_num = null;
	}

	/**
	 * 文字列表現で返却.
	 */
	public override string ToString(){
		string strItems = string.Empty;
		if( item != null ){
			// item_num is indexed by item's positions, so both arrays must have the same length;
			// each pair prints as [item:count], e.g. [1001:3].
			for(int i = 0; i < item.Length; i++){
				strItems += string.Format("[{0}:{1}]", item[i], item_num[i]);
			}
		}
		string strWork = string.Empty;
		strWork += string.Format("defense_id:{0} rank:{1}-{2} item:{3}\n",
								defense_id, reward_min_rank, reward_max_rank, strItems);
		return strWork;
	}
}
