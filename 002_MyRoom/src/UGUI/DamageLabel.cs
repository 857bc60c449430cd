/*
 * Wraps a damage label's serialized canvas group, critical image and text with per-use state;
 * Dispose hides it and resets alpha, packet and life time for reuse.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
	/// <summary>ダメージラベル</summary>
	public class DamageLabel :MonoBehaviour
	{
		[SerializeField] private CanvasGroup _canvasGroup;
		[SerializeField] private Image _critical;
		[SerializeField] private Text _label;

		public CanvasGroup canvasGroup { get { return _canvasGroup; } }
		public Image critical { get { return _critical; } }
		public Text label { get { return _label; } }

		public float lifeTime { get; set; }

		public HitSkillResponsePacket packet { get; set; }

		public Vector3 position { get; set; }
		public float scale { get; set; }

		/// <summary>
		/// Position and scale keep their old values, so a reuser sets them again.
		/// </summary>
		public void Dispose ()
		{
			gameObject.SetActive (false);
			canvasGroup.alpha = 1f;
			packet = null;
			lifeTime = 0f;
		}
	}
}
