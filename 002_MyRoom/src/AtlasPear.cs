/*
 * Keeps a color atlas paired with a grayscale copy of it. SetAtlas first clears any previous pair,
 * then clones the color atlas's GameObject and gives the clone its own material that uses the
 * supplied shader. Clear destroys that clone and its material.
 */
using UnityEngine;


/// <summary>
/// アトラスを削除を伴って、入れ替えるクラス.
/// </summary>
public class AtlasPear {
  // カラーアトラス.
  private UIAtlas m_color_atlas;
  public UIAtlas color_atlas {
    get { return this.m_color_atlas; }
  }

  // モノクロアトラス.
  private UIAtlas m_monotone_atlas;
  public UIAtlas monotone_atlas {
    get { return this.m_monotone_atlas; }
  }


  /// <summary>
  /// コンストラクタ.
  /// </summary>
  public AtlasPear() {
  }


  /// <summary>
  /// アトラスセット.
  /// </summary>
  /// <param name="color_atlas">カラーのアトラス.</param>
  /// <param name="monotone_shader">モノクロに使うシェーダー.</param>
  public void SetAtlas( UIAtlas color_atlas, Shader monotone_shader ) {
    //すでに入っているテクスチャを削除
    Clear();

    this.m_color_atlas = color_atlas;
    if ( this.m_color_atlas != null ) {
      //モノクロのアトラスを作成
      GameObject source = GameObject.Instantiate( color_atlas.gameObject );
      this.m_monotone_atlas = source.GetComponent<UIAtlas>();
      // The material is copied before the shader is swapped, so the color atlas's shared material
      // keeps its own shader.
      Material mat = new Material( this.m_monotone_atlas.spriteMaterial );
      this.m_monotone_atlas.spriteMaterial = mat;
      mat.shader = monotone_shader;
      source.name = color_atlas.name + Constant.MonochromeAtlasMark;
    }
  }


  /// <summary>
  /// データを削除する.
  /// </summary>
  public void Clear() {
    this.m_color_atlas = null;
    // Unity's bool conversion on the component treats both null and destroyed objects as absent.
    if ( this.monotone_atlas ) {
      GameObject.Destroy( this.monotone_atlas.spriteMaterial );
      GameObject.Destroy( this.monotone_atlas.gameObject );
    }
  }
}
