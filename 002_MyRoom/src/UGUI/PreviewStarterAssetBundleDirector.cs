/*
 * Builds a PreviewStarterAssetBundle by running an IPreviewStarterAssetBundleBuilder through a
 * fixed series of steps.
 */
using UnityEngine;
namespace UGUI
{
    public class PreviewStarterAssetBundleDirector
    {
        public PreviewStarterAssetBundleDirector() { }

        public PreviewStarterAssetBundle Create(IPreviewStarterAssetBundleBuilder builder)
        {
            // The starter must be created first, because each Set step below stores its value on
            // that starter, and GetPreviewStarter returns it at the end.
            builder.CreatePreviewStarter();
            builder.SetResourcePath();
            builder.SetStartAngle();
            builder.SetPerspectiveFlag();
            builder.SetViewSize();
            builder.SetCameraPosition();
            builder.SetCameraRotation();
            builder.SetPreviewShaderFlag();

            return builder.GetPreviewStarter();
        }
    }
}
