/*
 * Shows which kind of network connection the device has by activating one of three icon objects.
 * Init starts looping spins on the mobile-data and LAN icons and draws the first state.
 * ConfirmState is then polled, each frame from LoadingWindow.Update, and redraws only when
 * Application.internetReachability differs from the cached value.
 */
using uTools;
using UnityEngine;

namespace UGUI
{
/*---------------------------------------------------------------------------------------*/
public class NetIndicator : MonoBehaviour
{
  [SerializeField] private GameObject notReachableObj;    // ネットワーク接続切れ
  [SerializeField] private GameObject reachableViaCarrierDataNetworkObj;    // 3G/4Gモバイル回線
  [SerializeField] private GameObject reachableViaLocalAreaNetworkObj;    // 無線LAN回線
  /// <summary>
  /// The reachability value last drawn; ConfirmState compares against it to skip redundant
  /// SetActive calls.
  /// </summary>
  private NetworkReachability preState;

  //--------------------------------------------------------------------------------
  /**
    真ん中が回る表示になっていないための調整
  */
  public void Init()
  {
    // Each tween turns its icon from 0 to -180 degrees on z over one second and loops.
    var tweener = uTools.TweenRotation.Begin( this.reachableViaCarrierDataNetworkObj, Vector3.zero, new Vector3( 0f, 0f, -180f ), 1f);
    tweener.style = Tweener.Style.Loop;

    tweener = uTools.TweenRotation.Begin( this.reachableViaLocalAreaNetworkObj, Vector3.zero, new Vector3( 0f, 0f, -180f ), 1f);
    tweener.style = Tweener.Style.Loop;

    this.UpdateState();
  }

  //================================================================
  /**
    表示変更するかの判定
  */
  public void ConfirmState()
  {
    // activeSelf ignores parent objects, so checking continues while this object is itself active,
    // even under an inactive parent.
    if( this.gameObject.activeSelf ) {
      if ( this.preState != Application.internetReachability )                    // ネットワーク情報取得
      {
        this.UpdateState();
      }
    }
  }

  //================================================================
  /**
    表示変更する
  */
  private void UpdateState()
  {
    // NetworkReachability has exactly these three values, so exactly one icon is active after each
    // update.
    this.notReachableObj.SetActive( Application.internetReachability == NetworkReachability.NotReachable );
    this.reachableViaCarrierDataNetworkObj.SetActive( Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork );
    this.reachableViaLocalAreaNetworkObj.SetActive( Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork );
    this.preState = Application.internetReachability;
  }
}
/*---------------------------------------------------------------------------------------*/
} // namespace UGUI
/*---------------------------------------------------------------------------------------*/
