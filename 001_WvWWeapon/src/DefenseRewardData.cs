/// <summary>
/// Loads defense-battle reward records, one per battle and rank, and finds the record for a battle
/// id and rank pair; each record carries experience, job experience and
/// DefenseRewardElement.ITEM_MAX item/count pairs read in alternating order.
/// </summary>
public class DefenseRewardData : MasterData<DefenseRewardElement> {
	/**
	 * [コンストラクタ]
	 */
	public DefenseRewardData() {
	}
	
	/**
	 * データを作成.
	 */
	protected override void Create(FileDataInputStream dis, short version, int element_count) {
		DefenseRewardElement[] _elements = elements = new DefenseRewardElement[element_count];
		for(int i = 0;i < element_count;i++) {
			dis.seekElementAt(i);
			
			DefenseRewardElement data = new DefenseRewardElement();
				
			data.defense_id				= dis.readInt();				// 防衛戦ID
			data.rank					= dis.readByte();				// 即ランクID
			// This int is read only to advance past it; its value is not kept.
			dis.readInt();												// 即ランクポイント下限
			data.exp					= dis.readInt();				// 獲得経験値
			data.jexp					= dis.readInt();				// 獲得JOB経験値

			data.item = new int[DefenseRewardElement.ITEM_MAX];
			data.item_num = new int[DefenseRewardElement.ITEM_MAX];
			for(int j = 0;j < DefenseRewardElement.ITEM_MAX;j++) {
				data.item[j]			= dis.readInt();				// アイテム
				data.item_num[j]		= dis.readInt();				// 個数
			}

			// 要素を追加
			_elements[i] = data;
		}
	}

	/**
	 * 要素を探して返却.
	 */
	public DefenseRewardElement find(int defense_id, byte rank) {
		DefenseRewardElement[] _elements = elements;
		if(_elements == null) {
			return null;
		}
		for(int i= 0, length=_elements.Length;i < length;i++) {
			// Both id and rank must match; the first such record is returned, and null when none
			// matches or nothing is loaded.
			if(_elements[i].defense_id == defense_id && _elements[i].rank == rank) {
				return _elements[i];
			}
		}
		return null;
	}
}
