/*
 * Inverts the screen colours with a strength animated by the base class. Start copies the current
 * animation value into Fade each frame, and RenderImageEffect passes it to the shader as _Fade.
 */
using UnityEngine;
using System.Collections;

//画面をネガポジ反転させるやつ

public class ImageEffectNegaPosi : ImageEffectFoundation
{
  [Range(0.0f,1.0f), SerializeField] private float Fade = 0f;

	protected override string ShaderPath { get { return "Effect/NegaPosi"; } }

	IEnumerator Start()
	{
		while ( true )
		{
			//アニメーションの状態をシェーダーへ反映する
			Fade = GetAnimState();

			// Fade is read before the animation advances, so the value shown is the one from
			// before this frame's CalcAnim.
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
		SetBegin<ImageEffectNegaPosi>( (ImageEffectNegaPosi comp) => comp.Setup( time, from, to ) );
	}

	public static void SetFinish()
	{
		ImageEffectFoundation.SetFinish<ImageEffectNegaPosi>();
	}
}
