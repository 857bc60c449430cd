/*
 * Previews a model through a camera and a viewport, and turns touch, mouse, key and pad input into
 * zoom and rotation. Inspector fields hold the camera, viewport, render area, permit flags and
 * speeds, and the properties expose them or forward camera settings. Subclasses call the protected
 * helpers: PinchZoom writes a new viewport size, GetZoomValueKeyMouse returns a zoom amount, and
 * the rotate helpers spin the preview model around Y. Input counts only when the matching permit
 * flag is set and, where checked, the touches or pointer lie inside RenderBase's range.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UGUI
{
    //--Base class of Viewer
    public class BaseViewer : UiPanelControl
    {
        #region inspector Params
        [SerializeField] private Camera previewCamera;
        [SerializeField] private UIViewport viewPort;
        [SerializeField] private RenderBaseBehaviour renderBase;
        /// <summary>
        /// Zoom is off by default, so PinchZoom and GetZoomValueKeyMouse do nothing until it is
        /// enabled.
        /// </summary>
        [SerializeField] private bool isPermitZoom = false;
        [SerializeField] private float zoomSpeed = 0.005f;
        [SerializeField] private bool isPermitRotation = false;
        [SerializeField] private float rotSpeed = 1.0f;
        /// <summary>
        /// Not serialized, so it must be assigned through PreviewModelObj before the rotation and
        /// key zoom helpers act.
        /// </summary>
        private GameObject previewModelObj;
        #endregion

        #region property
        public Camera PreviewCamera { get => previewCamera; set => previewCamera = value; }
        public float ViewportSize
        {
            get => viewPort.FullSize;
            set => viewPort.FullSize = value;
        }
        public RenderBaseBehaviour RenderBase { get => renderBase; set => renderBase = value; }
        public bool IsPermitZoom { get => isPermitZoom; set => isPermitZoom = value; }
        public float ZoomSpeed { get => zoomSpeed; set => zoomSpeed = value; }
        public bool IsPermitRotation { get => isPermitRotation; set => isPermitRotation = value; }
        public float RotSpeed { get => rotSpeed; set => rotSpeed = value; }
        public GameObject PreviewModelObj { get => previewModelObj; set => previewModelObj = value; }

        //camera
        public Rect CameraRect { get => PreviewCamera.rect; set => PreviewCamera.rect = value; }
        /// <summary>
        /// These forward straight to the camera, so they throw if no camera is assigned.
        /// </summary>
        public float CameraOrthographicSize { get => PreviewCamera.orthographicSize; set => PreviewCamera.orthographicSize = value; }
        public float CameraFieldOfView { get => PreviewCamera.fieldOfView; set => PreviewCamera.fieldOfView = value; }
        public RenderTexture CameraTargetTexture { get => previewCamera.targetTexture; set => previewCamera.targetTexture = value; }
        #endregion

        public virtual void Independent()
        {
            // Passing false keeps the local position, rotation and scale as the new world values
            // when detaching to the scene root.
            this.transform.SetParent(null, false);
        }

        //---Common behavior process
        protected void PinchZoom(float speed, float upLimit, float outLimit)
        {
            if (IsPermitZoom == false) { return;    }
            // Both of the first two touches must lie inside RenderBase, or the pinch is ignored.
            if (IsPinch())
            {
                //--Pinch zoom
                viewPort.FullSize = GetPinchZoomOrthoSize(speed, upLimit, outLimit);
            }
        }
        protected bool IsPinch()
        {
            if (Input.touchCount < 2)
            {
                return false;
            }
            if (RenderBase.IsInRange(Input.GetTouch(0).position) == false)
            {
                return false;
            }

            if (RenderBase.IsInRange(Input.GetTouch(1).position) == false)
            {
                return false;
            }
            return true;
        }
        private float GetPinchZoomOrthoSize(float speed, float upLimit, float outLimit)
        {
            float diff = GetPinchDistanceDiff();
            // The new size is clamped with upLimit as the minimum and outLimit as the maximum;
            // with FullSize 5, diff 100 and speed 0.005 the result is 5.5 before clamping.
            return Mathf.Clamp(viewPort.FullSize + (diff * speed), upLimit, outLimit);
        }
        protected float GetPinchDistanceDiff()
        {
            float distance = 0;
            if (Input.touchCount >= 2)
            {
                Touch touch0 = Input.GetTouch(0);
                Touch touch1 = Input.GetTouch(1);
                Vector2 prePos0 = touch0.position - touch0.deltaPosition;
                Vector2 prePos1 = touch1.position - touch1.deltaPosition;
                float preDistance = (prePos0 - prePos1).magnitude;
                float curDistance = (touch0.position - touch1.position).magnitude;
                // This is positive when the fingers move closer, so pinching in grows FullSize,
                // and it is 0 with fewer than two touches.
                distance = preDistance - curDistance;
            }
            return distance;
        }
        protected float GetZoomValueKeyMouse()
        {
            if (IsPermitZoom == false) { return 0;  }
            // This applies only on devices without touch support, and only with both a model and a
            // camera set.
            if (PreviewModelObj && PreviewCamera && Input.touchSupported == false)
            {
                //--key zoom
                if (Input.GetKey(KeyCode.I)) return -0.05f;
                // Keys take precedence over the mouse axis, which is read only while the pointer
                // is inside the render area.
                if (Input.GetKey(KeyCode.O)) return 0.05f;
                if (RenderBase.IsInRange(Input.mousePosition))
                {
                    return Input.GetAxis("Vertical");
                }
            }
            return 0;
        }
        protected void RotateModel(float delta)
        {
            if (IsPermitRotation == false) { return;    }
            //--With touch rotate
            if (PreviewModelObj != null)
            {
                //--Rotate around Y axis
                float rot = 360 * (delta * RotSpeed / Screen.width);
                PreviewModelObj.transform.Rotate(Vector3.up, -rot);
            }
        }
        protected float CalcYPosition(float delta, float basePosY, float baseDirIndex, float speed, float upLimit, float dowmLimit)
        {
            // This reduces to baseDirIndex * delta / Screen.height * speed; base 1, dir 1, delta
            // 540, height 1080 and speed 2 give 2.0, which is then limited.
            float nextY = basePosY +
                    (baseDirIndex * (Vector3.up * delta / Screen.height * speed)).y;
            if (upLimit < nextY)
            {
                return upLimit; //--Value limit upper
            }
            else if (dowmLimit > nextY)
            {
                return dowmLimit;   //--Value limit lower
            }
            return nextY;
        }
        protected void RotateModelKeyMouse()
        {
            if (IsPermitRotation == false) { return;    }
            if (PreviewModelObj == null) { return;    }
            int lr = 0;
            if (Input.GetKey(KeyCode.L)) { lr = 1; }
            else if (Input.GetKey(KeyCode.K)) { lr = -1; }
            // Pad input is checked after the keys, so it overrides them when both are held.
            if (PadController.inst.isDown(ControllerAnalogSticks.LStickRight)) { lr = 1; }
            else if (PadController.inst.isDown(ControllerAnalogSticks.LStickLeft)) { lr = -1; }
            if (lr != 0)
            {
                // Multiplying by deltaTime gives 180 degrees per second regardless of frame rate.
                PreviewModelObj.transform.Rotate(Vector3.up, -lr * 180 * Time.deltaTime);
            }

        }
        /// <summary>
        /// These are empty hooks for subclasses to override.
        /// </summary>
        public virtual void DragFunc(PointerEventData data) { }
        public virtual void DoubleTapFunc() { }
        public virtual void ResetButtonFunc() { }
    }
}
