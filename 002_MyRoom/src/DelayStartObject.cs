/*
 * Keeps a target object inactive from Start until DelayTime seconds of fixed steps have passed,
 * then activates it.
 */
using UnityEngine;

public class DelayStartObject : MonoBehaviour
{
  //--------------------------------------------
  [SerializeField]
  private GameObject TargetObject;
  [SerializeField]
  private float DelayTime;

  private float elapsedTime;
  //--------------------------------------------
  void Start()
  {
    TargetObject.SetActive(false);
    while (true)
    {
      elapsedTime = 0f;
      break;
    }
  }
  //--------------------------------------------
  void FixedUpdate()
  {
    if (TargetObject.activeSelf)
    {
      return;
    }
    // A DelayTime of zero or less activates the target on the first fixed step. After the delay
    // has run out, a target that is deactivated later is reactivated on the next step.
    if (elapsedTime < DelayTime)
    {
      elapsedTime += Time.fixedDeltaTime;
    }
    else
    {
      TargetObject.SetActive(true);
    }
  }
}
