/**
 * 防衛戦報酬データ情報
 */
public class DefenseRewardElement {
	///////////////////////////////////////////////////////////
	// 定数.
	///////////////////////////////////////////////////////////
	public const int ITEM_MAX = 4;

	// 即ランク
	public enum Rank : byte {
		/// <summary>
		/// rank is stored as a byte; these values map 1 to SSS down to 9 to F, with 0 as INVALID,
		/// and ToString prints rank through this enum.
		/// </summary>
		INVALID = 0,
		SSS,
		SS, 
		S,
		A,
		B,
		C,
		D,
		E,
		F
	}

	///////////////////////////////////////////////////////////
	// 変数.
	///////////////////////////////////////////////////////////
	public int		defense_id;
	public byte		rank;
	public int		exp;
	public int		jexp;
	public int[]	item;
	public int[]	item_num;

	/**
	 * [コンストラクタ]
	 */
	public DefenseRewardElement(){
		defense_id = 0;
		rank = 0;
		exp = 0;
		jexp = 0;
		// The arrays remain null until DefenseRewardData.Create fills them with 4 slots each;
		// until then ToString prints an empty item list.
		item = null;
		item_num = null;
	}

	/**
	 * 文字列表現で返却.
	 */
	public override string ToString(){
		string strItems = string.Empty;
		if( item != null ){
			for(int i = 0; i < item.Length; i++){
				strItems += string.Format("[{0}:{1}]", item[i], item_num[i]);
			}
		}
		string strWork = string.Empty;
		strWork += string.Format("defense_id:{0} rank:{1} exp:{2} jexp:{3} item:{4}\n",
								defense_id, (Rank)rank, exp, jexp, strItems);
		return strWork;
	}
}
