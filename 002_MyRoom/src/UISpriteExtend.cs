using UnityEngine;

/// <summary>
/// UI拡張.
/// </summary>
public static class UISpriteExtend {

  /// <summary>
  /// アトラスをセット.
  /// </summary>
  public static void SetSpriteAtlas( this UISprite self, UIAtlas atlas, string sprite_name ) {
    self.atlas = atlas;
    self.spriteName = sprite_name;
  }

  /// <summary>
  /// アトラスをセット.
  /// </summary>
  public static bool SetSpriteAtlas( this UISprite self, UIAtlas atlas, string sprite_name, UIAtlas default_atlas, string default_sprite_name ) {
    // Returns true only when the requested atlas was used, so the caller can tell the default was
    // applied.
    if ( atlas != null ) {
      self.SetSpriteAtlas( atlas, sprite_name );
      return true;
    }

    self.SetSpriteAtlas( default_atlas, default_sprite_name );
    return false;
  }
}
