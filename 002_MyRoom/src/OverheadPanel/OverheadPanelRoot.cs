/*
 * Creates, tracks and places overhead UI panels for NPCs, other players, portals and the local
 * player on one system-layer canvas panel. Each LateUpdate, while a main camera exists, the
 * other-player panels and the player panel refresh their display every frame. Once per second of
 * unscaled time, the panels whose owners are gone are pruned, and every other panel is moved to
 * its owner's projected screen position. The player panel is built in Awake, so
 * PlayerController.inst must exist before this object awakes. Cameras, screen size and scratch
 * vectors are fields filled in LateUpdate and read by UpdatePanel.
 */
using UnityEngine;
using UGUI;
using System.Collections.Generic;

namespace OverheadPanel
{
    public class OverheadPanelRoot : UGUI.UIPanel
    {
        /// <summary>
        /// Serialized parents for each panel kind, set in the prefab; the Add methods create their
        /// panels under these.
        /// </summary>
        [SerializeField]
        private RectTransform _npcPanelRoot;
        private RectTransform npcPanelRoot { get { return _npcPanelRoot; } }
        [SerializeField]
        private RectTransform _opcPanelRoot;
        private RectTransform opcPanelRoot { get { return _opcPanelRoot; } } 
        [SerializeField]
        private RectTransform _portalPanelRoot;
        private RectTransform portalPanelRoot { get { return _portalPanelRoot; } }    
        private List<OverheadPanelNPC> npcPanelList = new List<OverheadPanelNPC>();
        private List<OverheadPanelFPC> opcPanelList = new List<OverheadPanelFPC>();
        private List<OverheadPanelPortal> portalPanelList = new List<OverheadPanelPortal>();
        /// <summary>
        /// Assigned only by AddPanelPC and never placed in a list, so it is never pruned;
        /// LateUpdate dereferences it without a null check.
        /// </summary>
        private OverheadPanelFPC playerPanel;
        private RectTransform rectTransform;

        // ライフバーの更新を行うタイミング
        private float nextLifebarCheckTime;

        // 画面の大きさ（Updateで更新）
        private float screenWidth;
        private float screenHeight;

        /// <summary>
        /// Scratch values overwritten by every UpdatePanel call.
        /// </summary>
        private Vector3 tempScreenPos;
        private Vector2 tempRectTransPos;

        // UI用カメラ
        private Camera mainCamera;
        private Camera uiCamera;

        public static OverheadPanelRoot Create()
        {
            return UIUtil.CreatePanelUI<OverheadPanelRoot>("prefab/ShortNotify/OverheadPanels", CanvasManager.Layer.System);
        }

        private void Awake()
        {
            rectTransform = this.RectTransform();
            PlayerController.inst.overheadPanel = AddPanelPC(PlayerController.inst);
            PlayerController.inst.overheadPanel.InitAll();
        }

        private void LateUpdate()
        {
            mainCamera = Camera.main;

            // UI用カメラはStart()で取得しようとしたがnullなのでUpdateで行う
            if (mainCamera)
            {
                uiCamera = CanvasManager.instance.uiCamera;

                screenWidth = Screen.width;
                screenHeight = Screen.height;

                for (int i = 0; i < opcPanelList.Count; i++)
                {
                    opcPanelList[i].UpdateDisplay();
                }

                playerPanel.UpdateDisplay();

                // Positions are recomputed at most once per second; a panel only changes place or
                // visibility here.
                if (Time.unscaledTime > nextLifebarCheckTime)
                {
                    nextLifebarCheckTime = Time.unscaledTime + 1f;
                    // RemoveAll drops entries for which the predicate returns true, and updates
                    // the survivors as a side effect.
                    npcPanelList.RemoveAll(RemoveCheckAndUpdate);
                    portalPanelList.RemoveAll(RemoveCheckAndUpdate);
                    opcPanelList.RemoveAll(RemoveCheckAndUpdate);
                    UpdatePanel(playerPanel);
                }
            }
        }

        /// <summary>
        /// Returns true for a panel that is already destroyed, or whose owner is gone (after
        /// destroying it); otherwise repositions the panel and keeps it.
        /// </summary>
        private bool RemoveCheckAndUpdate(OverheadPanelAbstract panel)
        {
            if (!panel)
            {
                return true;
            }
            else if (!panel.existOwner)
            {
                Destroy(panel.gameObject);
                return true;
            }
            UpdatePanel(panel);
            return false;
        }

        /// <summary>
        /// パネルを更新
        /// </summary>
        private void UpdatePanel(OverheadPanelAbstract panel)
        {
            if (!panel.dispEnable)
            {
                if (panel.gameObject.activeSelf)
                {
                    panel.gameObject.SetActive(false);
                }
                return;
            }

            // Needs mainCamera, screenWidth and screenHeight from the current LateUpdate.
            tempScreenPos = mainCamera.WorldToScreenPoint(panel.position3D);

            // 画面に映ってなければ非表示
            if (tempScreenPos.z > 0 && 0 <= tempScreenPos.x && tempScreenPos.x <= screenWidth &&
                0 <= tempScreenPos.y && tempScreenPos.y <= screenHeight)
            {
                // Converts the screen point into local coordinates of this panel's rect, using the
                // UI camera; if that fails, the panel is hidden.
                if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, tempScreenPos, uiCamera, out tempRectTransPos))
                {
                    if (!panel.gameObject.activeSelf)
                    {
                        panel.gameObject.SetActive(true);
                    }

                    if (panel.lerpPosition)
                    {
                        // The step is a per-frame factor; at 60 fps, 1/60 × 10 ≈ 0.17 moves the
                        // panel about 17% of the way to the target.
                        panel.rectTransform.anchoredPosition = Vector2.Lerp(panel.rectTransform.anchoredPosition, tempRectTransPos, Time.unscaledDeltaTime * 10);
                    }
                    else
                    {
                        panel.rectTransform.anchoredPosition = tempRectTransPos;
                    }
                }
                else if (panel.gameObject.activeSelf)
                {
                    panel.gameObject.SetActive(false);
                }
            }
            else if (panel.gameObject.activeSelf)
            {
                panel.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// NPC用パネルを追加
        /// </summary>
        public OverheadPanelNPC AddPanelNPC(NPCController controller)
        {
            OverheadPanelNPC panel = OverheadPanelNPC.Create(controller, npcPanelRoot);
            // New panels start hidden; they appear only once the next timed pass finds them on
            // screen.
            panel.gameObject.SetActive(false);
            npcPanelList.Add(panel);
            return panel;
        }

        /// <summary>
        /// ポータル用パネルを追加
        /// </summary>
        public OverheadPanelPortal AddPanelPortal(PortalController controller)
        {
            OverheadPanelPortal panel = OverheadPanelPortal.Create(controller, portalPanelRoot);
            panel.gameObject.SetActive(false);
            portalPanelList.Add(panel);
            return panel;
        }

        /// <summary>
        /// OPC用パネルを追加
        /// </summary>
        public OverheadPanelFPC AddPanelOPC(FieldPlayerController controller)
        {
            OverheadPanelFPC panel = OverheadPanelFPC.Create(controller, opcPanelRoot);
            panel.gameObject.SetActive(false);
            opcPanelList.Add(panel);
            return panel;
        }

        /// <summary>  
        /// プレイヤー用ライフバーを生成
        /// </summary>
        public OverheadPanelFPC AddPanelPC(FieldPlayerController controller)
        {
            // Parented directly to this panel's root rect rather than a sub-root; calling again
            // replaces the reference without destroying the earlier panel.
            playerPanel = OverheadPanelFPC.Create(controller, rectTransform);
            playerPanel.gameObject.SetActive(false);
            return playerPanel;
        }
    }
}
