/*
 * Shows the image as a lattice over a fill colour and fades the effect over time. Setup fixes the
 * cell size and colour and starts the timer. The Start coroutine updates Fade each frame until the
 * animation finishes, and RenderImageEffect pushes all three values to the shader.
 */
using System.Collections;
using System;
using UnityEngine;

/// <summary>
/// 格子状に表示する
/// </summary>
public class ImageEffectLattice : ImageEffectFoundation
{
    /// <summary>
    /// 背景の格子サイズ
    /// </summary>
    [Range(1, 500)]
    [SerializeField]
    private float Size;

    /// <summary>
    /// エフェクトのフェード
    /// </summary>
    [Range(0, 1)]
    [SerializeField]
    private float Fade;

    /// <summary>
    /// 背景色
    /// </summary>
    [SerializeField]
    private Color FillColor;

    protected override string ShaderPath { get { return "PostEffect/Lattice"; } }

    IEnumerator Start()
    {
        while (true) {
            CalcAnim();
            // Fade takes the no-argument GetAnimState, paired with the from and to values given to
            // SetAnim in Setup.
            Fade = GetAnimState();
            // This is checked after the assignment, so the last frame's value is kept when the
            // loop ends.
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
        // The fade value, lattice size and fill colour are sent to the material each frame.
        EffectMaterial.SetFloat("_Fade", Fade);
        EffectMaterial.SetFloat("_Size", Size);
        EffectMaterial.SetColor("_FillColor", FillColor);
    }

    /// <summary>
    /// Only the fade is animated, and the size and fill colour stay fixed for the whole effect.
    /// </summary>
    public void Setup(float time, float size, Color fill_color, float from_fade, float to_fade)
    {
        Size = size;
        FillColor = fill_color;
        SetAnim(time, from_fade, to_fade);
    }

    /// <summary>
    /// 撮影開始の演出設定（格子状に表示するパターン）
    /// </summary>
    public static void SetBegin(float time, float size, Color fill_color, float from_fade, float to_fade)
    {
        SetBegin<ImageEffectLattice>((comp) =>
        {
            comp.Setup(time, size, fill_color, from_fade, to_fade);
        });
    }

    public static void SetFinish()
    {
        SetFinish<ImageEffectLattice>();
    }
}
