/*
 * Highlights furniture near the player and opens the edit UI when the highlighted piece is tapped.
 * Each frame while the main UI is visible, a 5-unit sphere that follows the player picks a
 * furniture object. The picked object gets name_active and the marker effect. A tap on it hides
 * the main UI, idles the player, builds an edit client from the stored builder, gives the client
 * the furniture and this sensor, and disables the sensor. Disabling clears the highlight.
 */
using UnityEngine;

namespace FurnitureControl
{
    public class FurnitureSensor : MonoBehaviour
    {
        public static readonly string kGameObjectName = "FurnitureSensor";
        GuildRoomEdit.FurnitureObject m_active_furniture;
        GameObject m_marker_effect;
        SphereSensor m_sensor;
        UIClientBuilder m_ui_client_builder;

        /// <summary>
        /// Creates a standalone root object, so the caller owns its lifetime; the builder set here
        /// is needed once a tap opens the editor.
        /// </summary>
        public static FurnitureSensor Create(UIClientBuilder builder)
        {
            var obj = new GameObject(kGameObjectName);
            var sensor = obj.AddComponent<FurnitureSensor>();
            sensor.ui_client_builder = builder;
            return sensor;
        }

        public UIClientBuilder ui_client_builder
        {
            set
            {
                m_ui_client_builder = value;
            }
        }

        // Use this for initialization
        void Start()
        {
            m_sensor = new SphereSensor(PlayerController.inst.transform.position, 5f);

            // The effect is cloned and the original released, so the hidden copy belongs to this
            // sensor; until the callback runs, every marker check skips it.
            EffectManager.StartEffect((EffectController result) =>
            {
                m_marker_effect = GameObject.Instantiate(result.gameObject);
                EffectManager.inst.RemoveEffect(result);
                m_marker_effect.SetActive(false);
            }, KnownEffectName.HIRATO, 0f, 0f);
        }

        // Update is called once per frame
        void Update()
        {
            // Selection stops while the main UI is hidden.
            if (!UIManager.MainUIVisible)
                return;

            m_sensor.position = PlayerController.inst.transform.position;

            // Accepts only furniture objects that are at the root or whose parent lacks the
            // setting tag.
            var current_target = m_sensor.GetObject((GameObject hit_object) =>
            {
                var floor_object = hit_object.GetComponent<GuildRoomEdit.FurnitureObject>();
                if (floor_object == null) return false;
                if (floor_object.transform.parent == null) return true;
                return floor_object.transform.parent.tag != GameConstants.FURNITURE_SETTING_TAG;
            });

            GuildRoomEdit.FurnitureObject next_furniture = null;
            if (current_target != null)
                next_furniture = current_target.GetComponent<GuildRoomEdit.FurnitureObject>();

            // Switching from furniture A to B takes two frames: the first clears A through the
            // else branch, and the second activates B.
            if (m_active_furniture == null && next_furniture != null)
            {
                m_active_furniture = next_furniture;
                m_active_furniture.name_active = true;
                if (m_marker_effect != null)
                {
                    m_marker_effect.transform.position = next_furniture.target_effect_position;
                    m_marker_effect.SetActive(true);
                }
            }
            else if (next_furniture == null || m_active_furniture.gameObject != next_furniture.gameObject)
            {
                if (m_active_furniture != null)
                {
                    m_active_furniture.name_active = false;
                    m_active_furniture = null;
                }
                if (m_marker_effect != null)
                    m_marker_effect.SetActive(false);
            }

            // Only a tap on the highlighted furniture counts; 32f is passed on to TapManager
            // unchanged.
            if (m_active_furniture != null &&
                TapManager.GetTapObject(32f, (GameObject tap_object) =>
                {
                    return tap_object == m_active_furniture.gameObject;
                }) != null)
            {
                UIManager.MainUIVisible = false;
                PlayerController.inst.DoIdling();

                var director = new UIClientDirector();
                var furniture_edit_client = director.Create(m_ui_client_builder);
                furniture_edit_client.SetFurnitureObject(m_active_furniture);
                furniture_edit_client.furniture_sensor = this;

                // Disabling runs OnDisable, which clears the highlight while the editor is open.
                this.enabled = false;
                SceneManager.invalidGamePlay = true;
            }
        }

        /// <summary>
        /// Also reached on destroy, so a highlight never outlives the sensor.
        /// </summary>
        private void OnDisable()
        {
            if (m_active_furniture != null)
            {
                m_active_furniture.name_active = false;
                m_active_furniture = null;
            }
            if (m_marker_effect != null)
                m_marker_effect.SetActive(false);
        }

        private void OnDestroy()
        {
            if (m_marker_effect != null)
                Destroy(m_marker_effect);
        }
    }
}
