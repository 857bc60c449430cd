/*
 * Gathers the ParticleSystems under this object into an array at Awake. When AutoDestroy is set,
 * Update destroys the GameObject once none of them is alive. The gathering walks children
 * recursively down to a depth limit.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleController : MonoBehaviour
{
	/// <summary>
	/// Direct children count as depth 1, so descendants down to ten levels below this object are
	/// gathered. The object's own ParticleSystem is not included.
	/// </summary>
	const int NestLimit = 10;
	public bool AutoDestroy;
	public float ParticleScale = 1;

	
	ParticleSystem[] ParticleSystemTable;
	List<ParticleSystem> ParticleSystemList;
	int NestLevel;
	float PrevParticleScale;

	void Awake()
	{
		NestLevel = 0;

		ParticleSystemList = new List<ParticleSystem>();
		CreateTable(transform);
		// The list exists only during the walk. Afterwards the array is the lookup that
		// CheckDestroy reads.
		ParticleSystemTable = ParticleSystemList.ToArray();
		ParticleSystemList = null;
		PrevParticleScale = ParticleScale;
	}

	void Start()
	{

	}

	void Update()
	{
		UpdateScale();
		CheckDestroy();
	}
	
	void CreateTable(Transform self)
	{
		NestLevel++;

		for (int i = 0; i < self.childCount; i++)
		{
			Transform child = self.GetChild(i);

			ParticleSystem particleSystem = child.GetComponent<ParticleSystem>();
			if (particleSystem != null)
			{
				ParticleSystemList.Add(particleSystem);
			}

			if (NestLevel < NestLimit)
			{
				CreateTable(child);
			}
		}

		NestLevel--;
	}

	void CheckDestroy()
	{
		if (AutoDestroy)
		{
			ParticleSystem ps;

			ParticleSystem[] array = ParticleSystemTable;
			// With an empty table nothing returns early, so the object is destroyed on its first
			// Update.
			for (int i = 0; i < array.Length; i++)
			{
				ps = array[i];
				if (ps.IsAlive())
				{
					return;
				}
			}

			Destroy(gameObject);
		}
	}

	void UpdateScale()
	{
	}

	void ScaleShurikenSystems(float scale_factor)
	{
	}

	void ScaleLegacySystems(float scale_factor)
	{
	}

	void ScaleTrailRenderers(float scale_factor)
	{
		TrailRenderer[] array = GetComponentsInChildren<TrailRenderer>();
		for (int i = 0; i < array.Length; i++)
		{
			TrailRenderer trailRenderer = array[i];
			// Multiplies the current widths, so repeated calls compound: a factor of 2 applied
			// twice turns 0.5 into 2.
			trailRenderer.startWidth = trailRenderer.startWidth * scale_factor;
			trailRenderer.endWidth = trailRenderer.endWidth * scale_factor;
		}
	}
}
