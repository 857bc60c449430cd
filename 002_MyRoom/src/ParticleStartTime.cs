/*
 * Each time the object is enabled, starts a loop that plays this object's ParticleSystem every
 * m_waitTime_Second seconds.
 */
using UnityEngine;
using System.Collections;

public class ParticleStartTime : MonoBehaviour {

    [SerializeField]
    private float m_waitTime_Second;

    private void OnEnable()
    {
        StartCoroutine(StartParticle());
    }

    IEnumerator StartParticle()
    {
        while (true)
        {
            yield return new WaitForSeconds(m_waitTime_Second);
            GetComponent<ParticleSystem>().Play();         
        }
    }
}
