/*
 * Clears the existing points of the assigned TrailRenderer each time this component is enabled; if
 * no renderer is assigned, it does nothing.
 */
using UnityEngine;

public class FixedTrailIssue : MonoBehaviour
{
  [SerializeField]
  private TrailRenderer _targetTrailRenderer;
  //--------------------------------
  public TrailRenderer targetTrailRenderer
  {
    get
    {
      return _targetTrailRenderer;
    }
    set
    {
      _targetTrailRenderer = value;
    }
  }
  //--------------------------------
  void OnEnable()
  {
    if (targetTrailRenderer)
    {
      while (true)
      {
        targetTrailRenderer.Clear();
        break;
      }
    }
  }
}
