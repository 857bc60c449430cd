/*
 * Applies a mosaic whose cell size animates over time. Setup starts the animation, and the Start
 * coroutine writes the current value into Size each frame until it finishes. RenderImageEffect
 * then sends Size to the material.
 */
using System.Collections;
using System;
using UnityEngine;


/// <summary>
/// 映像にモザイクをかける
/// </summary>
public class ImageEffectMosaic : ImageEffectFoundation
{
    /// <summary>
    /// モザイクのサイズ（大：1 ～ 小：100）
    /// </summary>
    [SerializeField]
    [Range(1, 100)]
    private float Size;

    /// <summary>
    /// The shader path is fetched through Module.gxm rather than written as a literal as in the
    /// other effects.
    /// </summary>
    protected override string ShaderPath { get { return Module.gxm<String>(2229554537u); } }

    IEnumerator Start()
    {
        while (true) {
            CalcAnim();
            // Size itself is the animated value, so from and to in Setup are mosaic sizes, not a
            // separate fade amount.
            Size = GetAnimState();
            if (IsAnimFinish)
                break;
            yield return null;
        }
    }

    protected override void AwakeImageEffect()
    {
        // none
    }

    protected override void RenderImageEffect()
    {
        EffectMaterial.SetFloat(Module.gxn<string>(3530234220u), Size);
    }

    public void Setup(float time, float from, float to)
    {
        SetAnim(time, from, to);
    }

    /// <summary>
    /// 撮影開始の演出設定（モザイクを掛けるパターン）
    /// </summary>
    public static void SetBegin(float time, float from, float to)
    {
        SetBegin<ImageEffectMosaic>((comp) =>
        {
            comp.Setup(time, from, to);
        });
    }

    public static void SetFinish()
    {
        SetFinish<ImageEffectMosaic>();
    }
}
