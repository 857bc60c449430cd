using System;
using UnityEngine;

/// <summary>
/// 画面のダメージ演出コンポーネント.
/// </summary>
public class ImageEffectDamage : ImageEffectFoundation
{
  /// <summary>
  /// Assigned in the inspector; if left empty, AwakeImageEffect loads it from DamageTexPath.
  /// </summary>
  [SerializeField]
  private Texture DamageTex;	/// <summary> ダメージテクスチャ. </summary>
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
  private float StreamY;	/// <summary> 縦側変形のスクロール速度. </summary>
  [SerializeField, Range(0.0f, 1.0f)]
  private float FadeBorder;	/// <summary> フィルターのフェード境界. </summary>
  [SerializeField, Range(0.0f, 1.0f)]
  private float AllFilter;	/// <summary> 全体のフィルター補正値. </summary>
  [SerializeField, Range(0.0f, 1.0f)]
  private float TargetFilter;	/// <summary> フィルター作用させる明るさ. </summary>

  /// <summary>
  /// Resources-relative path, also used as the key of the shared texture cache in LoadTex.
  /// </summary>
  private const string DamageTexPath = "effect/blood0";

  /// <summary>
  /// シェーダーのパス.
  /// 継承先で設定しなければならない.（エラー）
  /// </summary>
  protected override string ShaderPath
  {
    get { return "Shader/Effect_Damage"; }	//ゆがみ表現
  }

  #region MonoBehaviour method.

  /// <summary>
  /// 生成時に呼ばれる、初期化.
  /// </summary>
  protected override void AwakeImageEffect()
  {
    // A texture set in the inspector takes precedence; only an empty slot falls back to the cached
    // or Resources load.
    if (DamageTex == null)
    {
      DamageTex = LoadTex(DamageTexPath);
    }
    // Bound once, at Awake; replacing DamageTex afterwards does not rebind it to the material.
    EffectMaterial.SetTexture("_Emissive", DamageTex);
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
  {	//元に戻す
    // Fixed preset applied on every SetBegin, overwriting whatever the inspector held.
    Blend = 1.24f;
    PowerY = 32.5f;
    SpeedX = 7.11f;
    WidthY = 0.121f;
    SpeedY = 2.11f;
    FadeBorder = 0.542f;
    AllFilter = 0.5f;	//暗くする
    TargetFilter = 1.0f;
    StreamX = 0.0f;
    BorderX = 0.0f; PowerX = 50.0f; WidthX = 0.093f;//これを変えるとバグるゾ
    StreamY = 0.050f;
  }

  #region Static method.

  /// <summary>
  /// エフェクト開始処理.
  /// </summary>
  public static void SetBegin()
  {
    // If the camera has no component yet, AddComponent runs Awake, and so creates the material,
    // before Setup is called.
    ImageEffectFoundation.SetBegin(delegate(ImageEffectDamage comp)
    {
      comp.Setup();
    });
  }

  /// <summary>
  /// エフェクト終了処理.
  /// </summary>
  public static void SetFinish()
  {
    // Only removes an ImageEffectDamage on the main camera; other effects stay attached.
    ImageEffectFoundation.SetFinish<ImageEffectDamage>();
  }

  #endregion
}
