/*
 * Shows a focus icon over a target collider to guide the player, and keeps the icon on the target
 * every frame. Create instantiates the panel prefab and calls Init. Because Init sets DockPosition
 * back to Center and DestroyWhenHidden to false, callers must set those after Create. While the
 * target is active, Update places the panel at a dock point on the collider's world bounds;
 * otherwise it hides the icon. The panel destroys itself when Duration runs out, when a shown
 * target hides with DestroyWhenHidden set, or, through LateUpdate, once the collider is gone.
 */
using UnityEngine;

namespace Torrelix.AutoGuide
{
    public class UIAutoGuideFocus : UiPanelControl
    {
        public GameObject FocusTarget
        {
            get
            {
                return focusTargetCollider.gameObject;
            }
        }

        [SerializeField]
        UISprite focusIcon;

        /// <summary>
        /// Found on the target in Init. Unity's null check is also true for a destroyed collider,
        /// and in either case LateUpdate destroys the panel.
        /// </summary>
        Collider focusTargetCollider;

        /// <summary>
        /// When true, the panel destroys itself the first time its target goes inactive after
        /// having been shown.
        /// </summary>
        public bool DestroyWhenHidden = false;
        /// <summary>
        /// Set on every visible frame, so a target that starts hidden does not trigger
        /// DestroyWhenHidden before it ever appears.
        /// </summary>
        bool shownOnce;
        /// <summary>
        /// Seconds counted only while the target is visible, so time spent hidden does not use up
        /// Duration.
        /// </summary>
        float currentTime;


        public static UIAutoGuideFocus Create(Transform focusTarget)
        {
            var panel = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "AutoGuide/UIAutoGuideFocus").GetComponent<UIAutoGuideFocus>();
            panel.Init(focusTarget);

            return panel;
        }

        void Init(Transform focusTarget)
        {
            DestroyWhenHidden = false;
            shownOnce = false;
            
            transform.localRotation = Quaternion.identity;
            
            var tweeners = focusIcon.GetComponents<UITweener>();
            for(int i = 0; i < tweeners.Length; ++i)
            {
                var t = tweeners[i];

                t.Reset(false);
            }

            // Puts the panel 3 below the target's local z. Update replaces the whole world
            // position once the target is visible.
            transform.SetLocalPosZ(focusTarget.localPosition.z - 3);

            focusTargetCollider = focusTarget.GetComponent<Collider>();
            
            currentTime = 0;
            DockPosition = DockType.Center;
        }

        public enum DockType
        {
            TopLeft,
            Top,
            TopRight,

            Left,
            Center,
            Right,

            BottomLeft,
            Bottom,
            BottomRight,
        }

        /// <summary>
        /// Zero or any negative value means no time limit; -1 is the default.
        /// </summary>
        public float Duration = -1;

        public DockType DockPosition = DockType.Center;

        /// <summary>
        /// Fractions 0.1, 0.5 and 0.9 of the bounds pick left, center or right on x and bottom,
        /// center or top on y. z is 0.01 below the bounds' minimum z. Example: bounds min (0,0,5)
        /// and size (2,4,1) with TopRight give (1.8, 3.6, 4.99).
        /// </summary>
        void Update()
        {
            if (focusTargetCollider != null
                && focusTargetCollider.gameObject.activeInHierarchy)
            {
                if (Duration > 0)
                {
                    currentTime += Time.deltaTime;

                    if (currentTime >= Duration)
                    {
                        // Returning here keeps the rest of Update from running on the panel's last
                        // frame.
                        Destroy(gameObject);
                        return;
                    }
                }

                shownOnce = true;
                var bounds = focusTargetCollider.bounds;
                Vector3 pos;


                switch (DockPosition)
                {
                    case DockType.TopLeft:
                        pos = new Vector3(
                            bounds.min.x + bounds.size.x * 0.1f, 
                            bounds.min.y + bounds.size.y * 0.9f,
                            bounds.min.z - 0.01f
                            );

                        break;
                case DockType.Top:
                        pos = new Vector3(
                            bounds.center.x,
                            bounds.min.y + bounds.size.y * 0.9f,
                            bounds.min.z - 0.01f
                            );
                        break;
                case DockType.TopRight:
                        pos = new Vector3(
                            bounds.min.x + bounds.size.x * 0.9f,
                            bounds.min.y + bounds.size.y * 0.9f,
                            bounds.min.z - 0.01f
                            );
                        break;

                    case DockType.Left:
                        pos = new Vector3(
                            bounds.min.x + bounds.size.x * 0.1f,
                            bounds.center.y,
                            bounds.min.z - 0.01f
                            );
                        break;
                    case DockType.Center:
                        pos = new Vector3(
                            bounds.center.x, 
                            bounds.center.y, 
                            bounds.min.z - 0.01f
                            );
                        break;
                    case DockType.Right:
                        pos = new Vector3(
                            bounds.min.x + bounds.size.x * 0.9f,
                            bounds.center.y,
                            bounds.min.z - 0.01f);
                        break;

                case DockType.BottomLeft:
                        pos = new Vector3(
                            bounds.min.x + bounds.size.x * 0.1f,
                            bounds.min.y + bounds.size.y * 0.1f,
                            bounds.min.z - 0.01f
                            );
                        break;
                case DockType.Bottom:
                        pos = new Vector3(
                            bounds.center.x,
                            bounds.min.y + bounds.size.y * 0.1f,
                            bounds.min.z - 0.01f
                            );
                        break;
                case DockType.BottomRight:
                        pos = new Vector3(
                            bounds.min.x + bounds.size.x * 0.9f,
                            bounds.min.y + bounds.size.y * 0.1f,
                            bounds.min.z - 0.01f
                            );
                        break;
                    // Any value outside the nine named positions falls back to the Center
                    // placement.
                    default:
                        pos = new Vector3(
                            bounds.center.x, 
                            bounds.center.y, 
                            bounds.min.z - 0.01f
                            );
                        break;
                }


                transform.position = pos;

                focusIcon.gameObject.SetActive(true);
            }
            else
            {
                // Only the icon is hidden and the panel stays alive, so it reappears when the
                // target becomes active again unless DestroyWhenHidden removes it first.
                focusIcon.gameObject.SetActive(false);

                if (DestroyWhenHidden)
                {
                    // 최초 한번 표현 이후에 파괴
                    if (shownOnce)
                    {
                        Destroy(gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the base panel's LateUpdate first, then removes the panel once the target's
        /// collider is gone; Update alone would only treat that case as hidden.
        /// </summary>
        protected override void LateUpdate()
        {
            base.LateUpdate();

            if (focusTargetCollider == null)
            {
                Destroy(gameObject);
            }            
        }
    }
}
