/*
 * Blends the image between normal colour and black-and-white. Setup starts a timed animation from
 * one blend amount to another. The Start coroutine writes the current amount into Fade each frame
 * until it finishes, and RenderImageEffect sends it to the shader as _Fade.
 */
using System.Collections;
using System;
using UnityEngine;

/// <summary>
/// 映像を白黒画像に変化させる
/// </summary>
public class ImageEffectMonoTone : ImageEffectFoundation
{
    /// <summary>
    /// 色味の変化度合い 0:通常 → 1:白黒
    /// </summary>
    [SerializeField]
    [Range(0, 1)]
    private float Fade;

    protected override string ShaderPath { get { return "PostEffect/MonoTone"; } }

    IEnumerator Start()
    {
        while (true) {
            CalcAnim();
            Fade = GetAnimState();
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
        EffectMaterial.SetFloat("_Fade", Fade);
    }

    /// <summary>
    /// Here from and to are blend amounts on Fade's scale of 0 to 1, and time is passed straight to
    /// SetAnim.
    /// </summary>
    public void Setup(float time, float from, float to)
    {
        SetAnim(time, from, to);
    }

    /// <summary>
    /// 撮影開始の演出設定（白黒から通常に変化するパターン）
    /// </summary>
    public static void SetBegin(float time, float from, float to)
    {
        SetBegin<ImageEffectMonoTone>((comp) =>
        {
            comp.Setup(time, from, to);
        });
    }

    public static void SetFinish()
    {
        SetFinish<ImageEffectMonoTone>();
    }
}
