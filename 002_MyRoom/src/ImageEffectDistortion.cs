using System;
using UnityEngine;

/// <summary>
/// 歪みを表現するエフェクトコンポーネント.
/// </summary>
[ExecuteInEditMode]
public class ImageEffectDistortion : ImageEffectFoundation
{
  [SerializeField, Range(0.0f, 50.0f)]
  private float PowerX;	/// <summary> 歪んだ床の強度. </summary>
  [SerializeField, Range(0.0f, 1.0f)]
  private float WidthX;	/// <summary> 歪んだ床の歪み範囲. </summary>
  [SerializeField, Range(0.0f, 10.0f)]
  private float SpeedX;	/// <summary> 歪んだ床の歪み速度. </summary>
  [SerializeField, Range(0.0f, 50.0f)]
  private float PowerY;	/// <summary> 歪んだ床の強度. </summary>
  [SerializeField, Range(0.0f, 1.0f)]
  private float WidthY;	/// <summary> 歪んだ床の歪み範囲. </summary>
  [SerializeField, Range(0.0f, 10.0f)]
  private float SpeedY;	/// <summary> 歪んだ床の歪み速度. </summary>

  /// <summary>
  /// シェーダーのパス.
  /// 継承先で設定しなければならない.（エラー）
  /// </summary>
  protected override string ShaderPath
  {
    // Loaded from Resources; if the shader is missing or unsupported, the base Awake disables this
    // component.
    get { return "Shader/Effect_Distortion"; }	//ゆがみ表現
  }

  #region MonoBehaviour method.

  /// <summary>
  /// 生成時に呼ばれる、初期化.
  /// </summary>
  protected override void AwakeImageEffect()
  {
    // Pushes the field values at Awake, and again from Setup. For a component added by SetBegin,
    // the Awake push runs before Setup assigns the new values.
    EffectMaterial.SetFloat("_ScrollPowerX", PowerX);
    EffectMaterial.SetFloat("_ScrollWidthX", WidthX);
    EffectMaterial.SetFloat("_ScrollSpeedX", SpeedX);
    EffectMaterial.SetFloat("_ScrollPowerY", PowerY);
    EffectMaterial.SetFloat("_ScrollWidthY", WidthY);
    EffectMaterial.SetFloat("_ScrollSpeedY", SpeedY);
  }

  /// <summary>
  /// 毎ピクセル描画時.
  /// </summary>
  protected override void RenderImageEffect()
  {
  }

  #endregion

  /// <summary>
  /// エフェクトを使用する際のデータ設定.
  /// （継承先で使用する.）
  /// </summary>
  /// <param name="power_x">歪み強度.</param>
  /// <param name="width_x">歪み幅.</param>
  /// <param name="speed_x">歪み速度.</param>
  /// <param name="power_y">歪み強度.</param>
  /// <param name="width_y">歪み幅.</param>
  /// <param name="speed_y">歪み速度.</param>
  public void Setup(
    float power_x, float width_x, float speed_x,
    float power_y, float width_y, float speed_y)
  {
    // Values are stored as given; the Range attributes limit only the inspector, not this call.
    PowerX = power_x;
    PowerY = power_y;
    WidthX = width_x;
    WidthY = width_y;
    SpeedX = speed_x;
    SpeedY = speed_y;
    if (EffectMaterial != null)
    {
      AwakeImageEffect();
    }
    // Restarts the animation timing, so a repeated SetBegin on an existing component starts over
    // from zero.
    ResetAnim();
  }

  #region Static method.

  /// <summary>
  /// エフェクト開始処理.
  /// </summary>
  /// <param name="power_x">歪み強度.</param>
  /// <param name="width_x">歪み幅.</param>
  /// <param name="speed_x">歪み速度.</param>
  /// <param name="power_y">歪み強度.</param>
  /// <param name="width_y">歪み幅.</param>
  /// <param name="speed_y">歪み速度.</param>
  public static void SetBegin(
    float power_x, float width_x, float speed_x,
    float power_y, float width_y, float speed_y)
  {
    // The arguments are captured by the delegate and applied to either the existing component or a
    // newly added one.
    SetBegin(delegate(ImageEffectDistortion comp)
    {
      comp.Setup(power_x, width_x, speed_x, power_y, width_y, speed_y);
    });
  }

  /// <summary>
  /// エフェクト終了処理.
  /// </summary>
  public static void SetFinish()
  {
    // Destruction is deferred until the end of the frame, so the effect still renders for the
    // current frame.
    ImageEffectFoundation.SetFinish<ImageEffectDistortion>();
  }

  #endregion
}
