/*
 * Builds an id-keyed table of siege objects from binary data, using an int key reader, an element
 * reader and a key selector that returns the element's id. ReadElement reads the id, a name, a
 * field, a position, a rotation, a portal, a mob number and two extra strings, in that fixed
 * order. FindByID looks up one object, and FindByPortalNo collects every object whose portalNo
 * matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class SiegeObjectData : Torrelix.DataDicAbstract<int, SiegeObjectElement>
{
	public SiegeObjectData()
	{
	}
	
	public override bool Create(byte[] bytes)
	{
		return Create(bytes, ReadKey, ReadElement, KeyGet);
	}
	
	int KeyGet(SiegeObjectElement element)
	{
		return element.id;
	}
	
	int ReadKey(Torrelix.BinaryStreamReader reader)
	{
		return reader.ReadInt();
	}
	
	//// SiegeObjectElement データの読み込みと生成
	SiegeObjectElement ReadElement(Torrelix.BinaryStreamReader reader)
	{
		SiegeObjectElement element = new SiegeObjectElement();
		// The id is read again inside the element after ReadKey's int, and KeyGet returns this
		// copy.
		element.id         = reader.ReadInt();              // 識別ID：今のところインクリメントするだけ
		element.var_name   = reader.ReadShortString();      // var名：必要ならは論理名で分けれるが、今はIDで区別
		element.fieldNo    = reader.ReadInt();              // フィールド
		element.pos.x      = reader.ReadFloat();            // 座標
		element.pos.y      = reader.ReadFloat();
		element.pos.z      = reader.ReadFloat();
		// Rotation is stored as a single float, unlike the three floats of the position.
		element.rot      = reader.ReadFloat();            // 向き
		element.portalNo   = reader.ReadInt();              // ポータル番号
		element.MobNo      = reader.ReadInt();              // モブ番号(カウント表示：パーセントにしている)
		element.ex_attrA   = reader.ReadShortString();      // 拡張アトリビュート
		element.ex_attrB   = reader.ReadShortString();      // 拡張アトリビュート
		return element;
	}

	public SiegeObjectElement FindByID(int id)
	{
		return FindInternal(id);
	}

	public List<SiegeObjectElement> FindByPortalNo(int portalID)
	{
		return FindAllInternal(check => check.portalNo == portalID);
	}
}
