/*
 * Holds pairs of colour and monotone UIAtlas objects, finds them by sprite name or by index, and
 * uses them to set the atlas of a UISprite or UGUI.AtlasImage or to swap a sprite between the two
 * atlases of one pair. Every lookup goes through GetPear, which turns an out-of-range index into
 * null, including the -1 that Array.FindIndex returns when nothing matches. The constructor leaves
 * the pair array null, so pears must be assigned before any lookup.
 */
using UnityEngine;

/// <summary>
/// カラー版とモノトーン版の対となったAtlasの配列
/// </summary>
public class AtlasPearArray
{
    /// <summary>
    /// カラー版のAtlasを保持するArray
    /// </summary>
    AtlasPear[]  m_pears;

    public AtlasPearArray()
    {
        //公開用
    }



    /// <summary>
    /// カラー版とモノトーン版のAtlasを持つ配列
    /// </summary>
    public AtlasPear[] pears
    {
        get { return this.m_pears; }
        set { this.m_pears = value; }
    }

    /// <summary>
    /// 指定されたスプライト名を持つカラー版Atlasを取得
    /// </summary>
    public UIAtlas GetColorAtlasOrDefault(string sprite_name, UIAtlas default_atlas)
    {
        // The default is used only when no pair's colour atlas holds the name; a found atlas
        // always wins over the default.
        UIAtlas atlas = GetColorAtlas(sprite_name);

        if (atlas != null)
            return atlas;

        return default_atlas;
    }

    /// <summary>
    /// 指定されたスプライト名を持つカラー版Atlasを取得
    /// </summary>
    public UIAtlas GetColorAtlas(string sprite_name)
    {
        // Scans the pairs in array order and takes the first whose colour atlas contains the
        // sprite, so when two atlases share a name the lower index wins. Pairs without a colour
        // atlas are skipped rather than dereferenced.
        int index = System.Array.FindIndex(m_pears,pear => ( pear.color_atlas != null && pear.color_atlas.GetSprite(sprite_name) != null));

        // With no match the index is -1, which GetPear maps to null.
        return GetColorAtlas(index);
    }

    /// <summary>
    /// 指定された配列のカラー版Atlasを取得
    /// </summary>
    public UIAtlas GetColorAtlas(int index)
    {
        AtlasPear pear = GetPear(index);

        if (pear != null) { return pear.color_atlas; }
        else { return null; }
    }

    /// <summary>
    /// 指定されたスプライト名を持つモノトーン版のAtlasを取得
    /// </summary>
    public UIAtlas GetMonotoneAtlasOrDefault(string sprite_name, UIAtlas default_atlas)
    {
        UIAtlas atlas = GetMonotoneAtlas(sprite_name);

        if (atlas != null) { return atlas; }

        return default_atlas;
    }

    /// <summary>
    /// 指定されたスプライト名を持つモノトーン版のAtlasを取得
    /// </summary>
    public UIAtlas GetMonotoneAtlas(string sprite_name)
    {
        // Uses the same first-match scan as the colour lookup, but over the monotone atlases, so a
        // name found only in a colour atlas gives null here.
        int index = System.Array.FindIndex(m_pears, pear => (pear.monotone_atlas != null && pear.monotone_atlas.GetSprite(sprite_name) != null));

        return GetMonotoneAtlas(index);
    }

    /// <summary>
    /// 指定された配列のモノトーン版のAtlasを取得
    /// </summary>
    public UIAtlas GetMonotoneAtlas(int index)
    {
        AtlasPear pear = GetPear(index);

        if (pear != null) { return pear.monotone_atlas; }
        else { return null; }
    }

    /// <summary>
    /// 指定された配列のカラー/モノトーン版のAtlasを取得
    /// </summary>
    public  AtlasPear GetPear(int index)
    {
        // Both bounds are checked. For example, with three pairs an index of 3 or -1 gives null
        // instead of an IndexOutOfRangeException.
        if (index >= 0 )
        {
            if(index < m_pears.Length) { return m_pears[index]; }
        }

        return null;
    }

    /// <summary>
    /// カラー版のAtlasに切り替え
    /// </summary>
    public bool SetColorSpriteAtlas(UISprite sprite, string sprite_name, UIAtlas default_atlas, string default_sprite_name)
    {
        // The atlas found by name is null when no pair holds sprite_name. It is passed on with the
        // fallback atlas and sprite name, and UISpriteExtend.SetSpriteAtlas decides between them
        // and supplies the returned flag.
        return UISpriteExtend.SetSpriteAtlas(sprite, GetColorAtlas(sprite_name), sprite_name, default_atlas, default_sprite_name);
    }

    /// <summary>
    /// モノトーン版のAtlasに切り替え
    /// </summary>
    public bool SetMonotoneSpriteAtlas(UISprite sprite, string sprite_name, UIAtlas default_atlas, string default_sprite_name)
    {
        return UISpriteExtend.SetSpriteAtlas(sprite, GetMonotoneAtlas(sprite_name), sprite_name, default_atlas, default_sprite_name);
    }

    /// <summary>
    /// カラー版のAtlasからモノトーン版のAtlasに変更
    /// </summary>
    public bool ChangeAtlasColorToMonotone(UISprite sprite)
    {
        UIAtlas color_atlas = sprite.atlas;
        // The pair is found by the sprite's current atlas, not by its name, so a sprite that is
        // already on a monotone or unrelated atlas matches no pair and the method returns false.
        int index = System.Array.FindIndex(m_pears, pear => pear.color_atlas == color_atlas);

        UIAtlas monotone_atlas = GetMonotoneAtlas(index);

        if (monotone_atlas != null)
        {
            // Keeps the sprite's current name, so the swap relies on both atlases of a pair
            // holding the same sprite names. True is returned once a monotone counterpart exists,
            // whatever SetSpriteAtlas reports.
            UISpriteExtend.SetSpriteAtlas(sprite, monotone_atlas, sprite.spriteName);

            return true;
        }

        return false;
    }

    /// <summary>
    /// モノトーン版のAtlasからカラー版のAtlasに変更
    /// </summary>
    public bool ChangeAtlasMonotoneToColor(UISprite sprite)
    {
        UIAtlas monotone_atlas = sprite.atlas;
        // Works in reverse: the sprite's atlas is matched against the monotone side to find the
        // colour atlas of the same pair.
        int index = System.Array.FindIndex(m_pears, pear => pear.monotone_atlas == monotone_atlas);

        UIAtlas color_atlas = GetColorAtlas(index);

        if (color_atlas != null)
        {
            UISpriteExtend.SetSpriteAtlas(sprite, color_atlas, sprite.spriteName);

            return true;
        }

        return false;
    }

    // UGUI

    /// <summary>
    /// カラー版のAtlasに切り替え
    /// </summary>
    public bool SetColorSpriteAtlas(UGUI.AtlasImage sprite, string sprite_name, UIAtlas default_atlas, string default_sprite_name)
    {
        if (sprite != null)
        {
            // The atlas is assigned even when no pair holds the name, in which case it becomes
            // null. The method still returns true. A null image is left alone and gives false.
            sprite.atlas = GetColorAtlas(sprite_name);
            sprite.spriteName = sprite_name;
            return true;
        }
        return false;
    }

    /// <summary>
    /// モノトーン版のAtlasに切り替え
    /// </summary>
    public bool SetMonotoneSpriteAtlas(UGUI.AtlasImage sprite, string sprite_name, UIAtlas default_atlas, string default_sprite_name)
    {
        if (sprite != null)
        {
            // Like the colour setter above, this assigns whatever the monotone lookup returns,
            // null included.
            sprite.atlas = GetMonotoneAtlas(sprite_name);
            sprite.spriteName = sprite_name;
            return true;
        }
        return false;
    }

    /// <summary>
    /// カラー版のAtlasからモノトーン版のAtlasに変更
    /// </summary>
    public bool ChangeAtlasColorToMonotone(UGUI.AtlasImage sprite)
    {
        // Only the atlas is replaced and the image's spriteName stays, relying on the pair sharing
        // sprite names.
        UIAtlas color_atlas = sprite.atlas;
        int index = System.Array.FindIndex(m_pears, pear => pear.color_atlas == color_atlas);

        UIAtlas monotone_atlas = GetMonotoneAtlas(index);

        if (monotone_atlas != null)
        {
            sprite.atlas = monotone_atlas;
            return true;
        }
        return false;
    }

    /// <summary>
    /// モノトーン版のAtlasからカラー版のAtlasに変更
    /// </summary>
    public bool ChangeAtlasMonotoneToColor(UGUI.AtlasImage sprite)
    {
        UIAtlas monotone_atlas = sprite.atlas;
        // Returns false when the image's atlas is not the monotone side of any pair, or when that
        // pair has no colour atlas.
        int index = System.Array.FindIndex(m_pears, pear => pear.monotone_atlas == monotone_atlas);

        UIAtlas color_atlas = GetColorAtlas(index);

        if (color_atlas != null)
        {
            sprite.atlas = color_atlas;
            return true;
        }

        return false;
    }
}
