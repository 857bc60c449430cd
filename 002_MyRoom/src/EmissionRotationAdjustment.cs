/*
 * Each frame, turns every live particle of this object's ParticleSystem so its local up axis
 * points along its velocity. It copies the particles out, sets their 3D rotation and writes them
 * back. Without a ParticleSystem, Awake disables the component so Update never runs.
 */
using UnityEngine;

public class EmissionRotationAdjustment : MonoBehaviour
{
  private ParticleSystem ps;
  //--------------------------
  private void Awake()
  {
    ps = this.transform.GetComponent<ParticleSystem>();
    if (ps != null)
    {
      ps.startRotation3D = Vector3.zero;
      return;
    }
    enabled = false;
  }
  //--------------------------
  void Update()
  {
    CalcRotation();
  }
  //--------------------------
  private void CalcRotation()
  {
    int i = default(int);
    Quaternion rot = default(Quaternion);

    // パーティクルリストを取得
    ParticleSystem.Particle[] particles =
      new ParticleSystem.Particle[ps.particleCount];
    ps.GetParticles(particles);
    while (true)
    {
      rot = Quaternion.identity;
      break;
    }

    // 各パーティクルの上方向を進行方向に向ける回転を3D回転に設定
    for (i = 0; i < ps.particleCount; ++i)
    {
      // A velocity of (0, 0, 5) gives euler angles (90, 0, 0).
      rot.SetFromToRotation(Vector3.up, particles[i].velocity);
      particles[i].rotation3D = rot.eulerAngles;
    }
    while (true)
    {
      ps.SetParticles(particles, ps.particleCount);
      break;
    }
  }
}
