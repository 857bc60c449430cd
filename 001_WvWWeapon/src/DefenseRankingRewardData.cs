/*
 * Loads ranking-reward tiers for defense battles and returns all tiers for one battle. Each record
 * holds a rank range and DefenseRankingRewardElement.ITEM_MAX item/count pairs, read in
 * alternating order.
 */
using System.Collections.Generic;

public class DefenseRankingRewardData : MasterData<DefenseRankingRewardElement> {
	/**
	 * [コンストラクタ]
	 */
	public DefenseRankingRewardData() {
	}
	
	/**
	 * データを作成.
	 */
	protected override void Create(FileDataInputStream dis, short version, int element_count) {
		DefenseRankingRewardElement[] _elements = elements = new DefenseRankingRewardElement[element_count];
		for(int i = 0;i < element_count;i++) {
			dis.seekElementAt(i);
			
			DefenseRankingRewardElement data = new DefenseRankingRewardElement();
				
			data.defense_id				= dis.readInt();				// 防衛戦ID
			data.reward_min_rank		= dis.readInt();				// ランキング報酬対象順位下限
			data.reward_max_rank		= dis.readInt();				// ランキング報酬対象順位上限

			// Both arrays always get ITEM_MAX slots, so every record reads exactly 5 pairs;
			// changing ITEM_MAX changes how many ints are read per record.
			data.item = new int[DefenseRankingRewardElement.ITEM_MAX];
			data.item_num = new int[DefenseRankingRewardElement.ITEM_MAX];
			for(int j = 0;j < DefenseRankingRewardElement.ITEM_MAX;j++) {
				data.item[j]				= dis.readInt();			// アイテム
				data.item_num[j]			= dis.readInt();			// 個数
			}

			// 要素を追加
			_elements[i] = data;
		}
	}

	/**
	 * 要素を探して返却.
	 */
	public DefenseRankingRewardElement[] findArray(int defense_id) {
		// The rank range is not consulted here; every tier for the battle is returned in file
		// order, and null is returned while elements is null.
		DefenseRankingRewardElement[] _elements = elements;
		if(_elements == null) {
			return null;
		}
		List<DefenseRankingRewardElement> array = new List<DefenseRankingRewardElement>();
		for(int i = 0, length=_elements.Length; i < length; i++) {
			if(_elements[i].defense_id == defense_id) {
				array.Add(_elements[i]);
			}
		}
		return array.ToArray();
	}
}
