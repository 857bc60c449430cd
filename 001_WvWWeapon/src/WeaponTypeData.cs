/*
 * Builds a fixed table of four weapon types from named ConstData entries, not from a binary file,
 * plus the item number and cost used for changing weapon type. Each entry supplies the type number
 * and comma-separated minimum and maximum adjustments for attack and magic attack. Display names
 * come from the string table. find scans the slots for a matching type number.
 */
using UnityEngine;
using Torrelix;
//! 武器属性マスタ


public class WeaponTypeData
{
	//! データ数
	public int element_count;

	//! データ参照
	public WeaponTypeElement[] elements;
	public int changeItemNo;
	public int changecost;
	/*
	 * 武器属性マスタから、指定属性番号の武器属性を取得します。
	 */

	public WeaponTypeData()
	{
		this.element_count = 0;
		this.elements = null;
	}

	//! 初期化
	public bool create()
	{
		this.dispose();

		// ConstData から読む情報を変更
		element_count = 4;					// 要素数
		this.elements = new WeaponTypeElement[this.element_count];
		// The slot order is fixed by this array: indexes 0 to 3 map to these ConstData names in
		// turn.
		string[] WepTypeString = new string[] { "WEP_TYPE_BALANCE", "WEP_TYPE_WEAK", "WEP_TYPE_LARGE", "WEP_TYPE_NARROW"};
		for (int i = 0; i < element_count; ++i)
		{
			ConstElement ce = GlobalResources.GLOBAL_RESOURCES.constData.Find(WepTypeString[i]);
			// A missing entry leaves its slot null.
			if (ce == null) continue;	// 無いのはおかしいが・・・

			WeaponTypeElement element = new WeaponTypeElement();
			element.type = 0;
			element.type = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(WepTypeString[i]).value[0]);

			// value[1] holds "min,max" for attack; for example, "90,110" gives 90 and 110.
			// value[2] uses the same form for magic attack. int.Parse throws if a part is not a
			// number.
			string[] values = GlobalResources.GLOBAL_RESOURCES.constData.Find(WepTypeString[i]).value[1].Split(new char[] { ',' });
			element.minATKAdj = int.Parse(values[0]);
			element.maxATKAdj = int.Parse(values[1]);

			string[] valuesM = GlobalResources.GLOBAL_RESOURCES.constData.Find(WepTypeString[i]).value[2].Split(new char[] { ',' });
			element.minMATKAdj = int.Parse(valuesM[0]);
			element.maxMATKAdj = int.Parse(valuesM[1]);

			elements[i] = element;
		}

		// Only slots 0, 2 and 3 get a display name here; slot 1's name stays null.
		if (elements[0] != null)
		{
			elements[0].name = StringTable.GetStringTable(StringTable.TableData.WepTypeNameUI1);
		}

		if (elements[2] != null)
		{
			elements[2].name = StringTable.GetStringTable(StringTable.TableData.WepTypeNameUI2);
		}

		if (elements[3] != null)
		{
			elements[3].name = StringTable.GetStringTable(StringTable.TableData.WepTypeNameUI3);
		}

		// When an entry is absent, the field keeps its previous value, which is 0 on first load.
		ConstElement element2 = GlobalResources.GLOBAL_RESOURCES.constData.Find("WEPTYPE_CHANGE_ITEM");
		if(element2 != null)
		{
			changeItemNo = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find("WEPTYPE_CHANGE_ITEM").value[0]);
		}
		ConstElement element3 = GlobalResources.GLOBAL_RESOURCES.constData.Find("WEPTYPE_CHANGE_ITEM_COST");
		if(element3 != null)
		{
			changecost = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find("WEPTYPE_CHANGE_ITEM_COST").value[0]);
		}

		return true;
	}

	//! 解放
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
	public WeaponTypeElement find(int typeNo)
	{
		for (int i = 0; i < this.element_count; ++i)
		{
			if (this.elements[i].type == typeNo)
			{
				return this.elements[i];
			}
		}
		return null;
	}
}

//! 武器属性要素
public class WeaponTypeElement
{
	//! 武器属性番号
	public int type;

	//! 武器属性名
	public string name;

	//! 最小ATK補正
	public int minATKAdj;

	//! 最大ATK補正
	public int maxATKAdj;

	//! 最小MATK補正
	public int minMATKAdj;

	//! 最大MATK補正
	public int maxMATKAdj;
}
/*
 * WeaponTypeElement
 */
