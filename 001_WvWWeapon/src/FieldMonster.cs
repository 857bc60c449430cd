/*
 * Loads field-to-monster spawn records from a binary table and answers lookups by field and by
 * monster. FieldMonsterData hands its key reader, element reader and key getter to the inherited
 * Create. The lookups then read a store keyed by field number whose values are lists of records.
 * Each record carries a field number, a monster number and two respawn corner points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Torrelix;

public class FieldMonster {
	public int field_no;
	public int monster_no;
	public Vector3 respawn_begin;
	public Vector3 respawn_end;

}


public class FieldMonsterData : DataListAbstract<int, FieldMonster>
{

	public override bool Create (Byte[] bytes) {
		return Create (bytes, ReadKey, ReadElement, KeyGet);
	}

	int KeyGet(FieldMonster element) {
		return element.field_no;
	}

	int ReadKey (BinaryStreamReader reader) {
		return reader.ReadInt ();
	}

	/// <summary>
	/// Reads one record in file order: field_no, then monster_no, then eight bytes (2 + 4 + 2) of
	/// columns this class doesn't keep, then six floats for the begin and end points. Changing the
	/// skips shifts every later float.
	/// </summary>
	FieldMonster ReadElement (BinaryStreamReader reader)
	{
		var element = new FieldMonster ();
		element.field_no = reader.ReadInt ();
		element.monster_no = reader.ReadInt ();
		reader.Skip (2);
		reader.Skip (4);
		reader.Skip (2);
		element.respawn_begin.x = reader.ReadFloat ();
		element.respawn_begin.y = reader.ReadFloat ();
		element.respawn_begin.z = reader.ReadFloat ();
		element.respawn_end.x = reader.ReadFloat ();
		element.respawn_end.y = reader.ReadFloat ();
		element.respawn_end.z = reader.ReadFloat ();
		return element;
	}

	public List<FieldMonster> GetMobsInField (int field_no) {

		return FindInternal(field_no);
	}

	/// <summary>
	/// Returns each distinct monster_no once, in first-seen order; for monster numbers 5, 7, 5 the
	/// result is 5, 7.
	/// </summary>
	public List<int> GetMobNoListInField (int field_no) {

		var list = FindInternal(field_no);
		var result = new List<int> ();
		foreach (var element in list) {
			if (result.Exists (item => {
				return element.monster_no == item;
			})) {
				continue;
			}
			result.Add (element.monster_no);
		}
		return result;
	}

   /// <summary>
   /// Collects every field key whose list holds at least one record for mobNo.
   /// </summary>
   public List<int> GetFieldListInMobNo(int mobNo)
    {
        var result = new List<int>();

        Predicate<FieldMonster> match = check => { return check.monster_no == mobNo; };
       
        foreach(var pair in this.GetEnumerable())
        {
            if (pair.Value.FindIndex(match) < 0) continue;
            result.Add(pair.Key);
        }

        return result;
    }

	/// <summary>
	/// Returns the first record in the field with this monster number, or null when none matches.
	/// </summary>
	public FieldMonster find (int field_no, int mobNo) {

		var list = FindInternal (field_no);

		foreach (var monster in list) {
			if (monster.monster_no == mobNo) {
				return monster;
			}
		}

		return null;
	}
}
