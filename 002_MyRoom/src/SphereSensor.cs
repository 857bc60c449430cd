using UnityEngine;

/// <summary>
/// Finds the nearest collider in a sphere that passes a caller-given filter.
/// </summary>
public class SphereSensor : IObjectSensor {
    //Position/position of the detection target
    private Vector3 m_position = Vector3.zero;
    //Radius/radius of the detection target
    private float m_radius = 0;

    /// <summary>
    /// The constructor of the spherical sensor.
    /// </summary>
    /// <param name="position">Position/position of the detection target</param>
    /// <param name="radius">Radius/radius of the detection target</param>
    public SphereSensor(Vector3 position, float radius) {
        m_position = position;
        m_radius = radius;
    }

    /// <summary>
    /// Position/position of the detection target
    /// </summary>
    public Vector3 position {
        get {
            return m_position;
        }
        set {
            m_position = value;
        }
    }

    /// <summary>
    /// Radius/radius of the detection target
    /// </summary>
    public float radius {
        get {
            return m_radius;
        }
        set {
            m_radius = value;
        }
    }
    
    /// <summary>
    /// Acquire the detected game object closest to your own position by an overlap sphere.
    /// </summary>
    /// <param name="dst">The filter that expresses the condition that you can detect a game object.</param>
    /// <returns>Return game object nearest to own position. If it is not detected, it returns null.</returns>
    public GameObject GetObject(System.Predicate<GameObject> dst) {
        GameObject result = null;

        Collider[] colliders = Physics.OverlapSphere(m_position, m_radius);
        // Starts just beyond the squared radius so any collider centre within the radius can win;
        // e.g. radius 2 starts at 5.
        float distance = m_radius * m_radius + 1.0f;

        for (int i = colliders.Length - 1; i >= 0; i--) {
            // Measures from the collider's transform position, not its surface, so a large
            // collider whose centre lies outside the radius can still be rejected.
            Vector3 difference = colliders[i].transform.position - m_position;
            float difference_length = difference.sqrMagnitude;

            // The filter runs only for closer candidates, which saves calls; on equal distance the
            // first one checked wins.
            if (distance > difference_length) {
                if (dst(colliders[i].gameObject)) {
                    result = colliders[i].gameObject;
                    distance = difference_length;
                }
            }
        }

        return result;
    }
}
