/*
 * Plays a brief tap ripple. Emit resets the image to full opacity and 0.55 scale and starts a 0.3
 * second timer. While the image is enabled, Update fades and grows it until the timer runs out,
 * then hides it. The image's enabled flag is the only running state, so OnDisable stops the
 * effect.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UGUI
{
	public class TapEffect : MonoBehaviour
	{
		public const string PREFAB_PATH = "UGUI/Common/TapEffect";

		private const float	TOUCH_EFF_TIME			= 0.3f;
		private const float	TOUCH_EFF_SIZE_FROM		= 0.55f;
		private const float	TOUCH_EFF_SIZE_TO		= 1.75f;
		private const float	TOUCH_EFF_ALP_FROM		= 1f;
		private const float	TOUCH_EFF_ALP_TO		= 0.15f;

		[SerializeField]
		private Image _tapImage;

		private Image tapImage
		{
			get
			{
				return this._tapImage;
			}
		}

		private float remainTime { get; set; }

		public bool effectActive
		{
			get
			{
				return this.tapImage.enabled;
			}
		}

		public static TapEffect Create()
		{
			GameObject go = UIUtil.CreateUI(PREFAB_PATH,
				CanvasManager.Layer.Content);

			return go.GetComponent<TapEffect>();
		}

		private void Update()
		{
			if( this.tapImage.enabled )
			{
				remainTime -= Time.deltaTime;
				if( remainTime > 0 )
				{
					// Progress runs from 0 to 1: with 0.15 seconds left, lr is 0.5 and alpha is 1
					// - 0.85 × 0.5 = 0.575, changing linearly, while the scale uses the eased
					// value.
					float lr = 1f - ( this.remainTime / TOUCH_EFF_TIME );

					color.a = TOUCH_EFF_ALP_FROM - ( TOUCH_EFF_ALP_FROM - TOUCH_EFF_ALP_TO ) * lr;

					lr = EaseCurve.ExpInOut( lr );
					float s =  ( TOUCH_EFF_SIZE_TO - TOUCH_EFF_SIZE_FROM ) *  ( lr ) + TOUCH_EFF_SIZE_FROM;

					this.scale.x = this.scale.y = s;
					this.tapImage.rectTransform.localScale = this.scale;
				}
				else
				{
					this.tapImage.enabled = false;
				}

				this.tapImage.color = this.color;
			}
		}

		public void Emit( Vector2 pos )
		{
			// Converts the screen point into the parent's local space, where a null camera suits
			// an overlay canvas; if the conversion fails, nothing is emitted.
			if( !RectTransformUtility.ScreenPointToLocalPointInRectangle( this.tapImage.rectTransform.parent.RectTransform(),
				pos, null, out pos ) )
			{
				return;
			}

			this.tapImage.rectTransform.anchoredPosition = pos;
			Emit();
		}

		Vector3 scale;
		Color color;
		public void Emit()
		{
			this.color = Color.white;

			this.color.a = TOUCH_EFF_ALP_FROM;
			this.scale = new Vector3( TOUCH_EFF_SIZE_FROM, TOUCH_EFF_SIZE_FROM, 1f );
			this.tapImage.rectTransform.localScale = this.scale;

			this.tapImage.color = this.color;
			this.remainTime = TOUCH_EFF_TIME;
			this.tapImage.enabled = true;
		}

		private void OnDisable()
		{
			this.tapImage.enabled = false;
		}
	}
}
