/*
 * Connects a placed room furniture item to its data record, and shows that item's name as a
 * floating UI label that follows the object on screen. Assigning furniture caches its element,
 * writes the name into the label and, for pattern items, takes the label height. Awake must run
 * before that assignment, because it creates the label. The label is parented to a UI anchor, not
 * to this object, so OnDestroy removes it separately. The object's child transforms tagged
 * "Location" serve as numbered locations, and SetCollider sizes a trigger box from the element's
 * data.
 */
using UnityEngine;
using System.Collections.Generic;
using GuildRoom;

namespace GuildRoomEdit
{
    public class FurnitureObject : MonoBehaviour
    {
        private GuildRoom.Furniture m_furniture;
        public GuildRoom.Furniture furniture
        {
            get { return m_furniture; }
            set
            {
                m_furniture = value;
                m_furniture_element = m_furniture.furniture_element;
                if (m_furniture_element != null)
                {
                    m_name_label.text = m_furniture_element.name;
                    // Only pattern elements set the height, so other furniture keeps the previous
                    // value, which is 0 on a fresh object.
                    if (m_furniture_element.is_pattern) m_height = m_furniture_element.name_height;
                }
            }
        }
        private FurnitureElement m_furniture_element { get; set; }
        public FurnitureElement furniture_element { get { return m_furniture_element; } }

	    /// <summary>
	    /// Scans the object and all its descendants again on every read, counting transforms tagged
	    /// "Location".
	    /// </summary>
	    public int location_count { get { var result = 0; CommonApiBase.DoActionRecursivelyChildren(t => { if (t.tag == "Location") { ++result; } }, transform); return result; } }
        public Transform[] locations { get { var result = new List<Transform>(); CommonApiBase.DoActionRecursivelyChildren(t => { if (t.tag == "Location") { result.Add(t); } }, transform); return result.ToArray(); } }
        /// <summary>
        /// Numbering starts at 1, so location_no 1 returns the first "Location" transform in
        /// traversal order. Numbers above the count return null.
        /// </summary>
        public Transform GetLocation(int location_no) { var locations = this.locations; if (locations == null || location_no > locations.Length) return null; return locations[location_no - 1]; }

        /* 足場設定を行っているか */
        public bool on_pedestal { get { return transform.parent.tag == "FurniturePedestal";} }
        
        private float m_height;
        public float height { get { return m_height; } }

        private UILabel m_name_label;
        /// <summary>
        /// Also enables or disables this component, so Update stops moving the label while it is
        /// hidden.
        /// </summary>
        public bool name_active { set { m_name_label.gameObject.SetActive(value); enabled = value; } }

        public Vector3 target_effect_position { get {
            if (m_furniture_element == null) return transform.position;
            Vector3 result = m_furniture_element.marker_position;
            Quaternion rotation = transform.localRotation;
            Vector3 eulerAngles = rotation.eulerAngles;
            // Only the yaw of the local rotation turns the marker offset. For example, marker
            // (1,0,0) at yaw 90 becomes (0,0,-1) before it is added to the world position.
            result = (Quaternion.AngleAxis(eulerAngles.y, Vector3.up) * result);

            return transform.position + result;
        } }

        void Awake()
        {
            // The label lives under the bottom-left UI anchor and stays hidden until name_active
            // is set to true.
            m_name_label = UGUI.UIUtil.CreateTextLabel(UIManager.AnchorBottomLeft.gameObject);
            m_name_label.transform.localScale = new Vector3(20,20,1);
            m_name_label.effectStyle = UILabel.Effect.Shadow;

            m_name_label.text = string.Empty;
            m_name_label.name = "Label";
            m_name_label.gameObject.SetActive(false);
            m_name_label.color = Color.cyan;
            m_name_label.effectColor = new Color(0.3f, 0.3f, 0.3f, 1f);
        }

        public void SetCollider()
        {
            var furnitureElement = m_furniture.furniture_element;
            if (furnitureElement != null)
            {
                var collider = gameObject.GetComponent<BoxCollider>();
                // An existing BoxCollider is reused, so calling this again only resizes it.
                // Nothing changes when the element is null.
                if (collider == null) collider = gameObject.AddComponent<BoxCollider>();
                collider.isTrigger = true;
                collider.size = furnitureElement.collider_size;
                collider.center = furnitureElement.collider_center;
            }
        }

        void Update()
        {
            var position = transform.position;
            // Raises the anchor point by the name height, projects it to screen space, converts it
            // to UI-root coordinates, then lifts it 4 more units.
            position.y += m_height;
            position = GameSystemBase.GetPositionOnUIRoot(Camera.main.WorldToScreenPoint(position));
            position.y += 4;
            position.z = 10;
            m_name_label.transform.localPosition = position;
        }
        void OnDestroy()
        {
            if (m_name_label != null)
            {
                Destroy(m_name_label.gameObject);
            }
        }
    }
}
