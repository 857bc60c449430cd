/*
 * Shows an edit panel for one selected piece of furniture. It has move, removal and accessory
 * buttons that change windows through a shared factory, a close button, and its own preview camera
 * that frames the furniture. Awake sets the button labels, attaches a ChangeWindowComponent to
 * each action button and builds the camera under a free-standing pivot. SetWindowFactory depends
 * on those components, so it must run after Awake. SetFurniture aims the camera, chooses which
 * buttons to show and places a marker effect, while Start links the buttons to this panel and sets
 * focus. OnDestroy removes the pivot, the camera and the effect, since none of them is parented to
 * the panel.
 */
using UnityEngine;

namespace FurnitureControl
{
    public class FurnitureEditWindow : UiPanelControl
    {
        public static readonly string kResourcePath = "Resources/UiParts/FurnitureEditWindow";

        [SerializeField] UILabel m_left_title_label;
        [SerializeField] UILabel m_move_button_label;
        [SerializeField] UILabel m_removal_button_label;
        [SerializeField] UILabel m_accessory_button_label;
        [SerializeField] UILabel m_close_button_label;
        [SerializeField] UILabel m_right_title_label;
        /// <summary>
        /// Instantiated once in Awake as the preview camera; the two transforms below mark the
        /// corners of the screen area the preview is fitted to.
        /// </summary>
        [SerializeField] GameObject m_camera_prefab;
        [SerializeField] Transform m_top_left;
        [SerializeField] Transform m_bottom_right;

        Camera m_camera;
        /// <summary>
        /// Root object that holds the preview camera, so moving or rotating it carries the camera's
        /// local offset along with the furniture.
        /// </summary>
        GameObject    m_camera_pivot;
        /// <summary>
        /// Created on the first SetFurniture call and only moved on later calls.
        /// </summary>
        EffectController m_target_effect;
        /// <summary>
        /// Replaced each time UpdateFocus runs, so at most one focus object is kept.
        /// </summary>
        UIFocusableComponent m_focus;

        protected override void Awake()
        {
            base.Awake();

            // Each label sits on a child of its button, so parent.gameObject is the clickable
            // button; the second argument of Set differs for each of the three buttons.
            m_move_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(this.gameObject, 1);
            m_removal_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(this.gameObject, 2);
            m_accessory_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(this.gameObject, 4);

            m_close_button_label.text = StringTable.GetStringTable(StringTable.TableData.TABLE_0000_COMMON_CLOSE);
            m_left_title_label.text   = StringTable.GetStringTable(StringTable.TableData.TABLE_4867_CUSTOMDATA_INDOOR_FURNITURE_INFO_TITLE);
            m_move_button_label.text  = StringTable.GetStringTable(StringTable.TableData.TABLE_4749_CUSTOMDATA_INDOOR_FURNITURE_CHANGE_DIRECTION);
            m_removal_button_label.text = StringTable.GetStringTable(StringTable.TableData.TABLE_4750_CUSTOMDATA_INDOOR_FURNITURE_WITHDRAWAL);
            m_accessory_button_label.text = StringTable.GetStringTable(StringTable.TableData.TABLE_4868_CUSTOMDATA_INDOOR_FURNITURE_ACCUCARY_DIRECTION);

            // The camera is not a child of the panel, so destroying the panel does not remove it;
            // OnDestroy destroys the pivot for that reason.
            m_camera = Instantiate(m_camera_prefab).GetComponent<Camera>();
            m_camera_pivot = new GameObject("Camera Pivot");
            m_camera.transform.parent = m_camera_pivot.transform;

            // Only a camera prefab that carries a UIViewport is fitted to the anchors; if the
            // common canvas is not found, sourceCamera stays unset.
            var viewport = m_camera.GetComponent<UIViewport>();
            if (viewport != null)
            {
                viewport.topLeft = m_top_left;
                viewport.bottomRight = m_bottom_right;
                var ui_root = GameObject.Find(GameConstants.UI_ROOT_PATH + "/CommonParts_Canvas");
                if (ui_root != null)
                    viewport.sourceCamera = ui_root.GetComponent<Camera>();
            }
        }

        /// <summary>
        /// Looks up the components added in Awake, so calling this before Awake gives a null
        /// reference.
        /// </summary>
        public void SetWindowFactory(IWindowFactory factory)
        {
            m_move_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
            m_removal_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
            m_accessory_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
        }

        /// <summary>
        /// A null object or a null furniture element returns early and leaves the labels, buttons
        /// and camera as they were.
        /// </summary>
        public void SetFurniture(GuildRoomEdit.FurnitureObject furniture_object)
        {
            if (furniture_object == null)
                return;

            var furniture_element = furniture_object.furniture.furniture_element;
            if (furniture_element == null)
                return;

            m_right_title_label.text = furniture_element.name;
            // The move button shows only when neither of the two low bits of placement_category is
            // set: a value of 0x04 shows it, while 0x01 or 0x02 hides it.
            m_move_button_label.transform.parent.gameObject.SetActive((furniture_element.placement_category & 0x03) == 0);

            var preview_element = furniture_element.preview_element;
            if (preview_element != null)
                preview_element.PreviewSetting(m_camera);

            // Runs only if the category check left the button visible, so a pedestal can hide the
            // button but never bring it back.
            if (m_move_button_label.transform.parent.gameObject.activeSelf)
                m_move_button_label.transform.parent.gameObject.SetActive(!furniture_object.on_pedestal);
            // The accessory button needs at least one location; a count of 0 hides it.
            m_accessory_button_label.transform.parent.gameObject.SetActive(furniture_object.location_count > 0);

            // Scales the offset set by PreviewSetting, only right after a fresh PreviewSetting.
            if (preview_element != null)
                m_camera.transform.localPosition *= 1.5f;
            // The position and rotation are copied together, so the scaled offset points the same
            // way relative to the furniture whatever its facing.
            m_camera_pivot.transform.position = furniture_object.transform.position;
            m_camera_pivot.transform.eulerAngles = furniture_object.transform.eulerAngles;

            if (m_target_effect != null)
            {
                m_target_effect.transform.position = furniture_object.target_effect_position;
            }
            else
            {
                // The effect arrives through a callback; autoDestroy is turned off so the effect
                // lasts until OnDestroy removes it.
                EffectManager.StartEffect((EffectController effect) =>
                {
                    m_target_effect = effect;
                    m_target_effect.autoDestroy = false;
                    m_target_effect.transform.position = furniture_object.target_effect_position;
                }, KnownEffectName.HIRATO, -1f, 0f);
            }
        }

        void Start()
        {
            // The close button's destroy target is the panel's parent, not the panel itself.
            m_close_button_label.transform.parent.gameObject.AddComponent<CloseWindowComponent>().destroy_object = this.transform.parent.gameObject;
            m_move_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            m_removal_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            m_accessory_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            m_close_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

            UpdateFocus();
        }

        /// <summary>
        /// Clicks on objects without a ButtonCommandComponent do nothing.
        /// </summary>
        public override void OnChildClick(GameObject component)
        {
            var cmd = component.GetComponent<ButtonCommandComponent>();
            if (cmd != null)
                cmd.Execute();
        }

        /// <summary>
        /// The back key acts exactly like clicking the close button.
        /// </summary>
        public override void OnBackKey()
        {
            OnChildClick(m_close_button_label.transform.parent.gameObject);
        }

        void UpdateFocus()
        {
            // Focus order is move, removal, accessory, close.
            var components = new GameObject[]
            {
                m_move_button_label.transform.parent.gameObject,
                m_removal_button_label.transform.parent.gameObject,
                m_accessory_button_label.transform.parent.gameObject,
                m_close_button_label.transform.parent.gameObject
            };
            if (m_focus != null)
                Destroy(m_focus.gameObject);
            m_focus = UIFocusableComponent.CreateAndSetFocus(components, UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
        }

        private void OnDestroy()
        {
            // DestroyImmediate on the pivot also removes the camera, which is its child.
            if (m_camera_pivot != null)
                GameObject.DestroyImmediate(m_camera_pivot);
            if (m_target_effect != null)
                EffectManager.inst.RemoveEffect(m_target_effect);
        }
    }
}
