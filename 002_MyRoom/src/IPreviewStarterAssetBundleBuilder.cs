/// <summary>
/// Builder steps for PreviewStarterAssetBundle, run in order by PreviewStarterAssetBundleDirector.
/// </summary>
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
