/*
 * Builds a dictionary of collision shapes keyed by id from binary data. It hands DataDicAbstract a
 * key reader, the element reader and a key getter; Find looks a shape up by id.
 */
using Torrelix;
using System;

public class ObjectCollisionData : DataDicAbstract<int, ObjectCollisionElement>
{
	public override bool Create(byte[] bytes)
	{
		return base.Create(bytes, new Func<BinaryStreamReader, int>(this.ReadKey), new Func<BinaryStreamReader, ObjectCollisionElement>(this.ReadElement), new Func<ObjectCollisionElement, int>(this.KeyGet));
	}

	private int KeyGet(ObjectCollisionElement element)
	{
		return element.id;
	}

	private int ReadKey(BinaryStreamReader reader)
	{
		return reader.ReadInt();
	}

	private ObjectCollisionElement ReadElement(BinaryStreamReader reader)
	{
		return ObjectCollisionElement.ReadElement(reader);
	}

	public ObjectCollisionElement Find(int id)
	{
		return this.FindInternal(id);
	}
}
