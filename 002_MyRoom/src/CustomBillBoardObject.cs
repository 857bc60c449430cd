/*
 * Turns a chosen object every frame so it lies parallel to a camera or faces it, using one of
 * eight rules picked by an enum. Start fills in missing references. Update then passes the object,
 * the camera and the rule to the static BillBoardRotation, which hands off to one static Rotation
 * method per rule. The Parallel methods aim the object's forward axis opposite the camera's
 * forward, and the LookAt methods aim it at the camera's position. The variants differ in which
 * axis is flattened and which up vector is used.
 */
using UnityEngine;

public class CustomBillBoardObject : MonoBehaviour
{
  /// <summary>
  /// Built once. RotationLookAtSyncUp applies it on the right, where it maps the object's local
  /// forward onto the look rotation's up axis and its local up onto the look rotation's forward
  /// axis.
  /// </summary>
  private static Quaternion LOOK_AT_SYNC_UP_BASE =
    Quaternion.FromToRotation(new Vector3(0f, 0f, 1f), new Vector3(0f, 1f, 0f)) *
    Quaternion.AngleAxis(-180f, new Vector3(1f, 0f, 0f)) *
    Quaternion.AngleAxis(180f, new Vector3(0f, 1f, 0f));

  /// <summary>
  /// This is the object that gets rotated; if it is left empty, Start uses this component's own
  /// object.
  /// </summary>
  [SerializeField]
  private GameObject m_billBoardObject;
  /// <summary>
  /// This is the camera to follow; if it is left empty, Start uses Camera.main.
  /// </summary>
  [SerializeField]
  private GameObject m_targetCameraObject;
  [SerializeField]
  private BillBoardType m_billBoardType = BillBoardType.ParallelSyncUp;
  //--------------------------------------------
  void Start()
  {
    if (!m_billBoardObject)
    {
      m_billBoardObject = gameObject;
    }
    if (!m_targetCameraObject)
    {
      m_targetCameraObject = Camera.main.gameObject;
    }
  }
  //--------------------------------------------
  void Update()
  {
    BillBoardRotation(m_billBoardObject, m_targetCameraObject, m_billBoardType);
  }
  //--------------------------------------------
  public enum BillBoardType
  {
    // カメラと平行になる
    Parallel,
    // カメラと平行・上向きをカメラと合わせる状態
    ParallelSyncUp,
    // X軸だけカメラに回転補正を入れない状態(ビルボード使用中にカメラを横方向で回しても影響を受けない)
    ParallelX,
    // Y軸だけカメラに回転補正を入れない状態(ビルボード使用中にカメラを縦方向で回しても影響を受けない)
    ParallelY,
    //==================================
    // カメラに向く
    LookAt,
    // カメラに向く(カメラの上ベクトルに合わせて上を向かせる)
    LookAtSyncUp,
    // X軸だけカメラに回転補正を入れない状態
    LookAtAxisX,
    // Y軸だけカメラに回転補正を入れない状態
    LookAtAxisY,
  };
  //--------------------------------------------
  public static void BillBoardRotation(GameObject billBoardObject, GameObject targetCameraObject, BillBoardType billBoardType)
  {
    switch (billBoardType)
    {
    case BillBoardType.Parallel:
      RotationParallel(billBoardObject, targetCameraObject);
      break;

    case BillBoardType.ParallelSyncUp:
      RotationParallelSyncUp(billBoardObject, targetCameraObject);
      break;

    case BillBoardType.ParallelX:
      RotationParallelX(billBoardObject, targetCameraObject);
      break;

    case BillBoardType.ParallelY:
      RotationParallelY(billBoardObject, targetCameraObject);
      break;

    case BillBoardType.LookAt:
      RotationLookAt(billBoardObject, targetCameraObject);
      break;

    case BillBoardType.LookAtSyncUp:
      RotationLookAtSyncUp(billBoardObject, targetCameraObject);
      break;

    case BillBoardType.LookAtAxisX:
      RotationLookAtAxisX(billBoardObject, targetCameraObject);
      break;

    case BillBoardType.LookAtAxisY:
      RotationLookAtAxisY(billBoardObject, targetCameraObject);
      break;

    // Values outside the enum leave the rotation unchanged.
    default:
      return;
    }
  }
  //--------------------------------------------
  // カメラと平行・上向きをカメラと合わせる
  public static void RotationParallelSyncUp(GameObject billBoardObject, GameObject targetCameraObject)
  {
    Vector3 lookAtPos = billBoardObject.transform.position - targetCameraObject.transform.forward;
    // Using the camera's up as the LookAt hint keeps the object's roll matched to the camera.
    billBoardObject.transform.LookAt(lookAtPos, targetCameraObject.transform.up);
  }
  //--------------------------------------------
  // カメラと平行
  public static void RotationParallel(GameObject billBoardObject, GameObject targetCameraObject)
  {
    Vector3 lookAtPos = billBoardObject.transform.position - targetCameraObject.transform.forward;
    while (true)
    {
      // The up hint is the object's own current up, so its roll carries over from the previous
      // frame instead of coming from the camera.
      billBoardObject.transform.LookAt(lookAtPos, billBoardObject.transform.up);
      break;
    }
  }
  //--------------------------------------------
  // カメラと平行・X軸だけカメラに回転補正を入れない状態
  // (ビルボード使用中にカメラを横方向で回しても影響を受けない)
  public static void RotationParallelX(GameObject billBoardObject, GameObject targetCameraObject)
  {
    Vector3 lookAtPos = billBoardObject.transform.position - targetCameraObject.transform.forward;
    // Setting x to the object's own x drops the x part of the camera's forward: with the object at
    // the origin and camera forward (0.6, 0, 0.8), the target is (0, 0, -0.8) and the object faces
    // -Z.
    lookAtPos.x = billBoardObject.transform.position.x;
    billBoardObject.transform.LookAt(lookAtPos, billBoardObject.transform.up);
  }
  //--------------------------------------------
  // カメラと平行・Y軸だけカメラに回転補正を入れない状態
  // (ビルボード使用中にカメラを縦方向で回しても影響を受けない)
  public static void RotationParallelY(GameObject billBoardObject, GameObject targetCameraObject)
  {
    Vector3 lookAtPos = billBoardObject.transform.position - targetCameraObject.transform.forward;
    // Same idea with y: camera forward (0, 0.6, 0.8) gives target (0, 0, -0.8), so an up or down
    // tilt of the camera is ignored.
    lookAtPos.y = billBoardObject.transform.position.y;
    billBoardObject.transform.LookAt(lookAtPos, billBoardObject.transform.up);
  }
  //--------------------------------------------
  // カメラに向く(カメラの上ベクトルに合わせて上を向かせる)
  public static void RotationLookAtSyncUp(GameObject billBoardObject, GameObject targetCameraObject)
  {
    Vector3 cameraDirection = default(Vector3);
    Vector3 diff = targetCameraObject.transform.position - billBoardObject.transform.position;
    while (true)
    {
      cameraDirection = diff.normalized;
      break;
    }
    while (true)
    {
      // LookRotation gets camera up as forward and the camera direction as the up hint. After
      // LOOK_AT_SYNC_UP_BASE, the object's up equals the camera's up, and its forward is the
      // direction to the camera with its part along camera up removed.
      billBoardObject.transform.rotation = Quaternion.LookRotation(targetCameraObject.transform.up, cameraDirection) * LOOK_AT_SYNC_UP_BASE;
      break;
    }
  }
  //--------------------------------------------
  // カメラに向く
  public static void RotationLookAt(GameObject billBoardObject, GameObject targetCameraObject)
  {
    billBoardObject.transform.LookAt(targetCameraObject.transform.position, billBoardObject.transform.up);
  }
  //--------------------------------------------
  // カメラに向く・X軸だけカメラに回転補正を入れない状態
  public static void RotationLookAtAxisX(GameObject billBoardObject, GameObject targetCameraObject)
  {
    Vector3 lookAtPos = targetCameraObject.transform.position;
    // With the object at the origin and the camera at (5, 2, 10), the target is (0, 2, 10), so the
    // object only pitches toward the camera's height and depth.
    lookAtPos.x = billBoardObject.transform.position.x;
    while (true)
    {
      billBoardObject.transform.LookAt(lookAtPos, billBoardObject.transform.up);
      break;
    }
  }
  //--------------------------------------------
  // カメラに向く・Y軸だけカメラに回転補正を入れない状態
  public static void RotationLookAtAxisY(GameObject billBoardObject, GameObject targetCameraObject)
  {
    Vector3 lookAtPos = targetCameraObject.transform.position;
    while (true)
    {
      Vector3 bPos = billBoardObject.transform.position;
      // The same camera gives target (5, 0, 10), so the object turns level toward the camera
      // without tilting.
      lookAtPos.y = bPos.y;
      billBoardObject.transform.LookAt(lookAtPos, billBoardObject.transform.up);
      break;
    }
  }
}
