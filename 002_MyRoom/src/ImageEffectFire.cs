using System;
using UnityEngine;

/// <summary>
/// 炎タイプエフェクトコンポーネント.
/// </summary>
public class ImageEffectFire : ImageEffectFoundation
{
  /// <summary>
  /// Optional inspector texture; if null, AwakeImageEffect loads FireTexPath instead.
  /// </summary>
  [SerializeField]
  private Texture FireTex;	/// <summary> 炎テクスチャ. </summary>
  [SerializeField, Range(0.0f, 8.0f)]
  private float Blend;		/// <summary> テクスチャブレンド比率. </summary>
  [SerializeField, Range(0.0f, 1.0f)]
  private float BorderX;		/// <summary> 横側変形の歪みを開始する境界. </summary>
  [SerializeField, Range(0.0f, 50.0f)]
  private float PowerX;		/// <summary> 横側変形の歪み量. </summary>
  [SerializeField, Range(0.0f, 1.0f)]
  private float WidthX;		/// <summary> 横側変形の歪み範囲. </summary>
  [SerializeField, Range(0.0f, 10.0f)]
  private float SpeedX;		/// <summary> 横側変形の 1 フレームあたりの歪み速度. </summary>
  [SerializeField, Range(-2.0f, 2.0f)]
  private float StreamX;	/// <summary> 横側変形のスクロール速度. </summary>
  [SerializeField, Range(0.0f, 50.0f)]
  private float PowerY;		/// <summary> 縦側変形の歪み量. </summary>
  [SerializeField, Range(0.0f, 1.0f)]
  private float WidthY;		/// <summary> 縦側変形の歪み範囲. </summary>
  [SerializeField, Range(0.0f, 10.0f)]
  private float SpeedY;		/// <summary> 縦側変形の 1 フレームあたりの歪み速度. </summary>
  [SerializeField, Range(-2.0f, 2.0f)]
  private float StreamY;		/// <summary> 縦側変形のスクロール速度. </summary>
  [SerializeField, Range(0.0f, 50.0f)]
  private float GrabPowerX;	/// <summary> テクスチャの歪み量. </summary>
  [SerializeField, Range(0.0f, 1.0f)]
  private float GrabWidthX;	/// <summary> テクスチャの歪み範囲. </summary>
  [SerializeField, Range(0.0f, 10.0f)]
  private float GrabSpeedX;	/// <summary> テクスチャの 1 フレームあたりの歪み速度. </summary>
  [SerializeField, Range(0.0f, 50.0f)]
  private float GrabPowerY;	/// <summary> テクスチャの歪み量. </summary>
  [SerializeField, Range(0.0f, 1.0f)]
  private float GrabWidthY;	/// <summary> テクスチャの歪み範囲. </summary>
  [SerializeField, Range(0.0f, 10.0f)]
  private float GrabSpeedY;	/// <summary> テクスチャの 1 フレームあたりの歪み速度. </summary>
  [SerializeField, Range(0.0f, 1.0f)]
  private float FadeBorder;	/// <summary> フィルターのフェード境界. </summary>
  [SerializeField, Range(0.0f, 1.0f)]
  private float AllFilter;	/// <summary> 全体のフィルター補正値. </summary>
  [SerializeField, Range(0.0f, 1.0f)]
  private float TargetFilter;	/// <summary> フィルター作用させる明るさ. </summary>

  /// <summary>
  /// Also the key in the shared texture cache, so every fire effect reuses one loaded texture.
  /// </summary>
  private const string FireTexPath = "effect/fire0";

  /// <summary>
  /// シェーダーのパス.
  /// 継承先で設定しなければならない.（エラー）
  /// </summary>
  protected override string ShaderPath
  {
    get { return "Shader/Effect_Fire"; }	//ゆがみ表現
  }

  #region MonoBehaviour method.

  /// <summary>
  /// 生成時に呼ばれる、初期化.
  /// </summary>
  protected override void AwakeImageEffect()
  {
    // Only an empty slot triggers the load, so an inspector texture is never replaced.
    if (FireTex == null)
    {
      FireTex = LoadTex(FireTexPath);
    }
    // Fire uses the same _Emissive slot name as the damage effect, but each has its own material.
    EffectMaterial.SetTexture("_Emissive", FireTex);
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
  public void Setup()
  {
    //元に戻す
    Blend = 0.92f;
    // Same vertical distortion numbers as the damage preset; the remaining fields are tuned
    // separately for fire.
    PowerY = 32.5f;
    SpeedX = 7.11f;
    WidthY = 0.121f;
    SpeedY = 2.11f;
    // A negative stream value reverses the scroll direction relative to the damage preset's
    // positive StreamY.
    StreamY = -0.210f;
    FadeBorder = 0.528f;
    AllFilter = 0.528f;	//暗くする
    TargetFilter = 0.057f;
    BorderX = 0.0f; PowerX = 50.0f; WidthX = 0.114f;//これを変えるとバグるゾ
    StreamX = -0.06f;

    GrabPowerX = 6.0f; GrabWidthX = 0.040f; GrabSpeedX = 0.5f;//これを変えるとバグるゾ
    // All three vertical texture-distortion values are zero, so that axis gets no values of its
    // own from this preset.
    GrabPowerY = 0.0f; GrabWidthY = 0.0f; GrabSpeedY = 0.0f;
  }

  #region Static method.

  /// <summary>
  /// エフェクト開始処理.
  /// </summary>
  public static void SetBegin()
  {
    // Reuses a component already on the main camera instead of adding a second one.
    ImageEffectFoundation.SetBegin(delegate(ImageEffectFire comp)
    {
      comp.Setup();
    });
  }

  /// <summary>
  /// エフェクト終了処理.
  /// </summary>
  public static void SetFinish()
  {
    ImageEffectFoundation.SetFinish<ImageEffectFire>();
  }

  #endregion
}
