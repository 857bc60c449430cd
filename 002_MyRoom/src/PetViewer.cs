/*
 * Loads a pet model from an asset bundle into a UI panel and shows it through a viewport camera,
 * where the user can rotate and zoom it. Create builds the panel prefab and calls Init, which
 * starts the InitTask coroutine. InitTask destroys any previous model and material copy, loads the
 * new model, then applies preview settings, zoom limits and preview shaders. Each LateUpdate then
 * sends touch, drag, key, pad, wheel and pinch input either to the model's Y rotation or to the
 * viewport's fullSize, clamped to limits taken from the preview view size.
 */
using UnityEngine;
using System.Collections;

public class PetViewer : UiPanelControl
{
    // ============================================================================
    // property
    // ============================================================================
    const int INVALID_FINGER_ID = -255;

    /// <summary>
    /// Applied to each instantiated model in InitTask; EFFECT_SCALE multiplies the start size of
    /// the first ParticleSystem found under this viewer once a model is loaded.
    /// </summary>
    public static readonly Vector3 MODEL_SCALE = new Vector3( 800f, 800f, 800f );
    public static readonly float EFFECT_SCALE = 2.0f;
    /// <summary>
    /// Zoom limits are the per-pet default viewport size times these: a default of 1.6 gives
    /// m_ZoomInLimit 0.8 and m_ZoomOutLimit 3.2, and fullSize is always clamped between them.
    /// </summary>
    static readonly float ZOOMIN_COEFFICIENT = 0.5f;
    static readonly float ZOOMOUT_COEFFICIENT = 2.0f;

    /// <summary>
    /// Awake overwrites this with 36 degrees per second, so any serialized value is replaced.
    /// </summary>
    [SerializeField] float m_RotSpeed;

    [SerializeField] protected string m_ModelPath;
    [SerializeField] Camera m_Camera;

    [SerializeField] protected GameObject m_ModelRoot       = null;
    [SerializeField] UIViewport m_ViewPort      = null;
    [SerializeField] UIViewport m_UIViewPort   = null;
    [SerializeField] Camera m_UICamera          = null;
    [SerializeField] bool       m_enableZoom   = false;
    [SerializeField] UILabel    m_resetButtonLabel;
    /// <summary>
    /// These hold until InitTask loads a model and recomputes them from the preview settings.
    /// </summary>
    float      m_ZoomInLimit = 1.0f;
    float      m_ZoomOutLimit = 2.0f;

    TouchManager            m_TouchMane;
    protected GameObject    m_Model;
    protected Animation     m_AnimCom;
    protected Material      m_Mat;
    readonly Vector3        DefaultModelRotation = new Vector3( 0, 20, 0 );
    /// <summary>
    /// Replaced per pet in InitTask; the reset button writes it back to the viewport.
    /// </summary>
    float                   DefalutViewpotSize = 1.6f;
    /// <summary>
    /// Finger that currently holds touch rotation, or INVALID_FINGER_ID when none does.
    /// </summary>
    int                     m_FingerID;
    bool                    m_IsTouchRot;
    protected bool m_isLoadModel;

    bool                    m_isPinch = false;
    /// <summary>
    /// Read lazily on first use of isLowGraphic and cached for the lifetime of the viewer.
    /// </summary>
    GraphicsQualityDetailAccess.DETAIL_CATEGORY?    gQuality;

    /// <summary>
    /// Any quality category other than HIGHEST counts as low and makes InitTask choose the low
    /// model path.
    /// </summary>
    protected bool isLowGraphic { get { if( ! gQuality.HasValue ) gQuality = SceneManager.inst.GQAccess_Current.player; return gQuality.Value != GraphicsQualityDetailAccess.DETAIL_CATEGORY.HIGHEST; } }

    // ================================================
    // Public Property
    // ================================================
    #region
    public bool IsLoadModel{ get { return m_isLoadModel; } }

    public bool EnableAutoRotate { get; set; }
    public GameObject ModelRoot { get { return this.m_ModelRoot; } }
    public GameObject Model { get { return this.m_Model; } }

    /// <summary>
    /// The setter does nothing while no model exists and toggles the UI camera together with the
    /// model; the getter checks activeSelf, so it ignores inactive parents.
    /// </summary>
    public bool EnableModel
    {
        set
        {
            if( m_Model != null ){
                m_Model.gameObject.SetActive( value );
                if( m_UICamera != null ) m_UICamera.gameObject.SetActive( value );
            }
        }
        get
        {
            return m_Model != null && m_Model.gameObject.activeSelf;
        }
    }
    #endregion
    // ============================================================================
    // public function
    // ============================================================================
    protected override void Awake()
    {
        base.Awake();

        EnableAutoRotate = false;
        // No finger owns rotation at start, so the first RotateModel call looks for a new touch.
        m_FingerID = INVALID_FINGER_ID;

        m_RotSpeed = 36.0f;
        m_TouchMane = CommonUtilBase.FindUnityComponent<TouchManager>();

        m_IsTouchRot = false;
        // Moves the model root's parent to y = -6553600, keeping the model far away from the rest
        // of the scene along Y.
        m_ModelRoot.transform.parent.position = new Vector3( 0, -6553600, 0 );
        if( m_UIViewPort != null ){
            // Both viewports take the main UI camera as their source camera; InitTask assigns it
            // again after loading.
            m_UIViewPort.sourceCamera = UICamera.mainCamera;
        }
        m_ViewPort.sourceCamera = UICamera.mainCamera;

        if( m_UICamera != null ){
            // The UI camera stays off until InitTask turns it on during loading.
            m_UICamera.gameObject.SetActive( false );
        }
    }

    /// <summary>
    /// Returns null when the panel prefab cannot be created; the model loads asynchronously, so
    /// callers should check IsLoadModel before using Model.
    /// </summary>
    public static PetViewer Create( PetsElement petsElement )
    {
        PetViewer work = null;

        GameObject obj = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "UiPetViewer", false );
        if( obj != null ){
            work = obj.GetComponent<PetViewer>();
            work.Init( petsElement );
        }

        return work;
    }

    void Start () {
        if( m_resetButtonLabel != null ) {
            m_resetButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_LB_RESET_LABEL);
        }
    }


    // ----------------------------------------------------------------------------
    // 初期化処理.
    // ----------------------------------------------------------------------------
    public void Init( PetsElement petsElement )
    {
        // Runs as a coroutine on this component, so disabling or destroying the viewer stops the
        // load.
        this.StartCoroutine( this.InitTask( petsElement ) );
    }

    // ----------------------------------------------------------------------------
    // 初期化処理.
    // ----------------------------------------------------------------------------
    public virtual IEnumerator InitTask( PetsElement petsElement )
    {
        // Keeps the previous model's active state, so a reload does not show a model that was
        // hidden; a first load defaults to active.
        bool enableActive = true;
        if( m_Model != null ){
            enableActive = m_Model.gameObject.activeSelf;
            Destroy( m_Model );
        }

        if( m_Mat != null ){
            Destroy( m_Mat );
        }

        // Set back to true after the load even when no object came back, so it means loading
        // finished, not that a model exists.
        this.m_isLoadModel = false;
        m_Model = null;
        m_Mat = null;

        // Low quality selects the pet's low model path, any other case the full one.
        m_ModelPath = isLowGraphic ? petsElement.FullLowModelPath : petsElement.FullModelPath;
        string err_text = string.Empty;
        Object resObj = null;

        // アセットバンドル読み込み待ち
        yield return AssetBundleManager.LoadResourceStart(
            (string arg1, Object arg2)=>{
                err_text = arg1;
                resObj = arg2;
            },
            m_ModelPath,
            AssetBundleManager.UnloadTiming.SceneLoad,
            AssetBundleManager.LOAD_PRIORITY.NORMAL
        );

        if( resObj != null ){
            this.m_Model = Instantiate( resObj ) as GameObject;
        }

        // The UI camera is switched on for the length of the setup and switched off again at the
        // end.
        GameObject obj = m_UICamera != null ? m_UICamera.gameObject : null;
        if( obj != null ){
            obj.SetActive( true );
        }

        if( m_Model != null ){
            // Parenting under the root places the model at the root's far-off position.
            m_Model.transform.parent = m_ModelRoot.transform;
            m_Model.transform.localPosition = Vector3.zero;
        }

        resObj = null;
        this.m_isLoadModel = true;

        if( this.m_Model != null ){
            m_Model.transform.localEulerAngles = DefaultModelRotation;
            m_Model.transform.localScale = MODEL_SCALE;

            // 表示設定を適応
            PreviewSettingElement previewParam = GlobalResources.GLOBAL_RESOURCES.previewSettingData.Find( petsElement.preview_setting );
            m_Camera.transform.localPosition = previewParam.camera_position;
            
            // view_size is scaled by 0.01, so a view_size of 160 gives a default viewport size of
            // 1.6.
            DefalutViewpotSize = previewParam.view_size * 0.01f;

            // ズームの範囲設定.
            m_ZoomInLimit = DefalutViewpotSize * ZOOMIN_COEFFICIENT;
            m_ZoomOutLimit = DefalutViewpotSize * ZOOMOUT_COEFFICIENT;
            m_ViewPort.fullSize =DefalutViewpotSize;

            // アニメーションを取得.
            m_AnimCom = m_Model.GetComponent<Animation>();

            // シェーダを変更する.
            ShaderChange();

            // Restores the active state saved before the old model was destroyed.
            EnableModel = enableActive;

            var effect = gameObject.GetComponentInChildren<ParticleSystem>();
            if( effect != null ){
                effect.startSize = effect.startSize * EFFECT_SCALE;
            }
        }

        // The source camera is assigned again after loading, matching what Awake does.
        if( m_UIViewPort != null ){
            m_UIViewPort.sourceCamera = UICamera.mainCamera;
        }
        m_ViewPort.sourceCamera = UICamera.mainCamera;

        if( m_UICamera != null ){
            m_UICamera.gameObject.SetActive( false );
        }
    }

    //---------------------------------------------------
    // シェーダ変更.
    //---------------------------------------------------
    protected virtual void ShaderChange()
    {
        // Clones the shared material of the first SkinnedMeshRenderer and of the first
        // MeshRenderer, swaps in the preview shader matched by the original shader name, and
        // stores the clone in m_Mat so it can be destroyed later.
        var bActive = EnableModel;

        var ren1 = m_Model.GetComponentInChildren<SkinnedMeshRenderer>();
        if ( ren1 != null )
        {
            m_Mat = new Material( ren1.sharedMaterial );
            m_Mat.shader = avatargen.shaders.GetPrevModelShader( ren1.sharedMaterial.shader.name );
            ren1.sharedMaterial = m_Mat;
        }
        // Forces the model active so GetComponentInChildren, which skips inactive objects by
        // default, can find the MeshRenderer; the saved state is restored on the last line.
        EnableModel = true;

        var ren2 = m_Model.GetComponentInChildren<MeshRenderer>();
        if( ren2 != null )
        {
            m_Mat = new Material( ren2.sharedMaterial );
            m_Mat.shader = avatargen.shaders.GetPrevModelShader( ren2.sharedMaterial.shader.name );
            ren2.sharedMaterial = m_Mat;
        }

        EnableModel = bActive;
    }

    /// <summary>
    /// Rotation runs only while a model exists, while zooming checks for itself.
    /// </summary>
    protected override void LateUpdate()
    {
        if( m_Model != null ){
            RotateModel();
            RotateModelKey();
        }
        PinchZoom();
        ZoomModelKey();
    }

    //---------------------------------------------------
    // モデル回転.
    //---------------------------------------------------
    #region

    // =================================================
    // モデル回転
    // =================================================
    void RotateModel()
    {

        // Two states: while no finger owns rotation it auto-rotates, applies drag rotation and
        // looks for a new touch; once a finger is held it only watches for that finger's release.
        if ( !m_IsTouchRot )
        {
            // 自動回転
            if ( EnableAutoRotate )
            {
                // Turns the forward vector about world Y by 36 degrees per second when auto
                // rotation is on.
                m_Model.transform.forward = Quaternion.Euler( 0, m_RotSpeed * Time.deltaTime, 0 )
                    * m_Model.transform.forward;
            }

            RotateTouch();
            TouchCheck();
        }
        else
        {
            ReleaseTouchCheck();
        }
    }
    #endregion

    // =================================================
    // タッチした時の回転
    // =================================================
    void RotateTouch()
    {
        float rot_angleY = 0.0f;

        // タッチ移動回り込み回転
        if ( m_TouchMane != null )
        {
            // A drag across the full screen width turns the model 360 degrees: 270 px on a 1080 px
            // wide screen gives 90, applied as -90 about Y.
            rot_angleY = 360.0f * ( m_TouchMane.deltaMousePos.x / (float)Screen.width );
            m_Model.transform.Rotate( Vector3.up, -rot_angleY );
        }
    }
    // =================================================
    // タッチチェック
    // =================================================
    void TouchCheck()
    {
        // Takes the first touch that is beginning, moving or stationary inside the camera
        // viewport, registers its finger with TouchManager and enters the touch-rotation state.
        Touch touch = new Touch();
        for ( int i = 0; i < Input.touchCount; ++i )
        {
            touch = Input.GetTouch( i );
            if ( touch.phase != TouchPhase.Began
                && touch.phase != TouchPhase.Moved
                && touch.phase != TouchPhase.Stationary ) continue;
            if ( !IsTouchCameraViewPort( touch.position ) ) continue;

            m_FingerID = touch.fingerId;
            TouchManager.AddUsedFingerId( m_FingerID );

            m_IsTouchRot = true;
            break;
        }
    }

    // =================================================
    // 離したかチェック
    // =================================================
    void ReleaseTouchCheck()
    {
        // Rotation state ends once TouchManager no longer lists the held finger.
        if ( !TouchManager.ContainsFingerId( m_FingerID ) )
        {
            m_IsTouchRot = false;
            m_FingerID = INVALID_FINGER_ID;
        }
    }
    // ----------------------------------------------------------------------------
    /// <summary> 
    /// 引数で指定したタッチ位置にカメラがあるかを判定する.     
    /// </summary>
    /// <param name="in_touchPos">タッチ位置(スクリーン座標)</param>
    /// <returns>true:指定したタッチ位置にカメラがある false:それ以外</returns>
    // ----------------------------------------------------------------------------
    bool IsTouchCameraViewPort( Vector2 in_touchPos )
    {
        // Viewport coordinates run from 0 to 1 with both edges counted as inside; a missing camera
        // makes every position count as outside.
        if ( m_Camera != null )
        {
            var cameraViewPort = m_Camera.ScreenToViewportPoint( new Vector3( in_touchPos.x, in_touchPos.y, 0f ) );

            // マウスの押された位置がカメラのビューポートの範囲内かどうかチェック.
            // タッチ位置がx,y > 0 , x,y < 1であれば、カメラのビューポートの内側 
            // タッチ位置が上記以上、以下であれば外側.
            if ( cameraViewPort.x >= 0.0f
                && cameraViewPort.x <= 1.0f
                && cameraViewPort.y >= 0.0f
                && cameraViewPort.y <= 1.0f )
            {
                return true;
            }
        }

        return false;
    }

    // ----------------------------------------------------------------------------
    // モデル削除.
    // ----------------------------------------------------------------------------
    public void DestroyModel()
    {
        // Frees the model and its material copy and clears the path and animation reference,
        // leaving the viewer ready for another InitTask.
        if( m_Model != null )
        {
            Destroy( m_Model );
        }

        if( m_Mat != null )
        {
            Destroy( m_Mat );
        }

        m_Model      = null;
        m_Mat        = null;
        m_ModelPath  = string.Empty;
        m_AnimCom    = null;
    }

    // ----------------------------------------------------------------------------
    // モデルキー回転.
    // ----------------------------------------------------------------------------

    void RotateModelKey()
    {
        if ( m_Model == null ) return;

        // Holds the direction: 1 turns the model -180 degrees per second, -1 turns it +180, and 0
        // leaves it alone.
        int notRotAngleChangeTimeMS = 0;

        if ( Input.GetKey( KeyCode.L ) )
        {
            notRotAngleChangeTimeMS = 1;
        }
        else if ( Input.GetKey( KeyCode.K ) )
        {
            notRotAngleChangeTimeMS = -1;
        }

        // The pad is read after the keys, so a pushed stick overrides L or K in the same frame.
        if ( PadController.inst.isDown(ControllerAnalogSticks.LStickLeft) )
        {
            notRotAngleChangeTimeMS = 1;
        }
        else if ( PadController.inst.isDown(ControllerAnalogSticks.LStickRight) )
        {
            notRotAngleChangeTimeMS = -1;
        }

        if ( notRotAngleChangeTimeMS == 1 )
        {
            m_Model.transform.Rotate( Vector3.up, -180 * Time.deltaTime );
        }
        else if ( notRotAngleChangeTimeMS == -1 )
        {
            m_Model.transform.Rotate( Vector3.up, 180 * Time.deltaTime );
        }
    }

    //--------------------------------------------
    // 破棄した際にマテリアルを破棄する
    //--------------------------------------------
    void OnDestroy()
    {
        // The material clone belongs to this viewer, so it is destroyed with it.
        if( m_Mat != null )
        {
            Destroy( m_Mat );
        }
        m_Mat = null;
    }

    //--------------------------------------------
    // ズーム.
    //--------------------------------------------
    void ZoomModelKey()
    {
        if ( !m_enableZoom || m_Model == null ) return;

        // 縮小.
        if ( Input.GetKey(KeyCode.O) )
        {
            m_ViewPort.fullSize = Mathf.Clamp( m_ViewPort.fullSize + 0.05f, m_ZoomInLimit, m_ZoomOutLimit );
        }
        // 拡大.
        else if ( Input.GetKey(KeyCode.I) )
        {
            m_ViewPort.fullSize = Mathf.Clamp( m_ViewPort.fullSize - 0.05f, m_ZoomInLimit, m_ZoomOutLimit );
        } else
        {
            // 拡大縮小キー入力.
            if ( IsTouchCameraViewPort( Input.mousePosition ) )
            {
                m_ViewPort.fullSize = Mathf.Clamp( m_ViewPort.fullSize + Input.GetAxis( "Mouse ScrollWheel" ), m_ZoomInLimit, m_ZoomOutLimit );
            }
        }
    }

    // ----------------------------------------------------------------------------
    /// <summary>
    /// ピンチによる拡大縮小.
    /// </summary>
    // ----------------------------------------------------------------------------
    void PinchZoom()
    {
        // The pinch offset is added to fullSize and clamped to the same limits as key zoom.
        if ( !m_enableZoom ) return;

        // タッチ操作状態をチェック.
        if ( !updatePinchState() ) return;

        // ピンチ距離を取得.
        m_ViewPort.fullSize = Mathf.Clamp( m_ViewPort.fullSize + GetPinchDistanceDiff(), m_ZoomInLimit, m_ZoomOutLimit );
    }

    // ----------------------------------------------------------------------------
    /// <summary>
    /// ピンチ操作状態を更新.
    /// </summary>
    // ----------------------------------------------------------------------------
    bool updatePinchState()
    {
        // A pinch starts only when the first two touches both lie inside the viewport, and goes on
        // while at least two touches remain, even if they leave it.
        if ( m_isPinch ){

            // ピンチ操作(指2本で拡大縮小)状態を更新.
            m_isPinch = ( Input.touchCount >= 2 );

        }else {

            var touch0 = new Touch();
            var touch1 = new Touch();

            m_isPinch = ( Input.touchCount >= 2
                && IsTouchCameraViewPort(( touch0 = Input.GetTouch( 0 )).position)
                && IsTouchCameraViewPort(( touch1 = Input.GetTouch( 1 )).position) );
        }

        return m_isPinch;
    }

    // ----------------------------------------------------------------------------
    /// <summary>
    /// ピンチによる拡大縮小の係数を取得.
    /// スマートフォンで2本指で離して拡大するアレ.
    /// </summary>
    // ----------------------------------------------------------------------------
    float GetPinchDistanceDiff()
    {
        // Previous finger gap minus current gap, divided by screen height: fingers spreading from
        // 300 to 400 px on a 1000 px tall screen give -0.1, which lowers fullSize and zooms in.
        var pinchDistance = 0.0f;

        if ( 2 <= Input.touchCount )
        {
            // タッチ情報を取得する.
            Touch touch0 = Input.GetTouch( 0 );
            Touch touch1 = Input.GetTouch( 1 );

            // 1フレーム前のピンチ距離を取得.
            Vector2 prevTouch0Pos = touch0.position - touch0.deltaPosition;
            Vector2 prevTouch1Pos = touch1.position - touch1.deltaPosition;
            Vector2 distanceOld = prevTouch0Pos - prevTouch1Pos;
            float prevPinchDistance = distanceOld.magnitude;

            // 現在のピンチ距離を取得.
            Vector2 curTouch0Pos = touch0.position;
            Vector2 curTouch1Pos = touch1.position;
            Vector2 distanceNew = curTouch0Pos - curTouch1Pos;
            float currentPinchDistance = distanceNew.magnitude;

            // 現在とピンチ距離取得.
            pinchDistance = ( prevPinchDistance - currentPinchDistance ) / (float)Screen.height;
        }

        return pinchDistance;
    }

    // =================================================
    // 子を触ったら
    // =================================================
    public override void OnChildClick(GameObject component){
        // Reset restores the default rotation and viewport size only while the model is active in
        // the hierarchy.
        switch( component.name ){
            case "ButtonResetButton": {
                if( m_Model != null && m_Model.gameObject.activeInHierarchy ){
                    m_Model.transform.rotation = Quaternion.Euler( DefaultModelRotation );
                    m_ViewPort.fullSize = DefalutViewpotSize;
                }
                break;
            }
            default:
                break;
        }
    }
}
