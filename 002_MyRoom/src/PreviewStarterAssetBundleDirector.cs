/*
 * Runs a preview-starter builder through its steps in a fixed order, with creation first, and
 * returns the configured PreviewStarterAssetBundle.
 */
using UnityEngine;


public class PreviewStarterAssetBundleDirector
{
	public PreviewStarterAssetBundle Create(IPreviewStarterAssetBundleBuilder builder)
	{
		builder.CreatePreviewStarter();
		builder.SetResourcePath();
		builder.SetPreviewShaderFlag();
		builder.SetStartAngle();
		builder.SetPerspectiveFlag();
		builder.SetViewSize();
		builder.SetCameraPosition();
		builder.SetCameraRotation();
		return builder.GetPreviewStarter();
	}
}
