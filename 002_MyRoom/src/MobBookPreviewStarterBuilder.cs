/// <summary>
/// Assembles a preview-scene starter for one monster. The constructor looks up the monster's
/// collection entry and, if it is found, that entry's preview settings. CreatePreviewStarter must
/// run before the setters, which write into the new starter. The resource path is the mob root,
/// then the mesh name, a slash and the mesh name again, so mesh X gives root + X/X. The view size
/// fills both field_of_view and full_size. Setters whose source entry is missing leave their field
/// untouched, but the start angle of 20 and the shader flag are always set.
/// </summary>
public class MobBookPreviewStarterBuilder : IPreviewStarterAssetBundleBuilder{
	private PreviewStarterAssetBundle m_preview_starter;

	private MonsterCollectsElement m_mob_book_element;
	private PreviewSettingElement m_preview_element;

	public MobBookPreviewStarterBuilder( int monster_id ){
		m_mob_book_element = GlobalResources.GLOBAL_RESOURCES.monsterCollectsData.find( monster_id );
		if( null != m_mob_book_element ){
			this.m_preview_element = m_mob_book_element.GetPreviewElement();
		}
	}

	public void CreatePreviewStarter(){
		this.m_preview_starter = new PreviewStarterAssetBundle();
	}

	public void SetResourcePath(){
		if (null != m_mob_book_element) {
			var prefab_name = this.m_mob_book_element.mesh_name;
			this.m_preview_starter.resource_path = GameConstants.RESOURCE_PATH_MOB + prefab_name + GameConstants.RESOURCE_PATH_SLASH + prefab_name;
		}
	}
	
	public void SetStartAngle( ){
		m_preview_starter.start_angle = 20f;
	}
	
	public void SetPerspectiveFlag( ){
		if (null != this.m_preview_element) {
			m_preview_starter.is_orthographic = this.m_preview_element.is_orthographic;
		}
	}
	
	public void SetViewSize(){
		if (null != this.m_preview_element) {
			float size = this.m_preview_element.view_size;

			m_preview_starter.field_of_view = size;
			m_preview_starter.full_size = size;
		}
	}
	
	public void SetCameraPosition(){
		if (null != this.m_preview_element) {
			m_preview_starter.camera_position = this.m_preview_element.camera_position;
		}
	}
	
	public void SetCameraRotation(){
		if (null != this.m_preview_element) {
			m_preview_starter.camera_rotation = this.m_preview_element.camera_rotation;
		}
	}

	public void SetPreviewShaderFlag(){
		m_preview_starter.change_preview_shader = true; // プレビューシーンのシェーダー変更処理を行うよう指示だけしておいて、低スペック端末判定と変更処理はプレビューシーンで行う。
	}

	public PreviewStarterAssetBundle GetPreviewStarter(){
		return this.m_preview_starter;
	}
}
