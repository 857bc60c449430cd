/*
 * Tints the screen sepia. Fade follows the base animation each frame and is pushed to the shader
 * as _Fade in RenderImageEffect.
 */
using UnityEngine;
using System.Collections;

//画面をセピアカラーにするやつ

public class ImageEffectSepiaTone : ImageEffectFoundation
{
  [Range(0.0f,1.0f), SerializeField] private float Fade = 0f;

	protected override string ShaderPath { get { return "Effect/SepiaTone"; } }

	IEnumerator Start()
	{
		while ( true )
		{
			//アニメーションの状態をシェーダーへ反映する
			Fade = GetAnimState();

			// Fade holds the value from before this frame's CalcAnim step.
			if ( IsAnimFinish == false )
			{
				CalcAnim();
			}

			yield return null;
		}
	}

	protected override void AwakeImageEffect()
	{
	}

	protected override void RenderImageEffect()
	{
		EffectMaterial.SetFloat( "_Fade", Fade );
	}

	public void Setup( float time, float from, float to )
	{
		SetAnim( time, from, to );
	}

	public static void SetBegin( float time, float from, float to )
	{
		// Gives the base SetBegin a callback that configures the component with these values.
		SetBegin<ImageEffectSepiaTone>( (ImageEffectSepiaTone comp) => comp.Setup( time, from, to ) );
	}

	public static void SetFinish()
	{
		ImageEffectFoundation.SetFinish<ImageEffectSepiaTone>();
	}
}
