using UnityEngine;

namespace Designer
{
  /// <summary>
  /// Evaluates one curve over the time since Start; subclasses apply Value to what they drive.
  /// </summary>
  public class AnimationCurveController : MonoBehaviour
  {
    //----------------------------------------
    [Header("アニメーションカーブ")]
    [SerializeField]
    private AnimationCurve Curve = new AnimationCurve();
    private float StartTime;
    //----------------------------------------
    public float Value { get; private set; }
    //----------------------------------------
    protected virtual void Start()
    {
      StartTime = Time.time;
      Value = Curve.Evaluate(0f);
    }
    //----------------------------------------
    protected virtual void Update()
    {
      Value = Curve.Evaluate(Time.time - StartTime);
    }
  }
}
