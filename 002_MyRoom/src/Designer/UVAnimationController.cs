/*
 * Animates texture offsets on a renderer's materials from per-clip curves. Start records the start
 * time and pairs each clip with the first material instance from
 * GetComponentInChildren<Renderer>() whose name begins with the clip's material name. Each Update
 * evaluates that clip's U and V curves at the seconds since Start and writes the pair as the
 * offset of the clip's texture property. The clip array and the matched-material array share
 * indices.
 */
using UnityEngine;

namespace Designer
{
	public class UVAnimationController : MonoBehaviour
	{
		[Header("UVAnimationClip")]
		[SerializeField]
		private UVAnimationClip[] UVAnimationClips;

		/// <summary>
		/// Curve input in seconds: Start at 3.0 and Time.time 5.5 gives 2.5.
		/// </summary>
		private float elapsedTime
		{
			get
			{
				return Time.time - startTime;
			}
		}

		private Material[] instancedMaterials;
		private float startTime;

		void Start()
		{
			startTime = Time.time;

			// Renderer.materials returns instanced copies whose names carry a suffix, so matching
			// below uses StartsWith rather than equality.
			Material[] instancedMaterialsArray = GetComponentInChildren<Renderer>().materials;

			// Sized to the clip count so that index i pairs with clip i. Clips with no match keep
			// a null slot.
			instancedMaterials = new Material[UVAnimationClips.Length];
			for (int i = 0; i < UVAnimationClips.Length; i++)
			{
				if (UVAnimationClips[i].material != null)
				{
					for (int j = 0; j < instancedMaterialsArray.Length; j++)
					{
						if (instancedMaterialsArray[j].name.StartsWith(UVAnimationClips[i].material.name))
						{
							instancedMaterials[i] = instancedMaterialsArray[j];
							break;
						}
					}
				}
			}
		}

		void Update()
		{
			for (int i = 0; i < UVAnimationClips.Length; i++)
			{
				// A clip with no material or no match leaves a null entry here, which is
				// skipped.
				if (instancedMaterials[i] == null)
				{
					continue;
				}
				instancedMaterials[i].SetTextureOffset(
					UVAnimationClips[i].TextureProperty,
					new Vector2(UVAnimationClips[i].FadeCurve_U.Evaluate(elapsedTime),
					            UVAnimationClips[i].FadeCurve_V.Evaluate(elapsedTime))
				);
			}
		}

	}

	[System.Serializable]
	public class UVAnimationClip
	{
		[Header("アニメーションカーブ_U")]
		[SerializeField]
		private AnimationCurve _fadeCurve_U;

		[Header("アニメーションカーブ_V")]
		[SerializeField]
		private AnimationCurve _fadeCurve_V;

		public AnimationCurve FadeCurve_U
		{
			get
			{
				return _fadeCurve_U;
			}
		}

		public AnimationCurve FadeCurve_V
		{
			get
			{
				return _fadeCurve_V;
			}
		}

		[Header("対象Material")]
		[SerializeField]
		private Material _material;

		[Header("Shaderのテクスチャプロパティ")]
		[SerializeField]
		private string _textureProperty;

		public Material material
		{
			get
			{
				return _material;
			}
		}

		public string TextureProperty
		{
			get
			{
				return _textureProperty;
			}
		}

	}
}
