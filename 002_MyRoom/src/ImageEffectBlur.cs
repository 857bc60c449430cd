/*
 * Blurs the camera image: each render shrinks the source to a quarter of its width and height,
 * then runs Iteration four-tap passes with widening offsets between temporary textures before
 * copying the result out. Start checks once per frame until IsAnimFinish is true, then takes the
 * animation state as the final pass count. Setup, SetBegin and SetFinish forward to the base class
 * helpers.
 */
using System.Collections;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class ImageEffectBlur : ImageEffectFoundation
{
    #region Variable
    [Range(0, 10), SerializeField] private int Iteration = 3;
    [Range(0, 1), SerializeField] private float Spread = 0.6f;

    #endregion

    #region Property
    protected override string ShaderPath { get => "Wellenor/ImageEffectBlur"; }

    #endregion

    #region Mono

    private IEnumerator Start()
    {
        while (true)
        {
            yield return null;
            if (IsAnimFinish)
            {
                break;
            }
        }
        CalcAnim();
        // The cast truncates, so a state of 2.9 gives 2 passes; the coroutine ends here, and
        // Iteration keeps this value from then on.
        Iteration = (int)GetAnimState();
    }

    /// <summary>
    /// Awake に追加で呼ぶ
    /// </summary>
    protected override void AwakeImageEffect()
    {
    }
    /// <summary>
    /// RenderImageの際の値生成処理
    /// </summary>
    protected override void RenderImageEffect()
    {
    }

    #endregion

    #region Method

    /// <summary>
    /// ブラー前提のパイプラインを実行
    /// </summary>
    protected override void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // ソースのテクスチャを1/4に
        var rtW = source.width / 4;
        var rtH = source.height / 4;
        // Example: a 1920x1080 source gives a 480x270 buffer, and this first pass uses offset 1.0.
        RenderTexture buffer = RenderTexture.GetTemporary(rtW, rtH, 0);
        Sampling(source, buffer, 1.0f);

        // 一度テクスチャに描いてからもう一回作成したテクスチャに貼り付ける.
        for (int i = 0; i < Iteration; i++)
        {
            var buffer2 = RenderTexture.GetTemporary(rtW, rtH, 0);
            // With Spread 0.6 the offsets run 0.5, 1.1 and 1.7 over three passes; with Iteration 0
            // the loop is skipped and the downsampled image goes straight to the destination.
            Sampling(buffer, buffer2, 0.5f + i * Spread);

            // The old buffer has already been read, so it is released here; only one temporary is
            // held when the loop ends, and that one is released after the final blit.
            RenderTexture.ReleaseTemporary(buffer);
            buffer = buffer2;
        }

        // レンダーテクスチャを反映させるのに固有の処理はいらないのでブリットする
        Graphics.Blit(buffer, destination);
        RenderTexture.ReleaseTemporary(buffer);
    }

    /// <summary>
    /// サンプリング処理
    /// </summary>
    private void Sampling(RenderTexture source, RenderTexture destination, float offset)
    {
        // Samples four diagonal taps at plus and minus offset around each pixel through the effect
        // material.
        Graphics.BlitMultiTap(source, destination, EffectMaterial,
            new Vector2(-offset, -offset),
            new Vector2(-offset, offset),
            new Vector2(offset, offset),
            new Vector2(offset, -offset));
    }

    public void Setup(float time, int from, int to)
    {
        SetAnim(time, from, to);
    }
    /// <summary>
    /// SingleWindowManagerに依存しないアニメーションを実行するならコレ
    /// </summary>
    /// <param name="time"> アニメーション時間</param>
    /// <param name="from">開始時の数字</param>
    /// <param name="to">終了時の数字</param>
    public static void SetBegin(float time, int from, int to)
    {
        SetBegin<ImageEffectBlur>(comp => comp.Setup(time, from, to));
    }

    public static void SetFinish()
    {
        ImageEffectFoundation.SetFinish<ImageEffectBlur>();
    }

    #endregion
}
