/*
 * Shows a preview model through a dedicated camera placed inside a UI viewport, and turns drag,
 * scroll and two-finger pinch input on a registered collider into model rotation, clamped vertical
 * movement and clamped camera dolly. Create builds the viewer from a prefab and wires up the
 * collider, viewport and client; PreviewStart then receives the model through a callback, and
 * SetPreviewCameraInfo sets the camera pose and dolly limits. Both initial states are saved in
 * small structs so ResetViewer can restore them. Update keeps the camera and model active only
 * while the client is active, and destroys the viewer once the client is gone.
 */
using UnityEngine;

public class ModelViewer : UiPanelControl {
    private static readonly string kResourcePath = Module.gxn<string>(2864610834u);

    [SerializeField]
    UnityEngine.Camera m_preview_camera;

    [SerializeField]
    UIViewport m_view_port;

    GameObject m_preview_object;
    GameObject m_client;
    GameObject m_preview_collider;
    /// <summary>
    /// Running dolly offset along the camera's forward axis; it is kept between dollyOutLimit and
    /// dollyInLimit and set back to 0 by ResetCameraInfo.
    /// </summary>
    float dollyStatus;
    /// <summary>
    /// Both limits stay 0 until SetPreviewCameraInfo runs, so before then any nonzero dolly clamps
    /// the camera to its saved initial position.
    /// </summary>
    float dollyInLimit;
    float dollyOutLimit;
    PreviewCameraInfo previewCameraInitialInfo;
    PreviewModelInfo previewModelInitialInfo;
    bool m_is_enabled_preview = true;
    /// <summary>
    /// モデルのY軸方向の移動制限
    /// </summary>
    float limitYAxis = 5.0f;

    public bool is_enabled_preview {
        set { m_is_enabled_preview = value; }
    }

    public Vector3 MaxDollyInPosition {
        get
        { return previewCameraInitialInfo.position + preview_camera.transform.forward * dollyInLimit; }
    }

    public Vector3 MaxDollyOutPosition {
        get
        { return previewCameraInitialInfo.position + preview_camera.transform.forward * dollyOutLimit; }
    }

    public float LimitYAxis {
        set {
            limitYAxis = value;
        }
    }

    /// <summary>
    /// Returns null if the resource does not load or the instantiated prefab has no ModelViewer.
    /// The collider is assigned first, which sets its layer and points its UiComponentControl at
    /// this viewer so that its input reaches the OnChild handlers.
    /// </summary>
    public static ModelViewer Create(GameObject client, Transform top_left, Transform bottom_right, GameObject preview_collider) {
        var resource = Resources.Load(kResourcePath);

        if (resource) {
            var viewer = (GameObject.Instantiate(resource) as GameObject).GetComponent<ModelViewer>();

            if (viewer != null) {
                viewer.preview_collider = preview_collider; //set ui collider
                viewer.SetViewportRect(top_left, bottom_right);
                viewer.client = client;

                return viewer;
            }
        }

        return null;
    }

    public GameObject client {
        set { m_client = value; }
    }

    public void SetPreviewCameraInfo(Vector3 position, Vector3 eulerAngle, bool isOrthographic, 
        float fieldOfView, float dollyInLimit, float dollyOutLimit) {
        preview_camera.transform.localPosition = position;
        preview_camera.transform.eulerAngles = eulerAngle;
        preview_camera.orthographic = isOrthographic;
        preview_camera.fieldOfView = fieldOfView;
        // The snapshot is taken after the new values are applied, so these values become the state
        // that ResetCameraInfo and the dolly limit positions use.
        previewCameraInitialInfo = new PreviewCameraInfo(preview_camera);
        this.dollyInLimit = dollyInLimit;
        this.dollyOutLimit = dollyOutLimit;
        ResetCameraInfo();
    }

    public void SetViewportRect(Transform top_left, Transform bottom_right) {
        m_view_port.topLeft = top_left;
        m_view_port.bottomRight = bottom_right;
    }

    public GameObject preview_collider {
        set {
            m_preview_collider = value;
            if (m_preview_collider) {
                //レイヤーを決めて触れるようにしておく
                m_preview_collider.layer = TorrelixLayerMask.inst.UI;

                var component = m_preview_collider.GetComponent<UiComponentControl>();
                if (component == null)
                {
                    component = m_preview_collider.AddComponent<UiComponentControl>();
                }
                component.panelControll = this;
            }
        }
    }


    public Camera preview_camera {
        get { return m_preview_camera; }
    }

    public UIViewport viewport {
        get { return m_view_port; }
    }

    void Start() {
        // Takes the camera found under the UI root and makes it the viewport's source camera; if
        // nothing is found, the viewport keeps its current source camera.
        var main_camera = GameObject.Find(GameConstants.UI_ROOT_PATH + Module.gxn<string>(2504863847u));
        if(main_camera){
            m_view_port.sourceCamera = main_camera.GetComponent<Camera>();
        }
    }

    void Update() {
        if (m_client) {
            //カメラの座標計算を止める
            preview_camera.enabled = m_is_enabled_preview && m_client.activeInHierarchy;

            if (!m_preview_object) {
                return;
            }

            //カメラの状態によりオブジェクトを非表示にする
            m_preview_object.SetActive(preview_camera.enabled);
        }
        else {
            // クライアントが無ければビューアを破棄する
            GameObject.Destroy(gameObject);
        }

    }

    public void PreviewStart(IPreviewStarter preview_starter) {
        preview_starter.PreviewStart(
            (GameObject preview_object) => {
                // Clear runs before the new object is stored, so a previous preview model and its
                // materials are destroyed when a new one arrives.
                Clear();
                m_preview_object = preview_object;
                // Records the model's starting local position, rotation and scale;
                // ResetModelTransform and the Y limit in MoveModelPosition both measure from this.
                previewModelInitialInfo = new PreviewModelInfo(m_preview_object.transform);
            }
        , this);
    }

    public void Clear() {
        if (m_preview_object) {
            Renderer[] renderers = m_preview_object.GetComponentsInChildren<Renderer>();
            if (renderers != null) {
                foreach (Renderer renderer in renderers) {
                    Material[] materials = renderer.materials;
                    if (materials != null) {
                        // Each material is destroyed immediately, before the object itself, which
                        // Destroy removes later in the frame.
                        for (int j = materials.Length - 1; j >= 0; j--) {
                            Object.DestroyImmediate(materials[j]);
                        }
                    }
                }
            }

            GameObject.Destroy(m_preview_object);
        }
    }

    public virtual void ResetViewer() {
        ResetCameraInfo();
        ResetModelTransform();
    }

    protected virtual void ResetCameraInfo() {
        preview_camera.transform.localPosition = previewCameraInitialInfo.position;
        preview_camera.transform.eulerAngles = previewCameraInitialInfo.eulerAngle;
        preview_camera.orthographic = previewCameraInitialInfo.isOrthographic;
        preview_camera.fieldOfView = previewCameraInitialInfo.fieldOfView;
        dollyStatus = 0f;
    }

    protected virtual void ResetModelTransform() {
        // This needs a preview object. It does nothing until PreviewStart has delivered one.
        if (!m_preview_object) return;
        m_preview_object.transform.localPosition = previewModelInitialInfo.position;
        m_preview_object.transform.eulerAngles = previewModelInitialInfo.eulerAngle;
        m_preview_object.transform.localScale = previewModelInitialInfo.scale;
    }

    public override void OnChildClick(GameObject component) {
        var target = component.GetComponent<ButtonCommandComponent>();
        if (target != null) {
            target.Execute();
        }
    }


    public override void OnChildDrag(GameObject component, Vector2 delta) {
        // Only drags on the registered preview collider move the view. Rotation and vertical
        // movement take opposite dominant axes, so one drag does at most one of them, and a drag
        // with equal x and y does neither.
        if (component == m_preview_collider) {
            RotateModel(delta);
            MoveModelPosition(delta);
            PinchDolly();
        }
    }

    public override void OnChildScroll(GameObject component, float delta) {
        if (component == m_preview_collider) {
            // Scrolling is halved and inverted: a scroll delta of 2 becomes Dolly(-1).
            Dolly(delta * -0.5f);
        }
    }

    protected virtual void RotateModel(Vector2 delta) {
        if (!m_preview_object) {
            return;
        }

        // A horizontal drag across the full screen width turns the model 360 degrees. With a width
        // of 1000 and delta.x of 100, the model turns -36 degrees around world up.
        if (Mathf.Abs(delta.y) < Mathf.Abs(delta.x))
            m_preview_object.transform.Rotate(Vector3.up, 360.0f * -delta.x / (float)Screen.width);

    }

    protected virtual void MoveModelPosition(Vector2 delta) {
        if (!m_preview_object) {
            return;
        }

        float y;

        if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x)) {
            // A vertical drag over the full screen height moves the model 2 units. The resulting Y
            // is clamped to the initial Y plus or minus limitYAxis. Example: initial Y 1, limit 5,
            // current Y 5.8, height 1000, delta.y 200 gives a move of 0.4 and a Y of 6.2; its
            // offset of 5.2 exceeds 5, so Y becomes 6.
            var moveMagnitude = 2.0f * (Vector3.up * delta.y) / (float)Screen.height;
            y = m_preview_object.transform.localPosition.y + moveMagnitude.y;

            // 上方向の制限チェック
            if (y - previewModelInitialInfo.position.y <= limitYAxis)
            {
                // 下方向の制限チェック
                if (y - previewModelInitialInfo.position.y < -1 * limitYAxis)
                {
                    y = previewModelInitialInfo.position.y - limitYAxis;
                }
            }
            else
            {
                y = previewModelInitialInfo.position.y + limitYAxis;
            }

            // 移動後の位置
            m_preview_object.transform.localPosition = new Vector3(
                m_preview_object.transform.localPosition.x,
                y,
                m_preview_object.transform.localPosition.z);
        }
    }

    protected virtual void Dolly(float delta) {
        // Once dollyStatus passes a limit, the camera jumps to that limit's position, measured
        // from the saved initial position, and the status is pinned there. Example: limits 3 and
        // -3, status 2 and delta 1.5 give 3.5, which is above 3, so the camera goes to
        // MaxDollyInPosition and the status becomes 3.
        dollyStatus += delta;

        var dollyIn = dollyStatus > dollyInLimit;
        var dollyOut = dollyStatus < dollyOutLimit;

        preview_camera.transform.localPosition = dollyIn ?
            MaxDollyInPosition : dollyOut ?
                                 MaxDollyOutPosition :
                                 preview_camera.transform.localPosition + preview_camera.transform.forward * delta;

        dollyStatus = dollyIn ? dollyInLimit : dollyOut ? dollyOutLimit : dollyStatus;
    }


    protected virtual void PinchDolly() {
        // Pinch needs at least two touches, and both touches must lie inside the preview camera's
        // viewport.
        if (2 > Input.touchCount) {
            return;
        }

        if (isPreviewCameraTouch(Input.GetTouch(0).position) &&
           isPreviewCameraTouch(Input.GetTouch(1).position))
        {
            // The previous finger distance minus the current one is negative when the fingers
            // spread, so after negation spreading dollies in and pinching together dollies out.
            Dolly(GetPinchDistanceDiff() * -1.0f);
        }
    }

    bool isPreviewCameraTouch(Vector2 _touchPos) {
        if (m_preview_camera != null) {
            // Viewport coordinates from 0 to 1 inclusive on both axes count as inside. When there
            // is no camera, the check returns false.
            var point = m_preview_camera.ScreenToViewportPoint(new Vector3(_touchPos.x, _touchPos.y, 0));
            if (point.x >= 0 && point.x <= 1.0f &&
             point.y >= 0.0f && point.y <= 1.0f) {
                return true;
            }
        }

        return false;
    }

    float GetPinchDistanceDiff() {
        float diff = 0;

        if (2 <= Input.touchCount) {
            var touch0 = Input.GetTouch(0);
            var touch1 = Input.GetTouch(1);

            // Subtracting deltaPosition gives each finger's position in the previous frame, so the
            // result is last frame's distance minus this frame's. It returns 0 with fewer than two
            // touches.
            Vector2 t0p0 = touch0.position - touch0.deltaPosition;
            Vector2 t1p0 = touch1.position - touch1.deltaPosition;
            Vector2 dt0 = t0p0 - t1p0;

            Vector2 t0p = touch0.position - touch1.position;

            float magnitude0 = dt0.magnitude;
            float magnitude = t0p.magnitude;

            diff = magnitude0 - magnitude;
        }

        return diff;
    }

    /// <summary>
    /// Immutable snapshot of the camera state that ResetCameraInfo restores and the dolly limit
    /// positions start from.
    /// </summary>
    struct PreviewCameraInfo {
        Vector3 _position;
        Vector3 _eulerAngle;
        bool _isOrthographic;
        float _fieldOfView;

        public PreviewCameraInfo(Camera previewCamera)
        {
            _position = previewCamera.transform.localPosition;
            // Stores world rotation but local position. ResetCameraInfo applies them the same way,
            // so the restored pose matches.
            _eulerAngle = previewCamera.transform.rotation.eulerAngles;
            _isOrthographic = previewCamera.orthographic;
            _fieldOfView = previewCamera.fieldOfView;
        }

        public PreviewCameraInfo(Vector3 position, Vector3 eulerAngle, bool isOrthographic, float fieldOfView)
        {
            _position = position;
            _eulerAngle = eulerAngle;
            _isOrthographic = isOrthographic;
            _fieldOfView = fieldOfView;
        }

        public Vector3 position { get { return _position; } }
        public Vector3 eulerAngle { get { return _eulerAngle; } }
        public bool isOrthographic { get { return _isOrthographic; } }
        public float fieldOfView { get { return _fieldOfView; } }
    }

    /// <summary>
    /// Immutable snapshot of the preview model's local position, world rotation and local scale,
    /// taken when PreviewStart delivers the model.
    /// </summary>
    struct PreviewModelInfo {
        Vector3 _position;
        Vector3 _eulerAngle;
        Vector3 _scale;
        public PreviewModelInfo(Transform transform)
        {
            _position = transform.localPosition;
            _eulerAngle = transform.eulerAngles;
            _scale = transform.localScale;
        }
        public Vector3 position { get { return _position; } }
        public Vector3 eulerAngle { get { return _eulerAngle; } }
        public Vector3 scale { get { return _scale; } }
    }


}
