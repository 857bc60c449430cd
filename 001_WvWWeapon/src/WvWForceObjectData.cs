/*
 * Loads forced-placement objects from a MasterData table, each with a field number, placement
 * type, resource path, position and yaw, and returns every object for a given field.
 */
using Torrelix;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// 強制配置オブジェクトマスタ.
/// </summary>
public class WvWForceObjectData : MasterData<WvWForceObjectElement>
{
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public WvWForceObjectData(){}

	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		elements = new WvWForceObjectElement[element_count];
		for (int i = 0; i < element_count; ++i) {
			dis.seekElementAt(i);
			
			var element = this.elements[i] = new WvWForceObjectElement();

			element.field_no = dis.readInt();
			element.force_type = dis.readInt();
			element.resource_path = dis.readUtf8Len1();

			float work_position_x = dis.readFloat();
			float work_position_y = dis.readFloat();
			float work_position_z = dis.readFloat();
			element.position = new Vector3(work_position_x, work_position_y, work_position_z);
			float work_rotation = dis.readFloat();
			// The stored angle is treated as degrees of rotation about the world up axis, since
			// Quaternion.AngleAxis takes degrees.
			element.rotation = Quaternion.AngleAxis(work_rotation, Vector3.up);
		}
		
	}

	public WvWForceObjectElement[] FindAll(int field_no)
	{
		var elements = this.elements;
		if (elements == null)
		{
			return null;
		}

		// Returns an empty array when the field has no objects, and null only when nothing is
		// loaded.
		return System.Array.FindAll(elements, (element) => element.field_no == field_no);
	}
}
