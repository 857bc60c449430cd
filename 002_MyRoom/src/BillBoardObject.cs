using UnityEngine;

/// <summary>
/// Keeps this object turned to TargetCamera every frame (the main camera until one is given); a
/// preview hands it its own camera.
/// </summary>
public class BillBoardObject : MonoBehaviour
{
  [SerializeField]
  private CustomBillBoardObject.BillBoardType m_billBoardType = CustomBillBoardObject.BillBoardType.ParallelSyncUp;

  public Camera TargetCamera { get; set; }
  //--------------------------------------------
  void LateUpdate()
  {
    Camera targetCamera = TargetCamera ? TargetCamera : Camera.main;
    if (targetCamera)
    {
      CustomBillBoardObject.BillBoardRotation(gameObject, targetCamera.gameObject, m_billBoardType);
    }
  }
}
