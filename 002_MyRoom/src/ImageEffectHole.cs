/*
 * Draws the image with a hole opened at a chosen screen point and animates the hole's inner and
 * outer radii. Setup turns normalised inputs into pixels and starts the animation timer. The Start
 * coroutine then steps the animation each frame and writes both radii, and RenderImageEffect
 * copies them to the shader. The centre is sent to the material only in AwakeImageEffect.
 */
using System.Collections;
using System;
using UnityEngine;

/// <summary>
/// 中心を開けて描画して演出する
/// </summary>
public class ImageEffectHole : ImageEffectFoundation
{
    /// <summary>
    /// 中心部分の位置
    /// </summary>
    [SerializeField]
    private Vector2 Center;

    /// <summary>
    /// 中央の開いてる部分の半径
    /// </summary>
    [Range(0, 1000)]
    [SerializeField]
    private float InSize;

    /// <summary>
    /// 外側の開いてる部分半径
    /// </summary>
    [Range(0, 1000)]
    [SerializeField]
    private float OutSize;


    /// <summary>
    /// These are the radius ranges in pixels, filled by Setup and interpolated by the Start
    /// coroutine.
    /// </summary>
    protected float AnimFromInSize;
    protected float AnimToInSize;
    protected float AnimFromOutSize;
    protected float AnimToOutSize;

    protected override string ShaderPath { get { return "PostEffect/Hole"; } }

    IEnumerator Start()
    {
        while (true) {
            CalcAnim();
            // The radii use the two-argument GetAnimState with their own pixel ranges, while Setup
            // gives SetAnim zeros as its range.
            InSize = GetAnimState(AnimFromInSize, AnimToInSize);
            OutSize = GetAnimState(AnimFromOutSize, AnimToOutSize);
            // The check comes after the assignments, so the finishing frame still writes its final
            // values.
            if (IsAnimFinish)
                break;
            yield return null;
        }
    }

    protected override void AwakeImageEffect()
    {
        EffectMaterial.SetVector("_Center", Center);
    }

    protected override void RenderImageEffect()
    {
        EffectMaterial.SetFloat("_InSize", InSize);
        EffectMaterial.SetFloat("_OutSize", OutSize);
    }

    public void Setup(float time, 
        float center_x, float center_y, 
        float from_in_size, float to_in_size, 
        float from_out_size, float to_out_size)
    {
        // The y input is flipped, so on a 1920x1080 screen the input (0.5, 0.25) gives (960, 810).
        Center = new Vector2(Screen.width * center_x, Screen.height * (1f - center_y));
        // Sizes scale by screen height alone, so 0.5 gives 540 pixels on a screen 1080 high.
        AnimFromInSize = from_in_size * Screen.height;
        AnimToInSize = to_in_size * Screen.height;
        AnimFromOutSize = from_out_size * Screen.height;
        AnimToOutSize = to_out_size * Screen.height;
        SetAnim(time, 0, 0);
    }

    /// <summary>
    /// 撮影開始の演出設定（黒黒中央に穴のパターン）
    /// </summary>
    public static void SetBegin(float time, 
        float center_x, float center_y, 
        float from_in_size, float to_in_size, 
        float from_out_size, float to_out_size)
    {
        SetBegin<ImageEffectHole>((comp) =>
        {
            comp.Setup(time, center_x, center_y, from_in_size, to_in_size, from_out_size, to_out_size);
        });
    }

    public static void SetFinish()
    {
        SetFinish<ImageEffectHole>();
    }
}
