/*
 * Loads a preview model from an asset bundle path and places it inside a ModelViewer with the
 * configured camera and shader settings. Write-only properties fill in the settings, and
 * PreviewStart starts a coroutine on the viewer. The coroutine waits for AssetBundleManager to
 * deliver the prefab and instantiates it under the viewer. It then sets the model's rotation,
 * layer, billboard camera and viewport size, and finally hands the root object to the caller's
 * callback. The task handle and viewer are static, so all instances share them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PreviewStarterAssetBundle : IPreviewStarter
{
	private string m_resource_path = null;
	// カメラ設定とモデルの配置
	private float m_start_angle = 200f;
	private bool m_is_orthographic = false;
	private float m_field_of_view = 60f;
	private float m_full_size = 1f;
	private Vector3 m_camera_position = Vector3.zero;
	private Vector3 m_camera_rotation = Vector3.zero;
	/// <summary>
	/// These stay 0 unless the DollyInLimit and DollyOutLimit setters are used.
	/// </summary>
	private float dollyInLimit;
	private float dollyOutLimit;
	private bool m_change_preview_shader = true;
	private static Coroutine m_task = null;
	private static ModelViewer m_task_viewer = null;

	public string resource_path
	{
		set { m_resource_path = value; }
	}

	public float start_angle
	{
		set { m_start_angle = value; }
	}

	public bool is_orthographic
	{
		set { m_is_orthographic = value; }
	}

	public float field_of_view
	{
		set { m_field_of_view = value; }
	}

	public float full_size
	{
		set { m_full_size = value; }
	}

	public Vector3 camera_position
	{
		set { m_camera_position = value; }
	}

	public Vector3 camera_rotation
	{
		set { m_camera_rotation = value; }
	}

	public float DollyInLimit
	{
		set { dollyInLimit = value; }
	}

	public float DollyOutLimit
	{
		set { dollyOutLimit = value; }
	}

	public bool change_preview_shader
	{
		set { m_change_preview_shader = value; }
	}

	public void PreviewStart(Action<GameObject> dst, ModelViewer viewer)
	{
		// Stopping the viewer's previous task first means a second call before loading finishes leaves
		// only the newest request to finish and report its model. The handle is shared by all starters,
		// since each preview comes with a new one.
		if (m_task != null && m_task_viewer == viewer)
			viewer.StopCoroutine(m_task);
		m_task = null;
		// With no path set, no load starts and the callback is never called, but the previous task
		// on this viewer has still been stopped.
		if (string.IsNullOrEmpty(m_resource_path))
			return;

		m_task_viewer = viewer;
		m_task = viewer.StartCoroutine(PreviewStartTask(dst, viewer));
	}

	private IEnumerator PreviewStartTask(Action<GameObject> dst, ModelViewer viewer)
	{
		UnityEngine.Object prefab = null;
		// The load callback only records the loaded object. All placement happens after the yield,
		// inside the coroutine.
		var rPass = AssetBundleManager.LoadResourceStart(delegate (string arg1, UnityEngine.Object arg2)
		{
			prefab = arg2;
			// ロード中にviewerが破棄されていたら使わない
			if (viewer == null)
			{
				prefab = null;
			}
		}, m_resource_path, AssetBundleManager.UnloadTiming.SceneLoad, AssetBundleManager.LOAD_PRIORITY.NORMAL);
		yield return rPass;

		// Stays null if loading gave nothing or the viewer was destroyed. That null is still
		// passed to dst as long as the viewer exists.
		GameObject root = null;
		if (prefab != null)
		{
			root = UnityEngine.Object.Instantiate(prefab) as GameObject;
			root.transform.parent = viewer.transform;
			root.transform.localPosition = Vector3.zero;
			root.transform.localScale = Vector3.one;

			//ModelsObjectを格納するBillBoardObjectスクリプトにカメラを紐づける
			var billBoards = root.GetComponentsInChildren<BillBoardObject>();

			if (billBoards != null)
			{
				for (int i = 0; i < billBoards.Length; i++)
				{
					billBoards[i].TargetCamera = viewer.preview_camera;
				}
			}

			// The settings are read here, after loading, so values set after PreviewStart but
			// before the load finishes still apply.
			root.transform.eulerAngles = new Vector3(0, m_start_angle, 0);
			viewer.viewport.fullSize = m_full_size;

			CommonApiBase.SetLayer(root.transform, TorrelixLayerMask.inst.PREVIEW);

			if (m_change_preview_shader)
			{
				CommonApi.ChangePreviewShader(root);
			}
			// viewer側に格納するより、表示クラス（ポップアップクラスとか）に格納する方が妥当だと思った。

			// カメラの向きと位置を決定する
			viewer.SetPreviewCameraInfo(m_camera_position, m_camera_rotation,
				m_is_orthographic, m_field_of_view, dollyInLimit, dollyOutLimit);
		}

		if (viewer != null)
		{
			dst(root);
		}
	}
}
