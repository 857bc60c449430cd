// Stands in for Unity's Standard Assets image effect BloomOptimized: a camera component holding
// the bloom shader and its threshold and intensity. Nothing is rendered here.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BloomOptimized : MonoBehaviour
	{
		public Shader fastBloomShader;
		public float threshold = 0.25f;
		public float intensity = 0.75f;
	}
}
