/*
 * Smears the whole screen like a rubbed pane of glass. The distortion Power follows the base
 * animation each frame and is sent to the shader as _Power.
 */
using UnityEngine;
using System.Collections;

//画面全体を指で擦ったような歪みでぼかすやつ

public class ImageEffectRubbedGlass : ImageEffectFoundation
{
	/// <summary>
	/// Filled from Screen in Setup; the shader receives it only when AwakeImageEffect runs, not
	/// every frame.
	/// </summary>
	[SerializeField] private Vector4 ScreenSize = Vector4.zero;
	[Range(0.0f, 20.0f), SerializeField] private float Power;

	protected override string ShaderPath { get { return "Effect/RubbedGlass"; } }

	IEnumerator Start()
	{
		while ( true )
		{
			//アニメーションの状態をシェーダーへ反映する
			Power = GetAnimState();

			if ( IsAnimFinish == false )
			{
				CalcAnim();
			}

			yield return null;
		}
	}

	protected override void AwakeImageEffect()
	{
		EffectMaterial.SetVector( "_ScreenSize", ScreenSize );
	}

	protected override void RenderImageEffect()
	{
		EffectMaterial.SetFloat( "_Power", Power );
	}

	public void Setup( float time, float from, float to )
	{
		// Uses the screen size at the moment Setup runs, for example (1920, 1080, 0, 0).
		ScreenSize = new Vector4( (float)Screen.width, (float)Screen.height, 0, 0 );

		SetAnim( time, from, to );
	}

	public static void SetBegin( float time, float from, float to )
	{
		SetBegin<ImageEffectRubbedGlass>( (ImageEffectRubbedGlass comp) => comp.Setup( time, from, to ) );
	}

	public static void SetFinish()
	{
		ImageEffectFoundation.SetFinish<ImageEffectRubbedGlass>();
	}
}
