/*
 * Blends each new frame into a persistent copy of past frames through the MotionBlur material, so
 * movement leaves trails across the whole screen. OnRenderImage owns that buffer, rebuilds it when
 * the screen size changes, can soften it, and then outputs it.
 */
using UnityEngine;

//移動の軌跡を残して画面全体にブラーをかける

public class ImageEffectMotionBlur : ImageEffectFoundation
{
	[SerializeField] private bool extraBlur = false;
	RenderTexture accumTexture;

	[SerializeField,Range(0.0f, 0.92f)] private float blurAmount = 0.8f;

	protected override string ShaderPath { get { return "Effect/MotionBlur"; } }

	protected override void AwakeImageEffect()
	{
	}

	protected override void RenderImageEffect()
	{
	}

	protected override void OnRenderImage( RenderTexture source, RenderTexture destination )
	{
		// The buffer is rebuilt on first use or a size change and filled with the current frame,
		// so blending never starts from an empty history.
		if ( accumTexture == null || accumTexture.width != source.width || accumTexture.height != source.height )
		{
			DestroyImmediate( accumTexture );
			accumTexture = new RenderTexture( source.width, source.height, 0 );
			accumTexture.hideFlags = HideFlags.HideAndDontSave;
			Graphics.Blit( source, accumTexture );
		}

		if ( extraBlur == true )
		{
			// A round trip through a quarter-size texture blurs the stored history further; for
			// example, 1920x1080 passes through 480x270.
			RenderTexture cur = RenderTexture.GetTemporary( source.width/4, source.height/4, 0 );
			accumTexture.MarkRestoreExpected();
			Graphics.Blit( accumTexture, cur );
			Graphics.Blit( cur, accumTexture );
			RenderTexture.ReleaseTemporary( cur );
		}

		blurAmount = Mathf.Clamp( blurAmount, 0.0f, 0.92f );
		EffectMaterial.SetTexture("_MainTex", accumTexture);
		// The clamp above keeps _Amount at 0.08 or higher; for example, a blurAmount of 0.8 gives
		// 0.2.
		EffectMaterial.SetFloat("_Amount", 1.0f - blurAmount);

		// Tells Unity the buffer is drawn into without being cleared first, because its old
		// content is needed.
		accumTexture.MarkRestoreExpected();

		Graphics.Blit( source, accumTexture, EffectMaterial );
		Graphics.Blit( accumTexture, destination );
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();

		DestroyImmediate( accumTexture );
	}

	public void Setup( float amount, bool extra )
	{
		blurAmount = amount;
		extraBlur = extra;
	}

	public static void SetBegin( float amount, bool extra )
	{
		SetBegin<ImageEffectMotionBlur>( (ImageEffectMotionBlur comp) => comp.Setup( amount, extra ) );
	}

	public static void SetFinish()
	{
		ImageEffectFoundation.SetFinish<ImageEffectMotionBlur>();
	}
}
