/*
 * Each frame, writes the Value of the base AnimationCurveController into a renderer material's
 * _Cutoff shader property. The base Start and Update run first.
 */
using UnityEngine;

namespace Designer
{
  public class DissolveAnimationController : AnimationCurveController
  {
    //----------------------------------------
    private Material DissolveMaterial;
    private int _Cutoff;
    private float CutoffValue;
    //----------------------------------------
    protected override void Start()
    {
      base.Start();
      while (true)
      {
        // Reading Renderer.material gives this renderer its own material instance, and OnDestroy
        // destroys that instance.
        DissolveMaterial = GetComponentInChildren<Renderer>().material;
        if (!DissolveMaterial)
        {
          break;
        }
        _Cutoff = Shader.PropertyToID("_Cutoff");
        break;
      }
    }
    //----------------------------------------
    protected override void Update()
    {
      base.Update();
      while (true)
      {
        if (!DissolveMaterial)
        {
          break;
        }
        // Value is clamped, so 1.3 writes 1 and -0.2 writes 0.
        DissolveMaterial.SetFloat(_Cutoff, Mathf.Clamp(Value, 0f, 1f));
        return;
      }
    }
    //----------------------------------------
    private void OnDestroy()
    {
      if (DissolveMaterial)
      {
        Destroy(DissolveMaterial);
      }
    }
  }
}
