/*
 * Keeps the shader each of a renderer's materials had when the converter was built, swaps those
 * shaders through a caller-supplied function, and can put the originals back or clear them.
 * ConvertShader and ResetShader share the isConvert flag, so a conversion applies once and a
 * second call does nothing until a reset. After TerminateShader drops the renderer, the other
 * methods skip their work because their renderer check fails.
 */
using UnityEngine;
using System;

/// <summary>
/// レンダラーシェーダーコンバータクラス.
/// </summary>
public class RendererShaderConverter : IShaderConverter
{
    protected Renderer renderer;
    protected Shader[] defaultShaders;
    /// <summary>
    /// True once ConvertShader has run on a live renderer; stops a second conversion from feeding
    /// converter output back into the converter.
    /// </summary>
    protected bool isConvert;

    public RendererShaderConverter(Renderer renderer)
    {
        this.renderer = renderer;
        // Sized from the material count at construction; each later loop stops at the smaller of
        // this length and the current count, so a changed material list cannot overrun it.
        this.defaultShaders = new Shader[this.renderer.materials.Length];
        for(int i=0;i<this.defaultShaders.Length && i< this.renderer.materials.Length; ++i)
        {
            this.defaultShaders[i] = this.renderer.materials[i].shader;
        }
        this.isConvert = false;
    }

    /// <summary>
    /// Shader型のコンバータ処理を行います
    /// </summary>
    /// <param name="converter">Shaderを変換するコンバータ</param>
    public void ConvertShader(Func<Shader, Shader> converter)
    {
        if (this.renderer && !this.isConvert)
        {
            // Set even when converter is null, so a null call still blocks later conversions until
            // ResetShader.
            this.isConvert = true;
            if (converter != null)
            {
                for (int i = 0; i < this.defaultShaders.Length && i < this.renderer.materials.Length; ++i)
                {
                    // The converter gets each slot's current shader; passing s => other sets every
                    // slot to other.
                    this.renderer.materials[i].shader = converter(this.renderer.materials[i].shader);
                }
            }
        }
    }

    /// <summary>
    /// 変換シェーダーをリセットします
    /// </summary>
    public void ResetShader()
    {
        if (this.renderer)
        {
            if(this.isConvert)
            {
                for (int i = 0; i < this.defaultShaders.Length && i < this.renderer.materials.Length; ++i)
                {
                    this.renderer.materials[i].shader = this.defaultShaders[i];
                }
                this.isConvert = false;
            }
        }
    }

    /// <summary>
    /// 終了 
    /// </summary>
    public void TerminateShader()
    {
        int i, j;
        if (this.renderer)
        {
            for (i = 0; i < this.renderer.materials.Length; ++i)
            {
                if(this.renderer.materials[i])
                {
                    // Shaders are cleared to null here rather than restored to the saved defaults.
                    this.renderer.materials[i].shader = null;
                }
            }
            for(j=0; j<this.defaultShaders.Length; ++j)
            {
                if(this.defaultShaders[j])
                {
                    this.defaultShaders[j] = null;
                }
            }
            this.defaultShaders = null;
            this.renderer = null;
        }
    }
}
