/*
 * Loads the defense-battle field table into a DataDicAbstract keyed by field number and answers
 * lobby and core questions about fields. ReadElement keeps four values and reads past the rest, so
 * each row is consumed field by field. Lookups that miss return 0 or false instead of failing.
 */
using Torrelix;
using UnityEngine;

public class WvWFieldData : DataDicAbstract<int, WvWFieldElement>
{
	public WvWFieldData() {}

	public override bool Create(byte[] bytes)
	{
		return Create(bytes, ReadKey, ReadElement, KeyGet);
	}

	private int KeyGet(WvWFieldElement element)
	{
		return element.field_no;
	}

	private int ReadKey(BinaryStreamReader reader)
	{
		return reader.ReadInt();
	}

	private WvWFieldElement ReadElement(BinaryStreamReader reader)
	{
		var element = new WvWFieldElement();

		element.field_no = reader.ReadInt();
		element.field_name = reader.ReadShortString();

		// These values are read only to advance past them; their results are discarded.
		reader.ReadInt();	//戦線に降りる
		reader.ReadInt();	//戦線から上がる
		reader.ReadInt();	//戦線に滞在できない残り時間
		reader.ReadInt();	//戦線に滞在できない残り時間
		reader.ReadInt();	//戦線に滞在できない残り時間

		
        element.core_with_occupy = (reader.ReadByte() != 0);    //核にアップグレードされるフィールドに入った場合の占領
        element.lobby_enter_team = reader.ReadInt();            //ロビー往復の侵入チーム
		reader.ReadInt(); //元の陣営を記録しておくか（自然戻り）
		reader.ReadByte(); //フィールド変更時に力を与えるか？
		reader.ReadInt(); //影響範囲

		return element;
	}


	public WvWFieldElement find(int id)
	{
		return FindInternal(id);
	}

	//// フィールドのロビー部に入る為に必要な陣営を指定する
	public int GetLobbyRoomFieldNo(int teamNo)
	{
		// Returns the number of a field whose lobby team equals teamNo, or 0 when none matches.
		WvWFieldElement element = FindInternal((check) => check.lobby_enter_team == teamNo);
		return element != null ? element.field_no : 0;
	}

	//// ロビー部フィールドか？
	//// ロビーで入る先が指定されているか？
	public bool IsLobbyField(int fieldNo)
	{
        var element = find(fieldNo);
        // Unknown fields count as non-lobby, and a team value of 0 means the field has no lobby.
        return (element != null) ? (element.lobby_enter_team != 0) : false;
	}

	public bool IsAffectedByCoreField(int field_no)
	{
        var element = find(field_no);
        // An unknown field number returns false.
        return (element != null) ? element.core_with_occupy : false;
	}
}
