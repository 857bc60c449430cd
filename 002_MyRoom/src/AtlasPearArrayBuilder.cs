/*
 * Builds an AtlasPearArray that pairs each color UIAtlas with a grayscale counterpart. It picks
 * one of two grayscale shaders for each atlas from the name of its material's shader. Color
 * atlases come from the constructor or SetColorAtlases. CreateAtlasPearArray sizes the array from
 * them, SetAtlas fills it and GetAtlasPearArray returns it, so these calls must run in that order.
 */
using UnityEngine;

public class AtlasPearArrayBuilder : IAtlasPearArrayBuilder
{
    UIAtlas[] m_color_atlases;
    Shader m_grayscale_shader_transparent;
    Shader m_grayscale_shader_rmask;
    AtlasPearArray m_atlas_pears;
    Transform m_monotone_atlas_pearent;

    public AtlasPearArrayBuilder(UIAtlas[] color_atlases, Shader grayscale_shader_trans, Shader grayscale_shader_rmask, Transform monotone_atlas_pearent)
    {
        m_color_atlases = color_atlases;
        m_grayscale_shader_transparent = grayscale_shader_trans;
        m_grayscale_shader_rmask = grayscale_shader_rmask;
        m_monotone_atlas_pearent = monotone_atlas_pearent;
    }

    public void CreateAtlasPearArray()
    {
        m_atlas_pears = new AtlasPearArray();
        m_atlas_pears.pears = new AtlasPear[m_color_atlases.Length];
    }

    public void SetAtlas()
    {
        var pears = m_atlas_pears.pears;
        // Slot i is always paired with color atlas i, and a null color atlas still gets a pear.
        for (int i = pears.Length - 1; 0 <= i; --i)
        {
            AtlasPear atlasPear;
            pears[i] = atlasPear = new AtlasPear();
            atlasPear.SetAtlas(m_color_atlases[i], getGrayScaleShader(m_color_atlases[i]));

            if (atlasPear.monotone_atlas != null)
            {
                // Any monotone atlas is moved under the shared holder, and its local transform is
                // kept.
                atlasPear.monotone_atlas.transform.SetParent(m_monotone_atlas_pearent, false);
            }
        }
    }

    public AtlasPearArray GetAtlasPearArray()
    {
        return m_atlas_pears;
    }

    public void SetColorAtlases(params UIAtlas[] color_atlases)
    {
        m_color_atlases = color_atlases;
    }

    Shader getGrayScaleShader(UIAtlas originalUIAtlas)
    {
        // A null atlas or material falls back to the parameterless overload and its empty-name
        // default.
        if (originalUIAtlas != null)
            return getGrayScaleShader(originalUIAtlas.spriteMaterial);
        else
            return getGrayScaleShader();
    }

    Shader getGrayScaleShader(Material originalMaterial)
    {
        return originalMaterial != null ? getGrayScaleShader(originalMaterial.shader.name) : getGrayScaleShader();
    }

    Shader getGrayScaleShader(string orginalShaderName = "")
    {
        return orginalShaderName.Equals(Module.gxl<string>(2551892291u))
            ? m_grayscale_shader_rmask
            : m_grayscale_shader_transparent;
    }
}
