/*
 * Holds the tunable values for a CRT-style screen effect, plus a fixed preset for them. SetBegin
 * hands the base class SetBegin a callback that calls Setup on an ImageEffectCRT. The callback is
 * built once and kept in a static field, so repeated calls reuse it. SetFinish forwards to the
 * base class.
 */
using System;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// シューティングゲームのような画像処理を再現.
/// </summary>
public class ImageEffectCRT : ImageEffectFoundation
{
    #region Variable

    [SerializeField, Range(0, 1)] private float NoiseX;
    [SerializeField, Range(-0.5f, 0.5f)] private float OffsetX;
    [SerializeField, Range(-0.5f, 0.5f)] private float OffsetY;
    [SerializeField, Range(0, 1)] private float RGBNoise;
    [SerializeField, Range(0, 10)] private float SinNoiseWidth;
    [SerializeField, Range(0, 1)] private float SinNoiseScale;
    [SerializeField, Range(0, 1)] private float SinNoiseOffset;
    [SerializeField, Range(0, 2)] private float ScanLineTail;
    [SerializeField, Range(-10, 10)] private float ScanLineSpeed;
    [SerializeField, Range(0, 1)] private float VignetteRate;
    [SerializeField, Range(0, 2)] private float Brightness;
    [SerializeField] private Color FrameColor;

    /// <summary>
    /// This field is shared by every instance and is created on the first SetBegin call; the lambda
    /// captures nothing, so one delegate serves all calls.
    /// </summary>
    private static Action<ImageEffectCRT> setup;

    #endregion

    #region Property

    protected override string ShaderPath { get => "Wellenor/ImageEffectCRT"; }

    #endregion

    #region Mono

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

    #region public Method

    /// <summary>
    /// 各種数値設定
    /// </summary>
    public void Setup()
    {
        // Setup overwrites every serialized value, including any set in the Inspector. Each preset
        // value lies inside its field's Range, for example Brightness 1.3 within 0 to 2.
        NoiseX = 0;
        OffsetX = 0;
        OffsetY = 0;
        RGBNoise = 0.1f;
        SinNoiseWidth = 0;
        SinNoiseScale = 0;
        SinNoiseOffset = 0;
        ScanLineTail = 1;
        ScanLineSpeed = 0.5f;
        VignetteRate = 0.2f;
        Brightness = 1.3f;
        // Opaque dark grey, at 10% in each colour channel.
        FrameColor = new Color(0.1f, 0.1f, 0.1f, 1);
    }

    /// <summary>
    /// SingleWindowManagerに依存しないアニメーションを実行するならコレ
    /// </summary>
    public static void SetBegin()
    {
        if (setup == null)
        {
            setup = comp => comp.Setup();
        }
        SetBegin<ImageEffectCRT>(setup);
    }

    public static void SetFinish()
    {
        ImageEffectFoundation.SetFinish<ImageEffectCRT>();
    }

    #endregion
}
