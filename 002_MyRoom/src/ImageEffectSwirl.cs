/*
 * Twists the screen around its centre. Setup fixes the size, centre and radius in pixels,
 * AwakeImageEffect sends those to the shader, and Start copies the animated Power into its field
 * each frame for RenderImageEffect to send as _Power.
 */
using UnityEngine;
using System.Collections;

//画面全体を指を回したような歪みでくしゃっとさせる

public class ImageEffectSwirl : ImageEffectFoundation
{
	[SerializeField] private Vector4 ScreenSize = Vector4.zero;
	[SerializeField] private Vector4 Center = Vector4.zero;	//S.Cの中央座標
	[Range(0.0f, 1000.0f), SerializeField] private float Radius;
	[Range(0.0f, 100.0f), SerializeField] private float Power = 0.0f;

	protected override string ShaderPath { get { return "Effect/Swirl"; } }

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
		EffectMaterial.SetVector( "_Center", Center );
		EffectMaterial.SetFloat( "_Radius", Radius );
	}

	protected override void RenderImageEffect()
	{
		EffectMaterial.SetFloat( "_Power", Power );
	}

	public void Setup( float time, float radius, float from_power, float to_power )
	{
		ScreenSize = new Vector4( (float)Screen.width, (float)Screen.height, 0, 0 );

		// Uses integer halves, so odd sizes round down: 1921x1081 gives (960, 540).
		Center = new Vector4( (float)(Screen.width/2), (float)(Screen.height/2), 0f, 0f );
		// radius is a fraction of the screen height; 0.5 on a 1080-pixel screen gives 540. The
		// Range attribute limits only the inspector, not this value.
		Radius = Screen.height*radius;

		SetAnim( time, from_power, to_power );
	}

	public static void SetBegin( float time, float radius, float from_power, float to_power )
	{
		SetBegin<ImageEffectSwirl>( (ImageEffectSwirl comp) => comp.Setup( time, radius, from_power, to_power ) );
	}

	public static void SetFinish()
	{
		ImageEffectFoundation.SetFinish<ImageEffectSwirl>();
	}
}
