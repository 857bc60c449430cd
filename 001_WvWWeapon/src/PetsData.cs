/*
 * Loads pet records from a binary blob into the inherited int-keyed store and offers lookups over
 * them. Create passes three callbacks to the inherited Create: ReadKey reads one int, ReadElement
 * reads a full PetsElement field by field, and KeyGet returns pet_no as the element's key. When
 * the game language is not Japanese, names and descriptions are replaced by entries from
 * StringTable. find looks up by pet number, FindNextRankPet and AllData search with predicates,
 * and PetsElement builds model paths from model_path.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Torrelix;

/// <summary>
/// ペットデータ
/// </summary>
public class PetsData : DataDicAbstract<int, PetsElement> {
	public PetsData() : base() {}
	
	public override bool Create( byte[] bytes ) {
		return Create( bytes, ReadKey, ReadElement, KeyGet );
	}

	private int KeyGet( PetsElement element ) {
		return element.pet_no;
	}

	private int ReadKey( BinaryStreamReader reader ) {
		return reader.ReadInt();
	}

	private PetsElement ReadElement( BinaryStreamReader reader ) {
		var ele = new PetsElement();

		ele.pet_no = reader.ReadInt();
		ele.pet_name = reader.ReadShortString();
		ele.pet_desc = reader.ReadShortString();

		ele.base_pet_no = reader.ReadInt();
		ele.rare = reader.ReadByte();
		ele.rank = reader.ReadByte();
		ele.max_lv = reader.ReadShort();
		ele.exp_table_no = reader.ReadInt();
		ele.material_exp = reader.ReadInt();
		ele.sell_price = reader.ReadInt();

		ele.script = reader.ReadShortString();
		
		ele.model_path = reader.ReadShortString();

		// evo_items has five slots from the PetsElement constructor, so five pairs are read here,
		// each an int item number followed by a short count.
		for(int i = 0; i < ele.evo_items.Length; ++i) {
			ele.evo_items[i].evo_item_no = reader.ReadInt();
			ele.evo_items[i].need_cnt = reader.ReadShort();
		}
        ele.icon_path = reader.ReadShortString();
        ele.evo_cost = reader.ReadInt();
        ele.preview_setting = reader.ReadInt();

		// From version 4 on, each record carries two more strings; they are read past and dropped
		// so the reader stays aligned for the next fields.
		if(version >= 4) {
			reader.SkipString();
			reader.SkipString();
		}


        if (StringTable.languageType != LanguageType.Japanese)
        {
            string str;

            // Keys are built from the pet number: pet 12 looks up "Pets12_1" for its name and
            // "Pets12_2" for its description, and a missing key leaves the text read from the
            // data.
            if (StringTable.XlsDataDictionary.TryGetValue("Pets" + ele.pet_no + "_1", out str))
            {
                ele.pet_name = str;
            }

            if (StringTable.XlsDataDictionary.TryGetValue("Pets" + ele.pet_no + "_2", out str))
            {
                ele.pet_desc = str;
            }
        }

		return ele;
	}

	/// <summary>
	/// ペット取得
	/// </summary>
	public PetsElement find( int pet_no ) {
		return FindInternal( pet_no );
	}

	/// <summary>
	/// 入力で指定したペットの次ランクを取得する
	/// </summary>
	public PetsElement FindNextRankPet( PetsElement in_ele )
	{
		// Matches a pet with the same base_pet_no whose rank is exactly one higher, e.g. base 100
		// rank 2 finds base 100 rank 3; rank + 1 is computed as an int, so rank 255 looks for 256
		// and matches nothing.
		return FindInternal( delegate( PetsElement check ) {
			if(in_ele.base_pet_no != check.base_pet_no)
				return false;

			if((in_ele.rank + 1) != check.rank)
				return false;

			return true;
		});
	}

	/// <summary>
	/// 全データを取得する
	/// </summary>
	public List<PetsElement> AllData()
	{
		return FindAllInternal( delegate( PetsElement check ) {
			return true;
		});
	}
}

/// <summary>
/// ペットデータ
/// </summary>
[DebuggerDisplay( "Id = {pet_no}, Name = {pet_name}" )]
public class PetsElement {

	public int pet_no;				// ペットの番号
	public string pet_name;				// ペットの名前
	public string pet_desc;				// ペット説明文
	public int base_pet_no;				// ペットの進化前のペットの番号
	public byte rare;					// レアリティ
	public byte rank;					// ランク
	public short max_lv;					// 最大LV
	public int exp_table_no;				// 経験値テーブル番号
	public int material_exp;				// 素材にした時の経験値
	public int sell_price;				// 売却時に入手できるG
	public string script;				// 実行するスクリプト
	public string model_path;				// モデルパス

	public PetEvoItemInfo[] evo_items;		// 進化に必要なアイテム

	public string icon_path;						// アイコンファイル名
    public int evo_cost;
    public int preview_setting;

    public struct PetEvoItemInfo {
		public int evo_item_no;
		public short need_cnt;
	}

	/// <summary>
	/// ペットのモデルのパスを取得
	/// </summary>
	public string FullModelPath
	{
		// model_path names both the folder and the file: "p01" gives RESOURCE_PATH_PET + "p01" +
		// RESOURCE_PATH_SLASH + "p01".
		get { return GameConstants.RESOURCE_PATH_PET + model_path + GameConstants.RESOURCE_PATH_SLASH + model_path; }
	}

	/// <summary>
	/// ペットの低画質バージョンのモデルのパスを取得
	/// </summary>
	public string FullLowModelPath
	{
		get { return (FullModelPath + "_low"); }
	}

	public enum PetRarity
	{
		ASTERISK = 0,
		N = 1,
		R = 2,
		SR = 3,
		SSR = 4
	}

	public PetsElement() {
		pet_no = 0;
		pet_name = string.Empty;
		base_pet_no = 0;
		rank = 0;
		max_lv = 0;
		exp_table_no = 0;
		material_exp = 0;
		script = string.Empty;
		model_path = string.Empty;
		evo_cost = 0;
		// The length set here fixes how many evolution item entries ReadElement reads per record.
		evo_items = new PetEvoItemInfo[5];
	}
}
