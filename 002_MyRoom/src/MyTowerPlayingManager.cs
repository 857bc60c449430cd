/*
 * Keeps one persistent manager for a tower floor that drives the player each frame and watches for
 * portal contact. On touching a MYTOWER portal it blocks further play, hides the main UI and asks
 * a yes/no question. The answer is sent to the server as a next-map or quit reply.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class MyTowerPlayingManager : MonoBehaviour {
  public static MyTowerPlayingManager inst;

  public string mapName;
  public int floorNo;

  /// <summary>
  /// Reuses the existing instance if there is one and only updates mapName and floorNo.
  /// </summary>
  public static void CreateMyTowerPlayingManager(string mapName, int floorNo) {
    if (inst == null) {
      var go = new GameObject("MyTowerPlayingManager", typeof(MyTowerPlayingManager));
      // The object survives scene loads, so DestroyMyTowerPlayingManager must be called to remove
      // it.
      UnityEngine.Object.DontDestroyOnLoad(go);
      inst = go.GetComponent<MyTowerPlayingManager>();
    }
    inst.mapName = mapName;
    inst.floorNo = floorNo;
  }

  public static void DestroyMyTowerPlayingManager() {
    if (inst != null) {
      GameObject.Destroy(inst.gameObject);
      inst = null;
    }
  }

  private void Update() {
    if (!SceneManager.invalidGamePlay) {
      var player = PlayerController.inst;
      player.DoIdling();
      PortalController portalController =
        SceneManager.portalManager.GetCollidedPortal(player.gameObject.transform.position);
      if (portalController != null && portalController.portalType == PortalController.PortalType.MYTOWER) {
        // Setting invalidGamePlay stops Update from finding the portal again on the next frame and
        // starting a second dialog.
        SceneManager.invalidGamePlay = true;
        UIManager.MainUIVisible = false;
        StartCoroutine(TouchPortalTask());
      }
    }
  }
  private IEnumerator TouchPortalTask() {
    bool selNextFloor = false;
    yield return CommonApiBase.YesNoDialogStart((bool obj) => {
      selNextFloor = obj;
    }, "yes", "yesno_dialog_next_floor_prefab", "yes", "no", false);
    if (selNextFloor) {
      // The second argument true is passed on both branches.
      NetManager.inst.SendPacket(new MyTowerReplyRequestPacket(
        MyTowerReplyRequestPacket.ReplyCode.NextMap), true);
    } else {
      NetManager.inst.SendPacket(new MyTowerReplyRequestPacket(
        MyTowerReplyRequestPacket.ReplyCode.Quit), true);
    }
  }
}
