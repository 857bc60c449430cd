/*
 * Loads pet numbers into a dictionary keyed by pet_no, where each record holds only that number.
 * find looks one up, and AllData returns whatever FindAllInternal yields for a predicate that
 * accepts every element.
 */
using Torrelix;
using System;
using System.Collections.Generic;

public class PetCollectsData : DataDicAbstract<int, PetCollectsElement>
{
	public override bool Create(byte[] bytes)
	{
		return base.Create(bytes, new Func<BinaryStreamReader, int>(this.ReadKey), new Func<BinaryStreamReader, PetCollectsElement>(this.ReadElement), new Func<PetCollectsElement, int>(this.KeyGet));
	}

	private int KeyGet(PetCollectsElement element)
	{
		return element.pet_no;
	}

	private int ReadKey(BinaryStreamReader reader)
	{
		return reader.ReadInt();
	}

	private PetCollectsElement ReadElement(BinaryStreamReader reader)
	{
		return new PetCollectsElement
		{
			pet_no = reader.ReadInt()
		};
	}

	public PetCollectsElement find(int pet_no)
	{
		return this.FindInternal(pet_no);
	}

	public List<PetCollectsElement> AllData()
	{
		return this.FindAllInternal((PetCollectsElement check) => true);
	}
}
