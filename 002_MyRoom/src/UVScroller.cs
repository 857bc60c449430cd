/*
 * Scrolls and scales textures over time. Each MaterialScrollData names a material and some texture
 * properties. Awake can swap an entry's material for the renderer's instanced copy, and each
 * Update asks every entry to write offset and scale values derived from Time.time. Changes go to
 * whichever material an entry references at that moment, for example a shared asset when no swap
 * happened.
 */
using UnityEngine;
using System.Collections.Generic;

public class UVScroller : MonoBehaviour
{
	[SerializeField]
	private List<MaterialScrollData> m_MaterialScrollDatas = new List<MaterialScrollData>();

	public List<MaterialScrollData> MaterialScrollDatas
	{
		get
		{
			return m_MaterialScrollDatas;
		}
	}

	[SerializeField]
	bool m_MateriaInstantiate = true;

	public bool MaterialInstantiate
	{
		get
		{ return m_MateriaInstantiate; }
		set
		{ m_MateriaInstantiate = value; }
	}
	
	void Awake()
	{
		if (MaterialInstantiate)
		{
			Material[] materials = gameObject.GetComponent<Renderer>().materials;
			for (int i = 0; i < materials.Length; i++)
			{
				var material = materials[i];

				// Instanced copies are named with " (Instance)" appended. Find returns the first
				// matching entry, so when two entries target one material only the first receives
				// the instance.
				var data = MaterialScrollDatas.Find(scrollData => scrollData.TargetMaterial && material.name == (scrollData.TargetMaterial.name + " (Instance)"));

				if (data != null)
				{
					data.TargetMaterial = material;
				}
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		MaterialScrollDatas.ForEach(data => data.Update());
	}

	[System.Serializable]
	public class MaterialScrollData
	{
		[SerializeField]
		private Material m_TargetMaterial;

		[SerializeField]
		private List<string> m_TargetTextureNames = new List<string>();

		[SerializeField]
		private Vector2 m_OffsetAnimeValue = Vector2.zero;

		[SerializeField]
		private Vector2 m_ScaleAnimeValue = Vector2.one;

		public Material TargetMaterial
		{
			get
			{
				return m_TargetMaterial;
			}
			set
			{
				m_TargetMaterial = value;
			}
		}

		public List<string> TargetTextureNames
		{ 
			get
			{
				return m_TargetTextureNames;
			}
			private set
			{
				m_TargetTextureNames = value;
			}
		}

		public Vector2 OffsetAnimeValue
		{
			get
			{
				return m_OffsetAnimeValue;
			}
			set
			{
				m_OffsetAnimeValue = value;
			}
		}

		public Vector2 ScaleAnimeValue
		{
			get
			{
				return m_ScaleAnimeValue;
			}
			set
			{
				m_ScaleAnimeValue = value;
			}
		}

		/// <summary>
		/// No check is made for duplicates or empty names. Empty names are skipped in Update, and
		/// the result is true in every case.
		/// </summary>
		public bool AddTargetTexture(string texturePropertyName)
		{
			TargetTextureNames.Add(texturePropertyName);

			return true;
		}

		/// <summary>
		/// An index outside the list makes RemoveAt throw ArgumentOutOfRangeException.
		/// </summary>
		public void RemoveAtTargetTexture( int index)
		{
			TargetTextureNames.RemoveAt(index);
		}

		public void Update()
		{
			if (TargetMaterial)
			{
				if (OffsetAnimeValue != Vector2.zero)
				{
					Vector2 newOffset = Vector2.zero;

					// Wraps into one repeat: a speed of 0.25 at Time.time 10 gives 2.5 % 1 = 0.5.
					// A negative speed keeps the sign, giving -0.5.
					newOffset.x = (Time.time * OffsetAnimeValue.x) %1.0f;
					newOffset.y = (Time.time * OffsetAnimeValue.y) % 1.0f;

					TargetTextureNames.ForEach(textureName => {
													if (!string.IsNullOrEmpty(textureName))
													{
														TargetMaterial.SetTextureOffset(textureName, newOffset);
													}
	});
				}
				// Writes happen only when the value differs from the default (1,1). The scale is
				// not wrapped: (2,1) at Time.time 3 gives (6,3).
				if (m_ScaleAnimeValue != Vector2.one)
				{
					Vector2 newScale = Vector2.zero;

					newScale.x = Time.time * ScaleAnimeValue.x;
					newScale.y = Time.time * ScaleAnimeValue.y;

					TargetTextureNames.ForEach(textureName => {
													   if (!string.IsNullOrEmpty(textureName))
													   {
														   TargetMaterial.SetTextureScale(textureName, newScale);
													   }
					                                   });
				}
			}
		}

		/// <summary>
		/// After the Awake swap, the original asset no longer compares equal to TargetMaterial.
		/// </summary>
		public bool CompareMaterial(Material material)
		{
			return TargetMaterial == material;
		}
		
	}

}
