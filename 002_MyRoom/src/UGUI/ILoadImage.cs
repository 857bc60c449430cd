/*
 * Exposes a read-only image name alongside an AtlasImage.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    public interface ILoadImage
    {
        string imageName{get;}
        AtlasImage atlasImage{get;}
    }
}
