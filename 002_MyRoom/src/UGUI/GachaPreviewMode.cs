/*
 * Groups the avatar, pet and furniture viewers used for gacha previews and switches which one is
 * shown. Each Boot method enables one viewer and disables the other two through the Enabled
 * setters, and StopAllViewer disables all three. Every setter tests its viewer with Unity's
 * implicit bool, so an unassigned or destroyed viewer is skipped without error. DestoryAllViewer
 * destroys the viewers' GameObjects but keeps the references, so later Boot calls skip those
 * viewers once the destruction has completed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI {
    public class GachaPreviewMode : MonoBehaviour {

        [SerializeField]
        private RenderBaseBehaviour renderBase;

        [SerializeField]
        private AvatarViewer avatarViewer;

        [SerializeField]
        private PetViewer petViewer;

        [SerializeField]
        private FurnitureViewer furnitureViewer;

        public RenderBaseBehaviour RenderBase {
            get {
                return (this.renderBase);
            }
        }

        /// <summary>
        /// Because these setters exist, other code can swap in a different viewer at runtime; the
        /// Enabled setters and Boot methods then act on the replacement.
        /// </summary>
        public AvatarViewer AvatarViewer {
            get {
                return (this.avatarViewer);
            }
            set {
                this.avatarViewer = value;
            }
        }

        public PetViewer PetViewer {
            get {
                return (this.petViewer);
            }
            set {
                this.petViewer = value;
            }
        }

        public FurnitureViewer FurnitureViewer {
            get {
                return this.furnitureViewer;
            }
            set {
                this.furnitureViewer = value;
            }
        }

        public bool AvatarViewerEnabled {
            set {
                if (this.AvatarViewer) {
                    this.AvatarViewer.IsEnabledPreview = value;
                }
            }
        }

        public bool PetViewerEnabled {
            set {
                if (this.PetViewer) {
                    // The pet viewer is switched through IsEnableModel, while the avatar and
                    // furniture viewers use IsEnabledPreview.
                    this.PetViewer.IsEnableModel = value;
                }
            }
        }

        public bool FurnitureViewerEnabled {
            set {
                if (this.FurnitureViewer) {
                    this.FurnitureViewer.IsEnabledPreview = value;
                }
            }
        }

        /// <summary>
        /// Each setter touches a separate viewer, so their order does not matter. A missing viewer
        /// is left unchanged while the others are still switched.
        /// </summary>
        public void BootAvatarViewer() {

            this.AvatarViewerEnabled = true;
            this.PetViewerEnabled = false;
            this.FurnitureViewerEnabled = false;

        }

        public void BootPetViewer() {

            this.AvatarViewerEnabled = false;
            this.PetViewerEnabled = true;
            this.FurnitureViewerEnabled = false;

        }

        public void BootFurnitureViewer() {

            this.AvatarViewerEnabled = false;
            this.PetViewerEnabled = false;
            this.FurnitureViewerEnabled = true;

        }

        public void StopAllViewer() {

            this.AvatarViewerEnabled = false;
            this.PetViewerEnabled = false;
            this.FurnitureViewerEnabled = false;

        }

        /// <summary>
        /// Object.Destroy takes effect at the end of the frame, so these references still test true
        /// for the rest of this frame. Destroying the GameObject also removes every other component
        /// on that object and its children.
        /// </summary>
        public void DestoryAllViewer() {

            if (this.AvatarViewer) {
                Object.Destroy(this.AvatarViewer.gameObject);
            }
            if (this.PetViewer) {
                Object.Destroy(this.PetViewer.gameObject);
            }
            if (this.FurnitureViewer) {
                Object.Destroy(this.FurnitureViewer.gameObject);
            }

        }

    }

}
