/*
 * Builder for a PreviewStarterAssetBundle, which sets the resource path, start angle, perspective
 * flag, view size, camera position and rotation, and shader flag, and GetPreviewStarter returns
 * it.
 */
using UnityEngine;

namespace UGUI
{
    public interface IPreviewStarterAssetBundleBuilder
    {
        void CreatePreviewStarter();
        void SetResourcePath();
        void SetStartAngle();
        void SetPerspectiveFlag();
        void SetViewSize();
        void SetCameraPosition();
        void SetCameraRotation();
        void SetPreviewShaderFlag();
        PreviewStarterAssetBundle GetPreviewStarter();
    }
}
