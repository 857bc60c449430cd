using System;
using UnityEngine;

/// <summary>
/// 画面エフェクトの基底コンポーネント.
/// </summary>
[RequireComponent(typeof(Camera))]
[AddComponentMenu("")]
public abstract class ImageEffectFoundation : MonoBehaviour
{
  /// <summary> エフェクトのマテリアル. </summary>
  [SerializeField]
  protected Material EffectMaterial;
  /// <summary> アニメーション開始値. </summary>
  protected float AnimFrom;
  /// <summary> アニメーション終了値. </summary>
  protected float AnimTo;
  /// <summary> アニメーション時間. </summary>
  protected float AnimTime;
  /// <summary> アニメーションカウンタ. </summary>
  protected float AnimCounter;
  /// <summary> アニメーション進度. </summary>
  protected float AnimRate;

  /// <summary>
  /// シェーダーのパス.
  /// 継承先で設定しなければならない.（エラー）
  /// </summary>
  protected abstract string ShaderPath {get; }

  /// <summary>
  /// 生成時に呼ばれる、初期化.
  /// </summary>
  protected abstract void AwakeImageEffect();

  /// <summary>
  /// 毎ピクセル描画時.
  /// </summary>
  protected abstract void RenderImageEffect();

  #region MonoBehaviour method.

  /// <summary>
  /// Awakeメソッド.
  /// </summary>
  protected virtual void Awake()
  {
    // Without image-effect support the component disables itself, so OnRenderImage is never called
    // and the picture passes through unchanged.
    if (!SystemInfo.supportsImageEffects)
    {
      enabled = false;
      return;
    }
    // A material set in the inspector or via SetMaterial skips the shader load; ShaderPath is read
    // only when no material exists.
    if (EffectMaterial == null)
    {
      Shader shader = Resources.Load<Shader>(ShaderPath);
      if (shader == null || !shader.isSupported)
      {
        // Leaves EffectMaterial null and AwakeImageEffect is not run, so subclasses can rely on a
        // material inside it.
        enabled = false; return;
      }

      EffectMaterial = new Material(shader);
    }
    // Runs last, so subclasses can assume EffectMaterial is already set.
    AwakeImageEffect();
  }

  /// <summary>
  /// 描画時に呼ばれるメソッド.
  /// </summary>
  /// <param name="source">Source.</param>
  /// <param name="destination">Destination.</param>
  protected virtual void OnRenderImage(RenderTexture source, RenderTexture destination)
  {
    // Called before the blit so subclasses can update material parameters for this frame.
    RenderImageEffect();
    Graphics.Blit(source, destination, EffectMaterial);
  }

  /// <summary>
  /// 破棄時に呼ばれるメソッド.
  /// </summary>
  protected virtual void OnDestroy()
  {
    if (EffectMaterial != null)
    {
      // The component treats the material as its own, including one passed to SetMaterial or
      // assigned in the inspector.
      DestroyImmediate(EffectMaterial);
      EffectMaterial = null;
    }
  }

  #endregion
  #region property.

  /// <summary>
  /// アニメーションが終了しているかチェック.
  /// </summary>
  protected bool IsAnimFinish
  {
    // Exact equality holds because CalcAnim assigns exactly 1.0f once the counter reaches
    // AnimTime.
    get { return (AnimRate == 1.0f); }
  }

  #endregion
  #region Public method.

  /// <summary>
  /// エフェクトマテリアルを設定.
  /// </summary>
  /// <param name="mat">Matt.</param>
  protected void SetMaterial(Material mat)
  {
    EffectMaterial = mat;
  }

  /// <summary>
  /// エフェクトのアニメーションをリセット.
  /// </summary>
  protected void ResetAnim()
  {
    AnimFrom = AnimTo = AnimTime = 0.0f;
    AnimCounter = 0.0f;
  }

  /// <summary>
  /// エフェクトのアニメーションを設定.
  /// </summary>
  /// <param name="time">Time.</param>
  /// <param name="from">From.</param>
  /// <param name="to">To.</param>
  protected void SetAnim(float time, float from = 0f, float to = 0f)
  {
    AnimFrom = from;
    AnimTo = to;
    AnimTime = time;
    AnimCounter = 0;
  }

  /// <summary>
  /// アニメーション作用.
  /// </summary>
  protected void CalcAnim()
  {
    AnimCounter += Time.deltaTime;
    // Example: AnimTime 0.5 s, counter 0.2 s gives rate 0.4. With AnimTime 0, the rate is 1 at
    // once, and no division happens.
    AnimRate = (AnimCounter < AnimTime) ? AnimCounter / AnimTime : 1.0f;
  }

  /// <summary>
  /// アニメーションの現在状態を取得.
  /// </summary>
  /// <returns>アニメーションの現在状態.</returns>
  protected float GetAnimState()
  {
    return GetAnimState(AnimFrom, AnimTo);
  }

  /// <summary>
  /// アニメーションの状態を取得.
  /// </summary>
  /// <param name="from">From.</param>
  /// <param name="to">To.</param>
  protected float GetAnimState(float from, float to)
  {
    // Linear interpolation. Example: from 2, to 6, rate 0.25 gives 3.
    return (to - from) * AnimRate + from;
  }
  #endregion
  #region Static method.

  /// <summary>
  /// テクスチャのロード.
  /// </summary>
  /// <returns>テクスチャ.</returns>
  /// <param name="path">パス.</param>
  protected Texture LoadTex(string path)
  {
    Texture tex = null;
    AssetBundleManager mana = AssetBundleManager.inst;
    if (!string.IsNullOrEmpty(path))
    {
      // The cache is shared across effects through AssetBundleManager.inst, keyed by path.
      if (mana.CommonTextureData.ContainsKey(path))
      {
        tex = mana.CommonTextureData[path];
      }
      else
      {
        tex = Resources.Load<Texture>(path);
        // The result is cached even if the load returned null, so later calls with that path
        // return null without loading again.
        mana.CommonTextureData.Add(path, tex);
      }
    }
    // Returns null for a null or empty path without touching the cache.
    return tex;
  }

  /// <summary>
  /// エフェクト開始処理.
  /// </summary>
  /// <param name="init">エフェクト初期化処理.</param>
  protected static void SetBegin<T>(System.Action<T> init)
    where T : ImageEffectFoundation
  {
    // Requires a camera tagged MainCamera; the effect is attached to that camera's object.
    GameObject ob = UnityEngine.Camera.main.gameObject;
    T comp = ob.GetComponent<T>();
    if (comp == null)
    {
      // Adding the component runs its Awake immediately, before init below.
      comp = ob.AddComponent<T>();
    }
    init(comp);
  }

  /// <summary>
  /// エフェクト終了処理.
  /// </summary>
  protected static void SetFinish<T>()
    where T : ImageEffectFoundation
  {
    GameObject ob = UnityEngine.Camera.main.gameObject;
    T comp = ob.GetComponent<T>();
    if (comp != null)
    {
      // Destroy is deferred to the end of the frame; OnDestroy then frees the material.
      UnityEngine.Object.Destroy(comp);
    }
  }

  /// <summary>
  /// エフェクト終了処理.
  /// </summary>
  public static void SetFinish()
  {
    // GetComponent matches any subclass, so this removes one effect of whatever type is found
    // first on the main camera.
    SetFinish<ImageEffectFoundation>();
  }

  #endregion
}
