/*
 * Adds a random turn to the current orientation, in local space as Transform.Rotate defaults to.
 * Each axis angle is drawn from the x-to-y span of its range vector.
 */
using UnityEngine;

public class RandomRotationStart : MonoBehaviour {

    [SerializeField]
    private Vector2 m_xRotationRange;
    [SerializeField]
    private Vector2 m_yRotationRange;
    [SerializeField]
    private Vector2 m_zRotationRange;
    
    //生成時にランダムな回転角分回転する
	void Awake ()
    {
        transform.Rotate(Random.Range(m_xRotationRange.x, m_xRotationRange.y),
                         Random.Range(m_yRotationRange.x, m_yRotationRange.y),
                         Random.Range(m_zRotationRange.x, m_zRotationRange.y));
	}
}
