/*
 * Describes one collision shape read from binary data: its id, shape type, three floats and
 * whether it collides with friends. ReadElement reads an int, an int, three floats and a bool, in
 * initializer order. The floats stay protected and are exposed together only as the shape vector.
 */
using Torrelix;
using System;
using UnityEngine;

public class ObjectCollisionElement
{
	public enum Type
	{
		Sphere,
		Cylinder,
		HollowBox,
		HollowCylinder,
		Pipe
	}

	public virtual int id
	{
		get;
		set;
	}

	public virtual ObjectCollisionElement.Type type
	{
		get;
		set;
	}

	protected virtual float value1
	{
		get;
		set;
	}

	protected virtual float value2
	{
		get;
		set;
	}

	protected virtual float value3
	{
		get;
		set;
	}

	public virtual Vector3 shape
	{
		get
		{
			return new Vector3(this.value1, this.value2, this.value3);
		}
	}

	public virtual bool friend_collision
	{
		get;
		set;
	}

	public static ObjectCollisionElement ReadElement(BinaryStreamReader reader)
	{
		return new ObjectCollisionElement
		{
			id = reader.ReadInt(),
			type = (ObjectCollisionElement.Type)reader.ReadInt(),
			value1 = reader.ReadFloat(),
			value2 = reader.ReadFloat(),
			value3 = reader.ReadFloat(),
			friend_collision = reader.ReadBool()
		};
	}
}
