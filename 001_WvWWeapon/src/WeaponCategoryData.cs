/*
 * Loads the weapon category master from a versioned binary table into an array of
 * WeaponCategoryElement and looks categories up by number. Each row holds a category number, a
 * name and a default skill item, and from version 1 on it also carries two sheath entries. For
 * non-Japanese languages the name is replaced from the string table when a matching key exists.
 * Lookups scan the array linearly; a dual-type lookup tries the offset category number first, then
 * falls back to the plain one.
 */
using Torrelix;
using System.Runtime.CompilerServices;
using UnityEngine;


//! 武器カテゴリマスタ


public class WeaponCategoryData
{
	//! データ数
	public int element_count;

	//! データ参照
	public WeaponCategoryElement[] elements;

	/* [s]『闇の章』用仕様追加 2013/08/29
	*
	*   デュアルタイプのカテゴリ番号はアイテム種族番号にオフセット『150』 = 『2 * WEP_TYPE_OFFSET(SPEC)』を足した値が格納される。
	*    ※ハンドアックスと双剣タイプが混在しているため、必ず『カテゴリ番号』からデータテーブルを検索するように変更。
	*
	*/
	private readonly int DUAL_TYPE_OFFSET = 150;
	/* [e] */

	/*
	 * 武器カテゴリマスタから、指定カテゴリ番号の武器名を取得します。
	 *
	 */
	public WeaponCategoryData()
	{
		this.element_count = 0;
		this.elements = null;
	}

	//	初期化
	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream bais = new ByteArrayInputStream(bytes, size);
		if (bais == null)
		{
			return false;
		}

		bool ret = create(bais);
		bais = null;
		return ret;
	}


	//	ストリーム初期化
	public bool create(InputStream ist)
	{
		this.dispose();

		FileDataInputStream dis = new FileDataInputStream(ist);

		short version;
		dis.readHeader(out version);

		// Takes the row count from the stream. At zero or below, elements stays null and find
		// returns null.
		this.element_count = dis.readInt();
		if (this.element_count > 0) {
			this.elements = new WeaponCategoryElement[this.element_count];
		}
		for (int i = 0; i < this.element_count; ++i) {
			dis.seekElementAt(i);
			WeaponCategoryElement element = this.elements[i] = new WeaponCategoryElement();
			element.weaponCategoryNo = dis.readByte();
			element.weaponCategoryName = dis.readUtf8Len1();
			element.defaultSkillItemNo = dis.readInt();
			// Each sheath entry is read as a name, position x, y, z, rotation x, y, z and a start
			// time, for both slots the element constructor allocates. Older files leave the slots
			// at their defaults.
			if (version >= 1)
			{
				for (int j = 0; j < element.sheath_datas.Length; j++)
				{
					element.sheath_datas[j].storage_name = dis.readUtf8Len1();
					element.sheath_datas[j].set_position.x = dis.readFloat();
					element.sheath_datas[j].set_position.y = dis.readFloat();
					element.sheath_datas[j].set_position.z = dis.readFloat();
					element.sheath_datas[j].set_rotation.x = dis.readFloat();
					element.sheath_datas[j].set_rotation.y = dis.readFloat();
					element.sheath_datas[j].set_rotation.z = dis.readFloat();
					element.sheath_datas[j].set_start_time = dis.readFloat();
				}
			}

			/* [s] エクセルデータテーブルから、設定された言語用武器名を取得する.
			 *
			 * 2013/11/01 多言語化対応案.xlsxより
			 *      言語ID COLUMN 1 : 日本語(デフォルト)
			 *                    2 : 英語!
			 *                    3 : 以下言語(スペック未決定のため未実装)
			 *
			 */
			string stringTableXLS;
			// The key is built from the category number; for example, category 12 looks up
			// "WeaponCategories12_1". Without that key, the name read from the file remains.
			if (StringTable.languageType != LanguageType.Japanese &&
				StringTable.XlsDataDictionary.TryGetValue("WeaponCategories" + element.weaponCategoryNo + "_1", out stringTableXLS))
			{
				element.weaponCategoryName = stringTableXLS;
			}
			/* [e] */
		}

		return true;
	}


	/**
	 * 解放
	 */
	public void dispose()
	{
		if (this.elements != null)
		{
			for (int i = 0; i < this.element_count; ++i)
			{
				if (this.elements[i] != null)
				{
					this.elements[i] = null;
				}
			}
			this.elements = null;
			this.element_count = 0;
		}
	}

	//! 武器名取得
	public WeaponCategoryElement find(int cateNo)
	{
		// Passes the INVALID weapon type as dualType. The dual search runs only when dualType is
		// greater than 0.
		return find(cateNo, (int)DefaultSkillMasterElement.WEP_TYPE.INVALID);
	}

	/* [s] 『闇の章』用仕様追加 2013/08/29 */
	public WeaponCategoryElement find(int cateNo, int dualType)
	{
		if (dualType > 0)
		{
			for (int i = 0; i < this.element_count; ++i)
			{
				// Example: dualType 3 matches category number 153. Because weaponCategoryNo is a
				// byte, only sums up to 255 can match. When nothing matches, the plain cateNo
				// search below runs.
				if (this.elements[i].weaponCategoryNo == dualType + DUAL_TYPE_OFFSET)
				{
					return this.elements[i];
				}
			}
		}

		for (int i = 0; i < this.element_count; ++i)
		{
			if (this.elements[i].weaponCategoryNo == cateNo)
			{
				return this.elements[i];
			}
		}

		return null;
	}
	/* [e] */
}

/* WeaponCategoryData */
