/*
 * Holds one ad entry's id, display order and image list, and finds a single image by product id or
 * by path. Each lookup scans the list in order and returns the first match, or null if none
 * matches.
 */
using UnityEngine;

public class ACShopAdsImages
{
    public int id;
    public ACShopAdsImagePath[] images;
    public int disp_order;

    private ACShopAdsImages()
    {
        id = 0;
        images = null;
        disp_order = 0;
    }

    public ACShopAdsImagePath GetImagePath(int product_id)
    {
        // The images array must already be set, because the constructor leaves it null.
        foreach (var image in images)
        {
            if (image.product_id == product_id)
                return image;
        }
        return null;
    }

    public ACShopAdsImagePath GetImagePath(string img_path)
    {
        foreach (var image in images)
        {
            // The path must match exactly: a case-sensitive, ordinal string comparison.
            if (image.path == img_path)
                return image;
        }
        return null;
    }
}

public class ACShopAdsImagePath
{
    public int rev;
    public string path;
    public int product_id;

    private ACShopAdsImagePath()
    {
        rev = 0;
        path = string.Empty;
    }
}
