/*
 * Loads a model prefab from an asset bundle in a coroutine run on a FurnitureViewer, places the
 * copy under the viewer and gives it to a callback. The write-only properties only store settings,
 * and PreviewStartTask reads them after the load finishes, so set them before calling
 * PreviewStart. The running coroutine and its viewer are kept in static fields, which PreviewStart
 * uses to stop an earlier load.
 */
using System;
using System.Collections;
using UnityEngine;

namespace UGUI
{
    public class PreviewStarterAssetBundle : IPreviewStarter
    {
        public PreviewStarterAssetBundle() { }

        /// <summary>
        /// The write-only setters can only be read inside this class; when the path is null or
        /// empty, PreviewStart starts no load.
        /// </summary>
        public string resource_path { set { m_resource_path = value; } }
        private string m_resource_path = null;

        public float start_angle { set { m_start_angle = value; } }
        /// <summary>
        /// The start angle is a yaw in degrees, applied about the world Y axis.
        /// </summary>
        private float m_start_angle = 200.0f;

        public bool is_orthographic { set { m_is_orthographic = value; } }
        private bool m_is_orthographic = false;

        public float field_of_view { set { m_field_of_view = value; } }
        private float m_field_of_view = 60f;

        public float full_size { set { m_full_size = value; } }
        private float m_full_size = 1f;

        public Vector3 camera_position { set { m_camera_position = value; } }
        private Vector3 m_camera_position = Vector3.zero;

        public Vector3 camera_rotation { set { m_camera_rotation = value; } }
        private Vector3 m_camera_rotation = Vector3.zero;

        /// <summary>
        /// Both dolly limits default to 0 and go unchanged to SetPreviewCameraInfo.
        /// </summary>
        public float DollyInLimit { set { dollyInLimit = value; } }
        private float dollyInLimit;

        public float DollyOutLimit { set { dollyOutLimit = value; } }
        private float dollyOutLimit;

        public bool change_preview_shader { set { m_change_preview_shader = value; } }
        private bool m_change_preview_shader = true;

        public void PreviewStart(Action<GameObject> dst, FurnitureViewer viewer)
        {
            // Stops the viewer's earlier load through its stored handle so only the latest load
            // hands over a model. The handle is shared by all starters, since each preview comes
            // with a new one.
            if (m_task != null && m_task_viewer == viewer)
            {
                viewer.StopCoroutine(m_task);
            }
            // Clearing both statics before the path check means an empty path still cancels the
            // earlier load on this viewer. A load running on a different viewer is not stopped;
            // only its handle is dropped.
            m_task = null;
            m_task_viewer = null;
            if (string.IsNullOrEmpty(m_resource_path))
            {
                return;
            }
            m_task_viewer = viewer;
            m_task = viewer.StartCoroutine(PreviewStartTask(dst, viewer));
        }

        private static Coroutine m_task = null;
        private static FurnitureViewer m_task_viewer = null;

        private IEnumerator PreviewStartTask(Action<GameObject> dst, FurnitureViewer viewer)
        {
            UnityEngine.Object prefab = null;

            // The viewer may be destroyed while the bundle loads, and Unity's bool check on a
            // destroyed object gives false, so the prefab is discarded in that case.
            yield return AssetBundleManager.LoadResourceStart((string arg1, UnityEngine.Object arg2) => {
                prefab = arg2;
                if (!viewer)
                {
                    prefab = null;
                }
            }
            , m_resource_path, AssetBundleManager.UnloadTiming.SceneLoad, global::AssetBundleManager.LOAD_PRIORITY.NORMAL);
            // Both values are checked again after the yield, since the viewer can be destroyed
            // after the callback has run.
            if (!prefab || !viewer)
            {
                yield break;
            }
            var model = UnityEngine.GameObject.Instantiate(prefab) as GameObject;

            // The parent is set first so that the zero position is measured from the viewer.
            model.transform.parent = viewer.transform;
            model.transform.localPosition = Vector3.zero;
            // eulerAngles is in world space, so the start angle does not depend on the viewer's
            // own rotation.
            model.transform.eulerAngles = new Vector3(0, m_start_angle, 0);
            model.transform.localScale = Vector3.one;

            //プレビュー用のビルボードオブジェクトの表示カメラを設定
            var bbo_infos = model.GetComponentsInChildren<BillBoardObject>();
            if (bbo_infos != null)
            {
                for (int i = 0; i < bbo_infos.Length; i++)
                {
                    bbo_infos[i].TargetCamera = viewer.PreviewCamera;
                }
            }

            //プレビュー用のレイヤーに設定
            CommonApiBase.SetLayer(model.transform, TorrelixLayerMask.inst.PREVIEW);

            if (m_change_preview_shader)
            {
                CommonApi.ChangePreviewShader(model);
            }
            // The viewer's size and camera are set before dst, so the callback gets a model that
            // is already framed.
            viewer.ViewportSize = m_full_size;
            viewer.SetPreviewCameraInfo(m_camera_position, m_camera_rotation, m_is_orthographic, m_field_of_view, dollyInLimit, dollyOutLimit);
            dst(model);
            yield break;
        }
    }

}
